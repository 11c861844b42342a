/*
 * Immutable outcome of an operation, with its success flag, optional handled flag, captured
 * exception and error code set once by the constructor.
 */
using System;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Studio.Client.SDK
{
    public class RapiStatus
    {
        public RapiStatus(bool isSuccess, bool? isHandled, Exception exception = null, int? errorCode = null)
        {
            IsSuccess = isSuccess;
            IsHandled = isHandled;
            CapturedException = exception;
            ErrorCode = errorCode;
        }

        public bool IsSuccess { get; }

        public bool? IsHandled { get; }

        public Exception CapturedException { get; }

        public int? ErrorCode { get; }

        public void RethrowIfNotHandled()
        {
            // Throws only on failure with a captured exception whose IsHandled passes
            // IsNullOrFalse; a successful status or one with no exception never throws.
            if (!IsSuccess && CapturedException != null && IsHandled.IsNullOrFalse())
            {
                throw CapturedException;
            }
        }
    }
}
