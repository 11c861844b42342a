using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities.GraphicsUtil;
using static DradeZa.PDFGraphics.Rendering.APDFGraphics;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Performs a draw image operation where the source image is very small.
    /// </summary>
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of grayscale images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Turns the image 180 degrees by reversing both axes. Columns come from precalcX,
            // which counts down. Rows are filled from the bottom up while the source row counts up
            // from offsetY.
            byte bFillOpa = pPDFGraphics.FillOpacity;
            // The branch tests below treat a null oBlendMask as no soft mask.
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            // The source column is the same for every row, so it is computed once per destination
            // column. For example, width 4, offsetX 0 and xScale 0.5 give hoffset 3, 2, 1, 0 and
            // entries 1, 1, 0, 0, so the row is read right to left. Here an entry is a bit
            // position within the source row. The last entry is (int)(-offsetX * xScale) and must
            // not truncate below zero, because nothing clamps it.
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult;
            int offset;
            int color0, color1, stride2;
            byte[] data;

            //data pointers
            {
                // This is a two-colour palette: a clear bit picks entry 0 and a set bit picks
                // entry 1.
                color0 = m_oPaletteEntries[0];
                color1 = m_oPaletteEntries[1];
                data = m_oData;

                // This path is taken only when fill opacity is 255, blend mode is 0, there is no
                // dimming, no soft mask and no transparency flag. Only then can the palette colour
                // overwrite the destination without reading it.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null && m_eTransparencyFlags == MaskType.None)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Destination rows run from height - 1 down to 0 while vcounter starts at
                        // 0. So the bottom row reads source row (int)offsetY, which flips the
                        // image vertically.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride << 3;

                        // yHeightMult parses as (row * m_iStride) << 3, the bit index where the
                        // source row starts. The row is truncated, so offsetY 2.7 reads row 2.
                        for (int x = 0; x < width; x++)
                        {
                            //put the color into the graphics.  only 2 colors, so this is easy.  extra step to actually check the bit rather than just trusting it
                            offset = yHeightMult + precalcX[x];
                            // Bits are read most significant first. Offset 10 is byte 1, and ~10 &
                            // 7 is 5, so the mask is 0x20, the third bit from the top.
                            tGraphicsData[x] = (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1;
                        }
                    }
                }
                else
                {
                    //temporary palette handling
                    int[] tempPalette = BuildTempPalette(bFillOpa, pDimParams);
                    // color0 and color1 come from BuildTempPalette with the fill opacity and dim
                    // parameters. pDimParams is not passed to ProcessColor anywhere in this
                    // method.
                    color0 = tempPalette[0];
                    color1 = tempPalette[1];

                    //we need blending! :(
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //redo the y mult stuffs
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        // stride2 indexes the soft mask, one byte per page pixel with rows
                        // BackgroundRectangle.Width long. With the bitmap at (10, 20), a width of
                        // 100 and y 3, the row starts at 23 * 100 + 10 = 2310, and column x reads
                        // 2310 + x.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride << 3;

                        for (int x = 0; x < width; x++)
                        {
                            //put the color into the graphics.  only 2 colors, so this is easy.  extra step to actually check the bit rather than just trusting it
                            offset = yHeightMult + precalcX[x];
                            // oBlendMask does not change during the call, so every pixel takes the
                            // same side of this test.
                            if (oBlendMask == null)
                            {
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1, eBlendMode);
                            }
                            else
                            {
                                // DimParams.None is passed because pDimParams was handed only to
                                // BuildTempPalette.
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255, (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1, eBlendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Applies the image as a mask with the same 180 degree sampling as Loop180_1Bit_NN. The
        /// raw palette entries go to ProcessMask. Fill opacity, blend mode, dim parameters and the
        /// soft mask are not read.
        /// </summary>
        protected unsafe void Loop180_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            // These are bit positions within a source row, reversed as in Loop180_1Bit_NN. The
            // entry for the last column must not truncate below zero.
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult;
            int offset;
            int color0, color1;
            byte[] data;

            //data pointers
            {
                color0 = m_oPaletteEntries[0];
                color1 = m_oPaletteEntries[1];
                data = m_oData;

                // Bottom-up destination rows against an ascending vcounter give the vertical half
                // of the turn.
                for (int y = height - 1; y >= 0; y--)
                {
                    int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                    //calc the y offset for pixel position second level optimization
                    yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride << 3;

                    for (int x = 0; x < width; x++)
                    {
                        offset = yHeightMult + precalcX[x];
                        // Most significant bit first. A clear bit picks palette entry 0.
                        tGraphicsData[x] = ProcessMask(tGraphicsData[x], (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1);
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of grayscale images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Each source pixel is one byte used as a palette index. Every byte value present in
            // m_oData needs a palette entry, or the lookup throws. Rotation works as in
            // Loop180_1Bit_NN.
            byte bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            // Here the entries are byte offsets within the source row, one byte per pixel.
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult, stride2;

            //data pointers
            {
                byte[] data = m_oData;

                // The palette colour overwrites the destination only when every effect is neutral
                // and no transparency flag is set.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null && m_eTransparencyFlags == MaskType.None)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    //y variable is bigger scope
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // yHeightMult is a byte offset here, not a bit offset as in the 1-bit
                        // loop.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                        //x variable is bigger scope
                        for (int x = 0; x < width; x++)
                        {
                            tGraphicsData[x] = m_oPaletteEntries[data[yHeightMult + precalcX[x]]];
                        }
                    }
                }
                else
                {
                    //temporary palette
                    int[] tempPalette = BuildTempPalette(bFillOpa, pDimParams);

                    // pDimParams goes only into tempPalette. The per-pixel calls below pass
                    // DimParams.None or take no dim argument.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        // stride2 is the start of this row in the page-sized soft mask. With the
                        // bitmap at (10, 20), a page width of 100 and y 3, it is 2310.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        //rendering w/ blends, we prefer no if statements inside the loop for speed, so we have 2 different loop operations and options for whether we need the blend mask or not.
                        if (oBlendMask == null)
                        {
                            //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                            for (int x = 0; x < width; x++)
                            {
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], tempPalette[data[yHeightMult + precalcX[x]]], eBlendMode);
                            }
                        }
                        else
                        {
                            //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                            for (int x = 0; x < width; x++)
                            {
                                // The mask byte for page column pBmpRect.X + x is read from
                                // oBlendMask[stride2 + x].
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255, tempPalette[data[yHeightMult + precalcX[x]]], eBlendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Mask variant of Loop180_8Bit_NN with the same sampling. It passes the unmodified palette
        /// entry to ProcessMask.
        /// </summary>
        protected unsafe void Loop180_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // These are byte offsets reversed right to left. The entry for the last column
                // must not truncate below zero.
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult;

            //data pointers
            {
                byte[] data = m_oData;

                // Bottom-up rows with an ascending vcounter flip vertically.
                for (int y = height - 1; y >= 0; y--)
                {
                    int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                    //calc the y offset for pixel position second level optimization
                    yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                    //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                    for (int x = 0; x < width; x++)
                    {
                        tGraphicsData[x] = ProcessMask(tGraphicsData[x], m_oPaletteEntries[data[yHeightMult + precalcX[x]]]);
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of RGB images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Declared as int so that the shift by 24 below can hold the opacity in the alpha
            // byte.
            int bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // Scaled by 3, each entry is the byte offset of a three-byte pixel. Width 4,
                // offsetX 0 and xScale 1 give 9, 6, 3, 0.
                precalcX[x] = (int)(hoffset-- * xScale) * 3;
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult, stride2;

            //data pointers
            {
                byte[] data = m_oData;

                // This test must stay ahead of the shifts below. After bFillOpa <<= 24 the value
                // no longer equals 255.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // Byte +2 goes to bits 16 to 23, +1 to bits 8 to 15 and +0 to bits 0
                            // to 7. 0xFF << 24 makes every written pixel fully opaque.
                            tGraphicsData[x] = ((((0xFF << 24) | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])))); //all lines are the same size, puts our colors in 1 at a time!
                        }
                    }
                }
                else if (pDimParams.IsNone && oBlendMask == null)
                {
                    //we'll use transparent color from background alpha to keep correct blends, but no pdimparams or oblendmask values, probably most common case
                    bFillOpa <<= 24;
                    // This branch is reached for a non-zero blend mode or an opacity below 255,
                    // with no dimming and no mask. bFillOpa now fills the alpha byte, so 128
                    // becomes 0x80000000. That value is negative as an int, but it ORs in
                    // unchanged.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            tGraphicsData[x] = ProcessColor(tGraphicsData[x], (bFillOpa | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])), eBlendMode);
                        }
                    }
                }
                else
                {
                    //most complex case
                    bFillOpa <<= 24;
                    // This branch is reached when dimming or a soft mask is present. The mask can
                    // still be null here, so the ternary supplies 255 for that case.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                        for (int x = 0; x < width; x++)
                        {
                            // There is no palette to fold dimming into, so pDimParams goes to
                            // ProcessColor directly.
                            tGraphicsData[x] = ProcessColor(tGraphicsData[x], (oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255), (bFillOpa | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])), eBlendMode, pDimParams);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of RGBA images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Declared as int so the opacity can be shifted into higher bytes below.
            int bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // Scaled by 4, each entry is the byte offset of a four-byte pixel. Width 3,
                // offsetX 0 and xScale 1 give 8, 4, 0.
                precalcX[x] = (int)(hoffset-- * xScale) * 4;
            }

            //precalc the positional offsets
            int vcounter = 0;

            //loop variables
            int yHeightMult, stride2, offset;

            //data pointers
            {
                byte[] data = m_oData;

                // This test must come before the shifts. Even on this path, pixels with alpha
                // below 255 are still blended.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // offset is set to the fourth byte of the pixel, the one placed in
                            // bits 24 to 31. The other channels are read at offset - 1, - 2 and -
                            // 3. C# evaluates operands left to right, so the assignment inside the
                            // first index runs before the later reads use offset.
                            if (data[offset = yHeightMult + precalcX[x] + 3] == 255)
                            {
                                // With source alpha 255 the pixel replaces the destination
                                // outright.
                                pPixel[x] = ((((0xFF << 24) | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])));
                            }
                            else
                            {
                                pPixel[x] = ProcessColor(pPixel[x], (data[offset] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3]), eBlendMode);
                            }
                        }
                    }
                }
                else if (pDimParams.IsNone && oBlendMask == null)
                {
                    //we'll use transparent color from background alpha to keep correct blends, but no pdimparams or oblendmask values, probably most common case
                    bFillOpa <<= 16;
                    // bFillOpa <<= 16 puts the opacity in bits 16 to 23. A product with an alpha
                    // byte then lands alpha * opacity / 256 in the top byte.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            offset = yHeightMult + precalcX[x] + 3;
                            // 0xFF0000 means full opacity. That reaches this branch only with a
                            // non-zero blend mode, so the source alpha passes through unchanged.
                            if (bFillOpa == 0xFF0000)
                            {
                                pPixel[x] = ProcessColor(pPixel[x], (data[offset] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3]), eBlendMode);
                            }
                            else
                            {
                                if (data[offset] == 255)
                                {
                                    // Shifting by 8 more moves the opacity into the alpha byte, so
                                    // 128 gives 0x80000000.
                                    pPixel[x] = ProcessColor(pPixel[x], (bFillOpa << 8 | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode);
                                }
                                else
                                {
                                    // For example, alpha 200 and opacity 128 give 200 * 0x800000 =
                                    // 0x64000000, and the top byte is 100 = 200 * 128 / 256.
                                    // Products pass int.MaxValue, up to 0xFD020000 here. This
                                    // relies on unchecked int arithmetic, and the mask keeps only
                                    // the top byte.
                                    pPixel[x] = ProcessColor(pPixel[x], ((data[offset] * bFillOpa & (0xFF << 24)) | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode);
                                }
                            }
                        }
                    }
                }
                else if (bFillOpa == 255 && oBlendMask == null)
                {
                    //fill opacity is 255 (fully opaque) but we have a pdimparams, no blend mask, also kind of an easy one
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // This branch is reached with full opacity, no mask and some dimming. The
                        // source alpha is kept, and 255 stands in for the mask value.
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // offset is assigned inside the first index and read by the later
                            // ones, as in the first branch.
                            pPixel[x] = ProcessColor(pPixel[x], 255, ((data[offset = yHeightMult + precalcX[x] + 3] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode, pDimParams);
                        }
                    }
                }
                else
                {
                    //most complex of all possible cases!
                    bFillOpa <<= 16;
                    // What is left is a soft mask, or dimming combined with an opacity below 255.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + vcounter++ * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // Alpha is scaled by opacity as in the second branch. The ternary
                            // gives 255 when only dimming brought us here.
                            pPixel[x] = ProcessColor(pPixel[x],
                                                                oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255,
                                                                ((data[offset = yHeightMult + precalcX[x] + 3] * bFillOpa & (0xFF << 24)) | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])),
                                                                eBlendMode,
                                                                pDimParams);
                        }
                    }
                }
            }
        }





        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of grayscale images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180Flip_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // This mirrors left to right only. Columns are reversed through precalcX as in
            // Loop180_1Bit_NN, but destination row y reads source row (int)(offsetY + y * yScale),
            // so rows keep their order. The rest matches Loop180_1Bit_NN.
            byte bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // The entry for the last column, (int)(-offsetX * xScale), must not truncate below
                // zero.
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //loop variables
            int yHeightMult;
            int offset;
            int color0, color1, stride2;
            byte[] data;

            //data pointers
            {
                color0 = m_oPaletteEntries[0];
                color1 = m_oPaletteEntries[1];
                data = m_oData;

                // The direct palette write needs every effect neutral and no transparency flag.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null && m_eTransparencyFlags == MaskType.None)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // The source row depends only on y, so running bottom-up does not change
                        // which row is read.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride << 3;

                        for (int x = 0; x < width; x++)
                        {
                            //put the color into the graphics.  only 2 colors, so this is easy.  extra step to actually check the bit rather than just trusting it
                            offset = yHeightMult + precalcX[x];
                            // Most significant bit first. A clear bit picks color0.
                            tGraphicsData[x] = (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1;
                        }
                    }
                }
                else
                {
                    //temporary palette handling
                    int[] tempPalette = BuildTempPalette(bFillOpa, pDimParams);
                    // The palette from BuildTempPalette holds opacity and dimming. ProcessColor
                    // gets DimParams.None below.
                    color0 = tempPalette[0];
                    color1 = tempPalette[1];

                    //we need blending! :(
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //redo the y mult stuffs
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                        // stride2 is this row's start in the page-sized soft mask: (pBmpRect.Y +
                        // y) * BackgroundRectangle.Width + pBmpRect.X.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride << 3;

                        for (int x = 0; x < width; x++)
                        {
                            //put the color into the graphics.  only 2 colors, so this is easy.  extra step to actually check the bit rather than just trusting it
                            offset = yHeightMult + precalcX[x];
                            if (oBlendMask == null)
                            {
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1, eBlendMode);
                            }
                            else
                            {
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255, (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1, eBlendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Mask variant of Loop180Flip_1Bit_NN. Columns are reversed and rows keep their order, and
        /// raw palette entries go to ProcessMask.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //loop variables
            int yHeightMult;
            int offset;
            int color0, color1;
            byte[] data;

            //data pointers
            {
                color0 = m_oPaletteEntries[0];
                color1 = m_oPaletteEntries[1];
                data = m_oData;

                for (int y = height - 1; y >= 0; y--)
                {
                    int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                    //calc the y offset for pixel position second level optimization
                    yHeightMult = (int)(offsetY + y * yScale) * m_iStride << 3;

                    for (int x = 0; x < width; x++)
                    {
                        //put the color into the graphics.  only 2 colors, so this is easy.  extra step to actually check the bit rather than just trusting it
                        offset = yHeightMult + precalcX[x];
                        // Bit order as in Loop180_1Bit_NN.
                        tGraphicsData[x] = ProcessMask(tGraphicsData[x], (data[offset >> 3] & (1 << (~offset & 7))) == 0 ? color0 : color1);
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of grayscale images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180Flip_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Horizontal mirror of an 8-bit palette image. Row y reads source row (int)(offsetY +
            // y * yScale), and every byte value present needs a palette entry.
            byte bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //loop variables
            int yHeightMult, stride2;

            //data pointers
            {
                byte[] data = m_oData;

                // Direct palette write only when all effects are neutral and no transparency flag
                // is set.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null && m_eTransparencyFlags == MaskType.None)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                        for (int x = 0; x < width; x++)
                        {
                            tGraphicsData[x] = m_oPaletteEntries[data[yHeightMult + precalcX[x]]];
                        }
                    }
                }
                else
                {
                    //temporary palette
                    int[] tempPalette = BuildTempPalette(bFillOpa, pDimParams);

                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        // yHeightMult depends on y alone, so loop direction does not matter.
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        //rendering w/ blends, we prefer no if statements inside the loop for speed, so we have 2 different loop operations and options for whether we need the blend mask or not.
                        if (oBlendMask == null)
                        {
                            //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                            for (int x = 0; x < width; x++)
                            {
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], tempPalette[data[yHeightMult + precalcX[x]]], eBlendMode);
                            }
                        }
                        else
                        {
                            //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                            for (int x = 0; x < width; x++)
                            {
                                // pDimParams went only to BuildTempPalette, hence DimParams.None
                                // here.
                                tGraphicsData[x] = ProcessColor(tGraphicsData[x], oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255, tempPalette[data[yHeightMult + precalcX[x]]], eBlendMode, DimParams.None);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Mask variant of Loop180Flip_8Bit_NN, using unmodified palette entries.
        /// </summary>
        protected unsafe void Loop180Flip_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                precalcX[x] = (int)(hoffset-- * xScale);
            }

            //loop variables
            int yHeightMult;

            //data pointers
            {
                byte[] data = m_oData;

                for (int y = height - 1; y >= 0; y--)
                {
                    int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                    //calc the y offset for pixel position second level optimization
                    yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                    //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                    for (int x = 0; x < width; x++)
                    {
                        // Each source byte indexes m_oPaletteEntries directly.
                        tGraphicsData[x] = ProcessMask(tGraphicsData[x], m_oPaletteEntries[data[yHeightMult + precalcX[x]]]);
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of RGB images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180Flip_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Horizontal mirror of three-byte pixels. It is declared as int so the opacity can be
            // shifted into the alpha byte.
            int bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // These are byte offsets of three-byte pixels, reversed right to left.
                precalcX[x] = (int)(hoffset-- * xScale) * 3;
            }

            //loop variables
            int yHeightMult, stride2;

            //data pointers
            {
                byte[] data = m_oData;

                // This must be tested before bFillOpa is shifted below.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // Byte +2 goes to bits 16 to 23 and byte +0 to bits 0 to 7, with the
                            // alpha byte forced to 255.
                            tGraphicsData[x] = ((((0xFF << 24) | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])))); //all lines are the same size, puts our colors in 1 at a time!
                        }
                    }
                }
                else if (pDimParams.IsNone && oBlendMask == null)
                {
                    //we'll use transparent color from background alpha to keep correct blends, but no pdimparams or oblendmask values, probably most common case
                    bFillOpa <<= 24;
                    // This branch is reached for a non-zero blend mode or an opacity below 255,
                    // without dimming or a mask.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            tGraphicsData[x] = ProcessColor(tGraphicsData[x], (bFillOpa | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])), eBlendMode);
                        }
                    }
                }
                else
                {
                    //most complex case
                    bFillOpa <<= 24;
                    // Dimming or a mask is present. The ternary gives 255 when the mask is null.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        int* tGraphicsData = (int*)((byte*)bmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        //look up the pixel color from the palette thru the data, and put it in the graphics buffer
                        for (int x = 0; x < width; x++)
                        {
                            // pDimParams goes straight to ProcessColor, since there is no palette.
                            tGraphicsData[x] = ProcessColor(tGraphicsData[x], (oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255), (bFillOpa | (data[yHeightMult + precalcX[x] + 2] << 16 | data[yHeightMult + precalcX[x] + 1] << 8 | data[yHeightMult + precalcX[x]])), eBlendMode, pDimParams);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// function is extremely specialized for speedy rendering of 180 degree rotation of RGBA images.
        /// note, because of many loop-invariants, talking about the code just will be a mess, better to just walk through it for yourself.  lol.
        /// </summary>
        protected unsafe void Loop180Flip_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData pBmpData, int stride, DimParams pDimParams, float xScale, float yScale, int offsetX, float offsetY, int width, int height)
        {
            // Horizontal mirror of four-byte pixels. The branches and alpha arithmetic match
            // Loop180_32Bit_NN.
            int bFillOpa = pPDFGraphics.FillOpacity;
            byte[] oBlendMask = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData; //if we have a soft mask and it has already been baked into the data we'll just set it to NULL so it doesnt screw up the render loops
            BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;

            //precalc the positional offsets
            int hoffset = width - 1 - offsetX;
            int[] precalcX = new int[width];
            for (int x = 0; x < width; x++)
            {
                // These are byte offsets of four-byte pixels. Width 3, offsetX 0 and xScale 1 give
                // 8, 4, 0.
                precalcX[x] = (int)(hoffset-- * xScale) * 4;
            }

            //loop variables
            int yHeightMult, stride2, offset;

            //data pointers
            {
                byte[] data = m_oData;

                // This test must precede the shifts of bFillOpa.
                if (bFillOpa == 255 && eBlendMode == 0 && pDimParams.IsNone && oBlendMask == null)
                {
                    //simple and non blended, we can do it as raw as it gets!
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // offset is assigned to the alpha byte here and then read by the
                            // following indices, relying on left-to-right evaluation.
                            if (data[offset = yHeightMult + precalcX[x] + 3] == 255)
                            {
                                pPixel[x] = ((((0xFF << 24) | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])));
                            }
                            else
                            {
                                pPixel[x] = ProcessColor(pPixel[x], (data[offset] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3]), eBlendMode);
                            }
                        }
                    }
                }
                else if (pDimParams.IsNone && oBlendMask == null)
                {
                    //we'll use transparent color from background alpha to keep correct blends, but no pdimparams or oblendmask values, probably most common case
                    bFillOpa <<= 16;
                    // The opacity now sits in bits 16 to 23, so 0xFF0000 below means full opacity.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            offset = yHeightMult + precalcX[x] + 3;
                            if (bFillOpa == 0xFF0000)
                            {
                                pPixel[x] = ProcessColor(pPixel[x], (data[offset] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3]), eBlendMode);
                            }
                            else
                            {
                                if (data[offset] == 255)
                                {
                                    // With source alpha 255, the opacity alone becomes the alpha
                                    // byte.
                                    pPixel[x] = ProcessColor(pPixel[x], (bFillOpa << 8 | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode);
                                }
                                else
                                {
                                    // The top byte becomes alpha * opacity / 256, so alpha 200 and
                                    // opacity 128 give 100. The product can exceed int.MaxValue
                                    // and relies on unchecked arithmetic.
                                    pPixel[x] = ProcessColor(pPixel[x], ((data[offset] * bFillOpa & (0xFF << 24)) | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode);
                                }
                            }
                        }
                    }
                }
                else if (bFillOpa == 255 && oBlendMask == null)
                {
                    //fill opacity is 255 (fully opaque) but we have a pdimparams, no blend mask, also kind of an easy one
                    for (int y = height - 1; y >= 0; y--)
                    {
                        // Full opacity and no mask, so dimming is what brought us here. The source
                        // alpha is kept.
                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            pPixel[x] = ProcessColor(pPixel[x], 255, ((data[offset = yHeightMult + precalcX[x] + 3] << 24 | data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])), eBlendMode, pDimParams);
                        }
                    }
                }
                else
                {
                    //most complex of all possible cases!
                    bFillOpa <<= 16;
                    // A soft mask is present, or dimming with an opacity below 255.
                    for (int y = height - 1; y >= 0; y--)
                    {
                        //stuff for the blend masks, gonna redo the values we set above since we're going to change them
                        stride2 = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;

                        int* pPixel = (int*)((byte*)pBmpData.Scan0 + y * stride); //the graphics data is where our output colors go, and the byte offset of the y

                        //calc the y offset for pixel position second level optimization
                        yHeightMult = (int)(offsetY + y * yScale) * m_iStride;

                        for (int x = 0; x < width; x++)
                        {
                            // The ternary supplies 255 in the dim-only case.
                            pPixel[x] = ProcessColor(pPixel[x],
                                                                    oBlendMask != null ? oBlendMask[stride2 + x] : (byte)255,
                                                                    ((data[offset = yHeightMult + precalcX[x] + 3] * bFillOpa & (0xFF << 24)) | (data[offset - 1] << 16 | data[offset - 2] << 8 | data[offset - 3])),
                                                                    eBlendMode,
                                                                    pDimParams);
                        }
                    }
                }
            }
        }
    }
}
