/*
 * Caches the most recently converted row of an image, so repeated requests for the same row skip
 * conversion.
 */
using DradeZa.PDFGraphics.Rendering;


namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{


	public class DrawImageRow
	{
		private int iRowIndex;

		private global::DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat ePDFPixelFormat;

		private byte[] oData;

		private ADrawImage oDrawImage;

		public DrawImageRow(ADrawImage pDrawImage, global::DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
		{
			iRowIndex = -1;
			ePDFPixelFormat = pPDFPixelFormat;
			oData = null;
			oDrawImage = pDrawImage;
		}

		public byte[] GetRow(int pRowIndex)
		{
			// On a miss the previous buffer is passed to ConvertPixelFormatRow, and whatever it
			// returns becomes the cache.
			if (pRowIndex == iRowIndex && oData != null)
			{
				return oData;
			}
			iRowIndex = pRowIndex;
			oData = oDrawImage.ConvertPixelFormatRow(oData, ePDFPixelFormat, iRowIndex);
			return oData;
		}
	}
}
