/*
 * Wraps a required XElement as an XFA model node named "dataDescription" with the SOM root
 * xfa.datasets.dataDescription; a null element throws ArgumentNullException.
 */
using System;
using System.Xml.Linq;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMData
{
    internal class DataDescription : XFAModel
    {
        private XElement xElement;
        public override string className
        {
            get
            {
                return "dataDescription";
            }
        }
        public DataDescription(XFANode pParent, XElement xElement)
        {
            if (xElement == null) { throw new ArgumentNullException(); }
            this.xElement = xElement;
        }
        // RootSOMAddress: XFAModel's abstract member; a dataDescription sits in the datasets packet (XFA spec)
        protected override SOMExpression RootSOMAddress => new SOMExpression("xfa.datasets.dataDescription");
        public string Namespace
        {
            get
            {
                // The namespace comes from the name of the wrapped element's parent, not from the
                // wrapped element itself.
                return xElement.Parent.Name.Namespace.NamespaceName;
            }
        }
    }
} //EOF
