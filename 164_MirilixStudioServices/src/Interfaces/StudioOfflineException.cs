using System;

namespace Mirilix.Studio.Services.Interfaces
{
    /// <summary>
    /// Exception used if for some reason the local server is offline.  Catch this if it should be handled in a special case.
    /// </summary>
    public class StudioOfflineException : Exception
    {
        /// <summary>
        /// Thrown when the local server cannot be reached. Callers catch this type to handle
        /// offline separately from other failures.
        /// </summary>
        public StudioOfflineException(string pMessage) : base(pMessage) { }
    }
}
