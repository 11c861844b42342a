/*
 * Declares a type whose only constructor takes a PDF stream and keeps none of it.
 */
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
	internal class PDFTextStream
	{
		public PDFTextStream(PDFStream pStream)
		{
		}
	}
}
