/*
 * Represents a path filled with one solid ARGB colour. When its box overlaps another item's box,
 * GetIntersection blends the other item's colour over its own with the given blend mode. It then
 * either builds a region for the overlap and passes it to the state list's ApplyClip, or cuts
 * itself out of a region item whose colour would not change. Drawing sets the shared brush's
 * colour and fills the path.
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
    class GPFlatItem : AFlatItem
    {
        private IPDFGraphicsPath m_oPath;

        public GPFlatItem(IPDFGraphicsPath pPath, Int32 pColor, UInt32 pIndex)
        {
            m_oPath = pPath;
            // The box is taken once. The path is held by reference, so later changes to it are not
            // reflected in the box.
            m_oBBox = m_oPath.GetBounds();
            this.m_oColor = pColor;
            this.m_iIndex = pIndex;
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics,
                                                    BBRectangleF pBoundRect, 
                                                    BlendModeEnum pBlendMode, 
                                                    AFlatItem pFlatItem,
                                                    Int32 pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            // Check Bounds
            if (this.m_oBBox.IntersectsWith(pFlatItem.Bounds))
            {
                // Against another path item, an overlap region is made only if blending changes
                // this item's colour. Otherwise null is returned and both items stay as they are.
                if (((Object)pFlatItem) is GPFlatItem)
                {
                    Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.ColorVal, this.m_oColor, pBlendMode);

                    if (tmpBlendColor != this.m_oColor)
                    {
                        // The overlap is the bounding rectangle intersected with both paths, and
                        // its bounds are measured on the underlying GDI+ Graphics.
                        Region tmpClipPath = new Region(pBoundRect.ToGDI());
                        tmpClipPath.Intersect(((PDFGraphicsPathGDI)this.m_oPath).GraphicsPath);
                        tmpClipPath.Intersect(((PDFGraphicsPathGDI)((GPFlatItem)pFlatItem).m_oPath).GraphicsPath);

                        BBRectangleF tmpBBox = tmpClipPath.GetBounds((Graphics)pGraphics.RawGraphics).ToBB();

                        return pFlatGraphicStateList.ApplyClip(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor, pFlatItem.Index, this.m_iIndex);
                    }
                    else
                    {
                        // Keep the original Color
                    }
                }
                else if (((Object)pFlatItem) is RegionFlatItem)
                {
                    Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.ColorVal, this.m_oColor, pBlendMode);

                    // Blending leaves the colour unchanged, so the overlap needs no item of its
                    // own. This path is excluded from the other item's region in place, which
                    // changes that item, and null is returned.
                    if (tmpBlendColor == this.m_oColor)
                    {
                        (((RegionFlatItem)pFlatItem).GetIPDFClipPath() as Region).Exclude(((PDFGraphicsPathGDI)this.m_oPath).GraphicsPath);
                    }
                    else
                    {
                        Region tmpClipPath = new Region(pBoundRect.ToGDI());
                        tmpClipPath.Intersect(((PDFGraphicsPathGDI)this.m_oPath).GraphicsPath);
                        tmpClipPath.Intersect(((RegionFlatItem)pFlatItem).GetIPDFClipPath()); 

                        BBRectangleF tmpBBox = tmpClipPath.GetBounds((Graphics)pGraphics.RawGraphics).ToBB();

                        return pFlatGraphicStateList.ApplyClip(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor, this.m_iIndex);
                    }
                }
            }

            // Boxes that do not overlap, or items of other types, give null.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal IPDFGraphicsPath GetPath()
        {
            return this.m_oPath;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            // The caller shares this brush, and its colour is overwritten on every draw.
            pBrush.Color = Color.FromArgb(this.m_oColor);
            pGraphics.FillPath(pBrush, ((PDFGraphicsPathGDI)m_oPath).GraphicsPath);
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = BBColor.FromArgb(this.m_oColor);
            pGraphics.FillPath(pBrush, m_oPath);
        }

    }
}
