/*
 * Records, in drawing order, how the blend mode, the opacities and the clip region change, so that
 * flattening can ask which state applies at a given item index. Each list starts with a default
 * entry at index 0: opaque with blend mode 0, and an infinite clip. The Add methods append
 * entries, replacing the last one when it has the same index. Lookups find the last entry whose
 * Index is at or below the requested one and make it current; the properties read from the current
 * entries. The lookups assume entries were appended in increasing index order. The CreateFlatItem
 * methods build region items and intersect them with the clip in effect at the given indices.
 */
using System;
using System.Collections.Generic;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.Flattening.FlatItems;

namespace DradeZa.PDFGraphics.Rendering.Flattening
{
    internal class FlatGraphicStateList
    {
        /// <summary>
        /// Blend mode and opacities that take effect from Index on. Opacities are kept in the alpha
        /// byte of an ARGB integer.
        /// </summary>
        private class BlendModeItem
        {
            public UInt32 Index;
            public BlendModeEnum BlendMode;
            public Int32 AlphaStroke;
            public Int32 AlphaFill;

            internal BlendModeItem()
            {
                this.Index = 0;
                this.BlendMode = 0;
                // 0xFF000000 is alpha 255 with no color bits, which means fully opaque.
                this.AlphaFill = unchecked((Int32)0xFF000000);
                this.AlphaStroke = unchecked((Int32)0xFF000000);
            }

            internal BlendModeItem(IPDFGraphicsState pGrapicsState, UInt32 pIndex)
            {
                this.Index = pIndex;
                this.BlendMode = pGrapicsState.BlendMode;
                // Shifts a 0–255 opacity into the alpha byte: 128 becomes 0x80000000. FillOpacity
                // and StrokeOpacity below read it back with >> 24.
                this.AlphaFill = ((int)pGrapicsState.FillOpacity) << 24;
                this.AlphaStroke = ((int)pGrapicsState.StrokeOpacity) << 24;
            }
        }

        private class ClipItem
        {
            public UInt32 Index;
            public IPDFClipPath ClipRegion;

            /// <summary>
            /// Default clip: an infinite region at index 0, so items before any clip are not cut.
            /// </summary>
            internal ClipItem(PDFGraphicsGDIFlattener pPDFGraphics)
            {
                this.ClipRegion = new DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI.PDFClipPathGDI(pPDFGraphics);
                this.ClipRegion.MakeInfinite();
                this.Index = 0;
            }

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

        //Keep a default Alpha of 255
        private BlendModeItem m_oCurrentBlendModeItem;
        private List<BlendModeItem> m_oBlendModes;

        private ClipItem m_oCurrentClipItem;
        private List<ClipItem> m_oClips;

        public FlatGraphicStateList(PDFGraphicsGDIFlattener pPDFGraphics)
        {
            m_oCurrentBlendModeItem = new BlendModeItem();
            m_oBlendModes = new List<BlendModeItem>() { m_oCurrentBlendModeItem };

            // Position 0 of each list holds the default entry. The Add methods never replace it
            // because they require the last position to be above 0.
            m_oCurrentClipItem = new ClipItem(pPDFGraphics);
            m_oClips = new List<ClipItem>() { m_oCurrentClipItem };
        }

        public void Reset()
        {
            // Returns to the default entries without removing recorded ones, so lookups can be run
            // again from the start.
            m_oCurrentBlendModeItem = m_oBlendModes[0];
            m_oCurrentClipItem = m_oClips[0];
        }

        public void AddBlendMode(IPDFGraphicsState pGrapicsState, UInt32 pIndex)
        {
            BlendModeItem oBlendModeItem = new BlendModeItem(pGrapicsState, pIndex);
            // An entry is recorded only when it differs from the current one in fill alpha, stroke
            // alpha or blend mode.
            if (oBlendModeItem.AlphaFill != m_oCurrentBlendModeItem.AlphaFill ||
                oBlendModeItem.AlphaStroke != m_oCurrentBlendModeItem.AlphaStroke ||
                oBlendModeItem.BlendMode != m_oCurrentBlendModeItem.BlendMode)
            {
                int iCount = m_oBlendModes.Count - 1; ;

                // A second change at the same index replaces the last entry, so only the final
                // state at that index is kept. For example, with entries at [0, 5], a new change
                // at 5 overwrites the entry at 5.
                if (iCount > 0 && m_oBlendModes[iCount].Index == pIndex)
                {
                    m_oBlendModes[iCount] = oBlendModeItem;
                }
                else
                {
                    m_oBlendModes.Add(oBlendModeItem);
                }
                m_oCurrentBlendModeItem = oBlendModeItem;
            }
        }

