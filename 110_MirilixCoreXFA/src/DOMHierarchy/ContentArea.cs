/*
 * Defines the XFA node classes for the contentArea, corner, dateTimeEdit, defaultUi, desc and
 * digestMethod elements. Each node is built from an XElement, whose constructor calls
 * ApplyXAttributes to read attributes into fields, or is copied through its copy constructor,
 * which Clone uses. SerializeRecur rebuilds the element, skipping an attribute when a TemplateRef
 * node holds the same value, then hands the element to the base SerializeRecur(XElement) overload.
 * Script access goes through GetProperties, IsXFAProperty, SetXFAProperty and GetXFAProperty (and
 * GetMethods and ExecMethod for desc): each handles its own names first and passes any other name
 * to the base class. Named child nodes are looked up with GetNode, using the keys published in
 * each class's child type dictionary.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using XFANodes = Mirilix.Core.XFA.DOMRoots;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// A container node that holds a position and size as four Measurements. It also tracks whether
    /// focus is inside it, so enter and exit activity can be passed up to the parent and down to
    /// its children.
    /// </summary>
    class ContentArea : Container
    {
        public override string className
        {
            get
            {
                return "contentArea";
            }
        }
        /// <summary>
        /// Child element names mapped to node types, published through ChildPropertyClassTypes. The
        /// Desc and Extras getters look up these same keys with GetNode, so a key renamed here must
        /// also be renamed there.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
								{
										{
										"desc", typeof(Desc)
										},{
										"extras", typeof(Extras)
										}};

        /// <summary>
        /// Script property names this class handles itself. GetProperties lists them ahead of the
        /// base names, and IsXFAProperty checks them before asking the base class. Each name needs
        /// a matching case in both SetXFAProperty and GetXFAProperty.
        /// </summary>
        private static List<string> _properties = new List<string> {
													"relevant",
													"h",
													"w",
													"x",
													"y",
												};

        /// <summary>
        /// True between an enter and the next exit seen by PropagateEnter. It makes sure the parent
        /// hears only one enter per entry and that an exit is passed to the children only once.
        /// </summary>
        public bool _focusInside = false;
        /// <summary>
        /// The four measurements start at the float 0 converted to Measurement. ApplyXAttributes
        /// replaces each one only when its attribute is present.
        /// </summary>
        public Measurement h = (Measurement)0f;
        public Measurement w = (Measurement)0f;
        public Measurement x = (Measurement)0f;
        public Measurement y = (Measurement)0f;
        public ContentArea() : base() { }
        /// <summary>
        /// The base constructor runs first, then this class's attributes are read on top of
        /// whatever the base class set.
        /// </summary>
        public ContentArea(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copies relevant, which is declared in a base class, along with the four measurements.
        /// The base copy constructor handles everything else.
        /// </summary>
        public ContentArea(ContentArea pContentArea) : base(pContentArea)
        {
            relevant = pContentArea.relevant;
            h = pContentArea.h;
            w = pContentArea.w;
            x = pContentArea.x;
            y = pContentArea.y;
        }

        /// <summary>
        /// Clone goes through the copy constructor, so any field added to this class must also be
        /// copied there, or clones will hold the default value.
        /// </summary>
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new ContentArea(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
            // The same attr variable is reused for each lookup. An attribute that is missing
            // leaves its field unchanged, so the constructor defaults or earlier values remain.
            XAttribute attr = null;

            if ((attr = pElem.Attribute("relevant")) != null)
            {
                this.relevant = attr.Value;
            }

            if ((attr = pElem.Attribute("x")) != null)
            {
                this.x = new Measurement(attr.Value);
            }
            if ((attr = pElem.Attribute("y")) != null)
            {
                this.y = new Measurement(attr.Value);
            }

            if ((attr = pElem.Attribute("h")) != null)
            {
                this.h = new Measurement(attr.Value);
            }
            if ((attr = pElem.Attribute("w")) != null)
            {
                this.w = new Measurement(attr.Value);
            }
        }
        //=============================================================================
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }
        //=============================================================================
        public Desc Desc
        {
            get
            {
                return (Desc)this.GetNode("desc");
            }
        }
        //=============================================================================
        public Extras Extras
        {
            get
            {
                return (Extras)this.GetNode("extras");
            }
        }
        //=============================================================================
        public override bool IsTransparent
        {
            // Reports transparent exactly when the node has no name: both a null and an empty
            // _name give true.
            get
            {
                if (string.IsNullOrEmpty(this._name)) return true;
                return false;
            }
        }
        //=============================================================================
        public override XElement SerializeRecur()
        {
            // Each attribute is written only when it adds information. With no TemplateRef, a
            // measurement is written when its StringValue is non-null. With a TemplateRef, it is
            // written only when it differs from the template's value: a template h of "2in" and an
            // own h of "2in" give no h attribute, while an own h of "3in" writes h="3in".
            XElement elem = new XElement("contentArea");
            // relevant is never written while it is null. If TemplateRef is set but is not a
            // ContentArea, the ?. chain yields null, so a non-null relevant counts as different
            // and is written.
            if (relevant != null)
            {
                if ((this.TemplateRef == null)
                    || relevant != (this.TemplateRef as ContentArea)?.relevant)
                    elem.Add(new XAttribute("relevant", relevant));
            }
            if ((this.TemplateRef == null && this.h.StringValue != null) ||
                this.TemplateRef != null && this.h != (this.TemplateRef as ContentArea)?.h)
                elem.Add(new XAttribute("h", this.h.ToString()));

            // The brackets here are placed differently from the other three checks, but && binds
            // tighter than ||, so the condition works the same way as for h, x and y.
            if ((this.TemplateRef == null) && (this.w.StringValue != null) ||
                            this.TemplateRef != null && this.w != (this.TemplateRef as ContentArea)?.w)
                elem.Add(new XAttribute("w", this.w.ToString()));

            if ((this.TemplateRef == null && this.x.StringValue != null) ||
                            this.TemplateRef != null && this.x != (this.TemplateRef as ContentArea)?.x)
                elem.Add(new XAttribute("x", this.x.ToString()));

            if ((this.TemplateRef == null && this.y.StringValue != null) ||
                            this.TemplateRef != null && this.y != (this.TemplateRef as ContentArea)?.y)
                elem.Add(new XAttribute("y", this.y.ToString()));
            // The attributes added above travel to the base overload inside elem, so they must all
            // be added before this call.
            return SerializeRecur(elem);
        }
        //=============================================================================
        public override List<string> GetProperties()
        {
            // Builds a new list on every call: this class's names first, then the base names, with
            // no removal of duplicates.
            var combined = new List<string>();
            combined.AddRange(ContentArea._properties);
            combined.AddRange(base.GetProperties());
            return combined;
        }
        //=============================================================================
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            // Any exception thrown in the switch, for example by a Measurement that cannot be
            // built from the string or a missing XFARoot, is logged and gives false. Names not
            // matched fall through to the base class.
            try
            {
                switch (pPropertyName)
                {
                    // The value is stored even though the log line says setting is not
                    // implemented. No layout is requested for relevant.
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.relevant = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    case "h":
                        // The incoming string is turned into a Measurement once for the comparison
                        // and again for the assignment. A layout is requested only when the value
                        // really changes, so setting h to its current value does nothing. If
                        // SetTriggerLayout throws after the assignment, the new value stays but
                        // the method returns false.
                        if (this.h != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.h = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "w":
                        if (this.w != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.w = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "x":
                        if (this.x != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.x = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    case "y":
                        if (this.y != new Measurement(JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            this.y = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            this.XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }
        //=============================================================================
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) return true;
            return base.IsXFAProperty(pPropertyName);
        }
        //=============================================================================
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            // Measurements are returned as their StringValue inside a JSString value. Any
            // exception is logged and turned into a JSVoid value carrying null.
            try
            {
                switch (pPropertyName)
                {
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the stored relevant string even though the log line says getting
                        // is not implemented.
                        return new JSXFAVal(jsXFAType.JSString, this.relevant);
                    case "h":
                        return new JSXFAVal(jsXFAType.JSString, this.h.StringValue);
                    case "w":
                        return new JSXFAVal(jsXFAType.JSString, this.w.StringValue);
                    case "x":
                        return new JSXFAVal(jsXFAType.JSString, this.x.StringValue);
                    case "y":
                        return new JSXFAVal(jsXFAType.JSString, this.y.StringValue);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        //=============================================================================
        public override void PropagateEnter(XFANodes.XFANode sender, EventActivity pEventActivity)
        {
            // On enter, the first arrival marks focus as inside and forwards enter to the parent,
            // with this node as sender, when the parent is an XFANode. Every call, not just the
            // first, then sends exit to each direct XFANode child except the sender. For example,
            // if child A passes itself as sender, its sibling B receives exit while A is left
            // alone.
            if (pEventActivity == EventActivity.enter)
            {
                if (!_focusInside)
                {
                    _focusInside = true;
                    if (parent is XFANodes.XFANode) (parent as XFANodes.XFANode).PropagateEnter(this, EventActivity.enter);
                }

                foreach (XFATreeNode node in DirectChildren.Where(c => c is XFANodes.XFANode && !(c == sender)))
                {
                    (node as XFANodes.XFANode).PropagateEnter(this, EventActivity.exit);
                }
            }
            else if (pEventActivity == EventActivity.exit)
            {
                // On exit, nothing happens unless focus was inside. The parent is not told; the
                // flag is cleared, and the exit goes down to every direct XFANode child except the
                // sender.
                if (_focusInside)
                {
                    _focusInside = false;
                    foreach (XFATreeNode node in DirectChildren.Where(c => c is XFANodes.XFANode && !(c == sender)))
                    {
                        (node as XFANodes.XFANode).PropagateEnter(this, EventActivity.exit);
                    }
                }               
            }
        }
    }

    /// <summary>
    /// A node holding corner attributes (inverted, join, presence, radius, stroke and thickness),
    /// with optional color and extras children. ValidateDOM makes sure a color child with a value
    /// exists.
    /// </summary>
    class Corner : XFANodes.XFANode
    {
        public override string className
        {
            get
            {
                return "corner";
            }
        }
        /// <summary>
        /// Child names published through ChildPropertyClassTypes. The Color and Extras getters use
        /// these same keys with GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
								{
										{
										"color", typeof(Color)
										},{
										"extras", typeof(Extras)
										}};

        /// <summary>
        /// Script property names handled by this class before it passes others to the base class.
        /// Each name has a matching case in SetXFAProperty and GetXFAProperty.
        /// </summary>
        private static List<string> _properties = new List<string>
									{
											"inverted",
											"join",
											"presence",
											"radius",
											"stroke",
											"thickness",

									};

        /// <summary>
        /// These enum fields start at their type's zero value. That is also what they hold after
        /// ApplyXAttributes meets a value it cannot parse.
        /// </summary>
        public Inverted inverted;
        public Join join;
        public Presence presence;
        public Measurement radius = (Measurement)0f;
        public Stroke stroke;
        /// <summary>
        /// The default thickness is the string "0.5pt". SerializeRecur compares against that exact
        /// text when there is no template, so the two must stay in step.
        /// </summary>
        public Measurement thickness = new Measurement("0.5pt");
        public Corner() : base() { }
        public Corner(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copies every attribute field. The base copy constructor handles the rest, including any
        /// children.
        /// </summary>
        public Corner(Corner pCorner) : base(pCorner)
        {
            this.inverted = pCorner.inverted;
            this.join = pCorner.join;
            this.presence = pCorner.presence;
            this.radius = pCorner.radius;
            this.stroke = pCorner.stroke;
            this.thickness = pCorner.thickness;
        }

        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new Corner(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
            // Enum.TryParse sets its out argument to the zero value when parsing fails. A bad
            // attribute therefore resets the field rather than keeping an earlier value.
            var attr = pElem.Attribute("inverted");
            // The attribute text gets an underscore prefix before it is matched against the
            // Inverted member names. SetXFAProperty adds the same prefix, so both places must
            // change together.
            if (attr != null) Enum.TryParse<Inverted>("_" + attr.Value, out this.inverted);

            attr = pElem.Attribute("join");
            if (attr != null) Enum.TryParse<Join>(attr.Value, out this.join);

            attr = pElem.Attribute("presence");
            if (attr != null) Enum.TryParse<Presence>(attr.Value, out this.presence);

            attr = pElem.Attribute("stroke");
            if (attr != null) Enum.TryParse<Stroke>(attr.Value, out this.stroke);

            attr = pElem.Attribute("radius");
            if (attr != null) this.radius = new Measurement(attr.Value);

            attr = pElem.Attribute("thickness");
            if (attr != null) this.thickness = new Measurement(attr.Value);

        }
        //=============================================================================
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }
        //=============================================================================
        public Color Color
        {
            get
            {
                return (Color)this.GetNode("color");
            }
        }
        //=============================================================================
        public Extras Extras
        {
            get
            {
                return (Extras)this.GetNode("extras");
            }
        }
        //=============================================================================
        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("corner");
            // With no TemplateRef, inverted, join, presence and stroke are always written,
            // defaults included. When TemplateRef is set it must be a Corner, because the result
            // of the as cast is used directly with no null check.
            if ((this.TemplateRef == null) ||
                this.TemplateRef != null && this.inverted != (this.TemplateRef as Corner).inverted) elem.Add(new XAttribute("inverted", inverted.GetStringValue()));

            if ((this.TemplateRef == null) ||
                           this.TemplateRef != null && this.join != (this.TemplateRef as Corner).join) elem.Add(new XAttribute("join", join.GetStringValue()));

            if ((this.TemplateRef == null) ||
                           this.TemplateRef != null && this.presence != (this.TemplateRef as Corner).presence) elem.Add(new XAttribute("presence", presence.GetStringValue()));

            // With no template, radius is written only when its StringValue is non-null. With a
            // template, it is written only when it differs from the template's radius.
            if ((this.TemplateRef == null && this.radius.StringValue != null) || this.TemplateRef != null
                && this.radius != (this.TemplateRef as Corner).radius)
                elem.Add(new XAttribute("radius", this.radius.ToString()));

            if ((this.TemplateRef == null) ||
                           this.TemplateRef != null && this.stroke != (this.TemplateRef as Corner).stroke) elem.Add(new XAttribute("stroke", stroke.GetStringValue()));

            // With no template, thickness is left out only when its text is exactly "0.5pt". An
            // equal value written another way, such as "0.50pt", is still written.
            if ((this.TemplateRef == null && this.thickness.ToString() != "0.5pt")
                || this.TemplateRef != null && this.thickness != (this.TemplateRef as Corner).thickness)
                elem.Add(new XAttribute("thickness", this.thickness.ToString()));
            return SerializeRecur(elem);
        }
        //=============================================================================
        public override void ValidateDOM()
        {
            // The Color getter runs a fresh GetNode lookup each time, so the node appended here is
            // the one the next check reads. The color value then defaults to the string "0,0,0"
            // when unset.
            if (this.Color == null)
            {
                this.nodes.append(new Color());
            }
            if (this.Color.value == null)
            {
                this.Color.value = "0,0,0";
            }
            // Recurses into every child XFANode after the color repair, so children are checked
            // only once this node is complete.
            foreach (XFANodes.XFANode node in this.XFANodes) node.ValidateDOM();
            return;
        }

        //=============================================================================
        public override List<string> GetProperties()
        {
            var combined = new List<string>();
            combined.AddRange(Corner._properties);
            combined.AddRange(base.GetProperties());
            return combined;
        }
        //=============================================================================
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "inverted":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Unlike ApplyXAttributes, Enum.Parse throws on an unknown name. The catch
                        // below turns that into false and leaves the field unchanged. The
                        // underscore prefix matches the one used when parsing the attribute.
                        this.inverted = (Inverted)Enum.Parse(typeof(Inverted), "_" + JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "join":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.join = (Join)Enum.Parse(typeof(Join), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "presence":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "radius":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // The new radius and, below, the new thickness are stored without a layout
                        // request, unlike the ContentArea measurements.
                        this.radius = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "stroke":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.stroke = (Stroke)Enum.Parse(typeof(Stroke), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "thickness":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.thickness = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }
        //=============================================================================
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) return true;
            return base.IsXFAProperty(pPropertyName);
        }
        //=============================================================================
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "inverted":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // inverted is read back with GetStringValue, the same conversion
                        // serialization uses. join, presence and stroke return the enum member
                        // name from ToString.
                        return new JSXFAVal(jsXFAType.JSString, this.inverted.GetStringValue());
                    case "join":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.join.ToString());
                    case "presence":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.presence.ToString());
                    case "radius":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.radius.StringValue);
                    case "stroke":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.stroke.ToString());
                    case "thickness":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.thickness.StringValue);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }

    /// <summary>
    /// A node for the dateTimeEdit element, with hScrollPolicy and picker attributes and border,
    /// comb, extras and margin children. It can only be built from an XElement or copied from
    /// another DateTimeEdit.
    /// </summary>
    class DateTimeEdit : XFANodes.XFANode
    {
        public override string className
        {
            get
            {
                return "dateTimeEdit";
            }
        }
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
								{
										{
										"border", typeof(Border)
										},{
										"comb", typeof(Comb)
										},{
										"extras", typeof(Extras)
										},{
										"margin", typeof(Margin)
										}};

        /// <summary>
        /// Only hScrollPolicy is exposed to scripts. picker is read and serialized but has no
        /// script case here, so requests for it go to the base class.
        /// </summary>
        private static List<string> _properties = new List<string>
									{
											"hScrollPolicy",

									};

        public ScrollPolicy hScrollPolicy;
        public Picker picker;

        public DateTimeEdit(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public DateTimeEdit(DateTimeEdit pDateTimeEdit) : base(pDateTimeEdit)
        {
            this.hScrollPolicy = pDateTimeEdit.hScrollPolicy;
            this.picker = pDateTimeEdit.picker;
        }

        //=============================================================================
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }
        //=============================================================================
        public Border Border
        {
            get
            {
                return (Border)this.GetNode("border");
            }
        }
        //=============================================================================
        public Comb Comb
        {
            get
            {
                return (Comb)this.GetNode("comb");
            }
        }
        //=============================================================================
        public Extras Extras
        {
            get
            {
                return (Extras)this.GetNode("extras");
            }
        }
        //=============================================================================
        public Margin Margin
        {
            get
            {
                return (Margin)this.GetNode("margin");
            }
        }
        //=============================================================================
        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("dateTimeEdit");
            // With no template, both enum attributes are always written, defaults included. When
            // TemplateRef is set it must be a DateTimeEdit, because the cast result is used
            // directly.
            if ((this.TemplateRef == null) ||
                this.TemplateRef != null && this.hScrollPolicy != (this.TemplateRef as DateTimeEdit).hScrollPolicy) elem.Add(new XAttribute("hScrollPolicy", hScrollPolicy.GetStringValue()));

            if ((this.TemplateRef == null) ||
                           this.TemplateRef != null && this.picker != (this.TemplateRef as DateTimeEdit).picker) elem.Add(new XAttribute("picker", picker.GetStringValue()));

            return SerializeRecur(elem);
        }
        //=============================================================================
        public override void ValidateDOM()
        {
            // Adds an empty Margin child when none exists, then validates every child XFANode,
            // including one just added.
            if (this.Margin == null)
            {
                nodes.append(new Margin());
            }
            foreach (XFANodes.XFANode node in this.XFANodes) node.ValidateDOM();
            return;
        }
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new DateTimeEdit(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
            // Like Corner, a value that cannot be parsed sets the field to the enum's zero value
            // because of how TryParse fills its out argument.
            var attr = pElem.Attribute("hScrollPolicy");
            if (attr != null) Enum.TryParse<ScrollPolicy>(attr.Value, out this.hScrollPolicy);

            attr = pElem.Attribute("picker");
            if (attr != null) Enum.TryParse<Picker>(attr.Value, out this.picker);

        }
        //=============================================================================
        public override List<string> GetProperties()
        {
            var combined = new List<string>();
            combined.AddRange(DateTimeEdit._properties);
            combined.AddRange(base.GetProperties());
            return combined;
        }
        //=============================================================================
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "hScrollPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // The parsed value is stored, then the parent container, if there is one,
                        // is told with TriggerPropertyChangeEvent. This happens even when the
                        // value is unchanged. A name that cannot be parsed throws before the
                        // notice and yields false.
                        this.hScrollPolicy = (ScrollPolicy)Enum.Parse(typeof(ScrollPolicy), JSArgConvert.ToStr(pValue.JSValue));
                        if (this.ParentContainer != null) this.ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }
        //=============================================================================
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) return true;
            return base.IsXFAProperty(pPropertyName);
        }
        //=============================================================================
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "hScrollPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the enum member name from ToString, not the GetStringValue text
                        // used in serialization.
                        return new JSXFAVal(jsXFAType.JSString, this.hScrollPolicy.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }

    /// <summary>
    /// A node for the defaultUi element with only an optional extras child. It reads no attributes
    /// and relies on the base class for serialization.
    /// </summary>
    class DefaultUi : XFANodes.XFANode
    {
        public override string className
        {
            get
            {
                return "defaultUi";
            }
        }
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
								{
										{
										"extras", typeof(Extras)
										}};

        public DefaultUi() : base() { }
        public DefaultUi(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Nothing is copied beyond what the base copy constructor handles, since this class
        /// declares no fields of its own.
        /// </summary>
        public DefaultUi(DefaultUi pDefaultUi) : base(pDefaultUi) { }

        //=============================================================================
        public Extras Extras
        {
            get
            {
                return (Extras)this.GetNode("extras");
            }
        }
        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new DefaultUi(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
        }
        //=============================================================================
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get
            {
                return _childPropertyClassKeys;
            }
        }
    }

    /// <summary>
    /// A node for the desc element whose children may be any of the value types listed below. It
    /// offers a single script method, metadata.
    /// </summary>
    class Desc : XFANodes.XFANode
    {
        public override string className
        {
            get
            {
                return "desc";
            }
        }
        /// <summary>
        /// Child element names mapped to value node types. This map is published through
        /// ChildrenClassTypes, not through ChildPropertyClassTypes as the other classes here do.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>()
								{
										{
										"boolean", typeof(XFABoolean)
										},{
										"date", typeof(XFADate)
										},{
										"dateTime", typeof(XFADateTime)
										},{
										"decimal", typeof(XFADecimal)
										},{
										"exData", typeof(ExData)
										},{
										"float", typeof(XFAFloat)
										},{
										"image", typeof(XFAImage)
										},{
										"integer", typeof(Integer)
										},{
										"text", typeof(Text)
										},{
										"time", typeof(XFATime)
										}};

        /// <summary>
        /// Script methods this class adds, each paired with an integer. GetMethods lists them ahead
        /// of the base methods.
        /// </summary>
        private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
									{
											new Tuple <string, int>("metadata", 1),
									};

        public Desc() : base() { }
        public Desc(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Desc(Desc pDesc) : base(pDesc) { }

        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new Desc(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
        }
        //=============================================================================
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }
        //=============================================================================
        public override List<Tuple<string, int>> GetMethods()
        {
            var combined = new List<Tuple<string, int>>();
            combined.AddRange(Desc._methods);
            combined.AddRange(base.GetMethods());
            return combined;
        }
        //=============================================================================
        public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
        {
            // metadata is sent to _metadata. Any other name goes to the base class, and any
            // exception is logged with its message and returned as a JSVoid value.
            try
            {
                switch (pMethodName)
                {
                    case "metadata":
                        LOG_DEBUG_SCRIPTING_MSG(pMethodName + " Exec not implemented");
                        return this._metadata(pArgs);
                    default:
                        return base.ExecMethod(pMethodName, pArgs);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pMethodName + " threw exception " + e.Message);
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
        //=============================================================================
        #region .Methods
        JSXFAVal _metadata(List<object> pArgs)
        {
            return new JSXFAVal(jsXFAType.JSVoid, null);

        }
        #endregion
    }

    /// <summary>
    /// A node for the digestMethod element whose only content is its text, kept in pcdata. It reads
    /// no attributes.
    /// </summary>
    class DigestMethod : XFANodes.XFANode
    {
        public override string className
        {
            get
            {
                return "digestMethod";
            }
        }
        private string pcdata;

        public DigestMethod() : base() { }
        public DigestMethod(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Reads the source's text through the PCData getter, which returns the same private field.
        /// </summary>
        public DigestMethod(DigestMethod pDigestMethod) : base(pDigestMethod)
        {
            this.pcdata = pDigestMethod.PCData;
        }

        public override Mirilix.Core.XFA.DOMRoots.XFANode Clone()
        {
            return new DigestMethod(this);
        }
        //=============================================================================
        public override void ApplyXAttributes(XElement pElem)
        {
            // XElement.Value joins the text of all descendant nodes, so any markup inside the
            // element is flattened into plain text here.
            this.pcdata = pElem.Value;
        }
        //=============================================================================
        public string PCData
        {
            get
            {
                return this.pcdata;
            }

        }
        //=============================================================================
        public override XElement SerializeRecur()
        {
            // Writes this node's own text when it is non-empty. Otherwise it falls back to the
            // template's text when a DigestMethod template exists and its pcdata is not null. When
            // neither holds, the element is left without text.
            XElement elem = new XElement("digestMethod");
            if (!string.IsNullOrEmpty(this.pcdata))
            {
                elem.Value = this.pcdata;
            }
            else if (this.TemplateRef != null && (this.TemplateRef as DigestMethod).pcdata != null)
            {
                elem.Value = (this.TemplateRef as DigestMethod).pcdata;
            }
            return SerializeRecur(elem);
        }
    }
}
