/*
 * Draws indexed, RGB and RGBA images onto the 32-bit ARGB background bitmap of a
 * PDFGraphicsGDIBuffered by nearest-neighbour sampling, clipped to a given rectangle. DrawMaskFast
 * locks the overlap rectangle of that bitmap, derives either a source-per-destination scale or an
 * inverse matrix from the orientation, and passes the locked rows to one loop chosen by
 * orientation and pixel format; the unlock sits in a finally block. The LoopOther_* loops map each
 * destination pixel through six matrix elements to a source pixel, skip points that fall outside
 * the image, and merge the sample into the destination with APDFGraphics.ProcessColor or
 * ProcessMask. All loops read the image fields m_oData, m_iStride, m_iWidth, m_iHeight and
 * m_oPaletteEntries. The non-mask loops also read FillOpacity, BlendMode and SMaskData from the
 * graphics, and BuildTempPalette folds opacity and dimming into a palette for the indexed formats.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using System.Numerics;
using Mirilix.Core.Logger;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix;



namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary>
        /// Draws this 1-bit or 8-bit indexed image as a mask into the part of the background given
        /// by pIntercestRect, where pDrawRect is the full destination of the image and pPoints its
        /// corner points. pPDFGraphics must be a PDFGraphicsGDIBuffered: the as-casts yield null
        /// for any other type, and the access to BackgroundBitmap then throws. Any other pixel
        /// format, or an orientation with no case below, leaves the locked pixels unchanged.
        /// </summary>
        protected void DrawMaskFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect)
        {
            int iIntercestRectHeight = pIntercestRect.Height;
            int iIntercestRectWidth = pIntercestRect.Width;

            // An empty overlap returns before any bits are locked, so the finally block below
            // never has to unlock anything.
            if (iIntercestRectHeight == 0 || iIntercestRectWidth == 0)
            {
                return; 
            }

            BitmapData bgmapData = null;
           

            int iIntercesRectStride = 0;
            int iDrawRectHeight = pDrawRect.Height;
            int iDrawRectWidth = pDrawRect.Width;

            // Scale factors in source pixels per destination pixel, used by every orientation
            // except None, which maps through a matrix instead.
            float fOriginalToComplexInverseWidth;
            float fOriginalToComplexInverseHeight;
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                    // For the four quarter-turn orientations the image's width lies along the
                    // destination's height, so the axes are swapped. For example, a 200-pixel-wide
                    // image drawn into a rectangle 100 pixels high gives 2 source columns per
                    // destination row.
                    fOriginalToComplexInverseWidth = (float)m_iWidth / (float)iDrawRectHeight;
                    fOriginalToComplexInverseHeight = (float)m_iHeight / (float)iDrawRectWidth;
                    break;
                default:
                    fOriginalToComplexInverseWidth = (float)m_iWidth / (float)iDrawRectWidth;
                    fOriginalToComplexInverseHeight = (float)m_iHeight / (float)iDrawRectHeight;
                    break;
            }
            try
            {
                // Only the overlap rectangle is locked, so row 0 of Scan0 is the top row of
                // pIntercestRect and the stride is the one returned by the lock. The loops below
                // address it as 32-bit ints.
                bgmapData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBitsAt(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                // Each loop receives this stride so it can step between destination rows, which
                // may be padded beyond width * 4 bytes.
                iIntercesRectStride = bgmapData.Stride;

                switch (pOrthogonalEnum)
                {
                    case OrthogonalEnum.None:
                        {
                            // The matrix maps the image rectangle, given with its top at m_iHeight
                            // and a negative height so rows are flipped, onto pPoints. After
                            // inversion it maps device pixels back to image pixels, which is the
                            // direction the per-pixel loop needs.
                            BBMatrix ctmMatrix = new BBMatrix(new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight), pPoints);
                            ctmMatrix.Invert();
                            float[] matrixElements = ctmMatrix.Elements;
                            // The loop receives absolute device coordinates of the first locked
                            // pixel, clamped at zero when the overlap starts left of or above the
                            // origin.
                            float fWorldX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                            float fWorldY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;
                            // Only the two indexed formats are handled. Any other format falls
                            // through without drawing, but the bits are still unlocked.
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    LoopOther_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, matrixElements, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, matrixElements, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.BottomLeft:
                        {
                            // The distance between the overlap's bottom edge and the draw
                            // rectangle's bottom edge. Example: draw Y=0, H=100 and overlap Y=0,
                            // H=80 give 0 - 0 + (80 - 100) = -20. With a 50-row image the ratio is
                            // 0.5, so fWorldY = 20 * 0.5 = 10 source rows are skipped. A positive
                            // value clamps to 0.
                            int iBottomTopOffsetY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawRectHeight);
                            float fWorldY = iBottomTopOffsetY > 0 ? 0 : -iBottomTopOffsetY * fOriginalToComplexInverseHeight;

                            // The horizontal offset is passed unclamped and in destination pixels.
                            // The loop receives it as is, unlike the Y start, which is already
                            // converted to source units.
                            int iLeftRightOffsetX = pIntercestRect.X - pDrawRect.X;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop0Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, iLeftRightOffsetX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, iLeftRightOffsetX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.TopRightDown:
                        {
                            // Gap between the draw rectangle's top and the overlap's top. A
                            // negative value means the overlap starts below the draw top.
                            int iTopBottomOffsetY = pDrawRect.Y - pIntercestRect.Y;
                            int iRightLeftOffsetX = pIntercestRect.X - pDrawRect.X;
                            
                            // Because this orientation is a quarter turn, the destination's
                            // vertical axis runs along the source width, so the width ratio
                            // converts the gap. Example: overlap 30 rows below the draw top with
                            // ratio 2 gives fWorldY = 60.
                            float fWorldY = iTopBottomOffsetY > 0 ? 0 : -iTopBottomOffsetY * fOriginalToComplexInverseWidth;
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop90Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, iRightLeftOffsetX, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, iRightLeftOffsetX, iIntercestRectWidth, iIntercestRectHeight);
                                    break;

                            }
                            break;
                        }
                    case OrthogonalEnum.BottomRight:
                        {
                            // Both offsets measure from the far edges (right and bottom) of the
                            // overlap to those of the draw rectangle, which is the reference
                            // corner for this orientation.
                            int iBottomTopOffsetY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawRectHeight);
                            int iLeftRightOffsetX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawRectWidth);

                            // The X start stays in destination pixels and keeps its negative sign,
                            // or is 0 when the overlap's right edge lies beyond the draw
                            // rectangle's. Only the Y start is scaled to source rows.
                            int fWorldX = iLeftRightOffsetX > 0 ? 0 : iLeftRightOffsetX;
                            float fWorldY = iBottomTopOffsetY > 0 ? 0 : -iBottomTopOffsetY * fOriginalToComplexInverseHeight;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.TopLeftDown:
                        {
                            // Top-anchored vertically and right-anchored horizontally. The two
                            // values are passed to the loop in Y, X order, as in the other
                            // quarter-turn cases.
                            int iTopBottomOffsetY = pDrawRect.Y - pIntercestRect.Y;
                            int iRightLeftOffsetX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawRectWidth);

                            // The X value is the signed right-edge gap in destination pixels, or 0
                            // when it is positive, and it is not scaled.
                            int fWorldX = iRightLeftOffsetX > 0 ? 0 : iRightLeftOffsetX;
                            // The quarter turn makes the width ratio the right one for converting
                            // the vertical gap into source units.
                            float fWorldY = iTopBottomOffsetY > 0 ? 0 : -iTopBottomOffsetY * fOriginalToComplexInverseWidth;
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop90_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.TopLeft:
                        {
                            // Both gaps are measured from the draw rectangle's top-left. This case
                            // clamps the opposite way from the others: a positive gap is scaled
                            // and a negative one becomes 0.
                            int iLeftRightOffsetX = pIntercestRect.X - pDrawRect.X;
                            int iTopBottomOffsetY = pIntercestRect.Y - pDrawRect.Y;

                            // Example: overlap 12 rows below the draw top with a height ratio of
                            // 0.25 gives fWorldY = 3.
                            float fWorldY = iTopBottomOffsetY < 0 ? 0 : iTopBottomOffsetY * fOriginalToComplexInverseHeight;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                       Loop0_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, iLeftRightOffsetX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                      Loop0_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, iLeftRightOffsetX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.BottomRightUp:
                        {
                            // The bottom-edge gap as in BottomLeft. The horizontal gap here is
                            // measured as draw X minus overlap X.
                            int iBottomTopOffsetY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawRectHeight);
                            
                            int iRightLeftOffsetX = pDrawRect.X - pIntercestRect.X;
                            // Negated so the value is a non-negative count of destination columns
                            // by which the overlap starts right of the draw rectangle. It is 0
                            // when the draw rectangle starts to its right.
                            int fWorldX = iRightLeftOffsetX > 0 ? 0 : -iRightLeftOffsetX;
                            // The vertical gap is converted with the width ratio because of the
                            // quarter turn.
                            float fWorldY = iBottomTopOffsetY > 0 ? 0 : -iBottomTopOffsetY * fOriginalToComplexInverseWidth;
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.TopRight:
                        {
                            // Horizontal gap measured from the right edges and vertical gap from
                            // the top edges.
                            int iLeftRightOffsetX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawRectWidth);
                            int iTopBottomOffsetY = pDrawRect.Y - pIntercestRect.Y;

                            // Kept in destination pixels and signed negative, or 0 when positive,
                            // like the other right-anchored cases.
                            int fWorldX = iLeftRightOffsetX > 0 ? 0 : iLeftRightOffsetX;

                            // Unlike the quarter-turn cases, this orientation keeps the axes, so
                            // the height ratio scales the vertical gap.
                            float fWorldY = iTopBottomOffsetY > 0 ? 0 : -iTopBottomOffsetY * fOriginalToComplexInverseHeight;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldX, fWorldY, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                    case OrthogonalEnum.BottomLeftUp:
                        {
                            // Both gaps are measured from the far (right and bottom) edges of the
                            // overlap to those of the draw rectangle.
                            int rightLeftOffsetX = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawRectWidth);
                            int bottomTopOffsetY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawRectHeight);

                            int fWorldX = rightLeftOffsetX > 0 ? 0 : rightLeftOffsetX;
                            // The width ratio applies here because this orientation is one of the
                            // quarter turns.
                            float fWorldY = bottomTopOffsetY > 0 ? 0 : -bottomTopOffsetY * fOriginalToComplexInverseWidth;

                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270Flip_Mask_1Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_Mask_8Bit_NN(pPDFGraphics, pIntercestRect, bgmapData, iIntercesRectStride, fOriginalToComplexInverseWidth, fOriginalToComplexInverseHeight, fWorldY, fWorldX, iIntercestRectWidth, iIntercestRectHeight);

                                    break;
                            }
                            break;
                        }
                }
            }
            finally
            {               
                // bgmapData stays null if LockBitsAt threw, so only a successful lock is undone.
                // The unlock uses the same rectangle as the lock.
                if (bgmapData != null)
                {
                    (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBitsAt(bgmapData, pIntercestRect.ToGDI());
                    // Clearing the reference means the stale BitmapData cannot be reused after its
                    // memory is released.
                    bgmapData = null;
                }
            }
        }

        /// <summary>
        /// Returns the palette to draw with after applying dimming and the fill alpha. The indexed
        /// loops then need no per-pixel opacity or dim work.
        /// </summary>
        protected int[] BuildTempPalette(int pAlpha, DimParams pDimParams)
        {
            if (pAlpha == 255 && pDimParams.IsNone)
            {
                // With full alpha and no dimming the shared field array itself is returned, not a
                // copy, so callers must not write into the result.
                return m_oPaletteEntries;
            }

            // Otherwise a new array of the same length is built, leaving m_oPaletteEntries
            // untouched.
            var paletteEntries = new int[m_oPaletteEntries.Length];
            for (int i = 0; i < paletteEntries.Length; i++)
            {
                BBColor color = BBColor.FromArgb(m_oPaletteEntries[i]);

                if (!pDimParams.IsNone)
                {
                    // Dimming is applied first, so the alpha scaling below acts on the dimmed
                    // colour's alpha.
                    color = pDimParams.GetColor(color);
                }

                if (pAlpha == 255)
                {
                    paletteEntries[i] = color.ToArgb();
                }
                else
                {
                    // The entry alpha is scaled by the fill alpha with a shift by 8. Example:
                    // entry A=255 and pAlpha=128 give 255 * 128 = 32640, and 32640 >> 8 = 127.
                    // Precedence makes this (A * pAlpha) >> 8.
                    paletteEntries[i] = color.ToRGB((byte)(color.A * pAlpha >> 8));
                }
            }

            return paletteEntries;
        }

        #region 1 Bit Image

        /// <summary>
        /// Draws a 1-bit indexed image through an inverse affine matrix cm into the locked rows,
        /// with opacity, blend mode, dimming and an optional soft mask. offsetX/offsetY are the
        /// device coordinates of locked pixel (0,0), and pBmpRect places the locked rows in the
        /// background for mask lookup.
        /// </summary>
        protected unsafe void LoopOther_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            byte iFillingAlpha = pPDFGraphics.FillOpacity;
            // When the image carries its own SMask the graphics' soft-mask data is ignored;
            // otherwise it may supply one coverage byte per background pixel.
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            // Fill opacity and dimming are folded into the palette here, so the per-pixel path
            // only picks entry 0 or 1.
            var paletteEntries = BuildTempPalette(iFillingAlpha, pDimParams);

            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;

            // Bit value 0 selects entry 0 and bit value 1 selects entry 1, so the palette needs at
            // least two entries.
            var zeroColor = paletteEntries[0];
            var oneColor = paletteEntries[1];
            // Elements 0, 2 and 4 compute the source column and elements 1, 3 and 5 the source
            // row: sx = cm0*X + cm2*Y + cm4, sy = cm1*X + cm3*Y + cm5.
            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];

            int* pBitmapPointer;
            int value;
            var data = m_oData;
            float cm0 = cm[0];
            float cm1 = cm[1];

            // Fast path: no dimming and no soft mask, so the three-argument ProcessColor is used
            // and no mask index is computed.
            if (pDimParams.IsNone && maskData == null)
            {
                // Rows are visited from the bottom of the locked area upward. Each row is
                // independent, so only the pointer and row terms depend on y.
                for (int y = height - 1; y >= 0; y--)
                {
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    // Starts one before the row's first X because it is incremented before use, so
                    // the first pixel uses X = offsetX.
                    destRectWidth = offsetX - 1;
                    // The Y-dependent parts of the source coordinates are constant along a row, so
                    // they are computed once per row and the inner loop only adds cm0*X and cm1*X.
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {                     
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d =  cm1 * destRectWidth + rightLeftOffsetY);

                        // The test uses the float coordinates because the int cast truncates
                        // toward zero. A value such as -0.5 would become 0 and wrongly pass an
                        // integer test. Pixels mapping outside the image are left unchanged.
                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            // value is a bit index into the image, with m_iStride bytes per row.
                            // Example: dy=2, m_iStride=4, dx=10 gives value = 64 + 10 = 74, byte
                            // 74 >> 3 = 9, and mask 1 << (~74 & 7) = 1 << 5 = 0x20. The leftmost
                            // pixel of a byte is its high bit.
                            value = (dy * m_iStride << 3) + dx;
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          (data[value >> 3] & (1 << (~value & 7))) == 0
                                                                              ? zeroColor
                                                                              : oneColor,
                                                                          blendMode);
                        }
                    }
                }
            }
            else
            {
                int index;
                for (int y = height - 1; y >= 0; y--)
                {
                    // Index of the row's first pixel in the soft-mask array, which covers the
                    // whole background rectangle row by row. The pixel index then adds x.
                    index = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            value = (dy * m_iStride << 3) + dx;
                            // When there is no soft mask (only dimming is active) full coverage
                            // 255 is passed. DimParams.None is passed because dimming is already
                            // in the palette.
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          maskData != null
                                                                              ? maskData[index + x]
                                                                              : (byte)255,
                                                                          (data[value >> 3]
                                                                           & (1 << (~value & 7))) == 0
                                                                              ? zeroColor
                                                                              : oneColor,
                                                                          blendMode,
                                                                          DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a 1-bit indexed image as a mask through the inverse matrix, with the same
        /// sampling and bounds test as LoopOther_1Bit_NN. It uses the raw palette and ProcessMask,
        /// so no opacity, blend mode, dimming or soft mask takes part.
        /// </summary>
        protected unsafe void LoopOther_Mask_1Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height)
        {
            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;

            // The unmodified palette is read directly, so entries 0 and 1 must exist.
            var zeroColor = m_oPaletteEntries[0];
            var oneColor = m_oPaletteEntries[1];

            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];

            int* pBitmapPointer;
            int value;
            var data = m_oData;
            float cm0 = cm[0];
            float cm1 = cm[1];

            for (int y = height - 1; y >= 0; y--)
            {
                pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                destRectHeight = offsetY + y;
                destRectWidth = offsetX - 1;
                float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                for (int x = 0; x < width; x++)
                {
                    destRectWidth++;
                    dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                    dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                    if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                    {
                        value = (dy * m_iStride << 3) + dx;
                        // ProcessMask combines the destination pixel with the selected palette
                        // entry. Points outside the image leave the pixel as it was.
                        pBitmapPointer[x] = APDFGraphics.ProcessMask(pBitmapPointer[x], (data[value >> 3]
                                                                           & (1 << (~value & 7))) == 0
                                                                              ? zeroColor
                                                                              : oneColor);
                    }
                }
            }
        }

        #endregion

        #region 8 Bit Image

        /// <summary>
        /// Draws an 8-bit indexed image through the inverse matrix, with the same row and pixel
        /// stepping as the 1-bit loop. Each source byte is a palette index.
        /// </summary>
        protected unsafe void LoopOther_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            byte iFillingAlpha = pPDFGraphics.FillOpacity;
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;
            // Opacity and dimming are folded in once here. The palette must have an entry for
            // every byte value that occurs in the data, or the lookup throws.
            int[] paletteEntries = BuildTempPalette(iFillingAlpha, pDimParams);

            float cm0 = cm[0];
            float cm1 = cm[1];
            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];

            int* pBitmapPointer;
            byte[] data = m_oData;

            // Without dimming or a soft mask the three-argument ProcessColor is enough.
            if (pDimParams.IsNone && maskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                     {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);
                        
                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            // One byte per pixel, so the source offset is row * m_iStride + column
                            // with no scaling of dx.
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          paletteEntries[data[dy * m_iStride + dx]],
                                                                          blendMode);
                        }
                    }
                }
            }
            else
            {
                int index;
                for (int y = height - 1; y >= 0; y--)
                {
                    // Offset of this row's first locked pixel in the full-background soft-mask
                    // array.
                    index = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            // Coverage 255 stands in for a missing soft mask. DimParams.None is
                            // passed because BuildTempPalette already applied dimming.
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          maskData != null
                                                                              ? maskData[index + x]
                                                                              : (byte)255,
                                                                          paletteEntries[
                                                                              data[dy * m_iStride + dx]],
                                                                          blendMode,
                                                                          DimParams.None);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies an 8-bit indexed image as a mask, indexing the raw palette per pixel and
        /// combining through ProcessMask, with no opacity, blend mode or dimming.
        /// </summary>
        protected unsafe void LoopOther_Mask_8Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height)
        {
            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;

            // The field array is used directly and is only read.
            var paletteEntries = m_oPaletteEntries;

            float cm0 = cm[0];
            float cm1 = cm[1];
            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];

            int* pBitmapPointer;
            var data = m_oData;

            for (int y = height - 1; y >= 0; y--)
            {
                pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                destRectHeight = offsetY + y;
                destRectWidth = offsetX - 1;
                float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                for (int x = 0; x < width; x++)
                {
                    destRectWidth++;
                    dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                    dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                    if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                    {
                        // Source pixels outside the image are skipped by the test above, so the
                        // palette lookup only sees in-range data offsets.
                        pBitmapPointer[x] = APDFGraphics.ProcessMask(pBitmapPointer[x],
                                                                     paletteEntries[data[dy * m_iStride + dx]]);
                    }
                }
            }
        }

        #endregion

        #region 24 Bit Image

        /// <summary>
        /// Draws a 24-bit image through the inverse matrix, building each ARGB value from three
        /// source bytes and the fill opacity. There is no palette, so dimming goes to ProcessColor
        /// in the slow path.
        /// </summary>
        protected unsafe void LoopOther_24Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData, int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            // The opacity is moved into the alpha byte once so it can be added to each packed RGB
            // value. For example, 0x80 becomes 0x80000000.
            int iFillingAlpha = pPDFGraphics.FillOpacity << 24;

            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;
            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;
            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;
            int value;

            float cm0 = cm[0];
            float cm1 = cm[1];
            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];

            int* pBitmapPointer;
            var data = m_oData;

            if (pDimParams.IsNone && maskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            // Three bytes per pixel, so the column is multiplied by 3 within a row
                            // of m_iStride bytes.
                            value = dy * m_iStride + dx * 3;
                            // + binds tighter than |, so the alpha is added to the low byte before
                            // the ORs. The sum equals an OR because the byte and the alpha do not
                            // overlap. Example: bytes 0x10, 0x20, 0x30 at value, +1, +2 with
                            // opacity 0x80 give 0x80302010, so byte +2 becomes the red channel.
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          (((data[value + 2]) << 8) | (data[value + 1])) << 8 | (data[value]) +
                                                                          iFillingAlpha,
                                                                          blendMode);
                        }
                    }
                }
            }
            else
            {
                int index;
                for (int y = height - 1; y >= 0; y--)
                {
                    // Mask row offset in the full-background array, as in the other slow paths.
                    index = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            value = dy * m_iStride + dx * 3;
                            // Here pDimParams is passed on because no palette carried the dimming.
                            // Coverage defaults to 255 when only dimming brought the code into
                            // this path.
                            pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                          maskData != null
                                                                              ? maskData[index + x]
                                                                              : (byte)255,
                                                                          ((data[value + 2]) << 8 | (data[value + 1])) << 8 | (data[value]) +
                                                                          iFillingAlpha,
                                                                          blendMode,
                                                                          pDimParams);
                        }
                    }
                }
            }
        }

        #endregion

        #region 32 Bit Image

        /// <summary>
        /// Draws a 32-bit image with per-pixel alpha through the inverse matrix, combining source
        /// alpha with the fill opacity in one of three ways per pixel. Byte +3 of each 4-byte pixel
        /// is alpha and bytes +2, +1, +0 go to the red, green and blue positions.
        /// </summary>
        protected unsafe void LoopOther_32Bit_NN(APDFGraphics pPDFGraphics, BBRectangle pBmpRect, BitmapData bmpData,
                                                int stride, float[] cm, float offsetX, float offsetY, int width, int height, DimParams pDimParams)
        {
            // Kept as a 0–255 value, unlike the 24-bit loop, because it is either placed in the
            // alpha byte or multiplied by the source alpha.
            int iFillingAlpha = pPDFGraphics.FillOpacity;

            // The soft mask is dropped when the image has its own SMask, as in the other loops.
            byte[] maskData = m_eTransparencyFlags == MaskType.SMask ? null : pPDFGraphics.SMaskData;

            Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum blendMode = pPDFGraphics.BlendMode;

            float destRectWidth;
            float destRectHeight;
            int dx, dy;
            float dx_d, dy_d;
            int value;

            float cm0 = cm[0];
            float cm1 = cm[1];
            float offsetX0 = cm[2];
            float offsetY1 = cm[3];
            float offsetX5 = cm[4];
            float offsetY5 = cm[5];
            int* pBitmapPointer;
            var data = m_oData;

            // The fast path serves only when neither dimming nor a soft mask applies.
            if (pDimParams.IsNone && maskData == null)
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d =  cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            // Four bytes per pixel, so the column is multiplied by 4 within a row
                            // of m_iStride bytes.
                            value = (dy * m_iStride) + dx * 4;
                            // An opaque source pixel takes the fill opacity as its alpha directly,
                            // with no multiply.
                            if (data[value + 3] == 255)
                            {
                                pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              ((iFillingAlpha << 8 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode);
                            }
                            else if (iFillingAlpha == 255)
                            {
                                // With full fill opacity the source alpha is used unchanged.
                                pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              ((data[value + 3] << 8 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode);
                            }
                            else
                            {
                                // Otherwise the product's high byte becomes the alpha: the &
                                // 0xff00 keeps bits 8–15, and the two later shifts move them to
                                // bits 24–31. Example: A=128 and fill 128 give 16384 = 0x4000, so
                                // the result is 0x40RRGGBB with alpha 64.
                                pBitmapPointer[x] =  APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              ((data[value + 3] * iFillingAlpha &
                                                                                0xff00 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode);
                            }
                        }
                    }
                }
            }
            else
            {
                int iIndex;
                for (int y = height - 1; y >= 0; y--)
                {
                    // Start of this row in the full-background soft-mask array. x is added per
                    // pixel.
                    iIndex = (pBmpRect.Y + y) * pPDFGraphics.BackgroundRectangle.Width + pBmpRect.X;
                    pBitmapPointer = (int*)((byte*)bmpData.Scan0 + y * stride);
                    destRectHeight = offsetY + y;
                    destRectWidth = offsetX - 1;
                    float rightLeftOffsetX = offsetX0 * destRectHeight + offsetX5;
                    float rightLeftOffsetY = offsetY1 * destRectHeight + offsetY5;

                    for (int x = 0; x < width; x++)
                    {
                        destRectWidth++;
                        dx = (int)(dx_d = cm0 * destRectWidth + rightLeftOffsetX);
                        dy = (int)(dy_d = cm1 * destRectWidth + rightLeftOffsetY);

                        if (dx_d >= 0 && dy_d >= 0 && dx_d < m_iWidth && dy_d < m_iHeight)
                        {
                            value = (dy * m_iStride) + dx * 4;
                            // The same three alpha cases as the fast path, now with coverage from
                            // the soft mask (255 when absent) and with dimming passed through.
                            if (data[value + 3] == 255)
                            {
                                pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              maskData != null
                                                                                  ? maskData[iIndex + x]
                                                                                  : (byte)255,
                                                                              ((iFillingAlpha << 8 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode,
                                                                              pDimParams);
                            }
                            else if (iFillingAlpha == 255)
                            {
                                // Full fill opacity keeps the source alpha; the soft mask and
                                // dimming still apply through ProcessColor.
                                pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              maskData != null
                                                                                  ? maskData[iIndex + x]
                                                                                  : (byte)255,
                                                                              ((data[value + 3] << 8 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode,
                                                                              pDimParams);
                            }
                            else
                            {
                                // Source alpha times fill opacity, keeping the high byte of the
                                // product as in the fast path, combined with the mask coverage and
                                // dim parameters.
                                pBitmapPointer[x] = APDFGraphics.ProcessColor(pBitmapPointer[x],
                                                                              maskData != null
                                                                                  ? maskData[iIndex + x]
                                                                                  : (byte)255,
                                                                              ((data[value + 3] * iFillingAlpha &
                                                                                0xff00 |
                                                                                data[value + 2]) << 8 |
                                                                               data[value + 1]) << 8 |
                                                                              data[value + 0],
                                                                              blendMode,
                                                                              pDimParams);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
