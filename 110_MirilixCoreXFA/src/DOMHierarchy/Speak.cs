/*
 * Models an XFA "speak" text node with disable, priority and rid values. These are read from XML
 * attributes when parsed and copied field by field when cloned. SerializeRecur writes them back
 * only when there is no template or they differ from it. Scripts reach the node through
 * GetProperties, IsXFAProperty, GetXFAProperty and SetXFAProperty. These handle disable and
 * priority here and pass every other name to the XFATextNode base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

/* Speak
 * Attributes
 * <xs:attribute name="disable" use="optional" default="0">
    <xs:simpleType>
        <xs:restriction base="binary">
        </xs:restriction>
    </xs:simpleType>
    </xs:attribute>
    <xs:attribute name="priority" use="optional" default="custom">
    <xs:simpleType>
        <xs:restriction base="cType">
        </xs:restriction>
    </xs:simpleType>
    </xs:attribute>
    <xs:attribute name="rid" type="xs:string" use="optional" default=""/>
    <xs:attribute name="type" use="optional" default="true">
    <xs:simpleType>
        <xs:restriction base="cType">
        <xs:enumeration value="text"/>
        <xs:enumeration value="ssml"/>
        </xs:restriction>
    </xs:simpleType>
    </xs:attribute>
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Speak : XFATextNode
    {
        public override string className { get { return "speak"; } }
        // Attributes
        public Core.XFA.DOMConfig.BinaryValue disable;
        /// <summary>
        /// Names scripts can reach on this class. rid is not listed, so script requests for it fall
        /// through to the base.
        /// </summary>
        static List<string> _properties = new List<string> { "disable", "priority" };
        
        public Priority priority;
        public string   rid;

        // NORMAL
        public Speak() : base()
        {
        }

        // PARSE
        public Speak(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        // CLONE
        public Speak(Speak pTemplate) : base(pTemplate)
        {
            // Copies the attribute values, since the base clone constructor only knows base state.
            disable = pTemplate.disable;
            priority = pTemplate.priority;
            rid = pTemplate.rid;
        }

        public override XFANode Clone()
        {
            return new Speak(this);
        }

        // APPLY XATTRIBUTES
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            if ((attr = pElem.Attribute("disable")) != null)
            {
                // If parsing fails, Enum.TryParse still overwrites disable with the enum's default
                // value rather than keeping the earlier one.
                Enum.TryParse(attr.Value, out disable);
            }

            if ((attr = pElem.Attribute("priority")) != null)
            {
                // Same as disable: an unparsable value resets priority to the enum's default.
                Enum.TryParse(attr.Value, out priority);
            }

            if ((attr = pElem.Attribute("rid")) != null)
            {
                rid = attr.Value;
            }
        }

        // XML SERIALIZER
        public override XElement SerializeRecur()
        {
            XElement xml = new XElement("speak");
            // Without a template every value is written, defaults included. With one, the ?.
            // yields null when TemplateRef is not a Speak. The lifted comparison then counts as
            // unequal, so the value is written.
            if ((TemplateRef == null || disable != (TemplateRef as Speak)?.disable) )
                xml.Add(new XAttribute("disable", disable.GetStringValue()));

            if ((TemplateRef == null || priority != (TemplateRef as Speak)?.priority))
                xml.Add(new XAttribute("priority", priority.GetStringValue()));

            // A null rid, meaning the attribute was never read or set, is never emitted.
            if (rid != null && (TemplateRef == null || rid != (TemplateRef as Speak)?.rid))
                xml.Add(new XAttribute("rid", rid));
            
            return this.SerializeRecur(xml);
        }

        // JAVASCRIPT ACTIVATION
        public override List<string> GetProperties()
        {
            // Copies the static list, so appending the base names leaves the shared _properties
            // unchanged.
            List<string> props = new List<string>(Speak._properties);
            props.AddRange(base.GetProperties());

            return props;
        }

        public override Boolean SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                // Set only for names this class does not handle. Handled names return true inside
                // the try, and the rest reach base.SetXFAProperty below.
                bool intern_pass = false;
                switch (pPropertyName)
                {
                    case "disable":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // An underscore is prepended to match the BinaryValue member names. For
                        // example, a script value "1" is parsed as "_1". A name with no matching
                        // member makes Enum.Parse throw, which the catch turns into false.
                        disable = (DOMConfig.BinaryValue)Enum.Parse(typeof(DOMConfig.BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        break;
                    case "priority":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Parsed by member name as given, with no prefix. An unknown name throws
                        // and the setter returns false.
                        priority = (Priority)Enum.Parse(typeof(Priority), JSArgConvert.ToStr(pValue.JSValue));
                        break;
                    default:
                        intern_pass = true;
                        break;
                }

                if (!intern_pass)
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }
        public override Boolean IsXFAProperty(string pPropertyName)
        {
            if (Speak._properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "disable":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // The binary value is returned without the enum member's leading
                        // underscore.
                        return new JSXFAVal(jsXFAType.JSString, disable.GetStringValue());
                    case "priority":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Uses the enum's ToString, whereas SerializeRecur writes priority through
                        // GetStringValue.
                        return new JSXFAVal(jsXFAType.JSString, priority.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // Any exception in a getter becomes a JSVoid value with a null payload instead of
                // propagating.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
