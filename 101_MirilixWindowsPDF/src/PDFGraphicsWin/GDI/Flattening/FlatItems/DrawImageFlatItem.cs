/*
 * Wraps an image draw as a flattening item placed by its own matrix. It takes no part in overlap
 * blending: GetIntersection returns null, and only the APDFGraphics Draw works. For colour image
 * masks, the palette colour is captured when the item is made and applied again on each draw.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFResources;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.PDFObjects;
using DradeZa.PDFTypes.PDFObjects.PDFGraphics;
using DradeZa.Util;
using DradeZa.Util.DrawImage;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;
using System;
using SDImageAttributes = System.Drawing.Imaging.ImageAttributes;
using SDPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening.FlatItems
{
    class DrawImageFlatItem : AFlatItem
    {
        ADrawImage m_oDrawImage;
        BBMatrix m_oMatrix;
        Int32 m_oPaletteEntry;

        public DrawImageFlatItem(ADrawImage pDrawImage, BBMatrix pMatrix, UInt32 pIndex)
        {
            this.m_oDrawImage = pDrawImage;
            this.m_iIndex = pIndex;
            this.m_oMatrix = pMatrix;

            // Captured now and reapplied in Draw, so the drawn mask colour is the one present at
            // construction.
            if(pDrawImage.IsImageMaskColor)
            {
                m_oPaletteEntry = pDrawImage.PaletteEntries[0];
            }

            BBPointF[] pts = pDrawImage.DrawPoints;
            // Copies the first three draw points so TransformPoints does not alter the image's own
            // array. The bounding box of the transformed points covers a rotated or skewed
            // placement.
            BBPointF[] transPts = new BBPointF[] { pts[0], pts[1], pts[2] };
            GraphicUtil.TransformPoints(pMatrix, transPts);
            this.m_oBBox = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(transPts);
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
            // Only the APDFGraphics overload can draw this item.
            throw new InvalidOperationException();
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            if (this.m_oDrawImage.IsImageMaskColor)
            {
                m_oDrawImage.SetImageMaskColor(BBColor.FromArgb(m_oPaletteEntry), true);
            }

            // The caller's transform is saved and restored, so the item matrix applies only to
            // this draw.
            var tmpTransform = pGraphics.Transform;
            pGraphics.MultiplyTransform(m_oMatrix);

            pGraphics.DrawImage((IPDFBitmap)m_oDrawImage);

            pGraphics.Transform = tmpTransform;
        }
    }
}
