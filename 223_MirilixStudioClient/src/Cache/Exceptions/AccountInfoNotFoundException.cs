/*
 * Adds nothing to System.Exception: its constructors forward an optional message, an inner
 * exception or serialized state to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class AccountInfoNotFoundException : Exception
    {
        public AccountInfoNotFoundException() { }

        public AccountInfoNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Needed so a serialized instance can be rebuilt by the formatter.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected AccountInfoNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public AccountInfoNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
