/*
 * Represents a solid-colored area, a clip path with an ARGB color, as a flattening item.
 * GridRegion compares each item against earlier ones through GetIntersection. That call either
 * builds a new region item for the overlap with the blended color, obtained from the
 * FlatGraphicStateList, or trims an opaque background region in place. Items are filled either on
 * a raw GDI Graphics, which needs the GDI clip implementation, or through the PDF graphics
 * wrapper.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.Util;

using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Redline;

using System;
using System.Drawing;

namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    internal class RegionFlatItem : AFlatItem
    {
        private IPDFClipPath m_oRegion;

        internal RegionFlatItem(IPDFClipPath pRegion, RectangleF pBBox, int pColor, uint pIndex)
        {

            this.m_iIndex = pIndex;
            this.m_oColor = pColor;
            this.m_oRegion = pRegion;
            this.m_oBBox = pBBox;
        }

        /// <summary>
        /// Converts a shading item into a region by turning its clip into a clip path; the bounding
        /// box then comes from that path rather than from the shading item's box.
        /// </summary>
        internal RegionFlatItem(APDFGraphics pGraphics, GPFlatItem pGPFlatItem)
        {
            this.m_iIndex = pGPFlatItem.Index;
            this.m_oColor = pGPFlatItem.Color;

            this.m_oRegion = pGraphics.CreateClipPath(pGPFlatItem.Clip);
            this.m_oBBox = this.m_oRegion.GetBounds();

        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, RectangleF pBoundRect,
                                                    BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            AFlatItem f_oReturnValue = null;
            // Cheap box test first; items whose boxes don't touch produce nothing.
            if (this.m_oBBox.IntersectsWith(pFlatItem.BBox))
            {
                if (pFlatItem is GPFlatItem)
                {
                    int combinedColor =
                        APDFGraphics.CombineColors((int)pFlatItem.Color, this.m_oColor, pBlendMode);
                    // The overlap area is the cell's bounds intersected with both shapes, and its
                    // bounds are measured from the region scans under the current transform. The
                    // new item records both this item's index and the shading item's index.
                    IPDFClipPath clipPath = pGraphics.CreateClipPath(pBoundRect);
                    clipPath.Intersect(this.m_oRegion);
                    clipPath.Intersect((pFlatItem as GPFlatItem).Clip);
                    RectangleF effectBounds = PDFRectangle.GetBounds(clipPath.GetRegionScans(pGraphics.Transform));

                    f_oReturnValue = pFlatGraphicStateList.GetFlatItem(this.m_iIndex, clipPath, effectBounds,
                                                                       combinedColor, pFlatItem.Index);
                }
                else if (pFlatItem is RegionFlatItem)
                {
                    // An alpha byte of 0xFF means the lower item is fully opaque. With a layer
                    // above zero and normal blending, the overlap is cut out of that background
                    // instead of becoming a new item. The background's region is changed in place,
                    // so this alters an item already held in the caller's lists.
                    if (pLayer > 0 && pBlendMode == BlendModeEnum.BM_Normal && ((long)pFlatItem.Color & 0xFF000000) == 0xFF000000)
                    {
                        // optimization, toggle the clip on the background to be this guys clip.
                        // if our background is opaque, we can just draw to it once instead of drawing to it for each region
                        // at the cost of more memory
                        RegionFlatItem background = pFlatItem as RegionFlatItem;
                        if (background != null)
                        {
                            background.Region.Intersect(pBoundRect);
                            background.Region.Exclude(this.m_oRegion);
                            return null; // we can return null because we have already drawn ourselves to the background, and no further usage of this is required
                        }
                    }
                    else {
                        int combinedColor =
                        APDFGraphics.CombineColors((int)pFlatItem.Color, this.m_oColor, pBlendMode);
                        // When blending leaves this item's color unchanged, drawing it over the
                        // lower item already gives the right pixels, so no overlap item is made.
                        if (combinedColor != this.m_oColor)
                        {
                            IPDFClipPath clipPath = pGraphics.CreateClipPath(pBoundRect);
                            clipPath.Intersect(this.m_oRegion);
                            clipPath.Intersect((pFlatItem as RegionFlatItem).Region);
                            RectangleF effectBounds = PDFRectangle.GetBounds(clipPath.GetRegionScans(pGraphics.Transform));

                            f_oReturnValue = pFlatGraphicStateList.GetFlatItem(this.m_iIndex, clipPath, effectBounds,
                                                                               combinedColor);
                        }//end if combine color not equal
                    }//end if nomral blend mode
                } 
            }// end if intersect
            return f_oReturnValue;
        }

        internal IPDFClipPath Region
        {
            get { return this.m_oRegion; }
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            pBrush.Color = Color.FromArgb(this.m_oColor);
            // Expects the clip path to be the GDI implementation, because its underlying Region is
            // filled directly.
            pGraphics.FillRegion(pBrush, (this.m_oRegion as PDFClipPathGDI).Region);
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = Color.FromArgb(this.m_oColor);
            pGraphics.FillRegion(pBrush, this.m_oRegion);
        }
    }
}
