//class to draw bitmap fast
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.PDFGraphics.DrawImage
{
    /// <summary>
    ///  This class use inline calculated color values to draw image with DrawImageTiny.
    /// </summary>
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Clears the cached two-color palette so the next call to ᐁ rebuilds it; with fwk null,
        /// the cache check in ᐁ fails whatever opacity and dim value are passed.
        /// </summary>
        internal override void ResetAliasPalette()
        {
            fwj = -1;
            ᐂ = -2;
            fwk = null;
        }
        /// <summary>
        ///  Build Gradient Color palette for Bi-Linear Loop
        /// </summary>
        private void ᐁ(int opacity, int dimValue)
        {
            // Returns early when fwk already holds a palette built for this same opacity and dim
            // value, so repeated draws with unchanged settings reuse it instead of rebuilding.
            if (fwk != null && opacity == fwj && dimValue == ᐂ)
            {
                return;
            }

            // The palette has steps + 1 = 101 entries so that a coverage value from 0 to 1
            // multiplied by 100 indexes it directly; index 0 holds the first color and index 100
            // the last.
            const int steps = 100;
            int[] palette = new int[steps + 1];

            var firstEntry = m_oPaletteEntries[0];
            var firstColor = APDFGraphics.ᐁ(firstEntry, opacity, dimValue);
            palette[0] = firstColor;

            // Splits the packed color into bytes from the low end: blue, green, red, then alpha.
            // The cast to byte keeps only the low eight bits, so the sign bits carried in by
            // shifting a negative int do not affect the result.
            byte argb1 = (byte)firstColor; firstColor >>= 8;//B
            byte argb2 = (byte)firstColor; firstColor >>= 8;//G
            byte argb3 = (byte)firstColor; firstColor >>= 8;//R
            byte argb4 = (byte)firstColor;                  //A

            var lastEntry = m_oPaletteEntries[1];
            var lastColor = APDFGraphics.ᐁ(lastEntry, opacity, dimValue);

            // The top three entries, 98 to 100, are set to the last color outright; the loop below
            // fills only entries 1 to 97.
            palette[steps] = lastColor;
            palette[steps - 1] = lastColor;
            palette[steps - 2] = lastColor;

            byte argb21 = (byte)lastColor; lastColor >>= 8;//B
            byte argb22 = (byte)lastColor; lastColor >>= 8;//G
            byte argb23 = (byte)lastColor; lastColor >>= 8;//R
            byte argb24 = (byte)lastColor;                 //A

            // Per-channel differences can be negative when the last color has a smaller channel
            // than the first, so they are kept as int rather than byte.
            int diffB = argb21 - argb1;
            int diffG = argb22 - argb2;
            int diffR = argb23 - argb3;
            int diffA = argb24 - argb4;

            // Fills entries 1 to 97 by linear interpolation of each channel. For example, at step
            // 50 with blue going from 0 to 200, fSca is 0.5 and blue becomes 0 + 200 * 0.5 = 100;
            // the cast to int truncates toward zero.
            for (int step = 1; step < steps - 2; step++)
            {
                float fSca = step / (float)steps;
                int argb4a = (int)(argb4 + diffA * fSca);
                int argb3a = (int)(argb3 + diffR * fSca);
                int argb2a = (int)(argb2 + diffG * fSca);
                int argb1a = (int)(argb1 + diffB * fSca);

                // Repacks the channels as alpha, red, green, blue from high byte to low, the same
                // order in which they were split above.
                palette[step] =
                    ((argb4a << 8 | argb3a) << 8 | argb2a) << 8 | argb1a;
            }

            // Stores the palette together with the opacity and dim value it was built for; these
            // three fields form the cache key checked at the top.
            fwk = palette;
            fwj = opacity;
            ᐂ = dimValue;
        }

        ///<summary>
        ///Bi-Linear Core Loop[1Bit] with alpha level and blend mode.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        ///<param name="cm">Matrix ot the image.</param>
        ///<param name="offsetX">offsetX for the bitmap</param>
        ///<param name="offsetY">offsetY for the bitmap</param>
        protected unsafe void LoopOther_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, float[] cm, float offsetX, float offsetY, int width, int height, Int32 pDimValue)
        {
            // Source bits are turned into colors through fwk, so fwk must already be built before
            // this loop runs; a null fwk throws on the first pixel that falls inside the source.
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft-mask bytes are used only when this image does not itself
            // carry an SMask.
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            // Chooses the write path once per call. Simple stores the palette color directly. Mid
            // passes it with the existing pixel and blend mode to APDFGraphics.ᐁ. Full also passes
            // the soft-mask byte and dim value. A soft mask forces Full; partial opacity, a
            // non-Normal blend or any transparency flag forces Mid.
            ColorType checkType = ColorType.Simple;
            if (SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                checkType = ColorType.Mid;

            byte[] pDat = m_oData;
            // cm is read as a 2x3 affine matrix in the order m11, m12, m21, m22, m31, m32. It maps
            // a destination point to source pixel coordinates as x' = m11*x + m21*y + m31 and y' =
            // m12*x + m22*y + m32.
            float m11 = cm[0], m12 = cm[1], m21 = cm[2];
            float m22 = cm[3], m31 = cm[4], m32 = cm[5];
            // We are going in reverse to make writing the data linear.
            // Reading the bitmap data will be random.
            for (int y = height - 1; y >= 0; y--)
            {
                // Index of this row's first pixel in the soft-mask array, which is laid out with
                // the background rectangle's width; adding x gives the entry for the pixel itself.
                int maskindex = ((pBmpRect.Y + y) * backBmpWidth) + pBmpRect.X;
                // stride offsets an int pointer, so it counts 32-bit pixels, not bytes.
                int* pBmp = (int*)bmpData.Scan0 + y * stride;

                float yInter = offsetY + y;
                // Starts one below offsetX because it is incremented before each use, so column 0
                // samples at offsetX.
                float xInter = offsetX - 1f;
                // The y terms of the transform are constant along a scanline, so they are computed
                // once per row.
                float xBase = (m21 * yInter + m31), yBase = (m22 * yInter + m32);
                //Loop one scanline for target
                for (int x = 0; x < width; x++)
                {
                    xInter += 1f;
                    float fSampX = m11 * xInter + xBase;
                    int srcX1 = (int)fSampX;

                    float fSampY = m12 * xInter + yBase;
                    int srcY1 = (int)fSampY;

                    //Check Bitmap Range
                    if ((fSampX >= 0 && fSampY >= 0) && fSampX < m_iWidth && fSampY < m_iHeight)
                    {
                        // Only points inside the source reach this block; destination pixels that
                        // map outside are left unchanged. Because both coordinates are
                        // non-negative, the int cast above equals the floor. The lower neighbour
                        // row is clamped to the last row so that edge samples never read past the
                        // data.
                        int srcY2 = srcY1 + 1;
                        if (srcY2 == m_iHeight) srcY2 = srcY1;

                        // lvY is the fractional distance below srcY1 and weights the lower row;
                        // rvY is the remainder and weights the upper row.
                        float lvY = fSampY - srcY1;
                        float rvY = 1f - lvY;

                        // Row numbers become byte offsets into m_oData using the source stride,
                        // which is counted in bytes.
                        srcY1 *= m_iStride;
                        srcY2 *= m_iStride;

                        int srcX2 = srcX1 + 1;
                        if (srcX2 == m_iWidth) srcX2 = srcX1;

                        float lvX = fSampX - srcX1;
                        float rvX = 1f - lvX;

                        // Picks each column's bit with the most significant bit first. For srcX1 =
                        // 10, ~10 & 7 is 5, giving mask 0x20 in byte 10 >> 3 = 1.
                        int mask1 = 1 << (~srcX1 & 7);
                        int mask2 = 1 << (~srcX2 & 7);

                        srcX1 = srcX1 >> 3;
                        srcX2 = srcX2 >> 3;

                        //Get fTime Value from huge fLeft-Top/right-Bottom src dump
                        float fValue =
                          ((((pDat[srcY1 + srcX1] & mask1) != 0) ? rvX * rvY : 0) +
                           (((pDat[srcY2 + srcX1] & mask1) != 0) ? rvX * lvY : 0) +
                           (((pDat[srcY1 + srcX2] & mask2) != 0) ? lvX * rvY : 0) +
                           (((pDat[srcY2 + srcX2] & mask2) != 0) ? lvX * lvY : 0));

                        // fValue is the sum of the bilinear weights of the neighbours whose bit is
                        // set. The four weights add up to 1, so fValue lies between 0 and 1, and
                        // times 100 it selects the matching gradient entry; for example, two set
                        // neighbours weighted 0.3 and 0.2 give index 50.
                        switch (checkType)
                        {
                            case ColorType.Simple:
                                pBmp[x] = fwk[(int)(fValue * 100f)];
                                break;

                            case ColorType.Mid:
                                pBmp[x] = APDFGraphics.ᐁ(pBmp[x], fwk[(int)(fValue * 100f)], blend);
                                break;

                            case ColorType.Full:
                                pBmp[x] = APDFGraphics.ᐁ(pBmp[x], SMaskData != null ? SMaskData[maskindex + x] : (byte)0xFF, fwk[(int)(fValue * 100f)], blend, pDimValue);
                                break;
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Bi-Linear Core Loop with alpha level.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        ///<param name="cm">Matrix ot the image.</param>
        ///<param name="offsetX">offsetX for the bitmap</param>
        ///<param name="offsetY">offsetY for the bitmap</param>
        protected unsafe void LoopOther_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, float[] cm, float offsetX, float offsetY, int width, int height, Int32 pDimValue)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            // Same soft-mask selection and write-path choice as in LoopOther_1Bit_BiL.
            ColorType checkType = ColorType.Simple;
            if (SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                checkType = ColorType.Mid;

            // BuildTempPalette builds a color table from the fill opacity and dim value; each
            // source byte is an index into it.
            int[] pTemp = BuildTempPalette(fillOpacity, pDimValue);

            float m11 = cm[0], m12 = cm[1], m21 = cm[2];
            float m22 = cm[3], m31 = cm[4], m32 = cm[5];
            byte[] pDat = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                int maskindex = ((pBmpRect.Y + y) * backBmpWidth) + pBmpRect.X;
                int* pBmp = (int*)bmpData.Scan0 + y * stride;

                float yInter = offsetY + y;
                float xInter = offsetX - 1f;
                float xBase = (m21 * yInter + m31), yBase = (m22 * yInter + m32);
                //Loop one scanline for target
                for (int x = 0; x < width; x++)
                {
                    xInter += 1f;
                    float fSampX = m11 * xInter + xBase;
                    int srcX1 = (int)fSampX;

                    float fSampY = m12 * xInter + yBase;
                    int srcY1 = (int)fSampY;

                    if (fSampX >= 0 && fSampY >= 0 && fSampX < m_iWidth && fSampY < m_iHeight)
                    {
                        int srcY2 = srcY1 + 1;
                        if (srcY2 == m_iHeight) srcY2 = srcY1;
                        int srcX2 = srcX1 + 1;
                        if (srcX2 == m_iWidth) srcX2 = srcX1;

                        // Fractions are kept as fixed-point sixteenths, so each pair of weights
                        // sums to 16 and n1 to n4 sum to 256. For example, an x fraction of 0.25
                        // and a y fraction of 0.5 give lvX 4, rvX 12, lvY 8 and rvY 8, and weights
                        // 96, 96, 32 and 32.
                        int lvY = (int)((fSampY - srcY1) * 16);
                        int rvY = (16 - lvY);
                        int lvX = (int)((fSampX - srcX1) * 16);
                        int rvX = (16 - lvX);

                        int n1 = (rvX * rvY);
                        int n2 = (rvX * lvY);
                        int n3 = (lvX * rvY);
                        int n4 = (lvX * lvY);

                        srcY1 = srcY1 * m_iStride;
                        srcY2 = srcY2 * m_iStride;

                        // v2 is the right neighbour on the upper row and v3 the left neighbour on
                        // the lower row, so below v3 takes n2 and v2 takes n3.
                        int v1 = pTemp[pDat[srcY1 + srcX1]];
                        int v2 = pTemp[pDat[srcY1 + srcX2]];
                        int v3 = pTemp[pDat[srcY2 + srcX1]];
                        int v4 = pTemp[pDat[srcY2 + srcX2]];

                        // Each channel is weighted in place within the packed int. Because the
                        // weights sum to 256, masking the byte above the channel and shifting
                        // right by 8 puts the blended value back in its own slot. For red the sum
                        // reaches the sign bit, so it is shifted first and masked afterwards to
                        // drop the sign extension.
                        int b = ((((v1 & 0xff) * n1 + (v3 & 0xff) * n2 + (v2 & 0xff) * n3 + (v4 & 0xff) * n4) & 0xff00) >> 8);
                        int g = ((((v1 & 0xff00) * n1 + (v3 & 0xff00) * n2 + (v2 & 0xff00) * n3 + (v4 & 0xff00) * n4) & 0xff0000) >> 8);
                        int r = (((v1 & 0xff0000) * n1 + (v3 & 0xff0000) * n2 + (v2 & 0xff0000) * n3 + (v4 & 0xff0000) * n4) >> 8) & 0xff0000;

                        switch (checkType)
                        {
                            case ColorType.Simple:
                                // The Simple path writes a fully opaque pixel and ignores the
                                // alpha stored in the table.
                                pBmp[x] = unchecked((int)0xFF000000) | r | g | b;
                                break;

                            case ColorType.Mid:
                                {
                                    // Alpha is first moved down into the red slot so the same
                                    // weighting fits in an int, then the mask keeps the top byte
                                    // of the sum as the blended alpha.
                                    int a1 = (((v1 >> 8) & 0xff0000) * n1
                                            + ((v3 >> 8) & 0xff0000) * n2
                                            + ((v2 >> 8) & 0xff0000) * n3
                                            + ((v4 >> 8) & 0xff0000) * n4) & unchecked((int)0xFF000000);
                                    pBmp[x] = APDFGraphics.ᐁ(pBmp[x], a1 | r | g | b, blend);
                                }
                                break;

                            case ColorType.Full:
                                {
                                    int a1 = (((v1 >> 8) & 0xff0000) * n1
                                            + ((v3 >> 8) & 0xff0000) * n2
                                            + ((v2 >> 8) & 0xff0000) * n3
                                            + ((v4 >> 8) & 0xff0000) * n4) & unchecked((int)0xFF000000);
                                    // The dim value was already given to BuildTempPalette, and -1
                                    // is passed here instead of pDimValue.
                                    pBmp[x] = APDFGraphics.ᐁ(pBmp[x], SMaskData != null ? SMaskData[maskindex + x] : (byte)0xFF,
                                        a1 | r | g | b, blend, -1);
                                }
                                break;
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Bi-Linear Core Loop with alpha level.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        ///<param name="cm">Matrix ot the image.</param>
        ///<param name="offsetX">offsetX for the bitmap</param>
        ///<param name="offsetY">offsetY for the bitmap</param>
        protected unsafe void LoopOther_24Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, float[] cm, float offsetX, float offsetY, int width, int height, Int32 pDimValue)
        {
            // fillOpacity is an int here so it can be shifted into the alpha byte below.
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            int maskindex = 0;
            ColorType checkType = ColorType.Simple;
            // Unlike the 1-bit and 8-bit loops, a dim value other than -1 also forces the Full
            // path, since pDimValue is used only in the Full call in this method.
            if (pDimValue != -1 || SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                checkType = ColorType.Mid;

            // Moves the opacity into the top byte so it can be ORed directly with red, green and
            // blue.
            fillOpacity = fillOpacity << 24;

            float m11 = cm[0], m12 = cm[1], m21 = cm[2];
            float m22 = cm[3], m31 = cm[4], m32 = cm[5];
            byte[] pDat = m_oData;

            for (int _y = height - 1; _y >= 0; _y--)
            {
                maskindex = ((pBmpRect.Y + _y) * backBmpWidth) + pBmpRect.X;
                int* pBmp = (int*)bmpData.Scan0 + _y * stride;

                float yInter = offsetY + _y;
                float xInter = offsetX - 1f;
                float xBase = (m21 * yInter + m31), yBase = (m22 * yInter + m32);

                for (int x = 0; x < width; x++)
                {
                    xInter += 1f;
                    float fSampX = (m11 * xInter + xBase);
                    int srcX1 = (int)(fSampX);

                    float fSampY = (m12 * xInter + yBase);
                    int srcY1 = (int)(fSampY);

                    if (fSampX >= 0 && fSampY >= 0 && fSampX < m_iWidth && fSampY < m_iHeight)
                    {
                        int srcY2 = srcY1 + 1;
                        if (srcY2 == m_iHeight) srcY2 = srcY1;
                        int srcX2 = srcX1 + 1;
                        if (srcX2 == m_iWidth) srcX2 = srcX1;

                        int lvY = (int)((fSampY - srcY1) * 16);
                        int rvY = (16 - lvY);
                        int lvX = (int)((fSampX - srcX1) * 16);
                        int rvX = (16 - lvX);

                        int n1 = rvX * rvY;
                        int n2 = rvX * lvY;
                        int n3 = lvX * rvY;
                        int n4 = lvX * lvY;

                        srcY1 *= m_iStride;
                        srcY2 *= m_iStride;

                        // Source pixels are three bytes each, read as blue, green, red at offsets
                        // 0, 1 and 2.
                        srcX1 *= 3;
                        srcX2 *= 3;

                        // dansX and dansX2 are the left and right samples on the upper row; dansY
                        // and dansY2 are the left and right samples on the lower row.
                        int dansX = srcY1 + srcX1;
                        int dansX2 = srcY1 + srcX2;
                        int dansY = srcY2 + srcX1;
                        int dansY2 = srcY2 + srcX2;

                        // With weights summing to 256, each weighted sum is a channel value times
                        // 256. Blue is masked and shifted down, green's masked sum already sits in
                        // the green slot, and red's is multiplied by 0x100 to reach the red slot.
                        // Addition binds tighter than &, so each mask applies to the whole sum.
                        int b = ((pDat[dansX] * n1) + (pDat[dansY] * n2) + (pDat[dansX2] * n3) + (pDat[dansY2] * n4) & 0xff00) >> 8;
                        int g = (pDat[dansX + 1] * n1 + pDat[dansY + 1] * n2 + pDat[dansX2 + 1] * n3 + pDat[dansY2 + 1] * n4) & 0xff00;
                        int r = ((pDat[dansX + 2] * n1 + pDat[dansY + 2] * n2 + pDat[dansX2 + 2] * n3 + pDat[dansY2 + 2] * n4) & 0xff00) * 0x100;

                        switch (checkType)
                        {
                            case ColorType.Simple:
                                // Simple ignores fillOpacity, which is always 255 when this path
                                // is chosen.
                                pBmp[x] = unchecked((int)0xFF000000) | r | g | b;
                                break;

                            case ColorType.Mid:
                                pBmp[x] = APDFGraphics.ᐁ(pBmp[x], (int)(fillOpacity | r | g | b), blend);
                                break;

                            case ColorType.Full:
                                pBmp[x] = APDFGraphics.ᐁ(pBmp[x], SMaskData != null ? SMaskData[maskindex + x] : (byte)0xFF,
                                    (int)(fillOpacity | r | g | b), blend, pDimValue);
                                break;
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Bi-Linear Core Loop with alpha level.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        ///<param name="offsetX">offsetX for the bitmap</param>
        ///<param name="offsetY">offsetY for the bitmap</param>
        protected unsafe void LoopOther_32Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, float[] cm, float offsetX, float offsetY, int width, int height, Int32 pDimValue)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            int maskindex = 0;
            ColorType checkType = ColorType.Simple;
            // Unlike the other loops, the transparency flags do not force Mid here; the source
            // alpha channel is weighted per pixel below.
            if (pDimValue != -1 || SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal) checkType = ColorType.Mid;

            // Opacity is shifted into the 0xff00 slot so it can be compared with a weighted alpha
            // sum and multiplied with it; 0xff00 means fully opaque.
            fillOpacity = fillOpacity << 8;

            float m11 = cm[0], m12 = cm[1], m21 = cm[2];
            float m22 = cm[3], m31 = cm[4], m32 = cm[5];
            byte[] pDat = m_oData;

            for (int _y = height - 1; _y >= 0; _y--)
            {
                maskindex = ((pBmpRect.Y + _y) * backBmpWidth) + pBmpRect.X;
                int* pBmp = (int*)bmpData.Scan0 + _y * stride;

                float yInter = offsetY + _y;
                float xInter = offsetX - 1f;
                float xBase = (m21 * yInter + m31), yBase = (m22 * yInter + m32);

                for (int x = 0; x < width; x++)
                {
                    xInter += 1f;
                    float fSampX = (m11 * xInter + xBase);
                    int srcX1 = (int)(fSampX);

                    float fSampY = (m12 * xInter + yBase);
                    int srcY1 = (int)(fSampY);

                    if ((fSampX >= 0 && fSampY >= 0) && fSampX < m_iWidth && fSampY < m_iHeight)
                    {
                        int srcY2 = srcY1 + 1;
                        if (srcY2 == m_iHeight) srcY2 = srcY1;
                        int srcX2 = srcX1 + 1;
                        if (srcX2 == m_iWidth) srcX2 = srcX1;

                        int lvY = (int)((fSampY - srcY1) * 16);
                        int rvY = (16 - lvY);
                        int lvX = (int)((fSampX - srcX1) * 16);
                        int rvX = (16 - lvX);

                        int n1 = rvX * rvY;
                        int n2 = rvX * lvY;
                        int n3 = lvX * rvY;
                        int n4 = lvX * lvY;

                        srcY1 *= m_iStride;
                        srcY2 *= m_iStride;

                        // Source pixels are four bytes each: blue, green, red, alpha.
                        srcX1 *= 4;
                        srcX2 *= 4;

                        int dansX = srcY1 + srcX1;
                        int dansX2 = srcY1 + srcX2;
                        int dansY = srcY2 + srcX1;
                        int dansY2 = srcY2 + srcX2;

                        int b = (pDat[dansX] * n1 + pDat[dansY] * n2 + pDat[dansX2] * n3 + pDat[dansY2] * n4 & 0xff00) >> 8;
                        int g = pDat[dansX + 1] * n1 + pDat[dansY + 1] * n2 + pDat[dansX2 + 1] * n3 + pDat[dansY2 + 1] * n4 & 0xff00;
                        int r = (pDat[dansX + 2] * n1 + pDat[dansY + 2] * n2 + pDat[dansX2 + 2] * n3 + pDat[dansY2 + 2] * n4 & 0xff00) * 0x100;

                        // When the fill opacity is zero, no pixel is written at all.
                        if (fillOpacity != 0)
                        {
                            int alpha;
                            // At full opacity the weighted source alpha, already in the 0xff00
                            // slot, is shifted up 16 bits into the top byte.
                            if (fillOpacity == 0xff00)
                                alpha = (pDat[dansX + 3] * n1 + pDat[dansY + 3] * n2 + pDat[dansX2 + 3] * n3 + pDat[dansY2 + 3] * n4 & 0xff00) << 16;
                            else
                            {
                                // Otherwise, a fully transparent sample is skipped, a fully opaque
                                // one takes the fill opacity, and anything else is scaled by it.
                                // For example, alpha 128 gives 0x8000, times 0x8000 for opacity
                                // 128 is 0x40000000, so the resulting alpha is 0x40, or 64.
                                alpha = pDat[dansX + 3] * n1 + pDat[dansY + 3] * n2 + pDat[dansX2 + 3] * n3 + pDat[dansY2 + 3] * n4 & 0xff00;
                                if (alpha == 0) continue;
                                if (alpha == 0xff00)
                                    alpha = fillOpacity << 16;
                                else
                                    alpha = (alpha * fillOpacity) & unchecked((int)0xFF000000);
                            }

                            switch (checkType)
                            {
                                case ColorType.Simple:
                                    // A fully opaque result is written directly; a partly
                                    // transparent one still goes through APDFGraphics.ᐁ with the
                                    // existing pixel and blend mode.
                                    pBmp[x] = (alpha == unchecked((int)0xFF000000)) ? unchecked((int)0xFF000000) | r | g | b : APDFGraphics.ᐁ(pBmp[x], alpha | r | g | b, blend);
                                    break;

                                case ColorType.Mid:
                                    pBmp[x] = APDFGraphics.ᐁ(pBmp[x], alpha | r | g | b, blend);
                                    break;

                                case ColorType.Full:
                                    pBmp[x] = APDFGraphics.ᐁ(pBmp[x], SMaskData != null ? SMaskData[maskindex + x] : (byte)0xFF,
                                          alpha | r | g | b, blend, pDimValue);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        ///<summary>
        ///Scale Core Loop[1Bit] with alpha level and blend mode.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        protected unsafe void Loop0_1Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            ColorType checkType = ColorType.Simple;
            if (SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                checkType = ColorType.Mid;

            // Without a matrix, each column's neighbours and weights are the same on every row, so
            // they are precomputed: m1 is the left source column, m2 the right one, and fracX the
            // weight of the right one.
            int[] m1 = new int[width];
            int[] m2 = new int[width];
            float[] fracX = new float[width];

            float curIndex = offsetX;
            for (int x = 0; x < width; x++)
            {
                // Column positions are (offsetX + x) * xScale. For example, offsetX 2, x 1 and
                // xScale 0.5 give 1.5, so m1 is 1, m2 is 2 and fracX is 0.5.
                float pos = (curIndex++) * xScale;
                m1[x] = (int)pos;
                m2[x] = m1[x] + 1;
                fracX[x] = pos - m1[x];
            }

            // Walks back from the last column and clamps any right neighbour past the source width
            // to the left column with zero weight. It stops at the first column still in range, so
            // it relies on source columns increasing with x.
            for (int x = width - 1; x > -1 && m2[x] >= m_iWidth; x--)
            {
                m2[x] = m1[x];
                fracX[x] = 0;
            }

            byte[] pSrc = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                int maskindex = ((pBmpRect.Y + y) * backBmpWidth) + pBmpRect.X;
                int* pBmp = (int*)bmpData.Scan0 + y * stride;

                // Row position is offsetY + y * yScale, with offsetY not scaled, unlike the x
                // position. This loop has no range check, so the offsets and scales must keep row1
                // and every m1 inside the source.
                float tmp1 = offsetY + y * yScale;
                int row1 = (int)tmp1;
                int row2 = row1 + 1;
                // The lower row is clamped at the last source row, so the final row pairs with
                // itself.
                if (row2 == m_iHeight) row2 = row1;
                // k3 weights the lower row and k4 the upper one.
                float k3 = tmp1 - row1;
                float k4 = 1f - k3;

                row1 *= m_iStride;
                row2 *= m_iStride;
                for (int n4 = 0; n4 < width; n4++)
                {
                    int z = m2[n4], y1 = m1[n4];

                    float k1 = fracX[n4];
                    float k2 = 1f - k1;

                    // Bit masks and byte offsets are found the same way as in LoopOther_1Bit_BiL,
                    // most significant bit first.
                    int mask1 = 1 << (~y1 & 7);
                    int mask2 = 1 << (~z & 7);

                    y1 = y1 >> 3;
                    z = z >> 3;
                    //Get fTime Value from huge fLeft-Top/right-Bottom src dump
                    float fValue =
                       ((((pSrc[row1 + y1] & mask1) != 0) ? k2 * k4 : 0) +
                        (((pSrc[row2 + y1] & mask1) != 0) ? k2 * k3 : 0) +
                        (((pSrc[row1 + z] & mask2) != 0) ? k1 * k4 : 0) +
                        (((pSrc[row2 + z] & mask2) != 0) ? k1 * k3 : 0));

                    // fValue is the summed weight of the set neighbours, from 0 to 1, and selects
                    // the gradient entry in fwk, which must already be built.
                    switch (checkType)
                    {
                        case ColorType.Simple:
                            pBmp[n4] = fwk[(int)(fValue * 100f)];
                            break;

                        case ColorType.Mid:
                            pBmp[n4] = APDFGraphics.ᐁ(pBmp[n4], fwk[(int)(fValue * 100f)], blend);
                            break;

                        case ColorType.Full:
                            pBmp[n4] = APDFGraphics.ᐁ(pBmp[n4], SMaskData != null ? SMaskData[maskindex + n4] : (byte)0xFF,
                                    fwk[(int)(fValue * 100f)], blend, pDimValue);
                            break;
                    }
                }
            }
        }

        ///<summary>
        ///Scale Core Loop with alpha level.
        ///</summary>
        ///<param name="pPDFGraphics">pPDFGraphics</param>
        ///<param name="pBmpRect">Rectangle Area of the Bitmap.Should Not be Zero</param>
        protected unsafe void Loop0_8Bit_BiL(APDFGraphics pPDFGraphics, Rectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = (m_eTransparencyFlags != MaskType.SMask ? pPDFGraphics.SMaskData : null);
            BlendModeEnum blend = pPDFGraphics.BlendMode;

            var backBmpRect = pPDFGraphics.BackgroundRectangle;
            int backBmpWidth = backBmpRect.Width;

            ColorType checkType = ColorType.Simple;
            if (SMaskData != null) checkType = ColorType.Full;
            else if (fillOpacity != 255 || blend != BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
                checkType = ColorType.Mid;

            // Same per-byte color table as in LoopOther_8Bit_BiL.
            int[] pTemp = BuildTempPalette(fillOpacity, pDimValue);

            int[] m1 = new int[width];
            int[] m2 = new int[width];
            // fracX holds the right column's weight in sixteenths, from 0 to 15, as an int.
            int[] fracX = new int[width];

            float curIndex = offsetX;
            for (int x = 0; x < width; x++)
            {
                float pos = (curIndex++) * xScale;
                m1[x] = (int)pos;
                m2[x] = m1[x] + 1;
                fracX[x] = (byte)((pos - (int)(pos)) * 16);
            }

            // Same right-edge clamp as in Loop0_1Bit_BiL.
            for (int x = width - 1; x > -1 && m2[x] >= m_iWidth; x--)
            {
                m2[x] = m1[x];
                fracX[x] = 0;
            }

            byte[] pSrc = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                int maskindex = ((pBmpRect.Y + y) * backBmpWidth) + pBmpRect.X;
                int* pBmp = (int*)bmpData.Scan0 + y * stride;

                float tmp1 = offsetY + y * yScale;
                int row1 = (int)(tmp1);
                int row2 = row1 + 1;
                if (row2 == m_iHeight) row2 = row1;
                // Here k4 is the lower row's weight in sixteenths and k3 the upper row's, the
                // reverse of the names in Loop0_1Bit_BiL.
                int k4 = (int)((tmp1 - row1) * 16);
                int k3 = (16 - k4);

                row1 = row1 * m_iStride;
                row2 = row2 * m_iStride;
                for (int n4 = 0; n4 < width; n4++)
                {
                    // Forms the four weights, which sum to 256: k2 is right-top and k1k4
                    // right-bottom; then, with k1 reused as 16 minus the fraction, k3k1 is
                    // left-top and k1k4_ left-bottom. With fraction 4 and k4 8, they are 32, 32,
                    // 96 and 96.
                    int k1 = fracX[n4];
                    int k2 = k1 * k3;
                    int k1k4 = k1 * k4;

                    k1 = (16 - k1);
                    int k3k1 = k1 * k3;
                    int k1k4_ = k1 * k4;

                    int y1 = m1[n4];
                    int z = m2[n4];

                    // v0 and v1 are the left and right samples on the upper row; v2 and v3 are the
                    // left and right samples on the lower row.
                    int v0 = pTemp[pSrc[row1 + y1]];
                    int v1 = pTemp[pSrc[row1 + z]];
                    int v2 = pTemp[pSrc[row2 + y1]];
                    int v3 = pTemp[pSrc[row2 + z]];

                    // na, nb and nr hold blue, green and red, packed in place the same way as in
                    // LoopOther_8Bit_BiL.
                    int na = (((v0 & 0xff) * k3k1 + (v2 & 0xff) * k1k4_ + (v1 & 0xff) * k2 + (v3 & 0xff) * k1k4) & 0xff00) >> 8;
                    int nb = (((v0 & 0xff00) * k3k1 + (v2 & 0xff00) * k1k4_ + (v1 & 0xff00) * k2 + (v3 & 0xff00) * k1k4) & 0xff0000) >> 8;
                    int nr = (((v0 & 0xff0000) * k3k1 + (v2 & 0xff0000) * k1k4_ + (v1 & 0xff0000) * k2 + (v3 & 0xff0000) * k1k4) >> 8) & 0xff0000;

                    switch (checkType)
                    {
                        case ColorType.Simple:
                            pBmp[n4] = unchecked((int)0xFF000000) | nr | nb | na;
                            break;

                        case ColorType.Mid:
                            // Alpha is weighted in the red slot and its top byte kept, as in the
                            // transformed 8-bit loop.
                            int a1 = (((v0 >> 8) & 0xff0000) * k3k1
                                    + ((v2 >> 8) & 0xff0000) * k1k4_
                                    + ((v1 >> 8) & 0xff0000) * k2
                                    + ((v3 >> 8) & 0xff0000) * k1k4) & unchecked((int)0xFF000000);
                            pBmp[n4] = APDFGraphics.ᐁ(pBmp[n4], a1 | nr | nb | na, blend);
                            break;

                        case ColorType.Full:
                            int aa = (((v0 >> 8) & 0xff0000) * k3k1
                                    + ((v2 >> 8) & 0xff0000) * k1k4_
                                    + ((v1 >> 8) & 0xff0000) * k2
                                    + ((v3 >> 8) & 0xff0000) * k1k4) & unchecked((int)0xFF000000);
                            // -1 is passed instead of pDimValue, which was already given to
                            // BuildTempPalette.
                            pBmp[n4] = APDFGraphics.ᐁ(pBmp[n4], SMaskData != null ? SMaskData[maskindex + n4] : (byte)0xFF,
                                    aa | nr | nb | na, blend, -1);
                            break;
                    }
                }
            }
        }
    }
}
