namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage {
    using DradeZa.PDFGraphics.Rendering;

    /// <summary>
    /// Class used for including DrawImage source into modules while sharing
    /// the base methods in common source.
    /// </summary>
    public partial class DrawImageTiny: ADrawImage
    {
        #region Methods

        #region NN - NearestNeighbor

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 24 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="cm">Current transformation matrix</param>
        /// <param name="offsetX">offset to keep matrix precision</param>
        /// <param name="offsetY">offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        /// <param name="pDimValue">Dim value</param>
        protected unsafe void LoopOther_24Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue) {
            // The fill opacity (0-255) is moved into bits 24-31 so it can be ORed straight into a
            // packed ARGB value as the alpha byte.
            int coloralpha = pPDFGraphics.FillOpacity << 24;
            // When this image is itself drawn as a soft mask, the soft mask held by the graphics
            // state is not applied to it.
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            float[] transformationmatrix = new float[] { cm[0], cm[1], cm[2], cm[3], cm[4], cm[5] };

            int* bmpLine;
            float i, p, a, b;
            int x, y;
            float b2, a2;
            int datastart;

            var bytedata = m_oData;

            // Without dimming or a soft mask, the shorter ProcessColor overload is used, and the
            // method returns before the per-row mask offset is ever computed.
            if (pDimValue == -1 && dataSMask == null) {
                //Loop through all the pixels of the image to be drawn
                for (int j = height - 1; j >= 0; j--) {
                    // Rows are walked bottom-up. Scan0 plus j*stride is a byte address, so it is
                    // cast to int* to make index k address whole 32-bit pixels.
                    bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);

                    //Loop through the current row of pixels
                    p = offsetY + j;
                    // Starts one below offsetX because i is incremented before use, so the first
                    // column samples at offsetX.
                    i = offsetX - 1;
                    // The row-constant parts of the mapping are computed once per row: source x =
                    // cm[0]*i + cm[2]*p + cm[4], source y = cm[1]*i + cm[5]*p + cm[3].
                    a = transformationmatrix[2] * p + transformationmatrix[4];
                    b = transformationmatrix[3] + p * transformationmatrix[5];

                    for (int k = 0; k < width; k++) {
                        ++i;

                        b2 = transformationmatrix[0] * i + a;
                        x = (int)b2;

                        a2 = transformationmatrix[1] * i + b;
                        y = (int)a2;

                        // The range test runs on the float values before truncation. A value such
                        // as -0.5 would truncate to 0 and pass as a valid index, so this check
                        // rejects it. Destination pixels that map outside the source keep their
                        // current colour.
                        if (b2 >= 0 && a2 >= 0 && b2 < m_iWidth && a2 < m_iHeight) {
                            // Three bytes per source pixel, stored as blue, green, red at offsets
                            // 0, 1 and 2.
                            datastart = y * m_iStride + x * 3;
                            // Packs alpha<<24 | R<<16 | G<<8 | B. For example, bytes 0x10, 0x20,
                            // 0x30 with opacity 128 give 0x80302010.
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], coloralpha | (bytedata[datastart + 2] * 256 | bytedata[datastart + 1]) * 256 | bytedata[datastart], blendmode);
                        }
                    }
                }

                return;
            }

            //Loop through all the pixels of the image to be drawn
            int soffset;
            for (int j = height - 1; j >= 0; j--) {
                // The soft mask is one byte per pixel of the background rectangle, so this indexes
                // row pBmpRect.Y+j, and column pBmpRect.X+k is reached by adding k.
                soffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);

                //Loop through the current row of pixels
                p = offsetY + j;
                i = offsetX - 1;
                a = transformationmatrix[2] * p + transformationmatrix[4];
                b = transformationmatrix[3] + p * transformationmatrix[5];

                for (int k = 0; k < width; k++) {
                    ++i;

                    b2 = transformationmatrix[0] * i + a;
                    x = (int)b2;

                    a2 = transformationmatrix[1] * i + b;
                    y = (int)a2;

                    if (b2 >= 0 && a2 >= 0 && b2 < m_iWidth && a2 < m_iHeight) {
                        datastart = y * m_iStride + x * 3;
                        // With no soft mask, a mask byte of 255 is passed so coverage is left
                        // unchanged.
                        bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], dataSMask == null ? (byte)255 : dataSMask[soffset + k], coloralpha | (bytedata[datastart + 2] << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode, pDimValue);
                    }
                }
            }
        }

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 32 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="cm">Current transformation matrix</param>
        /// <param name="offsetX">offset to keep matrix precision</param>
        /// <param name="offsetY">offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        /// <param name="pDimValue">Dim value</param>
        protected unsafe void LoopOther_32Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, int pDimValue) {
            var opacity = pPDFGraphics.FillOpacity;
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            int* bmpLine;
            float i, p, a, b;
            int x, y;
            float b2, a2;
            int datastart;

            float[] transformationmatrix = new float[] { cm[0], cm[1], cm[2], cm[3], cm[4], cm[5] };
            var bytedata = m_oData;

            if (pDimValue == -1 && dataSMask == null) {
                //Loop through all the pixels of the image to be drawn
                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);

                    //Loop through the current row of pixels
                    p = offsetY + j;
                    i = offsetX - 1;
                    a = transformationmatrix[2] * p + transformationmatrix[4];
                    b = transformationmatrix[3] + p * transformationmatrix[5];

                    for (int k = 0; k < width; k++) {
                        ++i;

                        b2 = transformationmatrix[0] * i + a;
                        x = (int)b2;

                        a2 = transformationmatrix[1] * i + b;
                        y = (int)a2;

                        if (b2 >= 0 && a2 >= 0 && b2 < m_iWidth && a2 < m_iHeight) {
                            datastart = y * m_iStride + x * 4;

                            // A fully opaque source pixel takes the fill opacity as its alpha.
                            if (bytedata[datastart + 3] == 255) {
                                bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((opacity << 8 | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode);
                            }
                            else if (opacity == 255) {
                                // With full fill opacity, the source alpha is used as it is.
                                bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((bytedata[datastart + 3] << 8 | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode);
                            }
                            else {
                                // alpha*opacity is at most 65025, so masking with 0xff00 keeps
                                // product/256 already sitting in bits 8-15. The two later shifts
                                // by 8 then move it into bits 24-31. For example, alpha 200 and
                                // opacity 128 give 25600 = 0x6400, so the resulting alpha is 100.
                                bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((((bytedata[datastart + 3] * opacity) & 0xff00) | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode);
                            }
                        }
                    }
                }

                return;
            }

            int soffset;
            for (int j = height - 1; j >= 0; j--) {
                // Soft-mask row offset in background-rectangle coordinates, computed as at the
                // 24-bit loop.
                soffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);

                //Loop through the current row of pixels
                p = offsetY + j;
                i = offsetX - 1;
                a = transformationmatrix[2] * p + transformationmatrix[4];
                b = transformationmatrix[3] + p * transformationmatrix[5];

                for (int k = 0; k < width; k++) {
                    ++i;

                    b2 = transformationmatrix[0] * i + a;
                    x = (int)b2;

                    a2 = transformationmatrix[1] * i + b;
                    y = (int)a2;

                    if (b2 >= 0 && a2 >= 0 && b2 < m_iWidth && a2 < m_iHeight) {
                        datastart = y * m_iStride + x * 4;

                        // The three branches follow the same alpha rules as the mask-free loop
                        // above. The only difference is that the mask byte and dim value are
                        // passed as well.
                        if (bytedata[datastart + 3] == 255) {
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], dataSMask == null ? (byte)255 : dataSMask[soffset + k], ((opacity << 8 | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode, pDimValue);
                        }
                        else if (opacity == 255) {
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], dataSMask == null ? (byte)255 : dataSMask[soffset + k], ((bytedata[datastart + 3] << 8 | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode, pDimValue);
                        }
                        else {
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], dataSMask == null ? (byte)255 : dataSMask[soffset + k], ((((bytedata[datastart + 3] * opacity) & 0xff00) | bytedata[datastart + 2]) << 8 | bytedata[datastart + 1]) << 8 | bytedata[datastart], blendmode, pDimValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 1 bit per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="pDimValue">Dim value</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_1Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            int x;
            int soffset;
            byte opacity = pPDFGraphics.FillOpacity;
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            // The source column for every destination column is precomputed once as
            // (offsetX+j)*xScale truncated. Every row reuses it, since this scaled path has no
            // rotation.
            int i = offsetX;
            int[] a = new int[width];

            for (int j = 0; j < width; ++j) {
                a[j] = (int)((i++) * xScale);
            }

            int p; //POS
            var paletteentries7 = m_oPaletteEntries[0];
            var paletteentries8 = m_oPaletteEntries[1];

            int* bmpLine;
            var data = m_oData;

            // When nothing needs blending, palette colours are written directly over the
            // destination instead of going through ProcessColor.
            if (opacity == 255 && blendmode == Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal && pDimValue == -1 && dataSMask == null && m_eTransparencyFlags == MaskType.None) {
                for (int m = height - 1; m >= 0; m--) {
                    bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                    // Multiplication binds before the shift, so this is (source row * stride
                    // bytes) << 3, a bit index at the start of that source row. Adding the column
                    // gives the bit of the pixel.
                    p = (int)(offsetY + m * yScale) * m_iStride << 3;
                    for (int j = 0; j < width; ++j) {
                        x = p + a[j];
                        // (~x) & 7 equals 7 - x%8, so bits are read most significant first. For
                        // example, x = 10 reads byte 1 with mask 0x20. A clear bit selects palette
                        // entry 0 and a set bit selects entry 1.
                        bmpLine[j] = (data[x >> 3] & (1 << ((~x) & 0x07))) == 0 ? paletteentries7 : paletteentries8;
                    }
                }

                return;
            }

            // The two palette colours are rebuilt from fill opacity and dim value. Because of
            // that, the per-pixel call below passes -1 as its dim value.
            var tmp_Palette = BuildTempPalette(opacity, pDimValue);
            //0,255
            paletteentries7 = tmp_Palette[0];
            paletteentries8 = tmp_Palette[1];

            for (int m = height - 1; m >= 0; m--) {
                soffset = (pBmpRect.Y + m) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                p = (int)(offsetY + m * yScale) * m_iStride << 3;
                for (int j = 0; j < width; ++j) {
                    x = p + a[j];

                    // The soft mask is tested per pixel here. With a null mask, the shorter
                    // ProcessColor overload is used.
                    if (dataSMask == null) {
                        bmpLine[j] = APDFGraphics.ProcessColor(bmpLine[j], (data[x >> 3] & (1 << ((~x) & 0x07))) == 0 ? paletteentries7 : paletteentries8, blendmode);
                    }
                    else {
                        bmpLine[j] = APDFGraphics.ProcessColor(bmpLine[j], dataSMask == null ? (byte)255 : dataSMask[soffset + j], (data[x >> 3] & (1 << ((~x) & 0x07))) == 0 ? paletteentries7 : paletteentries8, blendmode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Mask type image loop for Nearest Neighbor interpolation, not rotated, 1 bit per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_Mask_1Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            int x;
            int i = offsetX;
            int[] offsetArray = new int[width];

            for (int j = 0; j < width; ++j) {
                offsetArray[j] = (int)((i++) * xScale);
            }

            int p; //POS
            var paletteentries7 = m_oPaletteEntries[0];
            var paletteentries8 = m_oPaletteEntries[1];

            int* bmpLine;
            var data = m_oData;

            for (int m = height - 1; m >= 0; m--) {
                bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                // Same bit addressing as the 1-bit image loop: byte row offset shifted left 3 to a
                // bit index, then the precomputed column added.
                p = (int)(offsetY + m * yScale) * m_iStride << 3;
                for (int j = 0; j < width; ++j) {
                    x = p + offsetArray[j];
                    // Palette entry 0 or 1 is combined with the destination through ProcessMask
                    // rather than ProcessColor.
                    bmpLine[j] = APDFGraphics.ProcessMask(bmpLine[j], (data[x >> 3] & (1 << ((~x) & 0x07))) == 0 ? paletteentries7 : paletteentries8);
                }
            }
        }

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 8 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="pDimValue">Dim value</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_8Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            byte opacity = pPDFGraphics.FillOpacity;
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            int x;
            int i = offsetX;
            int[] a = new int[width];

            for (int j = 0; j < width; ++j) {
                a[j] = (int)((i++) * xScale);
            }

            int soffset, p; //POS
            int* bmpLine;
            var data = m_oData;

            if (opacity == 255 && blendmode == Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal && pDimValue == -1 && dataSMask == null && m_eTransparencyFlags == MaskType.None) {
                for (int m = height - 1; m >= 0; m--) {
                    bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                    // One byte per pixel, so the row offset is a byte index and no shift is
                    // needed. Each byte indexes the palette directly.
                    p = (int)(offsetY + m * yScale) * m_iStride;

                    for (int j = 0; j < width; ++j) {
                        bmpLine[j] = m_oPaletteEntries[data[p + a[j]]];
                    }
                }

                return;
            }

            // Opacity and dim are applied through the temporary palette, so each pixel only needs
            // a lookup, and the dim argument below is -1.
            var tmp_Palette = BuildTempPalette(opacity, pDimValue);

            for (int m = height - 1; m >= 0; m--) {
                soffset = (pBmpRect.Y + m) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                p = (int)(offsetY + m * yScale) * m_iStride;

                if (dataSMask == null) {
                    for (int j = 0; j < width; ++j) {
                        bmpLine[j] = APDFGraphics.ProcessColor(bmpLine[j], tmp_Palette[data[p + a[j]]], blendmode);
                    }
                }
                else {
                    for (int j = 0; j < width; ++j) {
                        bmpLine[j] = APDFGraphics.ProcessColor(bmpLine[j], dataSMask == null ? (byte)255 : dataSMask[soffset + j], tmp_Palette[data[p + a[j]]], blendmode, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Mask type image loop for Nearest Neighbor interpolation, not rotated, 8 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_Mask_8Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            int p;
            int i = offsetX;
            int[] arrOffset = new int[width];

            for (int j = 0; j < width; ++j) {
                arrOffset[j] = (int)((i++) * xScale);
            }

            int* bmpLine;
            var data = m_oData;

            for (int m = height - 1; m >= 0; m--) {
                bmpLine = (int*)((byte*)bmpData.Scan0 + m * stride);
                // Byte row offset into the 8-bit source. Each byte selects a palette entry that
                // ProcessMask combines with the destination.
                p = (int)(offsetY + m * yScale) * m_iStride;

                for (int j = 0; j < width; ++j) {
                    bmpLine[j] = APDFGraphics.ProcessMask(bmpLine[j], m_oPaletteEntries[data[p + arrOffset[j]]]);
                }
            }
        }

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 24 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="bmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="pDimValue">Dim value</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_24Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData bmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            int opacity = pPDFGraphics.FillOpacity;
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            int i = offsetX;
            int[] a = new int[width];
            for (int j = 0; j < width; ++j) {
                // Multiplied by 3 so the table holds byte offsets of 24-bit pixels rather than
                // pixel indices.
                a[j] = (int)((i++) * xScale) * 3;
            }

            int p; //POS
            int* bmpLine;
            var data = m_oData;

            // No opacity, blending, dimming or mask is applied here, so the colour is written over
            // the destination with alpha forced to 255.
            if (opacity == 255 && blendmode == Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal && pDimValue == -1 && dataSMask == null) {
                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);
                    p = (int)(offsetY + j * yScale) * m_iStride;

                    for (int k = 0; k < width; ++k) {
                        // unchecked is needed because 0xff000000 is above int.MaxValue as a
                        // literal. The bits are the same either way.
                        bmpLine[k] = (data[p + a[k] + 2] * 256 | data[p + a[k] + 1]) * 256 | data[p + a[k]] | unchecked((int)0xff000000);
                    }
                }

                return;
            }

            if (pDimValue == -1 && dataSMask == null) {
                // Shifted once before the loops so each pixel only ORs it in as the alpha byte.
                opacity <<= 24;

                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);
                    p = (int)(offsetY + j * yScale) * m_iStride;

                    for (int k = 0; k < width; ++k) {
                        bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], opacity | (data[p + a[k] + 2] << 8 | data[p + a[k] + 1]) << 8 | data[p + a[k]], blendmode);
                    }
                }

                return;
            }

            // Same alpha placement as in the loop above. The soft-mask byte and dim value are
            // passed separately.
            opacity <<= 24;
            int soffset;

            for (int j = height - 1; j >= 0; j--) {
                soffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                bmpLine = (int*)((byte*)bmpData.Scan0 + j * stride);
                p = (int)(offsetY + j * yScale) * m_iStride;

                for (int k = 0; k < width; ++k) {
                    bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k],
                                                          dataSMask == null ? (byte)255 : dataSMask[soffset + k],
                                                          opacity | (data[p + a[k] + 2] << 8 | data[p + a[k] + 1]) << 8 | data[p + a[k]],
                                                          blendmode,
                                                          pDimValue);
                }
            }
        }

        /// <summary>
        /// Image loop for Nearest Neighbor interpolation, not rotated, 32 bits per pixel image data
        /// </summary>
        /// <param name="pPDFGraphics">Informatoin about fill opacity, blend mode etc.</param>
        /// <param name="pBmpRect">Bounding of image to be drawn</param>
        /// <param name="pBmpData">Image data storage</param>
        /// <param name="stride">Number fo data stored in single line of these data</param>
        /// <param name="pDimValue">Dim value</param>
        /// <param name="xScale">Scale value of image drawn by x</param>
        /// <param name="yScale">Scale value of image drawnb by y</param>
        /// <param name="offsetX">X offset to keep matrix precision</param>
        /// <param name="offsetY">Y offset to keep matrix precision</param>
        /// <param name="width">Width of image</param>
        /// <param name="height">Height of image</param>
        protected unsafe void Loop0_32Bit_NN(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Mirilix.Core.Graphics.BBRectangle pBmpRect, System.Drawing.Imaging.BitmapData pBmpData, int stride, int pDimValue, float xScale, float yScale, int offsetX, float offsetY, int width, int height) {
            int opac = pPDFGraphics.FillOpacity;
            var dataSMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            var blendmode = pPDFGraphics.BlendMode;

            int i = offsetX;
            int[] a = new int[width];

            for (int j = 0; j < width; ++j) {
                // Multiplied by 4 so the table holds byte offsets of 32-bit pixels.
                a[j] = (int)((i++) * xScale) * 4;
            }

            int p, y; //POS
            int* bmpLine;
            var data = m_oData;

            if (opac == 255 && blendmode == Mirilix.Core.Utilities.Graphics.BlendModeEnum.Normal && pDimValue == -1 && dataSMask == null) {
                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)pBmpData.Scan0 + j * stride);
                    p = (int)(offsetY + j * yScale) * m_iStride;

                    for (int k = 0; k < width; ++k) {
                        y = p + a[k];
                        // Fully opaque pixels are written directly. Partly transparent ones are
                        // blended by their own alpha.
                        if (data[y + 3] == 255) {
                            bmpLine[k] = ((data[y + 2] * 256) | data[y + 1]) * 256 | data[y] | unchecked((int)0xff000000);
                        }
                        else {
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((data[y + 3] << 8 | data[y + 2]) << 8 | data[y + 1]) << 8 | data[y], blendmode);
                        }
                    }
                }

                return;
            }

            if (pDimValue == -1 && dataSMask == null) {
                // Opacity is moved to bits 16-23, so alpha*opac carries product/256 in bits 24-31.
                // The 0xff0000 test below therefore means opacity 255.
                opac <<= 16;

                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)pBmpData.Scan0 + j * stride);
                    p = (int)(offsetY + j * yScale) * m_iStride;

                    for (int k = 0; k < width; ++k) {
                        y = p + a[k];
                        // With full opacity, the source alpha is kept as it is.
                        if (opac == 0xff0000) {
                            bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((data[y + 3] << 8 | data[y + 2]) << 8 | data[y + 1]) << 8 | data[y], blendmode);
                        }
                        else {
                            if (data[y + 3] == 255) {
                                // Shifting by 8 more places the opacity itself in the alpha byte
                                // for fully opaque source pixels.
                                bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], opac << 8 | (data[y + 2] << 8 | data[y + 1]) << 8 | data[y], blendmode);
                            }
                            else {
                                // Keeps only the top byte of alpha*opacity<<16. For example, alpha
                                // 200 and opacity 128 give 0x64000000, so the alpha is 100. Larger
                                // products pass int.MaxValue, but in the default unchecked context
                                // the wrapped bits are the same.
                                bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k], ((data[y + 3] * opac) & unchecked((int)0xff000000)) | (data[y + 2] << 8 | data[y + 1]) << 8 | data[y], blendmode);
                            }
                        }
                    }
                }

                return;
            }

            // With full opacity and no soft mask, only dimming remains. Source alpha is passed
            // unchanged with a mask byte of 255.
            if (opac == 255 && dataSMask == null) {
                for (int j = height - 1; j >= 0; j--) {
                    bmpLine = (int*)((byte*)pBmpData.Scan0 + j * stride);
                    p = (int)(offsetY + j * yScale) * m_iStride;

                    for (int k = 0; k < width; ++k) {
                        y = p + a[k];
                        bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k],
                                                              (byte)255,
                                                              ((data[y + 3] << 8 | data[y + 2]) << 8 | data[y + 1]) << 8 | data[y],
                                                              blendmode,
                                                              pDimValue);
                    }
                }

                return;
            }

            // Same alpha scaling as above: the top byte of alpha*opacity<<16 becomes the alpha.
            // Here even fully opaque source pixels take the scaled value.
            opac <<= 16;
            int soffset;
            for (int j = height - 1; j >= 0; j--) {
                // Soft-mask row offset in background-rectangle coordinates, as in the other loops.
                soffset = (pBmpRect.Y + j) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                bmpLine = (int*)((byte*)pBmpData.Scan0 + j * stride);
                p = (int)(offsetY + j * yScale) * m_iStride;

                for (int k = 0; k < width; ++k) {
                    y = p + a[k];
                    bmpLine[k] = APDFGraphics.ProcessColor(bmpLine[k],
                                                          dataSMask == null ? (byte)255 : dataSMask[soffset + k],
                                                          ((data[y + 3] * opac) & unchecked((int)0xff000000)) | (data[y + 2] << 8 | data[y + 1]) << 8 | data[y],
                                                          blendmode,
                                                          pDimValue);
                }
            }
        }
        #endregion

        #endregion
    }
}
