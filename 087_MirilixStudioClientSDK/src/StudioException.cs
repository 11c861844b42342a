using System;
using System.Linq;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Carries a numeric error code beside the message; -1 marks an error with no server code, and
    /// the From overloads pick the concrete subtype through StudioExceptionFactory.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("CError: {ErrorCode} {this.GetType().Name}: {Message}")]
    public class StudioException : Exception
    {
        /// <summary>
        /// The setter is private, so a code is fixed once the constructor has run.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Initializes a new instance of the StudioException class with an unknown error.
        /// </summary>
        public StudioException()
        {
            // -1 is not a key in CErrorCodes, so IsValidErrorCode is false for it.
            this.ErrorCode = -1;
        }

        /// <summary>
        /// Initializes a new instance of the StudioException class with the specified error code and default error message.
        /// </summary>
        /// <param name="errorCode">The error code associated with the error returned by the server.</param>
        public StudioException(int errorCode) : base(CErrorCodes.Lookup(errorCode))
        {
            // The base message comes from CErrorCodes.Lookup, so a code missing from the table
            // still yields the generic unexpected-error text rather than no message.
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the StudioException class with an unknown error and a specified error message.
        /// </summary>
        /// <param name="message">The error message associated with the internal error.</param>
        public StudioException(string message) : base(message)
        {
            this.ErrorCode = -1;
        }

        /// <summary>
        /// Initializes a new instance of the StudioException class with the specified error code and error message.
        /// </summary>
        /// <param name="errorCode">The error code associated with the internal error.</param>
        /// <param name="message">The error message associated with the internal error.</param>
        public StudioException(int errorCode, string message) : base(message)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the StudioException class with the specified error code, its default message and a specified inner exception.
        /// </summary>
        /// <param name="errorCode">The error code associated with the internal error.</param>
        /// <param name="innerException">The inner exception associated with the internal error.</param>
        public StudioException(int errorCode, Exception innerException) : base(CErrorCodes.Lookup(errorCode), innerException)
        {
            this.ErrorCode = errorCode;
        }
        
        /// <summary>
        /// Initializes a new instance of the StudioException class with an unknown error and a specified inner exception.
        /// </summary>
        /// <param name="message">The message associated with the internal error.</param>
        /// <param name="innerException">The inner exception associated with the internal error.</param>
        public StudioException(string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = -1;
        }

        /// <summary>
        /// Initializes a new instance of the StudioException class with the specified error code and inner exception.
        /// </summary>
        /// <param name="errorCode">The error code associated with the internal error.</param>
        /// <param name="message">The error message associated with the internal error.</param>
        /// <param name="innerException">The inner exception associated with the internal error.</param>
        public StudioException(int errorCode, string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Throws an exception of a specific type based on the provided error code.
        /// </summary>
        /// <param name="errorCode">The error code to use as the basis</param>
        public static void Throw(int errorCode)
        {
            // Throws whatever subtype the factory picks, so callers that catch StudioException
            // also catch those subtypes.
            throw StudioException.From(errorCode);
        }

        /// <summary>
        /// Creates an exception of a specific type based on the proviced error code.
        /// </summary>
        /// <param name="errorCode">The error code to use as the basis</param>
        public static StudioException From(int errorCode)
        {
            // A new factory per call keeps From free of shared state between threads.
            var factory = new StudioExceptionFactory();
            return factory.GetStudioException(errorCode);
        }

        /// <summary>
        /// From(int) for an error the SDK names.
        /// </summary>
        public static StudioException From(StudioError error)
        {
            return From((int)error);
        }

        /// <summary>
        /// Like From(int), but keeps the underlying cause as the inner exception.
        /// </summary>
        public static StudioException From(int errorCode, Exception innerException)
        {
            var factory = new StudioExceptionFactory();
            return factory.GetStudioException(errorCode, innerException);
        }

        /// <summary>
        /// The caller's message is passed on in place of the table text.
        /// </summary>
        public static StudioException From(int errorCode, string message, Exception innerException)
        {
            var factory = new StudioExceptionFactory();
            var exception = factory.GetStudioException(errorCode, message, innerException);

            return exception;
        }
    }
}
