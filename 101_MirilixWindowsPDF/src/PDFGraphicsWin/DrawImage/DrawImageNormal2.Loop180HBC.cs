using System;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using DradeZa.PDFDocument;
using DradeZa.PDFGraphics;
using System.Drawing;
using DradeZa.PDFGraphics.Decoding;
using Mirilix.Core.Utilities.Drawing;
using Utilities = Mirilix.Core.PDF.Utilities;
using GraphicsUti = Mirilix.Core.Utilities.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// Resamples 3-byte source pixels with the axes swapped: destination column m2 covers a run
        /// of source rows starting at offsetY * yScale, and destination row yi4 covers a run of
        /// source columns starting at offsetX, both advancing by at least one source pixel per
        /// step. Source bytes 0, 1 and 2 land in the low, middle and high colour bytes of the Int32
        /// pixel, with FillOpacity in the top byte.
        /// </summary>
        protected unsafe void Loop90Flip_24Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            Int32 t = pPDFGraphics.FillOpacity;
            // When the image itself carries the SMask flag, the graphics state's mask is not used;
            // otherwise SMaskData, which may be null, supplies one coverage byte per background
            // pixel.
            Byte[] m_oSMask = ((this.m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData);
            GraphicsUti.BlendModeEnum m = pPDFGraphics.BlendMode;
            Int32 n = pPDFGraphics.BackgroundRectangle.Width;
            Int32 o;
            ColorType zq = ColorType.Simple;
            // Full is chosen when pDimValue is not -1 or a mask array is present. Mid is chosen
            // when opacity is not 255, the blend mode is non-zero or the image's transparency flag
            // is not NoMask. Otherwise Simple is used, and only Simple writes the averaged colour
            // without reading the destination pixel.
            if (pDimValue != -1 | m_oSMask != null)
            {
                zq = ColorType.Full;
            }
            else if (t != 255 | m != 0 | this.m_eTransparencyFlags != ADrawImage.MaskType.NoMask)
            {
                zq = ColorType.Mid;
            }
            // Opacity is moved into the alpha byte once, so each packed pixel only ORs it in; for
            // example, 128 becomes 0x80000000.
            t = t << 24;
            // The box size per destination pixel is clamped to at least one source pixel on each
            // axis, and v normalises the weighted sum by the box area; for example, scales of 2
            // and 2 give v = 0.25.
            Single p = ((yScale >= 1f) ? yScale : 1f);
            Single s = ((xScale >= 1f) ? xScale : 1f);
            Single v = 1f / (s * p);
            Int32[] y11 = new Int32[width];
            Int32[] y12 = new Int32[width];
            Single[] y13 = new Single[width];
            Single[] y14 = new Single[width];
            // The weight tables, indexed by source row (y15) and source column (y16), start at 1
            // so the interior cells of a box count fully; only the first and last cell of each box
            // get fractional weights. The extra slot lets an end index equal to the size be
            // written before it is clamped.
            Single[] y15 = new Single[this.m_iHeight + 1];
            Single[] y16 = new Single[this.m_iWidth + 1];
            for (Int32 yi = this.m_iHeight; yi >= 0; yi--)
            {
                y15[yi] = 1f;
            }
            for (Int32 yi2 = this.m_iWidth; yi2 >= 0; yi2--)
            {
                y16[yi2] = 1f;
            }
            Single y17 = (Single)(offsetY) * yScale;
            // Precomputes, for each destination column, its source row span y11..y12 and the
            // coverage of its first row (y13) and last row (y14). For example, with p = 2 starting
            // at 0.5, the span is rows 0..2 with weights 0.5, 1 and 0.5, which total 2.
            for (Int32 yi3 = 0; yi3 < width; yi3++)
            {
                Single y18 = y17 + p;
                Int32 y19 = (Int32)(y17);
                Int32 y20 = (Int32)(y18);
                y13[yi3] = 1f - (y17 - (Single)(y19));
                // An end past the last source row is clamped to the last row with full weight, so
                // the box is cut short instead of reading beyond m_oData.
                if (y20 >= this.m_iHeight)
                {
                    y14[yi3] = 1f;
                    y20 = this.m_iHeight - 1;
                }
                else
                {
                    y14[yi3] = (y18 - (Single)(y20));
                }
                y11[yi3] = y19;
                y12[yi3] = y20;
                // Each span starts exactly where the previous one ended, so adjacent columns share
                // their boundary row with complementary weights.
                y17 = y18;
            }
            Single y21 = (Single)(offsetX);
            Byte[] m_oData = this.m_oData;
            for (Int32 yi4 = 0; yi4 < height; yi4++)
            {
                // o is the mask index of this row's first pixel, treating the mask buffer as
                // BackgroundRectangle.Width bytes per row, offset by the pBmpRect origin.
                o = ((pBmpRect.Y + yi4) * n + pBmpRect.X);
                // Each destination row is addressed as Int32 pixels, starting stride bytes after
                // the previous row.
                Int32* yi5 = (Int32*)((Byte*)bmpData.Scan0 + yi4 * stride);
                Single y22 = y21 + s;
                Int32 y23 = (Int32)(y21);
                Int32 y24 = (Int32)(y22);
                // The column boundary weights are written before y24 is clamped, which is why y16
                // has m_iWidth + 1 entries.
                y16[y23] = 1f - (y21 - (Single)(y23));
                y16[y24] = (y22 - (Single)(y24));
                if (y24 >= this.m_iWidth)
                {
                    y24 = this.m_iWidth - 1;
                }
                y21 = y22;
                for (Int32 m2 = 0; m2 < width; m2++)
                {
                    Single y25 = 0f;
                    Single y26 = 0f;
                    Single y27 = 0f;
                    Int32 y19 = y11[m2];
                    Int32 y28 = y19 * this.m_iStride;
                    Int32 y20 = y12[m2];
                    // Neighbouring boxes share boundary cells with different weights, so this
                    // box's own row weights are written just before its sum is taken.
                    y15[y19] = y13[m2];
                    y15[y20] = y14[m2];
                    // Accumulates each of the three bytes, weighted by the product of row and
                    // column coverage; y28 advances one source row per outer step.
                    for (Int32 y29 = y19; y29 <= y20; y29++)
                    {
                        for (Int32 n2 = y23; n2 <= y24; n2++)
                        {
                            Single y30 = y16[n2] * y15[y29];
                            Int32 y31 = y28 + n2 * 3;
                            y25 += (Single)(m_oData[y31]) * y30;
                            y26 += (Single)(m_oData[y31 + 1]) * y30;
                            y27 += (Single)(m_oData[y31 + 2]) * y30;
                        }
                        y28 += this.m_iStride;
                    }
                    switch (zq)
                    {
                        case ColorType.Simple:
                            {
                                // Each averaged channel is truncated rather than rounded before
                                // packing. In Simple mode t always holds 255 << 24, because any
                                // other opacity selects Mid.
                                yi5[m2] = t | (((Int32)(y27 * v) * 0x100 | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                // The existing destination pixel and the blend mode are handed to
                                // ProcessColor, so the stored result depends on what is already
                                // drawn there.
                                yi5[m2] = APDFGraphics.ProcessColor(yi5[m2], t | (((Int32)(y27 * v) * 0x100 | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v), m);
                                break;
                            }
                        case ColorType.Full:
                            {
                                // When there is no mask array, the mask byte passed is 255;
                                // pDimValue is forwarded unchanged.
                                yi5[m2] = APDFGraphics.ProcessColor(yi5[m2], (m_oSMask != null) ? (m_oSMask[(o + m2)]) : (Byte)255, t | (((Int32)(y27 * v) * 0x100 | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v), m, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// The same transposed box resampling as the 24-bit variant, for 4-byte source pixels: byte
        /// 3 is treated as alpha and combined with FillOpacity, and pixels whose resulting alpha is
        /// zero are skipped, leaving the destination unchanged.
        /// </summary>
        protected unsafe void Loop90Flip_32Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            Int32 t = pPDFGraphics.FillOpacity;
            Byte[] m_oSMask = ((this.m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData);
            GraphicsUti.BlendModeEnum m = pPDFGraphics.BlendMode;
            Int32 n = pPDFGraphics.BackgroundRectangle.Width;
            Int32 o;
            ColorType zr = ColorType.Simple;
            // Unlike the 24-bit variant, the image's transparency flag does not select Mid here;
            // instead, the averaged source alpha decides inside the Simple branch whether
            // compositing is needed.
            if (pDimValue != -1 | m_oSMask != null)
            {
                zr = ColorType.Full;
            }
            else if (t != 255 | m != 0)
            {
                zr = ColorType.Mid;
            }
            Single p = ((yScale >= 1f) ? yScale : 1f);
            Single s = ((xScale >= 1f) ? xScale : 1f);
            Single v = 1f / (s * p);
            Int32[] y11 = new Int32[width];
            Int32[] y12 = new Int32[width];
            Single[] y13 = new Single[width];
            Single[] y14 = new Single[width];
            Single[] y15 = new Single[this.m_iHeight + 1];
            Single[] y16 = new Single[this.m_iWidth + 1];
            for (Int32 yi = this.m_iHeight; yi >= 0; yi--)
            {
                y15[yi] = 1f;
            }
            for (Int32 yi2 = this.m_iWidth; yi2 >= 0; yi2--)
            {
                y16[yi2] = 1f;
            }
            Single y17 = (Single)(offsetY) * yScale;
            for (Int32 i = 0; i < width; i++)
            {
                Single y18 = y17 + p;
                Int32 x = (Int32)(y17);
                Int32 y = (Int32)(y18);
                y13[i] = 1f - (y17 - (Single)(x));
                if (y >= this.m_iHeight)
                {
                    y14[i] = 1f;
                    y = this.m_iHeight - 1;
                }
                else
                {
                    y14[i] = (y18 - (Single)(y));
                }
                y11[i] = x;
                y12[i] = y;
                y17 = y18;
            }
            Single y21 = (Single)(offsetX);
            Byte[] m_oData = this.m_oData;
            for (Int32 y22 = 0; y22 < height; y22++)
            {
                o = ((pBmpRect.Y + y22) * n + pBmpRect.X);
                Int32* yi5 = (Int32*)((Byte*)bmpData.Scan0 + y22 * stride);
                Single y23 = y21 + s;
                Int32 x = (Int32)(y21);
                Int32 y = (Int32)(y23);
                y16[x] = 1f - (y21 - (Single)(x));
                y16[y] = (y23 - (Single)(y));
                if (y >= this.m_iWidth)
                {
                    y = this.m_iWidth - 1;
                }
                y21 = y23;
                for (Int32 m2 = 0; m2 < width; m2++)
                {
                    Single y25 = 0f;
                    Single y26 = 0f;
                    Single y27 = 0f;
                    Single y28 = 0f;
                    Int32 y29 = y11[m2];
                    Int32 y19 = y29 * this.m_iStride;
                    Int32 n2 = y12[m2];
                    y15[y29] = y13[m2];
                    y15[n2] = y14[m2];
                    for (Int32 n3 = y29; n3 <= n2; n3++)
                    {
                        for (Int32 n4 = x; n4 <= y; n4++)
                        {
                            Single y30 = y16[n4] * y15[n3];
                            // Each source pixel is four bytes, so column n4 starts at byte n4 * 4
                            // of the current source row.
                            Int32 y31 = y19 + n4 * 4;
                            y25 += (Single)(m_oData[y31]) * y30;
                            y26 += (Single)(m_oData[y31 + 1]) * y30;
                            y27 += (Single)(m_oData[y31 + 2]) * y30;
                            y28 += (Single)(m_oData[y31 + 3]) * y30;
                        }
                        y19 += this.m_iStride;
                    }
                    Int32 y18;
                    // Computes the combined alpha already shifted into bits 8..15, so the packing
                    // below carries it to the top byte through the two multiplications by 0x100.
                    // Opacity 0 skips the pixel, and opacity 255 uses the source alpha alone.
                    switch (t)
                    {
                        case 0:
                            {
                                continue;
                            }
                        case 255:
                            {
                                // Adding 0.5 before the Byte cast rounds the averaged alpha,
                                // whereas the colour channels are truncated.
                                y18 = (Byte)(y28 * v + 0.5f) * 256;
                                break;
                            }
                        default:
                            {
                                y18 = (Byte)(y28 * v + 0.5f);
                                // A source alpha that rounds to zero leaves the destination pixel
                                // as it is.
                                if (y18 == 0) continue;
                                if (y18 == 255)
                                {
                                    y18 = t * 256;
                                }
                                else
                                {
                                    // Keeping the high byte of alpha times opacity approximates
                                    // their product over 256; for example, alpha 128 and opacity
                                    // 128 give 16384 = 0x4000, which is alpha 64 in the bits 8..15
                                    // position.
                                    y18 = y18 * t & 65280;
                                }
                                break;
                            }
                    }
                    switch (zr)
                    {
                        case ColorType.Simple:
                            {
                                // Only a fully opaque result (0xFF00 before shifting) is written
                                // directly; any partial alpha goes through ProcessColor even in
                                // Simple mode.
                                if (y18 == 65280)
                                {
                                    yi5[m2] = unchecked((Int32)0xFF000000) | (((Int32)(y27 * v) * 0x100 | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v);
                                    break;
                                }
                                yi5[m2] = APDFGraphics.ProcessColor(yi5[m2], ((((y18 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v), m);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                yi5[m2] = APDFGraphics.ProcessColor(yi5[m2], ((((y18 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v), m);
                                break;
                            }
                        case ColorType.Full:
                            {
                                // The mask byte is 255 when there is no mask array; the alpha
                                // combined above is still carried in the packed colour.
                                yi5[m2] = APDFGraphics.ProcessColor(yi5[m2], (m_oSMask != null) ? (m_oSMask[(o + m2)]) : (Byte)255, ((((y18 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v)) * 0x100) | (Int32)(y25 * v), m, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Box resampling of a 1-bit source rotated 180°: destination columns are filled from width
        /// - 1 down and rows from height - 1 down, so the first source span lands at the bottom
        /// right. The covered area of the set bits in each box becomes an index into jt.
        /// </summary>
        protected unsafe void Loop180_1Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            Byte t = pPDFGraphics.FillOpacity;
            Byte[] m_oSMask = ((this.m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData);
            GraphicsUti.BlendModeEnum m = pPDFGraphics.BlendMode;
            Int32 n = pPDFGraphics.BackgroundRectangle.Width;
            Int32 o;
            ColorType pt = ColorType.Simple;
            // Here Full depends only on the mask array; pDimValue never selects it, and -1 is
            // passed to ProcessColor.
            if (m_oSMask != null)
            {
                pt = ColorType.Full;
            }
            else if (t != 255 | m != 0 | this.m_eTransparencyFlags != ADrawImage.MaskType.NoMask)
            {
                pt = ColorType.Mid;
            }
            Single p = ((yScale >= 1f) ? yScale : 1f);
            Single s = ((xScale >= 1f) ? xScale : 1f);
            // Using 100 instead of 1 scales the covered area to 0..100 for a fully set box; for
            // example, a 2 by 2 box with every bit set sums to 4 and gives 4 * 25 = 100.
            Single v = 100f / (s * p);
            Int32[] y11 = new Int32[width];
            Int32[] y12 = new Int32[width];
            Single[] y13 = new Single[width];
            Single[] y14 = new Single[width];
            Single[] y15 = new Single[this.m_iHeight + 1];
            Single[] y16 = new Single[this.m_iWidth + 1];
            // The horizontal source position starts at -offsetX * xScale and steps by s.
            Single y17 = -(Single)(offsetX) * xScale;
            for (Int32 yi = this.m_iHeight; yi >= 0; yi--)
            {
                y15[yi] = 1f;
            }
            for (Int32 yi2 = this.m_iWidth; yi2 >= 0; yi2--)
            {
                y16[yi2] = 1f;
            }
            Int32 z;
            // Column spans are built from the last destination column backwards, so destination
            // column width - 1 gets the first source span, which mirrors the image horizontally.
            for (z = width; z-- > 0; )
            {
                Single y18 = y17 + s;
                Int32 y19 = (Int32)(y17);
                Int32 y20 = (Int32)(y18);
                y13[z] = 1f - (y17 - (Single)(y19));
                if (y20 >= this.m_iWidth)
                {
                    y14[z] = 1f;
                    y20 = this.m_iWidth - 1;
                }
                else
                {
                    y14[z] = (y18 - (Single)(y20));
                }
                y11[z] = y19;
                y12[z] = y20;
                y17 = y18;
            }
            Single y21 = (Single)(offsetY);
            Byte[] m_oData = this.m_oData;
            // Rows are likewise walked from the bottom up while the source position y21 advances
            // from offsetY, which mirrors the image vertically.
            for (Int32 i = height - 1; i >= 0; i--)
            {
                o = ((pBmpRect.Y + i) * n + pBmpRect.X);
                Int32* yi3 = (Int32*)((Byte*)bmpData.Scan0 + i * stride);
                Single y22 = y21 + p;
                Int32 y19 = (Int32)(y21);
                Int32 y20 = (Int32)(y22);
                // The row boundary weights are written before y20 is clamped; the extra slot in
                // y15 holds an end index equal to m_iHeight.
                y15[y19] = 1f - (y21 - (Single)(y19));
                y15[y20] = (y22 - (Single)(y20));
                if (y20 >= this.m_iHeight)
                {
                    y20 = this.m_iHeight - 1;
                }
                y21 = y22;
                Int32 y23 = y19 * this.m_iStride;
                for (z = 0; z < width; z++)
                {
                    Int32 y18 = y11[z];
                    Int32 y24 = y12[z];
                    // Column weights are rewritten for each destination column because adjacent
                    // spans share their boundary column.
                    y16[y18] = y13[z];
                    y16[y24] = y14[z];
                    Int32 y25 = y23;
                    Single y26 = 0f;
                    for (Int32 n2 = y19; n2 <= y20; n2++)
                    {
                        for (Int32 n3 = y18; n3 <= y24; n3++)
                        {
                            // Bits are packed most significant bit first: column n3 is bit 7 - (n3
                            // mod 8) of byte n3 / 8 in the row; for example, column 10 tests bit 5
                            // of byte 1.
                            if ((m_oData[y25 + (n3 >> 3)] & (0x1 << (~n3 & 7))) > 0)
                            {
                                // Only set bits add their weight, so y26 ends as the covered area
                                // of the box.
                                y26 += y16[n3] * y15[n2];
                            }
                        }
                        y25 += this.m_iStride;
                    }
                    switch (pt)
                    {
                        case ColorType.Simple:
                            {
                                yi3[z] = jt[(Int32)(y26 * v)];
                                break;
                            }
                        case ColorType.Mid:
                            {
                                yi3[z] = APDFGraphics.ProcessColor(yi3[z], jt[(Int32)(y26 * v)], m);
                                break;
                            }
                        case ColorType.Full:
                            {
                                yi3[z] = APDFGraphics.ProcessColor(yi3[z], (m_oSMask != null) ? (m_oSMask[(o + z)]) : (Byte)255, jt[(Int32)(y26 * v)], m, -1);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Resamples a palette-indexed 8-bit source rotated 180°, walking columns and rows in the
        /// same mirrored order as the 1-bit variant. Each source byte selects an entry of the
        /// palette returned by BuildTempPalette, and the palette's channels, not the indices, are
        /// averaged.
        /// </summary>
        protected unsafe void Loop180_8Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            Byte t = pPDFGraphics.FillOpacity;
            Byte[] m_oSMask = ((this.m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData);
            GraphicsUti.BlendModeEnum m = pPDFGraphics.BlendMode;
            Int32 n = pPDFGraphics.BackgroundRectangle.Width;
            Int32 o;
            ColorType pt = ColorType.Simple;
            if (m_oSMask != null)
            {
                pt = ColorType.Full;
            }
            else if (t != 255 | m != 0 | this.m_eTransparencyFlags != ADrawImage.MaskType.NoMask)
            {
                pt = ColorType.Mid;
            }
            Single p = ((yScale >= 1f) ? yScale : 1f);
            Single s = ((xScale >= 1f) ? xScale : 1f);
            Single v = 1f / (s * p);
            Int32[] y11 = new Int32[width];
            Int32[] y12 = new Int32[width];
            Single[] y13 = new Single[width];
            Single[] y14 = new Single[width];
            Single[] y15 = new Single[this.m_iHeight + 1];
            Single[] y16 = new Single[this.m_iWidth + 1];
            Single y17 = -(Single)(offsetX) * xScale;
            for (Int32 yi = this.m_iHeight; yi >= 0; yi--)
            {
                y15[yi] = 1f;
            }
            for (Int32 yi2 = this.m_iWidth; yi2 >= 0; yi2--)
            {
                y16[yi2] = 1f;
            }
            Int32 z;
            for (z = width; z-- > 0; )
            {
                Single y18 = y17 + s;
                Int32 y19 = (Int32)(y17);
                Int32 y20 = (Int32)(y18);
                y13[z] = 1f - (y17 - (Single)(y19));
                if (y20 >= this.m_iWidth)
                {
                    y14[z] = 1f;
                    y20 = this.m_iWidth - 1;
                }
                else
                {
                    y14[z] = (y18 - (Single)(y20));
                }
                y11[z] = y19;
                y12[z] = y20;
                y17 = y18;
            }
            Single y21 = (Single)(offsetY);
            Byte[] m_oData = this.m_oData;
            // FillOpacity and pDimValue go into the palette, so the packed pixels use the
            // palette's alpha, and -1 is passed as the dim value to ProcessColor.
            Int32[] y22 = BuildTempPalette(t, pDimValue);
            Int32[] y23 = new Int32[256];
            Int32[] y24 = new Int32[256];
            Int32[] y25 = new Int32[256];
            Int32[] y26 = new Int32[256];
            for (Int32 yi3 = 0; yi3 < y22.Length; yi3++)
            {
                Int32 y27 = y22[yi3];
                // Each colour channel is kept in its original bit position (e.g. green as 0xGG00) so the
                // averaged value only has to be masked, not shifted, when repacked.
                y25[yi3] = y27 & 255;
                y24[yi3] = y27 & 65280;
                y23[yi3] = y27 & 16711680;
                // Alpha is shifted down rather than kept in place: shifting a negative Int32 right
                // copies its sign bit, so masking with 255 keeps only the alpha byte, which is
                // restored with << 24 when packing.
                y26[yi3] = (y27 >> 24) & 255;
            }
            for (Int32 y28 = height - 1; y28 >= 0; y28--)
            {
                // The mask index for this destination row, using the same
                // BackgroundRectangle.Width row layout as the other methods.
                o = ((pBmpRect.Y + y28) * n + pBmpRect.X);
                Int32* yi4 = (Int32*)((Byte*)bmpData.Scan0 + y28 * stride);
                Single y29 = y21 + p;
                Int32 y30 = (Int32)(y21);
                Int32 y31 = (Int32)(y29);
                y15[y30] = 1f - (y21 - (Single)(y30));
                y15[y31] = (y29 - (Single)(y31));
                if (y31 >= this.m_iHeight)
                {
                    y31 = this.m_iHeight - 1;
                }
                y21 = y29;
                Int32 y32 = y30 * this.m_iStride;
                for (z = 0; z < width; z++)
                {
                    Int32 y18 = y11[z];
                    Int32 y19 = y12[z];
                    y16[y18] = y13[z];
                    y16[y19] = y14[z];
                    Int32 y33 = y32;
                    Single y17_2 = 0f;
                    Single y34 = 0f;
                    Single y35 = 0f;
                    Single y36 = 0f;
                    for (Int32 y37 = y30; y37 <= y31; y37++)
                    {
                        for (Int32 n2 = y18; n2 <= y19; n2++)
                        {
                            Single y38 = y16[n2] * y15[y37];
                            y17_2 += y25[m_oData[y33 + n2]] * y38;
                            y34 += y24[m_oData[y33 + n2]] * y38;
                            y35 += y23[m_oData[y33 + n2]] * y38;
                            // Alpha is summed only when it will be used, because Simple writes an
                            // opaque pixel.
                            if (pt != ColorType.Simple)
                            {
                                y36 += y26[m_oData[y33 + n2]] * y38;
                            }
                        }
                        y33 += this.m_iStride;
                    }
                    switch (pt)
                    {
                        case ColorType.Simple:
                            {
                                // Masking after scaling drops the fraction that spills below each
                                // in-place channel; for example, two cells of equal weight with
                                // greens 0x80 and 0x81 average 32896 = 0x8080, which masks to
                                // 0x8000.
                                yi4[z] = unchecked((Int32)0xFF000000) | ((Int32)(y35 * v) & 16711680) | ((Int32)(y34 * v) & 65280) | ((Int32)(y17_2 * v) & 255);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                yi4[z] = APDFGraphics.ProcessColor(yi4[z], (((Int32)(y36 * v) & 255) << 24) | ((Int32)(y35 * v) & 16711680) | ((Int32)(y34 * v) & 65280) | ((Int32)(y17_2 * v) & 255), m);
                                break;
                            }
                        case ColorType.Full:
                            {
                                yi4[z] = APDFGraphics.ProcessColor(yi4[z], (m_oSMask != null) ? (m_oSMask[(o + z)]) : (Byte)255, (((Int32)(y36 * v) & 255) << 24) | ((Int32)(y35 * v) & 16711680) | ((Int32)(y34 * v) & 65280) | ((Int32)(y17_2 * v) & 255), m, -1);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Resamples a 24-bit source rotated 180°, using the same mirrored column and row walk as
        /// the 1-bit variant and the same channel packing and ColorType rules as the transposed
        /// 24-bit variant.
        /// </summary>
        protected unsafe void Loop180_24Bit_HBC(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, Int32 pDimValue, Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            Int32 t = pPDFGraphics.FillOpacity;
            Byte[] m_oSMask = ((this.m_eTransparencyFlags == ADrawImage.MaskType.SMask) ? null : pPDFGraphics.SMaskData);
            GraphicsUti.BlendModeEnum m = pPDFGraphics.BlendMode;
            Int32 n = pPDFGraphics.BackgroundRectangle.Width;
            Int32 o;
            ColorType pt = ColorType.Simple;
            if (pDimValue != -1 | m_oSMask != null)
            {
                pt = ColorType.Full;
            }
            else if (t != 255 | m != 0 | this.m_eTransparencyFlags != ADrawImage.MaskType.NoMask)
            {
                pt = ColorType.Mid;
            }
            // Opacity is moved into the alpha byte once; in Simple mode it is always 0xFF000000,
            // because any other opacity selects Mid.
            t = t << 24;
            Single p = ((yScale >= 1f) ? yScale : 1f);
            Single s = ((xScale >= 1f) ? xScale : 1f);
            Single v = 1f / (s * p);
            Int32[] y11 = new Int32[width];
            Int32[] y12 = new Int32[width];
            Single[] y13 = new Single[width];
            Single[] y14 = new Single[width];
            Single[] y15 = new Single[this.m_iHeight + 1];
            Single[] y16 = new Single[this.m_iWidth + 1];
            Single y17 = -(Single)(offsetX) * xScale;
            for (Int32 yi = this.m_iHeight; yi >= 0; yi--)
            {
                y15[yi] = 1f;
            }
            for (Int32 yi2 = this.m_iWidth; yi2 >= 0; yi2--)
            {
                y16[yi2] = 1f;
            }
            Int32 z;
            for (z = width; z-- > 0; )
            {
                Single y18 = y17 + s;
                Int32 y19 = (Int32)(y17);
                Int32 y20 = (Int32)(y18);
                y13[z] = 1f - (y17 - (Single)(y19));
                if (y20 >= this.m_iWidth)
                {
                    y14[z] = 1f;
                    y20 = this.m_iWidth - 1;
                }
                else
                {
                    y14[z] = (y18 - (Single)(y20));
                }
                y11[z] = y19;
                y12[z] = y20;
                y17 = y18;
            }
            Single y21 = (Single)(offsetY);
            Byte[] m_oData = this.m_oData;
            for (Int32 y22 = height - 1; y22 >= 0; y22--)
            {
                o = ((pBmpRect.Y + y22) * n + pBmpRect.X);
                Int32* yi4 = (Int32*)((Byte*)bmpData.Scan0 + y22 * stride);
                Single y23 = y21 + p;
                Int32 x = (Int32)(y21);
                Int32 y = (Int32)(y23);
                // The row boundary weights are written before y is clamped, using the extra slot
                // in y15 when the end equals m_iHeight.
                y15[x] = 1f - (y21 - (Single)(x));
                y15[y] = (y23 - (Single)(y));
                if (y >= this.m_iHeight)
                {
                    y = this.m_iHeight - 1;
                }
                y21 = y23;
                Int32 y24 = x * this.m_iStride;
                for (z = 0; z < width; z++)
                {
                    Int32 y18 = y11[z];
                    Int32 y19 = y12[z];
                    // Adjacent destination columns share a boundary source column, so this
                    // column's own weights are reapplied before summing.
                    y16[y18] = y13[z];
                    y16[y19] = y14[z];
                    Int32 y25 = y24;
                    Single y26 = 0f;
                    Single y27 = 0f;
                    Single y28 = 0f;
                    for (Int32 n2 = x; n2 <= y; n2++)
                    {
                        for (Int32 n3 = y18; n3 <= y19; n3++)
                        {
                            Single y29 = y16[n3] * y15[n2];
                            // Each source pixel is three bytes, so column n3 starts at byte n3 * 3
                            // of the source row at offset y25.
                            Int32 y30 = y25 + n3 * 3;
                            y26 += (Single)(m_oData[y30]) * y29;
                            y27 += (Single)(m_oData[y30 + 1]) * y29;
                            y28 += (Single)(m_oData[y30 + 2]) * y29;
                        }
                        y25 += this.m_iStride;
                    }
                    switch (pt)
                    {
                        case ColorType.Simple:
                            {
                                // The channels are truncated and packed in source byte order, with
                                // the precomputed alpha ORed into the top byte.
                                yi4[z] = t | (((Int32)(y28 * v) * 0x100 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v);
                                break;
                            }
                        case ColorType.Mid:
                            {
                                yi4[z] = APDFGraphics.ProcessColor(yi4[z], t | (((Int32)(y28 * v) * 0x100 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v), m);
                                break;
                            }
                        case ColorType.Full:
                            {
                                // The mask byte for this pixel is read at o + z when a mask array
                                // exists, and is 255 otherwise; pDimValue is passed through
                                // unchanged.
                                yi4[z] = APDFGraphics.ProcessColor(yi4[z], (m_oSMask != null) ? (m_oSMask[(o + z)]) : (Byte)255, t | (((Int32)(y28 * v) * 0x100 | (Int32)(y27 * v)) * 0x100) | (Int32)(y26 * v), m, pDimValue);
                                break;
                            }
                    }
                }
            }
        }
    }
}
