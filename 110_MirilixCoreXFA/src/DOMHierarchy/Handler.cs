/*
 * Represents a handler text node with a single attribute, type, of the OptionalRequired enum.
 * ApplyXAttributes reads the value from XML, the copy constructor carries it over, and
 * SerializeRecur writes it back. Scripts see it as the property "type". Text content and any other
 * properties are left to XFATextNode.
 */
using Mirilix.Core.XFA.DOMRoots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Handler : Mirilix.Core.XFA.DOMRoots.XFATextNode
    {
        public override string className { get { return "handler"; } }
        /// <summary>
        /// Holds the enum's zero value when the element has no type attribute.
        /// </summary>
        private OptionalRequired type;

        public Handler() { }
        public Handler(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Handler(Handler pTemplate) : base(pTemplate) {
            type = pTemplate.type;
        }
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new Handler(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("type")) != null)
            {
                // TryParse writes straight into the field, so a type value matching no member
                // resets it to the enum's zero value.
                Enum.TryParse<OptionalRequired>(attr.Value, out type);
            }
        }

        public override XElement SerializeRecur()
        {
            XElement retVal = new XElement("handler");
            // Without a template the type attribute is always written, even at its default. With a
            // template it is written only when it differs, and TemplateRef must then be a Handler.
            if (
                TemplateRef == null
                ||
                (TemplateRef != null && this.type != (TemplateRef as Handler).type)
            )
                retVal.Add(new XAttribute("type", EnumHelpers.GetStringValue(this.type)));
            return SerializeRecur(retVal);
        }
        #region XFA Scripting
        public override List<string> GetProperties()
        {
            List<string> propList = new List<string>();
            propList.AddRange(_properties);
            propList.AddRange(base.GetProperties());
            return propList;
        }
        /// <summary>
        /// Returns false when Enum.Parse rejects the script text, leaving type unchanged. Other
        /// names go to the base setter, whose call sits outside the try.
        /// </summary>
        public override Boolean SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }
        public override Boolean IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }

            return base.IsXFAProperty(pPropertyName);
        }
        /// <summary>
        /// Returns the enum member name as a JSString. Failures, including those in the base
        /// lookup, yield JSVoid.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.type.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown ");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }

        }
        /// <summary>
        /// This field is declared after the methods that use it. Static fields are initialized
        /// before any instance member runs, so its position in the class does not matter.
        /// </summary>
        private static List<string> _properties = new List<string>() {
            "type",
        };
        #endregion
    }
}
