/*
 * Represents an area held as a GDI+ Region filled with one ARGB colour, built either from a given
 * region and box or by converting a path item. Against an overlapping path item, GetIntersection
 * always passes the blended overlap to the state list's ApplyClip. Against another region item, it
 * either cuts this region out of that item or, when blending changes the colour, builds an overlap
 * region. Drawing fills the region with the caller's brush after setting its colour.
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
    class RegionFlatItem : AFlatItem
    {
        private Region m_oPath;

        internal RegionFlatItem(Region pRegion, BBRectangleF pBBox, Int32 pColor, UInt32 pIndex)
        {
            m_iIndex = pIndex;
            m_oColor = pColor;
            m_oPath = pRegion;
            m_oBBox = pBBox;
        }

        /// <summary>
        /// Copies index, colour and box from the path item and builds a new Region from its GDI+
        /// path.
        /// </summary>
        internal RegionFlatItem(APDFGraphics pGraphics, GPFlatItem pGPFlatItem)
        {
            m_iIndex = pGPFlatItem.Index;
            m_oColor = pGPFlatItem.ColorVal;
            m_oPath = new Region(((PDFGraphicsPathGDI)pGPFlatItem.GetPath()).GraphicsPath);
            m_oBBox = pGPFlatItem.Bounds;
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics,
                                                    BBRectangleF pBoundRect,
                                                    BlendModeEnum pBlendMode,
                                                    AFlatItem pFlatItem,
                                                    Int32 pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            if (m_oBBox.IntersectsWith(pFlatItem.Bounds))
            {
                // Unlike the region branch, the blended colour is not compared with this item's
                // colour; the overlap region is always passed on.
                if (pFlatItem is GPFlatItem)
                {
                    Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.ColorVal, this.m_oColor, pBlendMode);

                    Region tmpClipPath = new Region(pBoundRect.ToGDI());
                    tmpClipPath.Intersect(this.m_oPath);
                    tmpClipPath.Intersect(((PDFGraphicsPathGDI)((GPFlatItem)pFlatItem).GetPath()).GraphicsPath);
                  
                    BBRectangleF tmpBBox = tmpClipPath.GetBounds((Graphics)pGraphics.RawGraphics).ToBB();

                    return pFlatGraphicStateList.ApplyClip(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor, pFlatItem.Index);
                }
                else if (pFlatItem is RegionFlatItem)
                {
                    // The layer must be above 0, the blend normal and the other item fully opaque
                    // (top byte 0xff, as in 0xFF336699 but not 0x80336699). Then the other item's
                    // region is cut to the bounding rectangle and this region is removed from it,
                    // both in place, and no new item results.
                    if (pLayer > 0 && pBlendMode == BlendModeEnum.Normal && (pFlatItem.ColorVal & 0xff000000) == 0xff000000)
                    {
                        RegionFlatItem tmpRegionFlatItem = pFlatItem as RegionFlatItem;
                        if (tmpRegionFlatItem != null)
                        {
                            tmpRegionFlatItem.GetIPDFClipPath().Intersect(pBoundRect.ToGDI());
                            (tmpRegionFlatItem.GetIPDFClipPath() as Region).Exclude(this.m_oPath);
                            return null;
                        }
                    }
                    else
                    {
                        // Otherwise an overlap item is made only when blending changes this item's
                        // colour.
                        Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.ColorVal, this.m_oColor, pBlendMode);

                        if (tmpBlendColor != this.m_oColor)
                        {
                            Region tmpClipPath = new Region(pBoundRect.ToGDI());
                            tmpClipPath.Intersect(this.m_oPath);
                            tmpClipPath.Intersect(((RegionFlatItem)pFlatItem).GetIPDFClipPath());

                            BBRectangleF tmpBBox = tmpClipPath.GetBounds((Graphics)pGraphics.RawGraphics).ToBB();

                            return pFlatGraphicStateList.ApplyClip(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live region, so callers that intersect or exclude on it change this item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal Region GetIPDFClipPath()
        {
            return this.m_oPath;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            pBrush.Color = Color.FromArgb(this.m_oColor);
            pGraphics.FillRegion(pBrush, m_oPath);
        }

        /// <summary>
        /// Requires pGraphics to be a PDFGraphicsGDI, since the region fill is made through that
        /// cast.
        /// </summary>
        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = BBColor.FromArgb(this.m_oColor);
            ((PDFGraphicsGDI)pGraphics).FillRegion(pBrush, m_oPath);
        }
    }
}
