using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.DOMLayout
{
    /// <summary>
    /// The LayoutContentAreaNode handles the page content within the ContentArea element of an XFA form template.
    /// In the form element tree, it is immediately subordinate to the ContentArea element, and contains
    /// exactly one root SubformLayoutContentNode.
    ///
    /// It will never become the source of a split; the split logic is dealt with instead at other levels of
    /// the tree. However, the content area may report itself as needing a forced split to accommodate its
    /// current contents.
    ///
    /// The y dimension loses its significance at this level of the layout tree. The content nodes handled here
    /// are typically tall, but overflow sideways and should be allowed to do so.
    /// </summary>
    internal class LayoutContentAreaNode : LayoutElement
    {
        /// <summary>
        /// Set by AddRootSubform and cleared by MarkUnused or ClearContentArea; it does not inspect
        /// the children, so it can be false while children exist.
        /// </summary>
        private Boolean _isUsed;


        /// <summary>
        /// Constructs a content area that will live in the given page.
        /// </summary>
        /// <param name="fde">The form element associated with the ContentArea element in the template tree</param>
        /// <param name="parent">The page area node that will serve as the parent of this node in the layout tree</param>
        /// <param name="containerIndex">The position this content layout node should occupy within the children of the parent page node</param>
        public LayoutContentAreaNode(FormDOMElement fde, LayoutPageAreaNode parent, int containerIndex)
            : base(fde)
        {
            ImmediateParent = parent;
            _isUsed = false;
            // The area's position comes from the form element; the parent and index arguments do
            // not change it.
            AbsoluteX = FDE_X;
            AbsoluteY = FDE_Y;
        }

        #region PublicMethods
        /// <summary>
        /// Whether this content area has content on it or not.
        /// </summary>
        public Boolean IsUsed
        {
            get { return _isUsed; }
        }

        /// <summary>
        /// Adds the given SubformLayoutContentNode to the stored list of root container layout elements.
        /// </summary>
        /// <param name="pRoot">The layout node to be added; it is expected that this will be a position-layout subform node</param>
        /// <returns>True</returns>
        public Boolean AddRootSubform(SubformLayoutContentNode pRoot)
        {
            if (!_isUsed)
            {
                // The flag is set even if it was already set; repeated roots are all appended as
                // children.
                _isUsed = true;
            }
            AddChild(pRoot);
            return true;
        }

        /// <summary>
        /// Marks the occupied flag as untrue without deleting any contents or structures within it
        /// This method should only be used if you have the responsibility to add content to this content area yourself
        /// </summary>
        public void MarkUnused()
        {
            // Children are left in place, so IsUsed and ChildNodes can disagree until the caller
            // refills the area.
            _isUsed = false;
        }

        /// <summary>
        /// Clears the list of layout elements.
        /// </summary>
        public void ClearContentArea()
        {
            while (ChildNodes.Count > 0)
            {
                // Always removing index 0 empties the list without skipping entries as indices
                // shift.
                RemoveChild(0);
            }
            _isUsed = false;
        }

        /// <summary>
        /// Tests to see if this content area has any field or draw elements, which would indicate to the page it
        /// should be counted as "full".
        /// </summary>
        /// <returns>True if the content area either has a field element in it or a draw element in it; otherwise false</returns>
        public Boolean IsFilled()
        {
            // An area whose roots hold only empty subforms is not filled; only a Field or Draw
            // somewhere below counts.
            foreach (LayoutElement lcn in ChildNodes)
            {
                if (ContainsFields(lcn))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Tries to determine whether the content area root node has overflowed. This would occur if either the
        /// content area root node is forced on a non-first content area on a page, or it exceeds the height of
        /// the content area it is trying to fit into.
        /// </summary>
        public Boolean HasOverflown
        {
            get
            {
                // The check requires exactly one subform root; zero or several roots is treated as
                // an invalid state and throws.
                if (ChildNodes.Count != 1 || !(ChildNodes[0] is SubformLayoutContentNode))
                {
                    throw new InvalidOperationException();
                }

                // Only height is compared; width overflow never counts, since content here may
                // spread sideways.
                if ((ChildNodes[0] as SubformLayoutContentNode).CurrentH > AbsoluteH)
                {
                    return true;
                }
                return false;
            }
        }

        #region PrivateMethods

        /// <summary>
        /// Recursively checks whether a given element and its children contain any draw or field elements.
        /// </summary>
        /// <param name="child">The layout element to check for fields</param>
        /// <returns>True if this element or any of its children are field or draw elements</returns>
        private Boolean ContainsFields(LayoutElement child)
        {
            // Recursion only descends through SubForm and ExclusionGroup; any other container type
            // stops the search and counts as empty.
            if (child.TemplateElement is Field || child.TemplateElement is Draw)
            {
                return true;
            }
            else if (child.TemplateElement is SubForm || child.TemplateElement is ExclusionGroup)
            {
                foreach (LayoutElement lcn in child.ChildNodes)
                {
                    if (ContainsFields(lcn))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        internal LayoutElement GetFirstLeafNode()
        {
            LayoutElement lcn = this;
            // Follows the first child at each level; with no children the area itself is returned.
            while (lcn.ChildNodes != null && lcn.ChildNodes.Count > 0)
            {
                lcn = lcn.ChildNodes[0];
            }
            return lcn;
        }

        internal LayoutElement GetLastLeafNode()
        {
            LayoutElement lcn = this;
            while (lcn.ChildNodes != null && lcn.ChildNodes.Count > 0)
            {
                // Mirrors GetFirstLeafNode but follows the last child; returns the area itself
                // when empty.
                lcn = lcn.ChildNodes[lcn.ChildNodes.Count - 1];
            }
            return lcn;
        }

    }

}
