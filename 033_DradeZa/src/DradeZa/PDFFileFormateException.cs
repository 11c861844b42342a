/*
 * Defines an exception that carries only a caller-supplied message, plus one public integer
 * constant.
 */
using System;

namespace DradeZa
{
	public class PDFFileFormateException : Exception
	{
        public const int FILE_OPEN_ERROR = 10;

        public PDFFileFormateException(string pMessage)
			: base(pMessage)
		{
		}
	}
}
