/*
 * Copies a source image held in m_oData into a locked 32-bit destination bitmap with a
 * quarter-turn pixel mapping and nearest-sample scaling, and tests whether an image is one single
 * color. Each Loop method walks destination rows from the bottom up. Each destination row reads
 * one source column and each destination column reads one source row, taken from a table of source
 * row offsets built once before the pixel loops. Depending on fill opacity, blend mode, dim value
 * and soft mask, a method either writes opaque pixels directly or passes them to ProcessColor or
 * ProcessMask to combine with the existing destination pixel. The Flip variants read the source
 * rows in reverse order. IsSolidColor compares every pixel with the first one, either exactly or
 * within a per-channel tolerance.
 */
using System;
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Core.Utils.Compatibility;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary>
        /// Mask variant for an 8-bit indexed source: each destination pixel is combined with the
        /// palette color of its source sample through ProcessMask, with no opacity, blend or dim
        /// handling. Destination column j reads source row (int)((offsetY + j) * yScale).
        /// Destination row i reads source column (int)((height - 1 - i) * xScale + offsetX).
        /// pPDFGraphics and pBmpRect are not used here.
        /// </summary>
        protected unsafe void Loop270_Mask_8Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int topOffsetY = offsetY;
            // bottomOffsetY[j] holds the byte offset where the source row sampled by destination
            // column j starts, so the inner loop needs only one addition per pixel. Example with
            // yScale 0.5, offsetY 3 and m_iStride 20: j = 0 gives (int)(3 * 0.5) * 20 = 20, and j
            // = 1 gives (int)(4 * 0.5) * 20 = 40.
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset;
            int* scanLine;
            byte[] bits = m_oData;
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY++ * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            for (var i = height - 1; i >= 0; i--)
            {
                // Scan0 plus i * stride is the start of destination row i. The row is addressed as
                // 32-bit pixels, so the locked bitmap must hold four bytes per pixel and stride
                // must be its byte stride.
                scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                // The source column advances by xScale per destination row, starting at offsetX
                // for the bottom row. The cast truncates, which selects the nearest lower sample:
                // xScale 1.5 with offsetX 0 gives columns 0, 1, 3, 4. The scales and offsets must
                // keep every index inside m_oData.
                xOffset = (int)(yOffset++ * xScale + offsetX);
                // The source byte is a palette index, and its m_oPaletteEntries color is combined
                // with the current destination pixel by ProcessMask.
                for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessMask(scanLine[j], m_oPaletteEntries[bits[xOffset + bottomOffsetY[j]]]);
            }
        }

        /// <summary>
        /// 24-bit source variant with source pixels of three bytes in blue, green, red order. A
        /// pixel's byte offset is its column times 3 plus the row offset from bottomOffsetY. There
        /// are three branches: direct opaque writes, ProcessColor with the fill opacity as alpha,
        /// and ProcessColor with a soft mask value and dim value.
        /// </summary>
        protected unsafe void Loop270_24Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            // The drawing state's soft mask is ignored when the image's own transparency flag is
            // MaskType.SMask. A null here routes the work to the branches that do no per-pixel
            // mask lookup.
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset;
            int* scanLine;
            byte[] bits = m_oData;
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY++ * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            // Fast path. Full fill opacity, normal blending, no dim (-1) and no soft mask mean the
            // source pixel fully replaces the destination, so ProcessColor is not called.
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    // The column is multiplied by 3 after truncation, so xOffset is the byte
                    // offset of the sampled pixel's blue byte within its row.
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    // Packs the bytes as 0xFFRRGGBB: bits[+2] goes to bits 16 to 23, bits[+1] to
                    // bits 8 to 15 and bits[+0] to bits 0 to 7. Example: B 0x10, G 0x20 and R 0x30
                    // give 0xFF302010.
                    for (var j = 0; j < width; j++) scanLine[j] =
                        unchecked((int)0xff000000) | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]);
                }
            }
            else if (pDimValue == -1 && sMaskData == null)
            {
                // Moves the fill opacity into the alpha byte so it can be OR-ed onto the packed
                // RGB. For example, 128 becomes 0x80000000, which is negative as an int, but only
                // the bit pattern matters to the OR.
                opacity <<= 24;
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    // This branch is reached when fill opacity is below 255 or the blend mode is
                    // not Normal. The three-argument ProcessColor combines the destination pixel
                    // with the source ARGB under blendMode.
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(
                        scanLine[j],
                        opacity | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]),
                        blendMode);
                }
            }
            else
            {
                opacity <<= 24;
                for (var i = height - 1; i >= 0; i--)
                {
                    // offset indexes the soft mask, which is laid out as rows of
                    // BackgroundRectangle.Width bytes. Destination row i lies on background row
                    // pBmpRect.Y + i starting at column pBmpRect.X, and column j adds j. Example:
                    // background width 100, pBmpRect at (10, 5) and i = 2 give 7 * 100 + 10 = 710.
                    int offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    // This branch is reached when a dim value is set or a soft mask exists.
                    // Without a soft mask, 255 is passed as the mask value, so only the dim value
                    // and opacity change the pixel.
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(
                        scanLine[j],
                        sMaskData != null ? sMaskData[offset + j] : (byte)255,
                        opacity | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]),
                        blendMode, pDimValue);
                }
            }
        }

        /// <summary>
        /// 32-bit source variant with four bytes per pixel in blue, green, red, alpha order. There
        /// are four branches: the fast opaque path; fill opacity or blending without dim or mask;
        /// dim with full opacity and no mask; and the general case, which uses the soft mask and a
        /// combined alpha.
        /// </summary>
        protected unsafe void Loop270_32Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset, look;
            int* scanLine;
            byte[] bits = m_oData;


            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY++ * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            // These conditions match the fast path of the 24-bit variant, but here the source
            // alpha is still checked per pixel.
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)pBmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        // Only pixels whose own alpha is 255 are written directly. Partly
                        // transparent pixels still go through ProcessColor so they blend with the
                        // destination.
                        if (bits[look + 3] == 255) scanLine[j] = unchecked((int)0xff000000) | ((bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]);
                        else scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && sMaskData == null)
            {
                // Shifting by 16 rather than 24 leaves room for the multiply below, where source
                // alpha times opacity << 16 puts the high byte of the 16-bit product into bits 24
                // to 31.
                opacity <<= 16;
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)pBmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        // look is the byte offset of the sampled pixel's blue byte, and its alpha
                        // is at look + 3.
                        look = xOffset + bottomOffsetY[j];
                        // Three cases follow. An opacity of 0xff0000 means FillOpacity was 255, so
                        // this branch was taken for the blend mode alone and the source ARGB is
                        // passed unchanged. An opaque source pixel takes the fill opacity as its
                        // alpha, with opacity << 8 completing the shift to bits 24 to 31.
                        // Otherwise the alpha is the high byte of alpha times opacity. For
                        // example, 128 and 128 give 16384 << 16 = 0x40000000, which is alpha 64,
                        // and 255 and 200 give 51000, which is alpha 199.
                        if (opacity == 0xff0000) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j], ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look], blendMode);
                        else if (bits[look + 3] == 255) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            opacity << 8 | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode);
                        else scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            unchecked(((bits[look + 3] * opacity) & ((int)0xff000000)) | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]),
                            blendMode);
                    }
                }
            }
            else if (opacity == 255 && sMaskData == null)
            {
                // This branch is reached only with a dim value other than -1, since the branch
                // above took the no-dim case without a mask. Fill opacity is full and there is no
                // soft mask, so the source ARGB goes to ProcessColor with mask value 255 and the
                // dim value.
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)pBmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            (byte)255,
                            ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode, pDimValue);
                    }
                }
            }
            else
            {
                // General case, reached when a soft mask exists or when a dim value comes with
                // fill opacity below 255. Alpha is always the high byte of source alpha times
                // opacity, even for opaque pixels. For example, 255 and 255 give 65025, which is
                // alpha 254.
                opacity <<= 16;
                for (var i = height - 1; i >= 0; i--)
                {
                    // Same soft-mask row offset as in the 24-bit variant: background row
                    // pBmpRect.Y + i times BackgroundRectangle.Width, plus pBmpRect.X.
                    int offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    scanLine = (int*)((byte*)pBmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            sMaskData != null ? sMaskData[offset + j] : (byte)255,
                            unchecked(((bits[look + 3] * opacity) & ((int)0xff000000)) | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]),
                            blendMode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// 1-bit indexed flip variant. topOffsetY starts at width - 1 - offsetY and decreases, so
        /// destination column j reads source row width - 1 - offsetY - j. This is the reverse of
        /// the non-flip loops; for example, width 4 with offsetY 0 and yScale 1 reads rows 3, 2, 1,
        /// 0.
        /// </summary>
        protected unsafe void Loop270Flip_1Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset, look, offset;
            int* scanLine;
            int by0, by1;
            byte[] bits = m_oData;
            // Pixels are packed eight per byte, so the row offsets are stored as bit offsets: the
            // byte offset row * m_iStride shifted left by 3. xOffset is then added as a bit count,
            // without the * 3 or * 4 used for the wider formats.
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride << 3;
            yOffset = 0;
            // by0 and by1 are the colors for source bit values 0 and 1.
            by0 = m_oPaletteEntries[0];
            by1 = m_oPaletteEntries[1];
            bits = m_oData;
            // This fast path also requires m_eTransparencyFlags == 0, so an image with any
            // transparency flag set takes the palette path below even at full opacity.
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == 0)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX);
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        // look is a bit index: look >> 3 picks the byte and 1 << (~look & 7) picks
                        // the bit, most significant first, because ~look & 7 equals 7 - (look &
                        // 7). Example: look 10 gives byte 1 with mask 0x20, which is the third bit
                        // from the top.
                        scanLine[j] = (bits[look >> 3] & (1 << (~look & 7))) == 0 ? by0 : by1;
                    }
                }
                return;
            }
            // BuildTempPalette receives the fill opacity and dim value, and entries 0 and 1 of its
            // result replace the two palette colors for the rest of the method.
            int[] data = BuildTempPalette(opacity, pDimValue);
            by0 = data[0]; by1 = data[1];
            for (var i = height - 1; i >= 0; i--)
            {
                // offset is computed for every row but read only by the soft-mask loop.
                offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                xOffset = (int)(yOffset++ * xScale + offsetX);
                if (sMaskData == null)
                {
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j], (bits[look >> 3] & (1 << (~look & 7))) == 0 ? by0 : by1, blendMode);
                    }
                }
                else
                {
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        // The dim value passed here is -1, while pDimValue was already given to
                        // BuildTempPalette.
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            sMaskData != null ? sMaskData[offset + j] : (byte)255,
                            (bits[look >> 3] & (1 << (~look & 7))) == 0 ? by0 : by1, blendMode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Mask variant for a 1-bit source, with the same reversed row order and bit addressing as
        /// Loop270Flip_1Bit_NN. Each sampled bit selects palette entry 0 or 1 for ProcessMask, and
        /// opacity, blend mode, dim and soft mask play no part.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_1Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset, look;
            int* scanLine;
            int by0, by1;
            byte[] bits = m_oData;
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride << 3;
            yOffset = 0;
            by0 = m_oPaletteEntries[0];
            by1 = m_oPaletteEntries[1];
            bits = m_oData;
            for (var i = height - 1; i >= 0; i--)
            {
                scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                xOffset = (int)(yOffset++ * xScale + offsetX);
                for (var j = 0; j < width; j++)
                {
                    look = xOffset + bottomOffsetY[j];
                    scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessMask(scanLine[j], (bits[look >> 3] & (1 << (~look & 7))) == 0 ? by0 : by1);
                }
            }
        }

        /// <summary>
        /// 8-bit indexed flip variant with reversed source rows. The fast path copies palette
        /// colors directly. Otherwise each source byte indexes the table from BuildTempPalette,
        /// which must cover every index the data uses, and the color goes to ProcessColor with or
        /// without the soft mask.
        /// </summary>
        protected unsafe void Loop270Flip_8Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            byte opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset, offset;
            int* scanLine;
            byte[] bits = m_oData;
            // Row offsets here are byte offsets, because each 8-bit pixel is one byte, so the
            // column needs no scaling.
            for (int j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null && m_eTransparencyFlags == 0)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX);
                    // The palette entry is written to the destination unchanged, without blending.
                    for (var j = 0; j < width; j++) scanLine[j] = m_oPaletteEntries[bits[xOffset + bottomOffsetY[j]]];
                }
                return;
            }
            int[] data = BuildTempPalette(opacity, pDimValue);
            for (var i = height - 1; i >= 0; i--)
            {
                offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                xOffset = (int)(yOffset++ * xScale + offsetX);
                if (sMaskData == null)
                {
                    // With no soft mask, the adjusted palette color is blended by the
                    // three-argument ProcessColor.
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j], data[bits[xOffset + bottomOffsetY[j]]], blendMode);
                }
                else
                {
                    // With a soft mask, the dim value passed is -1 and pDimValue goes only to
                    // BuildTempPalette.
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                        sMaskData != null ? sMaskData[offset + j] : (byte)255,
                        data[bits[xOffset + bottomOffsetY[j]]], blendMode, -1);
                }
            }
        }

        /// <summary>
        /// Same as Loop270_Mask_8Bit_NN except that destination column j reads source row width - 1
        /// - offsetY - j instead of offsetY + j.
        /// </summary>
        protected unsafe void Loop270Flip_Mask_8Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset;
            int* scanLine;
            byte[] bits = m_oData;
            for (int j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            for (var i = height - 1; i >= 0; i--)
            {
                scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                xOffset = (int)(yOffset++ * xScale + offsetX);
                for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessMask(scanLine[j], m_oPaletteEntries[bits[xOffset + bottomOffsetY[j]]]);
            }
        }

        /// <summary>
        /// 24-bit flip variant with the same three branches and byte packing as Loop270_24Bit_NN.
        /// Only the order of source rows differs.
        /// </summary>
        protected unsafe void Loop270Flip_24Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset;
            int* scanLine;
            byte[] bits = m_oData;
            // Destination column 0 reads the highest sampled source row, (int)((width - 1 -
            // offsetY) * yScale).
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    for (var j = 0; j < width; j++) scanLine[j] =
                        unchecked((int)0xff000000) | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]);
                }
            }
            else if (pDimValue == -1 && sMaskData == null)
            {
                opacity <<= 24;
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(
                        scanLine[j],
                        opacity | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]),
                        blendMode);
                }
            }
            else
            {
                opacity <<= 24;
                for (var i = height - 1; i >= 0; i--)
                {
                    int offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 3;
                    for (var j = 0; j < width; j++) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(
                        scanLine[j],
                        sMaskData != null ? sMaskData[offset + j] : (byte)255,
                        opacity | ((bits[xOffset + bottomOffsetY[j] + 2] << 8 | bits[xOffset + bottomOffsetY[j] + 1]) << 8 | bits[xOffset + bottomOffsetY[j]]),
                        blendMode, pDimValue);
                }
            }
        }

        /// <summary>
        /// 32-bit flip variant with the same four branches, alpha handling and soft-mask indexing
        /// as Loop270_32Bit_NN, but with source rows read in reverse order.
        /// </summary>
        protected unsafe void Loop270Flip_32Bit_NN(PDFGraphics.Rendering.APDFGraphics pPDFGraphics, BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, float offsetX, int offsetY, int width, int height)
        {
            int opacity = pPDFGraphics.FillOpacity;
            byte[] sMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            int topOffsetY = width - 1 - offsetY;
            int[] bottomOffsetY = new int[width];
            int xOffset, yOffset, look;
            int* scanLine;
            byte[] bits = m_oData;
            // Example: width 3, offsetY 0, yScale 2 and m_iStride 40 give offsets 160, 80, 0 for
            // columns 0, 1, 2.
            for (var j = 0; j < width; j++) bottomOffsetY[j] = (int)(topOffsetY-- * yScale) * m_iStride;
            yOffset = 0;
            bits = m_oData;
            if (opacity == 255 && blendMode == GraphicsUtil.BlendModeEnum.Normal && pDimValue == -1 && sMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        if (bits[look + 3] == 255) scanLine[j] = unchecked((int)0xff000000) | ((bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]);
                        else scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode);
                    }
                }
            }
            else if (pDimValue == -1 && sMaskData == null)
            {
                // From here to the end, the alpha rules match the non-flip 32-bit variant:
                // 0xff0000 means full fill opacity, and otherwise alpha is the high byte of source
                // alpha times opacity.
                opacity <<= 16;
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        if (opacity == 0xff0000) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j], ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look], blendMode);
                        else if (bits[look + 3] == 255) scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            opacity << 8 | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode);
                        else scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            unchecked(((bits[look + 3] * opacity) & ((int)0xff000000)) | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]),
                            blendMode);
                    }
                }
            }
            else if (opacity == 255 && sMaskData == null)
            {
                for (var i = height - 1; i >= 0; i--)
                {
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            (byte)255,
                            ((bits[look + 3] << 8 | bits[look + 2]) << 8 | bits[look + 1]) << 8 | bits[look],
                            blendMode, pDimValue);
                    }
                }
            }
            else
            {
                opacity <<= 16;
                for (var i = height - 1; i >= 0; i--)
                {
                    int offset = (pBmpRect.Y + i) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    scanLine = (int*)((byte*)bmpData.Scan0.ToPointer() + i * stride);
                    xOffset = (int)(yOffset++ * xScale + offsetX) * 4;
                    for (var j = 0; j < width; j++)
                    {
                        look = xOffset + bottomOffsetY[j];
                        scanLine[j] = PDFGraphics.Rendering.APDFGraphics.ProcessColor(scanLine[j],
                            sMaskData != null ? sMaskData[offset + j] : (byte)255,
                            unchecked(((bits[look + 3] * opacity) & ((int)0xff000000)) | (bits[look + 2] << 8 | bits[look + 1]) << 8 | bits[look]),
                            blendMode, pDimValue);
                    }
                }
            }
        }

        //! An early sanity check that is only a guess, and only works for 1bpp images.
        public bool CheckImageMaskForTransparency()
        {
            // Returns true without looking at the data when there are more than 1024 pixels, e.g.
            // 40 x 30 = 1200. It returns false only for a 1bpp image of at most 1024 pixels in
            // which every byte of m_oData is zero.
            if (m_iWidth * m_iHeight > 1024) return true;// the check may yield false positives if image is too big
            if (m_ePDFPixelFormat != PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed) return true;
            foreach (byte b in m_oData)
            if (b != 0) return true;
            return false;
        }

        /// <summary>
        /// Reports whether every pixel equals the first one and, if so, returns that color in
        /// pColor. pColor is White whenever the result is false. Only the four listed formats are
        /// examined, and any other format returns false. m_oData[0] is read before any loop, so an
        /// empty buffer throws IndexOutOfRangeException.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor)
        {
            pColor = BBColor.White;
            int width = m_iWidth;
            int height = m_iHeight;
            int index, max;
            byte firstB;
            int jlook;
            switch (m_ePDFPixelFormat)
            {
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    // max is the number of bytes that hold width bits, and remainder is the count
                    // of valid bits in the last byte. For example, width 10 gives max 2 and
                    // remainder 2.
                    max = width / 8 + ((width % 8) != 0 ? 1 : 0);
                    int remainder = width % 8;
                    firstB = m_oData[0];
                    // Only a first byte of all zeros or all ones is examined further. Any other
                    // first byte returns false.
                    switch (firstB)
                    {
                        case 0:
                        case 0xff:
                            byte mask = 0;
                            int lastByte = max - 1;
                            // In both cases the padding bits of a partial last byte are excluded.
                            // For zeros, mask holds the valid high bits, which must AND to 0. For
                            // ones, mask holds the low padding bits, and OR-ing them in must give
                            // 0xff. With remainder 2, the masks are 0xC0 and 0x3F.
                            if (remainder > 0)
                            switch(firstB)
                            {
                                case 0:
                                    mask = (byte)~((1 << (8 - remainder)) - 1);
                                    break;
                                case 0xff:
                                    mask = (byte)((1 << (8 - remainder)) - 1);
                                    break;
                            }
                            // Rows are scanned from the bottom, each starting at i * m_iStride.
                            // Bytes past max in a row are stride padding and are not read.
                            for (int i = height - 1; i >= 0; i--)
                            {
                                index = i * m_iStride;
                                for (int j = 0; j < max; j++)
                                {
                                    jlook = m_oData[j + index];
                                    // Only the last byte of a row with a partial byte is tested
                                    // through the mask. Every other byte must equal firstB
                                    // exactly.
                                    if (j == lastByte && remainder > 0)
                                    {
                                        switch(firstB)
                                        {
                                            case 0:
                                                if ((jlook & mask) == 0) continue;
                                                else return false;
                                            case 0xff:
                                                if ((jlook | mask) == 0xff) continue;
                                                else return false;
                                        }
                                        continue;
                                    }
                                    if (jlook != firstB) return false;
                                }
                            }
                            // firstB & 1 maps 0 to palette entry 0 and 0xFF to palette entry 1.
                            pColor = BBColor.FromArgb(m_oPaletteEntries[firstB & 1]);
                            return true;
                    }
                    return false;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    // Every pixel's palette index must equal the first index, and the reported
                    // color is that index's palette entry.
                    firstB = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++) if (firstB != m_oData[j + index]) return false;
                    }
                    pColor = BBColor.FromArgb(m_oPaletteEntries[firstB]);
                    return true;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    // Source bytes are in blue, green, red order, so the first pixel's red is byte
                    // 2. Every pixel must match all three channels exactly.
                    byte firstR = m_oData[2];
                    byte firstG = m_oData[1];
                    byte firstB2 = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++)
                        {
                            jlook = index + j * 3;
                            if (firstB2 != m_oData[jlook] || firstG != m_oData[jlook + 1] || firstR != m_oData[jlook + 2]) return false;
                        }
                    }
                    pColor = BBColor.FromArgb(firstR, firstG, firstB2);
                    return true;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    // The first pixel must be fully opaque, and every later pixel must also have
                    // alpha 255, so any transparency returns false.
                    if (m_oData[3] != 255) return false;
                    firstR = m_oData[2];
                    firstG = m_oData[1];
                    firstB2 = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++)
                        {
                            jlook = index + j * 4;
                            if (firstB2 != m_oData[jlook] || firstG != m_oData[jlook + 1] || firstR != m_oData[jlook + 2] || m_oData[jlook + 3] != 255) return false;
                        }
                    }
                    pColor = BBColor.FromArgb(firstR, firstG, firstB2);
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Tolerant overload. With pSizeLimit set, an image narrower or shorter than 8 pixels
        /// returns false at once. The 1bpp and 8bpp checks are exact, as in the other overload. For
        /// 24 and 32 bits, each of blue, green and red may differ from the first pixel by at most
        /// pColorPlay, and the reported color is the first pixel's, not an average.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit)
        {
            pColor = BBColor.White;
            int width = m_iWidth;
            int height = m_iHeight;
            if (pSizeLimit && (width < 8 || height < 8)) return false;
            int index, jlook;
            byte firstB;
            int max;
            switch (m_ePDFPixelFormat)
            {
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    max = width / 8 + ((width % 8) != 0 ? 1 : 0);
                    int remainder = width % 8;
                    firstB = m_oData[0];
                    switch (firstB)
                    {
                        case 0:
                        case 0xff:
                            int lastByte = max - 1;
                            byte mask = 0;
                            if (remainder > 0)
                            switch (firstB)
                            {
                                case 0:
                                    mask = (byte)~((1 << (8 - remainder)) - 1);
                                    break;
                                case 0xff:
                                    mask = (byte)((1 << (8 - remainder)) - 1);
                                    break;
                            }
                            for (int i = height - 1; i >= 0; i--)
                            {
                                index = i * m_iStride;
                                for (int j = 0; j < max; j++)
                                {
                                    jlook = m_oData[j + index];
                                    if (j == lastByte && remainder > 0)
                                    {
                                        switch (firstB)
                                        {
                                            case 0:
                                                if ((jlook & mask) == 0) continue;
                                                else return false;
                                            case 0xff:
                                                if ((jlook | mask) == 0xff) continue;
                                                else return false;
                                        }
                                        continue;
                                    }
                                    if (jlook != firstB) return false;
                                }
                            }
                            pColor = BBColor.FromArgb(m_oPaletteEntries[firstB & 1]);
                            return true;
                    }
                    return false;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    firstB = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++) if (firstB != m_oData[j + index]) return false;
                    }
                    pColor = BBColor.FromArgb(m_oPaletteEntries[firstB]);
                    return true;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    byte firstR = m_oData[2];
                    byte firstG = m_oData[1];
                    firstB = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++)
                        {
                            jlook = index + j * 3;
                            // The bytes are promoted to int before subtracting, so Math.Abs sees
                            // true differences. Example: pColorPlay 4 with first red 100 accepts
                            // 96 to 104 and returns false at 105. pColorPlay 0 requires an exact
                            // match, and a negative value fails on the first pixel.
                            if (Math.Abs(firstB - m_oData[jlook]) > pColorPlay || Math.Abs(firstG - m_oData[jlook + 1]) > pColorPlay || Math.Abs(firstR - m_oData[jlook + 2]) > pColorPlay) return false;
                        }
                    }
                    pColor = BBColor.FromArgb(firstR, firstG, firstB);
                    return true;
                case PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    firstR = m_oData[2];
                    firstG = m_oData[1];
                    firstB = m_oData[0];
                    for (int i = height - 1; i >= 0; i--)
                    {
                        index = i * m_iStride;
                        for (int j = 0; j < width; j++)
                        {
                            jlook = index + j * 4;
                            // The alpha byte at jlook + 3 is not compared in this overload, so
                            // pixels that differ only in transparency count as the same color.
                            if (Math.Abs(firstB - m_oData[jlook]) > pColorPlay || Math.Abs(firstG - m_oData[jlook + 1]) > pColorPlay || Math.Abs(firstR - m_oData[jlook + 2]) > pColorPlay) return false;
                        }
                    }
                    pColor = BBColor.FromArgb(firstR, firstG, firstB);
                    return true;
            }
            return false;
        }
    }
}
