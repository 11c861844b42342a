/*
 * Exception that carries an integer error code alongside its message. Constructors given only a
 * code take their message from CErrorCodes.Lookup, while those given no code set ErrorCode to -1.
 */
namespace Mirilix.Utilities.Collaboration
{
    using System;
    using System.Security;
    using System.Runtime.Serialization;
    using Mirilix.Core.Utilities.Collaboration;

    [Serializable]
    public class StudioException : Exception
    {
        /// <summary>
        /// Private setter, so the code is fixed once a constructor finishes; -1 marks an exception
        /// built without a code.
        /// </summary>
        public int ErrorCode { get; private set; }

        public StudioException()
        {
            ErrorCode = -1;
        }

        /// <summary>
        /// The message is resolved from the code in the base call, before ErrorCode is assigned.
        /// </summary>
        public StudioException(int errorCode)
            : base(CErrorCodes.Lookup(errorCode))
        {
            ErrorCode = errorCode;
        }

        public StudioException(string message) : base(message)
        {
            ErrorCode = -1;
        }

        public StudioException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        [SecuritySafeCritical]
        protected StudioException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public StudioException(int errorCode, Exception innerException)
            : base(CErrorCodes.Lookup(errorCode), innerException)
        {
            ErrorCode = errorCode;
        }

        public StudioException(string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = -1;
        }

        /// <summary>
        /// An explicit message is used as given, with no lookup from the code.
        /// </summary>
        public StudioException(int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
