/*
 * Keeps one converted row of a DrawImageTiny: GetRow has the image convert the requested row into
 * the chosen pixel format, and hands back that same buffer while the same row index is asked for
 * again.
 */
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.ColorSpaces;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
	public class DrawImageRow
	{
		private int m_iRowIndex;
		private PDFGraphicsTypes.PDFPixelFormat m_ePDFRowPixelFormat;
		private byte[] m_oRowData;
		private DrawImageTiny m_oDrawImage;

		public DrawImageRow(DrawImageTiny pDrawImage, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
		{
			m_iRowIndex = -1;
			m_ePDFRowPixelFormat = pPDFPixelFormat;
			m_oRowData = null;
			m_oDrawImage = pDrawImage;
		}

		public byte[] GetRow(int pRowIndex)
		{
			if (pRowIndex == m_iRowIndex && m_oRowData != null)
				return m_oRowData;
			m_iRowIndex = pRowIndex;
			// The previous buffer is passed in along with the row index.
			m_oRowData = m_oDrawImage.ConvertPixelFormatRow(m_oRowData, m_ePDFRowPixelFormat, m_iRowIndex);
			return m_oRowData;
		}
	}
}
