/*
 * Models the validate element, which holds a field's validation settings: whether validation is
 * disabled, and how format, null and script test failures are reported. Values arrive from XML
 * attributes in ApplyXAttributes, from a template in the copy constructor, or from scripts through
 * SetXFAProperty. They leave again through GetXFAProperty and SerializeRecur. GetMessage finds the
 * message text for one of the three tests among the text children of the message child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;


namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Validate : Mirilix.Core.XFA.DOMRoots.XFANode
    {
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras",     typeof (Extras)  },
            { "message",    typeof (Message) },
            { "picture",    typeof (Picture) },
            { "script",     typeof (Script)  }
        };

        /// <summary>
        /// Script-visible property names this class handles itself. GetProperties lists them ahead
        /// of the base names, and IsXFAProperty answers true for them without asking the base.
        /// </summary>
        static List<string> _properties = new List<string>
        {
            "disableAll", "formatTest", "nullTest", "scriptTest"
        };

        public override string className
        {
            get { return "validate"; }
        }
        
        public bool disableAll;
        /// <summary>
        /// Has no initializer, so it starts at the enum's default value until an attribute or a
        /// script sets it.
        /// </summary>
        public FormatTest formatTest;
        public NullTest nullTest = DOMHierarchy.NullTest.disabled; // enum named in full: XFANode.NullTest() hides it here
        public ScriptTest scriptTest = ScriptTest.error;

        public Validate()
        {
        }

        public Validate(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Validate(Validate pTemplate) : base(pTemplate)
        {
            this.disableAll = pTemplate.disableAll;
            this.formatTest = pTemplate.formatTest;
            this.nullTest = pTemplate.nullTest;
            this.scriptTest = pTemplate.scriptTest;
        }

        public override XFANode Clone()
        {
            return new Validate(this);
        }

        /// <summary>
        /// Reads only the attributes that are present; absent ones keep the field initializers.
        /// disableAll becomes true only for "1", "true" or "True", so "yes" or "TRUE" set it to
        /// false.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("disableAll")) != null)
                this.disableAll = attr.Value == "1" || attr.Value == "true" || attr.Value == "True";
            if ((attr = pElem.Attribute("formatTest")) != null)
            {
                // A failed Enum.TryParse writes the enum default into formatTest, so an unknown
                // name resets the field rather than keeping its prior value.
                Enum.TryParse<FormatTest>(attr.Value, out this.formatTest);
            }
            // The fallback is needed because a failed TryParse has already overwritten nullTest
            // with the enum default. The fallback restores disabled, the field initializer's
            // value. The scriptTest line below does the same with error.
            if ((attr = pElem.Attribute("nullTest")) != null && !Enum.TryParse<NullTest>(attr.Value, out this.nullTest))
                this.nullTest = DOMHierarchy.NullTest.disabled;
            if ((attr = pElem.Attribute("scriptTest")) != null && !Enum.TryParse<ScriptTest>(attr.Value, out this.scriptTest))
                this.scriptTest = ScriptTest.error;
        }

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Message Message 
        { 
            get { return (Message)GetNode("message"); } 
        }

        public Extras Extras
        {
            get { return (Extras)GetNode("extras"); }
        }

        public Picture Picture
        {
            get { return (Picture)GetNode("picture"); }
        }

        public Script Script
        {
            get { return (Script)GetNode("script"); }
        }

        /// <summary>
        /// Returns the PCData of the first text child of the message node whose name equals
        /// testTitle, or an empty string when there is no match. Names other than formatTest,
        /// scriptTest and nullTest throw ArgumentException, but only after the null-message check.
        /// So a validate with no message returns an empty string for any name.
        /// </summary>
        public string GetMessage( string testTitle )
        {
            if (this.Message == null)
                return string.Empty;
            if (testTitle != "formatTest" && testTitle != "scriptTest" && testTitle != "nullTest")
                throw new ArgumentException();
            foreach (Text text in this.Message["text"])
            {
                if (testTitle == text.name)
                    return text.PCData;
            }
            return string.Empty;
        }

        /// <summary>
        /// Without a template, disableAll is written only when true, while the three test
        /// attributes are always written. With a template, each attribute is written only when it
        /// differs from the template's value. bool.ToString writes "True" or "False", and
        /// ApplyXAttributes reads "True" back as true. The element is then passed to the base
        /// SerializeRecur overload.
        /// </summary>
        public override System.Xml.Linq.XElement SerializeRecur()
        {
            System.Xml.Linq.XElement element = new System.Xml.Linq.XElement("validate");
            if ((TemplateRef == null && this.disableAll) || (TemplateRef != null && this.disableAll != ((Validate)TemplateRef).disableAll))
                element.Add(new System.Xml.Linq.XAttribute("disableAll", this.disableAll.ToString()));
            if (TemplateRef == null || ((TemplateRef != null) && (this.formatTest != ((Validate)TemplateRef).formatTest)))
                element.Add(new System.Xml.Linq.XAttribute("formatTest", EnumHelpers.GetStringValue(this.formatTest)));
            if (TemplateRef == null || ((TemplateRef != null) && (this.nullTest != ((Validate)TemplateRef).nullTest)))
                element.Add(new System.Xml.Linq.XAttribute("nullTest", EnumHelpers.GetStringValue(this.nullTest)));
            if (TemplateRef == null || ((TemplateRef != null) && (this.scriptTest != ((Validate)TemplateRef).scriptTest)))
                element.Add(new System.Xml.Linq.XAttribute("scriptTest", EnumHelpers.GetStringValue(this.scriptTest)));
            return SerializeRecur(element);
        }

        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        /// <summary>
        /// Enum.Parse throws on an unknown name, so such a set is caught, logged and returns false
        /// with the field unchanged. Names this class does not own go to the base.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "disableAll":
                        {
                            string strVal = JSArgConvert.ToStr(pValue.JSValue);
                            if (strVal == "1" || strVal == "true" || strVal == "True")
                                this.disableAll = true;
                            else
                                this.disableAll = false;
                            return true;
                        }
                    case "formatTest":
                        this.formatTest = (FormatTest)Enum.Parse(typeof(FormatTest), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "nullTest":
                        this.nullTest = (NullTest)Enum.Parse(typeof(NullTest), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "scriptTest":
                        this.scriptTest = (ScriptTest)Enum.Parse(typeof(ScriptTest), JSArgConvert.ToStr(pValue.JSValue));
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
                    case "disableAll":
                        // A false disableAll leaves the switch and reaches the "0" return below,
                        // so scripts see either "1" or "0".
                        if (disableAll)
                            return new JSXFAVal(jsXFAType.JSString, "1");
                        break;
                    case "formatTest":
                        // Enum ToString gives the member name, which is the same form Enum.Parse
                        // accepts in SetXFAProperty.
                        return new JSXFAVal(jsXFAType.JSString, formatTest.ToString());
                    case "nullTest":
                        return new JSXFAVal(jsXFAType.JSString, nullTest.ToString());
                    case "scriptTest":
                        return new JSXFAVal(jsXFAType.JSString, scriptTest.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
                return new JSXFAVal(jsXFAType.JSString, "0");
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
         
    }

}
