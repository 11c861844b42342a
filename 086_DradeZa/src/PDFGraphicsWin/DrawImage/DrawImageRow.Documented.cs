using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Retrieves one row of the image and converts if required by the chosen pixel format.
    /// This class define methods to allow direct access to images in the row level.
    /// </summary>
    public class DrawImageRow
    {
        #region Variables
        private int m_iRowIndex;
        private readonly PDFPixelFormat m_ePDFRowPixelFormat;
        private byte[] m_oRowData;
        private readonly DrawImageTiny m_oDrawImage;
        #endregion

        #region Construction

        ///<summary>
        /// Initializes a new instance of DrawImageRow
        ///</summary>
        public DrawImageRow(DrawImageTiny pDrawImage, PDFPixelFormat pPDFPixelFormat)
        {
            // -1 means no row is cached yet, so the first GetRow call always converts.
            m_iRowIndex = -1;
            m_ePDFRowPixelFormat = pPDFPixelFormat;
            m_oRowData = null;
            m_oDrawImage = pDrawImage;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a byte array with the image pixels in the given pRowIndex with the pixel format defined in the m_ePDFRowPixelFormat.
        /// </summary>
        /// <param name="pRowIndex">The index of the lines of the image. (Starting from the bottom to the top)</param>
        /// <returns>A byte array with the pixels in the given row. 
        /// Array size changed with each call of this method, depending on the byte size of the given pRowIndex.</returns>
        public byte[] GetRow(int pRowIndex)
        {
            //Is the row validate? 
            if(pRowIndex == m_iRowIndex && m_oRowData != null)
            {
                return m_oRowData;
            }

            m_iRowIndex = pRowIndex;
            //Convert the original Row to the desired pixel Format.
            m_oRowData = m_oDrawImage.ConvertPixelFormatRow(m_oRowData, m_ePDFRowPixelFormat, m_iRowIndex);
            return m_oRowData;
        }
        #endregion
    }
}
