/*
 * Exception holding the native ErrorCode that a failed alignment call returned.
 */
using System;

namespace Mirilix.Autoalignment
{
    public class AutoalignmentException : Exception
    {
        public ErrorCode errorCode;

        public AutoalignmentException(ErrorCode v)
        {
            errorCode = v;
        }
    }
}
