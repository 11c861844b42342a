/*
 * Caches one row of a PDFBitmap converted to a fixed pixel format. GetRow converts again only when
 * a different row index is asked for, and it passes the previous buffer back into
 * ConvertPixelFormatRow.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering
{
    public class BitmapRow
    {
        int m_iRowIndex;
        PDFPixelFormat m_ePDFRowPixelFormat;
        byte[] m_oRowData;
        PDFBitmap m_oBitmap;

        public BitmapRow(PDFBitmap pBitmap, PDFPixelFormat pPDFPixelFormat)
        {
            m_iRowIndex = -1;
            m_ePDFRowPixelFormat = pPDFPixelFormat;
            m_oRowData = null;
            m_oBitmap = pBitmap;
        }

        public byte[] GetRow(int pRowIndex)
        {
            // The index starts at -1, so the first call always converts. Repeating a call with the
            // same index returns the same array without converting again.
            if (pRowIndex != m_iRowIndex || m_oRowData == null)
            {
                m_iRowIndex = pRowIndex;

                m_oRowData = m_oBitmap.ConvertPixelFormatRow(m_oRowData, m_ePDFRowPixelFormat, m_iRowIndex);
            }

            return m_oRowData;
        }
    }
}
