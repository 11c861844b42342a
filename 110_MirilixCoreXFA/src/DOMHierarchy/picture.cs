/*
 * Keeps a picture element's text content as one string and carries it between XML, template
 * copies, serialization and the script property "value". When the node's own text is empty,
 * serialization falls back to its template's text.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Picture : XFANode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "picture";
                }
            }

        #endregion
        #region Members
        /// <summary>
        /// Null when the node was built by the parameterless constructor.
        /// </summary>
        string pcdata;
        #endregion
        #region Constructor
            public Picture() : base()
            {
                
            }

            public Picture(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            public Picture(Picture pTemplate) : base(pTemplate)
            {
            this.pcdata = pTemplate.PCData;
        }

            public override XFANode Clone()
            {
                return new Picture(this);
            }
        /// <summary>
        /// XElement.Value concatenates all descendant text, so text inside nested elements is
        /// merged into one string.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            this.pcdata = pElem.Value;
        }
            #endregion
        #region Methods

        public string PCData
        {
            get
            {
                return this.pcdata;
            }
        }
        /// <summary>
        /// The node's own non-empty text wins. Otherwise the template's text is used whenever it is
        /// non-null, so a template holding "" still writes an empty value. With neither, the
        /// element has no content.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement node = new XElement("picture");

            if (!String.IsNullOrEmpty(pcdata))
                node.Value = PCData;
            else if (this.TemplateRef != null && (this.TemplateRef as Picture).pcdata != null)
                node.Value = (this.TemplateRef as Picture).PCData;
            return this.SerializeRecur(node);
        }
        #endregion

        #region Scripting
        static List<String> _properties = new List<string> {
            "value",
        };
        public override List<String> GetProperties()
        {
            var retVal = new List<String>();
            retVal.AddRange(_properties);
            retVal.AddRange(base.GetProperties());
            return retVal;
        }

        /// <summary>
        /// Assigns the converted text directly, without a property change event. A conversion
        /// exception returns false.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "value":
                        pcdata = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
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
        /// <summary>
        /// Returns the stored text unchanged, which can be null.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "value":
                        return new JSXFAVal(jsXFAType.JSString,pcdata);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion
    }
}
