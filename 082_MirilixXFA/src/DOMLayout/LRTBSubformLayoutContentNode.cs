using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using System;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// Subform that layout content from left to right, top 
    /// to bottom.
    /// </summary>
    internal class LRTBSubformLayoutContentNode : SubformLayoutContentNode
    {
        public LRTBSubformLayoutContentNode(FormDOMElement fde, bool isRoot) : base(fde, isRoot)
        {
        }

        /// <summary>
        /// Flowed subforms default to allowing splits, so a default intact keep becomes None.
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

            if (!FitAndExpand(pContent, newContentW, newContentH))
                return false;
            // FitAndExpand has already added the new width to _rowWidth, so subtracting it gives
            // the item's left edge in the row; Y counts up from the bottom inset by the row
            // height.
            pContent.RelativeX = _rowWidth + Margin.LeftInset - newContentW;
            pContent.RelativeY = AbsoluteH - _rowMax - MarginBottomInset;

            return base.AddContent(pContent);
        }
        public override void ForceAddContent(LayoutContentNode pContent)
        {
            Measurement newContentW = null;
            Measurement newContentH = null;

            newContentW = pContent.AbsoluteW;
            newContentH = pContent.AbsoluteH;

            ForceFitAndExpand(pContent, newContentW, newContentH);
            pContent.RelativeX = _rowWidth + Margin.LeftInset - newContentW;
            pContent.RelativeY = AbsoluteH - _rowMax - MarginBottomInset;

            base.AddContent(pContent);
        }

        /// <summary>
        /// For subforms having positioned content and growable in either
        /// or both dimensions, the subform's initial size naturally begins
        /// to expand as content with larger y-coordinates are added to the
        /// form. However, we don't know the height of the expanded subform 
        /// at the time we are programmatically placing the x-, y-coordinates 
        /// of the content being added.
        /// 
        /// For positioned content, we layout based on the subform's final 
        /// size. This method allows us to do so before actually expanding the 
        /// subform.
        /// </summary>
        protected override void CalculateExpansion(LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement rMax, ref Measurement rW)
        {
            // Replays the row-wrapping flow over all children using w and h for lcn, or appends
            // lcn at the end when it is not yet a child. Example at fixed width 100 with items
            // 60x10, 50x20: the second wraps, giving a height of 30 and a row width of 50.
            Measurement _w = 0f;
            Measurement _h = 0f;
            Measurement tW = 0f;
            Measurement tH = 0f;
            Measurement _rW = 0f;
            Measurement _rMax = 0f;
            bool lcnFound = true;
               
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
                if (_isWGrowable)
                    tW += _w;
                else
                    tW = _currentW;

                if (_isHGrowable)
                {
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
            w = tW;
            h = tH;
            rMax = _rMax;
            rW = _rW;
            return;
        }

        public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
        {
            // When the item does not fit in the current row it starts a new row at the bottom;
            // otherwise it sits under the current row's top.
            if (_rowWidth + pNewContent.AbsoluteW > _currentW)
                return _currentH;
            return _currentH - _rowMax;
        }
    }
}
