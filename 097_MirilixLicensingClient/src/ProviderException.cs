using System;

namespace Mirilix.Licensing.Client
{
    public partial class ProviderException : Exception
    {
        /// <summary>
        /// Only this constructor sets StatusCode; the others leave it at the enum's zero value.
        /// </summary>
        public ProviderException(ProviderStatusCode statusCode, string message, Exception innerException) : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        // The (errorCode, message, inner), (message, inner) and (message) constructors stand in
        // 196's ProviderException.cs (the other half of this partial class), kept once there.

        public ProviderStatusCode StatusCode { get; set; }

        // ErrorCode is declared in 196's ProviderException.cs.
    }
}
