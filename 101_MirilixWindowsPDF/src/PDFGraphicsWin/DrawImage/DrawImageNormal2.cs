/*
 * Draws a raster image onto a Direct2D device context at three placement points held in
 * m_oDrawPoints: top-left, top-right and bottom-left. Draw gets the Direct2D bitmap, maps those
 * points through the context's current transform to measure the drawn size in device units, and
 * chooses an interpolation mode from the ratio of drawn size to source pixel size. Arbitrary
 * placements are drawn under a temporary transform built from the source rectangle and the points;
 * other placements are drawn into the points' bounding rectangle. The constructors and Clone only
 * forward to the base type.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Graphics;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DXGI;
using Mirilix.Core.PDF.PDFGraphics;
using Mirilix.Windows.PDF.PDFGraphicsWin.DX;
using bmp = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using Bitmap = SharpDX.Direct2D1.Bitmap;
using BitmapInterpolationMode = SharpDX.Direct2D1.InterpolationMode;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public class DrawImageNormal2 : DrawImageTiny
    {
        int lnGetSharpDXImageCalled;
        int lnPrevDrawWidth;
        int[] larPalette;

        public DrawImageNormal2(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
            : base(pWidth, pHeight, pPDFPixelFormat)
        {
        }

        public DrawImageNormal2(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, int[] pPalette, byte[] pData)
            : base(pWidth, pHeight, pPDFPixelFormat, pPalette, pData)
        {
        }

        public static DrawImageNormal2 FromBitmap(bmp pBitmap)
        {
            return new DrawImageNormal2(pBitmap);
        }

        protected DrawImageNormal2(bmp pBitmap)
            : base(pBitmap)
        {
        }

        /// <summary>
        /// pFullClone is passed to the base copy constructor unchanged.
        /// </summary>
        public DrawImageNormal2(DrawImageNormal2 pDitSource, bool pFullClone)
            : base(pDitSource, pFullClone)
        {
        }

        /// <summary>
        /// Same as Clone(false).
        /// </summary>
        public override IPDFBitmap Clone()
        {
            return new DrawImageNormal2(this, false);
        }

        public override IPDFBitmap Clone(bool pFullClone)
        {
            return new DrawImageNormal2(this, pFullClone);
        }

        public override void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect)
        {
            // The placement class picks the drawing path below and is also passed to
            // GetSharpDXImage.
            var lOrthogonalEnum = m_oDrawPoints.GetOrthogonalEnum();

            // The using block disposes the Direct2D bitmap after each draw; a null bitmap means
            // nothing is drawn.
            using (Bitmap lBitmap = GetSharpDXImage(pGraphics, lOrthogonalEnum))
            {
                if (lBitmap != null)
                {
                    // The current transform is kept both to measure the points in device space and
                    // to restore it after the arbitrary path.
                    var lMatrix3X2 = pGraphics.Transform;

                    var lv2TopLeft = Matrix3x2.TransformPoint(lMatrix3X2,
                        new Vector2(m_oDrawPoints[0].X, m_oDrawPoints[0].Y));
                    var lv2TopRight = Matrix3x2.TransformPoint(lMatrix3X2,
                        new Vector2(m_oDrawPoints[1].X, m_oDrawPoints[1].Y));
                    var lv2BottomLeft = Matrix3x2.TransformPoint(lMatrix3X2,
                        new Vector2(m_oDrawPoints[2].X, m_oDrawPoints[2].Y));

                    // Distances are measured after the transform, so any scaling already set on
                    // the context is counted in the drawn size.
                    float lnDrawWidth = Vector2.Distance(lv2TopLeft, lv2TopRight);
                    float lnDrawHeight = Vector2.Distance(lv2TopLeft, lv2BottomLeft);

                    // The ratio uses the larger source side, or the height when the sides are
                    // equal; for example, a 200x100 image drawn 400 units wide gives 400/200 = 2.
                    var lfModifier = (m_iWidth > m_iHeight) ? lnDrawWidth/m_iWidth : lnDrawHeight/m_iHeight;

                    switch (lOrthogonalEnum)
                    {
                        case OrthogonalEnum.Arbitrary:
                        {
                            var lmat = new BBMatrix(new BBRectangleF(0, 0, m_iWidth, m_iHeight), m_oDrawPoints);
                            var larMatrix = lmat.Elements;

                            // The six elements of the 3x2 matrix that are smaller than 0.00001 in
                            // magnitude are set to exactly zero.
                            for (var i = 0; i < 6; ++i)
                            {
                                if (Math.Abs(larMatrix[i]) < 0.00001d)
                                {
                                    larMatrix[i] = 0;
                                }
                            }

                            var lMat = new Matrix3x2(larMatrix);

                            try
                            {
                                // In SharpDX's row-vector convention, lMat is applied first and
                                // the saved transform second.
                                pGraphics.Transform = lMat*lMatrix3X2;

                                // A ratio of exactly 1, or 2 and above, uses nearest neighbour; a
                                // ratio above 1 and below 2 (e.g. 1.5) uses linear; a ratio below
                                // 1 (e.g. 0.5) uses high-quality cubic.
                                if (lfModifier == 1 || lfModifier >= 2)
                                {
                                    pGraphics.DrawImage(lBitmap, BitmapInterpolationMode.NearestNeighbor);
                                }
                                else if (lfModifier > 1)
                                {
                                    pGraphics.DrawImage(lBitmap, BitmapInterpolationMode.Linear);
                                }
                                else if (lfModifier < 1)
                                {
                                    pGraphics.DrawImage(lBitmap, BitmapInterpolationMode.HighQualityCubic);
                                }
                            }
                            finally
                            {
                                // The finally block restores the saved transform even if DrawImage
                                // throws, so later drawing is not affected by the image matrix.
                                pGraphics.Transform = lMatrix3X2;
                            }
                        }

                            break;
                        default:
                        {
                            // For non-arbitrary placements, the image is stretched into the
                            // axis-aligned bounding rectangle of the points at full opacity, using
                            // the same ratio thresholds as the arbitrary path.
                            var lrectDraw = m_oDrawPoints.GetBoundingRect();

                            if (lfModifier == 1 || lfModifier >= 2)
                            {
                                pGraphics.DrawBitmap(lBitmap, lrectDraw, 1f, BitmapInterpolationMode.NearestNeighbor);
                            }
                            else if (lfModifier > 1)
                            {
                                pGraphics.DrawBitmap(lBitmap, lrectDraw, 1f, BitmapInterpolationMode.Linear);
                            }
                            else if (lfModifier < 1)
                            {
                                pGraphics.DrawBitmap(lBitmap, lrectDraw, 1f, BitmapInterpolationMode.HighQualityCubic);
                            }
                        }
                            break;
                    }
                }
            }
        }
    }
}
