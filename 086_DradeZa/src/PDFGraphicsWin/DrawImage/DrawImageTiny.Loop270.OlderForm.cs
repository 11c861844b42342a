/*
 * Draws the object's source pixels, turned a quarter turn, into a locked 32-bit destination bitmap
 * using nearest-neighbour sampling, and reports whether an image mask might hold set pixels. Each
 * Loop270 method first builds a table giving, for each destination column, the offset of the
 * source row it samples, taken from offsetY and yScale. It then walks destination rows from bottom
 * to top while a counter steps the source column up from zero, so destination columns read source
 * rows and destination rows read source columns. The Flip variants fill that table in reverse,
 * which mirrors the result across the destination width. All of them read the fields m_oData,
 * m_iStride and m_oPaletteEntries, and the colour methods also use m_eTransparencyFlags together
 * with the fill opacity, blend mode and soft mask of the APDFGraphics.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using GdiBitmap = System.Drawing.Bitmap;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI, IRenderableBitmap, IDisposable
    {
        #region Render Helpers

        /// <summary>
        /// Renders a 1 bit per pixel indexed source: a clear bit selects palette entry 0 and a set
        /// bit selects entry 1. bmpData must already be locked, stride is its row length in bytes,
        /// and width and height are in destination pixels. Each destination pixel is one int.
        /// Offsets and scales must keep every computed source bit inside m_oData and every written
        /// pixel inside the locked area, because the loops index without checks.
        /// </summary>
        protected unsafe void Loop270_1Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity;
            // When the image carries its own soft mask (MaskType.SMask), the graphics state's soft
            // mask is dropped by setting pSMaskData to null, so only one mask is applied. That
            // sends pixels down the branches that take no per-pixel mask byte.
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            int all = offsetY;
            // BinImageYTable[i] is the bit offset of the source row that destination column i
            // samples: row (int)((offsetY + i) * yScale), times m_iStride bytes, times 8, since <<
            // binds after *. For example, offsetY 2, yScale 0.5 and m_iStride 10 give rows 1, 1, 2
            // and bit offsets 80, 80, 160 for i = 0, 1, 2.
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride << 3;

            // xx counts destination rows already done, starting at the bottom row, and serves as
            // the unscaled source column.
            int xx = 0;
            // These are the unmodified palette colours for bit values 0 and 1. The blended branch
            // below swaps them for adjusted ones.
            int color0 = m_oPaletteEntries[0];
            int color1 = m_oPaletteEntries[1];

            unsafe
            {
                // The whole source buffer is indexed directly by the computed bit or byte offsets.
                byte[] pSrc = m_oData;

                // Fast path: with full opacity, Normal blend, no dimming, no soft mask and no
                // transparency flags, the palette colour simply replaces the destination pixel and
                // ProcessColor is never called.
                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null &&
                    m_eTransparencyFlags == MaskType.None)
                {
                    // Rows run from height - 1 down to 0 while xx rises, so the bottom destination
                    // row samples source column offsetX and each higher row samples a later source
                    // column. This is what turns the image.
                    for (int y = height - 1; y >= 0; --y)
                    {
                        // Scan0 plus y * stride bytes is the start of row y. Casting it to int*
                        // makes pDest[i] the 32-bit pixel at column i.
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        // This is the source column for the row, truncated toward zero. For
                        // example, xScale 2 and offsetX 0.5 give columns 0, 2, 4 for xx = 0, 1, 2.
                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            // yy is the absolute bit index of the sample: the row's bit offset
                            // plus the column.
                            yy = wx + BinImageYTable[i];
                            // Bits are read most significant first. yy >> 3 picks the byte, and
                            // ~yy & 7 equals 7 - (yy & 7). So yy = 10 tests byte 1 with mask 0x20,
                            // the third bit from the top.
                            pDest[i] = (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1;
                        }
                    }
                }
                else
                {
                    //Modify the palette entries w/ the opacity, dim and tint, used for all masks
                    int[] arrTempPalette = BuildTempPalette(fillOpacity, pDimParams);
                    // Both colours are taken from the adjusted palette once here, so the per-pixel
                    // loop does no opacity or dim work of its own.
                    color0 = arrTempPalette[0];
                    color1 = arrTempPalette[1];

                    for (int y = height - 1, j; y >= 0; --y)
                    {
                        // The soft mask holds one byte per pixel across the full
                        // BackgroundRectangle width, so this row's first mask byte is at
                        // (pBmpRect.Y + y) * width + pBmpRect.X, and pSMaskData[j + i] lies under
                        // column i. Example: pBmpRect at (5, 3), background width 100 and y = 2
                        // give j = 505.
                        j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            yy = wx + BinImageYTable[i];
                            // Without a soft mask, the three-argument ProcessColor blends the
                            // adjusted colour. With one, the mask byte is passed as well, along
                            // with DimParams.None, because the dim has already gone into the temp
                            // palette.
                            if (pSMaskData == null)
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1, blendMode);
                            else
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1, blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mask form of the 1-bit loop. It uses the same table, row order and bit order. Each
        /// sampled palette colour is merged into the destination through APDFGraphics.ProcessMask,
        /// and no opacity, blend mode, dim or soft mask is involved.
        /// </summary>
        protected unsafe void Loop270_Mask_1Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int yy, wx;

            int all = offsetY;
            // Same source-row bit offsets as in Loop270_1Bit_NN, one per destination column.
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride << 3;

            int xx = 0;
            int color0 = m_oPaletteEntries[0];
            int color1 = m_oPaletteEntries[1];

            unsafe
            {
                byte[] pSrc = m_oData;
                // Bottom-to-top row order with a rising column counter, as in the colour loop.
                for (int y = height - 1; y >= 0; --y)
                {
                    int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                    wx = (int)((xx++) * xScale + offsetX);

                    for (int i = 0; i < width; ++i)
                    {
                        yy = wx + BinImageYTable[i];
                        // The palette colour is chosen by the bit tested most significant first,
                        // then handed to ProcessMask together with the current destination pixel.
                        pDest[i] = APDFGraphics.ProcessMask(pDest[i], (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1);
                    }
                }
            }
        }

        /// <summary>
        /// Renders an 8 bit per pixel indexed source, where each source byte is a palette index.
        /// The structure matches the 1-bit loop, but offsets count bytes rather than bits. Every
        /// index value that occurs in the sampled area must have an entry in m_oPaletteEntries, and
        /// in the blended branch also in the temp palette.
        /// </summary>
        protected unsafe void Loop270_8Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity;
            // Same rule as the 1-bit loop: the image's own soft mask takes the place of the
            // graphics state's.
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int wx;

            int all = offsetY;
            // The offsets here are byte offsets, with no << 3. For example, row 4 with m_iStride
            // 300 gives 1200.
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                int[] arrTempPalette;

                // With nothing to blend, the palette colour is copied straight into the
                // destination.
                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null &&
                    m_eTransparencyFlags == MaskType.None)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            // The source byte at row offset plus column is the palette index. For
                            // example, a byte of 7 writes m_oPaletteEntries[7].
                            pDest[i] = m_oPaletteEntries[pSrc[wx + BinImageYTable[i]]];
                        }
                    }
                }
                else
                {
                    //Modify the palette entries w/ the opacity, dim and tint, used for all masks
                    arrTempPalette = BuildTempPalette(fillOpacity, pDimParams);

                    // j is recomputed for each row from the destination row's position within the
                    // background.
                    for (int y = height - 1, j; y >= 0; --y)
                    {
                        j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        // The soft-mask test is made once per row, choosing between two inner
                        // loops, rather than once per pixel.
                        if (pSMaskData == null)
                        {
                            for (int i = 0; i < width; ++i)
                            {
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], arrTempPalette[pSrc[wx + BinImageYTable[i]]], blendMode);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < width; ++i)
                            {
                                // The mask byte goes to ProcessColor with DimParams.None, since
                                // the temp palette already carries the dim.
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, arrTempPalette[pSrc[wx + BinImageYTable[i]]], blendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mask form of the 8-bit loop. Each sampled palette colour is merged into the destination
        /// through ProcessMask, with no opacity, blend, dim or soft mask.
        /// </summary>
        protected unsafe void Loop270_Mask_8Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int wx;

            int all = offsetY;
            // These are byte offsets of the sampled source rows, filled in the same order as the
            // colour loop.
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                for (int y = height - 1; y >= 0; --y)
                {
                    int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                    wx = (int)((xx++) * xScale + offsetX);

                    for (int i = 0; i < width; ++i)
                    {
                        // The palette colour for the source byte is passed to ProcessMask together
                        // with the existing destination pixel.
                        pDest[i] = APDFGraphics.ProcessMask(pDest[i], m_oPaletteEntries[pSrc[wx + BinImageYTable[i]]]);
                    }
                }
            }
        }

        /// <summary>
        /// Renders a 24-bit source of three bytes per pixel with no palette, packing the bytes into
        /// a 32-bit colour for each destination pixel. Unlike the indexed loops, its fast-path test
        /// does not look at m_eTransparencyFlags.
        /// </summary>
        protected unsafe void Loop270_24Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            // fillOpacity is held as an int so it can later be shifted into the alpha byte.
            int fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            int all = offsetY;
            // These are byte offsets of the sampled source rows. The column byte offset is added
            // per row below.
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        // yy here is the byte offset of the source column, which is the column
                        // times 3.
                        yy = (int)((xx++) * xScale + offsetX) * 3;

                        for (int i = 0; i < width; ++i)
                        {
                            wx = yy + BinImageYTable[i];
                            // Packs the three bytes under a full alpha byte: offset 2 goes to bits
                            // 16–23, offset 1 to bits 8–15 and offset 0 to bits 0–7. Bytes 0x10,
                            // 0x20, 0x30 give 0xFF302010.
                            pDest[i] = unchecked((int)0xFF000000) | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]);
                        }
                    }
                }
                else
                {
                    // Moves the opacity into the alpha byte so that OR-ing it with the packed
                    // colour gives an ARGB value with the fill opacity as alpha. For example, 128
                    // becomes 0x80000000, which is negative as an int.
                    fillOpacity <<= 24;
                    // With no dim and no soft mask, the three-argument ProcessColor is enough.
                    // Otherwise the five-argument overload receives a mask byte (255 when there is
                    // no soft mask) and pDimParams.
                    if (pDimParams.IsNone && pSMaskData == null)
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 3;

                            for (int i = 0; i < width; ++i)
                            {
                                wx = yy + BinImageYTable[i];
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], fillOpacity | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]), blendMode);
                            }
                        }
                    }
                    else
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            // Mask row start, derived as in the 1-bit loop from pBmpRect and the
                            // background width.
                            int j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                            int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 3;

                            for (int i = 0; i < width; ++i)
                            {
                                wx = yy + BinImageYTable[i];
                                // When there is no soft mask, 255 stands in as the mask byte, so
                                // only pDimParams, the opacity and the blend mode act.
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, fillOpacity | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]), blendMode, pDimParams);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders a 32-bit source of four bytes per pixel, with the byte at offset 3 as alpha. The
        /// source alpha is combined with the fill opacity, and the result is blended through
        /// ProcessColor whenever the pixel is not plainly opaque.
        /// </summary>
        protected unsafe void Loop270_32Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData pBmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            int all = offsetY;
            int[] BinImageYTable = new int[width];
            // These are byte offsets of the sampled source rows. The column is multiplied by 4 per
            // row below.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all++) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)pBmpData.Scan0 + y * stride);

                        // Source column times 4 gives the byte offset of the pixel inside its row.
                        yy = (int)((xx++) * xScale + offsetX) * 4;

                        for (int i = 0; i < width; ++i)
                        {
                            wx = yy + BinImageYTable[i];
                            // A fully opaque source pixel is written directly. Any other pixel is
                            // packed with its own alpha and blended by ProcessColor, so
                            // translucent pixels still mix with the background on the fast path.
                            if (pSrc[wx + 3] == 0xFF)
                                pDest[i] = unchecked((int)0xFF000000) | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]);
                            else
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode);
                        }
                    }
                }
                else
                {
                    // The shift here is 16 rather than 24, so that multiplying by a source alpha
                    // byte lands the product in bits 24 and up. Full opacity becomes 0x00FF0000,
                    // and that constant is what the checks below test.
                    fillOpacity <<= 16;
                    if (pDimParams.IsNone && pSMaskData == null)
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            int* pDest = (int*)((Byte*)pBmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 4;

                            for (int i = 0; i < width; ++i)
                            {
                                // There are three cases per pixel. At full fill opacity, reached
                                // here only with a non-Normal blend mode, the source ARGB is
                                // blended unchanged. With an opaque source pixel, fillOpacity << 8
                                // puts the fill opacity itself in the alpha byte. Otherwise,
                                // source alpha times the shifted opacity, masked to bits 24–31,
                                // gives about alpha × opacity / 256; for example, 128 and 128
                                // yield alpha 0x40.
                                wx = yy + BinImageYTable[i];
                                //Check for max opacity so we can avoid unnecessary color ops
                                if (fillOpacity == 0x00FF0000)
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode);
                                else if (pSrc[wx + 3] == 0xFF) //Check if the pixel is in fact 100% opaque
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], fillOpacity << 8 | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode);
                                else
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSrc[wx + 3] * fillOpacity & unchecked((int)0xFF000000) | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode);
                            }
                        }
                    }
                    else
                    {
                        // At full fill opacity with no soft mask, only dimming is left to apply.
                        // The source ARGB is passed unchanged with mask byte 255 and pDimParams.
                        if (fillOpacity == 0x00FF0000 && pSMaskData == null)
                        {
                            for (int y = height - 1; y >= 0; --y)
                            {
                                int* pDest = (int*)((Byte*)pBmpData.Scan0 + y * stride);

                                yy = (int)((xx++) * xScale + offsetX) * 4;

                                for (int i = 0; i < width; ++i)
                                {
                                    wx = yy + BinImageYTable[i];
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], (Byte)255, (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode, pDimParams);
                                }
                            }
                        }
                        else
                        {
                            // In the general case every pixel takes the product alpha, even an
                            // opaque one. Source alpha 255 with opacity 128 gives 255 × 0x800000 =
                            // 0x7F800000, so alpha 0x7F. Larger products pass the int range and
                            // keep only their bits 24–31.
                            for (int y = height - 1; y >= 0; --y)
                            {
                                // Mask row start for the general case, computed as in the other
                                // loops.
                                int j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                                int* pDest = (int*)((Byte*)pBmpData.Scan0 + y * stride);

                                yy = (int)((xx++) * xScale + offsetX) * 4;

                                for (int i = 0; i < width; ++i)
                                {
                                    wx = yy + BinImageYTable[i];
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, pSrc[wx + 3] * fillOpacity & unchecked((int)0xFF000000) | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode, pDimParams);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Same as Loop270_1Bit_NN, except the row table is filled from width - 1 - offsetY
        /// downward. Destination column 0 therefore samples the last source row of the span, and
        /// the image is mirrored across the destination width.
        /// </summary>
        protected unsafe void Loop270Flip_1Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            // For example, width 4, offsetY 0 and yScale 1 map destination columns 0–3 to source
            // rows 3, 2, 1, 0.
            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride << 3;

            int xx = 0;
            // These are the unmodified palette colours for bit values 0 and 1. The blended branch
            // replaces them with temp-palette entries.
            int color0 = m_oPaletteEntries[0];
            int color1 = m_oPaletteEntries[1];

            unsafe
            {
                byte[] pSrc = m_oData;

                // The fast-path conditions are the same as in the unflipped 1-bit loop.
                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null &&
                    m_eTransparencyFlags == MaskType.None)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        // The column mapping is not mirrored. Only rows are reversed through the
                        // table.
                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            yy = wx + BinImageYTable[i];
                            // Same most-significant-first bit test as the unflipped loop.
                            pDest[i] = (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1;
                        }
                    }
                }
                else
                {
                    //Modify the palette entries w/ the opacity, dim and tint, used for all masks
                    int[] arrTempPalette = BuildTempPalette(fillOpacity, pDimParams);
                    // Adjusted colours are fetched once, before the row loop.
                    color0 = arrTempPalette[0];
                    color1 = arrTempPalette[1];

                    for (int y = height - 1, j; y >= 0; --y)
                    {
                        // Soft-mask row start, computed the same way as in the unflipped loop.
                        j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            yy = wx + BinImageYTable[i];
                            // Soft-mask handling matches Loop270_1Bit_NN: the mask byte plus
                            // DimParams.None when a mask is present.
                            if (pSMaskData == null)
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1, blendMode);
                            else
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1, blendMode, DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored form of Loop270_Mask_1Bit_NN: the row table counts down from width - 1 -
        /// offsetY, and each sample still goes through ProcessMask.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_1Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int yy, wx;

            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            // Bit offsets of the source rows in descending order, one per destination column.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride << 3;

            int xx = 0;
            int color0 = m_oPaletteEntries[0];
            int color1 = m_oPaletteEntries[1];

            unsafe
            {
                byte[] pSrc = m_oData;
                for (int y = height - 1; y >= 0; --y)
                {
                    int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                    wx = (int)((xx++) * xScale + offsetX);

                    for (int i = 0; i < width; ++i)
                    {
                        yy = wx + BinImageYTable[i];
                        // Bit chosen most significant first, then merged by ProcessMask.
                        pDest[i] = APDFGraphics.ProcessMask(pDest[i], (pSrc[yy >> 3] & (1 << (~yy & 7))) == 0 ? color0 : color1);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored form of Loop270_8Bit_NN. Palette lookup, fast path and soft-mask handling are
        /// unchanged, and only the row table is reversed.
        /// </summary>
        protected unsafe void Loop270Flip_8Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            Byte fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int wx;

            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            // Byte offsets of the source rows in descending order. For example, with offsetY 1,
            // width 3 and yScale 1, the rows are 1 and 0, then -1.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                int[] arrTempPalette;

                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null &&
                    m_eTransparencyFlags == MaskType.None)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        for (int i = 0; i < width; ++i)
                        {
                            // Direct palette copy, with the source row taken from the reversed
                            // table.
                            pDest[i] = m_oPaletteEntries[pSrc[wx + BinImageYTable[i]]];
                        }
                    }
                }
                else
                {
                    //Modify the palette entries w/ the opacity, dim and tint, used for all masks
                    arrTempPalette = BuildTempPalette(fillOpacity, pDimParams);

                    for (int y = height - 1, j; y >= 0; --y)
                    {
                        // Soft-mask row start for the destination row, independent of the
                        // mirroring.
                        j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        wx = (int)((xx++) * xScale + offsetX);

                        // One soft-mask test per row selects the inner loop.
                        if (pSMaskData == null)
                        {
                            for (int i = 0; i < width; ++i)
                            {
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], arrTempPalette[pSrc[wx + BinImageYTable[i]]], blendMode);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < width; ++i)
                            {
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, arrTempPalette[pSrc[wx + BinImageYTable[i]]], blendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored form of Loop270_Mask_8Bit_NN: source rows descend through the table, and each
        /// palette colour is merged by ProcessMask.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_8Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int wx;

            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            // Descending byte offsets of the source rows for each destination column.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                for (int y = height - 1; y >= 0; --y)
                {
                    int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                    wx = (int)((xx++) * xScale + offsetX);

                    for (int i = 0; i < width; ++i)
                    {
                        // Palette colour from the source byte, passed to ProcessMask with the
                        // current destination pixel.
                        pDest[i] = APDFGraphics.ProcessMask(pDest[i], m_oPaletteEntries[pSrc[wx + BinImageYTable[i]]]);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored form of Loop270_24Bit_NN. Byte packing, opacity shift and the three-way path
        /// choice are the same, and only the row table is reversed.
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            // Descending byte offsets of the source rows, one per destination column.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        // Byte offset of the source column: column times 3.
                        yy = (int)((xx++) * xScale + offsetX) * 3;

                        for (int i = 0; i < width; ++i)
                        {
                            wx = yy + BinImageYTable[i];
                            // Packs bytes 2, 1, 0 into the colour under alpha 0xFF, as in the
                            // unflipped loop.
                            pDest[i] = unchecked((int)0xFF000000) | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]);
                        }
                    }
                }
                else
                {
                    // Opacity moved into the alpha byte, for example 255 becomes 0xFF000000.
                    fillOpacity <<= 24;
                    // No dim and no soft mask calls for the three-argument ProcessColor. Anything
                    // else uses the five-argument overload.
                    if (pDimParams.IsNone && pSMaskData == null)
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 3;

                            for (int i = 0; i < width; ++i)
                            {
                                wx = yy + BinImageYTable[i];
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], fillOpacity | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]), blendMode);
                            }
                        }
                    }
                    else
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            // Soft-mask row start within the background, unaffected by the flip.
                            int j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                            int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 3;

                            for (int i = 0; i < width; ++i)
                            {
                                wx = yy + BinImageYTable[i];
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, fillOpacity | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]), blendMode, pDimParams);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrored form of Loop270_32Bit_NN, with the same alpha and opacity rules. Only the
        /// source rows are taken in descending order through the table.
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_NN(
            APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect,
            BitmapData bmpData,
            int stride,
            DimParams pDimParams,
            float xScale, float yScale,
            float offsetX, int offsetY,
            int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            Byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int yy, wx;

            int all = width - 1 - offsetY;
            int[] BinImageYTable = new int[width];
            // Descending byte offsets of the source rows. The column byte offset is column times
            // 4.
            for (int i = 0; i < width; i++)
                BinImageYTable[i] = (int)((all--) * yScale) * m_iStride;

            int xx = 0;

            unsafe
            {
                byte[] pSrc = m_oData;

                if (fillOpacity == 255 &&
                    blendMode == GraphicsUtil.BlendModeEnum.Normal &&
                    pDimParams.IsNone &&
                    pSMaskData == null)
                {
                    for (int y = height - 1; y >= 0; --y)
                    {
                        int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                        yy = (int)((xx++) * xScale + offsetX) * 4;

                        for (int i = 0; i < width; ++i)
                        {
                            wx = yy + BinImageYTable[i];
                            // An opaque source pixel is written directly, and any other pixel is
                            // blended with its own alpha.
                            if (pSrc[wx + 3] == 0xFF)
                                pDest[i] = unchecked((int)0xFF000000) | ((pSrc[wx + 2] * 256 | pSrc[wx + 1]) * 256 | pSrc[wx]);
                            else
                                pDest[i] = APDFGraphics.ProcessColor(pDest[i], (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode);
                        }
                    }
                }
                else
                {
                    // Opacity shifted by 16, so that multiplying by the source alpha fills bits 24
                    // and up. Full opacity is 0x00FF0000.
                    fillOpacity <<= 16;
                    if (pDimParams.IsNone && pSMaskData == null)
                    {
                        for (int y = height - 1; y >= 0; --y)
                        {
                            int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                            yy = (int)((xx++) * xScale + offsetX) * 4;

                            for (int i = 0; i < width; ++i)
                            {
                                // Same three cases as the unflipped loop: unchanged ARGB at full
                                // opacity, the fill opacity as alpha for opaque pixels, and
                                // otherwise roughly source alpha × opacity / 256 in the alpha
                                // byte.
                                wx = yy + BinImageYTable[i];
                                //Check for max opacity so we can avoid unnecessary color ops
                                if (fillOpacity == 0x00FF0000)
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode);
                                else if (pSrc[wx + 3] == 0xFF) //Check if the pixel is in fact 100% opaque
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], fillOpacity << 8 | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode);
                                else
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSrc[wx + 3] * fillOpacity & unchecked((int)0xFF000000) | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode);
                            }
                        }
                    }
                    else
                    {
                        // Full opacity with no soft mask passes the source ARGB unchanged,
                        // together with mask byte 255 and pDimParams.
                        if (fillOpacity == 0x00FF0000 && pSMaskData == null)
                        {
                            for (int y = height - 1; y >= 0; --y)
                            {
                                int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                                yy = (int)((xx++) * xScale + offsetX) * 4;

                                for (int i = 0; i < width; ++i)
                                {
                                    wx = yy + BinImageYTable[i];
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], (Byte)255, (((pSrc[wx + 3] << 8 | pSrc[wx + 2]) << 8 | pSrc[wx + 1]) << 8 | pSrc[wx]), blendMode, pDimParams);
                                }
                            }
                        }
                        else
                        {
                            for (int y = height - 1; y >= 0; --y)
                            {
                                // General case: the per-row soft-mask start, then the product
                                // alpha for every pixel, including opaque ones.
                                int j = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                                int* pDest = (int*)((Byte*)bmpData.Scan0 + y * stride);

                                yy = (int)((xx++) * xScale + offsetX) * 4;

                                for (int i = 0; i < width; ++i)
                                {
                                    wx = yy + BinImageYTable[i];
                                    pDest[i] = APDFGraphics.ProcessColor(pDest[i], pSMaskData != null ? pSMaskData[j + i] : (Byte)255, pSrc[wx + 3] * fillOpacity & unchecked((int)0xFF000000) | (pSrc[wx + 2] << 8 | pSrc[wx + 1]) << 8 | pSrc[wx], blendMode, pDimParams);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IRenderableBitmap

        /// <summary>
        /// Answers true unless the mask can be cheaply shown to have no set bit. Masks of more than
        /// 1024 pixels answer true without a scan. 1bpp indexed data answers true on the first
        /// nonzero byte and false if every byte is zero or there are none. Every other pixel format
        /// answers true.
        /// </summary>
        public bool CheckImageMaskForTransparency()
        {
            // The limit is strict: 32×32 = 1024 is still scanned, while 33×32 = 1056 returns true
            // at once.
            if (m_iWidth * m_iHeight > 1024) // 32x32 image
                return true;

            #region Faster way w/ m_oData
            if (m_ePDFPixelFormat == PDFPixelFormat.Format1bppIndexed)
            {
                // Whole bytes are tested, so one set bit anywhere in m_oData is enough to return
                // true.
                foreach (Byte byter in m_oData)
                {
                    if (byter != 0)
                        return true;
                }
                return false;
            }
            #endregion

            // Formats other than 1bpp indexed are not examined and are reported as possibly
            // transparent.
            return true;
        }

        #endregion
    }
}
