using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// A position subform layout node specific to the root of a content area node.
    /// </summary>
    internal class AreaSubformLayoutContentNode : PositionSubformLayoutContentNode
    {
        /// <summary>
        /// Constructs a layout element related to a template element that will contain page content, and
        /// determines the dimensions of this element based on the set up provided in the template.
        /// </summary>
        /// <param name="fde">The form element associated with the template element that is related to this layout element. This template element should have a template element property attribute; otherwise there will be an exception thrown.</param>
        /// <param name="isRoot">True if this element is the top-level container; otherwise false</param>
        public AreaSubformLayoutContentNode(FormDOMElement fde, Boolean isRoot)
            : base(fde, isRoot)
        {
        }

        /// <summary>
        /// Sets the Keep Intact value to the default for this container.
        /// </summary>
        protected override void SetKeepIntactDefault()
        {
            // Unlike the base class, this overwrites any template value: a content-area root
            // always keeps intact within the content area.
            _keep.Intact = AreaConstraint.ContentArea;
        }

        /// <summary>
        /// Always adds the given content to this object, and returns true.
        /// </summary>
        /// <param name="pContent">Content, an arbitrary layout element</param>
        /// <returns>True</returns>
        public override bool AddContent(LayoutContentNode pContent)
        {
            // The root of a content area never refuses content; overflow is detected later through
            // LayoutContentAreaNode.HasOverflown.
            ForceAddContent(pContent);
            return true;
        }

        /// <summary>
        /// Use this method instead of AddContent when it is important to force content on the page
        /// It will return whether the node actually needed to expand, but will not check the size requirements
        /// </summary>
        /// <param name="pContent">Content node to be added</param>
        public override void ForceAddContent(LayoutContentNode pContent)
        {
            Measurement w = null, h = null;

            w = pContent.AbsoluteW;
            h = pContent.AbsoluteH;

            // No bounds check at all, unlike the parent's ForceAddContent, so content at any
            // offset is placed and the node grows to fit it.
            ForceFitAndExpand(pContent, w, h);

            base.AddContent(pContent);
        }

        /// <summary>
        /// Tests whether the given element could fit in this object, and returns the success or failure.
        /// </summary>
        /// <param name="lcn">Content, a minimally trimmed layout node</param>
        /// <param name="expandedW">Proposed width of the expanded node after the content is added</param>
        /// <param name="expandedH">Proposed height of the expanded node after the content is added</param>
        /// <returns>True</returns>
        public override Boolean FitAndExpand(LayoutContentNode lcn, Measurement expandedW, Measurement expandedH)
        {
            // Always reports a fit, so callers never split or move content away from a
            // content-area root.
            ForceFitAndExpand(lcn, expandedW, expandedH);
            return true;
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

                // Same rule as the parent class: the extent grows to the far edge of the content,
                // never shrinks.
                if (newX + w > newW)
                {
                    newW = newX + w;
                }

                if (newY + h > newH)
                {
                    newH = newY + h;
                }
            }
            w = newW;
            h = newH;
        }

        /// <summary>
        /// Applies the given split to this content node. Does nothing.
        /// </summary>
        /// <param name="pStartH">Top of the split, relative to the content node</param>
        /// <param name="pStopH">Bottom of the split, relative to the content node</param>
        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
        }

        /// <summary>
        /// Gets the new y-location of the layout content new addition to this content node.
        /// </summary>
        /// <param name="pNewContent">The new layout content element</param>
        /// <returns>The height offset</returns>
        public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
        {
            return pNewContent.RelativeY;
        }
    }
}
