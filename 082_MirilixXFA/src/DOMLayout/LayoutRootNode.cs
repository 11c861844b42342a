/*
 * Top of the layout tree, built on a FormDOMElement created with null, holding page sets as
 * children and removing one only when its index is in range.
 */
using Mirilix.XFA.DOMForm;

namespace Mirilix.XFA.DOMLayout
{
    internal class LayoutRootNode : LayoutElement
    {
        internal LayoutRootNode() : base(new FormDOMElement(null))
        { }
        internal bool AddPageSet(LayoutPageSetNode pSet)
        {
            return AddChild(pSet);
        }
        internal bool RemovePageSet(int pIndex)
        {
            if (pIndex < 0 || pIndex >= ChildNodes.Count)
                return false;
            return RemoveChild(pIndex);
        }
    }
}
