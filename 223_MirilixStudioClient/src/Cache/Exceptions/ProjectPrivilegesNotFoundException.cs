/*
 * Carries no data beyond System.Exception: each constructor only forwards a message, an inner
 * exception or serialized state to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class ProjectPrivilegesNotFoundException : Exception
    {
        public ProjectPrivilegesNotFoundException() { }

        public ProjectPrivilegesNotFoundException(string message) : base(message) { }

        /// <summary>
        /// The formatter uses this to restore the exception from serialized data.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected ProjectPrivilegesNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ProjectPrivilegesNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
