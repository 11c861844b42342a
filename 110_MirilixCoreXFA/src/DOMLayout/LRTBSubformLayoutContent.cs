/*
 * Lays out a subform's or exclusion group's children left to right in rows that wrap downward.
 * AddContent and ForceAddContent fit or force-fit the content's size, then PositionContent places
 * it from the row fields _rowWidth and _rowMax, then the base records the child.
 * CalculateExpansion replays the row wrapping to predict the size after one more entry, and
 * AddSplitContent grows this subform and its parent around split content.
 */
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class LRTBSubformLayoutContent : SubformLayoutContent
    {
        public LRTBSubformLayoutContent(SubForm pSubform, bool isRoot) : base(pSubform, isRoot) { }
        public LRTBSubformLayoutContent(ExclusionGroup pExclGroup, bool isRoot) : base(pExclGroup, isRoot) { }

        /// <summary>
        /// A Default keep-intact becomes none, so this flowing layout may be split.
        /// </summary>
        protected override void SetKeepIntactDefaults()
        {
            if (_keep.intact == AreaConstraint.Default)
            {
                _keep.intact = AreaConstraint.none;
            }
        }

        private void PositionContent(LayoutContent pContent, Measurement pWidth, Measurement pHeight)
        {
            // Y is measured up from the bottom margin by the current row height: RotatedH 200,
            // _rowMax 30 and bottom inset 10 give 160.
            pContent.RelativeY = RotatedH - _rowMax - MarginBottomInset;
            // The content's right edge lands at the left inset plus _rowWidth, which is the row's
            // end when _rowWidth already counts this content.
            pContent.RelativeX = _margin.leftInset + _rowWidth - pWidth;
        }

        public override bool AddContent(LayoutContent pContent)
        {
            Measurement contentWidth = null;
            Measurement contentHeight = null;

            contentWidth = pContent.RotatedW;
            contentHeight = pContent.RotatedH;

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
            ForceFitAndExpand(pContent, contentWidth, contentHeight);

            PositionContent(pContent, contentWidth, contentHeight);

            base.AddContent(pContent);
        }

        public override void AddSplitContent(LayoutContent pContent, bool anchorAdjusted = false)
        {
            Measurement pW = _currentW;
            Measurement pH = _currentH;

            // The extents become the larger of the current size and the content's far edge:
            // _currentW 100 with content at X 80 and width 40 gives pW 120.
            if ((pContent.RelativeX + pContent.RotatedW) > pW)
            {
                pW = pContent.RelativeX + pContent.RotatedW;
            }

            if ((pContent.RelativeY + pContent.RotatedH) > pH)
            {
                pH = (pContent.RelativeY + pContent.RotatedH);
            }

            // A parent, when present, is force-fitted with both extents before only the growable
            // dimensions of this subform are stored.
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
                    // With a growable width newW is the running sum of widths, so the wrap test
                    // below never fires and every entry stays in one row.
                    newW += entryW;
                }
                else
                {
                    newW = _currentW;
                }

                // Fixed width 100: entries 60x20 then 50x30 give a first row with newH 20, then
                // 60+50 wraps, so newH 50, newRowWidth 50 and newRowMax 30.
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

            // flag stays true when lcn is not yet a child, so it is appended last; in the example,
            // if CurrentW is 100, w 40 and h 10 fit beside 50, giving newRowWidth 90 with newH
            // still 50.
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
        /// Content that would pass _currentW opens a new row at _currentH; otherwise it joins the
        /// last row, whose top is _rowMax higher: _currentH 120 and _rowMax 30 give 90.
        /// </summary>
        public override Measurement GetLayoutLocationH(LayoutContent pNewContent)
        {
            // RowWidth here is the width of the new content, since it hasn't been added yet
            return ((_rowWidth + pNewContent.RotatedW) > _currentW) ? _currentH : (_currentH - _rowMax);
        }
    }
}
