// Called by DataGroup / DataValue (its subclasses), DataLoader, DataBinder, DataModel, XFADatasets, Field,
// ExclusionGroup, SubForm and the XFA serializer: each data node keeps the XML node it was loaded from (XMLDomNode:
// an XElement, XAttribute or XText), its binding flags (IsBound, IsAmbiguous) and raises ValueChanged.
using System;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.Core.XFA.DOMData
{
    internal abstract class XFAData : XFANode
    {
        /// <summary>
        /// A node made in code (not loaded) gets an element of its own name.
        /// </summary>
        protected XFAData(string pName) : base()
        {
            name = pName;
            if (!string.IsNullOrEmpty(pName))
                XMLDomNode = new XElement(pName);
        }

        /// <summary>
        /// A data node is named by its element (not by a name attribute, as template nodes are).
        /// </summary>
        protected XFAData(XElement pElem) : base(pElem)
        {
            name = pElem.Name.LocalName;
            XMLDomNode = pElem;
        }

        protected XFAData(XObject pNode, string pName) : base()
        {
            name = pName;
            XMLDomNode = pNode;
        }

        public XObject XMLDomNode { get; protected set; }

        public bool IsBound { get; set; }

        public bool IsAmbiguous { get; set; }

        public abstract bool IsAttribute { get; }

        public abstract void ConvertToCanonical(PictureClauseParser pParser);

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public void OnValueChanged(ValueChangedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }
    }
}
