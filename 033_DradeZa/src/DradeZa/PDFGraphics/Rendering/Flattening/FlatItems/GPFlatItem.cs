/*
 * A flattening item that fills a graphics path with one ARGB color and carries its drawing-order
 * index. Its bounding box is taken from the path when it is built. GetIntersection compares it
 * with another path or region item and uses FlatObjectList.GetColor to work out the color their
 * overlap would show under the blend mode. When that color differs, it builds a new RegionFlatItem
 * for the overlap through the FlatGraphicStateList, which also applies recorded clips. When a
 * region item's overlap keeps this item's color, the overlap is cut out of that region instead.
 * Draw fills the path in the item's color on either a GDI+ Graphics or an APDFGraphics.
 */
using System;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.Security;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphics.Rendering.Flattening.FlatItems
{
    internal class GPFlatItem : AFlatItem
    {
        private IPDFGraphicsPath m_oPath;

        public GPFlatItem(IPDFGraphicsPath pPath, Int32 pColor, UInt32 pIndex)
        {
            m_oPath = pPath;
            m_oBBox = m_oPath.GetBounds();
            m_oColor = pColor;
            m_iIndex = pIndex;
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics, System.Drawing.RectangleF pBoundRect, BlendModeEnum pBlendMode, AFlatItem pFlatItem, int pLayer, Rendering.Flattening.FlatGraphicStateList pFlatGraphicStateList)
        {
            // A cheap bounding box test comes first. No overlap, no color change, or an item of
            // another type gives null.
            if (this.m_oBBox.IntersectsWith(pFlatItem.BoundingBox))
            {
                if (pFlatItem is GPFlatItem)
                {
                    // Color of the overlap when the other item's color is blended with this one
                    // under pBlendMode.
                    Int32 iGetColorFlatItem = FlatObjectList.GetColor(pFlatItem.Color, m_oColor, pBlendMode);

                    // If blending leaves this item's color unchanged, the overlap looks the same,
                    // so no extra item is needed.
                    if (iGetColorFlatItem != m_oColor)
                    {
                        // The overlap is limited to pBoundRect and then cut to both paths. Its
                        // bounds come from the region scans under the current transform.
                        IPDFClipPath pPath = pGraphics.CreateClipPath(pBoundRect);
                        pPath.Intersect(m_oPath);
                        pPath.Intersect((pFlatItem as GPFlatItem).m_oPath);
                        System.Drawing.RectangleF pClipBounds = PDFRectangle.GetBounds(pPath.GetRegionScans(pGraphics.Transform));

                        // Passes the other item's index as the clip index and this item's own
                        // index as the blend index, so the clips in effect at both items are
                        // applied to the overlap.
                        RegionFlatItem p = pFlatGraphicStateList.CreateFlatItem(this.m_iIndex, pPath, pClipBounds, iGetColorFlatItem, pFlatItem.Index, m_iIndex);
                        return p;
                    }
                }
                else if (pFlatItem is RegionFlatItem)
                {
                        Int32 iGetColorFlatItem = FlatObjectList.GetColor(pFlatItem.Color, m_oColor, pBlendMode);

                        // Same color: the other region is changed in place by excluding this path
                        // from it, and null is returned.
                        if (iGetColorFlatItem == m_oColor)
                        {
                            (pFlatItem as RegionFlatItem).RegionClip.Exclude(this.m_oPath);
                        }
                        else
                        {
                            IPDFClipPath pPath = pGraphics.CreateClipPath(pBoundRect);
                            pPath.Intersect(m_oPath);
                            pPath.Intersect((pFlatItem as RegionFlatItem).RegionClip);
                            System.Drawing.RectangleF pClipBounds = PDFRectangle.GetBounds(pPath.GetRegionScans(pGraphics.Transform));

                            // Only the clip in effect at this item's own index is applied to the
                            // overlap.
                            RegionFlatItem p = pFlatGraphicStateList.CreateFlatItem(this.m_iIndex, pPath, pClipBounds, iGetColorFlatItem, this.m_iIndex);
                            return p;
                        }
                    
                }
            }
            return null;
        }

        internal IPDFGraphicsPath RegionClip
        {
            get { return m_oPath; }
        }

        /// <summary>
        /// The path is cast to PDFGraphicsPathGDI, so this overload throws InvalidCastException for
        /// a path from any other backend. The shared brush keeps the color that is set here.
        /// </summary>
        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            pBrush.Color = System.Drawing.Color.FromArgb(m_oColor);
            pGraphics.FillPath(pBrush, ((PDFGraphicsPathGDI)m_oPath).GraphicsPath);
        }

        /// <summary>
        /// Backend-neutral fill. As above, the color is written onto the brush that was passed in.
        /// </summary>
        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = System.Drawing.Color.FromArgb(m_oColor);
            pGraphics.FillPath(pBrush, m_oPath);
        }
    }
}
