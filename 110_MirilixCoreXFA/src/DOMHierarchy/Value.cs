/*
 * Models the value element, which holds one typed content child such as text, integer, date,
 * image, exData or a drawing shape. Typed getters fetch each child by element name through
 * GetNode, and the Is flags test those children for presence. OneOfChild and OneOfChildPCData scan
 * the children in one fixed order and act on the first one present. The override and relevant
 * attributes are kept as fields, written out by SerializeRecur and exposed to scripts. Setting
 * override from a script, for a value inside a field inside an exclusion group, also hands the new
 * value to the group.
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
    internal class Value : Mirilix.Core.XFA.DOMRoots.XFANode
    {
        static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "arc",        typeof (Arc)        },
            { "boolean",    typeof (XFABoolean) },
            { "date",       typeof (XFADate)    },
            { "dateTime",   typeof (XFADateTime)},
            { "decimal",    typeof (XFADecimal) },
            { "exData",     typeof (ExData)     },
            { "float",      typeof (XFAFloat)   },
            { "image",      typeof (XFAImage)   },
            { "integer",    typeof (Integer)    },
            { "line",       typeof (Line)       },
            { "rectangle",  typeof (Rectangle)  },
            { "text",       typeof (Text)       },
            { "time",       typeof (XFATime)    }
        };

        /// <summary>
        /// Script-visible names handled here. GetProperties lists them ahead of the base names, and
        /// IsXFAProperty answers true for them directly.
        /// </summary>
        static List<string> _properties = new List<string>
        {
            "override", "relevant"
        };

        /// <summary>
        /// Both the attribute text and the script text get a "_" prefix before they are matched
        /// against OverrideValue member names.
        /// </summary>
        public OverrideValue _override;

        public override string className
        {
            get { return "value"; }
        }
        
        public Value()
        {
        }

        public Value(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies the override and relevant settings from the template; child nodes are left to the
        /// base copy constructor.
        /// </summary>
        public Value(Value pTemplate) : base(pTemplate)
        {
            this._override = pTemplate._override;
            this.relevant = pTemplate.relevant;
        }

        public override XFANode Clone()
        {
            return new Value(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("override")) != null)
            {
                // An attribute value x is looked up as "_x". A failed TryParse stores the enum
                // default in _override.
                Enum.TryParse<OverrideValue>( "_" + attr.Value, out this._override);
            }
            if ((attr = pElem.Attribute("relevant")) != null)
            {
                // relevant is kept as raw text, without parsing.
                this.relevant = attr.Value;
            }
        }

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Arc Arc
        {
            get { return (Arc)GetNode("arc"); }
        }

        public XFABoolean Boolean
        {
            get { return (XFABoolean)GetNode("boolean"); }
        }

        public XFADate Date
        {
            get { return (XFADate)GetNode("date"); }
        }

        public XFADateTime DateTime
        {
            get { return (XFADateTime)GetNode("dateTime"); }
        }

        public XFADecimal Decimal
        {
            get { return (XFADecimal)GetNode("decimal"); }
        }

        public ExData ExData
        {
            get { return (ExData)GetNode("exData"); }
        }

        public XFAFloat Float
        {
            get { return (XFAFloat)GetNode("float"); }
        }

        public XFAImage Image
        {
            get { return (XFAImage)GetNode("image"); }
        }

        public Integer Integer
        {
            get { return (Integer)GetNode("integer"); }
        }

        public Line Line
        {
            get { return (Line)GetNode("line"); }
        }

        public Rectangle Rectangle
        {
            get { return (Rectangle)GetNode("rectangle"); }
        }

        public Text Text
        {
            get { return (Text)GetNode("text"); }
        }

        public XFATime Time
        {
            get { return (XFATime)GetNode("time"); }
        }

        /// <summary>
        /// Each Is flag only tests whether that child exists, not whether it holds any data.
        /// </summary>
        public bool IsBoolean
        {
            get { return Boolean != null; }
        }

        public bool IsFloat
        {
            get { return Float != null; }
        }

        public bool IsText
        {
            get { return Text != null; }
        }

        public bool IsInteger
        {
            get { return Integer != null; }
        }

        public bool IsDate
        {
            get { return Date != null; }
        }

        public bool IsDecimal
        {
            get { return Decimal != null; }
        }

        public bool IsTime
        {
            get { return Time != null; }
        }

        public bool IsDateTime
        {
            get { return DateTime != null; }
        }

        public bool IsImage
        {
            get { return Image != null; }
        }

        public bool IsExDate
        {
            get { return ExData != null; }
        }

        /// <summary>
        /// True when any of float, integer or decimal is present.
        /// </summary>
        public bool IsNumerical
        {
            get { return IsFloat  ||  IsInteger || IsDecimal; }
        }

        /// <summary>
        /// Returns the first child present, in the order arc, boolean, date, dateTime, decimal,
        /// exData, float, image, integer, line, rectangle, text, time, or null when the value is
        /// empty.
        /// </summary>
        public override XFANode OneOfChild
        {
            get
            {
                if (Arc != null)
                    return Arc;
                if (Boolean != null)
                    return Boolean;
                if (Date != null)
                    return Date;
                if (DateTime != null)
                    return DateTime;
                if (Decimal != null)
                    return Decimal;
                if (ExData != null)
                    return ExData;
                if (Float != null)
                    return Float;
                if (Image != null)
                    return Image;
                if (Integer != null)
                    return Integer;
                if (Line != null)
                    return Line;
                if (Rectangle != null)
                    return Rectangle;
                if (Text != null)
                    return Text;
                if (Time != null)
                    return Time;
                return null;
            }
        }

        /// <summary>
        /// Follows OneOfChild's order but skips arc, line and rectangle. When no text-bearing child
        /// exists, the getter returns an empty string and the setter does nothing.
        /// </summary>
        public string OneOfChildPCData
        {
             get
            {
                if (Boolean != null)
                    return Boolean.PCData;
                if (Date != null)
                    return Date.PCData;
                if (DateTime != null)
                    return DateTime.PCData;
                if (Decimal != null)
                    return Decimal.PCData;
                if (ExData != null)
                    return ExData.PCData;
                if (Float != null)
                    return Float.PCData;
                if (Image != null)
                    return Image.PCData;
                if (Integer != null)
                    return Integer.PCData;
                if (Text != null)
                    return Text.PCData;
                if (Time != null)
                    return Time.PCData;
                return string.Empty;
             }
            set
             {
                 if (Boolean != null)
                     Boolean.PCData = value;
                 else if (Date != null)
                     Date.PCData = value;
                 else if (DateTime != null)
                     DateTime.PCData = value;
                 else if (Decimal != null)
                     Decimal.PCData = value;
                 else if(ExData != null)
                 {
                     // The exData's contentType follows the new text. If the whole string parses
                     // as one XML element, it is marked text/html; otherwise it is marked
                     // text/plain. For example, "<b>hi</b>" parses and becomes text/html, while
                     // "hi" or "a < b" throws XmlException and becomes text/plain. The type is set
                     // before the PCData.
                     bool isHTMLContent = false;
                     try
                     {
                         isHTMLContent = (System.Xml.Linq.XElement.Parse(value) != null);
                     }
                     catch (System.Xml.XmlException)
                     {
                         isHTMLContent = false;
                     }
                     if(!isHTMLContent)
                        ExData.contentType = "text/plain";
                     else
                        ExData.contentType = "text/html";
                     ExData.PCData = value;
                 }
                 else if (Float != null)
                     Float.PCData = value;
                 else if (Image != null)
                     Image.PCData = value;
                 else if (Integer != null)
                     Integer.PCData = value;
                 else if (Text != null)
                     Text.PCData = value;
                 else if (Time != null)
                     Time.PCData = value;
             }
        }

        /// <summary>
        /// Gives the text of the first text-bearing child, or an empty string when there is none.
        /// </summary>
        public override string ToString()
        {
            return OneOfChildPCData;
        }

        /// <summary>
        /// Without a template, override is always written; with a template, it is written only when
        /// it differs. relevant is written only when it is set, and then only when there is no
        /// template or it differs from the template's text. The element then goes to the base
        /// overload.
        /// </summary>
        public override System.Xml.Linq.XElement SerializeRecur()
        {
            XElement element = new XElement("value");
            if (TemplateRef == null || (TemplateRef != null && this._override != ((Value)TemplateRef)._override))
                element.Add(new XAttribute("override", EnumHelpers.GetStringValue(this._override)));
            if (this.relevant != null && ( TemplateRef == null || ( TemplateRef != null && this.relevant != ((Value)TemplateRef).relevant)))
                element.Add(new XAttribute("relevant", this.relevant));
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
                switch (pPropertyName)
                {
                    case "override":
                        // Script text gets the same "_" prefix as the attribute. Enum.Parse throws
                        // when nothing matches, so the catch below returns false and nothing
                        // reaches the exclusion group.
                        this._override = (OverrideValue)Enum.Parse(typeof(OverrideValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        // When this value belongs to a field whose parent is an exclusion group,
                        // the new override is passed to the group's SetOverrides.
                        if(this.parent is Field)
                        {
                            if (this.parent.parent is ExclusionGroup)
                            {
                                ((ExclusionGroup)this.parent.parent).SetOverrides(this._override);
                            }
                        }
                        return true;
                    case "relevant":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // relevant is stored as plain text, the same way as in ApplyXAttributes.
                        this.relevant = JSArgConvert.ToStr(pValue.JSValue);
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
                    case "override":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the override through EnumHelpers.GetStringValue, the same form
                        // that SerializeRecur writes.
                        return new JSXFAVal(jsXFAType.JSString, EnumHelpers.GetStringValue(this._override));
                    case "relevant":
                        this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.relevant);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }            
            }
            catch (Exception)
            {
                this.LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // Any exception while reading gives a JSVoid result instead of a string.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }        
    }
}
