using System;

namespace Mirilix.Brewery
{
    /// <summary>
    /// An exception class for handling the various PbSaveAsResult returned by BrewCore
    /// </summary>
    // All exception constructors inherit the base Exception -- we don't need all of these so we suppress the warnings.
#pragma warning disable CA1032
#pragma warning disable CA1064
    internal class SaveAsResultException : Exception
    {
        /// <summary>
        /// The result of the Save As attempt
        /// </summary>
        private readonly PbSaveAsResultEnu _saveAsResult;

        /// <summary>
        /// Cosntructs a new SaveAsResultException
        /// </summary>
        internal SaveAsResultException(PbSaveAsResultEnu pResult)
        {
            // The result is the only state this exception carries. Message keeps the base default,
            // so callers must read Result to learn why the save failed.
            _saveAsResult = pResult;
        }

        /// <summary>
        /// The result of the Save As attempt that caused this exception to occur.
        /// </summary>
        internal PbSaveAsResultEnu Result { get { return _saveAsResult; } }
    }
#pragma warning restore CA1032
#pragma warning restore CA1064
}
