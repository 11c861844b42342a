using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// A Subform layout node position-peer that lays itself out in +y direction.
    /// </summary>
    internal class PositionSubformLayoutContentNode : SubformLayoutContentNode
    {
        /// <summary>
        /// Constructs a layout element related to a template element that will contain page content, and
        /// determines the dimensions of this element based on the set up provided in the template.
        /// </summary>
        /// <param name="fde">The form element associated with the template element that is related to this layout element. This template element should have a template element property attribute; otherwise there will be an exception thrown.</param>
        /// <param name="isRoot">True if this element is the top-level container; otherwise false</param>
        public PositionSubformLayoutContentNode(FormDOMElement fde, Boolean isRoot)
            : base(fde, isRoot)
        {
        }

        /// <summary>
        /// Sets the Keep Intact value to the default for this container.
        /// </summary>
        protected override void SetKeepIntactDefault()
        {
            // Only an unset (Default) value is replaced, so an explicit keep-intact setting from
            // the template is preserved.
            if (_keep.Intact == AreaConstraint.Default)
            {
                _keep.Intact = AreaConstraint.ContentArea;
            }
        }

        /// <summary>
        /// Tries to add the given content to this object, and returns success or failure.
        /// </summary>
        /// <param name="pContent">Content, an arbitrary layout element</param>
        /// <returns>True if content can be added to this node, false otherwise</returns>
        public override bool AddContent(LayoutContentNode pContent)
        {
            Measurement w = null, h = null;

            // The content's absolute size is the proposed expansion; CalculateExpansion later
            // turns it into the container's new extent from the content's relative offset.
            w = pContent.AbsoluteW;
            h = pContent.AbsoluteH;

            if (!FitAndExpand(pContent, w, h))
            {
                return false;
            }

            return base.AddContent(pContent);
        }

        /// <summary>
        /// Does not check to see whether the content can physically fit, simply adds it.
        /// </summary>
        /// <param name="pContent">Content, an arbitrary layout element</param>
        public override void ForceAddContent(LayoutContentNode pContent)
        {
            Measurement w=null, h=null;

            w = pContent.AbsoluteW;
            h = pContent.AbsoluteH;
            // Make sure it can always fit
            if ((!_isWGrowable && pContent.RelativeX > AbsoluteW) ||
                (!_isHGrowable && pContent.RelativeY > AbsoluteH))
            {
                return;
            }

            // Unlike AddContent, the fit result is not checked, so the container grows even past
            // its limits.
            ForceFitAndExpand(pContent, w, h);

            base.AddContent(pContent);
        }

        /// <summary>
        /// Tries to add this content to the stored list of content within this object, and returns success or failure.
        /// </summary>
        /// <param name="lcn">Content, an arbitrary layout element</param>
        /// <param name="expandedW">Proposed width of the expanded node after the content is added</param>
        /// <param name="expandedH">Proposed height of the expanded node after the content is added</param>
        /// <returns>True if this content could be added, false otherwise</returns>
        public override Boolean FitAndExpand(LayoutContentNode lcn, Measurement expandedW, Measurement expandedH)
        {
            if (!_isHGrowable)
            {
                // A fixed-height node that is the top or bottom piece of a split accepts content
                // unconditionally, since the split already decided its height.
                if ((SplitType == LayoutContentSplitType.SPLIT_TOP) || SplitType == LayoutContentSplitType.SPLIT_BOTTOM)
                {
                    ForceFitAndExpand(lcn, expandedW, expandedH);
                    return true;
                }
            }
            return base.FitAndExpand(lcn, expandedW, expandedH);
        }

        /// <summary>
        /// Determines the dimensions necessary for this container to accommodate its contents.
        /// </summary>
        /// <param name="lcn">A layout element node that is about to be added to the container</param>
        /// <param name="w">The width of the described expansion</param>
        /// <param name="h">The height of the described expansion</param>
        /// <param name="newRowMax">The height of the describe new row</param>
        /// <param name="newRowWidth">The width of the described new row (ignored, only used for RowSubformLayoutContentNode)</param>
        protected override void CalculateExpansion(LayoutContentNode lcn,
            ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            Measurement newW = CurrentW;
            Measurement newH = CurrentH;

            if (lcn != null)
            {
                Measurement newX = lcn.RelativeX;
                Measurement newY = lcn.RelativeY;

                // Position layout grows only to cover the far edge of the new content. Example:
                // current width 100, content at x 80 with width 40 gives a new width of 120;
                // content at x 10 with width 40 leaves it at 100.
                if (newX + w > newW)
                {
                    newW = newX + w;
                }

                if (newY + h > newH)
                {
                    newH = newY + h;
                }
            }
            // On return w and h hold the container's whole new size, not the content's size.
            w = newW;
            h = newH;
        }

        /// <summary>
        /// Applies the given split to this content node.
        /// </summary>
        /// <param name="pStartH">Top of the split, relative to the content node</param>
        /// <param name="pStopH">Bottom of the split, relative to the content node</param>
        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
            base.SetSplit(pStartH, pStopH);
            // The usable height excludes the top and bottom margin insets. Example: a split from 0
            // to 300 with insets of 10 and 20 gives a current height of 270.
            _currentH = pStopH - pStartH - MarginTopInset - MarginBottomInset;
        }

        /// <summary>
        /// Gets the new y-location of the layout content new addition to this content node.
        /// </summary>
        /// <param name="pNewContent">The new layout content element</param>
        /// <returns>The height offset</returns>
        public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
        {
            // In position layout the content keeps its own y offset instead of stacking below
            // earlier content.
            return pNewContent.RelativeY;
        }
    }
}
