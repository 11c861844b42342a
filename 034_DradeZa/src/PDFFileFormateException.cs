/*
 * Exception carrying a message and a settable integer ErrorCode that defaults to 0; the class
 * defines the codes 10 and 20.
 */
using System;

namespace DradeZa
{
    public class PDFFileFormateException : Exception
    {
        public const int FILE_OPEN_ERROR = 10;
        public const int FILE_UNSUPPORTED_ENC_FILTER = 20;

        public PDFFileFormateException(string pMessage, int pErrorCode = 0) : base(pMessage)
        {
            ErrorCode = pErrorCode;
        }

        public int ErrorCode { get; set; }
    }
}
