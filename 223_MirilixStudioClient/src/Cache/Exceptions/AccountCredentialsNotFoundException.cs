/*
 * An exception type with no members of its own: each constructor passes the message, the inner
 * exception or the serialized state straight to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class AccountCredentialsNotFoundException : Exception
    {
        public AccountCredentialsNotFoundException() { }

        public AccountCredentialsNotFoundException(string message) : base(message) { }

        /// <summary>
        /// The formatter calls this to rebuild the exception on deserialization.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected AccountCredentialsNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public AccountCredentialsNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
