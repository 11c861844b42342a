using System;
using System.Collections.Generic;
using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Hydra.Jobs;

using Demeanor;

namespace Mirilix.Hydra.Interpretation
{
    /// <summary>
    /// Factory that creates a null interpreter.
    /// </summary>
    public class NullInterpreterFactory : IInterpreterFactory
    {
        #region IInterpreterFactory Members

        /// <summary>
        /// Creates the null interpreter.
        /// </summary>
        /// <returns>The null interpreter.</returns>
        public IConfigurable Create()
        {
            // A new instance on each call; the interpreter holds no state, so instances are
            // interchangeable.
            return new NullInterpreter();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }

    /// <summary>
    /// Null interpreter class.
    /// </summary>
    class NullInterpreter : IInterpreter
    {
        #region IInterpreter Members

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Name of the interpreter.
        /// </summary>
        public string Name
        {
            get { return StringEncryptor.Decrypt("ᒷᒲ"); }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        /// <param name="job">The job attempting to be interpreted.</param>
        /// <param name="pConverters">The collection of converters.</param>
        /// <param name="pMiddleTypes">The types that fit between the converter in pConverters.</param>
        /// <returns>Whether or not the job is interpreted into the converters specified.</returns>
        public bool Interpret(IJob job, List<string> pConverters, List<string> pMiddleTypes)
        {
            // Never interprets, so jobs routed here produce no converter chain and both lists are
            // left untouched.
            return false;
        }

        /// <summary>
        /// Configures the NullInterpreter with an IConfiguration.
        /// </summary>
        /// <param name="iConfig">IConfiguration to configure with.</param>
        /// <returns>True.</returns>
        public bool Configure(IConfiguration iConfig)
        {
            // Accepts any configuration, including null, because nothing is read from it.
            return true;
        }

        /// <summary>
        /// Last error.
        /// </summary>
        public string LastError
        {
            // Null because no operation can fail.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Internal constructor.
        /// </summary>
        internal NullInterpreter()
        {
        }

    }
}
