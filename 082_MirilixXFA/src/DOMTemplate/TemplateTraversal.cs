/*
 * Traversal holds an extras element and its traverse children. Its ITraversal.Traverses builds a
 * new list from those children on every read. Traverse maps an operation, a ref that starts as
 * "0", an extras element and a script. It also exposes these through ITraverse, with ref turned
 * into a string.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Common;
    using DOMAbstractFactory;
    using DOMRoots;
    using Interfaces;
    using System.Collections.Generic;

    internal class Traversal : TemplateElement, Interfaces.ITraversal
    {
        [XFAXMLElement("extras")]
        private Extras extras;
        [XFAXMLChild("traverse")]
        private Children<Traverse> traverses = new Children<Traverse>();

        public Traversal() : base(null) { }

        public Extras Extras { get { return extras; } }

        public Children<Traverse> Traverses { get { return traverses; } }

        Interfaces.IExtras Interfaces.ITraversal.Extras
        {
            get { return Extras; }
        }

        IEnumerable<Interfaces.ITraverse> Interfaces.ITraversal.Traverses
        {
            get
            {
                // A new list is built per read, so callers get a snapshot, and changing it does
                // not touch the Traverses collection.
                List<Interfaces.ITraverse> ret = new List<Interfaces.ITraverse>();

                // Returns the empty list when no collection is present; the field initializer
                // normally keeps it non-null.
                if (Traverses == null)
                    return ret;

                foreach (Traverse t in Traverses)
                    ret.Add(t);

                return ret;
            }
        }
    }

    internal class Traverse : TemplateElement, Interfaces.ITraverse
    {
        [XFAXMLProperty("operation")]
        private TraverseOperation operation;
        /// <summary>
        /// Starts as "0" before any attribute is mapped, so ITraverse.Ref yields "0" for a traverse
        /// whose ref was never set.
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref = (CData)"0";
        [XFAXMLElement("extras")]
        private Extras extras;
        [XFAXMLElement("script")]
        private Script script;

        public Traverse() : base(null) { }

        public TraverseOperation Operation { get { return operation; } }

        public CData Ref { get { return _ref; } }

        public Extras Extras { get { return extras; } }

        public Script Script { get { return script; } }

        Interfaces.IExtras Interfaces.ITraverse.Extras
        {
            get { return Extras; }
        }

        string Interfaces.ITraverse.Ref
        {
            // Uses CData.ToString, while other string members in these files use the explicit
            // string cast.
            get { return Ref.ToString(); }
        }

        Interfaces.IScript Interfaces.ITraverse.Script
        {
            get { return Script; }
        }
    }
}
