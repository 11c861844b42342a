using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;
using DradeZa.Properties;
using System;
using System.IO;
using System.Text;

namespace DradeZa.PDFTypes.Filters.JBIG2
{
    /**
     *
     * This class implements an standard image/bitmap. This
     * format is used by all the decoders.
     */
    internal partial class Bimage
    {
        #region Constants

        /// <summary>
        /// Single-bit masks indexed by bit number, with bit 0 the least significant.
        /// </summary>
        internal static byte[] MASK = { 
                                                0x1, 
                                                0x02, 
                                                0x04, 
                                                0x08, 
                                                0x10, 
                                                0x20, 
                                                0x40, 
                                                unchecked((byte)0x80) };

        /// <summary>
        /// Complements of MASK, used to clear one bit while keeping the other seven.
        /// </summary>
        internal static byte[] MASK_INV = { unchecked((byte)0xFE), 
                                                      unchecked((byte)0xFD),
                                                      unchecked((byte)0xFB), 
                                                      unchecked((byte)0xF7), 
                                                      unchecked((byte)0xEF), 
                                                      unchecked((byte)0xDF), 
                                                      unchecked((byte)0xBF), 
                                                      unchecked((byte)0x7F) };

        // - CONSTANTS TO SPECIFY COMBINATION OPERATORS -------------
        internal enum CombinationOperatorEnu
        {
            OR = 0,
            AND = 1,
            XOR = 2,
            XNOR = 3,
            REPLACE = 4
        };
        #endregion

        #region Members

        private int m_iWidth;
        private int m_iHeight;
        private int m_iColumnBytes;
        private byte[] m_oImageBuffer;

        private bool m_bCleared;
        #endregion //Members.

        #region Constructors
        /**
         * Constructor of the image. Creates the internal byte array to hold
         * the contents of the bitmap.
         *
         * @param w width of the image expressed in bits
         * @param h height of the image in bits
         */
        public Bimage(int pWidth, int pHeight)
        {
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            // Each row is padded to whole bytes, so a width of 10 needs 2 bytes per row.
            m_iColumnBytes = (pWidth) / 8 + (pWidth % 8 == 0 ? 0 : 1);

            m_oImageBuffer = new byte[BufferSize(pWidth, pHeight, m_iColumnBytes)];
            m_bCleared = true;
        }

        /// <summary>
        /// Negative sizes are rejected, and the checked multiply throws on overflow rather than
        /// allocating a wrapped size.
        /// </summary>
        private static int BufferSize(int pWidth, int pHeight, int pColumnBytes)
        {
            if (pWidth < 0 || pHeight < 0)
            {
                throw new ArgumentOutOfRangeException(pWidth < 0 ? "pWidth" : "pHeight");
            }
            return checked(pColumnBytes * pHeight);
        }

        /// <summary>
        /// The buffer is taken as given, without a copy and without checking its length against the
        /// size.
        /// </summary>
        public Bimage(int pWidth, int pHeight, byte[] pOptimizedBuffer)
        {
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iColumnBytes = (pWidth) / 8 + (pWidth % 8 == 0 ? 0 : 1);

            m_oImageBuffer = pOptimizedBuffer;
            m_bCleared = true;
        }
        /**
         * Constructor of the image. Takes an stream and loads the data into
         * the internal array.
         *
         * @param w width of the image expressed in bits
         * @param h height of the image in bits
         * @param stream all the data for the bitmap
         */
        public Bimage(int pWidth, int pHeight, Stream pStream)
        {
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iColumnBytes = (pWidth) / 8 + (pWidth % 8 == 0 ? 0 : 1);

            m_oImageBuffer = new byte[BufferSize(pWidth, pHeight, m_iColumnBytes)];
            LoadStream(pStream);
            m_bCleared = false;
        }

