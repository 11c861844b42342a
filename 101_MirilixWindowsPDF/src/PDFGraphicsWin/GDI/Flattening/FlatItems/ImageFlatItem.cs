/*
 * Holds a bitmap drawn under its own matrix, either into a destination rectangle or onto three
 * destination points. The item clones the bitmap when made and disposes the clone through Dispose
 * or the finalizer. It takes no part in overlap blending, and only the APDFGraphics Draw is
 * supported. Drawing failures are reported and do not reach the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems
{
    class ImageFlatItem : AFlatItem
    {
        private Bitmap m_oImage;
        private BBRectangleF m_oDestBox;
        private BBPointF[] m_aDestPoints;
        private BBMatrix m_oMatrix;

        public ImageFlatItem(Bitmap pImage, BBRectangleF pDestBox, BBMatrix pMatrix, UInt32 pIndex)
        {
            // Cloned so the item owns a bitmap the caller can dispose independently.
            m_oImage = (Bitmap)pImage.Clone();
            m_iIndex = pIndex;

            m_oMatrix = pMatrix;

            m_oDestBox = pDestBox;

            m_oBBox = PDFRectangle.TransformRectangle(m_oMatrix, m_oDestBox);
        }

        public ImageFlatItem(Bitmap pImage, BBPointF[] pDestPoinits, BBMatrix pMatrix, UInt32 pIndex)
        {
            m_oImage = (Bitmap)pImage.Clone();
            m_iIndex = pIndex;

            m_oMatrix = pMatrix;
           
            BBPointF[] pts = pDestPoinits;
            BBPointF[] transPts = new BBPointF[] { pts[0], pts[1], pts[2] };
            // The untransformed copy is kept for drawing, since Draw applies m_oMatrix itself.
            // transPts is then transformed in place only to compute the box.
            m_aDestPoints = (BBPointF[])transPts.Clone();
            GraphicUtil.TransformPoints(pMatrix, transPts);
            this.m_oBBox = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(transPts);
        }

        ~ImageFlatItem()
        {
            this.Dispose();
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, 
                                                    BBRectangleF pBoundRect, 
                                                    BlendModeEnum pBlendMode, 
                                                    AFlatItem pFlatItem,
                                                    Int32 pLayer,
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
            var tmpTransform = pGraphics.Transform;

            try
            {
                pGraphics.MultiplyTransform(m_oMatrix);
                // Destination points, when set, take precedence over the rectangle. The clone
                // keeps the stored points unchanged by the draw call.
                if (m_aDestPoints != null)
                    pGraphics.DrawRenderSurface(new PDFBitmapGDI(this.m_oImage), (BBPointF[])m_aDestPoints.Clone());
                else
                    pGraphics.DrawRenderSurface(new PDFBitmapGDI(this.m_oImage), this.m_oDestBox.X, this.m_oDestBox.Y, m_oDestBox.Width, m_oDestBox.Height);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            // Runs after the catch, so the caller's transform is restored whether or not drawing
            // failed.
            pGraphics.Transform = tmpTransform;
        }

        public override void Dispose()
        {
            m_oImage.Dispose();
        }
    }
}
