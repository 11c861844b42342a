/*
 * Models an XFA decimal element as a DOM node holding a raw text value plus two integer settings,
 * fracDigits and leadDigits, that default to 2 and -1. ApplyXAttributes fills them from the XML
 * element, the copy constructor behind Clone copies all three, and SerializeRecur writes each
 * digit attribute only when it differs from the template node or, with no template, from the
 * default. Scripts read and write "value", "fracDigits" and "leadDigits" through GetXFAProperty
 * and SetXFAProperty; reads register the node with XFARoot, and writes to "value" are forwarded to
 * the owning container's rawValue when this node sits under its value node. The text itself is
 * never parsed as a number here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class XFADecimal : XFANode
    {
        #region Overrides of XFANode

        public override string className
        {
            get { return "decimal"; }
        }

        #endregion

        #region Constructors

        public XFADecimal()
        {  }

        public XFADecimal(XElement pElem) 
            : base(pElem)
        {
            // Called after the base constructor so the digit attributes and the text are taken
            // from the same element; missing attributes keep the field defaults.
            ApplyXAttributes(pElem);
        }

        public XFADecimal(XFADecimal pDecimal)
            : base(pDecimal)
        {
            // Copies through the public getters, so a clone keeps any digit values set by a
            // script, not only those read from XML.
            this.fracDigits = pDecimal.FracDigits;
            this.leadDigits = pDecimal.LeadDigits;
            this.pcdata = pDecimal.PCData;
        }
        #endregion

        #region Overrides of XFANode
        public override XFANode Clone()
        {
            return new XFADecimal(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            int val = 0;
            XAttribute xAttr = null;

            //Fetch the xAttr "fracDigits", then the xAttr "leadDigits",
            //parse each to an int with XFAUtil.NFI
            //and push the result into the matching field.
            if ((xAttr = pElem.Attribute("fracDigits")) != null
            && Int32.TryParse(xAttr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
                this.fracDigits = val;

            // A missing or non-integer attribute leaves the field as it was; for example
            // leadDigits="abc" keeps -1 because TryParse fails.
            if ((xAttr = pElem.Attribute("leadDigits")) != null
            && Int32.TryParse(xAttr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out val))
                this.leadDigits = val;

            // The text is stored unparsed, so "12.50" stays exactly "12.50" regardless of
            // fracDigits.
            pcdata = pElem.Value;
        }



        #endregion


        #region pseudo-static members

        /// <summary>
        /// Script property names added by this class; IsXFAProperty answers true for them without
        /// asking the base class.
        /// </summary>
        static private List<string> _properties
            = new List<string>() {
                //0. Properties
                "value",
                "fracDigits",
                "leadDigits"
            };

        #endregion

        private string pcdata;

        /// <summary>
        /// <para name="XFAValue"/>
        /// </summary>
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

        /// <summary>
        /// 2 and -1 are the values SerializeRecur treats as defaults when the node has no template,
        /// so they decide whether the attributes are written.
        /// </summary>
        private int fracDigits = 2;
        private int leadDigits = -1;

        /// <summary>
        /// <para name="XFADecimal.fracDigits"/>
        /// </summary>
        public int FracDigits { get { return this.fracDigits; } }

        /// <summary>
        /// <para name="XFADecimal.leadDigits"/>
        /// </summary>
        public int LeadDigits { get { return this.leadDigits; } }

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
            XElement xmlRet = new XElement("decimal");

            // With no template, fracDigits 3 writes fracDigits="3" while 2 writes nothing; with a
            // template, the attribute is written only when the template's value differs, and the
            // cast expects an XFADecimal template.
            if ((this.TemplateRef == null && this.fracDigits != 2)
            || (this.TemplateRef != null && this.fracDigits != ((XFADecimal)this.TemplateRef).fracDigits))
                xmlRet.Add(new XAttribute("fracDigits", this.fracDigits.ToString()));

            if ((this.TemplateRef == null && this.leadDigits != -1)
            || (this.TemplateRef != null && this.leadDigits != ((XFADecimal)this.TemplateRef).leadDigits))
                xmlRet.Add(new XAttribute("leadDigits", this.leadDigits.ToString()));

            // Own text wins when non-empty; otherwise the template's non-null text is written, so
            // an empty instance inherits the template value.
            if (!string.IsNullOrEmpty(this.pcdata))
                xmlRet.Value = this.pcdata;
            else if (this.TemplateRef != null
                && ((XFADecimal)this.TemplateRef).pcdata != null)
                xmlRet.Value = ((XFADecimal)this.TemplateRef).pcdata;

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
                        // The container gets the original script value as its rawValue only when
                        // this node's parent is the container's "value" node.
                        if (this.ParentContainer != null && this.ParentContainer.GetNode("value") == this.parent)
                        {
                            ParentContainer.SetXFAProperty("rawValue", pValue);
                        }
                        
                        return true;
                    case "fracDigits":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // int.Parse throws on text that is not an integer, which the catch turns
                        // into false and leaves fracDigits unchanged.
                        this.fracDigits = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                        return true;
                    case "leadDigits":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Same rule as fracDigits: a value such as "1.5" fails to parse and the
                        // property set returns false.
                        this.leadDigits = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                        return true;
                    default:
                        break;
                        
                }
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            // Other names reach the base class outside the try block, so exceptions there are not
            // caught by this method.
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
                        this.XFARoot.RegisterDependency(this);
                        return new JSXFAVal(jsXFAType.JSString, this.pcdata);
                    case "fracDigits":
                        this.XFARoot.RegisterDependency(this);
                        // Digit values are returned as strings, for example -1 for an unset
                        // leadDigits, after the node is registered with XFARoot.
                        return new JSXFAVal(jsXFAType.JSString, this.fracDigits.ToString());
                    case "leadDigits":
                        this.XFARoot.RegisterDependency(this);
                        return new JSXFAVal(jsXFAType.JSString, this.leadDigits.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);

                }
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // Any exception while reading yields a void value instead of propagating to the
                // script.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion
        #endregion
    }
}
