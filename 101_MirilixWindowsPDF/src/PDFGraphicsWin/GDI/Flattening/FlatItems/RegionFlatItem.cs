using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening.FlatItems
{
    /// <summary>
    /// A filled GDI region with one colour. Overlaps make these, and they may be cut further by
    /// later items.
    /// </summary>
    class RegionFlatItem : AFlatItem
    {
        private IPDFClipPath m_oPath;

        internal RegionFlatItem(IPDFClipPath pRegion, Mirilix.Core.Graphics.BBRectangleF pBBox, Int32 pColor, UInt32 pIndex)
        {
            m_iIndex = pIndex;
            m_oColor = pColor;
            m_oPath = pRegion;
            m_oBBox = pBBox;
        }

        internal RegionFlatItem(APDFGraphics pGraphics, GPFlatItem pGPFlatItem)
        {
            m_iIndex = pGPFlatItem.GetIndex();
            m_oColor = pGPFlatItem.GetColor();
            // Turns a path item into a region so it can take part in region exclusion.
            m_oPath = pGraphics.CreateClipPath(pGPFlatItem.GetPath());
            m_oBBox = m_oPath.GetBounds();
        }

        internal override AFlatItem GetIntersection(APDFGraphics pGraphics,
                                                    Core.Graphics.BBRectangleF pBoundRect,
                                                    Core.Utilities.Graphics.BlendModeEnum pBlendMode,
                                                    AFlatItem pFlatItem,
                                                    Int32 pLayer,
                                                    FlatGraphicStateList pFlatGraphicStateList)
        {
            if (m_oBBox.IntersectsWith(pFlatItem.GetBBox()))
            {
                if (pFlatItem is GPFlatItem)
                {
                    Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.GetColor(), this.m_oColor, pBlendMode);

                    IPDFClipPath tmpClipPath = pGraphics.CreateClipPath(pBoundRect);
                    tmpClipPath.Intersect(this.m_oPath);
                    tmpClipPath.Intersect(((GPFlatItem)pFlatItem).GetPath());
                  
                    BBRectangleF tmpBBox = PDFRectangle.GetBounds(tmpClipPath.GetRegionScans(pGraphics.Transform));

                    return pFlatGraphicStateList.CreateRegionFlatItem(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor, pFlatItem.GetIndex());
                }
                else if (pFlatItem is RegionFlatItem)
                {
                    // Opaque normal content on an upper layer covers the region beneath it. The
                    // covered part is cut out of the other region in place, and no new item is
                    // made.
                    if (pLayer > 0 && pBlendMode == Core.Utilities.Graphics.BlendModeEnum.Normal && (pFlatItem.GetColor() & 0xff000000) == 0xff000000)
                    {
                        RegionFlatItem tmpRegionFlatItem = pFlatItem as RegionFlatItem;
                        if (tmpRegionFlatItem != null)
                        {
                            tmpRegionFlatItem.GetIPDFClipPath().Intersect(pBoundRect);
                            (tmpRegionFlatItem.GetIPDFClipPath() as IPDFClipPathWinows).Exclude(this.m_oPath);
                            return null;
                        }
                    }
                    else
                    {
                        Int32 tmpBlendColor = APDFGraphics.ProcessColor(pFlatItem.GetColor(), this.m_oColor, pBlendMode);

                        if (tmpBlendColor != this.m_oColor)
                        {
                            IPDFClipPath tmpClipPath = pGraphics.CreateClipPath(pBoundRect);
                            tmpClipPath.Intersect(this.m_oPath);
                            tmpClipPath.Intersect(((RegionFlatItem)pFlatItem).GetIPDFClipPath());

                            BBRectangleF tmpBBox = PDFRectangle.GetBounds(tmpClipPath.GetRegionScans(pGraphics.Transform));

                            // This call applies no clip lookup.
                            return pFlatGraphicStateList.CreateRegionFlatItem(this.m_iIndex, tmpClipPath, tmpBBox, tmpBlendColor);
                        }
                    }
                }
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal IPDFClipPath GetIPDFClipPath()
        {
            return this.m_oPath;
        }

        internal override void Draw(System.Drawing.Graphics pGraphics, System.Drawing.SolidBrush pBrush)
        {
            pBrush.Color = Color.FromArgb(this.m_oColor);
            pGraphics.FillRegion(pBrush, ((PDFClipPathGDI)m_oPath).Region);
        }

        internal override void Draw(APDFGraphics pGraphics, IPDFBrush pBrush)
        {
            pBrush.Color = Core.Graphics.BBColor.FromArgb(this.m_oColor);
            pGraphics.FillRegion(pBrush, m_oPath);
        }
    }
}
