/*
 * TBSubformLayoutContent lays out a subform's or exclusion group's content top to bottom.
 * AddContent first lets FitAndExpand grow the container, or reject the content, and only then
 * positions the content horizontally by HAlign and vertically against the bottom inset of the
 * grown height. CalculateExpansion gives the size FitAndExpand works with: the widest child, or
 * the fixed current width, by the total child height. GetLayoutLocationH reports the current
 * height as the place where the next content starts.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    class TBSubformLayoutContent : SubformLayoutContent
    {
        
        public TBSubformLayoutContent(SubForm pSubform, bool isRoot) : base(pSubform, isRoot)
        {
        }
        public TBSubformLayoutContent(ExclusionGroup pExclGroup, bool isRoot) : base(pExclGroup, isRoot)
        {
        }
        /// <summary>
        /// Only an unset intact constraint is resolved, to none; an explicit setting from the form
        /// is kept.
        /// </summary>
        protected override void SetKeepIntactDefaults()
        {
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.none;
            }
        }
        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentW = null, contentH = null;
            contentW = pContent.RotatedW;
            contentH = pContent.RotatedH;

            // The position is worked out after expansion, so the current width and height it reads
            // already include the new content.
            if (!FitAndExpand(pContent, contentW, contentH, true))
                return false;
            if (pContent.HAlign == HAlign.center)
            {
                // Centered content sits in the middle of the width between insets, measured from
                // the left edge; with width 100 (_currentW 90), insets 5 and 5 and content 20 this
                // gives 40.
                pContent.RelativeX = (float)_margin.leftInset + ((float)_currentW - (float)contentW) / 2;
            }
            else if (pContent.HAlign == HAlign.right)
            {
                // Right-aligned content ends at the right inset; with _currentW 90, right inset 5
                // and content 20 this gives 65.
                pContent.RelativeX = (float)_currentW - (float)_margin.rightInset - (float)contentW;
            }
            else
            {
                pContent.RelativeX = _margin.leftInset;
            }

            // The new content is placed against the bottom inset of the container height as it
            // stands after the expansion above.
            pContent.RelativeY = (float)RotatedH - (float)contentH - (float)MarginBottomInset;

            return base.AddContent(pContent);
            
        }

        /// <summary>
        /// Forced content skips the fit check and is always left-aligned, whatever its HAlign. The
        /// result of base.AddContent is not used.
        /// </summary>
        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement contentW = null, contentH = null;
            contentW = pContent.RotatedW;
            contentH = pContent.RotatedH;

            ForceFitAndExpand(pContent, contentW, contentH);
            pContent.RelativeX = _margin.leftInset;
            pContent.RelativeY = (float)RotatedH - (float)contentH - (float)MarginBottomInset;
            base.AddContent(pContent);
        }

        public override void AddSplitContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            ForceAddContent(pContent, anchorAdjusted);
        }

        /// <summary>
        /// Calculates the expansion.
        /// </summary>
        /// <param name="lcn">Lcn.</param>
        /// <param name="w">W.</param>
        /// <param name="h">H.</param>
        /// <param name="newRowMax">New row max.</param>
        /// <param name="newRowWidth">New row width.</param>
        protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            Measurement nw = 0f, nh = 0f;
            Measurement maxWidth = 0f, totalHeight = 0f;
            bool isNewRow = true;
            foreach (LayoutContent lt in ChildContent)
            {
                // When lcn is already a child, its proposed w and h replace its current size, and
                // it is not counted a second time after the loop.
                if (lt == lcn)
                {
                    nw = w;
                    nh = h;
                    isNewRow = false;
                }
                else
                {
                    nw = lt.RotatedW;
                    nh = lt.RotatedH;
                }
                if (this._isWGrowable)
                {
                    if (nw > maxWidth)
                        maxWidth = nw;
                }
                else
                    maxWidth = CurrentW;
                if (this._isHGrowable)
                    totalHeight += nh;
                else
                    totalHeight = CurrentH;

            }
            // Content not yet among the children is added as one more row. Its height is added to
            // the total even when the height cannot grow.
            if (isNewRow)
            {
                if (this._isWGrowable)
                {
                    if (w > maxWidth)
                        maxWidth = w;
                }
                else
                    maxWidth = CurrentW;

                totalHeight += h;
            }
            w = maxWidth;
            h = totalHeight;
        }

        /// <summary>
        /// The next content in this layout starts at the current height.
        /// </summary>
        public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
        {
            return _currentH;
        }


    }
}
