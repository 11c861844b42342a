/*
 * Lays a subform's children out in rows, placing each one after the fit check at the right edge
 * measured back by the current row width. CalculateExpansion replays the existing children to work
 * out the size the subform will reach once a candidate is added or resized. GetLayoutLocationH
 * gives the height at which new content would start.
 */
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using System;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// Subform that layout content from left to right, top 
    /// to bottom, starting top right going left.
    /// </summary>
    internal class RLTBSubformLayoutContentNode : SubformLayoutContentNode
    {
        public RLTBSubformLayoutContentNode(FormDOMElement fde, bool isRoot) : base(fde, isRoot)
        {
        }

        /// <summary>
        /// An explicit keep-intact value is kept; only Default becomes None.
        /// </summary>
        protected override void SetKeepIntactDefault()
        {
            if (_keep.Intact == AreaConstraint.Default)
                _keep.Intact = AreaConstraint.None;
        }

        public override bool AddContent(LayoutContentNode pContent)
        {
            Measurement newContentW = null;
            Measurement newContentH = null;

            newContentW = pContent.AbsoluteW;
            newContentH = pContent.AbsoluteH;

            // When the fit check fails, nothing is positioned and false is returned.
            if (!FitAndExpand(pContent, newContentW, newContentH))
                return false;
            // X uses _rowWidth as FitAndExpand leaves it; CurrentW 200, left inset 10 and
            // _rowWidth 50 give 160.
            pContent.RelativeX = CurrentW + Margin.LeftInset - _rowWidth;
            pContent.RelativeY = AbsoluteH - _rowMax - MarginBottomInset;

            return base.AddContent(pContent);
        }
        public override void ForceAddContent(LayoutContentNode pContent)
        {
            Measurement newContentW = null;
            Measurement newContentH = null;

            newContentW = pContent.AbsoluteW;
            newContentH = pContent.AbsoluteH;

            // Same placement as AddContent, but ForceFitAndExpand has no failure path and the base
            // result is ignored.
            ForceFitAndExpand(pContent, newContentW, newContentH);
            pContent.RelativeX = CurrentW + Margin.LeftInset - _rowWidth;
            pContent.RelativeY = AbsoluteH - _rowMax -MarginBottomInset;

            base.AddContent(pContent);
        }
        protected override void CalculateExpansion(LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement rMax, ref Measurement rW)
        {
            Measurement _w = 0f;
            Measurement _h = 0f;
            Measurement tW = 0f;
            Measurement tH = 0f;
            Measurement _rW = 0f;
            Measurement _rMax = 0f;
            bool lcnFound = true;

            // When lcn is already a child, w and h replace its size and lcnFound becomes false;
            // otherwise lcn is appended after the loop.
            foreach (LayoutElement child in ChildNodes)
            {
                if (ReferenceEquals(child, lcn))
                {
                    _w = w;
                    _h = h;
                    lcnFound = false;
                }
                else
                {
                    _w = child.AbsoluteW;
                    _h = child.AbsoluteH;
                }
                // When width can grow, tW is the sum of the widths so far, so the wrap test below
                // cannot pass and every child stays on one row; with fixed width tW is the current
                // width.
                if (_isWGrowable)
                    tW += _w;
                else
                    tW = _currentW;

                if (_isHGrowable)
                {
                    // A new row adds its full height, while a child within a row adds only the
                    // height above the row maximum. With fixed width 100 and children 60x20, 30x25
                    // and 50x10, the rows are 60+30 and then 50, giving a height of 25 + 10 = 35.
                    if (_rW + _w > tW)
                    {
                        tH += _h;
                        _rW = _w;
                        _rMax = _h;
                    }
                    else
                    {
                        if (_h > _rMax)
                        {
                            tH += _h - _rMax;
                            _rMax = _h;
                        }
                        _rW += _w;
                    }
                }
                else
                    throw new InvalidOperationException();
            }
            if (lcnFound)
            {
                if (!_isWGrowable && _rW + w > CurrentW)
                {
                    tH += h;
                    _rW = w;
                    _rMax = h;
                }
                else
                {
                    if (h > _rMax)
                    {
                        tH += h - _rMax;
                        _rMax = h;
                    }
                    _rW += w;
                }

                if (_isWGrowable)
                    tW = _rW;
                else
                    tW = _currentW;
            }

            // w and h return the totals, while rMax and rW return the state of the last row.
            w = tW;
            h = tH;
            rMax = _rMax;
            rW = _rW;

            return;
        }
        public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
        {
            // Content that would overflow the row starts at the current height; otherwise _rowMax
            // is subtracted so the content shares the current row.
            if (_rowWidth + pNewContent.AbsoluteW > _currentW)
                return _currentH;
            return _currentH - _rowMax;
        }
    }
}