        public void AddClipRegion(IPDFClipPath pClipRegion, UInt32 pIndex)
        {
            // The region is cloned, so the list owns its copy. A replaced copy is disposed below,
            // and the caller's region is left alone.
            ClipItem oClipItem = new ClipItem(pClipRegion.Clone(), pIndex);
           
            int iCount = m_oClips.Count - 1;

            if (iCount > 0 && m_oClips[iCount].Index == pIndex)
            {
                m_oClips[iCount].ClipRegion.Dispose();
                m_oClips[iCount] = oClipItem;
            }
            else
            {
                m_oClips.Add(oClipItem);
            }
            m_oCurrentClipItem = oClipItem;
        }

        public Boolean NextBlendModeIndex(UInt32 pItemIndex)
        {
            // Jumps ahead in strides of 20 while the entry 20 positions on is still at or below
            // pItemIndex, steps back one stride, then scans forward to the first entry above
            // pItemIndex and takes the one before it. For example, with indices [0, 3, 8] and
            // pItemIndex 5, the scan stops at position 2 and position 1 (index 3) becomes current.
            int iGSCount = m_oBlendModes.Count;
            int iGSIndex = 0;

            while (iGSIndex + 20 < iGSCount && m_oBlendModes[iGSIndex + 20].Index <= pItemIndex) iGSIndex += 20;
            if (iGSIndex > 0) iGSIndex -= 20;

            while (iGSIndex < iGSCount && pItemIndex >= m_oBlendModes[iGSIndex].Index)
            {
                iGSIndex++;
            }
            m_oCurrentBlendModeItem = m_oBlendModes[(iGSIndex <= 0) ? 0 : --iGSIndex];
            // Returns false when the chosen entry is the default at position 0, because the
            // decrement in the line above leaves iGSIndex at 0.
            return (iGSIndex > 0);
        }

        /// <summary>
        /// Same search and result as NextBlendModeIndex.
        /// </summary>
        public Boolean GetBlendModeIndex(UInt32 pItemIndex)
        {
            int iGSCount = m_oBlendModes.Count;
            int iGSIndex = 0;

            while (iGSIndex + 20 < iGSCount && m_oBlendModes[iGSIndex + 20].Index <= pItemIndex) iGSIndex += 20;
            if (iGSIndex > 0) iGSIndex -= 20;

            while (iGSIndex < iGSCount && pItemIndex >= m_oBlendModes[iGSIndex].Index)
            {
                iGSIndex++;
            }
            m_oCurrentBlendModeItem = m_oBlendModes[(iGSIndex <= 0) ? 0 : --iGSIndex];
            return (iGSIndex > 0);
        }

        /// <summary>
        /// Same search on the clip list. It returns true when the new current clip's Index is not
        /// below the previous current one, meaning the lookup did not move backwards.
        /// </summary>
        internal Boolean NextClipRegionIndex(UInt32 pItemIndex)
        {
            int iGSCount = m_oClips.Count;
            int iGSIndex = 0;

            while (iGSIndex + 20 < iGSCount && m_oClips[iGSIndex + 20].Index <= pItemIndex) iGSIndex += 20;
            if (iGSIndex > 0) iGSIndex -= 20;

            while (iGSIndex < iGSCount && pItemIndex >= m_oClips[iGSIndex].Index)
            {
                iGSIndex++;
            }
            UInt32 iOldIndex = m_oCurrentClipItem.Index;
            m_oCurrentClipItem = m_oClips[(iGSIndex <= 0) ? 0 : iGSIndex - 1];
            return (iOldIndex <= m_oCurrentClipItem.Index);
        }

        /// <summary>
        /// Same search as GetBlendModeIndex on the clip list. It returns false when the default
        /// infinite clip is chosen, which lets the callers below skip the intersection.
        /// </summary>
        private Boolean GetClipRegionIndex(UInt32 pItemIndex)
        {
            int iGSCount = m_oClips.Count;
            int iGSIndex = 0;

            while (iGSIndex + 20 < iGSCount && m_oClips[iGSIndex + 20].Index <= pItemIndex) iGSIndex += 20;
            if (iGSIndex > 0) iGSIndex -= 20;

            while (iGSIndex < iGSCount && pItemIndex >= m_oClips[iGSIndex].Index)
            {
                iGSIndex++;
            }
            m_oCurrentClipItem = m_oClips[(iGSIndex <= 0) ? 0 : --iGSIndex];
            return (iGSIndex > 0);
        }

        #region Properties

