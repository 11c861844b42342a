/*
 * Defines a serializable exception that carries a numeric ErrorCode alongside its message.
 * Constructors given a code but no message take the message from CErrorCodes.Lookup. Those given
 * an explicit message keep it as is, and constructors without a code set ErrorCode to -1.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Core.Utilities.Collaboration
{
    [Serializable]
    public class StudioException : Exception
    {
        public int ErrorCode { get; private set; } // Useful because for some errors it doesn't have a corresponding response code

        public StudioException() : base()
        {
            ErrorCode = -1;
        }
        public StudioException(int errorCode) : base(CErrorCodes.Lookup(errorCode))
        {
            ErrorCode = errorCode;
        }
        public StudioException(string message) : base(message)
        {
            ErrorCode = -1;
        }
        public StudioException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
        /// <summary>
        /// Used during deserialization; it passes the stored data to Exception and does not set
        /// ErrorCode itself.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected StudioException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public StudioException(int errorCode, Exception innerException) : base(CErrorCodes.Lookup(errorCode), innerException)
        {
            ErrorCode = errorCode;
        }
        public StudioException(string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = -1;
        }
        public StudioException(int errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
