using System;

namespace Mirilix.IFC.Base
{
    /// <summary>
    /// This class encapsulates an IFC error found while processing.
    /// </summary>
    public class IFCError : ApplicationException
    {
        /// <summary>
        /// Derives from ApplicationException so it can be thrown as well as stored in Error.
        /// </summary>
        public IFCError(string message) : base(message) { }
    }

}
