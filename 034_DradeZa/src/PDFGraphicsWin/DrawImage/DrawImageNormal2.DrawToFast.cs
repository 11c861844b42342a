/*
 * Draws the loaded image into the background bitmap of a buffered GDI graphics, writing only the
 * pixels inside an intersection rectangle. DrawToFast measures image pixels per destination pixel
 * and locks the intersection once as 32-bit ARGB. It then branches twice: first on orientation,
 * where None builds an inverted point mapping and eight axis-aligned cases turn the clipped edges
 * of the draw rectangle into a starting image offset; then on the resampling band the ratio falls
 * in, nearest neighbour, bilinear or convolution. Within each band, m_ePDFPixelFormat selects one
 * of four loops for 1, 8, 24 or 32 bits per pixel, and every loop shares the locked buffer, its
 * stride, the intersection size and pDimValue. Other pixel formats and orientations draw nothing,
 * and a finally block releases the lock on every exit path.
 */
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFTypes.Extended;
using PDFPixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageNormal2 : DrawImageTiny
    {
        /// <summary>
        /// As used here, pPoints matter only for the None orientation, pDrawRect is the full area
        /// the image covers, pIntercestRect is the part of the background that is locked and
        /// written, and pDimValue is forwarded unchanged to the palette builder and every pixel
        /// loop. The image's own size and format come from m_iWidth, m_iHeight and
        /// m_ePDFPixelFormat. pPDFGraphics must be a PDFGraphicsGDIBuffered: the as-cast otherwise
        /// yields null and reading BackgroundBitmap throws before anything is locked.
        /// </summary>
        protected override void DrawToFast(APDFGraphics pPDFGraphics, BBPointF[] pPoints, OrthogonalEnum pOrthogonalEnum, BBRectangle pDrawRect, BBRectangle pIntercestRect, int pDimValue)
        {
            int iInterHeight = pIntercestRect.Height;
            int iInterWidth = pIntercestRect.Width;
            // An empty intersection returns before any ratio, palette or lock work, so the
            // background stays untouched.
            if (iInterHeight == 0 || iInterWidth == 0)
            {
                return;
            }
            // The draw rectangle size is the denominator of the scale ratios. In the orthogonal
            // cases it is also the reference for how many rows or columns are cut off at the
            // bottom or right edge.
            int iDrawHeight = pDrawRect.Height;
            int iDrawWidth = pDrawRect.Width;

            // Which axis these two measure changes from case to case below; in TopRightDown, for
            // instance, iInterX holds a vertical difference and iInterY a horizontal one.
            int iInterX;
            int iInterY;
            int iByteWidth = 0;

            // Both ratios are image pixels per destination pixel. Above 1 the image is shrunk,
            // below 1 it is enlarged.
            float pXRatio;
            float pYRatio;
            switch (pOrthogonalEnum)
            {
                case OrthogonalEnum.TopLeftDown:
                case OrthogonalEnum.TopRightDown:
                case OrthogonalEnum.BottomLeftUp:
                case OrthogonalEnum.BottomRightUp:
                    // These four orientations lay the image's width along the draw rectangle's
                    // height and its height along the width, so each image side is divided by the
                    // opposite draw side. Example: a 200x100 image in a 100-wide, 400-tall draw
                    // rectangle gives pXRatio 200/400 = 0.5 and pYRatio 100/100 = 1.
                    pXRatio = (float)m_iWidth / iDrawHeight;
                    pYRatio = (float)m_iHeight / iDrawWidth;
                    break;
                default:
                    // Unswapped orientations divide like sides: a 200x100 image in a 300x50
                    // rectangle gives pXRatio 200/300 ≈ 0.667 and pYRatio 100/50 = 2.
                    pXRatio = (float)m_iWidth / iDrawWidth;
                    pYRatio = (float)m_iHeight / iDrawHeight;
                    break;
            }

            // The smaller ratio, meaning the axis that is enlarged most, decides the resampling
            // band for the orthogonal cases. With 0.667 and 2 it is 0.667, so the bilinear loops
            // run even though the other axis is halved. The None case overwrites this value with
            // its own measurement.
            float pRatio = (pXRatio < pYRatio) ? pXRatio : pYRatio;
            if (m_ePDFPixelFormat == PDFPixelFormat.Format1bppIndexed)
            {
                // The palette for 1-bit images is rebuilt on every call, before the lock, from the
                // current fill opacity and pDimValue. It therefore reflects this call's values
                // rather than those of an earlier draw.
                BuildAliasPalette(pPDFGraphics.FillOpacity, pDimValue);
            }
            // This stays null until LockBits returns, which is how the finally block tells whether
            // there is anything to unlock.
            BitmapData bitmapData = null;
            try
            {
                // Only the intersection area of the background is locked, read-write and as 32-bit
                // ARGB whatever the image's own format is. Every loop therefore writes 4-byte
                // pixels, and the first buffer row is the intersection's top row, not the
                // bitmap's.
                bitmapData = (pPDFGraphics as PDFGraphicsGDIBuffered).BackgroundBitmap.LockBits(pIntercestRect.ToGDI(), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // The loops receive this stride, not iInterWidth times 4, as the distance between
                // rows of the locked buffer.
                iByteWidth = bitmapData.Stride;	// 比例图像扫描行的大小是4的整数倍的，因为数据流是DWORD对齐的
                // Every branch ends in break or return inside the try, so the finally always runs.
                // XPos, inXRef, iYInter, iInterXOffset, YPos and iXInter are declared in one case
                // section and reused by later ones. A switch block is a single scope, so each
                // section must assign them before reading them, and moving or deleting a declaring
                // section breaks the sections that follow it.
                switch (pOrthogonalEnum)
                {
                    // Free-form placement does not use edge offsets. It builds a mapping from
                    // pPoints back to image coordinates and hands that to the loops.
                    case OrthogonalEnum.None:
                        // The image rectangle starts at y = m_iHeight and has a negative height.
                        // When it is matched against pPoints, its vertical axis therefore runs
                        // from m_iHeight down to 0.
                        BBRectangle bbRect = new BBRectangle(0, m_iHeight, m_iWidth, -m_iHeight);
                        BBMatrix bbMat = new BBMatrix(bbRect, pPoints);
                        // The matrix maps the image rectangle onto the points. Inverting it gives
                        // the page-to-image direction, which the loops can apply to each
                        // destination pixel.
                        bbMat.Invert();
                        // Elements is read after Invert, so the loops receive the inverted
                        // coefficients.
                        float[] invertMatrix = bbMat.Elements;
                        // A negative intersection origin is treated as 0 for the start coordinates
                        // given to the loops, while pIntercestRect itself is passed on unchanged.
                        float inX = pIntercestRect.X < 0 ? 0 : pIntercestRect.X;
                        float inY = pIntercestRect.Y < 0 ? 0 : pIntercestRect.Y;
                        // These measure the on-page lengths of the image's two edges, from
                        // pPoints[0] to pPoints[1] and from pPoints[0] to pPoints[2]. They still
                        // reflect the real scale when the placement is rotated or skewed, unlike
                        // the axis-aligned draw rectangle sizes used earlier.
                        float lengthX = Util.GraphicUtil.LineLength(pPoints[0], pPoints[1]);// 贴图距离
                        float lengthY = Util.GraphicUtil.LineLength(pPoints[0], pPoints[2]);// 贴图距离
                        pXRatio = m_iWidth / lengthX;
                        pYRatio = m_iHeight / lengthY;
                        // Example: a 400x300 image with pPoints[0] at (0,0), pPoints[1] at
                        // (300,400) and pPoints[2] 150 units away gives lengthX 500, pXRatio 0.8,
                        // lengthY 150, pYRatio 2, and so pRatio 0.8.
                        pRatio = (pXRatio < pYRatio) ? pXRatio : pYRatio;    // 比例系数
                        // Free-form bands: up to 0.5 (enlarged at least twofold) uses nearest
                        // neighbour, above 0.5 up to and including 1 uses bilinear, and above 1
                        // uses convolution. Unlike the orthogonal cases, a ratio of exactly 1
                        // falls in the bilinear band here. The 0.8 from the example runs the
                        // bilinear loops.
                        if (pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // Free-form loops take the inverse matrix, the clamped start
                                    // point and the intersection size in place of per-axis ratios
                                    // and offsets.
                                    LoopOther_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                default:
                                    // An unsupported pixel format leaves without drawing, and the
                                    // finally block still unlocks the bitmap.
                                    return;
                            }
                        }
                        else if (pRatio <= 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    LoopOther_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    LoopOther_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pDimValue);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The convolution loops are the only free-form loops that also
                                    // receive pPoints next to the inverse matrix.
                                    LoopOther_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pPoints, pDimValue);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    LoopOther_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pPoints, pDimValue);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    LoopOther_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, inX, inY, iInterWidth, iInterHeight, pPoints, pDimValue);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    // The 32-bit convolution loop additionally takes bbRect, the
                                    // reversed image rectangle the matrix was built from.
                                    LoopOther_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, invertMatrix, bbRect, inX, inY, iInterWidth, iInterHeight, pPoints, pDimValue);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // BL
                    case OrthogonalEnum.BottomLeft:
                        // This is the intersection's bottom edge minus the draw rectangle's bottom
                        // edge, (Y + Height) - (drawY + drawHeight) rearranged. Zero or more means
                        // nothing is cut at the bottom, and a negative value is minus the number
                        // of rows cut off there.
                        iInterY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        // This counts the columns cut at the left edge. It is not clamped, so a
                        // negative value reaches the loops as it is.
                        iInterX = pIntercestRect.X - pDrawRect.X;
                        // Example: a draw rectangle at Y 10 with height 200 and an intersection at
                        // Y 10 with height 150 give iInterY -50 and therefore XPos 50 hidden rows.
                        int XPos = iInterY > 0 ? 0 : -iInterY;
                        // The hidden rows are scaled into image rows by pYRatio: with pYRatio 0.5,
                        // the 50 rows in the example become inXRef 25.
                        float inXRef = (XPos * pYRatio);        // 参考起始坐标
                        // This truncated copy goes to the bilinear and convolution loops, while
                        // the nearest-neighbour loops get the unrounded inXRef. A value of 12.5
                        // would reach them as 12.5 and the others as 12.
                        int iYInter = (int)inXRef;

                        // Orthogonal bands: exactly 1, or anything up to 0.5, uses nearest
                        // neighbour; between 0.5 and 1 exclusive uses bilinear; above 1 uses
                        // convolution. Example: a 100x100 image in a 100x50 rectangle has ratios 1
                        // and 2, pRatio 1, and takes nearest neighbour, while 0.75 would take
                        // bilinear and 1.5 convolution. The same test is repeated for every
                        // orthogonal case below.
                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The flipped loops get both ratios, the unscaled left-column
                                    // difference iInterX and the exact start row inXRef.
                                    Loop0Flip_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0Flip_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0Flip_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The bilinear and convolution variants take the truncated
                                    // iYInter in place of inXRef; all other arguments match the
                                    // nearest-neighbour call.
                                    Loop0Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop0Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, iYInter, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // TRD
                    case OrthogonalEnum.TopRightDown:
                        // In this orientation the names swap roles: iInterX compares top edges,
                        // with the draw Y first, and iInterY compares left edges.
                        iInterX = pDrawRect.Y - pIntercestRect.Y;
                        iInterY = pIntercestRect.X - pDrawRect.X;
                        // This counts the rows cut at the top. Example: a draw rectangle at Y 0
                        // and an intersection at Y 40 give iInterX -40 and XPos 40.
                        XPos = iInterX > 0 ? 0 : -iInterX;
                        // The scaling uses pXRatio, not pYRatio, because this orientation computed
                        // pXRatio against the draw height, so a step down the page walks along the
                        // image's width. With pXRatio 0.5, the 40 rows become inXRef 20.
                        inXRef = (XPos * pXRatio);        // 参考起始坐标
                        iYInter = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // These loops receive the scaled top offset inXRef and the
                                    // unscaled horizontal difference iInterY.
                                    Loop90Flip_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90Flip_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90Flip_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iInterY, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // Here the truncated iYInter, 20 in the example, takes the
                                    // place of inXRef.
                                    Loop90Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop90Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iInterY, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // BR
                    case OrthogonalEnum.BottomRight:
                        // This is the same bottom-edge difference as in BottomLeft: negative
                        // values count the rows cut off below.
                        iInterY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        // This is the intersection's right edge minus the draw rectangle's right
                        // edge. Example: a draw rectangle at X 0 with width 300 and an
                        // intersection at X 0 with width 250 give -50.
                        int iInterXOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        // Unlike XPos, this keeps its sign. The loops receive 0 or minus the
                        // number of columns cut at the right, -50 in the example.
                        iYInter = iInterXOffset > 0 ? 0 : iInterXOffset;
                        XPos = iInterY > 0 ? 0 : -iInterY;
                        // The bottom rows are scaled into image rows by pYRatio, as in BottomLeft.
                        inXRef = (XPos * pYRatio);        // 参考起始坐标
                        int iXRef = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The bilinear and convolution loops get the truncated iXRef,
                                    // whereas the nearest-neighbour loops above got inXRef.
                                    Loop180_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, iXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // TLD
                    case OrthogonalEnum.TopLeftDown:
                        // This is the right-edge difference, computed as in BottomRight.
                        iInterXOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        // The draw Y comes first here, so the value is negative when the
                        // intersection starts below the draw rectangle's top.
                        iInterY = pDrawRect.Y - pIntercestRect.Y;
                        // This is the signed right-side column offset, always 0 or negative.
                        iYInter = iInterXOffset > 0 ? 0 : iInterXOffset;
                        XPos = iInterY > 0 ? 0 : -iInterY;
                        // The top rows cut are scaled by pXRatio because this is one of the four
                        // orientations whose ratios were computed against swapped sides. Example:
                        // 30 rows with pXRatio 2 give inXRef 60.
                        inXRef = (XPos * pXRatio);        // 参考起始坐标
                        int iYRef = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop90_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The truncated iYRef replaces inXRef for the bilinear and
                                    // convolution loops.
                                    Loop90_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop90_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop90_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop90_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop90_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYRef, iYInter, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // TL
                    case OrthogonalEnum.TopLeft:
                        // The plain top-left case measures both offsets as intersection minus draw
                        // rectangle.
                        iInterX = pIntercestRect.X - pDrawRect.X;
                        iInterY = pIntercestRect.Y - pDrawRect.Y;
                        // Only the rows cut at the top are counted, and a negative difference is
                        // clamped to 0; iInterX is passed unclamped.
                        int YPos = iInterY < 0 ? 0 : iInterY;
                        inXRef = (YPos * pYRatio);        // 参考起始坐标
                        // XPos is reused here for the truncated image row, not a column count.
                        // Example: 25 rows cut with pYRatio 1.5 give inXRef 37.5 and XPos 37.
                        XPos = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop0_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, inXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The truncated row XPos takes the place of inXRef for
                                    // bilinear and convolution.
                                    Loop0_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop0_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop0_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop0_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop0_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iInterX, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // BRU
                    case OrthogonalEnum.BottomRightUp:
                        // This is the bottom-edge difference, negative when rows are cut below.
                        iInterY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        // The draw X comes first here, so a positive value means nothing is cut on
                        // the left.
                        iInterX = pDrawRect.X - pIntercestRect.X;
                        // XPos holds the columns cut at the left, made non-negative; it is passed
                        // unscaled.
                        XPos = iInterX > 0 ? 0 : -iInterX;
                        // This holds the rows cut at the bottom, made non-negative.
                        int iXInter = iInterY > 0 ? 0 : -iInterY;
                        // The bottom rows are scaled by pXRatio, as for every orientation with
                        // swapped sides. Example: 10 rows with pXRatio 0.25 give inXRef 2.5 for
                        // nearest neighbour and iYInter 2 for the other loops.
                        inXRef = (iXInter * pXRatio);        // 参考起始坐标
                        iYInter = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The bilinear and convolution loops use the truncated iYInter
                                    // with the same left-column count XPos.
                                    Loop270_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // TR
                    case OrthogonalEnum.TopRight:
                        // This is the right-edge difference, negative when columns are cut at the
                        // right.
                        iInterXOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        // The draw Y comes first here, as in TopLeftDown.
                        iInterY = pDrawRect.Y - pIntercestRect.Y;
                        // This is the signed right-side column offset passed to every TopRight
                        // loop.
                        iYInter = iInterXOffset > 0 ? 0 : iInterXOffset;
                        // This counts the rows cut at the top, made non-negative.
                        YPos = iInterY > 0 ? 0 : -iInterY;
                        // Unswapped sides, so the top rows are scaled by pYRatio. Example: 8 rows
                        // with pYRatio 0.75 give inXRef 6 and XPos 6.
                        inXRef = (YPos * pYRatio);        // 参考起始坐标
                        XPos = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180Flip_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180Flip_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180Flip_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, inXRef, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // XPos is again the truncated image row here, not a column
                                    // count.
                                    Loop180Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop180Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop180Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop180Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop180Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, XPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    // BLU
                    case OrthogonalEnum.BottomLeftUp:
                        // This is the right-edge difference, negative when columns are cut at the
                        // right.
                        iInterXOffset = pIntercestRect.X - pDrawRect.X + (pIntercestRect.Width - iDrawWidth);
                        iInterY = pIntercestRect.Y - pDrawRect.Y + (pIntercestRect.Height - iDrawHeight);
                        // YPos holds the signed right-side column offset here (0 or negative), not
                        // a row count.
                        YPos = iInterXOffset > 0 ? 0 : iInterXOffset;
                        // This holds the rows cut at the bottom, made non-negative.
                        iXInter = iInterY > 0 ? 0 : -iInterY;
                        // The bottom rows are scaled by pXRatio because this orientation swaps
                        // sides, and iYInter keeps the truncated value for bilinear and
                        // convolution.
                        inXRef = (iXInter * pXRatio);        // 参考起始坐标
                        iYInter = (int)inXRef;

                        if (pRatio == 1 || pRatio <= 0.5)
                        {   // 近邻算法
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270Flip_1Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_8Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270Flip_24Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270Flip_32Bit_NN(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, inXRef, YPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else if (pRatio < 1)
                        {   // 双线性内插
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    // The bilinear and convolution loops take iYInter together
                                    // with the signed column offset YPos.
                                    Loop270Flip_1Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_8Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270Flip_24Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270Flip_32Bit_BiL(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        else
                        {   // 卷积
                            switch (m_ePDFPixelFormat)
                            {
                                case PDFPixelFormat.Format1bppIndexed:
                                    Loop270Flip_1Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format8bppIndexed:
                                    Loop270Flip_8Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format24bppRgb:
                                    Loop270Flip_24Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                case PDFPixelFormat.Format32bppArgb:
                                    Loop270Flip_32Bit_HBC(pPDFGraphics, pIntercestRect, bitmapData, iByteWidth, pDimValue, pXRatio, pYRatio, iYInter, YPos, iInterWidth, iInterHeight);
                                    break;
                                default:
                                    return;
                            }
                        }
                        break;
                    default:
                        // Orientations not handled above draw nothing, and returning here still
                        // runs the finally block.
                        return;
                }
            }
            finally
            {
                // Unlock only when LockBits succeeded. If the cast or the lock threw, bitmapData
                // is still null and there is nothing to release.
                if (bitmapData != null)
                {
                    (pPDFGraphics as DradeZa.PDFGraphicsWin.PDFGraphicsGDIBuffered).BackgroundBitmap.UnlockBits(bitmapData);
                    bitmapData = null;
                }
            }
        }
    }
}
