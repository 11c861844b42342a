/*
 * Represents a content area on a laid-out page. It takes its x, y, w and h from the ContentArea at
 * construction and reports them as absolute coordinates, and it ignores any assignment to width or
 * height. Root subforms are attached through AddRootSubform, which flags the area as used.
 * ClearContentArea detaches every child and resets that flag, while MarkUnused resets only the
 * flag. IsFilled and HasOverflown inspect the attached tree to tell whether any field or draw
 * landed here and whether the single root subform is taller than the area.
 */
using System;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMHierarchy;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class LayoutContentArea : LayoutElement
    {
        /// <summary>
        /// Set by AddRootSubform and cleared by MarkUnused or ClearContentArea; MarkUnused clears
        /// it even while children are still attached.
        /// </summary>
        private bool _isUsed;

        public override Measurement AbsoluteX
        {
            get { return this._x; }
        }

        public override Measurement AbsoluteY
        {
            get { return this._y; }
        }

        public override Measurement AbsoluteW
        {
            get { return this._w; }
            // The setter discards the value, so the width stays the one read from the ContentArea
            // at construction; the height setter below does the same.
            set { }
        }

        public override Measurement AbsoluteH
        {
            get { return this._h; }
            set { }
        }

        /// <summary>
        /// The parent becomes ImmediateParent, and the area starts out unused.
        /// </summary>
        public LayoutContentArea(ContentArea pContentArea, LayoutPageArea parent, int containerIndex)
            : base(pContentArea)
        {
            this.ImmediateParent = parent;
            _isUsed = false;

            this._x = pContentArea.x;
            this._y = pContentArea.y;
            this._w = pContentArea.w;
            this._h = pContentArea.h;
        }

        public bool IsUsed
        {
            get { return _isUsed; }
        }

        /// <summary>
        /// Always returns true; the subform is appended after any children already present, and the
        /// flag is set whether or not it was set before.
        /// </summary>
        public bool AddRootSubform(SubformLayoutContent pRoot)
        {
            if (!_isUsed)
                _isUsed = true;

            AddChild(pRoot);

            return true;
        }

        public void MarkUnused()
        {
            _isUsed = false;
        }

        public void ClearContentArea()
        {
            // Removing at index 0 repeatedly lets each removal shift the rest down, so no child is
            // skipped and the list ends empty.
            while (ChildNodes.Count > 0)
                RemoveChild(0);

            _isUsed = false;
        }

        /// <summary>
        /// An area holding only empty subforms or exclusion groups counts as not filled.
        /// </summary>
        public bool IsFilled()
        {
            foreach (LayoutElement child in this.ChildNodes)
                if (ContainsFields(child))
                    return true;

            return false;
        }

        public bool HasOverflown
        {
            get
            {
                // Requires exactly one child, which must be a SubformLayoutContent; any other
                // shape throws instead of giving an answer.
                if (ChildNodes.Count != 1 || !(ChildNodes[0] is SubformLayoutContent))
                    throw new InvalidOperationException();

                // Example: a CurrentH of 12in against an AbsoluteH of 10in gives true, and equal
                // heights give false.
                if ((ChildNodes[0] as SubformLayoutContent).CurrentH > AbsoluteH)
                    return true;

                return false;
            }
        }

        private bool ContainsFields(LayoutElement child)
        {
            // Recursion descends only into SubForm and ExclusionGroup nodes; children of any other
            // element type are not examined.
            if (child.FormDOMElement is Field || child.FormDOMElement is Draw)
                return true;
            else if (child.FormDOMElement is SubForm || child.FormDOMElement is ExclusionGroup)
                foreach (LayoutElement grandChild in child.ChildNodes)
                    if (ContainsFields(grandChild))
                        return true;

            return false;
        }

        /// <summary>
        /// Follows the first child at each level and returns the area itself when it has no
        /// children.
        /// </summary>
        internal LayoutElement GetFirstLeafNode()
        {
            LayoutElement root = this;

            while (root.ChildNodes != null && root.ChildNodes.Count > 0)
                root = root.ChildNodes[0];

            return root;
        }

        /// <summary>
        /// Mirrors GetFirstLeafNode but follows the last child at each level.
        /// </summary>
        internal LayoutElement GetLastLeafNode()
        {
            LayoutElement root = this;

            while (root.ChildNodes != null && root.ChildNodes.Count > 0)
                root = root.ChildNodes[root.ChildNodes.Count - 1];

            return root;
        }
    }
}
