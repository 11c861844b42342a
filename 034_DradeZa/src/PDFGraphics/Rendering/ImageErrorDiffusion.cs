/*
 * Reduces a bitmap in place to 1 bit per pixel or to 8-bit indexed color. The monochrome and color
 * paths use error diffusion. Each pixel's quantization error is spread over the following pixels
 * in its row and the next two rows processed, held in three rolling rows of float buffers, with
 * one set per channel in color mode. The dithered path instead compares grayscale values against a
 * repeating 5 by 5 threshold table. Each method reads the old pixel bytes before SetSize changes
 * the bitmap's format, then writes into the new data, walking rows from the last one up to the
 * first.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering
{
    internal class ImageErrorDiffusion
    {
        private PDFBitmap m_oBitmap;
        /// <summary>
        /// Each buffer set holds three rows of carried error: the current row and the next two to
        /// be processed. Buffer0 serves gray or blue, Buffer1 green and Buffer2 red.
        /// </summary>
        private float[][] m_oBuffer0;
        private float[][] m_oBuffer1;
        private float[][] m_oBuffer2;

        public ImageErrorDiffusion(PDFBitmap pBitmap)
        {
            m_oBitmap = pBitmap;
        }

        #region Buffers

        private void BuildBuffer(bool pColor)
        {
            // Two padding entries on each side let DiffuseError write up to two pixels past either
            // edge without bounds checks. Reads only touch entries 2 to width + 1, so error that
            // lands in the padding is never used.
            int bufferSize = m_oBitmap.Width + 4;
            m_oBuffer0 = new float[3][];
            m_oBuffer0[0] = new float[bufferSize];
            m_oBuffer0[1] = new float[bufferSize];
            m_oBuffer0[2] = new float[bufferSize];
            if (pColor)
            {
                m_oBuffer1 = new float[3][];
                m_oBuffer1[0] = new float[bufferSize];
                m_oBuffer1[1] = new float[bufferSize];
                m_oBuffer1[2] = new float[bufferSize];
                m_oBuffer2 = new float[3][];
                m_oBuffer2[0] = new float[bufferSize];
                m_oBuffer2[1] = new float[bufferSize];
                m_oBuffer2[2] = new float[bufferSize];
            }
        }

        // jarvis-judice-ninke error diffusion filter
        private void DiffuseError(float[][] pBuffer, int pIndex, float pErrDiff)
        {
            pIndex += 2; // buffers have a 2 point overflow on either side

            float[] b0 = pBuffer[0];
            float[] b1 = pBuffer[1];
            float[] b2 = pBuffer[2];

            // The weights 7, 5 / 3, 5, 7, 5, 3 / 1, 3, 5, 3, 1 sum to 48, so the whole error is
            // handed on. An error of 48, for example, adds 7 to the next pixel and 1 to each
            // outermost pixel two rows on.
            float er1 = pErrDiff * 7 / 48;
            float er2 = pErrDiff * 5 / 48;
            float er3 = pErrDiff * 3 / 48;
            float er4 = pErrDiff / 48;

            b0[pIndex + 1] += er1;
            b0[pIndex + 2] += er2;

            b1[pIndex - 2] += er3;
            b1[pIndex - 1] += er2;
            b1[pIndex + 0] += er1;
            b1[pIndex + 1] += er2;
            b1[pIndex + 2] += er3;

            b2[pIndex - 2] += er4;
            b2[pIndex - 1] += er3;
            b2[pIndex + 0] += er2;
            b2[pIndex + 1] += er3;
            b2[pIndex + 2] += er4;
        }

        //advance one line, reusing the cleared current line as the last one
        private void DiffuseErrorRotate(float[][] pBuffer)
        {
            float[] tmp = pBuffer[0];
            float[] tmp1 = pBuffer[1];
            float[] tmp2 = pBuffer[2];

            pBuffer[0] = tmp1;
            pBuffer[1] = tmp2;

            // The old current row has been fully consumed. It is zeroed before reuse as the
            // farthest row, because any stale error left in it would leak into a later row.
            Array.Clear(tmp, 0, tmp.Length);

            pBuffer[2] = tmp;
        }

        //get the value for one line
        private float DiffuseErrorGetValue(float[][] pBuffer, int pIndex)
        {
            pIndex += 2; // buffers have a +2 point offset
            return pBuffer[0][pIndex];
        }

        #endregion

        #region Monochrome

        internal bool ConvertToMonochrome()
        {
            // A bitmap that is already two-tone is left as it is and counts as success; a failed
            // grayscale conversion returns false.
            if (m_oBitmap.IsBlackAndWhite())
                return true;

            if (!m_oBitmap.ConvertToGrayscale())
                return false;

            int x = 0;
            BuildBuffer(false);

            int height = m_oBitmap.Height;
            int width = m_oBitmap.Width;
            int oldStride = m_oBitmap.Stride;

            float gray;

            // This and oldStride are read before SetSize, because after it the bitmap's data and
            // stride describe the 1-bit format. Each grayscale source pixel is read as a single
            // byte.
            byte[] oldColorData = m_oBitmap.GetBytes();

            m_oBitmap.SetSize(width, height, PDFPixelFormat.Format1bppIndexed, true);
            int newStride = m_oBitmap.Stride;
            // Bits below are only ever set, never cleared, so a pixel at or under the threshold
            // keeps whatever value the new data holds after SetSize.
            byte[] data = m_oBitmap.GetBytes();

            for (int y = height - 1; y >= 0; y--)
            {
                int oldRowIndex = y * oldStride;
                int rowIndex = y * newStride;

                //reset the x value
                x = 0;

                // for each column in the row
                for (; x < width; ++x)
                {
                    // Adds the error carried into this pixel. A stored 200 with no carried error
                    // exceeds 128, so it sets the bit and passes on -55, darkening the neighbours
                    // that follow.
                    gray = (float) oldColorData[oldRowIndex + x] + DiffuseErrorGetValue(m_oBuffer0, x);
                    if (gray > 128f)
                    {
                        // Packs most significant bit first: pixel x sets bit 7 - x % 8 of byte x
                        // >> 3, so pixel 10 sets bit 5 of byte 1.
                        data[rowIndex + (x >> 3)] = (byte) (data[rowIndex + (x >> 3)] | (byte) (1 << (7 - (x % 8))));
                        DiffuseError(m_oBuffer0, x, gray - 255f);
                    } 
                    else
                    {
                        DiffuseError(m_oBuffer0, x, gray);
                    }
                }

                // shuffle buffers
                DiffuseErrorRotate(m_oBuffer0);
            }

            return true;
        }

        /// <summary>
        ///     ordered dithering with a 5x5 threshold matrix
        /// </summary>
        internal bool ConvertToMonochromeDithered()
        {
            if (m_oBitmap.IsBlackAndWhite()) return true;

            if (!m_oBitmap.ConvertToGrayscale()) return false;

            int height = m_oBitmap.Height;
            int width = m_oBitmap.Width;
            int oldStride = m_oBitmap.Stride;
            int stride = oldStride;
            int x = 0;

            // Threshold per position, picked by row y % 5 and column x % 5; a gray value above the
            // entry becomes 255, otherwise 0.
            int[][] bayer =
            {
                new[] {167, 200, 230, 216, 181},
                new[] {94, 72, 193, 242, 232},
                new[] {36, 52, 222, 167, 200},
                new[] {181, 126, 210, 94, 72},
                new[] {232, 153, 111, 36, 52}
            };

            byte[] data = m_oBitmap.GetBytes();
            for (int y = height - 1; y >= 0; y--)
            {
                int rowIndex = y*oldStride;
                int pixelVal = y%5;
                x = 0;
                for (; x < width; x++)
                {
                    // This first pass writes the two-tone result back into the grayscale bytes in
                    // place, so the second pass only has to pack the values above 128.
                    data[rowIndex + x] = (byte) (bayer[pixelVal][x%5] < data[rowIndex + x] ? 255 : 0);
                }
            }
            // Keeps the grayscale array because data is reassigned to the new 1-bit data after
            // SetSize; the old rows are still indexed with oldStride.
            var grayscaleData = data;

            m_oBitmap.SetSize(width, height, PDFPixelFormat.Format1bppIndexed, true);
            stride = m_oBitmap.Stride;
            data = m_oBitmap.GetBytes();
            for (int y = height - 1; y >= 0; y--)
            {
                int rowIndex = y*oldStride;
                int newRowIndex = y*stride;
                x = 0;
                for (; x < width; x++)
                {
                    if (grayscaleData[rowIndex + x] > 128)
                    {
                        data[newRowIndex + (x >> 3)] = (byte) (data[newRowIndex + (x >> 3)] | (byte) (1 << (7 - (x % 8))));
                    }
                }
            }
            return true;
        }

        #endregion

        #region Color

        internal bool ConvertTo8BitColor() 
        {
            
            // Black-and-white and grayscale bitmaps are refused with false, and a bitmap already
            // in 8-bit indexed format counts as done.
            if (m_oBitmap.IsBlackAndWhite())
                return false;
            if (m_oBitmap.IsGrayScale())
                return false;
            if (m_oBitmap.PDFPixelFormat == PDFPixelFormat.Format8bppIndexed) 
                return true;
            
            int x = 0;
            BuildBuffer(true);

            int height = m_oBitmap.Height;
            int width = m_oBitmap.Width;
            int srcIndex = 0;
            // Source bytes are requested as 32-bit ARGB, and the stride is read before SetSize.
            // Each pixel spans four bytes: blue at offset 0, green at 1 and red at 2, indexed with
            // the source stride.
            byte[] data = m_oBitmap.GetBytes(PDFPixelFormat.Format32bppArgb);
            int bufferLength = m_oBitmap.Stride;

            m_oBitmap.SetSize(width, height, PDFPixelFormat.Format8bppIndexed, true);
            m_oBitmap.Build8BitScalePalette();

            int stride = m_oBitmap.Stride;
            byte[] imgData = m_oBitmap.GetBytes();

            // for each row up from the bottom
            for (var y = height - 1; y >= 0; y--)
            {
                int oldIndex = (y * bufferLength);
                int newIndex = (y * stride);

                //reset the x value
                x = 0;
                // for each column in the row
                for (; x < width; ++x)
                {
                    srcIndex = oldIndex + x * 4;

                    // Packs the quantized channels into one index: red in bits 5 to 7, green in
                    // bits 2 to 4 and blue in bits 0 and 1.
                    imgData[x + newIndex] =
                        (byte) (BlueValue(data[srcIndex], x) |
                                GreenValue(data[srcIndex + 1], x) |
                                RedValue(data[srcIndex + 2], x));
                }

                // Shuffle buffers
                DiffuseErrorRotate(m_oBuffer0);
                // Each channel keeps its own error rows, so the green and red sets advance
                // together with the blue set rotated just above.
                DiffuseErrorRotate(m_oBuffer1);
                DiffuseErrorRotate(m_oBuffer2);
            }
            return true;
        }

        /// <summary>
        /// Quantizes blue to four levels, 0, 85, 170 and 255. It rounds (value + 42.5) / 85, clamps
        /// to 0..3 and diffuses the difference, so 100 with no carried error gives level 1, output
        /// 85 and an error of 15.
        /// </summary>
        private int BlueValue(byte pVal, int pIndex)
        {
            float v1 = pVal + DiffuseErrorGetValue(m_oBuffer0, pIndex);
            int c = 0;
            int val = (int)(v1 + 42.5f) / 85;
            if (val < 0)
                val = 0;
            if (val > 3)
                val = 3;
            c = val*85;
            if (c < 0) c = 0;
            if (c >= 250) c = 255;
                 
            DiffuseError(m_oBuffer0, pIndex, v1 - c);
            return val;
        }

        /// <summary>
        /// Quantizes to eight levels in steps of 36, clamped to 0..7. Level 7 is 252, which the
        /// &gt;= 250 rule lifts to 255, so 240 gives level 7 and an error of -15. The level is
        /// returned shifted into bits 2 to 4.
        /// </summary>
        private int GreenValue(byte pVal, int pIndex)
        {
            float v1 = pVal + DiffuseErrorGetValue(m_oBuffer1, pIndex);
            int c = 0;
            int val = (int)((v1)+18) / 36;
            if (val < 0)
                val = 0;
            if (val > 7)
                val = 7;
            c = val * 36;
            if (c < 0) c = 0;
            if (c >= 250) c = 255;
            DiffuseError(m_oBuffer1, pIndex, v1 - c);
            return (int)(val << 2);
        }

        /// <summary>
        /// Same eight-level quantization as green, on its own buffers, returned shifted into bits 5
        /// to 7.
        /// </summary>
        private int RedValue(byte pVal, int pIndex)
        {
            float v1 = pVal + DiffuseErrorGetValue(m_oBuffer2, pIndex);
            int c = 0;
            int val = (int)(v1 + 18)/36;
            if (val < 0)
                val = 0;
            if (val > 7)
                val = 7;
            c = val * 36;
            if (c < 0) c = 0;
            if (c >= 250) c = 255;
            
                
            DiffuseError(m_oBuffer2, pIndex, v1 - c);
            return (int)(val << 5);
        }

        #endregion
    }
}
