/*
 * Models a choiceList node with three enum attributes: commitOn, open and textEntry. The XElement
 * constructor lets the base class build the node, then ApplyXAttributes reads the attributes. The
 * copy constructor serves Clone. SerializeRecur writes an attribute only when there is no template
 * or the value differs from the template's. Scripts read and write the attributes by name through
 * GetXFAProperty and SetXFAProperty; any other name goes to the base class. A successful set
 * notifies the parent container. ValidateDOM adds a Margin child if there is none, then validates
 * every child.
 */
using Type = System.Type;
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class ChoiceList : XFANode
    {
        /// <summary>
        /// Each enum field keeps its default (the member with value 0) when the attribute is
        /// absent.
        /// </summary>
        public CommitOn commitOn;
        public Open open;
        /// <summary>
        /// The BinaryValue member names carry a leading underscore. The setter adds it and the
        /// getter strips it, so scripts see the bare text, such as "1" for "_1".
        /// </summary>
        public BinaryValue textEntry;

        public override string className { get { return "choiceList"; } }
        public ChoiceList() { }
        public ChoiceList(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public ChoiceList(ChoiceList pChoiceList) : base(pChoiceList)
        {
            commitOn = pChoiceList.commitOn;
            open = pChoiceList.open;
            textEntry = pChoiceList.textEntry;
        }
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassTypes; } }
        /// <summary>
        /// Maps child element names to node types. The Border, Extras and Margin accessors below
        /// fetch children by these same keys.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassTypes = new Dictionary<string, Type>
        {
            {"border", typeof (Border)},
            {"extras", typeof (Extras)},
            {"margin", typeof (Margin)}
        };
        public Border Border { get { return (Border)GetNode("border"); } }
        public Extras Extras { get { return (Extras)GetNode("extras"); } }
        public Margin Margin { get { return (Margin)GetNode("margin"); } }
        public override XFANode Clone() { return new ChoiceList(this); }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr;
            // If parsing fails, Enum.TryParse sets its out argument to the default value. An
            // unrecognized attribute therefore resets the field to the member with value 0 rather
            // than keeping the old value. Matching is case-sensitive.
            if ((xAttr = pElem.Attribute("commitOn")) != null) Enum.TryParse(xAttr.Value, out commitOn);
            if ((xAttr = pElem.Attribute("open")) != null) Enum.TryParse(xAttr.Value, out open);
            if ((xAttr = pElem.Attribute("textEntry")) != null) Enum.TryParse(xAttr.Value, out textEntry);
        }
        public override XElement SerializeRecur()
        {
            var outElem = new XElement("choiceList");
            // With a template, this attribute is emitted only when it differs: a template open
            // equal to this open means no open attribute. Without a template, all three attributes
            // are always written.
            if (TemplateRef == null || (TemplateRef != null && commitOn != ((ChoiceList)TemplateRef).commitOn)) outElem.Add(new XAttribute("commitOn", commitOn.GetStringValue()));
            if (TemplateRef == null || (TemplateRef != null && open != ((ChoiceList)TemplateRef).open)) outElem.Add(new XAttribute("open", open.GetStringValue()));
            if (TemplateRef == null || (TemplateRef != null && textEntry != ((ChoiceList)TemplateRef).textEntry)) outElem.Add(new XAttribute("textEntry", textEntry.GetStringValue()));
            // The base overload finishes the element that was built here.
            return SerializeRecur(outElem);
        }
        public override void ValidateDOM()
        {
            // The new Margin is appended before the loop, so it is validated along with the
            // existing children.
            if (Margin == null) nodes.append(new Margin());
            foreach (var node in XFANodes) node.ValidateDOM();
        }
        public override List<string> GetProperties()
        {
            var properties = new List<string>();
            // This class's names come first, then the inherited ones.
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }
        private static List<string> _properties = new List<string>
        {
            "commitOn",
            "open",
            "textEntry"
        };
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "commitOn":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // The field is assigned only after Enum.Parse succeeds. A bad name throws,
                        // the catch returns false, the field is left unchanged and the parent is
                        // not notified.
                        commitOn = (CommitOn)Enum.Parse(typeof (CommitOn), JSArgConvert.ToStr(pValue.JSValue));
                        if(ParentContainer != null)
                            ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                    case "open":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        open = (Open)Enum.Parse(typeof(Open), JSArgConvert.ToStr(pValue.JSValue));
						if(ParentContainer != null)
							ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                    case "textEntry":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Adding "_" maps script text to the member name. A script value of "1" is
                        // parsed as "_1".
                        textEntry = (BinaryValue)Enum.Parse(typeof(BinaryValue), "_" + JSArgConvert.ToStr(pValue.JSValue));
						if(ParentContainer != null)
							ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                    default:
                        // Names not handled here, including the inherited ones, are resolved by
                        // the base class.
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName)) return true;
            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "commitOn":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, commitOn.ToString());
                    case "open":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, open.ToString());
                    case "textEntry":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Substring(1) removes the leading underscore, so "_1" is returned to the
                        // script as "1".
                        return new JSXFAVal(jsXFAType.JSString, textEntry.ToString().Substring(1));
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // Any exception in a getter makes the script see a void value instead of an error.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
