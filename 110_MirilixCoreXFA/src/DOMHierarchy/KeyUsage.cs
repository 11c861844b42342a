/*
 * Represents an XFA keyUsage element as a node holding nine free-form string values plus an
 * OptionalRequired type. An instance can be built empty, from an XElement whose present attributes
 * ApplyXAttributes copies in, or by copying another KeyUsage, which is what Clone does.
 * SerializeRecur writes the values back as attributes and leaves out those equal to the
 * template's. The scripting members expose the same ten names to script code through
 * GetProperties, IsXFAProperty, GetXFAProperty and SetXFAProperty, and hand any other name to
 * XFANode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class KeyUsage : XFANode
    {
        /// <summary>
        /// Enum value read from the type attribute. Unlike the string fields, it is written on
        /// every serialization without a template, even when it was never set, so a
        /// default-constructed node still emits its default member.
        /// </summary>
        public OptionalRequired type;
        /// <summary>
        /// The nine string fields keep the attribute text exactly as read, with no validation. Null
        /// means the attribute was absent, and SerializeRecur then leaves it out.
        /// </summary>
        public string crlSign;
        public string dataEncipherment;
        public string decipherOnly;
        public string digitalSignature;
        public string encipherOnly;
        public string keyAgreement;
        public string keyCertSign;
        public string keyEncipherment;
        public string nonRepudiation;

        public override string className => "keyUsage";

        /// <summary>
        /// Leaves every string null and type at its default member, so SerializeRecur writes only
        /// type until other values are assigned.
        /// </summary>
        public KeyUsage() : base()
        {

        }
        public KeyUsage(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies all ten values field by field. Strings are immutable, so sharing the references
        /// with the template does no harm.
        /// </summary>
        public KeyUsage(KeyUsage pTemplate) : base(pTemplate)
        {
            this.crlSign = pTemplate.crlSign;
            this.dataEncipherment = pTemplate.dataEncipherment;
            this.decipherOnly = pTemplate.decipherOnly;
            this.digitalSignature = pTemplate.digitalSignature;
            this.encipherOnly = pTemplate.encipherOnly;
            this.keyAgreement = pTemplate.keyAgreement;
            this.keyCertSign = pTemplate.keyCertSign;
            this.keyEncipherment = pTemplate.keyEncipherment;
            this.nonRepudiation = pTemplate.nonRepudiation;
            this.type = pTemplate.type;
        }

        public override XFANode Clone()
        {
            return new KeyUsage(this);
        }

        /// <summary>
        /// Only attributes present on the element overwrite fields. Values already held, for
        /// instance from a copied template, survive when the element omits them.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            // Enum.TryParse sets type to the enum's default when the text matches no member, so an
            // unrecognised type attribute resets any earlier value instead of keeping it. Numeric
            // text is also accepted.
            if ((attr = pElem.Attribute("type")) != null)
                Enum.TryParse(attr.Value, out type);
            if ((attr = pElem.Attribute("crlSign")) != null)
                crlSign = attr.Value;
            if ((attr = pElem.Attribute("dataEncipherment")) != null)
                dataEncipherment = attr.Value;
            if ((attr = pElem.Attribute("decipherOnly")) != null)
                decipherOnly = attr.Value;
            if ((attr = pElem.Attribute("digitalSignature")) != null)
                digitalSignature = attr.Value;
            if ((attr = pElem.Attribute("encipherOnly")) != null)
                encipherOnly = attr.Value;
            if ((attr = pElem.Attribute("keyAgreement")) != null)
                keyAgreement = attr.Value;
            if ((attr = pElem.Attribute("keyCertSign")) != null)
                keyCertSign = attr.Value;
            if ((attr = pElem.Attribute("keyEncipherment")) != null)
                keyEncipherment = attr.Value;
            if ((attr = pElem.Attribute("nonRepudiation")) != null)
                nonRepudiation = attr.Value;
        }

        /// <summary>
        /// Each string is written when it is non-null and either there is no template or it differs
        /// from the template's value. When TemplateRef is not a KeyUsage, the as-cast gives null,
        /// the comparison is true and every non-null value is written. Example: a template crlSign
        /// of "1" and an own value of "1" give no crlSign attribute, while an own value of "0"
        /// writes crlSign="0".
        /// </summary>
        public override XElement SerializeRecur()
        {
            var newElem = new XElement("keyUsage");

            if (this.crlSign != null && (TemplateRef == null || this.crlSign != (TemplateRef as KeyUsage)?.crlSign))
                newElem.Add(new XAttribute("crlSign", this.crlSign));
            if (this.dataEncipherment != null && (TemplateRef == null || this.dataEncipherment != (TemplateRef as KeyUsage)?.dataEncipherment))
                newElem.Add(new XAttribute("dataEncipherment", this.dataEncipherment));
            if (this.decipherOnly != null && (TemplateRef == null || this.decipherOnly != (TemplateRef as KeyUsage)?.decipherOnly))
                newElem.Add(new XAttribute("decipherOnly", this.decipherOnly));
            if (this.digitalSignature != null && (TemplateRef == null || this.digitalSignature != (TemplateRef as KeyUsage)?.digitalSignature))
                newElem.Add(new XAttribute("digitalSignature", this.digitalSignature));
            if (this.encipherOnly != null && (TemplateRef == null || this.encipherOnly != (TemplateRef as KeyUsage)?.encipherOnly))
                newElem.Add(new XAttribute("encipherOnly", this.encipherOnly));
            if (this.keyAgreement != null && (TemplateRef == null || this.keyAgreement != (TemplateRef as KeyUsage)?.keyAgreement))
                newElem.Add(new XAttribute("keyAgreement", this.keyAgreement));
            if (this.keyCertSign != null && (TemplateRef == null || this.keyCertSign != (TemplateRef as KeyUsage)?.keyCertSign))
                newElem.Add(new XAttribute("keyCertSign", this.keyCertSign));
            if (this.keyEncipherment != null && (TemplateRef == null || this.keyEncipherment != (TemplateRef as KeyUsage)?.keyEncipherment))
                newElem.Add(new XAttribute("keyEncipherment", this.keyEncipherment));
            if (this.nonRepudiation != null && (TemplateRef == null || this.nonRepudiation != (TemplateRef as KeyUsage)?.nonRepudiation))
                newElem.Add(new XAttribute("nonRepudiation", this.nonRepudiation));
            // type has no null guard. With no template it is always written; against a KeyUsage
            // template it is written only when the enum values differ. Comparing with the null
            // lifted value that a non-KeyUsage template yields is true, so such a template also
            // causes type to be written.
            if (this.TemplateRef == null || this.type != (TemplateRef as KeyUsage)?.type)
                newElem.Add(new XAttribute("type", type.GetStringValue()));

            // The filled element is passed to the base overload, and its result is returned.
            return SerializeRecur(newElem);
        }

        #region Scripting Interface
        /// <summary>
        /// The ten script-visible names. GetProperties and IsXFAProperty read this list, so a new
        /// property must be added here as well as to both switch statements.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "crlSign",
            "dataEncipherment",
            "decipherOnly",
            "digitalSignature",
            "encipherOnly",
            "keyAgreement",
            "keyCertSign",
            "keyEncipherment",
            "nonRepudiation",
            "type",
        };

        /// <summary>
        /// Returns a fresh list with this class's names first and the base names after; duplicates
        /// are not removed.
        /// </summary>
        public override List<string> GetProperties()
        {
            var allProps = new List<string>();

            allProps.AddRange(_properties);
            allProps.AddRange(base.GetProperties());

            return allProps;
        }

        /// <summary>
        /// Returns true when this class or the base handled the name, and false when something
        /// threw. The try also covers the base call, so its exceptions become false too. Each
        /// string case stores the JSArgConvert.ToStr result as is.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "crlSign":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.crlSign = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "dataEncipherment":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.dataEncipherment = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "decipherOnly":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.decipherOnly = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "digitalSignature":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.digitalSignature = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "encipherOnly":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.encipherOnly = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "keyAgreement":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.keyAgreement = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "keyCertSign":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.keyCertSign = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "keyEncipherment":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.keyEncipherment = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "nonRepudiation":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.nonRepudiation = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    // Enum.Parse is case-sensitive here and throws on text that names no member.
                    // The catch turns that into false and leaves type unchanged.
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
                        break;

                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return true;
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Returns every value as a JSString, including null strings for absent attributes. Any
        /// exception yields a JSVoid with a null value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "crlSign":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.crlSign);
                    case "dataEncipherment":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.dataEncipherment);
                    case "decipherOnly":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.decipherOnly);
                    case "digitalSignature":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.digitalSignature);
                    case "encipherOnly":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.encipherOnly);
                    case "keyAgreement":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.keyAgreement);
                    case "keyCertSign":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.keyCertSign);
                    case "keyEncipherment":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.keyEncipherment);
                    case "nonRepudiation":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.nonRepudiation);
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Uses the enum member name from ToString, not the GetStringValue form
                        // that SerializeRecur writes.
                        return new JSXFAVal(jsXFAType.JSString, this.type.ToString());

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
        #endregion
    }
}
