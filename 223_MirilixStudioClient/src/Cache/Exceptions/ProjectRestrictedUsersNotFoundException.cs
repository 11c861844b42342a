/*
 * An exception type that defines no members: its constructors pass an optional message, an inner
 * exception or serialization state straight to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class ProjectRestrictedUsersNotFoundException : Exception
    {
        public ProjectRestrictedUsersNotFoundException() { }

        public ProjectRestrictedUsersNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Rebuilds the exception from serialized data when the formatter deserializes it.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected ProjectRestrictedUsersNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ProjectRestrictedUsersNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
