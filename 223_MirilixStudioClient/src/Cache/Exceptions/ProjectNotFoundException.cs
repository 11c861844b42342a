/*
 * A plain exception type whose constructors hand the message, the inner exception or the
 * serialization data unchanged to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class ProjectNotFoundException : Exception
    {
        public ProjectNotFoundException() { }

        public ProjectNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Used by the formatter when the exception is deserialized.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected ProjectNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ProjectNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
