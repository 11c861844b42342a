using System;
using System.IO;
using DradeZa.PDFGraphics.Rendering;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Wraps DrawImage's managed side BrushBitmaps into an un-copy,
    /// giving a bitmap file stream
    /// </summary>
    internal class BitmapStream : Stream
    {
        private byte[] m_oHeader;
        private byte[] m_oData;
        private int m_iPosistion;        //offset into the stream
        private int m_iStride;
        private int m_iHeight;

        /// <summary>
        /// Overload that writes an uncompressed bitmap to a fixed path on the system drive.
        /// </summary>
        public static void Save(DrawImageTiny pDrawImage)
        {
            Save(pDrawImage, @"C:\Temp.Bmp", false);
        }

        /// <summary>
        /// Locks the image's pixels, wraps them as a bitmap file stream and writes it out; the
        /// unlock in the finally block runs even when building or saving the stream throws.
        /// </summary>
        public static void Save(DrawImageTiny pDrawImage, string pFileName, bool pCompressed)
        {
            try
            {
                byte[] oTemp = pDrawImage.LockBitsByteArr(pDrawImage.PDFPixelFormat);
                BitmapStream oBitmap = new BitmapStream(
                    pDrawImage.Width,
                    pDrawImage.Height,
                    pDrawImage.Stride,
                    oTemp,
                    pDrawImage.PaletteEntries,
                    pDrawImage.PDFPixelFormat);
                oBitmap.Save(pFileName, pCompressed);
                oBitmap.Close();
            }
            finally
            {
                pDrawImage.UnlockBitsByteArr();
            }
        }

        /// <summary>
        /// Instantiates a BitmapStream Object.
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pStride"></param>
        /// <param name="pData"></param>
        public BitmapStream(int pWidth, int pHeight, int pStride, byte[] pData, int[] pColorPaletteEntries, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            // The pixel array is held by reference, not copied, so it must stay valid until the
            // stream has been fully read.
            m_oData = pData;

            int iHeaderLen = 0;
            m_iHeight = pHeight;
            m_iStride = pStride;

            // Header length is the 14-byte file header plus the 40-byte info header, plus 4 bytes
            // per palette entry: 54 + 2*4 = 62 for 1bpp and 54 + 256*4 = 1078 for 8bpp. Any other
            // pixel format leaves it at 0, and the header writes below would then overflow the
            // empty buffer.
            switch (pPDFPixelFormat)
            {
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    iHeaderLen = 62;
                    break;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    iHeaderLen = 1078;
                    break;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    iHeaderLen = 54;
                    break;
            }

            m_oHeader = new byte[iHeaderLen];

            //Now build the header
            BinaryWriter pHeaderWriter = new BinaryWriter(new MemoryStream(m_oHeader));
            pHeaderWriter.Write((byte)66);  //B
            pHeaderWriter.Write((byte)77);  //M
            // Length already counts the header, because m_oHeader is assigned above before this
            // call.
            pHeaderWriter.Write((int)Length);   //Size (iHeaderLen + pData.Length)
            pHeaderWriter.Write((int)0);    //Reserved
            pHeaderWriter.Write((int)iHeaderLen);  //Offset into bitmap

            pHeaderWriter.Write((int)40);   //BITMAPINFOHEADER Length. Always 40 bytes
            pHeaderWriter.Write((int)pWidth);   //Width of bitmap
            // A positive height marks the bitmap as bottom-up, which is why Read emits the rows in
            // reverse order.
            pHeaderWriter.Write((int)pHeight);  //Height of bitmap

            pHeaderWriter.Write((short)1);      //must be 1
            switch (pPDFPixelFormat)
            {
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    pHeaderWriter.Write((short)1);   //Bitdepth
                    break;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    pHeaderWriter.Write((short)8);   //Bitdepth
                    break;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    pHeaderWriter.Write((short)24);   //Bitdepth
                    break;
                case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    pHeaderWriter.Write((short)32);   //Bitdepth
                    break;
            }
            pHeaderWriter.Write((int)0);        //Compression. We don't want one


            // For the indexed formats the palette count written here must match the space reserved
            // in iHeaderLen, or the header buffer overflows or leaves gaps.
            pHeaderWriter.Write(m_oData.Length);   //size of the image data.
            if (pPDFPixelFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed || pPDFPixelFormat == DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
            {
                pHeaderWriter.Write((int)0);       //Widthpels
                pHeaderWriter.Write((int)0);       //Heightpels
                pHeaderWriter.Write(pColorPaletteEntries.Length);       //Number of colors in the palette.
                pHeaderWriter.Write(pColorPaletteEntries.Length);       //Important colors in the palette

                foreach (int iColor in pColorPaletteEntries)
                {
                    pHeaderWriter.Write(iColor);
                }
            }
            pHeaderWriter.Close();

        }

        #region Stream Members

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get { return m_oHeader.Length + m_oData.Length; }
        }

        public override long Position
        {
            get
            {
                return m_iPosistion;
            }
            set
            {
                if (value < 0 || value > this.Length)
                    throw new IndexOutOfRangeException();

                m_iPosistion = (int)value;
            }
        }

        /// <summary>
        /// Bytes come from the header first, then from the pixel rows, last row first, so that an
        /// array stored top-down is delivered as bottom-up file data. Returns 0 at the end, and
        /// Save in this class relies on that value.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Shift everything so that it is called similar to a FileStream. This
            // else we would need to check for everything.
            int length = (int)Length;      //The full length of the bitmap: header+BitmapData
            if (m_iPosistion >= length)      //At the end of the "file"
                return 0;      //Indicate an EOF.

            int i_OriginalPostition = m_iPosistion; //assign the start block to the current position offset.

            //Enforce a stop. We will hit the end of the stream, and we will need to 
            //stop at this position.
            int byteEndPos = m_iPosistion + count;
            // Clamps the read so it never runs past header plus data.
            if (byteEndPos > length)
                byteEndPos = length;

            int currentposition = m_iPosistion; //This is m_iPosition - but just so we have a copy.

            if (currentposition < m_oHeader.Length) //we definatly have data that we need to cpy from the header for this section.
            {
                int token;
                if (byteEndPos <= m_oHeader.Length)
                    token = byteEndPos;
                else
                    token = m_oHeader.Length;

                while (currentposition < token)
                {
                    buffer[offset++] = m_oHeader[currentposition++];
                }
            }

            if (currentposition < byteEndPos)
            {
                // we have run past the end of the header

                // the 0-based position of the last byte to return.
                int nextByte = byteEndPos - m_oHeader.Length - 1;

                // we have a bit more massaging to this. We must now move
                // In reverse order, lowest to highest:
                // - the byte index calculated above to the corresponding array position
                // - the byte index to the array position of the stride precursor
                // - subtract the width in bytes of the stride amount from the index 
                //      ( thereby, moving down a row of the stride -- remember we move in this order: low-high--low to high--low to high)
                // - the index to the beginning of the bitmap byte stream ( we cannot substract left shift 7 positions)

                int baseArrayIndex;
                
                // For example, with stride 100, height 3 and a data offset of 150, the first
                // source row starts at (3-1)*100 - 100 = 100, and the read begins at column 50 of
                // that row.
                baseArrayIndex = currentposition - m_oHeader.Length; //maps the currentposition to its corresponding array position

                // now compensate for the stride top offset
                int bottomOffsetArrayIndex = (m_iHeight - 1) * m_iStride;

                // adjust for the move to the current stride row
                int bottomCurrentOffsetArrayIndex = bottomOffsetArrayIndex - ( ( baseArrayIndex / m_iStride ) * m_iStride );

                // and finally calculate our stop for the top
                int bottomStopOffsetArrayIndex = (m_iHeight - 1) * m_iStride - ( ( nextByte / m_iStride ) * m_iStride );                

                // we need to shift our starting byte into the rows if this is the first copy
                int shiftIndexByThis = baseArrayIndex % m_iStride;
                int upper;
                int j;
                int bufferEnd = offset + (byteEndPos - currentposition);

                // Walks the rows from the current one downward in steps of stride. Only the first
                // row starts part-way through, at shiftIndexByThis.
                for (int i = bottomCurrentOffsetArrayIndex; i >= bottomStopOffsetArrayIndex; i -= m_iStride)
                {
                    // Caps the bytes copied from each row at the room left in the requested span,
                    // which ends at byteEndPos.
                    upper = m_iStride > bufferEnd - offset + shiftIndexByThis ? bufferEnd - offset + shiftIndexByThis : m_iStride;
                    upper += i;
                    j = i + shiftIndexByThis;
                    while (j < upper)
                        buffer[offset++] = m_oData[j++];
                    shiftIndexByThis = 0;
                }
            }

            //Move the position up.
            m_iPosistion = byteEndPos;

            // The value returned is the requested span after clamping, not a count of the bytes
            // actually copied.
            return (byteEndPos - i_OriginalPostition);	// i've run out of bytes
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long finalOffset = m_iPosistion;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    finalOffset = offset;
                    break;
                case SeekOrigin.Current:
                    finalOffset += offset;
                    break;
                case SeekOrigin.End:
                    finalOffset = Length + offset;
                    break;
            }

            if (finalOffset < 0 || finalOffset > this.Length)
                throw new IndexOutOfRangeException();

            m_iPosistion = (int)finalOffset;

            return m_iPosistion;
        }

        public override void SetLength(long value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal void Save(string pFileName, bool pCompress)
        {
            string strDestFolder = System.IO.Path.GetDirectoryName(pFileName);
            // Creates the destination folder when it is missing.
            if (!string.IsNullOrEmpty(strDestFolder) && !System.IO.Directory.Exists(strDestFolder))
            {
                System.IO.Directory.CreateDirectory(strDestFolder);
            }
            if (pCompress)
            {
                // The compressed path decodes this stream through System.Drawing and re-encodes it
                // as PNG. Decoding reads from the stream's current position.
                using (System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(this, false, false) as System.Drawing.Bitmap)
                {
                    using (System.IO.FileStream outStream = new System.IO.FileStream(pFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                    {
                        bitmap.Save(outStream, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            else
            {
                using (System.IO.FileStream outStream = new System.IO.FileStream(pFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                {
                    // Copies the stream in 4 KB chunks until Read signals the end with 0.
                    this.CopyTo(outStream, 4096);
                }
            }
        }
        #endregion
    }
}
