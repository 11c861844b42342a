/*
 * Models a fill node of the XFA DOM: the constructors read its presence attribute, or copy it from
 * a template node, and its children are fetched by element name through GetNode. One of five
 * pattern children is picked as the active fill kind. ValidateDOM fills in a default colour and a
 * solid child where they are missing. SerializeRecur writes presence only where it differs from
 * the template, and the scripting methods read and write presence as a string.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMAbstractFactory;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Fill : XFANode
    {
        /// <summary>
        /// Set from the presence attribute. Enum.TryParse writes the enum default here when the
        /// attribute text does not parse.
        /// </summary>
        public Presence presence;
        //--------------------------------------------
        public override string className { get { return "fill"; } }
        public Fill() : base()
        {
        }
        public Fill(XElement pElem)
                : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copies presence from the template node it is built from.
        /// </summary>
        public Fill(Fill pTemplate) : base(pTemplate)
        {
            this.presence = pTemplate.presence;
        }
        public override XFANode Clone()
        {
            return new Fill(this);
        }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            // A missing attribute leaves presence as it was, while an unparsable one resets it to
            // the enum default.
            if ((attr = pElem.Attribute("presence")) != null)
                Enum.TryParse(attr.Value, out presence);
        }
        public override IReadOnlyDictionary<string,Type> ChildPropertyClassTypes => _childPropertyClassKeys;
        //--------------------------------------------
        public Color Color { get { return (Color)GetNode("color"); } }
        public Extras Extras { get { return (Extras)GetNode("extras"); } }
        public Linear Linear { get { return (Linear)GetNode("linear"); } }
        public Pattern Pattern { get { return (Pattern)GetNode("pattern"); } }
        public Radial Radial { get { return (Radial)GetNode("radial"); } }
        public Solid Solid { get { return (Solid)GetNode("solid"); } }
        public Stipple Stipple { get { return (Stipple)GetNode("stipple"); } }
        //--------------------------------------------
        public override XFANode OneOfChild
        { 
            // Priority order decides ties: with both radial and solid children present, radial is
            // returned. Color and extras never count as the chosen child.
            get {
                if (Linear != null) return Linear;
                if (Pattern != null) return Pattern;
                if (Radial != null) return Radial;
                if (Solid != null) return Solid;
                if (Stipple != null) return Stipple;
                return null;
            }
        }
        //--------------------------------------------
        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("fill");
            // With no template, presence is always written. With a template, it is written only
            // when the values differ, so a fill that inherits an equal presence omits the
            // attribute.
            if ((TemplateRef == null) || ((TemplateRef != null) && this.presence != (TemplateRef as Fill).presence))
                elem.Add(new XAttribute("presence", presence.GetStringValue()));
            return SerializeRecur(elem);
        }
        //--------------------------------------------
        public override void ValidateDOM()
        {
            // Creates the colour child first, since Color would be null and the next check would
            // throw without it.
            if (Color == null)
                nodes.append(new Color());
            // Defaults an unset colour to white.
            if (Color.value == null)
                Color.value = "255,255,255";
            // Adds a solid child only when none of the five fill kinds is present.
            if (OneOfChild == null)
                nodes.append(new Solid());
            // Recurses so that every child also fills in its own defaults.
            foreach (var node in XFANodes)
            {
                node.ValidateDOM();
            }
        }

        //--------------------------------------------
        // Scripting Object Model 
        private static IReadOnlyDictionary<string,Type> _childPropertyClassKeys = 
            new Dictionary<string, Type>()
                {
                    { "color", typeof(Color)},
                    { "extras", typeof(Extras)},
                    { "linear", typeof(Linear) },
                    { "pattern", typeof(Pattern) },
                    { "radial", typeof(Radial) },
                    { "solid", typeof(Solid) },
                    { "stipple", typeof(Stipple) }
                };
        private static List<string> _properties = new List<string>() { "presence" };
        //--------------------------------------------
        public override List<string> GetProperties()
        {
            // Own property names come first, followed by those the base reports.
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
                    case "presence":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // An unknown enum name makes Enum.Parse throw, which the catch turns into
                        // false. On success the parent container, if any, is told of the change.
                        presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null) ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            // Names this class does not handle are passed on to the base.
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
                    case "presence":
                        // Returns the enum member name as produced by ToString.
                        return new JSXFAVal(jsXFAType.JSString, presence.ToString());
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                // Any failure while reading yields a void value rather than throwing.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