        public BlendModeEnum BlendMode
        {
            get { return m_oCurrentBlendModeItem.BlendMode; }
        }

        /// <summary>
        /// The whole ARGB value, for combining directly with a color's RGB bits.
        /// </summary>
        public Int32 AlphaFill
        {
            get { return m_oCurrentBlendModeItem.AlphaFill; }
        }

        public Int32 AlphaStroke
        {
            get { return m_oCurrentBlendModeItem.AlphaStroke; }
        }

        /// <summary>
        /// Extracts the alpha byte: 0x80000000 gives 128.
        /// </summary>
        public Byte FillOpacity
        {
            get { return (Byte)(m_oCurrentBlendModeItem.AlphaFill >> 24); }
        }

        public Byte StrokeOpacity
        {
            get { return (Byte)(m_oCurrentBlendModeItem.AlphaStroke >> 24); }
        }

        public IPDFClipPath Clip
        {
            get { return m_oCurrentClipItem.ClipRegion; }
        }
        #endregion

        #region Item Generators
        /// <summary>
        /// Does not expose the new clip operator, only one level deep.
        /// </summary>
        internal RegionFlatItem CreateFlatItem(UInt32 pIndex, IPDFClipPath pClipPath, System.Drawing.RectangleF pClipBounds, int pColor)
        {
            // Empty bounds give null. Otherwise the bounds grow by one unit on every side: (5, 5,
            // 10, 10) becomes (4, 4, 12, 12). RectangleF is a struct, so the caller's rectangle is
            // not changed.
            if (!pClipBounds.IsEmpty)
            {
                 pClipBounds.Inflate(1, 1);
                return new RegionFlatItem(pClipPath, pClipBounds, pColor, pIndex);
            }
            return null;
        }

        /// <summary>
        /// Exposes the clip operator, only one level deep.
        /// </summary>
        internal RegionFlatItem CreateFlatItem(UInt32 pIndex, IPDFClipPath pPath, System.Drawing.RectangleF pClipBounds, int pColor, UInt32 pClipIndex)
        {
            if (!pClipBounds.IsEmpty)
            {
                ClipItem oClipItem = null;
                // Makes the clip in effect at pClipIndex current, and intersects pPath with it in
                // place unless it is the default infinite clip.
                if (GetClipRegionIndex(pClipIndex))
                    oClipItem = m_oCurrentClipItem;

                if(oClipItem != null)
                    pPath.Intersect(m_oCurrentClipItem.ClipRegion);

                pClipBounds.Inflate(1, 1);
                return new RegionFlatItem(pPath, pClipBounds, pColor, pIndex);
            }
            return null;
        }


        /// <summary>
        /// Exposes the clip operator, only one level deep.
        /// </summary>
        internal RegionFlatItem CreateFlatItem(UInt32 pIndex, IPDFClipPath pPath, System.Drawing.RectangleF pClipBounds, int pColor, UInt32 pClipIndex, UInt32 pBlendIndex)
        {
            if (!pClipBounds.IsEmpty)
            {
                ClipItem oClipItem = null;
                // Applies the clip in effect at pClipIndex first, as the overload above does.
                if (GetClipRegionIndex(pClipIndex))
                    oClipItem = m_oCurrentClipItem;

                if(oClipItem != null)
                    pPath.Intersect(m_oCurrentClipItem.ClipRegion);

                ClipItem oClipItem2 = null;
                // Then the clip in effect at pBlendIndex, skipped when it is the same entry
                // already applied so one region is not intersected twice. The current clip is left
                // at this second lookup.
                if (GetClipRegionIndex(pBlendIndex))
                    oClipItem2 = m_oCurrentClipItem;

                if(oClipItem2 != null)
                    if(oClipItem == null || oClipItem2.Index != oClipItem.Index)
                        pPath.Intersect(m_oCurrentClipItem.ClipRegion);

                pClipBounds.Inflate(1, 1);
                return new RegionFlatItem(pPath, pClipBounds, pColor, pIndex);
            }
            return null;
        }

        internal Boolean AreStatesSeeThrough
        {
            get
            {
                foreach (BlendModeItem oBlendModeItem in m_oBlendModes)
                {
                    // True if any recorded entry, the default included, has fill or stroke alpha
                    // below 254 or a non-Normal blend mode. Alpha 254 and 255 both count as
                    // opaque.
                    if ((Byte)(oBlendModeItem.AlphaFill >> 24) < 254 ||
                        (Byte)(oBlendModeItem.AlphaStroke >> 24) < 254 ||
                        oBlendModeItem.BlendMode != BlendModeEnum.Normal)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
