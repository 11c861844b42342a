using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.GDI.Flattening
{
    /// <summary>
    /// Holds, in item-index order, the blend mode, opacity and clip state changes recorded for one
    /// page, so each drawn item can look up the state that applies to it.
    /// </summary>
    class FlatGraphicStateList
    {
        class BlendModeItem
        {
            public uint Index;
            public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode;
            public int AlphaStroke;
            public int AlphaFill;

            internal BlendModeItem()
            {
                Index = 0;
                BlendMode = 0;
                // Opacity is kept in the top byte of an int, so this is fully opaque. The value is
                // negative as an int, but FillOpacity and StrokeOpacity still give 255 after
                // shifting and casting to byte.
                AlphaFill = 0xff << 24;
                AlphaStroke = 0xff << 24;
            }

            internal BlendModeItem(IPDFGraphicsState pGrapicsState, uint pIndex)
            {
                Index = pIndex;
                BlendMode = pGrapicsState.BlendMode;
                // Shifting by 24 puts the 0 to 255 opacity in the alpha byte, where it can be
                // combined with an RGB colour.
                AlphaFill = pGrapicsState.FillOpacity << 24;
                AlphaStroke = pGrapicsState.StrokeOpacity << 24;
            }
        }

        BlendModeItem m_oCurrentBlendModeItem;
        List<BlendModeItem> m_oBlendModeList;

        class ClipItem
        {
            public uint Index;
            public Region TransformedClipRegion;
            public Region RawClipRegion;
            public BBMatrix Transform;

            internal ClipItem(PDFGraphicsGDIFlattener pPDFGraphics)
            {
                // The initial clip is infinite, so items drawn before any clip is set are not cut.
                RawClipRegion = new Region();
                RawClipRegion.MakeInfinite();
                TransformedClipRegion = RawClipRegion.Clone();
                Index = 0;
                // This takes the flattener's transform at construction, so later changes to the
                // flattener do not affect entry 0.
                Transform = pPDFGraphics.Transform;
            }

            internal ClipItem(Region pRawClip, Region pTransformedClip, uint pIndex, BBMatrix pTransform)
            {
                RawClipRegion = pRawClip;
                TransformedClipRegion = pTransformedClip;
                Index = pIndex;
                Transform = pTransform;
            }

            public override string ToString() => "ClipItem: " + Index;
        }

        ClipItem m_oCurrentClipItem;
        List<ClipItem> m_oClipList;

        public FlatGraphicStateList(PDFGraphicsGDIFlattener pPDFGraphics)
        {
            m_oCurrentBlendModeItem = new BlendModeItem();
            m_oBlendModeList = new List<BlendModeItem>();
            m_oBlendModeList.Add(m_oCurrentBlendModeItem);

            m_oCurrentClipItem = new ClipItem(pPDFGraphics);
            m_oClipList = new List<ClipItem>();
            m_oClipList.Add(m_oCurrentClipItem);
        }

        public void Reset()
        {
            // Only the current pointers return to the first entries. The recorded lists are kept,
            // so the same page can be walked again from the start.
            m_oCurrentBlendModeItem = m_oBlendModeList[0];
            m_oCurrentClipItem = m_oClipList[0];
        }

        public void AddBlendMode(IPDFGraphicsState pGrapicsState, uint pIndex)
        {
            BlendModeItem oNewItem = new BlendModeItem(pGrapicsState, pIndex);
            // A state that matches the current one is not stored, which keeps the list short for
            // the search below.
            if (oNewItem.AlphaFill != m_oCurrentBlendModeItem.AlphaFill
               || oNewItem.AlphaStroke != m_oCurrentBlendModeItem.AlphaStroke
               || oNewItem.BlendMode != m_oCurrentBlendModeItem.BlendMode)
            {
                int iIndex = m_oBlendModeList.Count - 1;
                // A later state at the same item index overwrites the earlier one, so one entry
                // stands per index. The iIndex > 0 guard means entry 0, the default state, is
                // never replaced.
                if (iIndex > 0 && m_oBlendModeList[iIndex].Index == pIndex)
                    m_oBlendModeList[iIndex] = oNewItem;
                else
                    m_oBlendModeList.Add(oNewItem);

                m_oCurrentBlendModeItem = oNewItem;
            }
        }

        public void AddClipRegion(Region pRawClipRegion, Region pTransformedClipRegion, uint pIndex, BBMatrix pTransform)
        {
            ClipItem oNewItem = new ClipItem(pRawClipRegion, pTransformedClipRegion, pIndex, pTransform);
            int iIndex = m_oClipList.Count - 1;
            if (iIndex > 0 && m_oClipList[iIndex].Index == pIndex)
            {
                m_oClipList[iIndex].RawClipRegion.Dispose();
                m_oClipList[iIndex].TransformedClipRegion.Dispose();
                m_oClipList[iIndex] = oNewItem;
            }
            else
                m_oClipList.Add(oNewItem);

            m_oCurrentClipItem = oNewItem;
        }

        const int MaxExponentialSearchSteps = 20;

        /// <summary>
        /// NextBlendModeIndex will use exponential search to find the best blend mode item for the given 
        /// item index, and set it to our current state so that the correct blend mode can be used when rendering.
        /// </summary>
        public bool NextBlendModeIndex(uint pItemIndex)
        {
            int iCount = m_oBlendModeList.Count;
            int i = 0;
            // First, use exponential search to find a range
            while (i + MaxExponentialSearchSteps < iCount && m_oBlendModeList[i + MaxExponentialSearchSteps].Index <= pItemIndex)
            {
                i += MaxExponentialSearchSteps;
            }
            // back up out of an unsuccessful exponential search
            if (i > 0) i -= MaxExponentialSearchSteps;
            // Once we find a range that will contain the right answer, do simple step search through it
            while (i < iCount && pItemIndex >= m_oBlendModeList[i].Index)
            {
                i++;
            }
            // This picks the last entry with Index <= pItemIndex, or entry 0 if there is none. For
            // indices 0, 5, 9 and pItemIndex 7, the scan stops at i = 2 and the entry with Index 5
            // is picked. It returns true only when the picked entry is not entry 0.
            m_oCurrentBlendModeItem = m_oBlendModeList[i <= 0 ? 0 : --i];
            return i > 0;
        }

        /// <summary>
        /// GetBlendModeIndex will use exponential search to find the best blend mode item for the given 
        /// item index, and set it to our current state so that the correct blend mode can be used when rendering.
        /// </summary>
        public bool GetBlendModeIndex(uint pItemIndex)
        {
            int iCount = m_oBlendModeList.Count;
            int i = 0;
            // First, use exponential search to find a range
            while (i + MaxExponentialSearchSteps < iCount && m_oBlendModeList[i + MaxExponentialSearchSteps].Index <= pItemIndex)
            {
                i += MaxExponentialSearchSteps;
            }
            // back up out of an unsuccessful exponential search
            if (i > 0) i -= MaxExponentialSearchSteps;
            // Once we find a range that will contain the right answer, do simple step search through it
            while (i < iCount && pItemIndex >= m_oBlendModeList[i].Index)
            {
                i++;
            }
            m_oCurrentBlendModeItem = m_oBlendModeList[i <= 0 ? 0 : --i];
            return i > 0;
        }

        /// <summary>
        /// NextClipIndex will use exponential search to find the most relevant clip list item for the given 
        /// item index, and set it to our current state so that the correct clipping region can be used 
        /// when rendering.
        /// </summary>
        /// <returns>True if the current clip item's index did not decrease after updating.</returns>
        internal bool NextClipIndex(uint pItemIndex)
        {
            int iCount = m_oClipList.Count;
            int i = 0;
            // First, use exponential search to find a range
            while (i + MaxExponentialSearchSteps < iCount && m_oClipList[i + MaxExponentialSearchSteps].Index <= pItemIndex)
            {
                i += MaxExponentialSearchSteps;
            }
            // back up out of an unsuccessful exponential search
            if (i > 0) i -= MaxExponentialSearchSteps;
            // Once we find a range that will contain the right answer, do simple step search through it
            while (i < iCount && pItemIndex >= m_oClipList[i].Index)
            {
                i++;
            }
            // This compares against the item that was current before the search, so false means
            // the lookup moved back to an earlier clip.
            uint iOldIndex = m_oCurrentClipItem.Index;
            m_oCurrentClipItem = m_oClipList[i <= 0 ? 0 : --i];
            return iOldIndex <= m_oCurrentClipItem.Index;
        }

        /// <summary>
        /// GetClipIndex will use exponential search to find the most relevant clip list item for the given 
        /// item index, and set it to our current state.
        /// </summary>
        /// <returns>True if a clip item other than the initial one was found.</returns>
        bool GetClipIndex(uint pItemIndex)
        {
            int iCount = m_oClipList.Count;
            int i = 0;
            // First, use exponential search to find a range
            while (i + MaxExponentialSearchSteps < iCount && m_oClipList[i + MaxExponentialSearchSteps].Index <= pItemIndex)
            {
                i += MaxExponentialSearchSteps;
            }
            // back up out of an unsuccessful exponential search
            if (i > 0) i -= MaxExponentialSearchSteps;
            // Once we find a range that will contain the right answer, do simple step search through it
            while (i < iCount && pItemIndex >= m_oClipList[i].Index)
            {
                i++;
            }
            // Entry 0 is the infinite clip, so false tells callers that no intersection is needed.
            m_oCurrentClipItem = m_oClipList[i <= 0 ? 0 : --i];
            return i > 0;
        }

        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode { get { return m_oCurrentBlendModeItem.BlendMode; } }
        public int AlphaFill { get { return m_oCurrentBlendModeItem.AlphaFill; } }
        public int AlphaStroke { get { return m_oCurrentBlendModeItem.AlphaStroke; } }
        public byte FillOpacity { get { return (byte)(m_oCurrentBlendModeItem.AlphaFill >> 24); } }
        public byte StrokeOpacity { get { return (byte)(m_oCurrentBlendModeItem.AlphaStroke >> 24); } }
        public Region Clip { get { return m_oCurrentClipItem.TransformedClipRegion; } }
        public Region RawClip { get { return m_oCurrentClipItem.RawClipRegion; } }
        public BBMatrix Transform { get { return m_oCurrentClipItem.Transform; } }

        internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor)
        {
            if (!pBBox.IsEmpty)
            {
                pBBox.Inflate(1, 1);
                return 
                    new RegionFlatItem(pItemRegion, pBBox,
                        pColor, pNewItemIndex);
            }
            // An empty bounding box produces no flat item, and callers receive null.
            return null;
        }

        internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor, uint pClipIndex)
        {
            if (!pBBox.IsEmpty)
            {
                ClipItem pClipItem = null;
                // Intersect changes the caller's pItemRegion in place. No copy is made.
                if (GetClipIndex(pClipIndex))
                    pClipItem = m_oCurrentClipItem;
                if (pClipItem != null)
                    pItemRegion.Intersect(m_oCurrentClipItem.TransformedClipRegion);

                // The box grows by one unit on each side, so a 10 x 10 box becomes 12 x 12.
                pBBox.Inflate(1, 1);
                return
                    new RegionFlatItem(pItemRegion, pBBox,
                        pColor, pNewItemIndex);
            }
            return null;
        }

        internal RegionFlatItem ApplyClip(uint pNewItemIndex, Region pItemRegion, BBRectangleF pBBox, int pColor, uint pClipIndex1, uint pClipIndex2)
        {
            if (!pBBox.IsEmpty)
            {
                ClipItem pClipItem1 = null;
                if (GetClipIndex(pClipIndex1))
                    pClipItem1 = m_oCurrentClipItem;
                if (pClipItem1 != null)
                    pItemRegion.Intersect(m_oCurrentClipItem.TransformedClipRegion);

                ClipItem pClipItem2 = null;
                if (GetClipIndex(pClipIndex2))
                    pClipItem2 = m_oCurrentClipItem;
                if (pClipItem2 != null)
                    if (pClipItem1 == null || pClipItem2.Index != pClipItem1.Index)
                        pItemRegion.Intersect(m_oCurrentClipItem.TransformedClipRegion);

                pBBox.Inflate(1, 1);
                return
                    new RegionFlatItem(pItemRegion, pBBox,
                        pColor, pNewItemIndex);
            }
            return null;
        }

        internal bool HasTransparency
        {
            // Opacity of 254 or 255 counts as opaque here. Any entry, including ones later
            // replaced as current, can make the page count as transparent.
            get { return m_oBlendModeList.Any(item => (byte)(item.AlphaFill >> 24) < 254 || (byte)(item.AlphaStroke >> 24) < 254 || item.BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal); }
        }
    }
}
