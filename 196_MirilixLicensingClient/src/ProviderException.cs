/*
 * Carries either a typed AuthErrorCode or a string ErrorCode with the message; each constructor
 * sets at most one of them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Licensing.Client.Enums;

namespace Mirilix.Licensing.Client
{
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    [SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32", Justification = "Want to have fine grain control over these error codes")]
    public partial class ProviderException : Exception
    {
        /// <summary>
        /// innerException is optional, so a code and a message alone are enough.
        /// </summary>
        public ProviderException(AuthErrorCode statusCode, string message, Exception innerException = null)
            : base(message, innerException)
        {
            AuthErrorCode = statusCode;
        }

        public ProviderException(string errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public ProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ProviderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Holds the enum's default value unless the first constructor set it.
        /// </summary>
        public AuthErrorCode AuthErrorCode { get; set; }

        /// <summary>
        /// Null unless the string-code constructor set it.
        /// </summary>
        public string ErrorCode { get; set; }
    }
}
