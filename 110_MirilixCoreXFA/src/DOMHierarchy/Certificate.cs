/*
 * Represents a certificate element as a text node with no attributes of its own. It counts as
 * transparent whenever its _name is null or empty.
 */
using System;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Certificate : XFATextNode
    {
        override public string className => "certificate";
        public Certificate() { }

        public Certificate(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Certificate(Certificate pCertificate) : base(pCertificate)
        {
        }
        public override XFANode Clone()
        {
            return new Certificate(this);
        }

        /// <summary>
        /// Reads nothing, so the XElement constructor keeps only what the base class took from the
        /// element.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
        }
        public override bool IsTransparent
        {
            get
            {
                if (String.IsNullOrEmpty(_name)) { return true; }
                return false;
            }

        }
    }
}