        /// <summary>
        /// The copy does not carry over the cleared flag, so a clone starts with it false.
        /// </summary>
        private Bimage(Bimage pBaseObj)
        {
            m_iWidth = pBaseObj.m_iWidth;
            m_iHeight = pBaseObj.m_iHeight;
            m_iColumnBytes = pBaseObj.m_iColumnBytes;

            m_oImageBuffer = new byte[pBaseObj.m_oImageBuffer.Length];
            Array.Copy(pBaseObj.m_oImageBuffer, 0, m_oImageBuffer, 0, pBaseObj.m_oImageBuffer.Length);
        }
        #endregion //Constructors

        /**
         * Reads the stream byte by byte until the internal image buffer
         * is filled.
         *
         * @param stream the input stream that will be read
         */
        private void LoadStream(Stream pStream)
        {
            for (int i = 0; i < m_oImageBuffer.Length; i++)
            {
                m_oImageBuffer[i] = (byte)pStream.ReadByte();
            }
        }

        /**
         * Getter for the width of the image
         *
         * @return the width of the image
         */
        public int Width
        {
            get { return m_iWidth; }
        }

        /**
         * Getter for the height of the image
         *
         * @return the height of the image
         */
        public int Height
        {
            get { return m_iHeight; }
        }

        /**
         * Getter for the column bytes. The column bytes indicates the amount
         * of bytes needed to represent a complete row in the image with all
         * its bits.
         *
         * @returns the number of columns bytes of this image instance
         */
        public int ColumnBytes
        {
            get { return m_iColumnBytes; }
        }

        public bool Cleared
        {
            get { return m_bCleared; }
            internal set { m_bCleared = value; }
        }

        internal byte[] ImageBuffer
        {
            get
            {
                return m_oImageBuffer;
            }
        }

        /// <summary>
        /// Hands over the buffer and nulls it here, so any later pixel access on this image throws.
        /// </summary>
        internal byte[] CollectImage()
        {
            byte[] buffer = m_oImageBuffer;
            m_oImageBuffer = null;
            return buffer;
        }

        /**
         * Fills the image with a specified color. Each bit in the image will take the
         * specified value.
         */
        public void Clear(int pColor)
        {
            if (pColor == 0)
            {
                m_bCleared = true;
                Array.Clear(m_oImageBuffer, 0, m_oImageBuffer.Length);
            }
            else
            {
                m_bCleared = false;
                for (int i = 0; i < m_oImageBuffer.Length; i++)
                {
                    m_oImageBuffer[i] = 0xFF;
                }
            }
        }

        /**
         * Copies a complete row of pixels from the specified Y position into
         * the next Y position (above the specified position).
         *
         * @param y position of the pixels to copy
         */
        public void CopyRowAbove(int pY)
        {
            m_bCleared = false;
            if (pY > 0)
            {
                int iPreviousRow = m_iColumnBytes * (pY - 1);
                int iOffsetRow = m_iColumnBytes * pY;

                for (int i = 0; i < m_iColumnBytes; i++)
                {
                    m_oImageBuffer[iOffsetRow + i] = m_oImageBuffer[iPreviousRow + i];
                }
            }
        }

        /**
         * Gets the value of a specific pixel within the bitmap
         *
         * @param x horizontal coordinate of image
         * @param y vertical coordinate of image
         *
         * @return the value of the pixel
         */
        public int GetPixel(int pX, int pY)
        {
            int iByteLocation = pX / 8;//byte index
            int iBitLocation = 7 - (pX % 8); //position in byte

            byte bByte = m_oImageBuffer[pY * m_iColumnBytes + iByteLocation];
            return ((bByte >> iBitLocation) & 0x01);
        }

        /// <summary>
        /// Pixels outside the image read as 0.
        /// </summary>
        public int GetPixelSafe(int pX, int pY)
        {
            if (pX >= 0 && pX < m_iWidth && pY >= 0 && pY < m_iHeight)
            {
                return GetPixel(pX, pY);
            }
            return 0;
        }

