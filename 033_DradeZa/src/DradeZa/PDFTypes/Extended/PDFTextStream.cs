/*
 * Declares an internal type constructed from a PDF stream, with only a constructor.
 */
namespace DradeZa.PDFTypes.Extended
{
	internal class PDFTextStream
	{
        public PDFTextStream(PDFStream pStream)
		{
			
		}
	}
}
