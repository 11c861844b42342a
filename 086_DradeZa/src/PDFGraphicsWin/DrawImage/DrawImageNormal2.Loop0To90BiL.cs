/*
 * Resamples the class's source image (m_oData, rows of m_iStride bytes, m_iWidth by m_iHeight
 * pixels) into a locked 32-bit bitmap with bilinear interpolation, with one method per source bit
 * depth and orientation: straight, vertically flipped, or turned so that destination columns walk
 * source rows. Each method first fills per-column arrays with left and right source offsets and a
 * fractional weight, and pulls back the offsets that would pass the image edge. It then visits
 * destination scan lines from last to first and mixes four neighbouring source pixels. A ColorType
 * picked once per call decides whether results are stored directly or passed to ProcessColor with
 * the blend mode, soft mask byte and dim parameters.
 */
#region Using

using System;
using System.Drawing.Imaging;

using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;

using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Core.Utilities;

using static DradeZa.PDFGraphics.DimParams;
using static DradeZa.PDFGraphics.Rendering.APDFGraphics;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

#endregion

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /*
    Processing an image bilinear is very time-consuming. Loading the single bitmap data is especially the crucial part.

    To speed up the process we
    -build a one-dimensional arrays on the horizontal and vertical axis for left/top, right/bottom positions and opacities.
    Replaces the variable for loop0 and loop90
    */

    public partial class DrawImageNormal2 : DrawImageTiny
    {
        #region Functions

        /// <summary>
        /// Straight, not flipped, 32-bit path: destination pixel (x, y) samples source point
        /// ((offsetX + x) * xScale, offsetY + y * yScale), so source rows keep the destination
        /// order. The four bytes of each source pixel feed bits 0–7, 8–15, 16–23 and the alpha byte
        /// of the written int, in that order. Weights are in sixteenths per axis, so the four
        /// products always add up to 256 and every channel sum fits in 0..0xFF00.
        /// </summary>
        protected unsafe void Loop0_32Bit_BiL(
            DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData,
            Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            int lFillOpacity = pPDFGraphics.FillOpacity;
            // The graphics-state soft mask is dropped when the image carries its own SMask flag.
            // Otherwise it is taken as given, and a null here later means the mask byte 255 is
            // passed in the Full case.
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            // Full is needed as soon as dim parameters or a soft mask apply, because only the
            // five-argument ProcessColor takes them. Mid covers partial fill opacity or a
            // non-Normal blend mode. Simple remains for opaque Normal drawing, where opaque pixels
            // can be stored without ProcessColor.
            if (!pDimParams.IsNone || tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                eColorType = ColorType.Mid;
            }
            // Moves the fill opacity to the 0xFF00 scale of the interpolated sums, so 255 becomes
            // 0xFF00 and the later checks against 0 and 0xFF00 compare like with like.
            lFillOpacity <<= 8;

            // Per destination column: the byte offset of the left source pixel inside a row, the
            // byte offset of its right neighbour, and the horizontal weight of the right neighbour
            // in sixteenths. These are built once per call and reused for every row.
            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lXScale; //no need to increment part with bitshift left in loop

            int lX = offsetX;
            for (int x = 0; x < width; x++, lX++)
            {
                // The source position is recomputed from the column number on every step instead
                // of adding xScale repeatedly, so float error does not build up across a wide row.
                lXScale = lX * xScale; // incrementPosX = incrementPosX + xScale
                pLeftIndexA[x] = (Int32)lXScale * 4; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[x] = pLeftIndexA[x] + 4;  // valid index of image pixel "up ; right"
                // The fraction is kept in sixteenths, 0..15. Example: lXScale 3.7 gives left
                // offset 12, right offset 16 and ratio (byte)11.2 = 11, so the right pixel weighs
                // 11/16 and the left 5/16.
                pRatioA[x] = (byte)((lXScale - (Int32)lXScale) * 16f);
            }
            // Attn: within certain size limits we exceed the maximum image height or width.

            for (int x = width - 1; x > -1; x--)
            {
                // Scans back from the last column while the right neighbour lies at or past the
                // row end (m_iWidth * 4 bytes), making those columns sample only their left pixel
                // with ratio 0. The first column found inside ends the scan, so only a trailing
                // run of columns is corrected. Example: m_iWidth 10 and lXScale 9.5 give right
                // offset 40, which is not below 40 and is pulled back to 36.
                if (pRightIndexA[x] < (m_iWidth*4))
                {
                    break;
                }

                pRightIndexA[x] = pLeftIndexA[x]; // to low, to axis position ; original position
                pRatioA[x] = 0;
            }

            byte[] lMetaData = m_oData;
            // Destination scan lines are visited from the last to the first. Each row y takes its
            // source row from y itself, so the image is not flipped here, unlike the Flip methods
            // that count lPosY up from 0.
            for (int y = height - 1; y >= 0; y--)
            {
                // Index of this row's first entry in the per-background soft mask array: rows of
                // BackgroundRectangle.Width bytes, shifted by the bitmap rectangle's position. The
                // column x is added where the mask is read.
                lOffTmpBack = (pBmpRect.Y + y) * ltempBackWidth + pBmpRect.X;
                // Scan line start from the bitmap's own stride; pixels are handled as 32-bit ints,
                // so lpCurrScan[x] is destination column x.
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (y * stride));

                float lfLowerPosY = offsetY + y * yScale; //original source, no rounding errors
                Int32 lLowerIdxY = (Int32)lfLowerPosY;  //dst: lower right index(Ylower,Xright)
                Int32 lUpperIdxY = lLowerIdxY + 1;

                // When the first row is the image's last row, the next row would lie outside the
                // data, so both rows are the same and the interpolation only mixes horizontally.
                if (lUpperIdxY == m_iHeight) //edge render condition with pLowerRightIndexA[x] = pLeftIndexA[x];
                {
                    lUpperIdxY = lLowerIdxY;
                }

                // Vertical weight of the second row in sixteenths (0..15); the first row gets 16
                // minus that.
                Int32 lRatioLowerY = (Int32)((lfLowerPosY - lLowerIdxY) * 16f);
                Int32 lRatioUpperY = 16 - lRatioLowerY;

                // From here on both row variables are byte offsets to the start of their source
                // rows, and the per-column byte offsets are added to them.
                lLowerIdxY *= m_iStride; //dst: lower left index
                lUpperIdxY *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    Int32 lRatioLeftX = pRatioA[x];

                    // lMulDRatio weighs (left, first row), lMulLRatio (left, second row),
                    // lMulULRatio (right, first row) and lMulURRatio (right, second row), and the
                    // four add up to 256. Example: ratio x 11 and ratio y 0 give 80, 0, 176 and 0.
                    Int32 lMulULRatio = lRatioLeftX * lRatioUpperY;
                    Int32 lMulURRatio = lRatioLeftX * lRatioLowerY;

                    Int32 lLowerLeft = pLeftIndexA[x];
                    Int32 lLowerRight = pRightIndexA[x];

                    Int32 lInvLeftX = 16 - lRatioLeftX;

                    Int32 lMulLRatio = lInvLeftX * lRatioLowerY;
                    Int32 lMulDRatio = lInvLeftX * lRatioUpperY;

                    //0x000000FF,  ComponentIntensity = RGB*Alpha[16*16]; 
                    Int32 lOffsetLUX, lOffsetLUY, lOffsetLDX, lOffsetLDY;

                    // The + terms bind before &, so the whole weighted sum is masked with 0xFF00,
                    // keeping its integer part over 256, and the shift moves it into bits 0–7.
                    // Example with weights 80 and 176 on bytes 100 and 200: 8000 + 35200 = 43200 =
                    // 0xA8C0, masked to 0xA800, shifted to 168 (the exact 168.75 is truncated).
                    // The assignments inside the indexers store the four offsets for the other
                    // channels.
                    Int32 lBlue = (lMetaData[lOffsetLUX = lLowerIdxY + lLowerLeft] * lMulDRatio +
                        //left upper  Y, left X
                        lMetaData[lOffsetLDY = lUpperIdxY + lLowerLeft] * lMulLRatio +
                        lMetaData[lOffsetLUY = lLowerIdxY + lLowerRight] * lMulULRatio +
                        lMetaData[lOffsetLDX = lUpperIdxY + lLowerRight] * lMulURRatio & 0xFF00) >> 8; //65280

                    // Green needs no shift: the masked sum already sits in bits 8–15.
                    Int32 lGreen = (lMetaData[lOffsetLUX + 1] * lMulDRatio +
                        lMetaData[lOffsetLDY + 1] * lMulLRatio +
                        lMetaData[lOffsetLUY + 1] * lMulULRatio +
                        lMetaData[lOffsetLDX + 1] * lMulURRatio & 0xFF00); //65280

                    // Multiplying by 0x100 moves the masked sum from bits 8–15 to bits 16–23 for
                    // red.
                    Int32 lRed = (lMetaData[lOffsetLUX + 2] * lMulDRatio +
                        lMetaData[lOffsetLDY + 2] * lMulLRatio +
                        lMetaData[lOffsetLUY + 2] * lMulULRatio +
                        lMetaData[lOffsetLDX + 2] * lMulURRatio & 0xFF00) * 0x100; //FF*16*16*100

                    Int32 lAlpha;
                    // With fill opacity 0 the destination pixel is left untouched.
                    if (lFillOpacity != 0)
                    {
                        // Alpha, is either image mask or a transparency image
                        if (lFillOpacity == 0xFF00)
                        {
                            // Full fill opacity: the interpolated source alpha is moved from bits
                            // 8–15 to bits 24–31. For 0xFF00 the product passes Int32.MaxValue,
                            // and in the default unchecked context the wrapped value is still
                            // 0xFF000000.
                            lAlpha = (lMetaData[lOffsetLUX + 3] * lMulDRatio +
                                lMetaData[lOffsetLDY + 3] * lMulLRatio +
                                lMetaData[lOffsetLUY + 3] * lMulULRatio +
                                lMetaData[lOffsetLDX + 3] * lMulURRatio & 0xFF00) * 0x10000;
                        }
                        else
                        {
                            // Partial fill opacity: the interpolated alpha stays on the 0xFF00
                            // scale, so it can be tested for fully transparent and fully opaque
                            // before scaling.
                            lAlpha = lMetaData[lOffsetLUX + 3] * lMulDRatio +
                                lMetaData[lOffsetLDY + 3] * lMulLRatio +
                                lMetaData[lOffsetLUY + 3] * lMulULRatio +
                                lMetaData[lOffsetLDX + 3] * lMulURRatio & 0xFF00;

                            if (lAlpha == 0)
                            {
                                // A fully transparent sample leaves the destination pixel as it
                                // was.
                                continue;
                            }

                            // Opaque samples take the fill opacity as alpha. Otherwise both 8.8
                            // values are multiplied and the top byte is kept. Example: alpha
                            // 0x8000 (128) times fill 0x8000 (128) is 0x40000000, so alpha 64.
                            // Larger products can pass Int32.MaxValue, and the wrapped bits still
                            // leave the right top byte.
                            lAlpha = lAlpha == 0xFF00 ? lFillOpacity * 0x10000 : (lAlpha * lFillOpacity) & unchecked((int)0xFF000000);
                        }

                        switch (eColorType)
                        {
                            case ColorType.Simple:
                                // Only a fully opaque result skips ProcessColor; a partially
                                // transparent source pixel still has to be mixed with the existing
                                // destination pixel.
                                if (lAlpha == unchecked((int)0xFF000000))
                                {
                                    lpCurrScan[x] = unchecked((int)0xFF000000) | (lRed | lGreen | lBlue);
                                }
                                else
                                {
                                    lpCurrScan[x] = ProcessColor(lpCurrScan[x], lAlpha | (lRed | lGreen | lBlue), eBlendMode);
                                }
                                break;
                            case ColorType.Mid:
                                lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                    lAlpha | (lRed | lGreen | lBlue), eBlendMode);
                                break;
                            case ColorType.Full:
                                // Full case: the soft mask byte at this pixel's background
                                // position is passed along, or 255 when no mask applies, together
                                // with the dim parameters.
                                lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                    tempSMaskData != null ? tempSMaskData[lOffTmpBack + x] : (Byte)255,
                                    lAlpha | (lRed | lGreen | lBlue), eBlendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1-bit source, vertically flipped: pixels are packed eight per byte, with the first pixel
        /// in the highest bit. Coverage of the four neighbouring bits is interpolated as a float
        /// between 0 and 1 and turned into a color through m_oAlaisPalette. In this method the fill
        /// opacity only selects the ColorType, and pDimParams is not used.
        /// </summary>
        protected unsafe void Loop0Flip_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            byte lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            // Unlike the 32-bit path, dim parameters play no part here, and any transparency flag
            // other than None forces at least Mid.
            if (tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            // Horizontal weights are kept as floats here instead of sixteenths.
            Single[] pOpacityA = new Single[width];
            Single lXScale; //no need to increment part with bitshift left in loop

            int lX = offsetX;
            for (int x = 0; x < width; x++, lX++)
            {
                lXScale = lX * xScale; // incrementPosX = incrementPosX + xScale
                // Indices are pixel numbers, not bytes; the byte and bit for each pixel are worked
                // out in the inner loop.
                pLeftIndexA[x] = (Int32)lXScale; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[x] = pLeftIndexA[x] + 1;  // valid index of image pixel "up ; right"
                pOpacityA[x] = lXScale - pLeftIndexA[x];
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int x = width - 1; x > -1; x--)
            {
                // Same trailing clamp as in the other methods, but against m_iWidth, because the
                // indices are still pixel numbers.
                if (pRightIndexA[x] < m_iWidth)
                {
                    break;
                }

                pRightIndexA[x] = pLeftIndexA[x]; // to low, position is redundant with Ratios
                pOpacityA[x] = 0; //correction use only left pixel
            }

            // lPosY counts source rows upward while y runs from the last scan line down. The last
            // scan line therefore samples source row offsetY and the first samples offsetY +
            // (height - 1) * yScale, which is the vertical flip.
            int lPosY = 0;
            byte[] lMetaData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                lOffTmpBack = (pBmpRect.Y + y) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (y * stride));

                float lfLowerPosY = offsetY + lPosY++ * yScale; //original source, no rounding errors
                int lLowerIdxY = (int)lfLowerPosY;  //dst: lower right index(Ylower,Xright)
                int lUpperIdxY = lLowerIdxY + 1;

                if (lUpperIdxY == m_iHeight) //edge render condition with lpDstRightIndexA[x] = lpDstLeftIndexA[x];
                {
                    lUpperIdxY = lLowerIdxY;
                }

                // Float weights of the second and the first source row; they sum to 1.
                float lOpDiffLowerY = lfLowerPosY - lLowerIdxY;
                float lOpDiffUpperY = 1f - lOpDiffLowerY;

                lLowerIdxY *= m_iStride; //dst: lower left index
                lUpperIdxY *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    float lOpDiffLeftX = pOpacityA[x];
                    float lOpDiffRightX = 1f - lOpDiffLeftX;

                    int lLowerLeft = pLeftIndexA[x];
                    int lLowerRight = pRightIndexA[x];

                    // Bit mask for the pixel inside its byte, highest bit first: ~index & 7 equals
                    // 7 - index % 8. Example: index 10 gives 1 << 5 = 0x20 in byte 10 >> 3 = 1.
                    Int32 lShiftLowerLeft = 1 << (~lLowerLeft & 0x07);
                    Int32 lShiftLowerRight = 1 << (~lLowerRight & 0x07);
                    lLowerLeft >>= 3;
                    lLowerRight >>= 3;

                    // Adds the weight of each neighbour whose bit is set, so lValue is the covered
                    // share between 0 and 1, and clear bits add nothing. Example: with only the
                    // two left pixels set and right weight 0.25, lValue is 0.75 whatever the row
                    // weights.
                    float lValue = ((lMetaData[lLowerIdxY + lLowerLeft] & lShiftLowerLeft) == 0 ?
                        0f : lOpDiffRightX * lOpDiffUpperY) +
                        ((lMetaData[lUpperIdxY + lLowerLeft] & lShiftLowerLeft) == 0 ?
                        0f : lOpDiffRightX * lOpDiffLowerY) +
                        ((lMetaData[lLowerIdxY + lLowerRight] & lShiftLowerRight) == 0 ?
                        0f : lOpDiffLeftX * lOpDiffUpperY) +
                        ((lMetaData[lUpperIdxY + lLowerRight] & lShiftLowerRight) == 0 ?
                        0f : lOpDiffLeftX * lOpDiffLowerY);

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Coverage is scaled to an index 0..100, so m_oAlaisPalette is read at
                            // up to 101 positions; a coverage of 0.75 reads entry 75.
                            lpCurrScan[x] = m_oAlaisPalette[(int)(lValue * 100)];
                            break;
                        case ColorType.Mid:
                            lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                m_oAlaisPalette[(int)(lValue * 100)], eBlendMode);
                            break;
                        case ColorType.Full:
                            lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                tempSMaskData != null ? tempSMaskData[lOffTmpBack + x] : (Byte)255,
                                m_oAlaisPalette[(int)(lValue * 100)], eBlendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 8-bit source, vertically flipped: each source byte indexes a palette built for this
        /// call, and the four palette colors are interpolated channel by channel in sixteenths,
        /// including alpha for Mid and Full. Rows, flip and clamps follow Loop0Flip_1Bit_BiL, with
        /// one byte per pixel.
        /// </summary>
        protected unsafe void Loop0Flip_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            byte lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            if (tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }

            // Fill opacity and dims go into BuildTempPalette, which is why the ProcessColor calls
            // below pass DimParams.None. Entries are read as packed ints: channel bytes in bits
            // 0–7, 8–15 and 16–23, and alpha in bits 24–31.
            Int32[] lPal = BuildTempPalette(lFillOpacity, pDimParams);

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lXScale; //no need to increment part with bitshift left in loop

            int lX = offsetX;
            for (int x = 0; x < width; x++, lX++)
            {
                lXScale = lX * xScale; // incrementPosX = incrementPosX + xScale
                pLeftIndexA[x] = (Int32)lXScale; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[x] = pLeftIndexA[x] + 1;  // valid index of image pixel "up ; right"
                pRatioA[x] = (byte)((lXScale - (Int32)lXScale) * 16f);
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int x = width - 1; x > -1; x--)
            {
                // The column indices are byte offsets and pixel numbers at once, so the clamp
                // compares with m_iWidth directly.
                if (pRightIndexA[x] < m_iWidth)
                {
                    break;
                }

                pRightIndexA[x] = pLeftIndexA[x]; // to low, position is redundant with Ratios
                pRatioA[x] = 0; //correction use only left pixel
            }

            int lPosY = 0;
            byte[] lMetaData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                lOffTmpBack = (pBmpRect.Y + y) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (y * stride));

                float lfLowerPosY = offsetY + lPosY++ * yScale; //original source, no rounding errors
                Int32 lLowerIdxY = (Int32)lfLowerPosY;  //dst: lower right index(Ylower,Xright)
                Int32 lUpperIdxY = lLowerIdxY + 1;

                if (lUpperIdxY == m_iHeight) //edge render condition with pLowerRightIndexA[x] = pLeftIndexA[x];
                {
                    lUpperIdxY = lLowerIdxY;
                }

                Int32 lOpDiffLowerY = (Int32)((lfLowerPosY - lLowerIdxY) * 16);
                Int32 lOpDiffUpperY = 16 - lOpDiffLowerY;

                lLowerIdxY *= m_iStride; //dst: lower left index
                lUpperIdxY *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    Int32 lOpDiffLeftX = pRatioA[x];
                    Int32 lOpDiffRightX = 16 - lOpDiffLeftX;

                    // As paired in the sums below, lMulUpperLeft weighs lLL (first row, left),
                    // lMulUpperRight weighs lUL (second row, left), lMulLowerLeft weighs lLR
                    // (first row, right) and lMulLowerRight weighs lUR (second row, right); the
                    // four add up to 256.
                    Int32 lMulUpperRight = lOpDiffLowerY * lOpDiffRightX;
                    Int32 lMulUpperLeft = lOpDiffUpperY * lOpDiffRightX;

                    Int32 lMulLowerLeft = lOpDiffUpperY * lOpDiffLeftX;
                    Int32 lMulLowerRight = lOpDiffLowerY * lOpDiffLeftX;

                    int lLowerLeft = pLeftIndexA[x];
                    int lLowerRight = pRightIndexA[x];

                    // Each palette lookup yields a whole packed color, so the channel sums below
                    // mask each color first and weight the channel in place.
                    Int32 lLL = lPal[lMetaData[lLowerIdxY + lLowerLeft]];
                    Int32 lLR = lPal[lMetaData[lLowerIdxY + lLowerRight]];
                    Int32 lUL = lPal[lMetaData[lUpperIdxY + lLowerLeft]];
                    Int32 lUR = lPal[lMetaData[lUpperIdxY + lLowerRight]];

                    // Blue stays in bits 0–7 of each color; the weighted sum is at most 0xFF00,
                    // and its high byte is shifted down.
                    Int32 lColor = ((lLL & 0x000000FF) * lMulUpperLeft + (lUL & 0x000000FF) * lMulUpperRight +
                        (lLR & 0x000000FF) * lMulLowerLeft + (lUR & 0x000000FF) * lMulLowerRight & 0x0000FF00) >> 8;

                    // Green is weighted in bits 8–15, so the sum reaches up to 0xFF0000. Masking
                    // with 0xFF0000 and shifting by 8 puts the integer part back into bits 8–15.
                    Int32 lGreen = ((lLL & 0x0000FF00) * lMulUpperLeft + (lUL & 0x0000FF00) * lMulUpperRight +
                        (lLR & 0x0000FF00) * lMulLowerLeft + (lUR & 0x0000FF00) * lMulLowerRight & 0x00FF0000) >> 8;

                    // Red weighted in bits 16–23 can reach 0xFF000000, past Int32.MaxValue, so the
                    // sum is shifted right first and masked afterwards. The arithmetic shift fills
                    // the top with sign bits, which the 0x00FF0000 mask removes, leaving red in
                    // bits 16–23.
                    Int32 lRed = ((lLL & 0x00FF0000) * lMulUpperLeft + (lUL & 0x00FF0000) * lMulUpperRight +
                        (lLR & 0x00FF0000) * lMulLowerLeft + (lUR & 0x00FF0000) * lMulLowerRight >> 8) & 0x00FF0000;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Simple drawing stores the color as fully opaque and never reads the
                            // palette alpha.
                            lpCurrScan[x] = unchecked((int)0xFF000000) | lRed | lGreen | lColor;
                            break;

                        case ColorType.Mid:
                            {
                                // Palette alpha is moved from bits 24–31 to 16–23 by >> 8, and the
                                // mask drops any sign bits. It is then weighted, and the top byte
                                // of the sum is kept as the result alpha.
                                Int32 lAlpha = ((lLL >> 8 & 0x00FF0000) * lMulUpperLeft + (lUL >> 8 & 0x00FF0000) * lMulUpperRight +
                                        (lLR >> 8 & 0x00FF0000) * lMulLowerLeft + (lUR >> 8 & 0x00FF0000) * lMulLowerRight & unchecked((int)0xFF000000));
                                lpCurrScan[x] = ProcessColor(lpCurrScan[x], lAlpha |
                                    lRed | lGreen | lColor, eBlendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                Int32 lAlpha = ((lLL >> 8 & 0x00FF0000) * lMulUpperLeft + (lUL >> 8 & 0x00FF0000) * lMulUpperRight +
                                        (lLR >> 8 & 0x00FF0000) * lMulLowerLeft + (lUR >> 8 & 0x00FF0000) * lMulLowerRight & unchecked((int)0xFF000000));
                                lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                    tempSMaskData != null ? tempSMaskData[lOffTmpBack + x] : (Byte)255,
                                    lAlpha | lRed | lGreen | lColor, eBlendMode, DimParams.None);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 24-bit source, vertically flipped: the three bytes of each pixel feed bits 0–7, 8–15 and
        /// 16–23 of the result. There is no source alpha, and the fill opacity becomes the alpha
        /// byte for Mid and Full. Rows follow lPosY as in Loop0Flip_1Bit_BiL.
        /// </summary>
        protected unsafe void Loop0Flip_24Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams,
            Single xScale, Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            int lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            // Dims or a soft mask require Full. Transparency flags other than None, partial fill
            // opacity or a non-Normal blend mode require Mid.
            if (!pDimParams.IsNone || tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }
            // Moves the fill opacity straight into the alpha byte; 255 becomes 0xFF000000, a
            // negative int, which is OR-ed into the color unchanged.
            lFillOpacity <<= 24;

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lXScale; //no need to increment part with bitshift left in loop

            int lX = offsetX;
            for (int x = 0; x < width; x++, lX++)
            {
                lXScale = lX * xScale; // incrementPosX = incrementPosX + xScale
                // Byte offset of the source pixel, at three bytes per pixel.
                pLeftIndexA[x] = (Int32)lXScale * 3; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[x] = pLeftIndexA[x] + 3;  // valid index of image pixel "up ; right"
                pRatioA[x] = (byte)((lXScale - (Int32)lXScale) * 16f);
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int x = width - 1; x > -1; x--)
            {
                // The row end is m_iWidth * 3 bytes; columns whose right neighbour starts there or
                // later fall back to their left pixel.
                if (pRightIndexA[x] < (m_iWidth*3))
                {
                    break;
                }

                pRightIndexA[x] = pLeftIndexA[x]; // to low, position is redundant with Ratios
                pRatioA[x] = 0; //correction use only left pixel
            }

            int lPosY = 0;
            byte[] lMetaData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                lOffTmpBack = (pBmpRect.Y + y) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (y * stride));

                float lfLowerPosY = offsetY + lPosY++ * yScale; //original source, no rounding errors
                int lLowerIdxY = (int)lfLowerPosY;  //dst: lower right index(Ylower,Xright)
                int lUpperIdxY = lLowerIdxY + 1;

                if (lUpperIdxY == m_iHeight) //edge render condition with lpDstRightIndexA[x] = lpDstLeftIndexA[x];
                {
                    lUpperIdxY = lLowerIdxY;
                }

                Int32 lOpDiffLowerY = (Int32)((lfLowerPosY - lLowerIdxY) * 16);
                Int32 lOpDiffUpperY = 16 - lOpDiffLowerY;

                lLowerIdxY *= m_iStride; //dst: lower left index
                lUpperIdxY *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    Int32 lOpDiffLeftX = pRatioA[x];
                    Int32 lOpDiffRightX = 16 - lOpDiffLeftX;

                    Int32 lMulUpperRight = lOpDiffLowerY * lOpDiffRightX;
                    Int32 lMulUpperLeft = lOpDiffUpperY * lOpDiffRightX;

                    Int32 lMulLowerLeft = lOpDiffUpperY * lOpDiffLeftX;
                    Int32 lMulLowerRight = lOpDiffLowerY * lOpDiffLeftX;

                    int lLowerLeft = pLeftIndexA[x];
                    int lLowerRight = pRightIndexA[x];

                    // Same sixteenths scheme as the 32-bit path: masked sums of at most 0xFF00,
                    // blue shifted down, green kept in place, red moved up by 0x100.
                    Int32 lBlue = (lMetaData[lLowerIdxY + lLowerLeft] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight] * lMulLowerRight & 0xFF00) >> 8;

                    Int32 lGreen = (lMetaData[lLowerIdxY + lLowerLeft + 1] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft + 1] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight + 1] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight + 1] * lMulLowerRight) & 0xFF00;

                    Int32 lRed = (lMetaData[lLowerIdxY + lLowerLeft + 2] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft + 2] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight + 2] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight + 2] * lMulLowerRight & 0xFF00) * 0x100; //FF*16*16*100

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            // Opaque Normal drawing writes the pixel with alpha 0xFF without
                            // reading the destination.
                            lpCurrScan[x] = unchecked((int)0xFF000000) | lRed | lGreen | lBlue;
                            break;
                        case ColorType.Mid:
                            // Every sample gets the same alpha, the shifted fill opacity.
                            lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                lFillOpacity | lRed | lGreen | lBlue, eBlendMode);
                            break;
                        case ColorType.Full:
                            lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                tempSMaskData != null ? tempSMaskData[lOffTmpBack + x] : (Byte)255,
                                lFillOpacity | lRed | lGreen | lBlue, eBlendMode, pDimParams);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Vertically flipped twin of Loop0_32Bit_BiL: the column arrays, channel sums and alpha
        /// rules match. Only the source row differs, coming from lPosY counting up while scan lines
        /// are visited from last to first. The weight names follow Loop0Flip_24Bit_BiL.
        /// </summary>
        protected unsafe void Loop0Flip_32Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData,
            Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            int lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            if (!pDimParams.IsNone || tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
            {
                eColorType = ColorType.Mid;
            }
            lFillOpacity <<= 8;

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lXScale; //no need to increment part with bitshift left in loop

            int lX = offsetX;
            for (int x = 0; x < width; x++, lX++)
            {
                lXScale = lX * xScale; // incrementPosX = incrementPosX + xScale
                pLeftIndexA[x] = (Int32)lXScale * 4; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[x] = pLeftIndexA[x] + 4;  // valid index of image pixel "up ; right"
                pRatioA[x] = (byte)((lXScale - (Int32)lXScale) * 16f);
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int x = width - 1; x > -1; x--)
            {
                if (pRightIndexA[x] < (m_iWidth*4))
                {
                    break;
                }

                pRightIndexA[x] = pLeftIndexA[x]; // to low, position is redundant with Ratios
                pRatioA[x] = 0; //correction use only left pixel
            }

            int lPosY = 0;
            byte[] lMetaData = m_oData;
            for (int y = height - 1; y >= 0; y--)
            {
                lOffTmpBack = (pBmpRect.Y + y) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (y * stride));

                // lPosY 0 belongs to the last scan line, which flips the image vertically compared
                // with Loop0_32Bit_BiL.
                float lfLowerPosY = offsetY + lPosY++ * yScale; //original source, no rounding errors
                int lLowerIdxY = (int)lfLowerPosY;  //dst: lower right index(Ylower,Xright)
                int lUpperIdxY = lLowerIdxY + 1;

                if (lUpperIdxY == m_iHeight) //edge render condition with lpDstRightIndexA[x] = lpDstLeftIndexA[x];
                {
                    lUpperIdxY = lLowerIdxY;
                }

                Int32 lOpDiffLowerY = (Int32)((lfLowerPosY - lLowerIdxY) * 16);
                Int32 lOpDiffUpperY = 16 - lOpDiffLowerY;

                lLowerIdxY *= m_iStride; //dst: lower left index
                lUpperIdxY *= m_iStride;

                for (int x = 0; x < width; x++)
                {
                    Int32 lOpDiffLeftX = pRatioA[x];
                    Int32 lOpDiffRightX = 16 - lOpDiffLeftX;

                    Int32 lMulUpperRight = lOpDiffLowerY * lOpDiffRightX;
                    Int32 lMulUpperLeft = lOpDiffUpperY * lOpDiffRightX;

                    Int32 lMulLowerLeft = lOpDiffUpperY * lOpDiffLeftX;
                    Int32 lMulLowerRight = lOpDiffLowerY * lOpDiffLeftX;

                    int lLowerLeft = pLeftIndexA[x];
                    int lLowerRight = pRightIndexA[x];

                    Int32 lBlue = (lMetaData[lLowerIdxY + lLowerLeft] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight] * lMulLowerRight & 0xFF00) >> 8;

                    Int32 lGreen = (lMetaData[lLowerIdxY + lLowerLeft + 1] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft + 1] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight + 1] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight + 1] * lMulLowerRight) & 0xFF00;

                    Int32 lRed = (lMetaData[lLowerIdxY + lLowerLeft + 2] * lMulUpperLeft +
                        lMetaData[lUpperIdxY + lLowerLeft + 2] * lMulUpperRight +
                        lMetaData[lLowerIdxY + lLowerRight + 2] * lMulLowerLeft +
                        lMetaData[lUpperIdxY + lLowerRight + 2] * lMulLowerRight & 0xFF00) * 0x100; //FF*16*16*100

                    Int32 lAlpha;
                    // Fill opacity 0 skips the whole pixel; at 0xFF00 the source alpha is used on
                    // its own.
                    if (lFillOpacity != 0)
                    {
                        //alpha, anyway, it's either image mask or a transparency image
                        if (lFillOpacity == 0xFF00)
                        {
                            lAlpha = (lMetaData[lLowerIdxY + lLowerLeft + 3] * lMulUpperLeft +
                                lMetaData[lUpperIdxY + lLowerLeft + 3] * lMulUpperRight +
                                lMetaData[lLowerIdxY + lLowerRight + 3] * lMulLowerLeft +
                                lMetaData[lUpperIdxY + lLowerRight + 3] * lMulLowerRight & 0xFF00) * 0x10000;
                        }
                        else
                        {
                            lAlpha = lMetaData[lLowerIdxY + lLowerLeft + 3] * lMulUpperLeft +
                                lMetaData[lUpperIdxY + lLowerLeft + 3] * lMulUpperRight +
                                lMetaData[lLowerIdxY + lLowerRight + 3] * lMulLowerLeft +
                                lMetaData[lUpperIdxY + lLowerRight + 3] * lMulLowerRight & 0xFF00;

                            // Transparent samples leave the destination untouched, and opaque
                            // samples take the fill opacity. Other samples take the top byte of
                            // the product of both 8.8 values; for example, 0x8000 times 0x8000
                            // gives alpha 0x40.
                            if (lAlpha == 0)
                            {
                                continue;
                            }
                            else if (lAlpha == 0xFF00)
                            {
                                lAlpha = lFillOpacity * 0x10000;
                            }
                            else
                            {
                                lAlpha = (lAlpha * lFillOpacity) & unchecked((int)0xFF000000);
                            }
                        }

                        switch (eColorType)
                        {
                            case ColorType.Simple:
                                // With no transparency left, the pixel is stored directly;
                                // otherwise ProcessColor mixes it with the destination.
                                if (lAlpha == unchecked((int)0xFF000000))
                                {
                                    lpCurrScan[x] = unchecked((int)0xFF000000) | (lRed | lGreen | lBlue);
                                }
                                else
                                {
                                    lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                        lAlpha | (lRed | lGreen | lBlue), eBlendMode);
                                }
                                break;
                            case ColorType.Mid:
                                lpCurrScan[x] = ProcessColor(
                                    lpCurrScan[x], lAlpha | (lRed | lGreen | lBlue), eBlendMode);
                                break;
                            case ColorType.Full:
                                lpCurrScan[x] = ProcessColor(lpCurrScan[x],
                                    tempSMaskData != null ? tempSMaskData[lOffTmpBack + x] : (Byte)255,
                                    lAlpha | (lRed | lGreen | lBlue), eBlendMode, pDimParams);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 1-bit source drawn turned: destination column width_right reads source row (width - 1 -
        /// offsetY - width_right) * yScale, and destination row height_down reads source column
        /// height_down * xScale + offsetX. The per-column arrays therefore hold source row byte
        /// offsets, and the bit position inside a row is fixed for each destination row. Coverage
        /// and the palette lookup work as in Loop0Flip_1Bit_BiL.
        /// </summary>
        protected unsafe void Loop90_1Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            byte lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            if (tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Single[] pOpacityA = new Single[width];
            Single lYScale; //no need to increment part with bitshift left in loop

            int lY = width - 1 - offsetY; //start from right, through all the widths
            for (int yIndex = 0; yIndex < width; yIndex++, lY--)
            {
                lYScale = lY * yScale; // incrementPosX = incrementPosX + xScale
                // Source rows as byte offsets: the row number times m_iStride, with the next row
                // one stride further.
                pLeftIndexA[yIndex] = (Int32)lYScale * m_iStride; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[yIndex] = pLeftIndexA[yIndex] + m_iStride;  // valid index of image pixel "up ; right"
                pOpacityA[yIndex] = lYScale - (Int32)lYScale;
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int y = 0; y < width; y++)
            {
                // The first columns read the highest source rows, so the clamp runs forward from
                // column 0. It stops at the first column whose next row still starts inside
                // m_oData, and the columns before it fall back to a single row.
                if (pRightIndexA[y] < m_oData.Length)
                {
                    break;
                }

                pRightIndexA[y] = pLeftIndexA[y]; // to low, position is redundant with Ratios
                pOpacityA[y] = 0; //correction use only left pixel
            }

            byte[] lMetaData = m_oData;
            for (int height_down = height - 1; height_down >= 0; height_down--)
            {
                lOffTmpBack = (pBmpRect.Y + height_down) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (height_down * stride));

                // Source column for this destination row, recomputed by multiplication for each
                // row like the positions elsewhere.
                float lfLowerPosX = height_down * xScale + offsetX; //original source, no rounding errors
                int lLowerIdxX = (int)lfLowerPosX;  //dst: lower right index(Ylower,Xright)
                int lUpperIdxX = lLowerIdxX + 1;

                // Clamped when the next column would be m_iWidth, so the last column is mixed with
                // itself.
                if (lUpperIdxX == m_iWidth) //edge render condition with lpDstRightIndexA[x] = lpDstLeftIndexA[x];
                {
                    lUpperIdxX = lLowerIdxX;
                }

                float lOpDiffLowerX = lfLowerPosX - lLowerIdxX;
                float lOpDiffUpperX = 1f - lOpDiffLowerX;

                // The bit masks and byte offsets of the two source columns are the same for every
                // pixel of this destination row, so they are computed once, outside the inner
                // loop.
                int ShiftLowerLeft = 1 << (~lLowerIdxX & 0x07);
                int ShiftLowerRight = 1 << (~lUpperIdxX & 0x07);
                lLowerIdxX >>= 3;
                lUpperIdxX >>= 3;

                for (int width_right = 0; width_right < width; width_right++)
                {
                    float lOpDiffLeftY = pOpacityA[width_right];
                    float lOpDiffRightY = 1f - lOpDiffLeftY;

                    int lLowerLeft = pLeftIndexA[width_right];
                    int lLowerRight = pRightIndexA[width_right];

                    // The first row and first column get both complement weights, the next row
                    // gets the row weight and the next column the column weight. Set bits add
                    // their weight as in the flipped method.
                    float lValue = ((lMetaData[lLowerLeft + lLowerIdxX] & ShiftLowerLeft) == 0 ?
                        0f : lOpDiffUpperX * lOpDiffRightY) +
                        ((lMetaData[lLowerRight + lLowerIdxX] & ShiftLowerLeft) == 0 ?
                        0f : lOpDiffUpperX * lOpDiffLeftY) +
                        ((lMetaData[lLowerLeft + lUpperIdxX] & ShiftLowerRight) == 0 ?
                        0f : lOpDiffLowerX * lOpDiffRightY) +
                        ((lMetaData[lLowerRight + lUpperIdxX] & ShiftLowerRight) == 0 ?
                        0f : lOpDiffLowerX * lOpDiffLeftY);

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            lpCurrScan[width_right] = m_oAlaisPalette[(int)(lValue * 100)];
                            break;
                        case ColorType.Mid:
                            lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                m_oAlaisPalette[(int)(lValue * 100)], eBlendMode);
                            break;
                        case ColorType.Full:
                            lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                tempSMaskData != null ? tempSMaskData[lOffTmpBack + width_right] : (Byte)255,
                                m_oAlaisPalette[(int)(lValue * 100)], eBlendMode, DimParams.None);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 8-bit source drawn turned: source rows come from the column arrays and the source column
        /// from the destination row, as in Loop90_1Bit_BiL. Colors go through the BuildTempPalette
        /// palette with the same channel arithmetic as Loop0Flip_8Bit_BiL.
        /// </summary>
        protected unsafe void Loop90_8Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            byte lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            if (tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }

            // A palette is built for each call from fill opacity and dims, so ProcessColor below
            // again gets DimParams.None.
            Int32[] lPal = BuildTempPalette(lFillOpacity, pDimParams);

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lYScale; //no need to increment part with bitshift left in loop

            int lY = width - 1 - offsetY; //start from right, through all the widths
            for (int yIndex = 0; yIndex < width; yIndex++, lY--)
            {
                lYScale = lY * yScale; // incrementPosX = incrementPosX + xScale
                pLeftIndexA[yIndex] = (Int32)lYScale * m_iStride; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[yIndex] = pLeftIndexA[yIndex] + m_iStride;  // valid index of image pixel "up ; right"
                pRatioA[yIndex] = (byte)((lYScale - (Int32)lYScale) * 16f);
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int y = 0; y < width; y++)
            {
                if (pRightIndexA[y] < m_oData.Length)
                {
                    break;
                }

                pRightIndexA[y] = pLeftIndexA[y]; // to low, position is redundant with Ratios
                pRatioA[y] = 0; //correction use only left pixel
            }

            byte[] lMetaData = m_oData;
            for (int height_down = height - 1; height_down >= 0; height_down--)
            {
                lOffTmpBack = (pBmpRect.Y + height_down) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (height_down * stride));

                float lfLowerPosX = height_down * xScale + offsetX; //original source, no rounding errors
                Int32 lLowerIdxX = (Int32)lfLowerPosX;  //dst: lower right index(Ylower,Xright)
                Int32 lUpperIdxX = lLowerIdxX + 1;

                if (lUpperIdxX == m_iWidth) //edge render condition with pLowerRightIndexA[x] = pLeftIndexA[x];
                {
                    lUpperIdxX = lLowerIdxX;
                }

                // Column weights in sixteenths. The column number serves directly as a byte offset
                // because each pixel is one byte, so it is not multiplied.
                Int32 lOpDiffLowerX = (Int32)((lfLowerPosX - lLowerIdxX) * 16);
                Int32 lOpDiffUpperX = 16 - lOpDiffLowerX;


                for (int width_right = 0; width_right < width; width_right++)
                {
                    Int32 lOpDiffLeftY = pRatioA[width_right];
                    Int32 lOpDiffRightY = 16 - lOpDiffLeftY;

                    Int32 lMulUpperRight = lOpDiffLowerX * lOpDiffRightY;
                    Int32 lMulUpperLeft = lOpDiffUpperX * lOpDiffRightY;

                    Int32 lMulLowerLeft = lOpDiffUpperX * lOpDiffLeftY;
                    Int32 lMulLowerRight = lOpDiffLowerX * lOpDiffLeftY;

                    Int32 lLowerLeft = pLeftIndexA[width_right];
                    Int32 lLowerRight = pRightIndexA[width_right];

                    // lLL is (first row, first column), lLR the next row, lUL the next column, and
                    // lUR the next row and column. The sums below weight them with lMulUpperLeft,
                    // lMulLowerLeft, lMulUpperRight and lMulLowerRight.
                    Int32 lLL = lPal[lMetaData[lLowerLeft + lLowerIdxX]];
                    Int32 lLR = lPal[lMetaData[lLowerRight + lLowerIdxX]];
                    Int32 lUL = lPal[lMetaData[lLowerLeft + lUpperIdxX]];
                    Int32 lUR = lPal[lMetaData[lLowerRight + lUpperIdxX]];

                    Int32 lColor = ((lLL & 0x000000FF) * lMulUpperLeft + (lUL & 0x000000FF) * lMulUpperRight +
                        (lLR & 0x000000FF) * lMulLowerLeft + (lUR & 0x000000FF) * lMulLowerRight & 0x0000FF00) >> 8;

                    Int32 lGreen = ((lLL & 0x0000FF00) * lMulUpperLeft + (lUL & 0x0000FF00) * lMulUpperRight +
                        (lLR & 0x0000FF00) * lMulLowerLeft + (lUR & 0x0000FF00) * lMulLowerRight & 0x00FF0000) >> 8;

                    Int32 lRed = ((lLL & 0x00FF0000) * lMulUpperLeft + (lUL & 0x00FF0000) * lMulUpperRight +
                        (lLR & 0x00FF0000) * lMulLowerLeft + (lUR & 0x00FF0000) * lMulLowerRight >> 8) & 0x00FF0000;

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            lpCurrScan[width_right] = unchecked((int)0xFF000000) | lRed | lGreen | lColor;
                            break;

                        case ColorType.Mid:
                            {
                                // Palette alpha is handled as in the flipped 8-bit method: moved
                                // down a byte, weighted, and the top byte kept.
                                Int32 lAlpha = ((lLL >> 8 & 0x00FF0000) * lMulUpperLeft + (lUL >> 8 & 0x00FF0000) * lMulUpperRight +
                                        (lLR >> 8 & 0x00FF0000) * lMulLowerLeft + (lUR >> 8 & 0x00FF0000) * lMulLowerRight & unchecked((int)0xFF000000));
                                lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                    lAlpha | lRed | lGreen | lColor, eBlendMode);
                                break;
                            }
                        case ColorType.Full:
                            {
                                Int32 lAlpha = ((lLL >> 8 & 0x00FF0000) * lMulUpperLeft + (lUL >> 8 & 0x00FF0000) * lMulUpperRight +
                                        (lLR >> 8 & 0x00FF0000) * lMulLowerLeft + (lUR >> 8 & 0x00FF0000) * lMulLowerRight & unchecked((int)0xFF000000));
                                lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                    tempSMaskData != null ? tempSMaskData[lOffTmpBack + width_right] : (Byte)255,
                                    lAlpha | lRed | lGreen | lColor, eBlendMode, DimParams.None);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 24-bit source drawn turned: source rows come from the column arrays and the source
        /// column from the destination row, with three bytes per pixel and the fill opacity as
        /// alpha. It combines the addressing of Loop90_8Bit_BiL with the channel sums of
        /// Loop0Flip_24Bit_BiL.
        /// </summary>
        protected unsafe void Loop90_24Bit_BiL(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics,
            BBRectangle pBmpRect, BitmapData bmpData, Int32 stride, DimParams pDimParams, Single xScale,
            Single yScale, Int32 offsetX, Int32 offsetY, Int32 width, Int32 height)
        {
            int lFillOpacity = pPDFGraphics.FillOpacity;
            byte[] tempSMaskData = m_eTransparencyFlags == MaskType.SMask ?
                null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum eBlendMode = pPDFGraphics.BlendMode;
            Int32 ltempBackWidth = pPDFGraphics.BackgroundRectangle.Width;
            Int32 lOffTmpBack;

            ColorType eColorType = ColorType.Simple;
            if (!pDimParams.IsNone || tempSMaskData != null)
            {
                eColorType = ColorType.Full;
            }
            else if (lFillOpacity != 255 || eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal ||
                m_eTransparencyFlags != MaskType.None)
            {
                eColorType = ColorType.Mid;
            }
            // The fill opacity goes into the alpha byte, as in Loop0Flip_24Bit_BiL.
            lFillOpacity <<= 24;

            Int32[] pLeftIndexA = new Int32[width];
            Int32[] pRightIndexA = new Int32[width];
            Int32[] pRatioA = new Int32[width];
            Single lYScale; //no need to increment part with bitshift left in loop

            int lY = width - 1 - offsetY; //start from right, through all the widths
            for (int yIndex = 0; yIndex < width; yIndex++, lY--)
            {
                lYScale = lY * yScale; // incrementPosX = incrementPosX + xScale
                pLeftIndexA[yIndex] = (Int32)lYScale * m_iStride; // valid index of image pixel "IMG[up][left]"
                pRightIndexA[yIndex] = pLeftIndexA[yIndex] + m_iStride;  // valid index of image pixel "up ; right"
                pRatioA[yIndex] = (byte)((lYScale - (Int32)lYScale) * 16f);
            }
            // Attention: within certain size limits we exceed the maximum image height or width.

            for (int y = 0; y < width; y++)
            {
                // Forward clamp from column 0, as in the other turned methods.
                if (pRightIndexA[y] < m_oData.Length)
                {
                    break;
                }

                pRightIndexA[y] = pLeftIndexA[y]; // to low, position is redundant with Ratios
                pRatioA[y] = 0; //correction use only left pixel
            }

            byte[] lMetaData = m_oData;
            for (int height_down = height - 1; height_down >= 0; height_down--)
            {
                lOffTmpBack = (pBmpRect.Y + height_down) * ltempBackWidth + pBmpRect.X;
                int* lpCurrScan = (int*)((byte*)bmpData.Scan0 + (height_down * stride));

                float lfLowerPosX = height_down * xScale + offsetX; //original source, no rounding errors
                Int32 lLowerIdxX = (Int32)lfLowerPosX;  //dst: lower right index(Ylower,Xright)
                Int32 lUpperIdxX = lLowerIdxX + 1;

                if (lUpperIdxX == m_iWidth) //edge render condition with lpDstRightIndexA[x] = lpDstLeftIndexA[x];
                {
                    lUpperIdxX = lLowerIdxX;
                }

                Int32 lOpDiffLowerX = (Int32)((lfLowerPosX - lLowerIdxX) * 16);
                Int32 lOpDiffUpperX = 16 - lOpDiffLowerX;

                // Column numbers become byte offsets inside a row here, at three bytes per pixel;
                // the row offsets in the arrays are already in bytes.
                lLowerIdxX *= 0x3; //dst: lower left index
                lUpperIdxX *= 0x3;

                for (int width_right = 0; width_right < width; width_right++)
                {
                    Int32 lOpDiffLeftY = pRatioA[width_right];
                    Int32 lOpDiffRightY = 16 - lOpDiffLeftY;

                    Int32 lMulUpperRight = lOpDiffLowerX * lOpDiffRightY;
                    Int32 lMulUpperLeft = lOpDiffUpperX * lOpDiffRightY;

                    Int32 lMulLowerLeft = lOpDiffUpperX * lOpDiffLeftY;
                    Int32 lMulLowerRight = lOpDiffLowerX * lOpDiffLeftY;

                    int lLowerLeft = pLeftIndexA[width_right];
                    int lLowerRight = pRightIndexA[width_right];

                    // Blue comes from the first byte of the four neighbours: first row and column,
                    // next column, next row, and next row and column, in that weight order. Green
                    // and red read the following bytes.
                    Int32 lBlue = (lMetaData[lLowerLeft + lLowerIdxX] * lMulUpperLeft +
                        lMetaData[lLowerLeft + lUpperIdxX] * lMulUpperRight +
                        lMetaData[lLowerRight + lLowerIdxX] * lMulLowerLeft +
                        lMetaData[lLowerRight + lUpperIdxX] * lMulLowerRight & 0xFF00) >> 8;

                    Int32 lGreen = (lMetaData[lLowerLeft + lLowerIdxX + 1] * lMulUpperLeft +
                        lMetaData[lLowerLeft + lUpperIdxX + 1] * lMulUpperRight +
                        lMetaData[lLowerRight + lLowerIdxX + 1] * lMulLowerLeft +
                        lMetaData[lLowerRight + lUpperIdxX + 1] * lMulLowerRight) & 0xFF00;

                    Int32 lRed = (lMetaData[lLowerLeft + lLowerIdxX + 2] * lMulUpperLeft +
                        lMetaData[lLowerLeft + lUpperIdxX + 2] * lMulUpperRight +
                        lMetaData[lLowerRight + lLowerIdxX + 2] * lMulLowerLeft +
                        lMetaData[lLowerRight + lUpperIdxX + 2] * lMulLowerRight & 0xFF00) * 0x100; //FF*16*16*100

                    switch (eColorType)
                    {
                        case ColorType.Simple:
                            lpCurrScan[width_right] = unchecked((int)0xFF000000) | lRed | lGreen | lBlue;
                            break;
                        case ColorType.Mid:
                            lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                lFillOpacity | lRed | lGreen | lBlue, eBlendMode);
                            break;
                        case ColorType.Full:
                            // The soft mask byte is looked up at the destination position, not the
                            // source position, and pDimParams is passed through, unlike in the
                            // 1-bit and 8-bit methods.
                            lpCurrScan[width_right] = ProcessColor(lpCurrScan[width_right],
                                tempSMaskData != null ? tempSMaskData[lOffTmpBack + width_right] : (Byte)255,
                                lFillOpacity | lRed | lGreen | lBlue, eBlendMode, pDimParams);
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
