using System;
using System.Drawing.Imaging;
using System.Linq;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Provides a render-able object for Tiny bitmap data.  Tiny bitmaps data represent ImageMasks and 1BPP (Bits per pixel) images.  The data allows independent width and height, but the data
    /// does begin at stride-width offset boundaries.
    /// The algorithms are specified in compliance to the ISO-32000 with explicit careful attention to Page 200 thru 202.
    /// </summary>
    public partial class DrawImageTiny :
        IRenderableBitmapGDI
    {
        #region GDIDrawing

        protected void DrawMaskFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints,
                                        OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect)
        {
            // The intersect rectangle is the part of the placed image that lands on the
            // background; with zero width or height nothing is visible, so the bitmap is never
            // locked.
            int iIntercestHeight = pIntercestRect.Height;
            int iIntercestWidth = pIntercestRect.Width;

            if (iIntercestHeight == 0 || iIntercestWidth == 0)
                return;

            BitmapData bmpData = null;

            // pSourceRegion is the ACTUAL area of the bitmap that will be rendered from, POINTS BELOW are the corners
            // in Page User Space in PDF COORDINATES
            int iSourceHeight = pDrawRect.Height;
            int iSourceWidth = pDrawRect.Width;

            int stride = 0;
            float xIncrement, yIncrement;
            int tmpX, tmpY;
            int tempX, tempY;
            int offsetx;
            float offsety;

            //
            // Bogey here is the incremental x and y steppers to map through the source bitmap to map the pintercestrect (intercept region)
            // The x, y, and tmpx/tmpy offsets are used to begin the intercept in the source bitmap due the pintercestrect/interceptregion (see below)
            //
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    // For the four quarter-turn placements the source width runs along the
                    // destination height and vice versa, so each step divides by the opposite
                    // destination side. Example: a 100x40 source drawn into a 20x50 rect gives
                    // xIncrement 100/50 = 2 and yIncrement 40/20 = 2.
                    xIncrement = (float)m_iWidth / (float)iSourceHeight;
                    yIncrement = (float)m_iHeight / (float)iSourceWidth;
                    break;
                default:
                    // Unrotated or half-turn placements keep axes aligned. Example: a 100x40
                    // source drawn into a 50x20 rect gives 2 source pixels per destination pixel
                    // on each axis.
                    xIncrement = (float)m_iWidth / (float)iSourceWidth;
                    yIncrement = (float)m_iHeight / (float)iSourceHeight;
                    break;
            };

            try
            {
                // Only the intersect rectangle is locked, so row 0 of Scan0 is the top of the
                // visible area, not the top of the draw rect. The cast assumes the graphics object
                // is the buffered GDI type; any other type throws here, before anything is locked.
                bmpData = ((PDFGraphicsGDIBuffered)pPDFGraphics).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                // Stride comes from the locked data, not from width * 4, because GDI+ may pad
                // rows. Every loop uses it to find the start of each destination row.
                stride = bmpData.Stride;

                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        // ROTATE 0
                        // 0 degree rotation, not flipped
                        var mtx = new BBMatrix(new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight), pPoints);
                        // The matrix maps the source bitmap rectangle onto the page corners; after
                        // inversion each destination pixel maps back to a source coordinate, which
                        // is what the nearest-neighbour loops need.
                        mtx.Invert(); // inverse to src to dest

                        float[] pElements = mtx.Elements;
                        // Negative intercept origins are clamped to 0 so the inverse mapping
                        // starts from the first visible pixel.
                        float pInterceptX = (pIntercestRect.X < 0) ? 0 : pIntercestRect.X;
                        float pInterceptY = (pIntercestRect.Y < 0) ? 0 : pIntercestRect.Y;
                        switch (m_ePDFPixelFormat)
                        {
                            // Mask drawing only handles palette formats here; 24 and 32 bit
                            // sources fall through and leave the locked area untouched.
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                LoopOther_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, pElements, pInterceptX,
                                    pInterceptY, iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                LoopOther_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, pElements, pInterceptX,
                                    pInterceptY, iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomLeft:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iSourceHeight);
                        // A non-negative tmpY means the visible area reaches the far vertical edge
                        // of the draw rect, so no source rows are skipped. Otherwise the missing
                        // destination rows are scaled into source rows. Example: tmpY -5 with
                        // yIncrement 2 skips 10 source rows.
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * yIncrement;
                        tempX = pIntercestRect.X - pDrawRect.X;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop0Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, tempX, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop0Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, tempX, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopRightDown:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpY = pDrawRect.Y - pIntercestRect.Y; //screen values
                        tmpX = pIntercestRect.X - pDrawRect.X;
                        // For this rotation the screen vertical axis walks source columns, so the
                        // skipped rows are scaled by xIncrement, not yIncrement.
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * xIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop90Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, tmpX,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop90Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, tmpX,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomRight:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iSourceHeight);
                        tmpX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iSourceWidth);
                        // offsetx stays negative, or 0 when nothing is clipped, and is passed as
                        // is; the 180 degree loop takes it in that signed form.
                        offsetx = (tmpX > 0) ? 0 : tmpX;
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * yIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop180_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsetx, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop180_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsetx, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopLeftDown:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iSourceWidth);
                        tmpY = pDrawRect.Y - pIntercestRect.Y; //screen coords
                        offsetx = (tmpX > 0) ? 0 : tmpX;
                        // As with the other quarter turns, the vertical skip is scaled by
                        // xIncrement because rows on screen follow source columns.
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * xIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop90_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop90_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopLeft:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tempY = (pIntercestRect.Y - pDrawRect.Y);
                        tempX = (pIntercestRect.X - pDrawRect.X);
                        // Without rotation the skip is the plain distance from the draw rect top
                        // to the visible top, scaled into source rows; a negative distance means
                        // no skip.
                        offsety = (tempY < 0) ? 0 : tempY * yIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop0_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, tempX, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop0_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, tempX, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomRightUp:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpX = pDrawRect.X - pIntercestRect.X;
                        tmpY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iSourceHeight);
                        // The sign is flipped so the loop gets a positive count of clipped pixels
                        // on this side.
                        offsetx = (tmpX > 0) ? 0 : tmpX * -1;
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * xIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop270_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop270_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.TopRight:
                        // remembering screen coordinates increasing in downward positive direction.... xOffset equal the vertical screen offset of the bmpRect
                        // in relation to the rotated bmp frame, basically puts 0 at the y's. So if the rotated bitmap starts at 542 on the screen coordinates
                        // and the bitmapRect starts at 542 through 600 then xOffset is 0.  So xOffset represents the visible bitmap offset in the dimension to check.
                        // yOffset represents the offset in the y pixels to use in the actual source bitmap to side step the pintercestect region to be
                        // inside of the offset into the source.
                        tmpX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iSourceWidth);
                        tmpY = pDrawRect.Y - pIntercestRect.Y;
                        offsetx = (tmpX > 0) ? 0 : tmpX;
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * yIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop180Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsetx, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop180Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsetx, offsety,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                    case OrthogonalEnum.BottomLeftUp:
                        tmpX = (pIntercestRect.X - pDrawRect.X) + (pIntercestRect.Width - iSourceWidth);
                        tmpY = (pIntercestRect.Y - pDrawRect.Y) + (pIntercestRect.Height - iSourceHeight);
                        offsetx = (tmpX > 0) ? 0 : tmpX;
                        offsety = (tmpY > 0) ? 0 : (tmpY * -1) * xIncrement;
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFPixelFormat.Format24bppRgb:
                            case PDFPixelFormat.Format32bppArgb:
                                break;
                            case PDFPixelFormat.Format1bppIndexed:
                                Loop270Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                            case PDFPixelFormat.Format8bppIndexed:
                                Loop270Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bmpData, stride, xIncrement, yIncrement, offsety, offsetx,
                                    iIntercestWidth, iIntercestHeight);
                                break;
                        }
                        break;
                }
            }
            finally
            {
                // UnlockBits runs in finally so the background bitmap is never left locked, even
                // if a loop throws. Without it every later LockBits on the same bitmap would fail.
                if (bmpData != null)
                {
                    ((PDFGraphicsGDIBuffered)pPDFGraphics).BackgroundBitmap.UnlockBits(bmpData);
                    bmpData = null;
                }
            }

        }



        #region Palette

        /// <summary>
        /// The palette is a 256 color table.  For an 8bpixel image, the pixel represents the index to the color of the palette.  This method
        /// pre-calculates the aggregation of the alpha and the pdfgraphics alpha once instead of per element of the buffer.  Also it pins the
        /// c0 or c1 (black or white) distributions.  For color values that are off of the black or white such as brown and darkgrey, this will alter
        /// the palette value
        /// </summary>
        protected int[] BuildTempPalette(int pAlpha, int pDimValue)
        {
            // avoid convoluted operations if possible
            if (pAlpha == 255 && pDimValue == -1)
                return m_oPaletteEntries;

            // A new array is built so the shared palette entries are never changed by one draw's
            // opacity or dimming.
            int[] pReturn = new int[m_oPaletteEntries.Length];

            for (int i = 0; i < pReturn.Length; i++)
            {
                int pTempColor = m_oPaletteEntries[i];
                // Entries are packed ARGB ints: C0 is the low byte (blue), C1 green, C2 red, and
                // Alpha0 the top byte.
                byte pC0 = (byte)(pTempColor);
                int pTempValue = pTempColor >> 8;
                byte pC1 = (byte)(pTempValue);
                pTempValue = pTempValue >> 8;
                byte pC2 = (byte)(pTempValue);
                byte pAlpha0 = (byte)(pTempValue >> 8);

                // Dim value -- used for stamps, prints, comments.
                if (pDimValue != -1)
                {
                    // Extract luminance value.
                    byte pDimTemp = (byte)(((((Math.Min(((pC2 * 77) + (pC1 * 151) + (pC0 * 28) + 128) >> 8, 255))) * pDimValue) >> 8) + (255 - pDimValue));
                    pC2 = pDimTemp;
                    pC1 = pDimTemp;
                    pC0 = pDimTemp;
                }

                // With full fill opacity the entry keeps its own alpha.
                if (pAlpha == 255)
                {
                    pReturn[i] = ((((pAlpha0 << 8 | pC2) << 8 | pC1) << 8) | pC0);
                }
                else if (pAlpha0 == 255)
                {
                    // An opaque entry takes the fill opacity as its alpha, with no need to
                    // multiply.
                    pReturn[i] = ((((pAlpha << 8 | pC2) << 8 | pC1) << 8) | pC0);
                }
                else
                {
                    // Alphas are multiplied and the product's high byte kept, an approximate
                    // divide by 256. Example: 200 * 128 = 25600, & 0xFF00 = 0x6400, which lands as
                    // alpha 100 after the shifts.
                    pReturn[i] = ((((pAlpha0 * pAlpha & 0xFF00 | pC2) << 8 | pC1) << 8) | pC0);
                }


            }

            return pReturn;
        }

        #endregion Palette
        #region Loops

        /// <summary>
        /// This is the method that drives the orientations of the tiny images for scaling in the stencil mask painting
        /// </summary>
        protected unsafe void LoopOther_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height, int pDimValue)
        {
            byte pFillOpacity = pPDFGraphics.FillOpacity;
            // When this image is itself a soft mask, the graphics' soft-mask data is ignored so
            // the mask is not applied to itself.
            byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum pBlendModeEnum = pPDFGraphics.BlendMode;

            // Opacity and dimming are folded into the palette once here, so the inner loops only
            // look up index 0 or 1.
            int[] pPallette = BuildTempPalette(pFillOpacity, pDimValue);

            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;

            // pColor are prepopulated values. First pColor is first palette color with alpha, then 2nd color and final value
            // is fillopacity alpha
            //
            int pColor0 = pPallette[0];
            int pColor1 = pPallette[1];
            // Matrix elements are read out once into locals so the inner loop does no array reads
            // for the transform.
            float dy_x = cm[2];
            float dx_x = cm[3];
            float e = cm[4];
            float f = cm[5];
            int* pRow;
            int pTransferByte;
            byte[] pGraphicBytes = m_oData;
            float a = cm[0];
            float c = cm[1];

            // The fast path is used only when there is no dimming and no soft mask; the blend is
            // then a plain palette colour over the background.
            if (pDimValue == -1 && pSMaskData == null)
            {
                // Loop1Bit_NN accomplishes a fast inner loop using optimized stencil mask logic for Bits Per pixel and Stride and Row scanning.
                for (int a1 = height - 1; a1 >= 0; a1--)
                {
                    // Rows are walked bottom to top; each row pointer comes from Scan0 plus the
                    // row times the locked stride.
                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a1 * stride);
                    dy = offsetY + a1;
                    // dx starts one step early because the inner loop increments it before use.
                    dx = offsetX - 1;
                    // The row-constant parts of the transform are computed once per row; the inner
                    // loop only adds the column term.
                    dx_y = dy_x * dy + e;
                    dy_y = dx_x * dy + f;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = a * dx + dx_y);
                        pTransferY = (int)(pGraphicY = c * dx + dy_y);
                        // Destination pixels that map outside the source are left as they are. The
                        // test is on the float value because casting truncates toward zero, so
                        // -0.5 would otherwise pass as column 0.
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            // Bit index of the source pixel: the row start in bits (stride bytes *
                            // 8) plus the column. Example: stride 4, row 2, column 10 gives bit
                            // 74, byte 9, bit 7 - (74 & 7) = 5.
                            pTransferByte = (pTransferY * m_iStride << 3) + pTransferX;
                            // Extract the bit based on X position.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], (pGraphicBytes[pTransferByte >> 3] & (1 << (~pTransferByte & 7))) == 0 ? pColor0 : pColor1,
                                                                                                                            pBlendModeEnum);
                        }
                    }
                }
            }
            else // seemingly slower loop, but because of bigger transparency chores
            {
                int pScanRow;
                int a1 = height - 1;
                for (; a1 >= 0; a1--)
                {
                    // The soft-mask buffer covers the whole background, one byte per pixel, so its
                    // index uses the background width and the intercept origin, not the locked
                    // stride.
                    pScanRow = ((pBmpRect.Y + a1) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a1 * stride);
                    dy = offsetY + a1;
                    dx = offsetX - 1;
                    dx_y = dy_x * dy + e;
                    dy_y = dx_x * dy + f;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = a * dx + dx_y);
                        pTransferY = (int)(pGraphicY = c * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            pTransferByte = (pTransferY * m_iStride << 3) + pTransferX;

                            // With no soft mask a constant 255 is passed, meaning fully shown.
                            // Dimming is already in the palette, so -1 is passed as the dim value.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255,
                                                                                (pGraphicBytes[pTransferByte >> 3] & (1 << (~pTransferByte & 7))) == 0 ? pColor0 : pColor1,
                                                                                pBlendModeEnum, -1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NOTE: the whole processing relies on the "color" being pre-prepared with an overall alpha in the first byte.  So for 
        /// 1bit or 8bit bitmaps they are palletted values as int32's.
        /// </summary>
        protected unsafe void LoopOther_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height)
        {
            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;

            // COLORS ARE ALL PALLETTED APPROVED
            int pColor0, pColor1;
            // Mask drawing uses the raw palette entries; no fill opacity or dimming is applied
            // here.
            pColor0 = m_oPaletteEntries[0];
            pColor1 = m_oPaletteEntries[1];

            //Inner Loop 
            float dy_x = cm[2];
            float dx_x = cm[3];
            float e = cm[4];
            float f = cm[5];
            int* pRow;
            int pTransferByte;
            byte[] pGraphicBytes = m_oData;
            float a = cm[0];
            float c = cm[1];
            for (int a1 = height - 1; a1 >= 0; a1--)
            {
                pRow = (int*)((byte*)(void*)bmpData.Scan0 + a1 * stride);
                dy = offsetY + a1;
                dx = offsetX - 1;
                dx_y = dy_x * dy + e;
                dy_y = dx_x * dy + f;

                for (int b = 0; b < width; b++)
                {
                    dx++;
                    pTransferX = (int)(pGraphicX = a * dx + dx_y);
                    pTransferY = (int)(pGraphicY = c * dx + dy_y);
                    if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                    {
                        pTransferByte = (pTransferY * m_iStride << 3) + pTransferX;

                        // Extract the bit based on X position.
                        pRow[b] = APDFGraphics.ProcessMask(pRow[b], (pGraphicBytes[pTransferByte >> 3] & (1 << (~pTransferByte & 7))) == 0 ? pColor0 : pColor1);
                    }
                }
            }
        }

        protected unsafe void LoopOther_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height, int pDimValue)
        {
            byte pFillOpacity = pPDFGraphics.FillOpacity;
            byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum pBlendModeEnum = pPDFGraphics.BlendMode;
            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;
            int[] pPallette = BuildTempPalette(pFillOpacity, pDimValue);
            // The 8-bit loops name the matrix elements differently but use the same mapping:
            // source x = cm0*dx + cm2*dy + cm4, source y = cm1*dx + cm3*dy + cm5.
            float dy_x = cm[0];
            float dx_x = cm[1];
            float e = cm[2];
            float f = cm[3];
            float g = cm[4];
            float h = cm[5];
            int* pRow;
            byte[] pGraphicBytes = m_oData;

            if (pDimValue == -1 && pSMaskData == null)
            {
                for (int a = height - 1; a >= 0; a--)
                {
                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            // Each source byte is a palette index; the byte offset is the row
                            // times stride plus the column, with no bit unpacking.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], pPallette[pGraphicBytes[pTransferY * m_iStride + pTransferX]], pBlendModeEnum);
                        }
                    }
                }
            }
            else
            {
                int pScanRow;
                int a = height - 1;
                for (; a >= 0; a--)
                {
                    pScanRow = ((pBmpRect.Y + a) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            // Dimming is already in the palette, so -1 is passed here as well.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255, pPallette[pGraphicBytes[pTransferY * m_iStride + pTransferX]], pBlendModeEnum, -1);
                        }
                    }
                }
            }
        }



        protected unsafe void LoopOther_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height)
        {
            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;

            var pPalette = m_oPaletteEntries;

            float dy_x = cm[0];
            float dx_x = cm[1];
            float e = cm[2];
            float f = cm[3];
            float g = cm[4];
            float h = cm[5];
            int* pRow;
            byte[] pGraphicBytes = m_oData;

            for (int a = height - 1; a >= 0; a--)
            {
                pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                dy = offsetY + a;
                dx = offsetX - 1;
                dx_y = e * dy + g;
                dy_y = f * dy + h;

                for (int b = 0; b < width; b++)
                {
                    dx++;
                    pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                    pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                    if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                    {
                        pRow[b] = APDFGraphics.ProcessMask(pRow[b], pPalette[pGraphicBytes[pTransferY * m_iStride + pTransferX]]);
                    }
                }
            }
        }

        /// <summary>
        /// NOTE: We're talking about true 24bp 3 byte pixels here.  Each source pixel is read as B, G, R at (y * stride + x * 3)
        /// and combined with the fill opacity as its alpha.
        /// </summary>
        protected unsafe void LoopOther_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height, int pDimValue)
        {
            // The fill opacity is placed in the alpha byte once; each pixel then ORs in its three
            // colour bytes.
            int color = pPDFGraphics.FillOpacity << 24;
            byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum pBlendModeEnum = pPDFGraphics.BlendMode;
            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;
            int byteData;
            float dy_x = cm[0];
            float dx_x = cm[1];
            float e = cm[2];
            float f = cm[3];
            float g = cm[4];
            float h = cm[5];
            int* pRow;
            byte[] pGraphicBytes = m_oData;

            if (pDimValue == -1 && pSMaskData == null)
            {
                for (int a = height - 1; a >= 0; a--)
                {
                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            byteData = pTransferY * m_iStride + pTransferX * 3;
                            // Source bytes are stored blue, green, red, so byte+2 goes to the red
                            // position of the ARGB int.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], color | ((pGraphicBytes[byteData + 2] * 256 | pGraphicBytes[byteData + 1]) * 256 | pGraphicBytes[byteData]), pBlendModeEnum);
                        }
                    }
                }
            }
            else
            {
                int pScanRow;
                int a = height - 1;
                for (; a >= 0; a--)
                {
                    pScanRow = ((pBmpRect.Y + a) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            byteData = pTransferY * m_iStride + pTransferX * 3;
                            // This path passes the dim value through to ProcessColor, since there
                            // is no palette to hold it.
                            pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255, color | ((pGraphicBytes[byteData + 2] << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData]), pBlendModeEnum, pDimValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NOTE REALLY IMPORTANT LOOP: Each source pixel is read as B, G, R, A at (y * stride + x * 4).  The source alpha is combined with the
        /// fill opacity before the pixel is processed.
        /// </summary>
        protected unsafe void LoopOther_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect,
                                    BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY,
                                    int width, int height, int pDimValue)
        {
            int pFillOpacity = pPDFGraphics.FillOpacity;
            byte[] pSMaskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            GraphicsUtil.BlendModeEnum pBlendEnum = pPDFGraphics.BlendMode;
            float dx_y, dy, dx, dy_y;
            int pTransferX, pTransferY;
            float pGraphicX, pGraphicY;
            int byteData;
            float dy_x = cm[0];
            float dx_x = cm[1];
            float e = cm[2];
            float f = cm[3];
            float g = cm[4];
            float h = cm[5];
            int* pRow;
            byte[] pGraphicBytes = m_oData;

            if (pDimValue == -1 && pSMaskData == null)
            {
                for (int a = height - 1; a >= 0; a--)
                {
                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            byteData = pTransferY * m_iStride + pTransferX * 4;
                            // Three cases avoid a multiply when either alpha is already opaque.
                            // The general case keeps the high byte of the product, as in the
                            // palette.
                            if (pGraphicBytes[byteData + 3] == 255)
                            {
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], ((pFillOpacity << 8 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum);
                            }
                            else if (pFillOpacity == 255)
                            {
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], ((pGraphicBytes[byteData + 3] << 8 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum);
                            }
                            else
                            {
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], ((pGraphicBytes[byteData + 3] * pFillOpacity & 0xFF00 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum);
                            }
                        }
                    }
                }
            }
            else
            {
                int pScanRow;
                int a = height - 1;
                for (; a >= 0; a--)
                {
                    pScanRow = ((pBmpRect.Y + a) * pPDFGraphics.BackgroundRectangle.Width) + pBmpRect.X;

                    pRow = (int*)((byte*)(void*)bmpData.Scan0 + a * stride);
                    dy = offsetY + a;
                    dx = offsetX - 1;
                    dx_y = e * dy + g;
                    dy_y = f * dy + h;

                    for (int b = 0; b < width; b++)
                    {
                        dx++;
                        pTransferX = (int)(pGraphicX = dy_x * dx + dx_y);
                        pTransferY = (int)(pGraphicY = dx_x * dx + dy_y);
                        if (pGraphicX >= 0 && pGraphicY >= 0 && pGraphicX < m_iWidth && pGraphicY < m_iHeight)
                        {
                            byteData = pTransferY * m_iStride + pTransferX * 4;
                            if (pGraphicBytes[byteData + 3] == 255)
                            {
                                // Unlike the palette loops, the dim value is passed through here,
                                // because 32-bit pixels are not dimmed in advance.
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255, ((pFillOpacity << 8 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum, pDimValue);
                            }
                            else if (pFillOpacity == 255)
                            {
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255, ((pGraphicBytes[byteData + 3] << 8 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum, pDimValue);
                            }
                            else
                            {
                                pRow[b] = APDFGraphics.ProcessColor(pRow[b], pSMaskData != null ? pSMaskData[pScanRow + b] : (byte)255, ((pGraphicBytes[byteData + 3] * pFillOpacity & 0xFF00 | pGraphicBytes[byteData + 2]) << 8 | pGraphicBytes[byteData + 1]) << 8 | pGraphicBytes[byteData], pBlendEnum, pDimValue);
                            }
                        }
                    }
                }
            }
        }
        #endregion Loops

        #endregion

    }
}
