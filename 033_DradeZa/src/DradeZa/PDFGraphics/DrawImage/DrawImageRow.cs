/*
 * Caches one row of a drawing image after converting it to a fixed pixel format. A request for the
 * row already held returns the stored buffer. Any other row is converted through the image, and
 * the result replaces the cache.
 */
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.DrawImage
{
    public class DrawImageRow
    {
        /// <summary>
        /// Starts at -1 so that the first GetRow call always converts.
        /// </summary>
        private int m_iLastRow;

        private PixelFormat m_ePixelFormat;

        private byte[] m_oRowData;

        private ADrawImage m_oDrawImage;

        public DrawImageRow(ADrawImage pDrawImage, PixelFormat pPixelFormat)
        {
            m_iLastRow     = -1;
            m_ePixelFormat = pPixelFormat;
            m_oRowData     = null;
            m_oDrawImage   = pDrawImage;
        }

        public byte[] GetRow(int pRowIndex)
        {
            if (pRowIndex == m_iLastRow && m_oRowData != null)
            {
                return m_oRowData;
            }

            m_iLastRow   = pRowIndex;
            // The previous buffer goes back to the converter together with the new row index.
            m_oRowData   = m_oDrawImage.ConvertPixelFormatRow(m_oRowData, m_ePixelFormat, m_iLastRow);
            return m_oRowData;
        }
    }
}
