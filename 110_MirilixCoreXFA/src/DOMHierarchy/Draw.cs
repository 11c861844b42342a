/*
 * Represents an XFA draw element: a container whose layout attributes (position, size limits,
 * alignment, presence, rotation, locale) are parsed from XML, written back on serialization only
 * where they differ from a template node, and read or set by form scripts by name.
 * Single-occurrence children such as font, para, ui and value are reached through typed getters
 * over GetNode. CreateLayoutElement picks a layout object from the ui widget and the value
 * content. ValidateDOM adds default font, keep, margin and para children. Script setters that
 * change geometry or presence call the form's SetTriggerLayout, and alignment or rawValue changes
 * raise a property-change event instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*
     *  <draw usehref="" anchorType={"topLeft"} aspect={"fit", "actual", "height", "none", "width"} class={ACORD} colSpan={integer} h={measurement} hAlign={"left", "center", "justify", "justifyAll", "radix", "right"} id={ID} layout={"position", "lr-tb", "rl-row", "rl-tb", "row", "table", "tb"} locale={string} maxH={measurement} maxW={measurement} minH={measurement} minW={measurement} name={cs_name} presence={"visibile", "hidden", "inactive", "invisible"} relevant={string} rotate={0, 90, 180, 270} w={measurement} x={measurement} y={measurement}>
     *      <assist>
     *      <border>
     *      <caption>
     *      <desc>
     *      <extras>
     *      <font>
     *      <keep>
     *      <margin>
     *      <para>
     *      <traversal>
     *      <ui>
     *      <value>
     *      <setProperty>*
     *  </draw>
     */
    internal class Draw : Container
    {
        #region Member Variables

        /// <summary>
        /// Single-occurrence child properties keyed by element name; the typed getters below look
        /// these names up through GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            {"assist", typeof(Assist)},
            {"border", typeof(Border)},
            {"caption", typeof(Caption)},
            {"desc", typeof(Desc)},
            {"extras", typeof(Extras)},
            {"font", typeof(Font)},
            {"keep", typeof(Keep)},
            {"margin", typeof(Margin)},
            {"para", typeof(Para)},
            {"traversal", typeof(Traversal)},
            {"ui", typeof(Ui)},
            {"value", typeof(Value)}
        };

        /// <summary>
        /// Repeatable children; setProperty is the only kind listed.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            {"setProperty", typeof(SetProperty)}
        };

        /// <summary>
        /// Names handled by the scripting accessors here; SetXFAProperty passes any other name to
        /// the base class. rawValue, hAlign and vAlign have no field of their own and are read from
        /// or written to the Value and Para children. {default} is listed but cannot be got or set.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "{default}",
            "anchorType",
            "colSpan",
            "h",
            "hAlign",
            "locale",
            "maxH",
            "maxW",
            "minH",
            "minW",
            "presence",
            "rawValue",
            "relevant",
            "rotate",
            "vAlign",
            "w",
            "x",
            "y"
        };

        public AnchorType anchorType;
        /// <summary>
        /// colSpan starts at 1, and without a template it is serialized only when it is not 1.
        /// </summary>
        public int colSpan = 1;
        public Measurement h = 0.0f;
        public HAlign hAlign;
        /// <summary>
        /// Null means no locale of its own; the Locale property then looks to the nearest SubForm
        /// ancestor.
        /// </summary>
        private string locale;
        /// <summary>
        /// Maximum sizes start unbounded at positive infinity; minimums, size and position start at
        /// zero.
        /// </summary>
        public Measurement maxH = float.PositiveInfinity;
        public Measurement maxW = float.PositiveInfinity;
        public Measurement minH = 0.0f;
        public Measurement minW = 0.0f;
        public Presence presence;
        public RotateAngle rotate;
        public Measurement w = 0.0f;
        public Measurement x = 0.0f;
        public Measurement y = 0.0f;

        #endregion Member Variables

        #region Constructors

        public Draw(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies each attribute field one by one, including relevant, which is declared in a base
        /// type; a field added to Draw must also be copied here or clones lose it.
        /// </summary>
        public Draw(Draw pDraw)
            : base(pDraw)
        {
            anchorType = pDraw.anchorType;
            colSpan = pDraw.colSpan;
            h = pDraw.h;
            hAlign = pDraw.hAlign;
            locale = pDraw.locale;
            maxH = pDraw.maxH;
            maxW = pDraw.maxW;
            minH = pDraw.minH;
            minW = pDraw.minW;
            presence = pDraw.presence;
            relevant = pDraw.relevant;
            rotate = pDraw.rotate;
            w = pDraw.w;
            x = pDraw.x;
            y = pDraw.y;
        }

        #endregion Constructors

        #region Properties

        public override string className
        {
            get { return "draw"; }
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get { return _childrenClassKeys; }
        }

        /// <summary>
        /// Typed accessors for the property children; each casts what GetNode returns for its
        /// element name.
        /// </summary>
        public Assist Assist
        {
            get { return (Assist) GetNode("assist"); }
        }

        public Border Border
        {
            get { return (Border) GetNode("border"); }
        }

        public Caption Caption
        {
            get { return (Caption) GetNode("caption"); }
        }

        public Desc Desc
        {
            get { return (Desc) GetNode("desc"); }
        }

        public Extras Extras
        {
            get { return (Extras) GetNode("extras"); }
        }

        public Font Font
        {
            get { return (Font) GetNode("font"); }
        }

        public Keep Keep
        {
            get { return (Keep) GetNode("keep"); }
        }

        public Margin Margin
        {
            get { return (Margin) GetNode("margin"); }
        }

        public Para Para
        {
            get { return (Para) GetNode("para"); }
        }

        public Traversal Traversal
        {
            get { return (Traversal) GetNode("traversal"); }
        }

        public Ui Ui
        {
            get { return (Ui) GetNode("ui"); }
        }

        public Value Value
        {
            get { return (Value) GetNode("value"); }
        }

        #endregion Properties

        #region Functions

        public override XFANode Clone()
        {
            return new Draw(this);
        }

        /// <summary>
        /// Attributes that are absent leave their field untouched. An unparseable enum name resets
        /// that field to its enum default, because Enum.TryParse writes default on failure. An
        /// unparseable colSpan leaves colSpan as it was. rotate is parsed as an underscore plus the
        /// attribute text, so "90" is looked up as "_90".
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            int val;
            XAttribute attr;

            // anchorType AnchorType
            if ((attr = pElem.Attribute("anchorType")) != null) Enum.TryParse(attr.Value, out anchorType);
            // hAlign HAlign
            if ((attr = pElem.Attribute("hAlign")) != null) Enum.TryParse(attr.Value, out hAlign);
            // presence Presence
            if ((attr = pElem.Attribute("presence")) != null) Enum.TryParse(attr.Value, out presence);
            // rotate 0|90|180|270
            if ((attr = pElem.Attribute("rotate")) != null) Enum.TryParse("_" + attr.Value, out rotate);
            // colSpan Int
            if ((attr = pElem.Attribute("colSpan")) != null)
                if (int.TryParse(attr.Value, NumberStyles.Integer, XFAUtil.NFI, out val))
                    colSpan = val;
            // locale String
            if ((attr = pElem.Attribute("locale")) != null) locale = attr.Value;
            // relevant String
            if ((attr = pElem.Attribute("relevant")) != null) relevant = attr.Value;
            // x Measurement
            if ((attr = pElem.Attribute("x")) != null) x = new Measurement(attr.Value);
            // y Measurement
            if ((attr = pElem.Attribute("y")) != null) y = new Measurement(attr.Value);
            // h Measurement
            if ((attr = pElem.Attribute("h")) != null) h = new Measurement(attr.Value);
            // w Measurement
            if ((attr = pElem.Attribute("w")) != null) w = new Measurement(attr.Value);
            // maxH Measurement
            if ((attr = pElem.Attribute("maxH")) != null) maxH = new Measurement(attr.Value);
            // maxW Measurement
            if ((attr = pElem.Attribute("maxW")) != null) maxW = new Measurement(attr.Value);
            // minH Measurement
            if ((attr = pElem.Attribute("minH")) != null) minH = new Measurement(attr.Value);
            // minW Measurement
            if ((attr = pElem.Attribute("minW")) != null) minW = new Measurement(attr.Value);
        }

        public override LayoutElement CreateLayoutElement(bool isRoot)
        {
            // Only visible and invisible draws get a layout element; any other presence returns
            // null and the draw is not laid out.
            if (presence != Presence.visible && presence != Presence.invisible) return null;
            // Print-only draws are laid out as hidden while the layout element is initialized;
            // the stored presence is put back afterwards.
            var storedPresence = presence;
            if (IsPrintOnly)
                presence = Presence.hidden;

            LayoutElement retElem = null;

            // The ui widget makes a first choice: an ImageEdit yields an image layout and a
            // TextEdit yields a text layout.
            if (Ui != null)
            {
                if (Ui.OneOfChild is ImageEdit)
                    retElem = new ImageEditDLC(this);
                else if (Ui.OneOfChild is TextEdit)
                    retElem = new TextEditDLC(this);
            }

            // A recognised value content overrides the ui choice. For example, an ImageEdit ui
            // with a Text value ends up as a TextEditDLC, and a Line value gives a LineDLC
            // whatever the ui is.
            if (Value != null)
            {
                if (Value.OneOfChild is Line)
                    retElem = new LineDLC(this);
                else if (Value.OneOfChild is Arc)
                    retElem = new ArcDLC(this);
                else if (Value.OneOfChild is Rectangle)
                    retElem = new RectangleDLC(this);
                else if (Value.OneOfChild is Text || Value.OneOfChild is ExData)
                    retElem = new TextEditDLC(this);
                else if (Value.OneOfChild is XFAImage)
                    retElem = new ImageEditDLC(this);
            }

            // When neither the ui nor the value matched, the draw is laid out as text.
            if (retElem == null)
                retElem = new TextEditDLC(this);

            // Initialize runs while a print-only draw still reads as hidden; presence is restored
            // only after it returns.
            retElem.Initialize();
            presence = storedPresence;
            return retElem;
        }

        /// <summary>
        /// Returns the draw's own locale, otherwise the Locale of the first SubForm found walking
        /// up through parents, otherwise "en-US" when no SubForm ancestor exists.
        /// </summary>
        public String Locale
        {
            get
            {
                if (locale != null)
                    return locale;

                // Trace to parent SubForm that has a locale property
                var node = (XFATreeNode) this;
                while ((node = node.parent) != null)
                    if (node is SubForm)
                        return (node as SubForm).Locale;

                return "en-US";
            }
        }

        /// <summary>
        /// A draw whose name is null or empty counts as transparent.
        /// </summary>
        public override bool IsTransparent
        {
            get { return string.IsNullOrEmpty(_name); }
        }

        /// <summary>
        /// Each attribute is written when it differs from the template node's value. Without a
        /// template, anchorType, presence and rotate are always written, while the other attributes
        /// are written only when set: colSpan other than 1, a measurement with a non-null
        /// StringValue, or a non-null string. If TemplateRef is not a Draw, the ?. access gives
        /// null, so the enum and integer attributes compare as different and are written.
        /// </summary>
        public override XElement SerializeRecur()
        {
            var res = new XElement("draw");
            if (TemplateRef == null ||
                (TemplateRef != null && anchorType != (TemplateRef as Draw)?.anchorType))
                res.Add(new XAttribute("anchorType", anchorType.GetStringValue()));
            if (TemplateRef == null && colSpan != 1 ||
                (TemplateRef != null && colSpan != (TemplateRef as Draw)?.colSpan))
                res.Add(new XAttribute("colSpan", colSpan.ToString()));
            // Without a template, a measurement is written only when its StringValue is non-null.
            if (TemplateRef == null && h.StringValue != null ||
                (TemplateRef != null && h != (TemplateRef as Draw)?.h))
                res.Add(new XAttribute("h", h.ToString()));
            // locale is never written while null, even when the template has one.
            if (locale != null)
                if (TemplateRef == null || locale != (TemplateRef as Draw)?.locale)
                    res.Add(new XAttribute("locale", locale));
            if (TemplateRef == null && maxH.StringValue != null ||
                (TemplateRef != null && maxH != (TemplateRef as Draw)?.maxH))
                res.Add(new XAttribute("maxH", maxH.ToString()));
            if (TemplateRef == null && maxW.StringValue != null ||
                (TemplateRef != null && maxW != (TemplateRef as Draw)?.maxW))
                res.Add(new XAttribute("maxW", maxW.ToString()));
            if (TemplateRef == null && minH.StringValue != null ||
                (TemplateRef != null && minH != (TemplateRef as Draw)?.minH))
                res.Add(new XAttribute("minH", minH.ToString()));
            if (TemplateRef == null && minW.StringValue != null ||
                (TemplateRef != null && minW != (TemplateRef as Draw)?.minW))
                res.Add(new XAttribute("minW", minW.ToString()));
            // always add presence so that we can modify it in the Template and scripting
            if (TemplateRef == null ||
                (TemplateRef != null && presence != (TemplateRef as Draw)?.presence))
                res.Add(new XAttribute("presence", presence.GetStringValue()));
            // relevant is also written when it differs from the template's value and is null here,
            // in which case an empty value is written.
            if (TemplateRef == null && relevant != null ||
                (TemplateRef != null && relevant != (TemplateRef as Draw)?.relevant))
                res.Add(new XAttribute("relevant", relevant ?? string.Empty));
            if (TemplateRef == null ||
                (TemplateRef != null && rotate != (TemplateRef as Draw)?.rotate))
                res.Add(new XAttribute("rotate", rotate.GetStringValue()));
            if (TemplateRef == null && w.StringValue != null ||
                (TemplateRef != null && w != (TemplateRef as Draw)?.w))
                res.Add(new XAttribute("w", w.ToString()));
            if (TemplateRef == null && x.StringValue != null ||
                (TemplateRef != null && x != (TemplateRef as Draw)?.x))
                res.Add(new XAttribute("x", x.ToString()));
            if (TemplateRef == null && y.StringValue != null ||
                (TemplateRef != null && y != (TemplateRef as Draw)?.y))
                res.Add(new XAttribute("y", y.ToString()));
            // Passes the element, with its attributes already attached, to the base overload.
            return SerializeRecur(res);
        }

        /// <summary>
        /// Adds a default Font, Keep, Margin or Para for each one that is missing, then calls
        /// ValidateDOM on each node in XFANodes.
        /// </summary>
        public override void ValidateDOM()
        {
            // Insert default children nodes if they don't exist 
            if (Font == null)
                nodes.append(new Font());
            if (Keep == null)
                nodes.append(new Keep());
            if (Margin == null)
                nodes.append(new Margin());
            if (Para == null)
                nodes.append(new Para());
            foreach (XFANode child in XFANodes)
                child.ValidateDOM();
        }

        /// <summary>
        /// Own property names come first, followed by the base class's.
        /// </summary>
        public override List<string> GetProperties()
        {
            var proplist = new List<string>();
            proplist.AddRange(_properties);
            proplist.AddRange(base.GetProperties());
            return proplist;
        }

        /// <summary>
        /// Names outside _properties go to the base class. For a listed name the method returns
        /// true unless parsing throws, and this includes {default}, which is only logged.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            if (!_properties.Contains(pPropertyName))
                return base.SetXFAProperty(pPropertyName, pValue);

            try
            {
                switch (pPropertyName)
                {
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
                        break;
                    case "anchorType":
                        // Each geometry setter parses the value once to compare and again to
                        // store. Only an actual change calls SetTriggerLayout, so setting the same
                        // value again does nothing.
                        if (anchorType != (AnchorType) Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            anchorType = (AnchorType) Enum.Parse(typeof(AnchorType), JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "colSpan":
                        if (colSpan != int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI))
                        {
                            colSpan = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "h":
                        if (h != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            h = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "hAlign":
                        // hAlign and vAlign are stored on the Para child, which is appended first
                        // if absent. A change raises a property-change event rather than a
                        // relayout.
                        if (Para == null) _nodes.append(new Para());
                        if (Para.hAlign != (HAlign) Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            Para.hAlign = (HAlign) Enum.Parse(typeof(HAlign), JSArgConvert.ToStr(pValue.JSValue));
                            TriggerPropertyChangeEvent();
                        }
                        break;
                    case "locale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // locale is stored without a relayout or a change event.
                        locale = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "maxH":
                        if (maxH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            maxH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "maxW":
                        if (maxW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            maxW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "minH":
                        if (minH != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            minH = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "minW":
                        if (minW != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            minW = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "presence":
                        if (presence !=
                            (Presence) Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            presence =
                                (Presence) Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    // rawValue always fires a property-change event, even when the text is
                    // unchanged.
                    case "rawValue":
                        var rawVal = JSArgConvert.ToStr(pValue.JSValue);
                        // Makes sure a Value node exists before its content is written; an
                        // existing Value keeps its current content type.
                        BuildValueByType();
                        Value.OneOfChildPCData = rawVal;
                        TriggerPropertyChangeEvent();
                        break;
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        relevant = JSArgConvert.ToStr(pValue.JSValue);
                        break;
                    case "rotate":
                        // The angle is reduced modulo 360 and then looked up as an
                        // underscore-prefixed enum name. For example, 450 becomes 90 and is looked
                        // up as "_90". A negative angle such as -90 stays -90, giving "_-90".
                        // Enum.Parse throws for any result with no matching member, and the catch
                        // then returns false.
                        var rotateAngle = short.Parse(JSArgConvert.ToStr(pValue.JSValue))%360;
                        if (rotate != (RotateAngle) Enum.Parse(typeof(RotateAngle), "_" + rotateAngle))
                        {
                            rotate = (RotateAngle) Enum.Parse(typeof(RotateAngle), "_" + rotateAngle);
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "vAlign":
                        if (Para == null) _nodes.append(new Para());
                        if (Para.vAlign != (VAlign) Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            Para.vAlign = (VAlign) Enum.Parse(typeof(VAlign), JSArgConvert.ToStr(pValue.JSValue));
                            TriggerPropertyChangeEvent();
                        }
                        break;
                    case "w":
                        if (w != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            w = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "x":
                        if (x != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            x = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                    case "y":
                        if (y != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            y = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        break;
                }
                // Reached for every listed name whose parsing succeeded, whether or not anything
                // changed.
                return true;
            }
            catch (Exception)
            {
                // Parse failures land here. The field keeps its old value because each assignment
                // happens only after its value is parsed.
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

        /// <summary>
        /// Values come back as JS strings. Enums use their member names, except rotate, which uses
        /// GetStringValue; measurements use StringValue. hAlign and vAlign are void when there is
        /// no Para, while locale, relevant and rawValue fall back to an empty string.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "{default}":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " not gettable");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "anchorType":
                        return new JSXFAVal(jsXFAType.JSString, anchorType.ToString());
                    case "colSpan":
                        return new JSXFAVal(jsXFAType.JSString, colSpan.ToString());
                    case "h":
                        return new JSXFAVal(jsXFAType.JSString, h.StringValue);
                    case "hAlign":
                        if (Para != null)
                            return new JSXFAVal(jsXFAType.JSString, Para.hAlign.ToString());
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "locale":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        if (locale != null)
                            return new JSXFAVal(jsXFAType.JSString, locale.ToString());
                        return new JSXFAVal(jsXFAType.JSString, string.Empty);
                    case "maxH":
                        return new JSXFAVal(jsXFAType.JSString, maxH.StringValue);
                    case "maxW":
                        return new JSXFAVal(jsXFAType.JSString, maxW.StringValue);
                    case "minH":
                        return new JSXFAVal(jsXFAType.JSString, minH.StringValue);
                    case "minW":
                        return new JSXFAVal(jsXFAType.JSString, minW.StringValue);
                    case "presence":
                        return new JSXFAVal(jsXFAType.JSString, presence.ToString());
                    case "rawValue":
                        if (Value != null)
                            return new JSXFAVal(jsXFAType.JSString, Value.OneOfChildPCData);
                        return new JSXFAVal(jsXFAType.JSString, string.Empty);
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        if (relevant != null)
                            return new JSXFAVal(jsXFAType.JSString, relevant.ToString());
                        return new JSXFAVal(jsXFAType.JSString, string.Empty);
                    case "rotate":
                        return new JSXFAVal(jsXFAType.JSString, rotate.GetStringValue());
                    case "vAlign":
                        if (Para != null)
                            return new JSXFAVal(jsXFAType.JSString, Para.vAlign.ToString());
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "w":
                        return new JSXFAVal(jsXFAType.JSString, w.StringValue);
                    case "x":
                        return new JSXFAVal(jsXFAType.JSString, x.StringValue);
                    case "y":
                        return new JSXFAVal(jsXFAType.JSString, y.StringValue);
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

        /// <summary>
        /// Creates a Value only when none exists. Its content child follows the ui: a Text when
        /// there is no ui, no ui child or a TextEdit, and an XFAImage for an ImageEdit. Any other
        /// ui widget leaves the new Value with no content child.
        /// </summary>
        private void BuildValueByType()
        {
            // Create Value node and required children
            if (Value != null)
                return;
            var val = new Value();
            if (Ui == null || Ui.OneOfChild == null || Ui.OneOfChild is TextEdit)
            {
                var oc = new Text();
                val.nodes.append(oc);
            }
            else if (Ui.OneOfChild is ImageEdit)
            {
                var oc = new XFAImage();
                val.nodes.append(oc);
            }
            // The new Value is attached to the draw only after its content child is in place.
            nodes.append(val);
        }

        #endregion Functions
    }
}
