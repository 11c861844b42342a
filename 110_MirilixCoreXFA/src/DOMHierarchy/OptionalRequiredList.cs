// The one body of the template classes Encodings, Encryption and EncryptionMethods: each is an element with an
// OptionalRequired "type" attribute and one repeated child element, the shape of DigestMethods.
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*
     *  <name : OptionalRequired>
     *     <child : cs_string>*
     *   </name>
     */
    internal abstract class OptionalRequiredList : XFANode
    {
        private OptionalRequired type;

        /// <summary>
        /// Script-visible properties declared by this class; GetProperties appends the base list
        /// after these.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "type"
        };

        protected OptionalRequiredList()
        {
        }

        /// <summary>
        /// Attributes are read after the base constructor has handled the element.
        /// </summary>
        protected OptionalRequiredList(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copy constructor used by Clone; type is copied explicitly because the base copy does not
        /// know this field.
        /// </summary>
        protected OptionalRequiredList(OptionalRequiredList pOther)
            : base(pOther)
        {
            type = pOther.type;
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr;

            // type OptionalRequired
            if ((attr = pElem.Attribute("type")) != null) Enum.TryParse(attr.Value, out type);
        }

        public override XElement SerializeRecur()
        {
            var res = new XElement(className);
            // Without a template the attribute is always written; with one it is written only when
            // it differs, so inherited values stay implicit.
            if (TemplateRef == null || (TemplateRef != null
                                        && type != (TemplateRef as OptionalRequiredList).type))
                res.Add(new XAttribute("type", type.GetStringValue()));
            return SerializeRecur(res);
        }

        public override List<string> GetProperties()
        {
            var proplist = new List<string>();
            proplist.AddRange(_properties);
            proplist.AddRange(base.GetProperties());
            return proplist;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Enum.Parse throws on an unknown name, which the catch below turns into a
                        // false return.
                        type =
                            (OptionalRequired)
                                Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                // Any parse or conversion failure reports the set as unsuccessful instead of
                // throwing into the script.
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
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the enum member name, not the XML form produced by
                        // GetStringValue.
                        return new JSXFAVal(jsXFAType.JSString, type.ToString());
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
