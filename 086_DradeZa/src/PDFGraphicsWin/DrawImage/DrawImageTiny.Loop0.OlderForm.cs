/*
 * Nearest-neighbour scaling loops that copy or composite a 1-, 8-, 24- or 32-bit source image held
 * in m_oData (row stride m_iStride) into a destination BitmapData, writing one int per destination
 * pixel. Each method first maps every destination column to a source offset by truncating (offsetX
 * + column) * xScale, then gives each destination row the source row (int)(offsetY + row *
 * yScale). The Flip variants count the source row up from offsetY while the destination row counts
 * down, which mirrors the image vertically. The colour methods write source colours straight over
 * the destination when the graphics state has fill opacity 255, the zero blend mode, no dimming
 * and no soft mask (and, for 1- and 8-bit data, no transparency flag); otherwise they composite
 * through APDFGraphics.ProcessColor. The Mask methods composite every pixel with
 * APDFGraphics.ProcessMask and ignore opacity and blending.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.PDF;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;


namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary />
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary />
        protected unsafe void Loop0_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte FillOpacity = pPDFGraphics.FillOpacity;
            // The graphics state's soft mask is dropped when the image carries its own SMask, so a
            // null here selects the mask-free calls below; when set, it holds one byte per pixel
            // of the background rectangle (see idx2).
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            // Column map built once per call: entry i is the source column for destination column
            // i. Example: offsetX 10 and xScale 0.5 give 5, 5, 6, 6, … because 10*0.5=5,
            // 11*0.5=5.5 truncates to 5, and 12*0.5=6. For 1-bit data the entry is a bit position
            // within the source row.
            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            // Source row length in bytes, as opposed to stride, which is the destination row
            // length in bytes.
            int stride2 = m_iStride;
            int wc, bc;
            // A clear bit picks palette entry 0 and a set bit picks entry 1.
            wc = m_oPaletteEntries[0];
            bc = m_oPaletteEntries[1];
            int l, idx;
            int* p;
            byte[] ptr = m_oData;
            // Fast path: nothing needs blending with the existing pixel, so the palette colour
            // overwrites it. BlendMode == 0 compares against the enum's zero member.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null && m_eTransparencyFlags == MaskType.None)
            {
                // Rows run from the last to the first; destination row y reads source row offsetY
                // + y * yScale, so the image keeps its orientation.
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // Multiplication binds tighter than the shift, so this is the byte offset of
                    // the source row times 8, the bit offset of its first pixel. Example: source
                    // row 3 with stride2 4 starts at byte 12, bit 96.
                    l = (int)(offsetY + y * yScale) * stride2 << 3;

                    for (int x = 0; x < width; x++)
                    {
                        idx = l + iOffsetX[x];
                        // Bits are read most significant first: idx >> 3 picks the byte and ~idx &
                        // 7 equals 7 - (idx & 7). Example: idx 10 reads byte 1 with mask 1 << 5 =
                        // 0x20, the third bit from the top.
                        p[x] = (ptr[(idx) >> 3] & (1 << (~(idx) & 7))) == 0 ? wc : bc;
                    }
                }
                // Returning here keeps the compositing loop below from running over pixels already
                // written.
                return;
            }

            // The two palette colours are rebuilt with the fill opacity and dim parameters
            // applied, and replace the raw entries used by the fast path.
            int[] palette = BuildTempPalette(FillOpacity, pDimParams);
            wc = palette[0];
            bc = palette[1];

            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Start of this destination row in SMaskData, which has BackgroundRectangle.Width
                // bytes per row and is offset by the bitmap rectangle's position; pixel x reads
                // idx2 + x. Example: pBmpRect at (5, 2), width 100, y 0 gives 205.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                l = (int)(offsetY + y * yScale) * stride2 << 3;
                for (int x = 0; x < width; x++)
                {
                    idx = l + iOffsetX[x];
                    // Without a soft mask the three-argument ProcessColor blends the palette
                    // colour into the existing pixel; with one, the mask byte is passed too, and
                    // DimParams.None is used because the dim parameters already went into
                    // BuildTempPalette.
                    if (SMaskData == null)
                        p[x] = APDFGraphics.ProcessColor(p[x], (ptr[(idx) >> 3] & (1 << (~(idx) & 7))) == 0 ? wc : bc, BlendMode);
                    else
                        p[x] = APDFGraphics.ProcessColor(p[x], SMaskData != null ? SMaskData[idx2 + x] : (byte)255, (ptr[(idx) >> 3] & (1 << (~(idx) & 7))) == 0 ? wc : bc, BlendMode, DimParams.None);
                }
            }
        }


        /// <summary />
        protected unsafe void Loop0_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Same column map as Loop0_1Bit_NN, in bit positions.
            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            int stride2 = m_iStride;
            int wc, bc;
            // The raw palette entries are used; no opacity or dimming is applied in the mask
            // loops.
            wc = m_oPaletteEntries[0];
            bc = m_oPaletteEntries[1];
            int l, idx;
            int* p;
            byte[] ptr = m_oData;
            // Every pixel goes through ProcessMask together with the existing destination pixel;
            // there is no fast path.
            for (int y = height - 1; y >= 0; y--)
            {
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                // Bit offset of the source row's first pixel, as in Loop0_1Bit_NN.
                l = (int)(offsetY + y * yScale) * stride2 << 3;

                for (int x = 0; x < width; x++)
                {
                    idx = l + iOffsetX[x];
                    // Same most-significant-first bit test; the chosen entry is handed to
                    // ProcessMask.
                    p[x] = APDFGraphics.ProcessMask(p[x], (ptr[(idx) >> 3] & (1 << (~(idx) & 7))) == 0 ? wc : bc);
                }
            }
        }

        /// <summary />
        protected unsafe void Loop0_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Reads opacity, soft mask and blend mode from the graphics state exactly as the 1-bit
            // loop does.
            byte FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            // One byte per source pixel, so the map entries are byte offsets within the row.
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            int stride2 = m_iStride;
            int l;
            int* p;
            byte[] ptr = m_oData;
            // Fast path under the same conditions as the 1-bit loop.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // Byte offset of the source row; no shift is needed at one byte per pixel.
                    l = (int)(offsetY + y * yScale) * stride2;

                    for (int x = 0; x < width; x++)
                        p[x] = m_oPaletteEntries[ptr[l + iOffsetX[x]]];
                }
                return;
            }

            // Palette with opacity and dimming applied, indexed by the same source byte values.
            int[] palette = BuildTempPalette(FillOpacity, pDimParams);

            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask row start, computed as in Loop0_1Bit_NN.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                l = (int)(offsetY + y * yScale) * stride2;
                // The soft-mask test is made once per row and picks one of two inner loops,
                // instead of testing each pixel.
                if (SMaskData == null)
                {
                    for (int x = 0; x < width; x++)
                        p[x] = APDFGraphics.ProcessColor(p[x], palette[ptr[l + iOffsetX[x]]], BlendMode);
                }
                else
                {
                    // DimParams.None again, because dimming is carried by the palette from
                    // BuildTempPalette.
                    for (int x = 0; x < width; x++)
                        p[x] = APDFGraphics.ProcessColor(p[x], SMaskData != null ? SMaskData[idx2 + x] : (byte)255, palette[ptr[l + iOffsetX[x]]], BlendMode, DimParams.None);
                }
            }
        }


        /// <summary />
        protected unsafe void Loop0_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Column map in byte offsets, one byte per source pixel.
            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            int stride2 = m_iStride;
            int l;
            int* p;
            byte[] ptr = m_oData;
            // Every pixel is composited through ProcessMask using the raw palette entry for its
            // source byte.
            for (int y = height - 1; y >= 0; y--)
            {
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                l = (int)(offsetY + y * yScale) * stride2;

                for (int x = 0; x < width; x++)
                    p[x] = APDFGraphics.ProcessMask(p[x], m_oPaletteEntries[ptr[l + iOffsetX[x]]]);
            }
        }



        /// <summary />
        protected unsafe void Loop0_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Held as an int rather than a byte so the shift into the alpha byte below keeps all
            // its bits.
            int FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            // Three bytes per source pixel, so each column is scaled by 3. Example: offsetX 0 and
            // xScale 2 give byte offsets 0, 6, 12, …
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale) * 3;

            int stride2 = m_iStride;
            int idx;
            int* p;
            byte[] ptr = m_oData;
            // Unlike the 1- and 8-bit loops, this fast path does not test m_eTransparencyFlags.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null)
            {
                // The constant 0xFF000000 is out of int range, so the (int) cast inside needs an
                // unchecked context to compile.
                unchecked
                {
                    for (int y = height - 1; y >= 0; y--)
                    {
                        p = (int*)((byte*)bmpData.Scan0 + y * stride);
                        idx = (int)(offsetY + y * yScale) * stride2;
                        // Packs the three bytes with the first byte lowest and the third in bits
                        // 16–23, under an opaque alpha. Example: bytes 0x10, 0x20, 0x30 give
                        // 0xFF302010.
                        for (int x = 0; x < width; x++)
                            p[x] = (int)0xFF000000 | ((ptr[idx + iOffsetX[x] + 2] * 0x100 | ptr[idx + iOffsetX[x] + 1]) * 0x100 | ptr[idx + iOffsetX[x]]);
                    }
                    return;
                }
            }

            // Reached when only the opacity or the blend mode stops the fast path: no dimming and
            // no soft mask, so the simpler ProcessColor overload is enough.
            if (pDimParams.IsNone && SMaskData == null)
            {
                // Moves the opacity into the alpha byte: 128 becomes 0x80000000, and 255 becomes
                // 0xFF000000, negative as an int but with the same bits.
                FillOpacity <<= 24;
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + y * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                        p[x] = APDFGraphics.ProcessColor(p[x], FillOpacity | ((ptr[idx + iOffsetX[x] + 2] << 8 | ptr[idx + iOffsetX[x] + 1]) << 8 | ptr[idx + iOffsetX[x]]), BlendMode);
                }
                return;
            }

            // General case: dimming, a soft mask, or both.
            FillOpacity <<= 24;
            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask row start, as in the other loops.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                idx = (int)(offsetY + y * yScale) * stride2;
                for (int x = 0; x < width; x++)
                {
                    // The soft-mask byte (255 when there is none) and the dim parameters go to the
                    // five-argument ProcessColor together with the packed colour.
                    p[x] = APDFGraphics.ProcessColor(
                        p[x],
                        SMaskData != null ? SMaskData[idx2 + x] : (byte)255,
                        FillOpacity | ((ptr[idx + iOffsetX[x] + 2] << 8 | ptr[idx + iOffsetX[x] + 1]) << 8 | ptr[idx + iOffsetX[x]]), BlendMode, pDimParams);
                }
            }
        }


        /// <summary />
        protected unsafe void Loop0_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Int for the same reason as in the 24-bit loop: it is shifted and multiplied below.
            int FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            // Four bytes per source pixel; the byte at offset 3 is the source alpha.
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale) * 4;

            int stride2 = m_iStride;
            int idx;
            int* p;
            byte[] ptr = m_oData;
            // Fast path for state, but the source alpha still decides per pixel whether blending
            // is needed.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + y * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        int iIdx = idx + iOffsetX[x];
                        // Fully opaque source pixels are written directly; any other alpha is
                        // blended into the existing pixel with the alpha placed in the top byte.
                        if (ptr[iIdx + 3] == 255)
                            p[x] = unchecked((int)0xFF000000) | ((((ptr[iIdx + 2]) * (int)0x100) | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]);
                        else
                            p[x] = APDFGraphics.ProcessColor(p[x], ((((ptr[iIdx + 3]) * 0x100 | ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode);
                    }
                }
                return;
            }

            // No dimming and no soft mask, but the fill opacity is below 255 or the blend mode is
            // non-zero.
            if (pDimParams.IsNone && SMaskData == null)
            {
                // Shifting by 16 rather than 24 lets the 8-bit source alpha be multiplied in so
                // the product lands in the top byte.
                FillOpacity <<= 16;
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + y * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        // Three cases: at full fill opacity the source int passes unchanged; an
                        // opaque source gets the opacity as its alpha via a further shift of 8;
                        // otherwise the alpha becomes the top byte of alpha * opacity << 16,
                        // roughly alpha * opacity / 256. Example: alpha 128 and opacity 128 give
                        // 16384 << 16 = 0x40000000, alpha 64.
                        int iIdx = idx + iOffsetX[x];
                        if (FillOpacity == 0x00FF0000) //Pre-multiply presets to save work in a common case
                            p[x] = APDFGraphics.ProcessColor(p[x], ((((ptr[iIdx + 3]) * 0x100 | ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode);
                        else if (ptr[iIdx + 3] == 255)
                            p[x] = APDFGraphics.ProcessColor(p[x], (FillOpacity << 8) | (((ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode);
                        else
                            p[x] = APDFGraphics.ProcessColor(p[x], (((ptr[iIdx + 3]) * FillOpacity) & unchecked((int)0xFF000000)) | (((ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode);
                    }
                }
                return;
            }

            // With full opacity and no soft mask, reaching this point means dim parameters are
            // set; the source alpha is used as it stands and the mask byte is 255.
            if (FillOpacity == 255 && SMaskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + y * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        int iIdx = idx + iOffsetX[x];
                        p[x] = APDFGraphics.ProcessColor(p[x], (byte)255, ((((ptr[iIdx + 3]) * 0x100 | ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode, pDimParams);
                    }
                }
                return;
            }

            // General case: the opacity is shifted as in the second branch so it can scale each
            // source alpha.
            FillOpacity <<= 16;
            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask row start for the destination row.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                idx = (int)(offsetY + y * yScale) * stride2;
                for (int x = 0; x < width; x++)
                {
                    int iIdx = idx + iOffsetX[x];
                    // Source alpha scaled by opacity as in the second branch; the soft-mask byte
                    // and dim parameters go to ProcessColor.
                    p[x] = APDFGraphics.ProcessColor(p[x], SMaskData != null ? SMaskData[idx2 + x] : (byte)255, (((ptr[iIdx + 3]) * FillOpacity) & unchecked((int)0xFF000000)) | (((ptr[iIdx + 2]) * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]), BlendMode, pDimParams);
                }
            }
        }

        ///Flip

        /// <summary />
        protected unsafe void Loop0Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Same setup as Loop0_1Bit_NN; only the choice of source row differs.
            byte FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            // Yidx counts up from 0 while y counts down, so the last destination row reads source
            // row offsetY. Example with height 3: y 2 reads offsetY, y 1 reads offsetY + yScale, y
            // 0 reads offsetY + 2 * yScale.
            int Yidx = 0;
            int stride2 = m_iStride;
            int idx, wc, bc;
            int* p;
            wc = m_oPaletteEntries[0];
            bc = m_oPaletteEntries[1];

            byte[] ptr = m_oData;
            // Fast path under the same conditions as the non-flipped 1-bit loop.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    // Bit offset of the source row; Yidx advances once per destination row.
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2 << 3;

                    for (int x = 0; x < width; x++)
                    {
                        int iIdx2 = idx + iOffsetX[x];
                        // Same most-significant-first bit test as the non-flipped loop.
                        p[x] = (ptr[(iIdx2) >> 3] & (1 << (~(iIdx2) & 7))) == 0 ? wc : bc;
                    }
                }
                return;
            }
            // Palette entries 0 and 1 with opacity and dimming applied replace the raw colours.
            int[] palette = BuildTempPalette(FillOpacity, pDimParams);
            wc = palette[0];
            bc = palette[1];

            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // The soft-mask index follows the destination row y, not Yidx, so the mask stays
                // aligned with the destination rather than being mirrored.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                idx = (int)(offsetY + Yidx++ * yScale) * stride2 << 3;
                for (int x = 0; x < width; x++)
                {
                    int iIdx = idx + iOffsetX[x];
                    // DimParams.None on the soft-mask call, as in the non-flipped loop, because
                    // the palette already carries the dimming.
                    if (SMaskData == null)
                    {
                        p[x] = APDFGraphics.ProcessColor(p[x], (ptr[(iIdx) >> 3] & (1 << (~(iIdx) & 7))) == 0 ? wc : bc, BlendMode);
                    }
                    else
                    {
                        p[x] = APDFGraphics.ProcessColor(p[x], SMaskData != null ? SMaskData[idx2 + x] : (byte)255, (ptr[(iIdx) >> 3] & (1 << (~(iIdx) & 7))) == 0 ? wc : bc, BlendMode, DimParams.None);
                    }
                }
            }
        }

        /// <summary />
        protected unsafe void Loop0Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);

            // Source row counter for the vertical mirror, as in Loop0Flip_1Bit_NN.
            int Yidx = 0;
            int stride2 = m_iStride;
            int idx, wc, bc;
            int* p;
            wc = m_oPaletteEntries[0];
            bc = m_oPaletteEntries[1];
            byte[] ptr = m_oData;

            // Every pixel is composited through ProcessMask with the raw palette colour; there is
            // no fast path.
            for (int y = height - 1; y >= 0; y--)
            {
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                idx = (int)(offsetY + Yidx++ * yScale) * stride2 << 3;

                for (int x = 0; x < width; x++)
                {
                    int iIdx = idx + iOffsetX[x];
                    // Bit lookup as elsewhere, on the mirrored source row.
                    p[x] = APDFGraphics.ProcessMask(p[x], (ptr[(iIdx) >> 3] & (1 << (~(iIdx) & 7))) == 0 ? wc : bc);
                }
            }
        }

        /// <summary />
        protected unsafe void Loop0Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Same state reads as Loop0_8Bit_NN.
            byte FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);
            // Counts source rows upward while y counts down, mirroring the image.
            int Yidx = 0;
            int stride2 = m_iStride;
            int idx;
            int* p;
            byte[] ptr = m_oData;
            // Fast path: direct palette lookup overwriting the destination.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null && m_eTransparencyFlags == MaskType.None)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2;

                    for (int x = 0; x < width; x++)
                        p[x] = m_oPaletteEntries[ptr[idx + iOffsetX[x]]];
                }
                return;
            }

            // Palette with opacity and dimming applied for the compositing loops.
            int[] palette = BuildTempPalette(FillOpacity, pDimParams);

            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask row follows the destination row y.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                idx = (int)(offsetY + Yidx++ * yScale) * stride2;

                // Soft-mask test made once per row, choosing one of two inner loops.
                if (SMaskData == null)
                {
                    for (int x = 0; x < width; x++)
                        p[x] = APDFGraphics.ProcessColor(p[x], palette[ptr[idx + iOffsetX[x]]], BlendMode);
                }
                else
                {
                    for (int x = 0; x < width; x++)
                        p[x] = APDFGraphics.ProcessColor(p[x], SMaskData != null ? SMaskData[idx2 + x] : (byte)255, palette[ptr[idx + iOffsetX[x]]], BlendMode, DimParams.None);
                }
            }
        }

        /// <summary />
        protected unsafe void Loop0Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale);
            
            // Raw palette; mask loops apply no opacity or dimming.
            int[] palette = m_oPaletteEntries;
            int Yidx = 0;
            int idx;
            int* p;
            byte[] ptr = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                // Byte offset of the mirrored source row.
                idx = (int)(offsetY + Yidx++ * yScale) * m_iStride;

                for (int x = 0; x < width; x++)
                    p[x] = APDFGraphics.ProcessMask(p[x], palette[ptr[idx + iOffsetX[x]]]);
            }
        }


        /// <summary />
        protected unsafe void Loop0Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Int so it can be shifted into the alpha byte.
            int FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            // Three bytes per source pixel, as in Loop0_24Bit_NN.
            int[] iOffsetX = new int[width];
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale) * 3;

            int stride2 = m_iStride;
            int idx, Yidx = 0;
            int* p;
            byte[] ptr = m_oData;
            // Fast path; as in the non-flipped 24-bit loop, m_eTransparencyFlags is not tested.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null)
            {
                // Needed for the out-of-range constant cast to int below.
                unchecked
                {
                    for (int y = height - 1; y >= 0; y--)
                    {
                        p = (int*)((byte*)bmpData.Scan0 + y * stride);
                        // Source row taken from the upward counter Yidx, mirroring the image.
                        idx = (int)(offsetY + Yidx++ * yScale) * stride2;

                        for (int x = 0; x < width; x++)
                        {
                            int iIdx = idx + iOffsetX[x];
                            // First byte lowest, third byte in bits 16–23, alpha 0xFF.
                            p[x] = (int)0xFF000000 | ((ptr[iIdx + 2] * 0x100 | ptr[iIdx + 1]) * 0x100 | ptr[iIdx]);
                        }
                    }
                    return;
                }
            }

            // Only opacity or blend mode differs from the fast path.
            if (pDimParams.IsNone && SMaskData == null)
            {
                // Opacity into the alpha byte, e.g. 128 becomes 0x80000000.
                FillOpacity <<= 24;
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)bmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        int iIdx = idx + iOffsetX[x];
                        p[x] = APDFGraphics.ProcessColor(p[x], FillOpacity | ((ptr[iIdx + 2] << 8 | ptr[iIdx + 1]) << 8 | ptr[iIdx]), BlendMode);
                    }
                }

                return;
            }

            // General case with dimming, a soft mask, or both.
            FillOpacity <<= 24;
            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask index uses the destination row y, not the mirrored source row.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)bmpData.Scan0 + y * stride);
                idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                for (int x = 0; x < width; x++)
                {
                    int iIdx = idx + iOffsetX[x];
                    // Soft-mask byte (255 when absent) and dim parameters passed with the packed
                    // colour.
                    p[x] = APDFGraphics.ProcessColor(
                        p[x],
                        SMaskData != null ? SMaskData[idx2 + x] : (byte)255,
                        FillOpacity | ((ptr[iIdx + 2] << 8 | ptr[iIdx + 1]) << 8 | ptr[iIdx]), BlendMode, pDimParams);
                }
            }
        }

        /// <summary />
        protected unsafe void Loop0Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int FillOpacity = pPDFGraphics.FillOpacity;
            byte[] SMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum BlendMode = pPDFGraphics.BlendMode;

            int tmpOffsetX = offsetX;
            int[] iOffsetX = new int[width];
            // Four bytes per source pixel; the byte at offset 3 is alpha.
            for (int i = 0; i < width; i++)
                iOffsetX[i] = (int)(tmpOffsetX++ * xScale) * 4;

            int stride2 = m_iStride;
            int idx, Yidx = 0;
            int* p;
            byte[] ptr = m_oData;
            // Fast path; opaque source pixels are written directly and others are blended.
            if (FillOpacity == 255 && BlendMode == 0 && pDimParams.IsNone && SMaskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        int iIdx = idx + iOffsetX[x];
                        // Alpha 255 means an exact copy; anything lower is blended with that alpha
                        // in the top byte.
                        if (ptr[(int)(iIdx + 3)] == 255)
                            p[x] = unchecked((int)0xFF000000) | ((((ptr[(int)(iIdx + 2)]) * (int)0x100) | ptr[(int)(iIdx + 1)]) * 256 | ptr[iIdx]);
                        else
                            p[x] = APDFGraphics.ProcessColor(p[x], ((((ptr[(int)(iIdx + 3)]) * 0x100 | ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx]), BlendMode);
                    }
                }
                return;
            }

            // No dimming and no soft mask; only opacity or blend mode needs handling.
            if (pDimParams.IsNone && SMaskData == null)
            {
                // Shift of 16 so the product with an 8-bit alpha falls in the top byte, as in
                // Loop0_32Bit_NN.
                FillOpacity <<= 16;
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        // Full opacity keeps the source int; an opaque source takes the opacity as
                        // alpha; otherwise alpha becomes about alpha * opacity / 256, e.g. 128 and
                        // 128 give 64.
                        int iIdx = idx + iOffsetX[x];
                        if (FillOpacity == 0x00FF0000) //Pre-multiply presets to save work in a common case
                            p[x] = APDFGraphics.ProcessColor(p[x], ((((ptr[(int)(iIdx + 3)]) * 0x100 | ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx]), BlendMode);
                        else if (ptr[(int)(iIdx + 3)] == 255)
                            p[x] = APDFGraphics.ProcessColor(p[x], (FillOpacity << 8) | (((ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx]), BlendMode);
                        else
                            p[x] = APDFGraphics.ProcessColor(p[x], ((((ptr[(int)(iIdx + 3)]) * FillOpacity) & unchecked((int)0xFF000000)) | (((ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx])), BlendMode);
                    }
                }
                return;
            }

            // Reached with full opacity and no soft mask only when dim parameters are set.
            if (FillOpacity == 255 && SMaskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                    idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                    for (int x = 0; x < width; x++)
                    {
                        int iIdx = idx + iOffsetX[x];
                        p[x] = APDFGraphics.ProcessColor(p[x], (byte)255, ((((ptr[(int)(iIdx + 3)]) * 0x100 | ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx]), BlendMode, pDimParams);
                    }
                }
                return;
            }

            // General case; opacity is shifted to scale each source alpha.
            FillOpacity <<= 16;
            int idx2;
            for (int y = height - 1; y >= 0; y--)
            {
                // Soft-mask row tied to the destination row y.
                idx2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                p = (int*)((byte*)pBmpData.Scan0 + y * stride);
                idx = (int)(offsetY + Yidx++ * yScale) * stride2;
                for (int x = 0; x < width; x++)
                {
                    int iIdx = idx + iOffsetX[x];
                    // Scaled alpha, soft-mask byte and dim parameters all go to the five-argument
                    // ProcessColor.
                    p[x] = APDFGraphics.ProcessColor(
                        p[x],
                        SMaskData != null ? SMaskData[idx2 + x] : (byte)255,
                        (((ptr[(int)(iIdx + 3)]) * FillOpacity) & unchecked((int)0xFF000000)) | (((ptr[(int)(iIdx + 2)]) * 0x100 | ptr[(int)(iIdx + 1)]) * 0x100 | ptr[iIdx]), BlendMode, pDimParams);
                }
            }
        }
    }
}
