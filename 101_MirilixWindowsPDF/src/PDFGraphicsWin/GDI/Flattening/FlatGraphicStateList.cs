/*
 * Keeps two histories for the flattener, each tagged with the item index from which it applies:
 * blend mode with fill and stroke alpha, and clip regions. Position 0 of each list holds a default
 * that is never replaced: normal blend with full alpha, and an infinite clip. Add calls record
 * entries. Lookups by item index move the current entry, which the BlendMode, alpha and Clip
 * properties read, so property values depend on the last add or lookup. Reset points both back to
 * the defaults, and CreateRegionFlatItem clips new region items against the clip in force for
 * given layer indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening.FlatItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI.Flattening
{
    class FlatGraphicStateList
    {
        /// <summary>
        /// Clip path paired with the item index from which it applies.
        /// </summary>
        private class ClipItem
        {
            public UInt32 Index;
            public IPDFClipPath ClipRegion;

            /// <summary>
            /// Default entry: an infinite clip, so a lookup that lands here clips nothing. Index 0
            /// makes it match every item index.
            /// </summary>
            internal ClipItem(PDFGraphicsGDIFlattener pPDFGraphics)
            {
                this.ClipRegion = new PDFClipPathGDI((APDFGraphics)pPDFGraphics);
                this.ClipRegion.MakeInfinite();
                this.Index = 0;
            }

            /// <summary>
            /// Stores pClip as given; AddClipRegion passes a clone, so the list owns it.
            /// </summary>
            internal ClipItem(IPDFClipPath pClip, UInt32 pIndex)
            {
                this.ClipRegion = pClip;
                this.Index = pIndex;
            }

            public override string ToString()
            {
                return "ClipItem: " + this.Index.ToString();
            }
        }

        private class BlendModeItem
        {
            public UInt32 Index;
            public BlendModeEnum BlendMode;
            public Int32 AlphaStroke;
            public Int32 AlphaFill;

            /// <summary>
            /// Default entry: normal blend and both alphas at -16777216, whose top byte reads back
            /// as 255 through FillOpacity and StrokeOpacity.
            /// </summary>
            internal BlendModeItem()
            {
                this.Index = 0;
                this.BlendMode = BlendModeEnum.Normal;
                this.AlphaFill = -16777216;
                this.AlphaStroke = -16777216;
            }

            /// <summary>
            /// Moves each opacity into the top byte of an ARGB value. An opacity of 128 gives 128
            /// &lt;&lt; 24, a negative Int32 whose top byte FillOpacity returns as 128 again.
            /// </summary>
            internal BlendModeItem(IPDFGraphicsState pGrapicsState, UInt32 pIndex)
            {
                this.Index = pIndex;
                this.BlendMode = pGrapicsState.BlendMode;
                this.AlphaFill = pGrapicsState.FillOpacity << 24;
                this.AlphaStroke = pGrapicsState.StrokeOpacity << 24;
            }
        }

        /// <summary>
        /// Entry the blend properties read; moved by AddBlendMode, by the lookups and by Reset.
        /// </summary>
        private BlendModeItem m_oBlendModeItem;
        private List<BlendModeItem> m_oBlendMode;
        /// <summary>
        /// Entry the Clip property reads. IsClipValid also moves it as a side effect, so
        /// CreateRegionFlatItem changes it.
        /// </summary>
        private ClipItem m_oClip;
        private List<ClipItem> m_oClips;

        public FlatGraphicStateList(PDFGraphicsGDIFlattener pPDFGraphics)
        {
            m_oBlendModeItem = new BlendModeItem();
            m_oBlendMode = new List<BlendModeItem>();
            m_oBlendMode.Add(m_oBlendModeItem);

            m_oClip = new ClipItem(pPDFGraphics);
            m_oClips = new List<ClipItem>();
            m_oClips.Add(m_oClip);
        }

        /// <summary>
        /// Points the current entries back at the defaults; the recorded histories stay.
        /// </summary>
        public void Reset()
        {
            m_oBlendModeItem = m_oBlendMode[0];
            m_oClip = m_oClips[0];
        }

        /// <summary>
        /// Records a change only if blend mode or either alpha differs from the current entry. A
        /// second change at the same item index overwrites the last entry instead of adding one,
        /// unless that entry is the default at position 0.
        /// </summary>
        public void AddBlendMode(IPDFGraphicsState pGrapicsState, UInt32 pIndex)
        {
            BlendModeItem tmpBlendModeItem = new BlendModeItem(pGrapicsState, pIndex);
            if (tmpBlendModeItem.AlphaFill != m_oBlendModeItem.AlphaFill ||
                tmpBlendModeItem.AlphaStroke != m_oBlendModeItem.AlphaStroke ||
                tmpBlendModeItem.BlendMode != m_oBlendModeItem.BlendMode)
            {
                int tmpBlendItemIndex = m_oBlendMode.Count - 1;

                if (tmpBlendItemIndex > 0 && m_oBlendMode[tmpBlendItemIndex].Index == pIndex)
                {
                    m_oBlendMode[tmpBlendItemIndex] = tmpBlendModeItem;
                }
                else
                {
                    m_oBlendMode.Add(tmpBlendModeItem);
                }
                m_oBlendModeItem = tmpBlendModeItem;
            }
        }

        public void AddClipRegion(IPDFClipPath pClipRegion, UInt32 pIndex)
        {
            // Cloned so later changes to the caller's path do not alter the stored history.
            ClipItem tmpClipItem = new ClipItem(pClipRegion.Clone(), pIndex);

            int tmpClipItemIndex = m_oClips.Count - 1;
            // For a repeated index the last entry is replaced, and its clone is disposed because
            // the list owns it. The default at position 0 is never replaced.
            if (tmpClipItemIndex > 0 && m_oClips[tmpClipItemIndex].Index == pIndex)
            {
                m_oClips[tmpClipItemIndex].ClipRegion.Dispose();
                m_oClips[tmpClipItemIndex] = tmpClipItem;
            }
            else
            {
                m_oClips.Add(tmpClipItem);
            }

            m_oClip = tmpClipItem;
        }

        /// <summary>
        /// Finds the last entry whose Index is at most pItemIndex. It jumps ahead in strides of 20
        /// while the entry one stride ahead still qualifies, steps one stride back, then scans to
        /// the first entry past pItemIndex and takes the one before it. With indices 0, 5, 9 and
        /// pItemIndex 7, the scan stops at position 2 and entry 5 becomes current. The search
        /// assumes Index values ascend along the list. Returns true when the chosen entry is not
        /// the default.
        /// </summary>
        public bool NextBlendModeIndex(UInt32 pItemIndex)
        {
            int nCount = m_oBlendMode.Count;
            int nIndex = 0;

            while (nIndex + 20 < nCount && m_oBlendMode[nIndex + 20].Index <= pItemIndex)
                nIndex += 20;
            if (nIndex > 0)
                nIndex -= 20;
            for (; nIndex < nCount && pItemIndex >= m_oBlendMode[nIndex].Index; nIndex++)
            {
            }
            UInt32 index = m_oBlendModeItem.Index;
            m_oBlendModeItem = m_oBlendMode[nIndex > 0 ? --nIndex : 0];
            return nIndex > 0;
        }

        /// <summary>
        /// Same lookup as NextBlendModeIndex. With pItemIndex 3 in that example, the scan stops at
        /// position 1, the default is chosen and false is returned.
        /// </summary>
        public bool GetBlendModeIndex(UInt32 pItemIndex)
        {
            int nCount = m_oBlendMode.Count;
            int nIndex = 0;

            while (nIndex + 20 < nCount && m_oBlendMode[nIndex + 20].Index <= pItemIndex)
                nIndex += 20;
            if (nIndex > 0)
                nIndex -= 20;
            for (; nIndex < nCount && pItemIndex >= m_oBlendMode[nIndex].Index; nIndex++)
            {
            }
            m_oBlendModeItem = m_oBlendMode[nIndex > 0 ? --nIndex : 0];
            return nIndex > 0;
        }

        /// <summary>
        /// Same lookup over the clip list. Returns false only when the new current clip has a lower
        /// Index than the previous one, that is, when the lookup moved back to an earlier clip.
        /// </summary>
        internal Boolean NextClipIndex(UInt32 pIndex)
        {
            int nCount = m_oClips.Count;
            int nIndex = 0;

            while (nIndex + 20 < nCount && m_oClips[nIndex + 20].Index <= pIndex)
                nIndex += 20;
            if (nIndex > 0)
                nIndex -= 20;
            for (; nIndex < nCount && pIndex >= m_oClips[nIndex].Index; nIndex++)
            {
            }

            UInt32 index = m_oClip.Index;
            m_oClip = m_oClips[nIndex > 0 ? --nIndex : 0];
            return index <= m_oClip.Index;
        }

        public BlendModeEnum BlendMode
        {
            get { return this.m_oBlendModeItem.BlendMode; }
        }

        public Int32 AlphaFill
        {
            get { return this.m_oBlendModeItem.AlphaFill; }
        }

        public Int32 AlphaStroke
        {
            get { return this.m_oBlendModeItem.AlphaStroke; }
        }

        public Byte FillOpacity
        {
            // The arithmetic shift keeps the sign, so -16777216 >> 24 is -1. The byte cast keeps
            // the low 8 bits and yields 255.
            get { return (byte)(this.m_oBlendModeItem.AlphaFill >> 24); }
        }

        public Byte StrokeOpacity
        {
            get { return (byte)(this.m_oBlendModeItem.AlphaStroke >> 24); }
        }

        public IPDFClipPath Clip
        {
            get { return this.m_oClip.ClipRegion; }
        }

        /// <summary>
        /// Returns null for an empty box, so callers must handle null. The box is inflated by (1,
        /// 1) before use, and pPath is not clipped in this overload.
        /// </summary>
        internal RegionFlatItem CreateRegionFlatItem(UInt32 pIndex, IPDFClipPath pPath, BBRectangleF pBBox, Int32 pColor)
        {
            if (!pBBox.IsEmpty)
            {
                pBBox.Inflate(1, 1);
                return new RegionFlatItem(pPath, pBBox, pColor, pIndex);
            }
            else
            {
                return null;
            }
        }

        internal RegionFlatItem CreateRegionFlatItem(UInt32 pIndex, IPDFClipPath pPath, BBRectangleF pBBox, Int32 pColor, UInt32 pLayerIndex)
        {
            if (!pBBox.IsEmpty)
            {
                ClipItem cliptItem = null;
                // IsClipValid also makes the clip in force at pLayerIndex current. Only a
                // non-default clip is intersected into pPath.
                if (IsClipValid(pLayerIndex))
                {
                    cliptItem = m_oClip;
                }
                if (cliptItem != null)
                {
                    pPath.Intersect(m_oClip.ClipRegion);
                }
                pBBox.Inflate(1, 1);
                return new RegionFlatItem(pPath, pBBox, pColor, pIndex);
            }
            else
            {
                return null;
            }
        }

        internal RegionFlatItem CreateRegionFlatItem(UInt32 pIndex, IPDFClipPath pPath, BBRectangleF pBBox, Int32 pColor, UInt32 pLayerIndex, UInt32 pNewLayerIndex)
        {
            if (!pBBox.IsEmpty)
            {
                ClipItem cliptItem = null;
                if (IsClipValid(pLayerIndex))
                {
                    cliptItem = m_oClip;
                }
                // Must run before the second lookup below, which overwrites m_oClip.
                if (cliptItem != null)
                {
                    pPath.Intersect(m_oClip.ClipRegion);
                }
                ClipItem newCliptItem = null;
                // This lookup moves the current clip again, so m_oClip ends at the clip for
                // pNewLayerIndex.
                if (this.IsClipValid(pNewLayerIndex))
                {
                    newCliptItem = m_oClip;
                }
                if (newCliptItem != null)
                {
                    if (cliptItem == null || newCliptItem.Index != cliptItem.Index)
                    {
                        // only intersect if the clips are actually different
                        pPath.Intersect(m_oClip.ClipRegion);
                    }
                }
                pBBox.Inflate(1, 1);
                return new RegionFlatItem(pPath, pBBox, pColor, pIndex);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Same stride-and-scan lookup as GetBlendModeIndex, applied to the clip list. It sets
        /// m_oClip and returns true only when that clip is not the default infinite one.
        /// </summary>
        private Boolean IsClipValid(UInt32 pIndex)
        {
            int nCount = m_oClips.Count;
            int nIndex = 0;

            while (nIndex + 20 < nCount && m_oClips[nIndex + 20].Index <= pIndex)
                nIndex += 20;
            if (nIndex > 0)
                nIndex -= 20;
            for (; nIndex < nCount && pIndex >= m_oClips[nIndex].Index; nIndex++)
            {
            }

            m_oClip = m_oClips[nIndex > 0 ? --nIndex : 0];
            return nIndex > 0;
        }

        /// <summary>
        /// True if any recorded entry, current or not, has a fill or stroke alpha below 254 or a
        /// non-normal blend mode. Alphas of 254 and 255 both count as opaque.
        /// </summary>
        internal Boolean UsesTransparancy()
        {
            foreach (BlendModeItem item in m_oBlendMode)
            {
                if((byte)(item.AlphaFill >> 24) < 254 ||
                    (byte)(item.AlphaStroke >> 24) < 254 ||
                    item.BlendMode != BlendModeEnum.Normal)
                {
                    return true;
                }
            }

            return false;
        }

    }
}
