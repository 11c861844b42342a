/*
 * Models an XFA line element with a hand value, a slope value and a single edge child. Values come
 * from an XElement through ApplyXAttributes, from a template copy made by Clone, or from script
 * through SetXFAProperty, which also raises a property change on the parent container. ValidateDOM
 * makes sure an edge child exists before recursing, and SerializeRecur writes hand and slope
 * unless they match the template's.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Line : XFANode
    {
        public Hand hand;
        /// <summary>
        /// slope holds only positive or negative. The XML text "/" maps to positive and every other
        /// text to negative.
        /// </summary>
        public Slope slope;

        public override string className => "line";

        public Line() : base() { }

        public Line(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Passes the parent to the base constructor and reads no attributes, so hand and slope
        /// keep their defaults.
        /// </summary>
        public Line(XFANode parent) : base(parent)
        {
        }

        public Line(Line pTemplate) : base(pTemplate)
        {
            this.hand = pTemplate.hand;
            this.slope = pTemplate.slope;
        }

        public override XFANode Clone()
        {
            return new Line(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            // An unparseable hand value resets hand to the enum default, since Enum.TryParse
            // writes the default on failure.
            if ((attr = pElem.Attribute("hand")) != null)
                Enum.TryParse(attr.Value, out this.hand);
            // A slope attribute with any text other than "/", including an empty value, sets
            // negative. An absent attribute keeps the current slope.
            if ((attr = pElem.Attribute("slope")) != null)
                if (attr.Value == "/")
                    this.slope = Slope.positive;
                else
                    this.slope = Slope.negative;
        }

        #region XFANode Overrides
        /// <summary>
        /// Maps the child element name edge to the Edge class. The Edge getter below fetches that
        /// child by the same key.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            {"edge", typeof(Edge) },
        };
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;
        #endregion


        public Edge Edge => (Edge)this.GetNode("edge");

        public override XElement SerializeRecur()
        {
            var newElem = new XElement("line");

            // hand and slope are each written when there is no template or when they differ from
            // the template's value.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.hand != (this.TemplateRef as Line).hand))
                newElem.Add(new XAttribute("hand", this.hand.GetStringValue()));

            if (this.TemplateRef == null || (this.TemplateRef != null && this.slope != (this.TemplateRef as Line).slope))
                newElem.Add(new XAttribute("slope", this.slope.GetStringValue()));

            return SerializeRecur(newElem);
        }

        /// <summary>
        /// Appends a new Edge when none exists, then validates every child node, including one just
        /// added.
        /// </summary>
        public override void ValidateDOM()
        {
            if (this.Edge == null)
                this.nodes.append(new Edge());

            foreach (var node in this.XFANodes)
            {
                node.ValidateDOM();
            }
        }

        #region Scripting Interface
        private static List<string> _properties = new List<string>
        {
            "hand",
            "slope",
        };

        public override List<string> GetProperties()
        {
            var allProps = new List<string>();

            allProps.AddRange(_properties);
            allProps.AddRange(base.GetProperties());

            return allProps;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "hand":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.hand = (Hand)Enum.Parse(typeof(Hand), JSArgConvert.ToStr(pValue.JSValue));
                        // The field is set before the event fires, so listeners read the new hand.
                        // A failing parse throws first, so no event is raised and false is
                        // returned.
                        if (ParentContainer != null) ParentContainer.TriggerPropertyChangeEvent();

                        break;
                    case "slope":
                        // Script text is mapped the same way as the XML attribute: "/" gives
                        // positive, anything else negative.
                        if (JSArgConvert.ToStr(pValue.JSValue) == "/")
                            this.slope = Slope.positive;
                        else
                            this.slope = Slope.negative;
                        if (ParentContainer != null) ParentContainer.TriggerPropertyChangeEvent();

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

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "hand":
                        // hand is reported by its enum member name, and slope by its
                        // GetStringValue form.
                        return new JSXFAVal(jsXFAType.JSString, this.hand.ToString());
                    case "slope":
                        return new JSXFAVal(jsXFAType.JSString, this.slope.GetStringValue());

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
