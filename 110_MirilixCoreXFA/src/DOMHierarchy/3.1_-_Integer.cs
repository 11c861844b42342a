/*
 * Holds an integer as raw text that is parsed when read, and gives scripts access to it through
 * the value property.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Integer : XFANode
    {
        public override string className => "integer";

        public Integer() { }

        public Integer(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Clone copies the text through this constructor.
        /// </summary>
        public Integer(Integer pTemplate) : base(pTemplate)
        {
            pcdata = pTemplate.PCData;
        }

        /// <summary>
        /// Uses int.ToString without a format provider, while Value parses the text with
        /// XFAUtil.NFI.
        /// </summary>
        public Integer(int value)
        {
            pcdata = value.ToString();
        }

        public override XFANode Clone()
        {
            return new Integer(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            pcdata = pElem.Value;
        }

        private string pcdata;
        public string PCData { get => pcdata; set => pcdata = value; }
        public override string ToString()
        {
            return PCData ?? string.Empty;
        }

        /// <summary>
        /// Any parse failure, including null or empty text, gives 0 instead of throwing. Example:
        /// "12" gives 12 and "abc" gives 0.
        /// </summary>
        public int Value
        {
            get
            {
                try
                {
                    return Int32.Parse(pcdata, XFAUtil.NFI);
                }
                catch(Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// An integer with no name counts as transparent.
        /// </summary>
        public override bool IsTransparent
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Counts as a variable only when its direct parent is a variables node.
        /// </summary>
        public override bool IsVariable
        {
            get
            {
                if (parent != null && parent.className == "variables")
                    return true;

                return false;
            }
        }

        /// <summary>
        /// The node's own text wins; when it is empty, the template's text is written if there is
        /// any, otherwise the element stays empty.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement pElem = new XElement("integer");
            if(!string.IsNullOrEmpty(pcdata))
                pElem.Value = pcdata;
            else if(TemplateRef != null && (TemplateRef as Integer).pcdata != null)
                pElem.Value = (TemplateRef as Integer).pcdata;

            return this.SerializeRecur(pElem);
        }

        private static List<string> _properties = new List<string>() { "{default}", "value" };
        public override List<string> GetProperties()
        {
            var tmp = new List<string>();
            tmp.AddRange(_properties);
            tmp.AddRange(base.GetProperties());
            return tmp;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Writing {default} is accepted but ignored, and only logged.
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
                        return true;
                    case "value":
                        this.PCData = JSArgConvert.ToStr(pValue.JSValue);
                        // When this integer is the content of its container's value node, the
                        // container's rawValue is set to the same value as well.
                        if (ParentContainer != null && ParentContainer.GetNode("value") == parent)
                        {
                            ParentContainer.SetXFAProperty("rawValue", pValue);
                        }
                        return true;
                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");

                return false;
            }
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
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " not gettable");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "value":
                        // Records a dependency on this node with the root before returning the
                        // parsed value; text that cannot be parsed is returned as 0.
                        XFARoot.RegisterDependency(this);
                        return new JSXFAVal(jsXFAType.JSInteger, this.Value);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");

                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
