/*
 * A plain exception type: each constructor hands its message, inner exception or serialization
 * data to System.Exception without adding anything.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class ProjectUsersNotFoundException : Exception
    {
        public ProjectUsersNotFoundException() { }

        public ProjectUsersNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Required for the formatter to deserialize the exception.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected ProjectUsersNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ProjectUsersNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
