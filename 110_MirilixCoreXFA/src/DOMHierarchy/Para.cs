/*
 * Holds the paragraph formatting of an XFA para node: alignment, margins, spacing, indent, line
 * height, tabs, orphans and widows, kept as strings, enums, ints and Measurement values. Values
 * come from the XML element's attributes or from a template copy. SerializeRecur writes each one
 * back only when it differs from the template or, with no template, from the field default. Layout
 * code reads them in points through the explicit IPara members. Scripts read and write them by
 * name, and a write that changes a layout-affecting value calls SetTriggerLayout on the form.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.XFA.DOMLayout;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Para : DOMRoots.XFANode, IPara
    {
        #region Members
        /// <summary>
        /// Only hyphenation is registered as a property child; no children table is overridden
        /// here, so the base class's table is used.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "hyphenation", typeof(Hyphenation) },
        };

        /// <summary>
        /// Scriptable names handled here; orphans and widows are absent, so IsXFAProperty and the
        /// switches leave them to the base class, while the three wordSpacing names are listed but
        /// store nothing.
        /// </summary>
        private static List<string> _properties = new List<string>()
        {
            "hAlign",
            "lineHeight",
            "marginLeft",
            "marginRight",
            "preserve",
            "radixOffset",
            "spaceAbove",
            "spaceBelow",
            "tabDefault",
            "tabStops",
            "textIndent",
            "vAlign",
            "wordSpacingMaximum",
            "wordSpacingMinimum",
            "wordSpacingOptimum",
        };

        public override string className { get { return "para"; } }
        #endregion

        #region Member Variables

        public HAlign hAlign;
        /// <summary>
        /// These initial strings double as the no-template defaults in SerializeRecur: lineHeight
        /// is compared with "0pt" and the other measurements with "0in", so changing a default here
        /// means changing the matching check there.
        /// </summary>
        public Measurement lineHeight = "0pt";
        public Measurement marginLeft = "0in";
        public Measurement marginRight = "0in";
        public int orphans;
        /// <summary>
        /// Kept as text; its no-template default in SerializeRecur is "0".
        /// </summary>
        public string preserve = "0";
        public Measurement radixOffset = "0in";
        public Measurement spaceAbove = "0in";
        public Measurement spaceBelow = "0in";
        /// <summary>
        /// Null until set; SerializeRecur omits both tab fields while they are null and there is no
        /// template.
        /// </summary>
        public string tabDefault;
        public string tabStops;
        public Measurement textIndent = "0in";
        public VAlign vAlign;
        public int widows;
        #endregion

        #region Member Functions
        /// <summary>
        /// Leaves every field at its initializer value and passes no element to the base.
        /// </summary>
        public Para() { }

        public Para(XElement pElem) : base(pElem) { ApplyXAttributes(pElem); }

        /// <summary>
        /// Copies every attribute field one by one; the Measurement values are assigned, not
        /// rebuilt from text.
        /// </summary>
        public Para(Para pTemplate) : base(pTemplate)
        {
            hAlign = pTemplate.hAlign;
            lineHeight = pTemplate.lineHeight;
            marginLeft = pTemplate.marginLeft;
            marginRight = pTemplate.marginRight;
            orphans = pTemplate.orphans;
            preserve = pTemplate.preserve;
            radixOffset = pTemplate.radixOffset;
            spaceAbove = pTemplate.spaceAbove;
            spaceBelow = pTemplate.spaceBelow;
            tabDefault = pTemplate.tabDefault;
            tabStops = pTemplate.tabStops;
            textIndent = pTemplate.textIndent;
            vAlign = pTemplate.vAlign;
            widows = pTemplate.widows;
        }

        public override DOMRoots.XFANode Clone() { return new Para(this); }

        public override void ApplyXAttributes(XElement pElem)
        {
            // Receives the parsed orphans or widows value; the field is set only when parsing
            // succeeds, so bad text leaves the previous value.
            Int32 MyInt;
            XAttribute attrVal = null;

            // Unlike the integer fields, Enum.TryParse resets hAlign or vAlign to the enum default
            // when the text is not a valid name.
            if ((attrVal = pElem.Attribute("hAlign")) != null) { Enum.TryParse(attrVal.Value, out hAlign); }
            if ((attrVal = pElem.Attribute("vAlign")) != null) { Enum.TryParse(attrVal.Value, out vAlign); }
            if ((attrVal = pElem.Attribute("preserve")) != null) { preserve = attrVal.Value; }
            if ((attrVal = pElem.Attribute("tabDefault")) != null) { tabDefault = attrVal.Value; }
            if ((attrVal = pElem.Attribute("tabStops")) != null) { tabStops = attrVal.Value; }
            // Parsed with NumberStyles.Integer and XFAUtil.NFI, so surrounding white space and a
            // leading sign are accepted, but a decimal point or group separator makes parsing
            // fail.
            if (((attrVal = pElem.Attribute("orphans")) != null) && Int32.TryParse(attrVal.Value, NumberStyles.Integer, XFAUtil.NFI, out MyInt)) { orphans = MyInt; }
            if (((attrVal = pElem.Attribute("widows")) != null) && Int32.TryParse(attrVal.Value, NumberStyles.Integer, XFAUtil.NFI, out MyInt)) { widows = MyInt; }
            // Each measurement attribute builds a new Measurement from the raw text; how units are
            // read is left to Measurement.
            if ((attrVal = pElem.Attribute("lineHeight")) != null) { lineHeight = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("marginLeft")) != null) { marginLeft = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("marginRight")) != null) { marginRight = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("radixOffset")) != null) { radixOffset = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("spaceAbove")) != null) { spaceAbove = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("spaceBelow")) != null) { spaceBelow = new Measurement(attrVal.Value); }
            if ((attrVal = pElem.Attribute("textIndent")) != null) { textIndent = new Measurement(attrVal.Value); }
        }

        public override XElement SerializeRecur()
        {
            // An attribute is added when there is no template and the value differs from its field
            // default, or when there is a template and the value differs from the template's
            // value. hAlign and vAlign have no default check, so they are always written when
            // there is no template.
            XElement m = new XElement("para");

            // The cast requires TemplateRef to be a Para; with any other node type, the member
            // access throws NullReferenceException.
            if (TemplateRef == null ||
                (TemplateRef != null && hAlign != (TemplateRef as Para).hAlign))
            {
                m.Add(new XAttribute("hAlign", EnumHelpers.GetStringValue(hAlign)));
            }

            if (TemplateRef == null ||
                (TemplateRef != null && vAlign != (TemplateRef as Para).vAlign))
            {
                m.Add(new XAttribute("vAlign", EnumHelpers.GetStringValue(vAlign)));
            }

            // Without a template the check compares string forms, so it relies on
            // Measurement.ToString giving back exactly "0pt" for an unchanged default; with a
            // template it uses the Measurement inequality operator.
            if ((TemplateRef == null && lineHeight.ToString() != "0pt") ||
                (TemplateRef != null && lineHeight != (TemplateRef as Para).lineHeight))
            {
                m.Add(new XAttribute("lineHeight", lineHeight.ToString()));
            }

            if ((TemplateRef == null && marginLeft.ToString() != "0in") ||
                (TemplateRef != null && marginLeft != (TemplateRef as Para).marginLeft))
            {
                m.Add(new XAttribute("marginLeft", marginLeft.ToString()));
            }

            if ((TemplateRef == null && marginRight.ToString() != "0in") ||
                (TemplateRef != null && marginRight != (TemplateRef as Para).marginRight))
            {
                m.Add(new XAttribute("marginRight", marginRight.ToString()));
            }

            // Example: with no template, orphans 2 writes orphans="2" and orphans 0 writes
            // nothing; with a template holding 2 and this copy holding 0, orphans="0" is written.
            if ((TemplateRef == null && orphans != 0) ||
                (TemplateRef != null && orphans != (TemplateRef as Para).orphans))
            {
                m.Add(new XAttribute("orphans", orphans.ToString()));
            }

            // preserve is compared as text, so "0" and "00" count as different values.
            if ((TemplateRef == null && preserve != "0") ||
                (TemplateRef != null && preserve != (TemplateRef as Para).preserve))
            {
                m.Add(new XAttribute("preserve", preserve));
            }

            if ((TemplateRef == null && radixOffset.ToString() != "0in") ||
                (TemplateRef != null && radixOffset != (TemplateRef as Para).radixOffset))
            {
                m.Add(new XAttribute("radixOffset", radixOffset.ToString()));
            }

            if ((TemplateRef == null && spaceAbove.ToString() != "0in") ||
                (TemplateRef != null && spaceAbove != (TemplateRef as Para).spaceAbove))
            {
                m.Add(new XAttribute("spaceAbove", spaceAbove.ToString()));
            }

            if ((TemplateRef == null && spaceBelow.ToString() != "0in") ||
                (TemplateRef != null && spaceBelow != (TemplateRef as Para).spaceBelow))
            {
                m.Add(new XAttribute("spaceBelow", spaceBelow.ToString()));
            }

            // tabDefault and tabStops default to null. Untouched ones are omitted, but if the
            // template has a value and this copy holds null, an empty value is written.
            if ((TemplateRef == null && tabDefault != null) ||
                (TemplateRef != null && tabDefault != (TemplateRef as Para).tabDefault))
            {
                m.Add(new XAttribute("tabDefault", tabDefault ?? string.Empty));
            }

            if ((TemplateRef == null && tabStops != null) ||
                (TemplateRef != null && tabStops != (TemplateRef as Para).tabStops))
            {
                m.Add(new XAttribute("tabStops", tabStops ?? string.Empty));
            }

            if ((TemplateRef == null && textIndent.ToString() != "0in") ||
                (TemplateRef != null && textIndent != (TemplateRef as Para).textIndent))
            {
                m.Add(new XAttribute("textIndent", textIndent.ToString()));
            }

            if ((TemplateRef == null && widows != 0) ||
                (TemplateRef != null && widows != (TemplateRef as Para).widows))
            {
                m.Add(new XAttribute("widows", widows.ToString()));
            }

            // The base overload takes the element with its attributes added and continues from
            // there.
            return SerializeRecur(m);
        }


        #endregion

        #region IPara

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public Hyphenation Hyphenation { get { return (Hyphenation)GetNode("hyphenation"); } }

        #region IPara

        HAlign IPara.HAlign { get { return this.hAlign; } }
        /// <summary>
        /// Layout code gets measurements as floats in points through ValueInPoints; the string, int
        /// and enum members pass the stored values on unchanged.
        /// </summary>
        float IPara.LineHeight { get { return this.lineHeight.ValueInPoints; } }
        float IPara.MarginLeft { get { return this.marginLeft.ValueInPoints; } }
        float IPara.MarginRight { get { return this.marginRight.ValueInPoints; } }
        int IPara.Orphans { get { return this.orphans; } }
        string IPara.Preserve { get { return this.preserve; } }
        float IPara.RadixOffset { get { return this.radixOffset.ValueInPoints; } }
        float IPara.SpaceAbove { get { return this.spaceAbove.ValueInPoints; } }
        float IPara.SpaceBelow { get { return this.spaceBelow.ValueInPoints; } }
        string IPara.TabDefault { get { return this.tabDefault; } }
        string IPara.TabStops { get { return this.tabStops; } }
        float IPara.TextIndent { get { return this.textIndent.ValueInPoints; } }
        VAlign IPara.VAlign { get { return this.vAlign; } }
        int IPara.Widows { get { return this.widows; } }

        #endregion

        // Scripting
        public override List<string> GetProperties()
        {
            // Own names first, then the base class's names, in a new list on each call.
            List<string> rList = new List<string>();
            rList.AddRange(_properties);
            rList.AddRange(base.GetProperties());
            return rList;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {

                switch (pPropertyName)
                {
                    case "hAlign":
                        // The value is parsed twice, once to compare and once to store; layout is
                        // triggered only on a real change, so assigning the current value causes
                        // no relayout.
                        if (this.hAlign != (HAlign)(Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue))))
                        {
                            this.hAlign = (HAlign)(Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue)));
                            // If SetTriggerLayout throws, the field already holds the new value
                            // while the catch returns false.
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "lineHeight":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // A new Measurement built from the script text is compared with the stored
                        // one by the inequality operator; only a difference stores it and marks
                        // this node for layout.
                        if (this.lineHeight != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.lineHeight = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "marginLeft":
                        if (this.marginLeft != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.marginLeft = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "marginRight":
                        if (this.marginRight != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.marginRight = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    // preserve, radixOffset and tabDefault are stored without a change check and
                    // never call SetTriggerLayout.
                    case "preserve":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.preserve = JSArgConvert.ToStr(pValue.JSValue);
                        return true;

                    case "radixOffset":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.radixOffset = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                        return true;

                    case "spaceAbove":
                        if (this.spaceAbove != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.spaceAbove = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "spaceBelow":
                        if (this.spaceBelow != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.spaceBelow = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "tabDefault":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.tabDefault = JSArgConvert.ToStr(pValue.JSValue);
                        return true;

                    case "tabStops":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // tabStops compares raw strings, so text that differs only in spacing
                        // still counts as a change and triggers layout.
                        if (this.tabStops != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            this.tabStops = JSArgConvert.ToStr(pValue.JSValue);
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "textIndent":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.textIndent != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.textIndent = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "vAlign":
                        if (this.vAlign != (VAlign)(Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue))))
                        {
                            this.vAlign = (VAlign)(Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue)));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    // The three wordSpacing names accept any value and return true without storing
                    // it.
                    case "wordSpacingMaximum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "wordSpacingMinimum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    case "wordSpacingOptimum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        return true;

                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception from parsing, conversion or layout triggering ends here and
                // returns false; matched cases have already returned before the base call.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }


            // Names not matched by the switch go to the base class.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            // Membership in _properties decides; any name outside it is asked of the base class.
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            else
            {
                return base.IsXFAProperty(pPropertyName);
            }
        }

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "hAlign":
                        // Enums come back as member names and measurements through StringValue,
                        // whereas SerializeRecur writes measurements with ToString.
                        return new JSXFAVal(jsXFAType.JSString, this.hAlign.ToString());

                    case "lineHeight":
                        return new JSXFAVal(jsXFAType.JSString, this.lineHeight.StringValue);

                    case "marginLeft":
                        return new JSXFAVal(jsXFAType.JSString, this.marginLeft.StringValue);

                    case "marginRight":
                        return new JSXFAVal(jsXFAType.JSString, this.marginRight.StringValue);

                    case "preserve":
                        return new JSXFAVal(jsXFAType.JSString, this.preserve);

                    case "radixOffset":
                        return new JSXFAVal(jsXFAType.JSString, this.radixOffset.StringValue);

                    case "spaceAbove":
                        return new JSXFAVal(jsXFAType.JSString, this.spaceAbove.StringValue);

                    case "spaceBelow":
                        return new JSXFAVal(jsXFAType.JSString, this.spaceBelow.StringValue);

                    // A null tabDefault or tabStops is still typed JSString, unlike the
                    // wordSpacing cases, which return JSVoid.
                    case "tabDefault":
                        return new JSXFAVal(jsXFAType.JSString, this.tabDefault);

                    case "tabStops":
                        return new JSXFAVal(jsXFAType.JSString, this.tabStops);

                    case "textIndent":
                        return new JSXFAVal(jsXFAType.JSString, this.textIndent.StringValue);

                    case "vAlign":
                        return new JSXFAVal(jsXFAType.JSString, this.vAlign.ToString());

                    case "wordSpacingMaximum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "wordSpacingMinimum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    case "wordSpacingOptimum":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);

                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                // Any exception reads as a void value instead of reaching the script.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        #endregion
    }
}
