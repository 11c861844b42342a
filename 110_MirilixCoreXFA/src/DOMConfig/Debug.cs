using Mirilix.Core.XFA.DOMAbstractFactory;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides access to the element to handle access for the debugger element.
    /// </summary>
    class Debug : ConfigurationElement
    {
        public override string className
        {
            get { return "debug"; }
        }

        /// <summary>
        /// The uri key must match both the attribute on _xfaList and the name passed to GetNode.
        /// </summary>
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>
        {
            {"uri", typeof(Uri)}
        };
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        /// <summary>
        /// The attribute repeats the uri-to-Uri mapping that is also registered in the child map
        /// above.
        /// </summary>
        [XFAXMLChildWithType("uri", typeof(Uri))]
        protected override DOMRoots.XFAList _xfaList
        {
            get
            {
                return nodes;
            }
        }

        public Debug(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Gets the element that provides the URI of the debugger.
        /// </summary>
        public Uri Uri
        {
            get { return (Uri)GetNode("uri"); }          
        }
    }
}
