/*
 * Arc is the XFA arc node. It has optional edge and fill children, looked up by name, and the
 * attributes circular, hand, startAngle and sweepAngle. ApplyXAttributes fills the attributes from
 * XML, and the copy constructor takes them from a template. SerializeRecur writes only attributes
 * that differ from the template, or that were explicitly set when there is none. ValidateDOM
 * guarantees an edge child before it recurses. The scripting members GetProperties, IsXFAProperty,
 * GetXFAProperty and SetXFAProperty expose the four attributes by name and fall back to the base
 * class for any other name.
 */
using Type = System.Type;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Arc : XFANode
    {
        /// <summary>
        /// Maps child element names to node types. The Edge and Fill getters fetch the children by
        /// these same keys through GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            {"edge", typeof(Edge)},
            {"fill", typeof(Fill)}
        };

        #region base

        public override string className
        {
            get { return "arc"; }
        }

        public Arc() { }

        public Arc(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// The Angle references are shared with the template rather than rebuilt; Angle offers no
        /// public way to change a value once it is built.
        /// </summary>
        public Arc(Arc pTemplate) : base(pTemplate)
        {
            circular = pTemplate.circular;
            hand = pTemplate.hand;
            startAngle = pTemplate.startAngle;
            sweepAngle = pTemplate.sweepAngle;
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }

        public Edge Edge
        {
            get { return (Edge)GetNode("edge"); }
        }

        public Fill Fill
        {
            get { return (Fill)GetNode("fill"); }
        }

        public override XElement SerializeRecur()
        {
            XElement root = new XElement("arc");
            #region attr
            // Attribute circular
            if (TemplateRef == null || TemplateRef != null && circular != (TemplateRef as Arc).circular)
            {
                root.Add(new XAttribute("circular", EnumHelpers.GetStringValue(circular)));
            }

            // Attribute hand
            if (TemplateRef == null || TemplateRef != null && hand != (TemplateRef as Arc).hand)
            {
                root.Add(new XAttribute("hand", EnumHelpers.GetStringValue(hand)));
            }

            // Attribute startAngle
            if ((TemplateRef == null && startAngle.StringValue != null) || TemplateRef != null && startAngle != (TemplateRef as Arc).startAngle)
            {
                root.Add(new XAttribute("startAngle", startAngle.ToString()));
            }

            // Attribute sweepAngle
            if ((TemplateRef == null && sweepAngle.StringValue != null) || TemplateRef != null && sweepAngle != (TemplateRef as Arc).sweepAngle)
            {
                root.Add(new XAttribute("sweepAngle", sweepAngle.ToString()));
            }

            #endregion
            
            return this.SerializeRecur(root);
        }

        public override void ValidateDOM()
        {
            // The missing edge is appended before the loop runs, so the new Edge is validated
            // along with the other children.
            if (Edge == null)
                this.nodes.append(new Edge());

            foreach (XFANode node in this.XFANodes)
                node.ValidateDOM();
        }

        #endregion

        public override XFANode Clone()
        {
            return new Arc(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute pattr = null;

            if ((pattr = pElem.Attribute("circular")) != null)
            {
                // A value that does not parse resets the field to the enum default rather than
                // keeping the earlier value.
                Enum.TryParse(pattr.Value, out this.circular);
            }
            if ((pattr = pElem.Attribute("hand")) != null)
            {
                Enum.TryParse(pattr.Value, out this.hand);
            }
            if ((pattr = pElem.Attribute("startAngle")) != null)
            {
                // Text that is blank or not a plain number makes the Angle constructor throw, and
                // the exception leaves ApplyXAttributes, and so the constructor that called it.
                this.startAngle = new Angle(pattr.Value);
            }
            if ((pattr = pElem.Attribute("sweepAngle")) != null)
            {
                this.sweepAngle = new Angle(pattr.Value);
            }
        }


        #region Attributes
        /// <summary>
        /// Attribute circular
        /// Indicates whether the arc is circular, or instead it has an orientation, i.e. arc. radii may have 
        /// different values for width and  height.
        /// </summary>
        public BinaryValue circular; //default "0" "1"

        /// <summary>
        /// Attribute hand
        /// Determines the direction for measuring clockwise rotation in geometrical shapes. If this attribute 
        /// is not specified, tthen in a RightToLeftTB layout it is assumed to be 'right', otherwise it is 'left'.
        /// </summary>
        public Hand hand;

        /// <summary>
        /// Attribute startAngle
        /// 
        /// </summary>
        public Angle startAngle = (Angle)0.0f; //default 0

        /// <summary>
        /// Attribute sweepAngle
        /// 
        /// </summary>
        public Angle sweepAngle = (Angle)360.0f; //default 360

        #endregion


        /// <summary>
        /// Arc's four attribute names come first, followed by those the base class reports.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());

            return properties;
        }

        /// <summary>
        /// Returns true only when the value was accepted. Each accepted change notifies
        /// ParentContainer, when there is one, so the container can react to the new attribute.
        /// Names not handled here go to the base implementation.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "circular":
                        if (Enum.TryParse(JSArgConvert.ToStr(pValue.JSValue), out this.circular))
                        {
                            if (ParentContainer != null)
                                ParentContainer.TriggerPropertyChangeEvent();

                            return true;
                        }
                        return false;
                    case "hand":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        if (Enum.TryParse(JSArgConvert.ToStr(pValue.JSValue), out this.hand))
                        {
                            if (ParentContainer != null)
                                ParentContainer.TriggerPropertyChangeEvent();

                            return true;
                        }
                        return false;
                    case "startAngle":
                        // If the text does not parse, the constructor throws before the
                        // assignment, so the old angle stays, the catch logs the failure and false
                        // is returned.
                        this.startAngle = new Angle(JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null)
                            ParentContainer.TriggerPropertyChangeEvent();

                        return true;
                    case "sweepAngle":
                        this.sweepAngle = new Angle(JSArgConvert.ToStr(pValue.JSValue));
                        if (ParentContainer != null)
                            ParentContainer.TriggerPropertyChangeEvent();

                        return true;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        /// <summary>
        /// This one list backs both GetProperties and IsXFAProperty, so a name added here is
        /// reported and recognised in both.
        /// </summary>
        static readonly List<string> _properties = new List<string>() {
			"circular", "hand", "startAngle", "sweepAngle"
        };

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;
            else
                return base.IsXFAProperty(pPropertyName);
        }

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "circular":
                        // The first character of the enum member name is dropped before the name
                        // is returned to script.
                        return new JSXFAVal(jsXFAType.JSString, circular.ToString().Substring(1));
                    case "hand":
                        return new JSXFAVal(jsXFAType.JSString, hand.ToString());
                    case "startAngle":
                        // StringValue is null for an angle not set from text, such as the
                        // defaults, so script then gets a null string.
                        return new JSXFAVal(jsXFAType.JSString, startAngle.StringValue);
                    case "sweepAngle":
                        return new JSXFAVal(jsXFAType.JSString, sweepAngle.StringValue);
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception exc)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
