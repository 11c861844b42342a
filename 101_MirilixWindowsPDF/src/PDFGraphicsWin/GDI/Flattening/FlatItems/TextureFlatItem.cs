/*
 * Fills a path with its own brush under a stored matrix. The path stays untransformed, while its
 * box is the path bounds mapped through the matrix. Draw ignores the brush passed in and composes
 * the matrix onto the caller's transform for the fill. It restores that transform afterwards and
 * reports any exception instead of passing it on.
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
    /// <summary>
    /// A path filled with a cloned texture, gradient or hatch brush under a stored matrix. It is
    /// not blended. The fixed black colour only meets the base class fields.
    /// </summary>
    class TextureFlatItem : AFlatItem
    {
        private IPDFBrush m_oBrush;  
        private BBMatrix m_oMatrix;
        private IPDFGraphicsPath m_oPath;

        public TextureFlatItem(IPDFGraphicsPath pPath, Brush pBrush, BBMatrix pMatrix, UInt32 pIndex)
        {
            this.m_oPath = pPath;
            this.m_oMatrix = pMatrix;       
            // Cloned so the item keeps its own brush even if the caller changes or disposes the
            // original.
            this.m_oBrush = new PDFBrushGDI(pBrush.Clone() as Brush);
            this.m_oBBox = PDFRectangle.TransformRectangle(m_oMatrix, m_oPath.GetBounds());
            this.m_oColor = Color.Black.ToArgb();        
            this.m_iIndex = pIndex;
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
            var tmpTransform = pGraphics.Transform;

            try
            {
                pGraphics.MultiplyTransform(this.m_oMatrix);
                pGraphics.FillPath(this.m_oBrush, this.m_oPath);                              
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            // Runs after the catch, so a failed fill still leaves the caller's transform as it
            // was.
            pGraphics.Transform = tmpTransform;
        }
    }
}
