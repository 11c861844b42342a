/*
 * Represents an XFA date element as a DOM node whose only content is its text, kept as a raw
 * string in pcdata and never parsed as a date. The text is read from the XML element's Value,
 * copied by the copy constructor that Clone uses, and written back by SerializeRecur, which falls
 * back to the template node's text when this node has none. Scripts reach the text through the
 * "value" property: GetXFAProperty reads it and SetXFAProperty writes it, forwarding the write to
 * the owning container's rawValue when this node sits under that container's value node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class XFADate : XFANode
    {
        #region Overrides of XFANode

        public override string className
        {
            get { return "date"; }
        }

        #endregion

        #region Constructors

        public XFADate()
        {  }

        public XFADate(XElement pElem) 
            : base(pElem)
        {
            // The base constructor has already handled the element, so this step only stores the
            // element's full text content, which is an empty string for an element with no text.
            ApplyXAttributes(pElem);
        }

        public XFADate(XFADate pDate)
            : base(pDate)
        {
            this.pcdata = pDate.PCData;
        }
        #endregion

        #region Overrides of XFANode
        public override XFANode Clone()
        {
            return new XFADate(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            pcdata = pElem.Value;
        }



        #endregion


        #region pseudo-static members

        /// <summary>
        /// Script property names this class adds to the base ones, shared by all instances and
        /// checked first by GetProperties and IsXFAProperty.
        /// </summary>
        static private List<string> _properties
            = new List<string>() {
                //0. Properties
                "value"
            };

        #endregion

        private string pcdata;

        public string PCData
        {
            get { return this.pcdata; }
            set
            {
                this.pcdata = value;
            }
        }
        public override string ToString()
        {
            return PCData ?? string.Empty;
        }

        #region Overrides of XFANode
        /// <summary>
        /// <para name="Overrides of XFANode">
        /// [Convenience method to determine] whether a dom node is uninteresting from a scripting or property resolving perspective. In turn, enables a dom node traversal scheme which ignores such transparent nodes. Predicate
        /// </para><seealso cref="XFANode"/>
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                // A node with a null or empty name counts as transparent, whatever text it holds.
                if (string.IsNullOrEmpty(this._name)) return true;
                return false;
            }
        }

        public override bool IsVariable
        {
            get
            {
                if (this.parent != null && this.parent.className == "variables")
                    return true;
                return false;
            }
        }


        public override XElement SerializeRecur()
        {
            XElement xmlRet = new XElement("date");

            // Empty own text counts as absent, so a node with a template serializes the template's
            // text instead; the cast assumes TemplateRef is an XFADate and throws otherwise.
            if (!string.IsNullOrEmpty(this.pcdata))
                xmlRet.Value = this.pcdata;
            else if (this.TemplateRef != null
                && ((XFADate)this.TemplateRef).pcdata != null)
                xmlRet.Value = ((XFADate)this.TemplateRef).pcdata;

            return base.SerializeRecur(xmlRet);
        }

        public override List<string> GetProperties()
        {
            var properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }
        #region Props Management
                
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "value":
                        PCData = JSArgConvert.ToStr(pValue.JSValue);
                        // The container receives the original script value rather than the
                        // converted string, and only when this node's parent is the very node the
                        // container returns for "value".
                        if (this.ParentContainer != null && this.ParentContainer.GetNode("value") == this.parent)
                        {
                            ParentContainer.SetXFAProperty("rawValue", pValue);
                        }
                        
                        return true;
                    default:
                        break;
                        
                }
            }
            catch (Exception)
            {
                // Any exception from the conversion or from the container's rawValue setter gives
                // false; pcdata may already hold the new text if the forwarding call failed.
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            // Names other than "value" go to the base class outside the try block, so exceptions
            // raised there are not caught here.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "value":
                        // Each read of the value registers this node with XFARoot before the
                        // stored string, possibly null, is returned.
                        this.XFARoot.RegisterDependency(this);
                        return new JSXFAVal(jsXFAType.JSString, this.pcdata);
                    default:
                        return base.GetXFAProperty(pPropertyName);

                }
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion
        #endregion
    }
}
