/*
 * Models a font node in the XFA DOM: typeface, size, scaling, letter spacing, posture, weight and
 * three line decorations, plus optional extras and fill children. Values come in from XML
 * attributes through ApplyXAttributes, from another font through the copy constructor, or from
 * scripts through SetXFAProperty. They go out through the IFont accessors, through SerializeRecur
 * back to XML, and through GetXFAProperty to scripts. SerializeRecur writes an attribute only when
 * it differs from the built-in default or, when a template node is set, from that template's
 * value. ValidateDOM makes sure a fill with a color and a color value exists before it validates
 * the children.
 */
using Mirilix.Core.XFA.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using static Mirilix.Core.XFA.Common.EnumHelpers;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// IFont is implemented explicitly. Code reading through the interface gets point values and
    /// enums, while scripting and serialization work on the public fields directly.
    /// </summary>
    internal class Font : Mirilix.Core.XFA.DOMRoots.XFANode, IFont
    {
        /// <summary>
        /// Maps the child element names a font may hold to the node types built for them. All
        /// instances share this map, and it is exposed through ChildPropertyClassTypes.
        /// </summary>
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() {
            { "extras", typeof(Extras) },
            { "fill", typeof(Fill) },
        };
        /// <summary>
        /// Names of the 15 scripting properties. Each name has a case in both SetXFAProperty and
        /// GetXFAProperty, and IsXFAProperty and GetProperties check this list before deferring to
        /// the base node.
        /// </summary>
        private static List<string> _properties = new List<string>() {
            "baselineShift",
            "fontHorizontalScale",
            "fontVerticalScale",
            "kerningMode",
            "letterSpacing",
            "lineThrough",
            "lineThroughPeriod",
            "overline",
            "overlinePeriod",
            "posture",
            "size",
            "typeface",
            "underline",
            "underlinePeriod",
            "weight",
        };
        public override string className { get { return "font"; } }

        /// <summary>
        /// These initial values are the defaults that SerializeRecur compares against when no
        /// template is set. The literal strings there ("0in", "100%", "0", "10pt", "Courier") must
        /// stay in step with these initializers, or default values will start being written out.
        /// </summary>
        public Measurement baselineShift = new Measurement("0in");
        public string fontHorizontalScale = "100%";
        public string fontVerticalScale = "100%";
        /// <summary>
        /// Enum fields have no initializer, so they start at the enum's zero value. Unlike the
        /// string and measurement fields, they are always written by SerializeRecur when there is
        /// no template.
        /// </summary>
        public KerningMode kerningMode;
        public string letterSpacing = "0";
        public LineThrough lineThrough;
        public LineThroughPeriod lineThroughPeriod;
        public LineThrough overline;
        public LineThroughPeriod overlinePeriod;
        public Posture posture;
        public Measurement size = new Measurement("10pt");
        public string typeface = "Courier";
        public LineThrough underline;
        public LineThroughPeriod underlinePeriod;
        public Weight weight;


        /// <summary>
        /// Creates a font that holds only the field defaults. ValidateDOM supplies the fill and
        /// color children later.
        /// </summary>
        public Font()
        {
        }
        /// <summary>
        /// The base constructor handles the element first; this constructor then overlays the
        /// font's own attributes. Attributes missing from pElem keep the field defaults.
        /// </summary>
        public Font(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Font(Font pTemplate) : base(pTemplate)
        {
            // Field-by-field copy. Any new attribute field must be added here, in
            // ApplyXAttributes, in SerializeRecur, in _properties and in both scripting switches.
            baselineShift = pTemplate.baselineShift;
            fontHorizontalScale = pTemplate.fontHorizontalScale;
            fontVerticalScale = pTemplate.fontVerticalScale;
            kerningMode = pTemplate.kerningMode;
            letterSpacing = pTemplate.letterSpacing;
            lineThrough = pTemplate.lineThrough;
            lineThroughPeriod = pTemplate.lineThroughPeriod;
            overline = pTemplate.overline;
            overlinePeriod = pTemplate.overlinePeriod;
            posture = pTemplate.posture;
            size = pTemplate.size;
            typeface = pTemplate.typeface;
            underline = pTemplate.underline;
            underlinePeriod = pTemplate.underlinePeriod;
            weight = pTemplate.weight;
        }
        /// <summary>
        /// Builds the clone through the copy constructor, so it carries this font's attribute
        /// values.
        /// </summary>
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new Font(this);
        }
        /// <summary>
        /// Each attribute is applied only when present, so an absent attribute leaves its field as
        /// it was. The enum fields are passed straight to TryParse as out arguments, so a value
        /// that matches no member and is not numeric resets that field to the enum's zero value.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("kerningMode")) != null)
            {
                // This TryParse overload is case-sensitive and also accepts numeric text: "0"
                // parses to the value 0 whether or not a member is named for it.
                Enum.TryParse<KerningMode>(attr.Value, out kerningMode);
            }
            if ((attr = pElem.Attribute("lineThrough")) != null)
            {
                // Decoration values are matched after an underscore is added, so the attribute
                // text "x" is looked up as "_x". The same prefix is used for overline, for
                // underline, and in SetXFAProperty.
                Enum.TryParse<LineThrough>("_" + attr.Value, out lineThrough);
            }
            if ((attr = pElem.Attribute("lineThroughPeriod")) != null)
            {
                Enum.TryParse<LineThroughPeriod>(attr.Value, out lineThroughPeriod);
            }
            if ((attr = pElem.Attribute("overline")) != null)
            {
                Enum.TryParse<LineThrough>("_" + attr.Value, out overline);
            }
            if ((attr = pElem.Attribute("overlinePeriod")) != null)
            {
                Enum.TryParse<LineThroughPeriod>(attr.Value, out overlinePeriod);
            }
            if ((attr = pElem.Attribute("posture")) != null)
            {
                Enum.TryParse<Posture>(attr.Value, out posture);
            }
            if ((attr = pElem.Attribute("underline")) != null)
            {
                Enum.TryParse<LineThrough>("_" + attr.Value, out underline);
            }
            if ((attr = pElem.Attribute("underlinePeriod")) != null)
            {
                Enum.TryParse<LineThroughPeriod>(attr.Value, out underlinePeriod);
            }
            if ((attr = pElem.Attribute("weight")) != null)
            {
                Enum.TryParse<Weight>(attr.Value, out weight);
            }
            // Scale, spacing and typeface text is stored exactly as written, with no parsing or
            // range check.
            if ((attr = pElem.Attribute("fontHorizontalScale")) != null)
            {
                fontHorizontalScale = attr.Value;
            }
            if ((attr = pElem.Attribute("fontVerticalScale")) != null)
            {
                fontVerticalScale = attr.Value;
            }
            if ((attr = pElem.Attribute("letterSpacing")) != null)
            {
                letterSpacing = attr.Value;
            }
            if ((attr = pElem.Attribute("typeface")) != null)
            {
                typeface = attr.Value;
            }
            // The measurement is rebuilt from the attribute text and replaces the default
            // instance.
            if ((attr = pElem.Attribute("baselineShift")) != null)
            {
                baselineShift = new Measurement(attr.Value);
            }
            if ((attr = pElem.Attribute("size")) != null)
            {
                size = new Measurement(attr.Value);
            }
        }
        /// <summary>
        /// Tells the base node which child elements are properties and which types to build for
        /// them.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }
        /// <summary>
        /// Both child accessors return null when the child is absent or of another type, because of
        /// the as cast.
        /// </summary>
        public Extras Extras { get { return GetNode("extras") as Extras; } }
        public Mirilix.Core.XFA.DOMHierarchy.Fill Fill { get { return GetNode("fill") as Mirilix.Core.XFA.DOMHierarchy.Fill; } }
        #region IFont members
        float IFont.BaselineShiftPts { get { return baselineShift.ValueInPoints; } }
        /// <summary>
        /// Null when either the fill child or its color child is missing; otherwise the color's
        /// Value list. After ValidateDOM has run, both children exist.
        /// </summary>
        IReadOnlyList<int> IFont.Fill { get { return Fill == null || Fill.Color == null ? null : Fill.Color.Value; } }
        /// <summary>
        /// Always reports visible, regardless of any fill child.
        /// </summary>
        Presence IFont.FillPresence { get { return Presence.visible; } }
        string IFont.FontHorizontalScale { get { return fontHorizontalScale; } }
        string IFont.FontVerticalScale { get { return fontVerticalScale; } }
        KerningMode IFont.KerningMode { get { return kerningMode; } }
        string IFont.LetterSpacing { get { return letterSpacing; } }
        LineThrough IFont.LineThrough { get { return lineThrough; } }
        LineThroughPeriod IFont.LineThroughPeriod { get { return lineThroughPeriod; } }
        LineThrough IFont.Overline { get { return overline; } }
        LineThroughPeriod IFont.OverlinePeriod { get { return overlinePeriod; } }
        Posture IFont.Posture { get { return posture; } }
        float IFont.SizePts { get { return size.ValueInPoints; } }
        string IFont.Typeface { get { return typeface; } }
        LineThrough IFont.Underline { get { return underline; } }
        LineThroughPeriod IFont.UnderlinePeriod { get { return underlinePeriod; } }
        Weight IFont.Weight { get { return weight; } }
        #endregion
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, each test reads: (no template and the value
        /// differs from the default) or (template present and the value differs from the
        /// template's). Without a template, string and measurement attributes equal to their
        /// defaults are left out, but enum attributes have no default test and are always written.
        /// With a template, only values that differ from it are written.
        /// </summary>
        public override XElement SerializeRecur()
        {
            var elem = new XElement("font");
            // Against the default, the measurement's ToString text is compared with "0in". Against
            // a template, the two Measurement values are compared with !=.
            if (TemplateRef == null && baselineShift.ToString() != "0in" || TemplateRef != null && baselineShift != (TemplateRef as Font).baselineShift)
            {
                elem.Add(new XAttribute("baselineShift", baselineShift.ToString()));
            }
            if (TemplateRef == null && fontHorizontalScale != "100%" || TemplateRef != null && fontHorizontalScale != (TemplateRef as Font).fontHorizontalScale)
            {
                elem.Add(new XAttribute("fontHorizontalScale", fontHorizontalScale.ToString()));
            }
            if (TemplateRef == null && fontVerticalScale != "100%" || TemplateRef != null && fontVerticalScale != (TemplateRef as Font).fontVerticalScale)
            {
                elem.Add(new XAttribute("fontVerticalScale", fontVerticalScale.ToString()));
            }
            // When TemplateRef is set it must be a Font, because every template branch reads the
            // field through an as cast to Font.
            if (TemplateRef == null || TemplateRef != null && kerningMode != (TemplateRef as Font).kerningMode)
            {
                elem.Add(new XAttribute("kerningMode", EnumHelpers.GetStringValue(kerningMode)));
            }
            if (TemplateRef == null && letterSpacing != "0" || TemplateRef != null && letterSpacing != (TemplateRef as Font).letterSpacing)
            {
                elem.Add(new XAttribute("letterSpacing", letterSpacing.ToString()));
            }
            if (TemplateRef == null || TemplateRef != null && lineThrough != (TemplateRef as Font).lineThrough)
            {
                elem.Add(new XAttribute("lineThrough", EnumHelpers.GetStringValue(lineThrough)));
            }
            if (TemplateRef == null || TemplateRef != null && lineThroughPeriod != (TemplateRef as Font).lineThroughPeriod)
            {
                elem.Add(new XAttribute("lineThroughPeriod", EnumHelpers.GetStringValue(lineThroughPeriod)));
            }
            if (TemplateRef == null || TemplateRef != null && overline != (TemplateRef as Font).overline)
            {
                elem.Add(new XAttribute("overline", EnumHelpers.GetStringValue(overline)));
            }
            if (TemplateRef == null || TemplateRef != null && overlinePeriod != (TemplateRef as Font).overlinePeriod)
            {
                elem.Add(new XAttribute("overlinePeriod", EnumHelpers.GetStringValue(overlinePeriod)));
            }
            // Example: with no template, a size whose text is "10pt" is left out, while "12pt" is
            // written as size="12pt".
            if (TemplateRef == null && size.ToString() != "10pt" || TemplateRef != null && size != (TemplateRef as Font).size)
            {
                elem.Add(new XAttribute("size", size.ToString()));
            }
            if (TemplateRef == null || TemplateRef != null && posture != (TemplateRef as Font).posture)
            {
                elem.Add(new XAttribute("posture", EnumHelpers.GetStringValue(posture)));
            }
            // A template-less font whose typeface is "Courier" matches the field default, so it
            // gets no typeface attribute.
            if (TemplateRef == null && typeface != "Courier" || TemplateRef != null && typeface != (TemplateRef as Font).typeface)
            {
                elem.Add(new XAttribute("typeface", typeface.ToString()));
            }
            if (TemplateRef == null || TemplateRef != null && underline != (TemplateRef as Font).underline)
            {
                elem.Add(new XAttribute("underline", EnumHelpers.GetStringValue(underline)));
            }
            if (TemplateRef == null || TemplateRef != null && underlinePeriod != (TemplateRef as Font).underlinePeriod)
            {
                elem.Add(new XAttribute("underlinePeriod", EnumHelpers.GetStringValue(underlinePeriod)));
            }
            if (TemplateRef == null || TemplateRef != null && weight != (TemplateRef as Font).weight)
            {
                elem.Add(new XAttribute("weight", EnumHelpers.GetStringValue(weight)));
            }
            // Hands the element, with its attributes in place, to the overload that completes
            // serialization.
            return SerializeRecur(elem);
        }

        public override void ValidateDOM()
        {
            // Order matters here. Each step creates what the next one dereferences: first the
            // fill, then its color, then the color value.
            if (Fill == null)
            {
                nodes.append(new Fill());
            }
            if (Fill.Color == null)
            {
                Fill.nodes.append(new Color());
            }
            if (Fill.Color.value == null)
            {
                // A missing color value defaults to the string "0,0,0"; an existing value is kept.
                Fill.Color.value = "0,0,0";
            }
            // Recurses into each child node once this node's own defaults are in place.
            foreach (var subNode in XFANodes)
            {
                subNode.ValidateDOM();
            }
        }
        #region XFA Scripting
        /// <summary>
        /// Builds a new list with this font's names first and the base node's names after them.
        /// Callers can change the list without affecting _properties.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> propList = new List<string>();
            propList.AddRange(_properties);
            propList.AddRange(base.GetProperties());
            return propList;
        }
        /// <summary>
        /// Returns true when a font property is handled and false when any exception is raised
        /// inside the switch; unknown names go to the base node. Size, typeface, both scales,
        /// letter spacing, baseline shift, posture and weight are compared first and call
        /// SetTriggerLayout only when the value changes. The decoration properties are assigned
        /// unconditionally and notify the parent container, if there is one.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "baselineShift":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // The Measurement is built twice from the same script text: once for the
                        // comparison and once for the assignment.
                        if (this.baselineShift != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            baselineShift = new Measurement(JSArgConvert.ToStr(pValue.JSValue));

                            // Reached only when the value changed, so setting the same value again
                            // requests no layout.
                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "fontHorizontalScale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.fontHorizontalScale != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            fontHorizontalScale = JSArgConvert.ToStr(pValue.JSValue);

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "fontVerticalScale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.fontVerticalScale != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            fontVerticalScale = JSArgConvert.ToStr(pValue.JSValue);

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    // Enum.Parse runs twice. A name matching no member throws during the
                    // comparison, before the field is touched.
                    case "kerningMode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.kerningMode != (KerningMode)Enum.Parse(typeof(KerningMode), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.kerningMode = (KerningMode)Enum.Parse(typeof(KerningMode), JSArgConvert.ToStr(pValue.JSValue));
                        }
                        return true;
                    case "letterSpacing":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.letterSpacing != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            this.letterSpacing = JSArgConvert.ToStr(pValue.JSValue);

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "lineThrough":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Enum.Parse throws on a name matching no member, unlike the TryParse in
                        // ApplyXAttributes. The catch turns that into a false return and leaves
                        // the field unchanged.
                        this.lineThrough = (LineThrough)Enum.Parse(typeof(LineThrough), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        // The parent container is notified even when the value did not change. A
                        // font without a parent container is updated with no notification.
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "lineThroughPeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.lineThroughPeriod = (LineThroughPeriod)Enum.Parse(typeof(LineThroughPeriod), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "overline":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.overline = (LineThrough)Enum.Parse(typeof(LineThrough), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "overlinePeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.overlinePeriod = (LineThroughPeriod)Enum.Parse(typeof(LineThroughPeriod), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "posture":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.posture != (Posture)Enum.Parse(typeof(Posture), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.posture = (Posture)Enum.Parse(typeof(Posture), JSArgConvert.ToStr(pValue.JSValue));

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "size":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.size != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.size = new Measurement(JSArgConvert.ToStr(pValue.JSValue));

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "typeface":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.typeface != JSArgConvert.ToStr(pValue.JSValue))
                        {
                            this.typeface = JSArgConvert.ToStr(pValue.JSValue);

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "underline":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.underline = (LineThrough)Enum.Parse(typeof(LineThrough), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "underlinePeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.underlinePeriod = (LineThroughPeriod)Enum.Parse(typeof(LineThroughPeriod), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null)
                        {
                            this.ParentContainer.TriggerPropertyChangeEvent();
                        }
                        return true;
                    case "weight":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (this.weight != (Weight)Enum.Parse(typeof(Weight), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.weight = (Weight)Enum.Parse(typeof(Weight), JSArgConvert.ToStr(pValue.JSValue));

                            base.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                }
            }
            catch (Exception e)
            {
                // Any exception in a font case ends here, including one raised while triggering
                // layout, and the name does not fall through to the base node.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            // Reached only for names that no case matched. This call is outside the try, so
            // exceptions from the base setter reach the caller.
            return base.SetXFAProperty(pPropertyName, pValue);
        }
        /// <summary>
        /// Answers from the local list first and lets the base node decide for inherited names.
        /// </summary>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }

            return base.IsXFAProperty(pPropertyName);
        }
        /// <summary>
        /// Every font property is returned as a JSString. The three decoration enums go through
        /// GetStringValue, while the period enums, kerningMode, posture and weight return their
        /// member names through ToString. Measurements return their StringValue.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "baselineShift":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.baselineShift.StringValue);
                    case "fontHorizontalScale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.fontHorizontalScale);
                    case "fontVerticalScale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.fontVerticalScale);
                    case "kerningMode":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.kerningMode.ToString());
                    case "letterSpacing":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.letterSpacing);
                    case "lineThrough":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.lineThrough.GetStringValue());
                    case "lineThroughPeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.lineThroughPeriod.ToString());
                    case "overline":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.overline.GetStringValue());
                    case "overlinePeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.overlinePeriod.ToString());
                    case "posture":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.posture.ToString());
                    case "size":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.size.StringValue);
                    case "typeface":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.typeface);
                    case "underline":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.underline.GetStringValue());
                    case "underlinePeriod":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.underlinePeriod.ToString());
                    case "weight":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.weight.ToString());
                    // The base lookup runs inside the try, so its exceptions are also caught and
                    // reported as JSVoid.
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // On failure the script receives a void value instead of an exception.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }

        }
        #endregion
    }
}
