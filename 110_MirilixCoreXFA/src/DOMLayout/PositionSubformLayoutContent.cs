/*
 * Places children at their own anchored coordinates instead of flowing them. Content is
 * anchor-adjusted before any size check, since CalculateExpansion grows the subform to the
 * bounding box of the content's relative position plus size. FitAndExpand bypasses the base check
 * for fixed-height line or bottom splits, and SetSplit resets the height to the slice being laid
 * out.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// Subform layout for a cell that uses manual positioning
    /// </summary>
    internal class PositionSubformLayoutContent : SubformLayoutContent
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PositionSubformLayoutContent(SubForm pSubform, bool isRoot) : base(pSubform, isRoot) { }
        public PositionSubformLayoutContent(ExclusionGroup pExclGroup, bool isRoot) : base(pExclGroup, isRoot) { }
        public PositionSubformLayoutContent(Area fde, bool isRoot) : base(fde, isRoot) { }

        protected override void SetKeepIntactDefaults()
        {
            // Only a non-root subform gets contentArea here; a root keeps Default.
            if (_keep.intact == AreaConstraint.Default && !IsRoot)
            {
                _keep.intact = AreaConstraint.contentArea;
            }
        }

        public override bool AddContent(LayoutContent pContent)
        {
            // Anchoring must come first, because the fit reads the content's relative position.
            pContent.AdjustAnchor();

            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            if (!FitAndExpand(pContent, contentWidth, contentHeight, true)) return false;

            return base.AddContent(pContent);
        }

        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            // Callers that already adjusted the anchor pass true so it is not applied again.
            if (!anchorAdjusted)
            {
                pContent.AdjustAnchor();
            }

            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            // Content whose origin lies past a fixed width or height is dropped unadded: with
            // fixed RotatedW 100, content at X 120 is skipped, while X 100 is still added.
            if ((!_isWGrowable && (pContent.RelativeX > RotatedW)) ||
                (!_isHGrowable && (pContent.RelativeY > RotatedH)))
            {
                return;
            }

            ForceFitAndExpand(pContent, contentWidth, contentHeight);

            base.AddContent(pContent);
        }

        public override bool FitAndExpand(LayoutContent lcn, Measurement expandedW, Measurement expandedH, bool expand = true)
        {
            // With a fixed height and a line or bottom split the content is force-fitted and
            // always reported as fitting.
            if (!_isHGrowable)
            {
                switch (SplitType)
                {
                    case LayoutContentSplitType.SPLIT_LINE:
                    case LayoutContentSplitType.SPLIT_BOTTOM:
                        ForceFitAndExpand(lcn, expandedW, expandedH);
                        return true;
                }
            }

            return base.FitAndExpand(lcn, expandedW, expandedH, expand);
        }

        protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, 
            ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            Measurement currentW = CurrentW;
            Measurement currentH = CurrentH;

            if (lcn != null)
            {
                Measurement pX = lcn.RelativeX;
                Measurement pY = lcn.RelativeY;

                // At 100x50, content at (80,40) sized 30x20 gives 110x60; a null lcn returns the
                // current size, and the row outputs are untouched.
                if ((pX + w) > currentW)
                {
                    currentW = pX + w;
                }

                if ((pY + h) > currentH)
                {
                    currentH = pY + h;
                }
            }

            w = currentW;
            h = currentH;
        }

        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
            base.SetSplit(pStartH, pStopH);
            // From 300 to 500 with insets of 10 the height is 180.
            _currentH = pStopH - pStartH - MarginTopInset - MarginBottomInset;
        }

        public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
        {
            return pNewContent.RelativeY;
        }
    }
}
