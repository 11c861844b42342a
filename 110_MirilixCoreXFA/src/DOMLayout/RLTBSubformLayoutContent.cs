/*
 * Flows a subform's or exclusion group's children right to left in rows that wrap downward. The
 * add paths fit or force-fit the content, then PositionContent places it from the row fields
 * _rowWidth and _rowMax before the base records it. CalculateExpansion predicts the size after one
 * more entry by replaying the row wrapping, and AddSplitContent grows this subform and its parent
 * around split content.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// Layout for RL-TB subforms.
    /// </summary>
    internal class RLTBSubformLayoutContent : SubformLayoutContent
    {
        public RLTBSubformLayoutContent(SubForm pSubform, bool isRoot) : base(pSubform, isRoot) { }
        public RLTBSubformLayoutContent(ExclusionGroup pExclGroup, bool isRoot) : base(pExclGroup, isRoot) { }

        protected override void SetKeepIntactDefaults()
        {
            // A Default keep-intact becomes none, leaving the flow free to split.
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.none;
            }
        }

        /// <summary>
        /// Position the new content
        /// </summary>
        /// <param name="pContent">Content to position</param>
        /// <param name="pWidth">Content width</param>
        /// <param name="pHeight">Content height</param>
        private void PositionContent(LayoutContent pContent, Measurement pWidth, Measurement pHeight)
        {
            // Y sits _rowMax above the bottom margin: RotatedH 300, _rowMax 40 and bottom inset 5
            // give 255.
            pContent.RelativeY = RotatedH - _rowMax - MarginBottomInset;
            // With a fixed width X is CurrentW minus _rowWidth past the left inset; with a
            // growable width every existing child moves right by the new width and the new content
            // takes the left inset, so each new entry lands leftmost.
            if (!_isWGrowable)
            {
                pContent.RelativeX = _margin.leftInset + CurrentW - _rowWidth;
            }
            else
            {
                foreach (LayoutContent content in ChildContent)
                {
                    content.RelativeX += pWidth;
                }

                pContent.RelativeX = _margin.leftInset;
            }

        }

        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

            // A failed fit leaves the content unplaced and unadded.
            if (!FitAndExpand(pContent, contentWidth, contentHeight, true)) return false;

            PositionContent(pContent, contentWidth, contentHeight);

            return base.AddContent(pContent);
        }

        public override void ForceAddContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;
            // The forced path has no failure return, so the content is always positioned and
            // added.
            ForceFitAndExpand(pContent, contentWidth, contentHeight);

            PositionContent(pContent, contentWidth, contentHeight);

            base.AddContent(pContent);
        }

        public override void AddSplitContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement pW = _currentW;
            Measurement pH = _currentH;

            // _currentH 80 with content at Y 60 and height 50 gives pH 110.
            if ((pContent.RelativeX + pContent.RotatedW) > pW)
            {
                pW = pContent.RelativeX + pContent.RotatedW;
            }

            if ((pContent.RelativeY + pContent.RotatedH) > pH)
            {
                pH = (pContent.RelativeY + pContent.RotatedH);
            }

            // Nothing changes when neither dimension can grow; otherwise a present parent is
            // force-fitted with both extents first, then only growable dimensions are stored.
            if (_isWGrowable || _isHGrowable)
            {
                if (ImmediateParent != null)
                {
                    (ImmediateParent as SubformLayoutContent).ForceFitAndExpand(this, pW, pH);
                }

                if (_isWGrowable)
                {
                    _currentW = pW;
                }

                if (_isHGrowable)
                {
                    _currentH = pH;
                }
            }

            base.AddContent(pContent);
        }

        protected override void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h, ref Measurement rMax, ref Measurement rW)
        {
            Measurement entryW = 0f;
            Measurement entryH = 0f;
            Measurement newW = 0f;
            Measurement newH = 0f;
            Measurement newRowWidth = 0f;
            Measurement newRowMax = 0f;
            bool flag = true;

            // The lcn entry uses the passed w and h instead of its stored size, so the prediction
            // reflects its new size.
            foreach (LayoutContent content in ChildContent)
            {
                // first handle page.  If one of the page content is the
                // one we're fitting, skip over it just use the arguments
                if (content == lcn)
                {
                    entryW = w;
                    entryH = h;
                    flag = false;
                }
                else
                {
                    entryW = content.RotatedW;
                    entryH = content.RotatedH;
                }

                // now expand 
                if (_isWGrowable)
                {
                    // A growable width makes newW the running total of widths, so the wrap test
                    // never fires and every entry shares one row.
                    newW += entryW;
                }
                else
                {
                    newW = _currentW;
                }

                // Fixed width 120: entries 70x15 and 60x25 wrap after the first, giving newH 40,
                // newRowWidth 60 and newRowMax 25.
                if ((newRowWidth + entryW) > newW)
                {
                    newH += entryH;
                    newRowWidth = entryW;
                    newRowMax = entryH;
                }
                else
                {
                    if (entryH > newRowMax)
                    {
                        newH += (entryH - newRowMax);
                        newRowMax = entryH;
                    }
                    newRowWidth += entryW;
                }
            }

            // When lcn is not yet a child it is appended last: in the example, if CurrentW is 120,
            // a w of 70 after the 60 row opens a new row, so newH becomes 40 plus h.
            if (flag)
            {
                if ((!_isWGrowable) && (newRowWidth + w) > CurrentW)
                {
                    newH += h;
                    newRowWidth = w;
                    newRowMax = h;
                }
                else
                {
                    if (h > newRowMax)
                    {
                        newH += (h - newRowMax);
                        newRowMax = h;
                    }
                    newRowWidth += w;
                }

                if (_isWGrowable)
                {
                    // For a growable width the final width is the last row's width, the sum of all
                    // entries.
                    newW = newRowWidth;
                }
                else
                {
                    newW = _currentW;
                }
            }

            w = newW;
            h = newH;
            rMax = newRowMax;
            rW = newRowWidth;
        }

        /// <summary>
        /// Content that would pass _currentW starts a row at _currentH; otherwise it joins the last
        /// row at _currentH minus _rowMax.
        /// </summary>
        public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
        {
            // RowWidth here is the width of the new content, since it hasn't been added yet
            return ((_rowWidth + pNewContent.RotatedW) > _currentW) ? _currentH : (_currentH - _rowMax);
        }
    }
}
