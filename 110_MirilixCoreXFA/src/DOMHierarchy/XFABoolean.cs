/*
 * Holds a boolean value node as the raw text of its element, kept as a string and never converted
 * to bool here. The text comes from the XML in ApplyXAttributes, from a template in the copy
 * constructor, or from a script through the value property. It goes back out through
 * SerializeRecur and GetXFAProperty. Setting value from a script also forwards it as rawValue to
 * the enclosing container, when this node sits directly inside that container's value element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
    {
    internal class XFABoolean : Mirilix.Core.XFA.DOMRoots.XFANode
    {
        private static List<string> _properties = new List<string>
        {
            "value"
        };

        private string pcdata;

        public override string className
        {
            get { return "boolean"; }
        }

        public XFABoolean()
        {
        }

        public XFABoolean(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public XFABoolean(XFABoolean pBoolean) : base(pBoolean)
        {
            this.pcdata = pBoolean.PCData;
        }

        public override XFANode Clone()
        {
            return new XFABoolean(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            // XElement.Value joins all text inside the element, so the content is read whole; no
            // attributes are read.
            this.pcdata = pElem.Value;
        }

        public string PCData
        {
            get { return this.pcdata; }
            set
            {
                this.pcdata = value;
            }
        }

        public override String ToString()
        {
            return PCData ?? string.Empty;
        }


        /// <summary>
        /// An unnamed boolean is transparent; one with a non-empty name is not.
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                if (string.IsNullOrEmpty(this._name))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True only when the direct parent is a node whose className is "variables".
        /// </summary>
        public override bool IsVariable
        {
            get
            {
                if (this.parent != null && this.parent.className == "variables")
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Writes its own text when that text is non-empty. Otherwise it falls back to the
        /// template's text when that is not null, so an empty local value takes on the template's.
        /// With neither, the element is written empty.
        /// </summary>
        public override System.Xml.Linq.XElement SerializeRecur()
        {
            XElement element = new XElement("boolean");
            if (!string.IsNullOrEmpty(this.pcdata))
                element.Value = this.pcdata;
            else if (this.TemplateRef != null && ((XFABoolean)this.TemplateRef).pcdata != null)
                element.Value = ((XFABoolean)this.TemplateRef).pcdata;
            return SerializeRecur(element);
        }

        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                if (pPropertyName == "value")
                {
                    this.PCData = JSArgConvert.ToStr(pValue.JSValue);
                    // The container's value node is compared by reference with this node's parent.
                    // So the rawValue update happens only for a boolean held directly by that
                    // value element.
                    if (this.ParentContainer != null
                        && this.ParentContainer.GetNode("value") == this.parent)
                    {
                        this.ParentContainer.SetXFAProperty("rawValue", pValue);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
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
                if (pPropertyName == "value")
                {
                    // The read is reported to XFARoot.RegisterDependency before the raw text is
                    // returned; that text may be null.
                    XFARoot.RegisterDependency( this );
                    return new JSXFAVal(jsXFAType.JSString, pcdata);
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
