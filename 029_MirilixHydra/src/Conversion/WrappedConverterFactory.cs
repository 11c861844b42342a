/*
 * Wraps an IConverterFactory so that failures inside it are contained: most members forward inside
 * try/catch, and on any exception the wrapper unregisters itself through
 * ConverterListenerService.RemoveConverter and returns -1, null or false. The input and output
 * type lists are read once in the constructor and the name on first use, so later answers come
 * from these cached values rather than from the inner factory. Converters it creates are wrapped
 * in WrappedConverter, so their calls are guarded too.
 */
using System;
using Mirilix.Configuration;
using System.Collections.Generic;

using Mirilix.Converters;

namespace Mirilix.Hydra.Conversion
{
    [Serializable()]
    class WrappedConverterFactory : MarshalByRefObject, IConverterFactory
    {
        #region --- IConverterFactory implementation ---

        protected IConverterFactory self;

        private List<string> m_oInputTypes;
        private List<string> m_oOutputTypes;

        private string m_sName;

        /// <summary>
        /// The type lists are fetched here without a guard, so an exception from the inner factory
        /// escapes the constructor.
        /// </summary>
        public WrappedConverterFactory(IConverterFactory icf)
        {
            this.self = icf;
            m_oInputTypes = icf.InputTypes();
            m_oOutputTypes = icf.OutputTypes();
        }

        public string Name
        {
            get
            {
                // The name is cached after the first non-null read; this getter, ProductName and
                // ConvertTimeout forward without a guard and let exceptions through.
                if (m_sName == null)
                {
                    m_sName = self.Name;
                }
                return m_sName;
            }
        }

        public string ProductName
        {
            get { return self.ProductName; }
        }

        public int Priority
        {
            get
            {
                try
                {
                    return self.Priority;
                }
                catch (Exception)
                {
                    // -1 is the failure value, returned after the factory has been removed.
                    ConverterListenerService.RemoveConverter(this);
                    return -1;
                }
            }
        }

        public int ConvertTimeout
        {
            get
            {
                return self.ConvertTimeout;
            }
            set
            {
                self.ConvertTimeout = value;
            }
        }

        /// <summary>
        /// A failing factory yields null here, so callers must check the converter before use.
        /// </summary>
        public IConverter CreateConverter()
        {
            try
            {
                return new WrappedConverter(self.CreateConverter());
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                return null;
            }
        }

        public bool SupportsOutputType(string type)
        {
            try
            {
                return self.SupportsOutputType(type);
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                return false;
            }
        }

        public bool SupportsInputType(string type)
        {
            try
            {
                return self.SupportsInputType(type);
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                return false;
            }
        }

        public List<string> InputTypes()
        {
            return m_oInputTypes;
        }

        public List<string> OutputTypes()
        {
            return m_oOutputTypes;
        }

        #endregion

        #region --- IConfigurable implementation ---

        public bool Configure(IConfiguration config)
        {
            try
            {
                return self.Configure(config);
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
                return false;
            }
        }

        public string LastError
        {
            get
            {
                try
                {
                    return self.LastError;
                }
                catch (Exception)
                {
                    ConverterListenerService.RemoveConverter(this);
                    return null;
                }
            }
        }

        #endregion

        #region --- IDisposable implementation ---

        public void Dispose()
        {
            try
            {
                self.Dispose();
                // Once self is cleared after a successful Dispose, guarded members called later
                // hit their catch blocks, remove the factory and return their failure values;
                // InputTypes, OutputTypes and a cached Name still answer.
                self = null;
            }
            catch (Exception)
            {
                ConverterListenerService.RemoveConverter(this);
            }
        }

        #endregion
    }
}
