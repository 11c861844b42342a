using System;

namespace Mirilix.Licensing.Client
{
    public class ProviderException : Exception
    {
        /// <summary>
        /// Only this constructor sets StatusCode; the others leave it at the enum's zero value.
        /// </summary>
        public ProviderException(ProviderStatusCode statusCode, string message, Exception innerException) : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        /// <summary>
        /// Use for errors reported by the server, where ErrorCode carries its code and StatusCode
        /// stays unset.
        /// </summary>
        public ProviderException(string errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Internal failures: neither StatusCode nor ErrorCode is set.
        /// </summary>
        public ProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ProviderException(string message) : base(message)
        {
        }

        public ProviderStatusCode StatusCode { get; set; }

        /// <summary>
        /// A string describing the nature of error. This will be present if an error was returned from a REST call.
        /// This will be null if the exception was internal.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
