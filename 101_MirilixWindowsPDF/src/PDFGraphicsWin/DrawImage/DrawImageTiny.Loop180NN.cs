/*
 * Nearest-neighbour loops that copy a source image into a locked 32-bit destination bitmap. The
 * plain Loop180 methods turn the image 180 degrees, and the Flip variants only mirror it left to
 * right. Each method first builds a table of source offsets, one entry per destination column. It
 * then walks destination rows from last to first, picks a source row from offsetY and yScale, and
 * turns each sample into an ARGB int. The 1-bit, 8-bit, 24-bit and 32-bit methods either write
 * pixels directly or blend through APDFGraphics.ProcessColor, while the Mask variants pass palette
 * colours to APDFGraphics.ProcessMask; all read m_oData rows m_iStride bytes apart.
 */
namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage {
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.Graphics;
    using DradeZa.PDFGraphics.Rendering;

    /// <summary>
    /// The loops write one int per pixel through raw pointers with no bounds check on the
    /// destination. The caller must therefore pass a bitmap locked at 32 bits per pixel whose rows,
    /// stride bytes apart, hold at least width pixels for height rows.
    /// </summary>
    public class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Renders 1-bit indexed data turned 180 degrees. Destination column j reads source column
        /// (width-1-offsetX-j)*xScale, and destination row height-1-k reads source row
        /// offsetY+k*yScale, so both axes run backwards.
        /// </summary>
        protected unsafe void Loop180_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            // A soft mask from the graphics state is only used when the image's own transparency
            // kind is not SMask; otherwise sMaskData stays null and every later branch treats the
            // pixel as unmasked.
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            // offsetX is removed before scaling, while offsetY is added after scaling, so offsetX
            // counts destination pixels and offsetY counts source rows.
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Worked example: width 4, offsetX 0, xScale 2 gives srcX 3,2,1,0 and offsets
                // 6,4,2,0, so the leftmost destination pixel reads the rightmost sampled source
                // column. These offsets are in bits here because the source is 1-bit.
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            // srcRow rises from 0 while the destination row i falls from height-1, which is what
            // reverses the image vertically.
            int srcRow = 0;
            // Entry 0 is the colour for a clear bit and entry 1 for a set bit; the palette must
            // hold at least two entries.
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            // Direct-write path: full opacity, Normal blend, no dim (-1), no soft mask and no
            // image transparency. Here the palette colour replaces the destination pixel without
            // any compositing.
            if ((((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && ((pDimValue == -1) && (sMaskData == null))) && (this.m_eTransparencyFlags == MaskType.None))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    // Scan0 is a byte address, so the row offset i*stride is added before the cast
                    // to int*, which makes row[j] the j-th 32-bit pixel of destination row i.
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    // Turns the source row start into a bit position: with m_iStride 10 and source
                    // row 3 this is 30 bytes, shifted left by 3 to give bit 240.
                    int index = (((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride) << 3;
                    for (int j = 0; j < width; j++)
                    {
                        int bit = index + columnOffsets[j];
                        // Bits are read most significant first. For bit 10 the byte is 10>>3 = 1
                        // and ~10&7 = 5, so the mask is 0x20, the third bit from the top.
                        row[j] = ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0;
                    }
                }
            }
            else
            {
                // BuildTempPalette gets both fill opacity and dim value, so the two colours
                // already carry them; the ProcessColor calls below therefore pass no opacity and
                // use -1 for dim.
                int[] palette = this.BuildTempPalette(fillOpacity, pDimValue);
                color0 = palette[0];
                color1 = palette[1];
                for (int i = height - 1; i >= 0; i--)
                {
                    // The soft mask holds one byte per background pixel, stored row by row. Its
                    // row length is BackgroundRectangle.Width, and pBmpRect.X and pBmpRect.Y place
                    // the destination bitmap inside it.
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = (((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride) << 3;
                    for (int j = 0; j < width; j++)
                    {
                        int bit = index + columnOffsets[j];
                        if (sMaskData == null)
                        {
                            // Without a soft mask, the three-argument ProcessColor composites the
                            // adjusted palette colour over the existing pixel using the blend mode
                            // alone.
                            row[j] = APDFGraphics.ProcessColor(row[j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0, blendMode);
                        }
                        else
                        {
                            // With a soft mask, the mask byte for this destination pixel goes in
                            // as coverage. Dim is passed as -1 because BuildTempPalette already
                            // applied it.
                            row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0, blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same 180-degree bit sampling as the 1-bit colour loop. Every pixel, though, goes through
        /// ProcessMask with the raw palette colour, and fill opacity, blend mode, dim and soft mask
        /// are never read.
        /// </summary>
        protected unsafe void Loop180_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            int srcRow = 0;
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            for (int i = height - 1; i >= 0; i--)
            {
                int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                int index = (((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride) << 3;
                for (int j = 0; j < width; j++)
                {
                    int bit = index + columnOffsets[j];
                    // The existing destination pixel is handed back to ProcessMask with the chosen
                    // palette colour, so the result depends on what is already in the bitmap.
                    row[j] = APDFGraphics.ProcessMask(row[j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0);
                }
            }
        }

        /// <summary>
        /// Renders 8-bit indexed data turned 180 degrees. Each source byte is a palette index, so
        /// column offsets count bytes, not bits.
        /// </summary>
        protected unsafe void Loop180_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            int srcRow = 0;
            if ((((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && ((pDimValue == -1) && (sMaskData == null))) && (this.m_eTransparencyFlags == MaskType.None))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    // With one byte per sample the row start stays a byte offset: source row 3
                    // with m_iStride 10 starts at byte 30.
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        // The sample value indexes m_oPaletteEntries directly, so the palette
                        // needs an entry for every byte value that occurs in m_oData, up to 256.
                        row[j] = this.m_oPaletteEntries[this.m_oData[index + columnOffsets[j]]];
                    }
                }
            }
            else
            {
                // The temporary palette is built once per call, so opacity and dim are applied per
                // palette entry rather than per pixel.
                int[] palette = this.BuildTempPalette(fillOpacity, pDimValue);
                for (int i = height - 1; i >= 0; i--)
                {
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    // The soft-mask test is made once per row, leaving each inner loop with a
                    // single fixed ProcessColor form.
                    if (sMaskData == null)
                    {
                        for (int j = 0; j < width; j++)
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], palette[this.m_oData[index + columnOffsets[j]]], blendMode);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < width; j++)
                        {
                            // Uses the same mask layout as the 1-bit loop, and dim is again -1
                            // because the temporary palette already holds it.
                            row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], palette[this.m_oData[index + columnOffsets[j]]], blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 8-bit counterpart of the 1-bit mask loop: each sample picks a palette colour, which
        /// ProcessMask combines with the existing pixel; opacity, blend and soft mask play no part.
        /// </summary>
        protected unsafe void Loop180_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            int srcRow = 0;
            for (int i = height - 1; i >= 0; i--)
            {
                int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                for (int j = 0; j < width; j++)
                {
                    row[j] = APDFGraphics.ProcessMask(row[j], this.m_oPaletteEntries[this.m_oData[index + columnOffsets[j]]]);
                }
            }
        }

        /// <summary>
        /// Renders 3-byte-per-pixel colour data turned 180 degrees. It has three paths: direct
        /// write, opacity or blend only, and a general path that adds dim and soft mask.
        /// </summary>
        protected unsafe void Loop180_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Each source pixel takes three bytes, so source column 5 becomes byte offset 15
                // within the row.
                columnOffsets[i] = ((int) (srcX-- * xScale)) * 3;
            }
            int srcRow = 0;
            // Unlike the indexed loops, this test does not look at m_eTransparencyFlags; image
            // transparency only matters here through the SMask check on sMaskData above.
            if ((((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && (pDimValue == -1)) && (sMaskData == null))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        // The byte at +2 lands in bits 16-23, +1 in bits 8-15 and +0 in bits 0-7,
                        // and OR with -16777216 (0xFF000000) makes the pixel opaque. Bytes
                        // 0x10,0x20,0x30 give 0xFF302010.
                        row[j] = ((((this.m_oData[(index + columnOffsets[j]) + 2] * 0x100) | this.m_oData[(index + columnOffsets[j]) + 1]) * 0x100) | this.m_oData[index + columnOffsets[j]]) | -16777216;
                    }
                }
            }
            else if ((pDimValue == -1) && (sMaskData == null))
            {
                // Moves the opacity into the alpha byte: 128 becomes 0x80000000, which is negative
                // as an int but ORs in as the alpha bits.
                fillOpacity = fillOpacity << 0x18;
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        // The colour is masked to 24 bits before the shifted opacity is ORed in,
                        // so the source bytes never reach the alpha byte.
                        row[j] = APDFGraphics.ProcessColor(row[j], fillOpacity | (((((this.m_oData[(index + columnOffsets[j]) + 2] << 8) | this.m_oData[(index + columnOffsets[j]) + 1]) << 8) | this.m_oData[index + columnOffsets[j]]) & 0xffffff), blendMode);
                    }
                }
            }
            else
            {
                fillOpacity = fillOpacity << 0x18;
                for (int i = height - 1; i >= 0; i--)
                {
                    // This path runs when a dim value is set or a soft mask exists, so sMaskData
                    // can still be null here; that is why the mask argument falls back to 0xff.
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        // Unlike the indexed loops, pDimValue goes to ProcessColor itself here,
                        // because no temporary palette has applied it.
                        row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], fillOpacity | (((((this.m_oData[(index + columnOffsets[j]) + 2] << 8) | this.m_oData[(index + columnOffsets[j]) + 1]) << 8) | this.m_oData[index + columnOffsets[j]]) & 0xffffff), blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Renders 4-byte-per-pixel data turned 180 degrees, with byte +3 read as the source alpha.
        /// Four paths run from the cheapest to the most general, depending on opacity, dim and soft
        /// mask.
        /// </summary>
        protected unsafe void Loop180_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                // Four bytes per source pixel, so source column 5 starts at byte 20 of its row.
                columnOffsets[i] = ((int) (srcX-- * xScale)) * 4;
            }
            int srcRow = 0;
            if (((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && ((pDimValue == -1) && (sMaskData == null)))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) pBmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        int pixel = index + columnOffsets[j];
                        // On the direct path, only fully opaque source pixels are written straight
                        // over the destination.
                        if (this.m_oData[pixel + 3] == 0xff)
                        {
                            row[j] = -16777216 | (((this.m_oData[pixel + 2] * 0x100) | this.m_oData[pixel + 1]) * 0x100) | this.m_oData[pixel];
                        }
                        else
                        {
                            // Partly transparent source pixels still go through ProcessColor with
                            // their own alpha in bits 24-31, even on the direct path.
                            row[j] = APDFGraphics.ProcessColor(row[j], (((((this.m_oData[pixel + 3] << 8) | this.m_oData[pixel + 2]) << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel], blendMode);
                        }
                    }
                }
            }
            else if ((pDimValue == -1) && (sMaskData == null))
            {
                // Opacity is shifted by 16 and not 24, so that multiplying it by an 8-bit alpha
                // leaves the rounded-down product in the top byte.
                fillOpacity = fillOpacity << 0x10;
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) pBmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        int pixel = index + columnOffsets[j];
                        // 0xff0000 means opacity 255. Since this path is only reached when opacity
                        // or blend is not at its default, only the blend mode differs, and the
                        // source pixel is passed on unchanged.
                        if (fillOpacity == 0xff0000)
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], (((((this.m_oData[pixel + 3] << 8) | this.m_oData[pixel + 2]) << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel], blendMode);
                        }
                        else if (this.m_oData[pixel + 3] == 0xff)
                        {
                            // For an opaque source pixel, shifting a further 8 bits puts the fill
                            // opacity into the alpha byte as it is: opacity 100 gives alpha 100.
                            row[j] = APDFGraphics.ProcessColor(row[j], (fillOpacity << 8) | (((this.m_oData[pixel + 2] << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel], blendMode);
                        }
                        else
                        {
                            // Alpha 128 with opacity 128 gives 128*(128<<16) = 0x40000000, so the
                            // masked alpha is 64; the result is alpha*opacity/256 rounded down.
                            // Overflow past int range in the default unchecked context keeps the
                            // top byte intact.
                            row[j] = APDFGraphics.ProcessColor(row[j], ((this.m_oData[pixel + 3] * fillOpacity) & -16777216) | ((((this.m_oData[pixel + 2] << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel]), blendMode);
                        }
                    }
                }
            }
            else if ((fillOpacity == 0xff) && (sMaskData == null))
            {
                // Reached with full opacity, no soft mask and a dim value set, so the source pixel
                // keeps its own alpha and only coverage 0xff and the dim value are added.
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) pBmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        int pixel = index + columnOffsets[j];
                        row[j] = APDFGraphics.ProcessColor(row[j], (byte) 0xff, (((((this.m_oData[pixel + 3] << 8) | this.m_oData[pixel + 2]) << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel], blendMode, pDimValue);
                    }
                }
            }
            else
            {
                // General path: opacity is again shifted by 16 so that the alpha can be scaled by
                // multiplication as above.
                fillOpacity = fillOpacity << 0x10;
                for (int i = height - 1; i >= 0; i--)
                {
                    int pixel;
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) pBmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (srcRow++ * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        pixel = index + columnOffsets[j];
                        // sMaskData may still be null here when only dim is set with reduced
                        // opacity, so the coverage falls back to 0xff.
                        row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], ((this.m_oData[pixel + 3] * fillOpacity) & -16777216) | ((((this.m_oData[pixel + 2] << 8) | this.m_oData[pixel + 1]) << 8) | this.m_oData[pixel]), blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the 180-degree 1-bit loop except for row choice: destination row i reads source
        /// row offsetY+i*yScale, so only the horizontal direction is reversed and the result is a
        /// mirror image.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            if ((((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && ((pDimValue == -1) && (sMaskData == null))) && (this.m_eTransparencyFlags == MaskType.None))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    // Uses the destination row number i in place of a rising counter, so the top
                    // destination row reads the first sampled source row.
                    int index = (((int) (offsetY + (i * yScale))) * this.m_iStride) << 3;
                    for (int j = 0; j < width; j++)
                    {
                        int bit = index + columnOffsets[j];
                        row[j] = ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0;
                    }
                }
            }
            else
            {
                int[] palette = this.BuildTempPalette(fillOpacity, pDimValue);
                color0 = palette[0];
                color1 = palette[1];
                for (int i = height - 1; i >= 0; i--)
                {
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    // Same bit-position maths as the 180-degree loop, with i in place of the
                    // counter so the rows keep their order.
                    int index = (((int) (offsetY + (i * yScale))) * this.m_iStride) << 3;
                    for (int j = 0; j < width; j++)
                    {
                        int bit = index + columnOffsets[j];
                        if (sMaskData == null)
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0, blendMode);
                        }
                        else
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0, blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror-only variant of the 1-bit mask loop: columns are reversed, rows keep source
        /// order, and each palette colour goes to ProcessMask.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            int color0 = this.m_oPaletteEntries[0];
            int color1 = this.m_oPaletteEntries[1];
            for (int i = height - 1; i >= 0; i--)
            {
                int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                int index = (((int) (offsetY + (i * yScale))) * this.m_iStride) << 3;
                for (int j = 0; j < width; j++)
                {
                    int bit = index + columnOffsets[j];
                    row[j] = APDFGraphics.ProcessMask(row[j], ((this.m_oData[bit >> 3] & (((int) 1) << (~bit & 7))) != 0) ? color1 : color0);
                }
            }
        }

        /// <summary>
        /// Mirror-only variant of the 8-bit loop. It shares the same direct-write test and
        /// temporary-palette blending and differs only in using i to choose the source row.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            byte fillOpacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = (m_eTransparencyFlags != MaskType.SMask) ? pPDFGraphics.SMaskData : null;
            BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            if ((((fillOpacity == 0xff) && (blendMode == BlendModeEnum.Normal)) && ((pDimValue == -1) && (sMaskData == null))) && (this.m_eTransparencyFlags == MaskType.None))
            {
                for (int i = height - 1; i >= 0; i--)
                {
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    // Destination row i reads source row offsetY+i*yScale; with yScale 2 and
                    // offsetY 0, row 3 reads byte 6*m_iStride.
                    int index = ((int) (offsetY + (i * yScale))) * this.m_iStride;
                    for (int j = 0; j < width; j++)
                    {
                        row[j] = this.m_oPaletteEntries[this.m_oData[index + columnOffsets[j]]];
                    }
                }
            }
            else
            {
                int[] palette = this.BuildTempPalette(fillOpacity, pDimValue);
                for (int i = height - 1; i >= 0; i--)
                {
                    int maskOffset = ((pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;
                    int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                    int index = ((int) (offsetY + (i * yScale))) * this.m_iStride;
                    // As in the 180-degree loop, the soft-mask choice is made per row, and the
                    // 0xff fallback in the masked loop is never taken there.
                    if (sMaskData == null)
                    {
                        for (int j = 0; j < width; j++)
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], palette[this.m_oData[index + columnOffsets[j]]], blendMode);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < width; j++)
                        {
                            row[j] = APDFGraphics.ProcessColor(row[j], (sMaskData == null) ? ((byte) 0xff) : sMaskData[maskOffset + j], palette[this.m_oData[index + columnOffsets[j]]], blendMode, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror-only variant of the 8-bit mask loop: each sample's palette colour is combined
        /// with the existing pixel by ProcessMask.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            int srcX = width - 1 - offsetX;
            int[] columnOffsets = new int[width];
            for (int i = 0; i < width; i++)
            {
                columnOffsets[i] = (int) (srcX-- * xScale);
            }
            for (int i = height - 1; i >= 0; i--)
            {
                int* row = (int*) ((byte*) ((void*) bmpData.Scan0) + (i * stride));
                int index = ((int) (offsetY + (i * yScale))) * this.m_iStride;
                for (int j = 0; j < width; j++)
                {
                    row[j] = APDFGraphics.ProcessMask(row[j], this.m_oPaletteEntries[this.m_oData[index + columnOffsets[j]]]);
                }
            }
        }

        /// <summary>
        /// ARGB colours indexed by the sample value of 1-bit and 8-bit data; the 24-bit and 32-bit
        /// loops do not read it.
        /// </summary>
        protected int[] m_oPaletteEntries;
        /// <summary>
        /// Source samples, row by row, each row m_iStride bytes long: packed bits (most significant
        /// first), palette indices, or 3-byte or 4-byte pixels, depending on which loop reads them.
        /// </summary>
        protected byte[] m_oData;
    }
}
