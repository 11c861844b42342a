/*
 * Base of the layout tree: each element wraps a form node, with an empty node substituted for
 * null, and holds the declared x, y, w and h for subclasses to default and use. Elements link into
 * a tree through AddChild, which sets the child's parent before storing it. Absolute geometry is
 * left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMLayout
{
    [System.Diagnostics.DebuggerDisplay("Name = {name}")]
    abstract class LayoutElement
    {
        protected readonly XFANode _fde;

        protected Measurement _w;
        protected Measurement _h;
        protected Measurement _x;
        protected Measurement _y;


        /// <summary>
        /// A null form node is replaced, so _fde is never null afterwards.
        /// </summary>
        public LayoutElement(XFANode fde)
        {
            if(fde == null)
                _fde = new XFANode();

            else
                _fde = fde;
            
        }

        /// <summary>
        /// Empty hook; LayoutContent calls it before defaulting its own geometry.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public XFANode FormDOMElement { get { return _fde; } }

        public string className
        {
            get
            {
                return FormDOMElement.className;
            }
        }

        /// <summary>
        /// Falls back to the class name when the form node has no name.
        /// </summary>
        public string name
        {
            get
            {
                if (FormDOMElement.name == null)
                    return FormDOMElement.className;

                return FormDOMElement.name;
            }
        }

        public int classIndex
        {
            get
            {
                return FormDOMElement.classIndex;
            }
        }

        public int index
        {
            get
            {
                return FormDOMElement.index;
            }
        }

        public XFANode FormNode
        {
            get
            {
                return _fde;
            }
        }

        public abstract Measurement AbsoluteX { get; }
        public abstract Measurement AbsoluteY { get; }

        public abstract Measurement AbsoluteW { get; set; }
        public abstract Measurement AbsoluteH { get; set; }

        /// <summary>
        /// Set only by AddChild in this class.
        /// </summary>
        public LayoutElement ImmediateParent { get; protected set; }

        List<LayoutElement> childNodes = new List<LayoutElement>();
        public System.Collections.Generic.IReadOnlyList<LayoutElement> ChildNodes
        {
            get { return childNodes; }
        }

        public int ChildrenCount
        {
            get { return childNodes.Count; }
        }

        /// <summary>
        /// A null child is ignored, yet the call still reports true.
        /// </summary>
        protected bool AddChild(LayoutElement lcn)
        {
            if (lcn != null)
            { 
                lcn.ImmediateParent = this;
                childNodes.Add(lcn);
            }

            return true;
        }
        
        /// <summary>
        /// Out-of-range indexes return false without change; removing shifts later children down
        /// one index.
        /// </summary>
        protected virtual bool RemoveChild(int index)
        {
            if (index < 0 || index >= childNodes.Count)
                return false;

            childNodes.RemoveAt(index);

            return true;
        }
    }
}
