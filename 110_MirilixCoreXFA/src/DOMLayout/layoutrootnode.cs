/*
 * Forms the top of the layout tree. The node is backed by a new empty XFANode, placed at origin
 * (0, 0), and has a null width and height whose setters are ignored. Its children are the page
 * sets added and removed through the two wrappers.
 */
using System;
using System.Linq;

using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMHierarchy;


namespace Mirilix.Core.XFA.DOMLayout
{
    internal class LayoutRootNode : LayoutElement
    {
        public override Measurement AbsoluteX
        {
            get { return (Measurement)0f; }
        }

        public override Measurement AbsoluteY
        {
            get { return (Measurement)0f; }
        }

        public override Measurement AbsoluteW
        {
            get { return null; }
            set { }
        }

        public override Measurement AbsoluteH
        {
            get { return null; }
            set { }
        }

        internal LayoutRootNode()
            : base(new XFANode())
        {

        }

        internal bool AddPageSet(LayoutPageSet pSet)
        {
            return AddChild(pSet);
        }

        internal bool RemovePageSet(int pIndex)
        {
            // An out-of-range index returns false instead of reaching RemoveChild.
            if (pIndex < 0 || pIndex >= ChildNodes.Count)
                return false;

            return RemoveChild(pIndex);
        }
    }

    
}