        /**
         * Creates a sub image given a rectangle inside the image. Only the data
         * indicated in the rectangle will be taken.
         *
         * @param soi rectangle a representation of the area that needs
         * to be cut.
         *
         * @return the requested sub image
         */
        public Bimage SubImage(int pX, int pY, int pWidth, int pHeight)
        {
            Bimage result = new Bimage(pWidth, pHeight);
            for (int j = 0; j < pHeight; j++)
            {
                for (int i = 0; i < pWidth; i++)
                {
                    result.SetPixel(i, j, GetPixel(i + pX, j + pY));
                }
            }
            return result;
        }

        /**
         * Sets the value of a specific pixel within the bitmap
         *
         * @param x horizontal coordinate of image
         * @param y vertical coordinate of image
         * @param c new value of the pixel
         */
        public void SetPixel(int pX, int pY, int pC)
        {
            m_bCleared = false;
            int iByteLocation = pX / 8;//byte index
            int iBitLocation = 7 - (pX % 8); //position in byte

            int pos = pY * m_iColumnBytes + iByteLocation;
            byte b = m_oImageBuffer[pos];

            byte bNewByteValue = (byte)(1 << iBitLocation);
            if (pC == 0)
            {
                b &= (byte)~bNewByteValue;
            }
            else
            {
                b |= bNewByteValue;
            }

            m_oImageBuffer[pos] = b;
        }

        /**
         * Draws an image within this one.
         *
         * @param image image to draw within this one
         * @param x horizontal position to draw the image
         * @param y vertical position to draw the image
         * @param cb the combination operator
         */
        public void DrawBimage(Bimage pImage, int pX, int pY, CombinationOperatorEnu pCombEnu, bool pAllowReplace)
        {
            // Optimization for blitting full lines
            if (pAllowReplace &&
                m_bCleared &&
                pX == 0 &&
                pY == 0 &&
                pImage.Width == m_iWidth &&
                pImage.Height <= m_iHeight)
            {
                switch (pCombEnu)
                {
                    case CombinationOperatorEnu.OR:
                    case CombinationOperatorEnu.REPLACE:
                    case CombinationOperatorEnu.XOR:
                        Buffer.BlockCopy(pImage.m_oImageBuffer, 0, m_oImageBuffer, 0, pImage.m_oImageBuffer.Length);
                        m_bCleared = false;
                        break;
                    default:
                        DrawBimage(pImage, pX, pY, pCombEnu);
                        break;
                }
            }
            else
            {
                DrawBimage(pImage, pX, pY, pCombEnu);
            }
        }

        /// <summary>
        /// Text dump with 'O' for set pixels, rows joined by CRLF and no trailing newline.
        /// </summary>
        public string GetImageAscii()
        {
            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < m_iHeight; j++)
            {
                for (int i = 0; i < m_iWidth; i++)
                {
                    if (GetPixel(i, j) == 1)
                    {
                        sb.Append('O');
                    }
                    else
                    {
                        sb.Append(' ');
                    }
                }
                if (j != m_iHeight - 1)
                {
                    sb.Append("\r\n");
                }
            }
            return sb.ToString();
        }

        /**
         * Implements the xor operation to the current image with the one provided.
         *
         * @param image image whose contents will be XOR'ed with the current one.
         */
        public void XOR(Bimage pImage)
        {
            m_bCleared = false;
            if (m_iWidth != pImage.Width || m_iHeight != pImage.Height)
            {
                throw new InvalidOperationException(Resources.ErrMsgBitmapeXORSizesDoNotMatch);
            }
            for (int i = 0; i < m_oImageBuffer.Length; i++)
            {
                m_oImageBuffer[i] = (byte)(m_oImageBuffer[i] ^ pImage.m_oImageBuffer[i]);
            }
        }

        /**
         * Clones this bimage an returns the new copy.
         * @returns a copy of the current bimage instane
         */
        public Bimage Clone()
        {
            return new Bimage(this);
        }
    }
}
