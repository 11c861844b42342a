using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System;
using System.Drawing.Imaging;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Draws a four-byte-per-pixel source mirrored both ways: destination column i samples
        /// source x = (width - 1 - offsetX - i) * xScale, and the bottom destination row samples
        /// source row offsetY, each row above it moving yScale further into the source. Source
        /// bytes at offsets 0, 1 and 2 land in bits 0..7, 8..15 and 16..23 of the output, and byte
        /// 3 supplies alpha.
        /// </summary>
        protected unsafe void Loop180_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            // FillOpacity is 0..255 here; the Mid test below compares it with 255 before it is
            // shifted.
            int x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;

            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            // Full takes precedence over Mid, because a soft mask or non-empty DimParams needs the
            // ProcessColor overload that also takes a mask byte and the dim parameters.
            if (pDimParams.IsNone == false || SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }

            // After the shift the opacity sits in bits 8..15 (0..0xFF00), the same scale an
            // interpolated channel has before its final shift, so it can be tested against 0xFF00
            // and multiplied with the interpolated alpha below.
            x40 <<= 8;

            // Per destination column: pIndex is the byte offset of the left source sample in a
            // row, pIndex2 the byte offset of its right neighbour, and pInterpFactor that
            // neighbour's weight in sixteenths, 0..15.
            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            // xOff counts down as i rises, so column 0 reads the largest source x; with width 4,
            // offsetX 0 and xScale 2 the source x values are 6, 4, 2, 0.
            int xOff = width - 1 - offsetX;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff-- * xScale;
                // Multiplying by 4 turns the pixel index into a byte offset, since each source
                // pixel takes four bytes.
                pIndex[i] = ((int)x) * 4;
                pIndex2[i] = pIndex[i] + 4;
                // The byte cast truncates frac * 16: a fraction of 0.3 gives 4.8 and then 4,
                // leaving the left sample a weight of 12.
                pInterpFactor[i] = (byte)((x - (int)x) * 16);//Cast, Line up
            }
            {
                // Source x falls as i rises, so only the leading columns can have a neighbour past
                // the right edge; the scan stops at the first column whose neighbour lies inside
                // m_iWidth * 4 bytes, and each clamped column reuses its own sample with zero
                // neighbour weight.
                int i = 0;
                while (i < width && pIndex2[i] >= m_iWidth * 4)
                { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; ++i; }
            }

            int yPos = 0;

            byte[] pInData = m_oData;
            // Rows are filled from the bottom of the destination up while yPos counts up from
            // zero, which is what turns the image upside down.
            for (int j = height - 1; j >= 0; j--)
            {
                // ScanIndex is the position of this row's first pixel in the SMask buffer, which
                // holds one byte per pixel with the background rectangle's width per row.
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                // pNewRow addresses destination row j in the locked bitmap; stride is its length
                // in bytes, and every pixel is read and written as one 32-bit int.
                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                float y = (int)offsetY + yPos++ * yScale;
                int u = (int)y;
                int v = u + 1;
                // The last source row has no row below it, so the lower sample repeats the upper
                // one; its weight still applies, but to the same data.
                if (v == m_iHeight)
                    v = u;


                // Vertical weights are in sixteenths like the horizontal ones; for y = 3.5 the row
                // pair is 3 and 4 and both weights are 8.
                int yFactor2 = (int)((y - u) * 16);
                int yFactor1 = 16 - yFactor2;

                // u and v become byte offsets of the two source rows; the per-column offsets are
                // added to them.
                u *= m_iStride;
                v *= m_iStride;

                for (int i = 0; i < width; i++)
                {
                    int xFactor2 = pInterpFactor[i];

                    // Each weight is one horizontal factor times one vertical factor, so the four
                    // always add to 16 * 16 = 256; with xFactor2 = 4 and yFactor2 = 8 they are
                    // sumUpT 96, sumBotT 96, sumUpB 32 and sumBotB 32.
                    int sumUpB = xFactor2 * yFactor1;
                    int sumBotB = xFactor2 * yFactor2;
                    int xFactor1 = 16 - xFactor2;
                    int sumUpT = xFactor1 * yFactor1;
                    int sumBotT = xFactor1 * yFactor2;
                    int u1 = pIndex[i];
                    int u2 = pIndex2[i];

                    // Each weighted sum is at most 255 * 256 = 0xFF00, so the 0xFF00 mask keeps
                    // the whole result byte in bits 8..15; blue is then moved to bits 0..7, green
                    // stays put and red is moved to bits 16..23. Four samples of 200 sum to 51200
                    // = 0xC800, which is 200 after the shift.
                    int blue = (pInData[u + u1] * sumUpT + pInData[v + u1] * sumBotT + pInData[u + u2] * sumUpB + pInData[v + u2] * sumBotB & 0xFF00) >> 8;
                    int green = pInData[u + u1 + 1] * sumUpT + pInData[v + u1 + 1] * sumBotT + pInData[u + u2 + 1] * sumUpB + pInData[v + u2 + 1] * sumBotB & 0xFF00;
                    int red = (pInData[u + u1 + 2] * sumUpT + pInData[v + u1 + 2] * sumBotT + pInData[u + u2 + 2] * sumUpB + pInData[v + u2 + 2] * sumBotB & 0xFF00) << 8;
                    int orgA;
                    // A fill opacity of zero leaves the destination pixel as it was.
                    if (x40 == 0)
                    {
                        continue;
                    }
                    else if (x40 != 0xFF00)
                    {
                        // orgA holds the interpolated alpha byte in bits 8..15 at this point.
                        orgA = pInData[u + u1 + 3] * sumUpT + pInData[v + u1 + 3] * sumBotT + pInData[u + u2 + 3] * sumUpB + pInData[v + u2 + 3] * sumBotB & 0xFF00;

                        // A fully transparent sample is skipped without calling ProcessColor.
                        if (orgA == 0)
                        {
                            continue;
                        }
                        else if (orgA == 0xFF00)
                        {
                            // For an opaque sample the result alpha is just the opacity, moved
                            // from bits 8..15 to bits 24..31.
                            orgA = x40 << 16;
                        }
                        else
                        {
                            // Both operands carry their byte in bits 8..15, so the product holds
                            // alpha * opacity in bits 16..31 and the mask keeps its top byte,
                            // alpha * opacity / 256; alpha 128 with opacity 128 gives 0x40000000,
                            // a result alpha of 64. The product can set the sign bit; only its bit
                            // pattern is used.
                            orgA = orgA * x40 & unchecked((int)0xFF000000);
                        }
                    }
                    else
                    {
                        // At full opacity the interpolated alpha moves from bits 8..15 straight to
                        // bits 24..31.
                        orgA = (pInData[u + u1 + 3] * sumUpT + pInData[v + u1 + 3] * sumBotT + pInData[u + u2 + 3] * sumUpB + pInData[v + u2 + 3] * sumBotB & 0xFF00) << 16;
                    }

                    switch (Type)
                    {
                        case ColorType.Simple:
                            // Only a fully opaque sample overwrites the destination; any lower
                            // alpha is combined with the existing pixel through ProcessColor, even
                            // in the Simple case.
                            if (orgA == unchecked((int)0xFF000000))
                            {
                                pNewRow[i] = unchecked((int)0xFF000000) | red | green | blue;
                            }
                            else
                            {
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], orgA | red | green | blue, BlendMode);
                            }
                            break;
                        case ColorType.Mid:
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], orgA | red | green | blue, BlendMode);
                            break;
                        case ColorType.Full:
                            // The mask byte for this pixel is found at ScanIndex plus the column;
                            // without an SMask 255 is passed instead.
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, orgA | red | green | blue, BlendMode, pDimParams);
                            break;
                    }

                }
            }
        }


        /// <summary>
        /// Draws a one-bit-per-pixel source, most significant bit first, with columns mirrored as
        /// in Loop180_32Bit_BiL but rows in step with the destination: row j samples source row
        /// offsetY + j * yScale. The coverage of the four neighbouring bits selects an entry from
        /// m_oAlaisPalette.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;

            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            // Dim parameters do not pick Full in this path; the alias palette already carries them.
            if (SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }


            // Here pIndex and pIndex2 hold pixel (bit) positions rather than byte offsets, and
            // pInterpFactor keeps the exact float fraction instead of sixteenths.
            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            float[] pInterpFactor = new float[width];

            int xOff = width - 1 - offsetX;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff-- * xScale;
                pIndex[i] = (int)x;
                pIndex2[i] = pIndex[i] + 1;
                pInterpFactor[i] = (x - pIndex[i]);
            }
            {
                int i = 0;
                // The limit is m_iWidth itself because the indexes are pixel positions, not bytes.
                while (i < width && pIndex2[i] >= m_iWidth) { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; ++i; }
            }


            int x1;
            int y1, y2, y2Row;
            float x2, x3, y3;
            byte[] pInData = m_oData;

            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                // y3 follows j directly, so, unlike Loop180_32Bit_BiL, source rows are not
                // reversed.
                y3 = (j * yScale) + offsetY;
                y1 = (int)y3;
                y2 = y1 + 1;
                if (y2 == m_iHeight)
                    y2 = y1;
                // x2 is the weight of the lower row y2 and x3 that of the upper row y1; they are
                // vertical weights, whatever their names.
                x2 = y3 - y1;
                x3 = 1 - x2;

                y1 *= m_iStride;
                y2 *= m_iStride;


                {


                    for (int i = 0; i < width; i++)
                    {
                        int idx1 = pIndex[i];
                        int idx2 = pIndex2[i];
                        // For source pixel 10, 10 & 7 is 2, so the mask is 1 << 5 = 0x20, the
                        // third bit from the top of byte 10 >> 3 = 1.
                        x1 = 1 << (7 - (idx1 & 7)); // Get the bit we need, first iteration is x1
                        y2Row = 1 << (7 - (idx2 & 7)); // x2


                        idx1 >>= 3; // The same for x1,x2,x3,x4
                        idx2 >>= 3;

                        // val sums the bilinear weight of each set bit and so lies between 0 and
                        // 1; with a horizontal fraction of 0.25 and a vertical one of 0.5, set
                        // bits in both left samples give 0.375 + 0.375 = 0.75.
                        float val =
                                ((pInData[y1 + idx1] & x1) != 0 ? (1 - pInterpFactor[i]) * x3 : 0)
                            + ((pInData[y2 + idx1] & x1) != 0 ? (1 - pInterpFactor[i]) * x2 : 0)
                            + ((pInData[y1 + idx2] & y2Row) != 0 ? pInterpFactor[i] * x3 : 0)
                            + ((pInData[y2 + idx2] & y2Row) != 0 ? pInterpFactor[i] * x2 : 0);

                        switch (Type)
                        {
                            case ColorType.Simple:
                                // val * 100 truncated is the palette index, so 0.75 picks entry
                                // 75; a val of 1.0 reads entry 100, so m_oAlaisPalette must hold
                                // at least 101 entries.
                                pNewRow[i] = m_oAlaisPalette[(int)(val * 100)];
                                break;
                            case ColorType.Mid:
                                // Mid passes the palette colour and the existing pixel to
                                // ProcessColor under the current blend mode.
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], m_oAlaisPalette[(int)(val * 100)], BlendMode);
                                break;
                            case ColorType.Full:
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, m_oAlaisPalette[(int)(val * 100)], BlendMode, DimParams.None);
                                break;
                        }
                    }

                }
            }


        }

        /// <summary>
        /// Draws a one-byte-per-pixel indexed source through a palette built for this call, columns
        /// mirrored and rows in destination order, interpolating the four looked-up colours one
        /// byte lane at a time.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;
            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }
            // BuildTempPalette is given the fill opacity and dim parameters; each entry is a
            // packed int whose four bytes are interpolated separately below, and the Full case
            // passes DimParams.None.
            int[] xPalette = BuildTempPalette(x40, pDimParams);


            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            int xOff = width - 1 - offsetX;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff-- * xScale;
                // One byte per pixel, so the pixel index is also the byte offset within a row.
                pIndex[i] = (int)x;
                pIndex2[i] = pIndex[i] + 1;
                pInterpFactor[i] = (byte)((x - pIndex[i]) * 16);//Cast, Line up
            }
            {
                int i = 0;
                // Only the leading columns can overrun, for the same reason as in
                // Loop180_32Bit_BiL; the limit is m_iWidth because offsets equal pixel indexes
                // here.
                while (i < width && pIndex2[i] >= m_iWidth) { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; ++i; }
            }

            int sumUpT, sumUpB, sumBotT, sumBotB, intensity, alpha;
            int y3Up, y3Bot, yFactor1, yFactor2, xFactor1, xFactor2;
            int x1, x2, x3, x4;
            int y1, y2;
            float y3;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                y3 = offsetY + j * yScale;
                y1 = (int)y3;
                y2 = y1 + 1;
                if (y2 == m_iHeight)
                    y2 = y1;


                // For y3 = 7.25, yFactor2 is 4 and yFactor1 12, weighting rows 7 and 8.
                yFactor2 = (int)((y3 - y1) * 16);
                yFactor1 = 16 - yFactor2;

                y1 *= m_iStride;
                y2 *= m_iStride;
                {


                    for (int i = 0; i < width; i++)
                    {
                        xFactor2 = pInterpFactor[i];

                        sumUpB = xFactor2 * yFactor1;
                        sumBotB = xFactor2 * yFactor2;
                        xFactor1 = 16 - xFactor2;
                        sumUpT = xFactor1 * yFactor1;
                        sumBotT = xFactor1 * yFactor2;
                        x1 = pIndex[i];
                        x2 = pIndex2[i];

                        // x3 and x4 are the upper-left and upper-right colours, y3Up and y3Bot the
                        // lower-left and lower-right.
                        x3 = xPalette[pInData[y1 + x1]];
                        x4 = xPalette[pInData[y1 + x2]];
                        y3Up = xPalette[pInData[y2 + x1]];
                        y3Bot = xPalette[pInData[y2 + x2]];

                        // Calc intensity and colour
                        intensity = ((x3 & 0xFF) * sumUpT + (y3Up & 0xFF) * sumBotT + (x4 & 0xFF) * sumUpB + (y3Bot & 0xFF) * sumBotB & 0xFF00) >> 8;
                        // Masking each lane before weighting keeps the lanes apart: the bits 8..15
                        // byte times at most 256 stays below 0x1000000, so the 0x0FF0000 mask
                        // keeps its interpolated value in bits 16..23 and the shift returns it to
                        // bits 8..15.
                        int green = ((x3 & 0x00FF00) * sumUpT + (y3Up & 0x00FF00) * sumBotT + (x4 & 0x00FF00) * sumUpB + (y3Bot & 0x00FF00) * sumBotB & 0x0FF0000) >> 8;
                        // Here the shift comes before the mask, since >> binds tighter than &;
                        // this lane's sum can reach bit 31, and the sign bits the arithmetic shift
                        // copies in are cut off by the mask.
                        int blue = (x3 & 0x0FF0000) * sumUpT + (y3Up & 0x0FF0000) * sumBotT + (x4 & 0x0FF0000) * sumUpB + (y3Bot & 0x0FF0000) * sumBotB >> 8 & 0x0FF0000;


                        switch (Type)
                        {
                            case ColorType.Simple:
                                // Simple writes the pixel fully opaque and does not use the
                                // palette's top byte.
                                pNewRow[i] = unchecked((int)0xFF000000) | blue | green | intensity;
                                break;
                            case ColorType.Mid:
                                // x3 >> 8 & 0x0FF0000 moves the palette's top byte to bits 16..23,
                                // masking off any sign fill from the shift; after weighting, the
                                // top byte of the sum is the interpolated alpha.
                                alpha = (x3 >> 8 & 0x0FF0000) * sumUpT + (y3Up >> 8 & 0x0FF0000) * sumBotT + (x4 >> 8 & 0x0FF0000) * sumUpB + (y3Bot >> 8 & 0x0FF0000) * sumBotB & unchecked((int)0xFF000000);
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], alpha | blue | green | intensity, BlendMode);
                                break;
                            case ColorType.Full:
                                alpha = (x3 >> 8 & 0x0FF0000) * sumUpT + (y3Up >> 8 & 0x0FF0000) * sumBotT + (x4 >> 8 & 0x0FF0000) * sumUpB + (y3Bot >> 8 & 0x0FF0000) * sumBotB & unchecked((int)0xFF000000);
                                // The soft-mask byte for the pixel is taken from ScanIndex plus
                                // the column, or 255 when there is no mask.
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, alpha | blue | green | intensity, BlendMode, DimParams.None);
                                break;
                        }

                    }

                }
            }


        }

        /// <summary>
        /// Draws a three-byte-per-pixel source with columns mirrored and rows in destination order;
        /// the source carries no alpha, so Mid and Full use the fill opacity as the alpha of every
        /// pixel.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;
            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (pDimParams.IsNone == false || SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }
            // The shift puts the opacity straight into bits 24..31 so it can be ORed into each
            // colour.
            x40 <<= 24;

            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            int xOff = width - 1 - offsetX;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff-- * xScale;
                // Multiplying by 3 turns the pixel index into a byte offset for three-byte pixels.
                pIndex[i] = ((int)x) * 3;
                pIndex2[i] = pIndex[i] + 3;
                pInterpFactor[i] = (byte)((x - (int)x) * 16);//Cast, Line up
            }
            {
                int i = 0;
                // The limit is m_iWidth * 3 because the offsets are in bytes; only leading columns
                // can overrun since source x falls as i rises.
                while (i < width && pIndex2[i] >= m_iWidth * 3) { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; ++i; }
            }


            int sumUpT, sumUpB, sumBotT, sumBotB;
            int blue, green, red;
            int yFactor1, yFactor2, xFactor1, xFactor2;
            int x1, x2;
            int y1, y2;
            float y3;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                y3 = j * yScale + offsetY;
                y1 = (int)y3;
                y2 = y1 + 1;
                if (y2 == m_iHeight)
                    y2 = y1;


                // Vertical weights in sixteenths; together with the horizontal pair the four
                // products add to 256.
                yFactor2 = (int)((y3 - y1) * 16);
                yFactor1 = 16 - yFactor2;

                y1 *= m_iStride;
                y2 *= m_iStride;
                {


                    for (int i = 0; i < width; i++)
                    {
                        xFactor2 = pInterpFactor[i];

                        sumUpB = xFactor2 * yFactor1;
                        sumBotB = xFactor2 * yFactor2;
                        xFactor1 = 16 - xFactor2;
                        sumUpT = xFactor1 * yFactor1;
                        sumBotT = xFactor1 * yFactor2;
                        x1 = pIndex[i];
                        x2 = pIndex2[i];

                        // Each weighted sum fits in 0xFF00, and the shifts place bytes 0, 1 and 2
                        // in bits 0..7, 8..15 and 16..23 as in Loop180_32Bit_BiL.
                        blue = (pInData[y1 + x1] * sumUpT + pInData[y2 + x1] * sumBotT + pInData[y1 + x2] * sumUpB + pInData[y2 + x2] * sumBotB & 0xFF00) >> 8;
                        green = pInData[y1 + x1 + 1] * sumUpT + pInData[y2 + x1 + 1] * sumBotT + pInData[y1 + x2 + 1] * sumUpB + pInData[y2 + x2 + 1] * sumBotB & 0xFF00;
                        red = (pInData[y1 + x1 + 2] * sumUpT + pInData[y2 + x1 + 2] * sumBotT + pInData[y1 + x2 + 2] * sumUpB + pInData[y2 + x2 + 2] * sumBotB & 0xFF00) << 8;



                        switch (Type)
                        {
                            case ColorType.Simple:
                                // Simple writes the pixel opaque without reading the destination.
                                pNewRow[i] = unchecked((int)0xFF000000) | red | green | blue;
                                break;
                            case ColorType.Mid:
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], x40 | red | green | blue, BlendMode);
                                break;
                            case ColorType.Full:
                                // Full passes the mask byte and pDimParams along with the
                                // opacity-tagged colour.
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, x40 | red | green | blue, BlendMode, pDimParams);
                                break;
                        }
                    }

                }
            }


        }

        /// <summary>
        /// Same per-pixel arithmetic as Loop180_32Bit_BiL, except that destination row j samples
        /// source row offsetY + j * yScale, so only the columns are mirrored.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;
            int ScanIndex;

            // Transparency flags are not part of the Mid test here; a sample with alpha below 255
            // still reaches ProcessColor through the alpha check in the Simple case.
            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (pDimParams.IsNone == false || SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }
            // Opacity moves to bits 8..15 so it matches the 0xFF00 scale of the interpolated
            // alpha.
            x40 <<= 8;

            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            int xOff = width - 1 - offsetX;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff-- * xScale;
                pIndex[i] = ((int)x) * 4;
                pIndex2[i] = pIndex[i] + 4;
                pInterpFactor[i] = (byte)((x - (int)x) * 16);//Cast, Line up
            }
            {
                int i = 0;
                // Only leading columns can overrun; the limit is in bytes, four per pixel.
                while (i < width && pIndex2[i] >= m_iWidth * 4) { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; ++i; }
            }


            int sumUpT, sumUpB, sumBotT, sumBotB;
            int blue, green, red, a;
            int yFactor1, yFactor2, xFactor1, xFactor2;
            int x1, x2;
            int y1, y2;
            float y3;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                y3 = offsetY + j * yScale;
                y1 = (int)y3;
                y2 = y1 + 1;
                if (y2 == m_iHeight)
                    y2 = y1;


                yFactor2 = (int)((y3 - y1) * 16);
                yFactor1 = 16 - yFactor2;

                y1 *= m_iStride;
                y2 *= m_iStride;
                {


                    for (int i = 0; i < width; i++)
                    {
                        xFactor2 = pInterpFactor[i];

                        sumUpB = xFactor2 * yFactor1;
                        sumBotB = xFactor2 * yFactor2;
                        xFactor1 = 16 - xFactor2;
                        sumUpT = xFactor1 * yFactor1;
                        sumBotT = xFactor1 * yFactor2;
                        x1 = pIndex[i];
                        x2 = pIndex2[i];

                        blue = (pInData[y1 + x1] * sumUpT + pInData[y2 + x1] * sumBotT + pInData[y1 + x2] * sumUpB + pInData[y2 + x2] * sumBotB & 0xFF00) >> 8;
                        green = pInData[y1 + x1 + 1] * sumUpT + pInData[y2 + x1 + 1] * sumBotT + pInData[y1 + x2 + 1] * sumUpB + pInData[y2 + x2 + 1] * sumBotB & 0xFF00;
                        red = (pInData[y1 + x1 + 2] * sumUpT + pInData[y2 + x1 + 2] * sumBotT + pInData[y1 + x2 + 2] * sumUpB + pInData[y2 + x2 + 2] * sumBotB & 0xFF00) << 8;
                        // Zero opacity leaves the destination pixel unchanged.
                        if (x40 == 0)
                        {
                            continue;
                        }
                        else if (x40 != 0xFF00)
                        {
                            a = pInData[y1 + x1 + 3] * sumUpT + pInData[y2 + x1 + 3] * sumBotT + pInData[y1 + x2 + 3] * sumUpB + pInData[y2 + x2 + 3] * sumBotB & 0xFF00;

                            if (a == 0)
                            {
                                continue;
                            }
                            else if (a == 0xFF00)
                            {
                                // An opaque sample takes the opacity as its alpha, moved into bits
                                // 24..31.
                                a = x40 << 16;
                            }
                            else
                            {
                                // The product carries alpha * opacity in bits 16..31; the mask
                                // keeps the top byte, so alpha 255 with opacity 128 gives 127.
                                a = a * x40 & unchecked((int)0xFF000000);
                            }
                        }
                        else
                        {
                            // At full opacity the interpolated alpha goes straight to bits 24..31.
                            a = (pInData[y1 + x1 + 3] * sumUpT + pInData[y2 + x1 + 3] * sumBotT + pInData[y1 + x2 + 3] * sumUpB + pInData[y2 + x2 + 3] * sumBotB & 0xFF00) << 16;
                        }
                        switch (Type)
                        {
                            case ColorType.Simple:
                                if (a == unchecked((int)0xFF000000))
                                {
                                    pNewRow[i] = unchecked((int)0xFF000000) | red | green | blue;
                                }
                                else
                                {
                                    pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], a | red | green | blue, BlendMode);
                                }
                                break;
                            case ColorType.Mid:
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], a | red | green | blue, BlendMode);
                                break;
                            case ColorType.Full:
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, a | red | green | blue, BlendMode, pDimParams);
                                break;
                        }
                    }

                }
            }


        }

        /// <summary>
        /// Draws a one-bit source with axes swapped: destination column i reads source row (offsetY
        /// + i) * yScale, and destination rows, walked from the bottom, read source column offsetX
        /// + yPos * xScale, so the bottom destination row takes source column offsetX.
        /// </summary>
        protected unsafe void Loop270_1Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;

            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }

            // pIndex and pIndex2 are byte offsets of the upper and lower source rows for each
            // destination column, and pInterpFactor is the float weight of the lower one.
            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            float[] pInterpFactor = new float[width];

            // xOff starts at offsetY and counts up because the destination columns walk down the
            // source rows.
            int xOff = offsetY;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff++ * yScale;
                pIndex[i] = ((int)x) * m_iStride;
                pIndex2[i] = pIndex[i] + m_iStride;
                pInterpFactor[i] = (x - (int)x);
            }
            {
                // Source rows rise with i, so only trailing columns can point past the data; the
                // scan runs backwards from the last column and stops at the first whose lower row
                // starts inside m_oData.
                int i = width - 1;
                while (i > -1 && pIndex2[i] >= m_oData.Length)
                { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; --i; }
            }

            float yFactor2, yFactor1, xFactor1, xFactor2;

            int x1, x2, y2;

            int yPos = 0;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                // Each destination row, counted from the bottom, selects one source column pair;
                // the right neighbour is clamped against m_iWidth while still a pixel index.
                float x3 = yPos++ * xScale + offsetX;
                x1 = (int)x3;
                x2 = x1 + 1;
                if (x2 == m_iWidth)
                    x2 = x1;
                yFactor2 = x3 - x1;
                yFactor1 = 1 - yFactor2;
                // ~x1 & 7 equals 7 - (x1 & 7) for a non-negative x1, giving the same
                // most-significant-bit-first mask as the 180 variant; for x1 = 10 it is 1 << 5.
                y2 = 1 << (~x1 & 7);
                int yBot = 1 << (~x2 & 7);

                // After the masks are built, x1 and x2 become byte offsets within a row.
                x1 >>= 3;
                x2 >>= 3;



                for (int i = 0; i < width; i++)
                {
                    xFactor1 = pInterpFactor[i];
                    xFactor2 = 1 - xFactor1;

                    int y1 = pIndex[i];
                    int yIdx2 = pIndex2[i];

                    // Rows come from y1 and yIdx2 and columns from x1 and x2; each set bit adds
                    // the product of its column weight and row weight, so val stays between 0 and
                    // 1.
                    float val =
                                ((pInData[y1 + x1] & y2) != 0 ? yFactor1 * xFactor2 : 0)
                              + ((pInData[yIdx2 + x1] & y2) != 0 ? yFactor1 * xFactor1 : 0)
                              + ((pInData[y1 + x2] & yBot) != 0 ? yFactor2 * xFactor2 : 0)
                              + ((pInData[yIdx2 + x2] & yBot) != 0 ? yFactor2 * xFactor1 : 0);

                    switch (Type)
                    {
                        case ColorType.Simple:
                            // The truncated val * 100 selects the palette entry, as in
                            // Loop180Flip_1Bit_BiL.
                            pNewRow[i] = m_oAlaisPalette[(int)(val * 100)];
                            break;
                        case ColorType.Mid:
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], m_oAlaisPalette[(int)(val * 100)], BlendMode);
                            break;
                        case ColorType.Full:
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, m_oAlaisPalette[(int)(val * 100)], BlendMode, DimParams.None);
                            break;
                    }

                }
            }


        }

        /// <summary>
        /// Indexed eight-bit counterpart of Loop270_1Bit_BiL: the same axis swap, with palette
        /// colours interpolated lane by lane in sixteenths as Loop180Flip_8Bit_BiL does.
        /// </summary>
        protected unsafe void Loop270_8Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            byte x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;
            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }
            int[] xPalette = BuildTempPalette(x40, pDimParams);

            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            int xOff = offsetY;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff++ * yScale;
                // Byte offsets of source rows, one pair per destination column, since the
                // destination columns step through source rows.
                pIndex[i] = ((int)x) * m_iStride;
                pIndex2[i] = pIndex[i] + m_iStride;
                pInterpFactor[i] = (byte)((x - (int)x) * 16);//Cast, Line up
            }
            {
                int i = width - 1;
                // Only trailing columns can run past the end of m_oData, so the clamp scans
                // backwards from the last column.
                while (i > -1 && pIndex2[i] >= m_oData.Length)
                { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; --i; }
            }


            int sumUpT, sumUpB, sumBotT, sumBotB, intensity, alpha;
            int yFactor2, yFactor1, xFactor1, xFactor2;
            int x41, x42;
            int x1, x2;
            float x3Raw;

            int yPos = 0;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));


                x3Raw = yPos++ * xScale + offsetX;
                x1 = (int)x3Raw;
                x2 = x1 + 1;
                if (x2 == m_iWidth)
                    x2 = x1;
                // Column weights are fixed for the whole destination row; the row weight comes per
                // column from pInterpFactor.
                xFactor2 = (int)((x3Raw - x1) * 16);
                xFactor1 = 16 - xFactor2;

                for (int i = 0; i < width; i++)
                {
                    yFactor2 = pInterpFactor[i];

                    // sumBotT and sumBotB weight the lower source row and sumUpT and sumUpB the
                    // upper one; T goes with column x1 and B with column x2, and the four add to
                    // 256.
                    sumBotT = yFactor2 * xFactor1;
                    sumBotB = yFactor2 * xFactor2;
                    yFactor1 = 16 - yFactor2;
                    sumUpT = yFactor1 * xFactor1;
                    sumUpB = yFactor1 * xFactor2;
                    int y1 = pIndex[i];
                    int y2Idx = pIndex2[i];

                    // x4 and x5 are the upper row's left and right colours, x41 and x42 the lower
                    // row's.
                    int x4 = xPalette[pInData[y1 + x1]];
                    int x5 = xPalette[pInData[y1 + x2]];
                    x41 = xPalette[pInData[y2Idx + x1]];
                    x42 = xPalette[pInData[y2Idx + x2]];

                    // Calc intensity and colour
                    intensity = ((x4 & 0xFF) * sumUpT + (x41 & 0xFF) * sumBotT + (x5 & 0xFF) * sumUpB + (x42 & 0xFF) * sumBotB & 0xFF00) >> 8;
                    int green = ((x4 & 0x00FF00) * sumUpT + (x41 & 0x00FF00) * sumBotT + (x5 & 0x00FF00) * sumUpB + (x42 & 0x00FF00) * sumBotB & 0x0FF0000) >> 8;
                    int blue = (x4 & 0x0FF0000) * sumUpT + (x41 & 0x0FF0000) * sumBotT + (x5 & 0x0FF0000) * sumUpB + (x42 & 0x0FF0000) * sumBotB >> 8 & 0x0FF0000;


                    switch (Type)
                    {
                        case ColorType.Simple:
                            pNewRow[i] = unchecked((int)0xFF000000) | blue | green | intensity;
                            break;
                        case ColorType.Mid:
                            // The palette's top byte is moved to bits 16..23 before weighting, so
                            // the top byte of the sum is the interpolated alpha.
                            alpha = (x4 >> 8 & 0x0FF0000) * sumUpT + (x41 >> 8 & 0x0FF0000) * sumBotT + (x5 >> 8 & 0x0FF0000) * sumUpB + (x42 >> 8 & 0x0FF0000) * sumBotB & unchecked((int)0xFF000000);
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], alpha | blue | green | intensity, BlendMode);
                            break;
                        case ColorType.Full:
                            alpha = (x4 >> 8 & 0x0FF0000) * sumUpT + (x41 >> 8 & 0x0FF0000) * sumBotT + (x5 >> 8 & 0x0FF0000) * sumUpB + (x42 >> 8 & 0x0FF0000) * sumBotB & unchecked((int)0xFF000000);
                            pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, alpha | blue | green | intensity, BlendMode, DimParams.None);
                            break;
                    }

                }
            }


        }

        /// <summary>
        /// Three-byte counterpart of the axis swap in Loop270_1Bit_BiL, using the fill opacity as
        /// alpha for Mid and Full as Loop180Flip_24Bit_BiL does.
        /// </summary>
        protected unsafe void Loop270_24Bit_BiL(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, int offsetY, int width, int height)
        {
            int x40 = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; // Ignore if image is using GSMask
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;
            int PixelsPerRow = pPDFGraphics.BackgroundRectangle.Width;
            int ScanIndex;

            ColorType Type = ColorType.Simple; // Don't need to do much here.
            if (pDimParams.IsNone == false || SMaskData != null)
            {
                Type = ColorType.Full; // We have a DimParams or SMask we'll need to handle this specially.
            }
            else if (x40 != 255 || BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || m_eTransparencyFlags != MaskType.None)
            {
                Type = ColorType.Mid; // We need to do extra work to blend with the background we have, but we don't need the extra work of DimParams or SMask.
            }
            // Opacity moves to bits 24..31 for ORing into each colour.
            x40 <<= 24;

            int[] pIndex = new int[width];
            int[] pIndex2 = new int[width];
            int[] pInterpFactor = new int[width];

            int xOff = offsetY;
            float x;
            for (int i = 0; i < width; i++)
            {
                x = xOff++ * yScale;
                // Byte offsets of the upper and lower source rows for each destination column,
                // taken from the scaled row index.
                pIndex[i] = ((int)x) * m_iStride;
                pIndex2[i] = pIndex[i] + m_iStride;
                pInterpFactor[i] = (byte)((x - (int)x) * 16);//Cast, Line up
            }
            {
                int i = width - 1;
                // Trailing columns are clamped by scanning backwards until a lower row lies inside
                // m_oData.
                while (i > -1 && pIndex2[i] >= m_oData.Length)
                { pIndex2[i] = pIndex[i]; pInterpFactor[i] = 0; --i; }
            }


            int sumUpT, sumUpB, sumBotT, sumBotB;
            int blue, green, red;
            int yFactor2, yFactor1, xFactor1, xFactor2;
            int x1, x2;
            int y1, y2;
            float x3;
            int yPos = 0;

            byte[] pInData = m_oData;
            for (int j = height - 1; j >= 0; j--)
            {
                ScanIndex = (pBmpRect.Y + j) * PixelsPerRow + pBmpRect.X;

                int* pNewRow = (int*)((Byte*)(void*)bmpData.Scan0 + (j * stride));

                x3 = yPos++ * xScale + offsetX;
                x1 = (int)x3;
                x2 = x1 + 1;
                if (x2 == m_iWidth)
                    x2 = x1;


                // Column weights in sixteenths, shared by the whole destination row.
                xFactor2 = (int)((x3 - x1) * 16);
                xFactor1 = 16 - xFactor2;

                // The multiplication by 3 comes after the edge test so the clamp compares pixel
                // indexes with m_iWidth.
                x1 *= 3;
                x2 *= 3;
                {


                    for (int i = 0; i < width; i++)
                    {
                        yFactor2 = pInterpFactor[i];

                        // The weight names are arranged differently from the other methods: sumUpT
                        // and sumBotT go with the upper row, sumUpB and sumBotB with the lower
                        // one, and each sample below is paired with the product of its own row and
                        // column factors.
                        sumUpB = yFactor2 * xFactor1;
                        sumBotB = yFactor2 * xFactor2;
                        yFactor1 = 16 - yFactor2;
                        sumUpT = yFactor1 * xFactor1;
                        sumBotT = yFactor1 * xFactor2;
                        y1 = pIndex[i];
                        y2 = pIndex2[i];

                        // Each sum fits in 0xFF00; the shifts place bytes 0, 1 and 2 in bits 0..7,
                        // 8..15 and 16..23.
                        blue = (pInData[y1 + x1] * sumUpT + pInData[y1 + x2] * sumBotT + pInData[y2 + x1] * sumUpB + pInData[y2 + x2] * sumBotB & 0xFF00) >> 8;
                        green = pInData[y1 + x1 + 1] * sumUpT + pInData[y1 + x2 + 1] * sumBotT + pInData[y2 + x1 + 1] * sumUpB + pInData[y2 + x2 + 1] * sumBotB & 0xFF00;
                        red = (pInData[y1 + x1 + 2] * sumUpT + pInData[y1 + x2 + 2] * sumBotT + pInData[y2 + x1 + 2] * sumUpB + pInData[y2 + x2 + 2] * sumBotB & 0xFF00) << 8;



                        switch (Type)
                        {
                            case ColorType.Simple:
                                // Simple writes the pixel opaque without reading the destination.
                                pNewRow[i] = unchecked((int)0xFF000000) | red | green | blue;
                                break;
                            case ColorType.Mid:
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], x40 | red | green | blue, BlendMode);
                                break;
                            case ColorType.Full:
                                // Full passes the soft-mask byte and pDimParams along with the
                                // opacity-tagged colour.
                                pNewRow[i] = APDFGraphics.ProcessColor(pNewRow[i], (SMaskData != null) ? SMaskData[ScanIndex + i] : (byte)255, x40 | red | green | blue, BlendMode, pDimParams);
                                break;
                        }
                    }

                }
            }


        }
    }
}
