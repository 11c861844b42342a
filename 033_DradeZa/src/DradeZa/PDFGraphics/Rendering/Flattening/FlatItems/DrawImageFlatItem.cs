/*
 * Flattened draw item for an image. It records the image and the matrix to draw it with, and its
 * bounding box encloses the image's first three draw points after that matrix. Drawing works only
 * through APDFGraphics, where the matrix is applied on top of the current transform for one
 * DrawImage call and the earlier transform is then put back.
 */
namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    #region Using Directives

    using System.Drawing.Text;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    using System.Windows.Forms;

    using DradeZa.PDFTypes.Filters;
    using DradeZa.PDFTypes;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.PDFGraphics.DrawImage;
    using DradeZa.PDFGraphics.ColorSpace;

    using Mirilix.Fonts;

    using CoreTypes = Mirilix.Core.CoreTypes;

    using DradeZa.PDFGraphics.Rendering.ImageBuilder;
    using Mirilix.Utilities.Redline;
    using DradeZa.Util;
    using DradeZa.PDFTypes.Extended;
    using Mirilix.Core.DataTypes;
    #endregion

    internal class DrawImageFlatItem : AFlatItem
    {
        private ADrawImage m_oDrawImage;
        private Matrix m_oMatrix;

        public DrawImageFlatItem(ADrawImage pDrawImage, Matrix pMatrix, uint pIndex)
        {
            m_oDrawImage = pDrawImage;
            m_iIndex = pIndex;
            m_oMatrix = pMatrix;
            var drawpoints = pDrawImage.DrawPoints;
            // Only the first three draw points are copied into a new array, which TransformPoints
            // then changes. Three corners of a parallelogram are enough to bound it.
            System.Drawing.PointF[] points =
                new System.Drawing.PointF[]
                {
                    drawpoints[0],
                    drawpoints[1],
                    drawpoints[2]
                };

            // Apply the unscaled matrix to the points to get draw area.
            GraphicUtil.TransformPoints(pMatrix, points);

            m_oBBox = PDFRectangle.GetBoundingRectNoneOrthogonal(points);
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, RectangleF pBoundRect, BlendModeEnum pBlendMode,
            AFlatItem pFlatItem, int pLayer, FlatGraphicStateList pFlatGraphicStateList)
        {
            // No intersection is computed for images, so callers always get null, the documented
            // result when no new item is created.
            return null;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, SolidBrush pBrush)
        {
            // Images cannot be drawn onto a plain Graphics with a solid brush, so this overload
            // always throws.
            throw new InvalidOperationException();
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            // Keeps the current transform so it can be restored once the image has been drawn.
            Matrix input = pGraphics.Transform;
            pGraphics.MultiplyTransform(m_oMatrix);
            pGraphics.DrawImage(m_oDrawImage);
            pGraphics.Transform = input;
        }

    }
}
