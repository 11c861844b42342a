/*
 * Defines an exception type with the four usual constructors of System.Exception; the Serializable
 * attribute and the protected serialization constructor let instances be serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mirilix.Windows.Tabs.Studio.Exceptions
{
    [Serializable]
    public class DisconnectedException : Exception
    {
        public DisconnectedException()
        {
        }

        public DisconnectedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Used by the runtime when deserializing; it only forwards info and context to the base.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected DisconnectedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DisconnectedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
