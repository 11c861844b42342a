/*
 * Models the caption of an XFA form node. It reads placement, presence and reserve from XML
 * attributes, reaches its extras, font, margin, para and value children through GetNode lookups,
 * and writes itself back to XML. SerializeRecur writes an attribute when there is no template
 * node, or when the value differs from the TemplateRef caption. Scripts go through GetProperties,
 * IsXFAProperty, GetXFAProperty and SetXFAProperty. Each handles the three caption attributes and
 * passes every other name to the base class. Setting placement or presence asks the form to redo
 * layout, and setting reserve notifies the parent container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Xml.Linq;
using System.Reflection;
using Mirilix.Core.XFA.Common;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Caption : XFANode, ICaption
    {
        /// <summary>
        /// Maps each allowed child element name to the node class it is built as.
        /// ChildPropertyClassTypes returns this single static table for every caption.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras",     typeof(Extras)},                                                                                                                                                        
            { "font",       typeof(Font)},                                                                                                                                                          
            { "margin",     typeof(Margin)},                                                                                                                                                        
            { "para",       typeof(Para)},                                                                                                                                                          
            { "value",      typeof(Value)},                                                                                                                                                         
        };
        /// <summary>
        /// Names of the script-visible attributes. IsXFAProperty checks this list before asking the
        /// base class, and GetProperties puts these names ahead of the base ones.
        /// </summary>
        static List<string> _properties = new List<string>()
        {
            "placement",
            "presence",
            "reserve"
        };

        override public string className => "caption";
        public Placement placement;
        public Presence presence;
        /// <summary>
        /// Starts from -1 through Measurement's conversion. With no template, SerializeRecur writes
        /// reserve only when its StringValue is not null.
        /// </summary>
        public Measurement reserve = -1;
        public string connection;                                                                                                                                                                          
        public ExecuteType executeType;                                                                                                              
        public Runat runAt;                                                                                                                                                                   
        public Caption() { }

        /// <summary>
        /// Lets the base constructor handle the element first, then reads the caption's own
        /// attributes.
        /// </summary>
        public Caption(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copy constructor used by Clone. It copies placement, presence and reserve only, not
        /// connection, executeType or runAt.
        /// </summary>
        public Caption(Caption pCaption) : base(pCaption)
        {
            placement = pCaption.placement;
            presence = pCaption.presence;
            reserve = pCaption.reserve;
        }

        public override XFANode Clone()
        {
            return new Caption(this);
        }

        /// <summary>
        /// Each attribute is read only when present, so a missing one keeps its current value. When
        /// Enum.TryParse meets an unrecognized string, it sets the out field to the enum's default
        /// value.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute resultAttrib = null;
            if ((resultAttrib = pElem.Attribute("placement")) != null) { Enum.TryParse<Placement>((string)resultAttrib, out placement); }
            if ((resultAttrib = pElem.Attribute("presence")) != null) { Enum.TryParse<Presence>((string)resultAttrib, out presence); }
            if ((resultAttrib = pElem.Attribute("reserve")) != null) { reserve = new Measurement((string)resultAttrib); }
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }
        #region Fields
        public Extras Extras => GetNode("extras") as Extras;
        /// <summary>
        /// Falls back to the parent node's font child when the caption has none. That fallback
        /// needs parent to be an XFANode.
        /// </summary>
        public Font Font
        {
            get
            {
                if (GetNode("font") as Font != null)
                {
                    return GetNode("font") as Font;
                }
                else
                {
                    return (parent as XFANode).GetNode("font") as Font;
                }
            }
        }

        public Margin Margin => GetNode("margin") as Margin;
        public Para Para => GetNode("para") as Para;

        public Value Value => GetNode("value") as Value;                                                                                                                                                    

        #endregion

        #region Caption interface
        IFont ICaption.Font => Font;

        float ICaption.MarginTop
        {
            // Gives the inset in points, or 0 when the margin child or that inset is absent. The
            // bottom, right and left getters below follow the same rule.
            get { return ((Margin != null && Margin.topInset != null) ? Margin.topInset.ValueInPoints : 0); }
        }

        float ICaption.MarginBottom
        {
            get { return ((Margin != null && Margin.bottomInset != null) ? Margin.bottomInset.ValueInPoints : 0); }
        }

        float ICaption.MarginRight
        {
            get { return ((Margin != null && Margin.rightInset != null) ? Margin.rightInset.ValueInPoints : 0); }
        }

        float ICaption.MarginLeft
        {
            get { return ((Margin != null && Margin.leftInset != null) ?  Margin.leftInset.ValueInPoints : 0); }
        }

        Placement ICaption.Placement => placement;

        Presence ICaption.Presence => presence;

        string ICaption.DefaultValueFlatText
        {
            get
            {
                // Takes the plain text of the value child from OneOfChildPCData, or returns an
                // empty string when there is no value child.
                return ((Value != null) ? Value.OneOfChildPCData : String.Empty);
            }
        }

        string ICaption.DefaultValueRawRichText
        {
            get
            {
                // Returns the ExData text only when the value's single child is ExData flagged as
                // rich text, and an empty string otherwise. This is the same test IsRichText uses.
                return (Value != null && Value.OneOfChild is ExData && (Value.OneOfChild as ExData).IsRichText)
                    ? (Value.OneOfChild as ExData).PCData : String.Empty;
            }
        }

        bool ICaption.IsRichText
        {
            get { return (Value != null && Value.OneOfChild is ExData && (Value.OneOfChild as ExData).IsRichText); }
        }

        IPara ICaption.Para => Para;
        #endregion

        /// <summary>
        /// An attribute is written when there is no template, or when it differs from TemplateRef,
        /// which is cast to Caption. With no template, reserve also needs a non-null StringValue
        /// before it is written.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement serNode = new XElement("caption");

            if (TemplateRef == null ||
                (TemplateRef != null && placement != (TemplateRef as Caption).placement))
            {
                serNode.Add(new XAttribute("placement", EnumHelpers.GetStringValue(placement)));
            }

            if (TemplateRef == null ||
                (TemplateRef != null && presence != (TemplateRef as Caption).presence))
            {
                serNode.Add(new XAttribute("presence", EnumHelpers.GetStringValue(presence)));
            }

            if ((TemplateRef == null && reserve.StringValue != null) ||
                (TemplateRef != null && reserve != (TemplateRef as Caption).reserve))
            {
                serNode.Add(new XAttribute("reserve", reserve.ToString()));
            }


            // Passes the element, with its attributes set, to the base SerializeRecur overload for
            // the rest of the output.
            return SerializeRecur(serNode);
        }

        /// <summary>
        /// Appends an empty para and an empty margin child when either is missing, then calls
        /// ValidateDOM on each node in XFANodes.
        /// </summary>
        public override void ValidateDOM()
        {
            if (Para == null)
            {
                nodes.append(new Para());
            }
            if (Margin == null)
            {
                nodes.append(new Margin());
            }
            foreach (XFANode X in XFANodes)
            {
                X.ValidateDOM();
            }
        }

        public override List<string> GetProperties()
        {
            List<string> propList = new List<string>();
            propList.AddRange(_properties);
            propList.AddRange(base.GetProperties());
            return propList;
        }

        /// <summary>
        /// For placement and presence, the script string is parsed to the enum, and layout is
        /// triggered only when the result differs from the current value. A string that names no
        /// enum member makes Enum.Parse throw before any assignment, so the catch returns false and
        /// the field is unchanged. Reserve is always replaced, and the parent container, if there
        /// is one, is told of the change.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "placement":
                        if (placement != (Placement)Enum.Parse(typeof(Placement), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            placement = (Placement)Enum.Parse(typeof(Placement), JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "presence":
                        if (presence != (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue)))
                        {
                            presence = (Presence)Enum.Parse(typeof(Presence), JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }
                        return true;

                    case "reserve":
                        reserve = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                        //Notify reserve has changed
                        if (ParentContainer != null) { ParentContainer.TriggerPropertyChangeEvent(); }
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            // Names not handled by the switch fall through to the base class.
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) { return true; }
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Placement and presence come back as enum member names from ToString, not through
        /// EnumHelpers as in SerializeRecur. Reserve comes back as its StringValue. Any exception
        /// yields a JSVoid value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "placement":
                        return new JSXFAVal(jsXFAType.JSString, placement.ToString());
                    case "presence":
                        return new JSXFAVal(jsXFAType.JSString, presence.ToString());
                    case "reserve":
                        return new JSXFAVal(jsXFAType.JSString, reserve.StringValue);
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
    }
}
