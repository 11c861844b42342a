/*
 * Draws a source image into a 32-bit destination bitmap turned a quarter turn, averaging each
 * output pixel over a box of source pixels. Each destination row reads one band of source columns,
 * starting at offsetX and moving max(xScale, 1) per row. Each destination column reads a band of
 * source rows computed once from offsetY. The Loop90 methods store those row bands in reverse
 * order and the Loop90Flip methods in forward order, which mirrors the result along the
 * destination x axis. Each method picks one write path for all its pixels (direct, ProcessColor
 * with blend mode, or ProcessColor with a mask byte) and reads 1-, 8-, 24- or 32-bit source data.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Box-filters an 8-bit palette-indexed source. Source columns come from the destination
        /// row and source rows from the destination column, with destination column width - 1
        /// taking the first row band and column 0 the last. It relies on m_oData, m_iWidth,
        /// m_iHeight and m_iStride describing the source and on bmpData holding at least width by
        /// height 32-bit pixels.
        /// </summary>
        protected unsafe void Loop90_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft-mask bytes are ignored when the image's own transparency
            // flag is SMask; otherwise a non-null array selects the Full path below.
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            // Simple writes opaque pixels straight into the bitmap, Mid blends them with
            // ProcessColor and the blend mode, and Full also passes a per-pixel mask byte. A fill
            // opacity below 255, a blend mode other than 0 or any transparency flag is enough to
            // leave Simple.
            ColorType colorType = ColorType.Simple;
            if (mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) colorType = ColorType.Mid;

            // Both the step between output pixels and the box size are at least one source unit,
            // so a scale below 1 still advances one source pixel per output pixel. oN turns the
            // weighted sums into averages; for example, xScale 2 and yScale 2.5 give oN = 1 / 5.
            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            float oN = 1.0f / (nx * ny);
            // py1 and py2 hold the first and last source row of each destination column's band,
            // and wy1 and wy2 hold the partial weights of those two edge rows.
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            // wyh and wxh give a weight to every source row and column. Interior entries stay at 1
            // and only band edges are rewritten per pixel. The extra slot lets a column weight be
            // written at index m_iWidth before the end index is clamped.
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y, l;
            int* pOut;
            float p, ch, ccy, ccx, tt;
            byte[] data = m_oData;
            int[] palette, temp8, temp16, tempA, tempR;
            int at, startI;
            float px, pxn;
            int is1, is2;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(-offsetY) * yScale;
            // l counts down, so the first band computed goes to the last destination column; this
            // reversal is what separates Loop90 from Loop90Flip.
            l = width;
            // Example with yScale 2.5 and a band starting at 2.5: pyo is 5.0, so row 2 gets weight
            // 0.5, rows 3 and 4 get 1, and row 5 gets 0, for a total of 2.5.
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[--l] = 1f - (pyx - hy1);
                // A band that reaches past the last source row is cut at m_iHeight - 1, and that
                // row is given full weight.
                if (hy2 >= m_iHeight)
                {
                    wy2[l] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[l] = pyo - hy2;
                py1[l] = hy1;
                py2[l] = hy2;
                // Bands are contiguous: each starts exactly where the previous one ended.
                pyx = pyo;
            }
            // The fill opacity and dim parameters go to BuildTempPalette here, which is why the
            // Full case below passes DimParams.None instead of pDimParams.
            palette = BuildTempPalette(fillOpacity, pDimParams);
            temp8 = new int[256];
            tempR = new int[256];
            temp16 = new int[256];
            tempA = new int[256];
            at = palette.Length;
            int pax;
            // Each palette entry is split into four lookup tables. The two middle channels keep
            // their bit positions, so a weighted sum stays in place, and alpha moves to the low
            // byte so its sum stays clear of the sign bit. For example, 0x80402010 gives tempR
            // 0x10, temp16 0x2000, temp8 0x400000 and tempA 0x80. Indices at or past the palette
            // length keep 0.
            for (w = 0; w < at; w++)
            {
                pax = palette[w];
                tempR[w] = (int)pax & 0x00FF;
                temp16[w] = (int)pax & 0x0000FF00;
                temp8[w] = (int)pax & 0x00FF0000;
                tempA[w] = ((int)pax >> 24) & 0xFF;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            // Each destination row takes the next band of source columns, so px moves by nx per
            // row while the row bands computed above are reused for every row.
            for (int row = 0; row < height; row++)
            {
                // maskIndex is the offset of this output row's first pixel in the background-sized
                // mask, which is read at maskIndex + x.
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                // The destination row is reached through stride bytes and is written as 32-bit
                // pixels.
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                // Only the two edge columns get partial weights; the next row's first column is
                // this row's last column and overwrites its weight. For example, px 1.5 with nx 2
                // gives column 1 weight 0.5, column 2 weight 1 and column 3 weight 0.5.
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                // The end column is clamped after its weight was written, so a clamped end column
                // keeps whatever weight that index already held.
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    p = 0; ch = 0; ccy = 0; ccx = 0;
                    hy1 = py1[x];
                    // startI points at the band's first source row and moves down by m_iStride for
                    // each row of the band.
                    startI = hy1 * m_iStride;
                    hy2 = py2[x];
                    // The edge weights go into wyh just before use because a row that ends one
                    // column's band starts the next column's band with a different weight.
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            // tt is the overlap area of this source pixel with the output box. The
                            // sums collect channel values already at their output bit positions,
                            // and alpha is only summed when the chosen path uses it.
                            tt = wxh[w] * wyh[y];
                            p += tempR[(int)data[startI + w]] * tt;
                            ch += temp16[(int)data[startI + w]] * tt;
                            ccy += temp8[(int)data[startI + w]] * tt;
                            if (colorType != ColorType.Simple)
                                ccx += tempA[(int)data[startI + w]] * tt;
                        }
                        startI += m_iStride;
                    }
                    // After scaling by oN each sum is an average, and the masks drop the fraction
                    // bits below each channel. For example, averaging 0x8000 and 0x8100 gives
                    // 0x8080, which the green mask cuts to 0x8000.
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple ignores the palette alpha and always writes 0xFF000000 in the
                            // top byte.
                            pOut[x] = -16777216 /*0xFF000000*/ | (int)(ccy * oN) & 16711680 /*0x00FF0000*/ | (int)(ch * oN) & 65280  /*0x0000FF00*/ | (int)(p * oN) & 255; //0x000000FF;
                            break;
                        case ColorType.Mid:
                            // The averaged alpha moves back to bits 24-31 before blending.
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], ((int)(ccx * oN) & 0xFF) << 24 | (int)(ccy * oN) & 16711680 | (int)(ch * oN) & 65280 | (int)(p * oN) & 255, blendMode);
                            break;
                        case ColorType.Full:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, ((int)(ccx * oN) & 0xFF) << 24 | (int)(ccy * oN) & 16711680 | (int)(ch * oN) & 65280 | (int)(p * oN) & 255, blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Box-filters a source of three bytes per pixel, taking alpha from the fill opacity alone.
        /// Here the dim parameters reach ProcessColor, so any DimParams that is not none forces the
        /// Full path even without a mask.
        /// </summary>
        protected unsafe void Loop90_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) colorType = ColorType.Mid;

            // This moves the opacity byte to bits 24-31. For 255 the product exceeds int.MaxValue
            // and, in C#'s default unchecked arithmetic, wraps to 0xFF000000 (-16777216).
            fillOpacity = fillOpacity * 256 * 256 * 256;

            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            float oN = 1.0f / (nx * ny);
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y, l;
            int* pOut;
            float ch, ccy, ccx, tt;
            byte[] data = m_oData;
            int startI;
            float px, pxn;
            int is1, is2;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(-offsetY) * yScale;
            l = width;
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[--l] = 1f - (pyx - hy1);
                if (hy2 >= m_iHeight)
                {
                    wy2[l] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[l] = pyo - hy2;
                py1[l] = hy1;
                py2[l] = hy2;
                pyx = pyo;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            for (int row = 0; row < height; row++)
            {
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    ch = 0; ccy = 0; ccx = 0;
                    hy1 = py1[x];
                    startI = hy1 * m_iStride;
                    hy2 = py2[x];
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            tt = wxh[w] * wyh[y];
                            // Source pixels are three bytes apart within a row. Byte q ends up in
                            // the output's low byte, q+1 in bits 8-15 and q+2 in bits 16-23.
                            int q = startI + w * 3;
                            ch += data[q] * tt;
                            ccy += data[q+1] * tt;
                            ccx += data[q+2] * tt;
                        }
                        startI += m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // The two multiplications by 256 stack the three averages under the
                            // opacity byte. Simple is only chosen when fillOpacity was 255, so its
                            // top byte is 0xFF here.
                            pOut[x] = fillOpacity | ((int)(ccx*oN)*256 | (int)(ccy*oN))*256 | (int)(ch*oN);
                            break;
                        case ColorType.Mid:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], fillOpacity | ((int)(ccx*oN)*256 | (int)(ccy*oN))*256 | (int)(ch*oN), blendMode);
                            break;
                        case ColorType.Full:
                            // Full can be chosen by the dim parameters alone; a null mask then
                            // counts as fully opaque 255.
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, fillOpacity | ((int)(ccx * oN) * 256 | (int)(ccy * oN)) * 256 | (int)(ch * oN), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Box-filters a source of four bytes per pixel whose fourth byte is alpha, and combines
        /// that averaged alpha with the fill opacity. Unlike the other methods, the transparency
        /// flag does not affect which path is chosen, and pixels whose combined alpha is zero are
        /// left untouched.
        /// </summary>
        protected unsafe void Loop90_32Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0) colorType = ColorType.Mid;

            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            float oN = 1.0f / (nx * ny);
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y, l;
            int* pOut;
            float ch, ccy, ccx, tt, cch;
            int ich;
            byte[] data = m_oData;
            int startI;
            float px, pxn;
            int is1, is2;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(-offsetY) * yScale;
            l = width;
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[--l] = 1f - (pyx - hy1);
                if (hy2 >= m_iHeight)
                {
                    wy2[l] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[l] = pyo - hy2;
                py1[l] = hy1;
                py2[l] = hy2;
                pyx = pyo;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            for (int row = 0; row < height; row++)
            {
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    ch = 0; ccy = 0; ccx = 0; cch = 0;
                    hy1 = py1[x];
                    startI = hy1 * m_iStride;
                    hy2 = py2[x];
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            tt = wxh[w] * wyh[y];
                            int q = startI + w * 4;
                            ch += data[q] * tt;
                            ccy += data[q+1] * tt;
                            ccx += data[q+2] * tt;
                            cch += data[q+3] * tt;
                        }
                        startI += m_iStride;
                    }
                    // With a fill opacity of 0 no pixel is written, although the sums are still
                    // computed.
                    if (fillOpacity != 0)
                    {
                        // ich holds the combined alpha at bits 8-15 so that the two later
                        // multiplications by 256 move it to bits 24-31. Adding 0.5 before the byte
                        // cast rounds the average, and with full fill opacity even an alpha of 0
                        // is passed on.
                        if (fillOpacity == 255)
                            ich = (byte)(cch * oN + 0.5f) * 256;
                        else
                        {
                            // Otherwise a zero alpha skips the pixel, 255 takes the fill opacity,
                            // and other values multiply and keep the product's high byte. For
                            // example, 128 times 128 is 0x4000, giving alpha 0x40 = 64.
                            ich = (byte)(cch * oN + 0.5f);
                            if (ich == 0)
                                continue;
                            if (ich == 255)
                                ich = fillOpacity * 256;
                            else
                                ich = (ich * fillOpacity) & 0x0000FF00;
                        }

                        switch (colorType)
                        {
                            case ColorType.Simple:
                                // 65280 is 0xFF00, a fully opaque alpha, and is written directly;
                                // any lower alpha is blended even on the Simple path.
                                if (ich == 65280)
                                    pOut[x] = -16777216 | ((int)(ccx * oN) * 256 | (int)(ccy * oN)) * 256 | (int)(ch * oN);
                                else
                                    pOut[x] = APDFGraphics.ProcessColor(pOut[x], ((ich | (int)(ccx * oN)) * 256 | (int)(ccy * oN)) * 256 | (int)(ch * oN), blendMode);
                                break;
                            case ColorType.Mid:
                                pOut[x] = APDFGraphics.ProcessColor(pOut[x], ((ich | (int)(ccx * oN)) * 256 | (int)(ccy * oN)) * 256 | (int)(ch * oN), blendMode);
                                break;
                            case ColorType.Full:
                                // As in the 24-bit method, a null mask counts as 255 and
                                // pDimParams is passed through.
                                pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, ((ich | (int)(ccx * oN)) * 256 | (int)(ccy * oN)) * 256 | (int)(ch * oN), blendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the weighted area of set bits inside each box and uses it, scaled to 0-100, as an
        /// index into m_oAlaisPalette. Row bands are taken in forward order starting at offsetY *
        /// yScale.
        /// </summary>
        protected unsafe void Loop90Flip_1Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            ColorType colorType = ColorType.Simple;
            if (mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) colorType = ColorType.Mid;

            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            // The factor is 100 rather than 1, so full coverage gives index 100 and none gives 0.
            // For example, with a 2 by 2 box, set pixels carrying weight 3 of the total 4 give
            // index 75.
            float oN = 100f / (nx * ny);
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y;
            int* pOut;
            float p;
            int startI;
            float px, pxn;
            int is1, is2;
            byte[] data = m_oData;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(offsetY) * yScale;
            // Unlike Loop90, bands are stored in the order they are computed, so destination
            // column 0 gets the band at offsetY * yScale.
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[w] = 1f - (pyx - hy1);
                if (hy2 >= m_iHeight)
                {
                    wy2[w] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[w] = pyo - hy2;
                py1[w] = hy1;
                py2[w] = hy2;
                pyx = pyo;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            for (int row = 0; row < height; row++)
            {
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    hy1 = py1[x];
                    hy2 = py2[x];
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    startI = hy1 * m_iStride;
                    p = 0f;
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            // Bits are read most significant first: column w lies in byte w >> 3
                            // at bit 7 - (w & 7). For example, column 9 is mask 0x40 of byte 1.
                            if ((data[startI + (w >> 3)] & (1 << (~w & 7))) > 0)
                                p += wxh[w] * wyh[y];
                        }
                        startI += m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // Simple writes the palette colour for this coverage directly, with no
                            // blending.
                            pOut[x] = m_oAlaisPalette[(int)(p * oN)];
                            break;
                        case ColorType.Mid:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], m_oAlaisPalette[(int)(p * oN)], blendMode);
                            break;
                        case ColorType.Full:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, m_oAlaisPalette[(int)(p * oN)], blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Forward-order counterpart of Loop90_8Bit_HBC, with the same palette split and channel
        /// averaging; cch holds the alpha sum.
        /// </summary>
        protected unsafe void Loop90Flip_8Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            ColorType colorType = ColorType.Simple;
            if (mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) colorType = ColorType.Mid;

            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            float oN = 1.0f / (nx * ny);
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y;
            int* pOut;
            float p, ch, ccy, tt, cch;
            byte[] data = m_oData;
            int[] palette, temp8, temp16, tempA, tempR;
            int at, startI;
            float px, pxn;
            int is1, is2;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(offsetY) * yScale;
            // Bands are stored forward here too, so destination column 0 gets the first band.
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[w] = 1f - (pyx - hy1);
                if (hy2 >= m_iHeight)
                {
                    wy2[w] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[w] = pyo - hy2;
                py1[w] = hy1;
                py2[w] = hy2;
                pyx = pyo;
            }
            // As in Loop90_8Bit_HBC, the dim parameters are handed to BuildTempPalette, and the
            // Full case passes DimParams.None.
            palette = BuildTempPalette(fillOpacity, pDimParams);
            temp8 = new int[256];
            tempR = new int[256];
            temp16 = new int[256];
            tempA = new int[256];
            at = palette.Length;
            int pax;
            for (w = 0; w < at; w++)
            {
                pax = palette[w];
                tempR[w] = (int)pax & 0x00FF;
                temp16[w] = (int)pax & 0x0000FF00;
                temp8[w] = (int)pax & 0x00FF0000;
                tempA[w] = ((int)pax >> 24) & 0xFF;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            for (int row = 0; row < height; row++)
            {
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                // Edge columns get partial weights exactly as in the non-flipped loops; the end
                // index is clamped only after its weight is set.
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    p = 0; ch = 0; ccy = 0; cch = 0;
                    hy1 = py1[x];
                    startI = hy1 * m_iStride;
                    hy2 = py2[x];
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            tt = wxh[w] * wyh[y];
                            p += tempR[(int)data[startI + w]] * tt;
                            ch += temp16[(int)data[startI + w]] * tt;
                            ccy += temp8[(int)data[startI + w]] * tt;
                            if (colorType != ColorType.Simple)
                                cch += tempA[(int)data[startI + w]] * tt;
                        }
                        startI += m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            pOut[x] = -16777216 /*0xFF000000*/ | (int)(ccy * oN) & 16711680 /*0x00FF0000*/ | (int)(ch * oN) & 65280  /*0x0000FF00*/ | (int)(p * oN) & 255; //0x000000FF;
                            break;
                        case ColorType.Mid:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], ((int)(cch * oN) & 0xFF) << 24 | (int)(ccy * oN) & 16711680 | (int)(ch * oN) & 65280 | (int)(p * oN) & 255, blendMode);
                            break;
                        case ColorType.Full:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, ((int)(cch * oN) & 0xFF) << 24 | (int)(ccy * oN) & 16711680 | (int)(ch * oN) & 65280 | (int)(p * oN) & 255, blendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Forward-order counterpart of Loop90_24Bit_HBC. p, ch and ccy are the three source bytes
        /// in order, and they land in the output's low, middle and upper colour bytes.
        /// </summary>
        protected unsafe void Loop90Flip_24Bit_HBC(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] mask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int backWide = pPDFGraphics.BackgroundRectangle.Width;
            int maskIndex;

            ColorType colorType = ColorType.Simple;
            if (!pDimParams.IsNone || mask != null) colorType = ColorType.Full;
            else if (fillOpacity != 255 || blendMode != 0 || m_eTransparencyFlags != 0) colorType = ColorType.Mid;

            // The same shift into bits 24-31 as in Loop90_24Bit_HBC, wrapping to 0xFF000000 for
            // 255.
            fillOpacity = fillOpacity * 256 * 256 * 256;

            float ny = yScale < 1.0f ? 1.0f : yScale;
            float nx = xScale < 1.0f ? 1.0f : xScale;
            float oN = 1.0f / (nx * ny);
            int[] py1 = new int[width];
            int[] py2 = new int[width];
            float[] wy1 = new float[width];
            float[] wy2 = new float[width];
            float[] wyh = new float[m_iHeight + 1];
            float[] wxh = new float[m_iWidth + 1];
            float pyx, pyo;
            int hy1, hy2, w, x, y;
            int* pOut;
            float p, ch, ccy, tt;
            byte[] data = m_oData;
            int startI;
            float px, pxn;
            int is1, is2;

            #region Init
            for (y = m_iHeight; y >= 0; y--) wyh[y] = 1.0f;
            for (x = m_iWidth; x >= 0; x--) wxh[x] = 1.0f;
            // Calculate y-offset and weights
            pyx = (float)(offsetY) * yScale;
            // Forward fill: the band at index w starts where band w - 1 ended.
            for (w = 0; w < width; w++)
            {
                pyo = pyx + ny;
                hy1 = (int)pyx;
                hy2 = (int)pyo;
                wy1[w] = 1f - (pyx - hy1);
                if (hy2 >= m_iHeight)
                {
                    wy2[w] = 1.0f;
                    hy2 = m_iHeight - 1;
                }
                else
                    wy2[w] = pyo - hy2;
                py1[w] = hy1;
                py2[w] = hy2;
                pyx = pyo;
            }
            startI = 0;
            px = (float)offsetX;
            #endregion

            for (int row = 0; row < height; row++)
            {
                maskIndex = (pBmpRect.Y + row) * backWide + pBmpRect.X;
                pOut = (int*)((byte*)bmpData.Scan0 + (row * stride));

                pxn = px + nx;
                is1 = (int)px;
                is2 = (int)pxn;
                wxh[is1] = 1.0f - (px - is1);
                wxh[is2] = (pxn - is2);
                if (is2 >= m_iWidth)
                    is2 = m_iWidth - 1;
                px = pxn;

                for (x = 0; x < width; x++)
                {
                    p = 0; ch = 0; ccy = 0;
                    hy1 = py1[x];
                    startI = hy1 * m_iStride;
                    hy2 = py2[x];
                    wyh[hy1] = wy1[x];
                    wyh[hy2] = wy2[x];
                    for (y = hy1; y <= hy2; y++)
                    {
                        for (w = is1; w <= is2; w++)
                        {
                            tt = wxh[w] * wyh[y];
                            int q = startI + w * 3;
                            p += data[q] * tt;
                            ch += data[q + 1] * tt;
                            ccy += data[q + 2] * tt;
                        }
                        startI += m_iStride;
                    }
                    switch (colorType)
                    {
                        case ColorType.Simple:
                            // fillOpacity already sits in bits 24-31, so only the three averages
                            // are stacked under it.
                            pOut[x] = fillOpacity | ((int)(ccy * oN) * 256 | (int)(ch * oN)) * 256 | (int)(p * oN);
                            break;
                        case ColorType.Mid:
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], fillOpacity | ((int)(ccy * oN) * 256 | (int)(ch * oN)) * 256 | (int)(p * oN), blendMode);
                            break;
                        case ColorType.Full:
                            // A null mask, possible when only the dim parameters forced Full,
                            // counts as 255.
                            pOut[x] = APDFGraphics.ProcessColor(pOut[x], mask != null ? mask[maskIndex + x] : (byte)255, fillOpacity | ((int)(ccy * oN) * 256 | (int)(ch * oN)) * 256 | (int)(p * oN), blendMode, pDimParams);
                            break;
                    }
                }
            }
        }
    }
}
