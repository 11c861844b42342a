/*
 * Holds nothing beyond System.Exception; its constructors forward the message, the inner exception
 * or the serialized state.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException() { }

        public UserNotFoundException(string message) : base(message) { }

        /// <summary>
        /// The formatter calls this on deserialization.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected UserNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public UserNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
