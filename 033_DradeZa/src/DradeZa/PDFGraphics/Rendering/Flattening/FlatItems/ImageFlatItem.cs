/*
 * Holds one raster image with its destination rectangle and placement matrix as a flattening item,
 * and draws it through the PDF graphics wrapper under that matrix. It never produces overlap
 * items, and the plain GDI drawing route throws, so a cell holding it has to be rasterized.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Redline;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    internal class ImageFlatItem : AFlatItem
    {
        private Image m_oImage;
        private RectangleF m_oDestRect;
        private Matrix m_oMatrix;

        public ImageFlatItem(Image pImage, RectangleF pDestBox, Matrix pMatrix, uint pIndex)
        {
            this.m_oImage = pImage;
            this.m_iIndex = pIndex;
            this.m_oMatrix = pMatrix;
            this.m_oDestRect = pDestBox;
            // The bounding box is the destination rectangle mapped through the matrix, so overlap
            // tests compare it in the same space as other items.
            this.m_oBBox = PDFRectangle.TransformRectangle(this.m_oMatrix, this.m_oDestRect);
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, RectangleF pBoundRect,
                                                    BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            return null;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, SolidBrush pBrush)
        {
            throw new InvalidOperationException();
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            // The current transform is saved so the item's matrix applies only to this image and
            // is restored afterwards, even when drawing throws and the error is reported.
            Matrix savedMatrix = pGraphics.Transform;

            try
            {
                pGraphics.MultiplyTransform(this.m_oMatrix);
                pGraphics.DrawImage(this.m_oImage, this.m_oDestRect.X, this.m_oDestRect.Y, this.m_oDestRect.Width, this.m_oDestRect.Height);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
          }

            // restore the matrix as it was when we go here
            pGraphics.Transform = savedMatrix;

            return;
        }
    }
}
