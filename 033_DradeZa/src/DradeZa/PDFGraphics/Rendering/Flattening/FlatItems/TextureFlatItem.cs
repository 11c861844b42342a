/*
 * Fills a path with a texture brush under its own matrix as a flattening item, drawn only through
 * the PDF graphics wrapper. It never produces overlap items and throws on the plain GDI route, so
 * a cell containing it has to be rasterized.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.Util;

using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Redline;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    internal class TextureFlatItem : AFlatItem
    {
        private IPDFBrush m_oBrush;
        private Matrix m_oMatrix;
        private IPDFGraphicsPath m_oPath;

        public TextureFlatItem(IPDFGraphicsPath pPath, TextureBrush pTextureBrush, Matrix pMatrix, uint pIndex)
        {
            this.m_oPath = pPath;
            this.m_oMatrix = pMatrix;
            // The brush is cloned and wrapped, so later changes to the caller's brush, or its
            // disposal, don't reach this item.
            this.m_oBrush = new PDFBrushGDI(pTextureBrush.Clone() as TextureBrush);
            this.m_oBBox = PDFRectangle.TransformRectangle(this.m_oMatrix,
                                                           this.m_oPath.GetBounds());
            // The color is fixed at opaque black, so alpha checks on this item always treat it as
            // opaque.
            this.m_oColor = (unchecked((int)(0xFF000000)));
            this.m_iIndex = pIndex;
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, RectangleF pBoundRect,
                                                    BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            return null;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            throw new InvalidOperationException();
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            // Any exception while filling is discarded, and the saved transform is put back either
            // way.
            Matrix savedMatrix = pGraphics.Transform;

            try
            {
                pGraphics.MultiplyTransform(this.m_oMatrix);
                pGraphics.FillPath(this.m_oBrush, this.m_oPath);
            }
            catch
            {
            }

            // restore the matrix as it was when we go here
            pGraphics.Transform = savedMatrix;
            return;
        }
    }

}
