/*
 * Holds the hyphenation settings of an XFA node: three BinaryValue switches and three character
 * counts. The values are read from an XElement's attributes or copied from a template, then
 * written back to XML and exposed to scripting by name. They come in through ApplyXAttributes or
 * SetXFAProperty and go out through SerializeRecur or GetXFAProperty. SerializeRecur leaves out
 * attributes that match the template node or, when there is no template, counts that equal their
 * initial values. The static _properties list drives both GetProperties and IsXFAProperty, and the
 * get and set switches handle the same names.
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using System.Xml.Linq;

    using Mirilix.Core.XFA.Common;
    using Mirilix.Core.XFA.DOMRoots;
    using Mirilix.Core.XFA.DOMRoots.Interfaces;
    using Mirilix.Core.XFA.DOMConfig;

    internal class Hyphenation : XFANode
    {
        // properties

        public BinaryValue excludeAllCaps;
        public BinaryValue excludeInitialCap;
        public BinaryValue hyphenate;
        /// <summary>
        /// The initial values 3, 3 and 7 are also hard-coded in SerializeRecur as the values
        /// omitted when there is no template. Changing one here without the other makes default
        /// counts appear in the output, or makes custom ones vanish on reload.
        /// </summary>
        public Int32 pushCharacterCount = 3;
        public Int32 remainCharacterCount = 3;
        public Int32 wordCharacterCount = 7;

        public override String className
        {
            get { return "hyphenation"; }
        }

        protected override XFAList _xfaList
        {
            get { return this.nodes; }
        }

        // constructors
        public Hyphenation()
        {
        }

        /// <summary>
        /// Field initializers have already run before ApplyXAttributes is called, so any attribute
        /// missing from pElem keeps its initial value, and the counts stay 3, 3 and 7.
        /// </summary>
        public Hyphenation(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies the six settings one by one from the template, after the base constructor has
        /// been given the same template.
        /// </summary>
        public Hyphenation(Hyphenation pTemplate)
            : base(pTemplate)
        {

            this.excludeAllCaps = pTemplate.excludeAllCaps;
            this.excludeInitialCap = pTemplate.excludeInitialCap;
            this.hyphenate = pTemplate.hyphenate;
            this.pushCharacterCount = pTemplate.pushCharacterCount;
            this.remainCharacterCount = pTemplate.remainCharacterCount;
            this.wordCharacterCount = pTemplate.wordCharacterCount;
        }

        // methods
        public override XFANode Clone()
        {
            return new Hyphenation(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            // iValue is shared by all three integer parses. It is read only inside a branch whose
            // TryParse just succeeded, so a value left from an earlier attribute never reaches
            // another field.
            Int32 iValue = 0;
            XAttribute thisAttrib = null;

            if ((thisAttrib = pElem.Attribute("excludeAllCaps")) != null)
            {
                // Enum.TryParse sets the out field to the enum's default value when the text
                // matches no member name, so an unrecognised value overwrites any earlier setting.
                // A missing attribute leaves the field untouched.
                Enum.TryParse<BinaryValue>(thisAttrib.Value, out this.excludeAllCaps);
            }

            if ((thisAttrib = pElem.Attribute("excludeInitialCap")) != null)
            {
                Enum.TryParse<BinaryValue>(thisAttrib.Value, out this.excludeInitialCap);
            }

            if ((thisAttrib = pElem.Attribute("hyphenate")) != null)
            {
                Enum.TryParse<BinaryValue>(thisAttrib.Value, out this.hyphenate);
            }

            // A count changes only when the attribute exists and parses as an integer under
            // XFAUtil.NFI. Text such as "abc" or "2.5" keeps the current value.
            if ((thisAttrib = pElem.Attribute("pushCharacterCount")) != null && Int32.TryParse(thisAttrib.Value, NumberStyles.Integer, XFAUtil.NFI, out iValue))
            {
                this.pushCharacterCount = iValue;
            }

            if ((thisAttrib = pElem.Attribute("remainCharacterCount")) != null && Int32.TryParse(thisAttrib.Value, NumberStyles.Integer, XFAUtil.NFI, out iValue))
            {
                this.remainCharacterCount = iValue;
            }

            if ((thisAttrib = pElem.Attribute("wordCharacterCount")) != null && Int32.TryParse(thisAttrib.Value, NumberStyles.Integer, XFAUtil.NFI, out iValue))
            {
                this.wordCharacterCount = iValue;
            }
        }

        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("hyphenation");

            // With no template, the three switches are always written. With a template, each is
            // written only when it differs, so a node whose value equals its template's emits no
            // attribute for it.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.excludeAllCaps != (this.TemplateRef as Hyphenation).excludeAllCaps))
            {
                elem.Add(new XAttribute("excludeAllCaps", this.excludeAllCaps.GetStringValue()));
            }

            if (this.TemplateRef == null || (this.TemplateRef != null && this.excludeInitialCap != (this.TemplateRef as Hyphenation).excludeInitialCap))
            {
                elem.Add(new XAttribute("excludeInitialCap", this.excludeInitialCap.GetStringValue()));
            }

            if (this.TemplateRef == null || (this.TemplateRef != null && this.hyphenate != (this.TemplateRef as Hyphenation).hyphenate))
            {
                elem.Add(new XAttribute("hyphenate", this.hyphenate.GetStringValue()));
            }

            // Counts follow a different rule when there is no template: they are written only when
            // they differ from the initial value. For example, pushCharacterCount 3 is omitted,
            // while 5 produces pushCharacterCount="5". With a template, the count is compared
            // against the template's value instead.
            if ((this.TemplateRef == null && this.pushCharacterCount != 3) || (this.TemplateRef != null && this.pushCharacterCount != (this.TemplateRef as Hyphenation).pushCharacterCount))
            {
                elem.Add(new XAttribute("pushCharacterCount", this.pushCharacterCount.ToString()));
            }

            if ((this.TemplateRef == null && this.remainCharacterCount != 3) || (this.TemplateRef != null && this.remainCharacterCount != (this.TemplateRef as Hyphenation).remainCharacterCount))
            {
                elem.Add(new XAttribute("remainCharacterCount", this.remainCharacterCount.ToString()));
            }

            if ((this.TemplateRef == null && this.wordCharacterCount != 7) || (this.TemplateRef != null && this.wordCharacterCount != (this.TemplateRef as Hyphenation).wordCharacterCount))
            {
                elem.Add(new XAttribute("wordCharacterCount", this.wordCharacterCount.ToString()));
            }

            // The element, carrying only the attributes chosen above, is handed to the base
            // SerializeRecur overload to finish.
            return SerializeRecur(elem);
        }

        public override List<String> GetProperties()
        {
            // This node's own property names come first, followed by those the base class reports.
            List<String> props = new List<String>();
            props.AddRange(_properties);
            props.AddRange(base.GetProperties());
            return props;
        }

        public override Boolean SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                // Every handled case returns true at once. Names not listed here leave the switch
                // and are passed to the base class.
                switch (pPropertyName)
                {
                    case "excludeAllCaps":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        // A leading underscore is added to the script string before Enum.Parse.
                        // This mirrors the getter, which strips the first character of the member
                        // name, so a member named _X must arrive from script as X. A string that
                        // matches no member throws, and the catch below reports it as false.
                        this.excludeAllCaps = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "excludeInitialCap":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        this.excludeInitialCap = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "hyphenate":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        this.hyphenate = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "ladderCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        return true;
                    case "pushCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        // Int32.Parse throws on text that is not an integer; the catch turns that
                        // into a false result and leaves the count unchanged.
                        this.pushCharacterCount = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                        return true;
                    case "remainCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        this.remainCharacterCount = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                        return true;
                    case "wordCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Set not implemented");
                        this.wordCharacterCount = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception from the conversions ends here: the property is reported as not
                // set, and the base class is not consulted.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override Boolean IsXFAProperty(String pPropertyName)
        {
            // Names in _properties are claimed here before the base class is asked.
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            else
            {
                return base.IsXFAProperty(pPropertyName);
            }
        }

        public override JSXFAVal GetXFAProperty(String pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "excludeAllCaps":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        // Substring(1) drops the first character of the enum member name,
                        // reversing the underscore that SetXFAProperty adds.
                        return new JSXFAVal(jsXFAType.JSString, this.excludeAllCaps.ToString().Substring(1));
                    case "excludeInitialCap":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.excludeInitialCap.ToString().Substring(1));
                    case "hyphenate":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.hyphenate.ToString().Substring(1));
                    case "ladderCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "pushCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        // Counts are returned as JSString values, not as numbers.
                        return new JSXFAVal(jsXFAType.JSString, (this.pushCharacterCount).ToString());
                    case "remainCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, (this.remainCharacterCount).ToString());
                    case "wordCharacterCount":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, (this.wordCharacterCount).ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                // A failure while getting a property yields a JSVoid value instead of propagating
                // the exception.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " " + "get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

        // statics/constants
        private static List<String> _properties = new List<String>
        {
            "excludeAllCaps",
            "excludeInitialCap",
            "hyphenate",
            "ladderCount",
            "pushCharacterCount",
            "remainCharacterCount",
            "wordCharacterCount"
        };
    }
}
