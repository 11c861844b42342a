/*
 * Holds the highlight attribute of an XFA button element and its optional extras child. The value
 * is read from XML on construction, exposed to scripts by name through GetXFAProperty and
 * SetXFAProperty, and written back by SerializeRecur unless it matches the template node. A change
 * made from script notifies the parent container through TriggerPropertyChangeEvent rather than
 * requesting layout.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Button : XFANode
    {
        #region Data Members

        #region Construction

        /// <summary>
        /// Maps the extras child element to its node type; the key matches the string the Extras
        /// property passes to GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras", typeof(Extras) }
        };

        private static List<string> _properties = new List<string> { "highlight" };

        #endregion

        /// <summary>
        /// Stays at the Highlight default when the element has no highlight attribute.
        /// </summary>
        public Highlight highlight;

        #endregion

        #region Properties

        #region XFANode

        public override string className { get { return "button"; } }

        #endregion

        #endregion


        #region Construction

        public Button()
        {
        }

        public Button(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies the base state, then the highlight value; Clone relies on this.
        /// </summary>
        public Button(Button pButton) :
            base(pButton)
        {
            highlight = pButton.highlight;
        }


        #endregion


        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }

        #region nodes

        public Extras Extras { get { return (Extras) GetNode("extras"); } }

        #endregion


        public override XFANode Clone()
        {
            var clone = new Button(this);
            return clone;
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr;

            // A value that fails to parse sets highlight to the enum default.
            if ((attr = pElem.Attribute("highlight")) != null)
                Enum.TryParse(attr.Value, out highlight);
        }

        public override XElement SerializeRecur()
        {
            var serializedXElement = new XElement("button");
            // Without a template the attribute is always written, even at its default.
            if (TemplateRef == null || (TemplateRef != null && highlight != (TemplateRef as Button).highlight))
                serializedXElement.Add(new XAttribute("highlight", EnumHelpers.GetStringValue(highlight)));

            return SerializeRecur(serializedXElement);
        }

        public override List<string> GetProperties()
        {
            var properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());

            return properties;
        }

        public override bool SetXFAProperty(String pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "highlight":
                        // An unknown name makes Enum.Parse throw; the catch then returns false,
                        // and the parent is not notified.
                        highlight = (Highlight) Enum.Parse(typeof(Highlight), JSArgConvert.ToStr(pValue.JSValue));

                        // A button with no parent container still takes the new value, only
                        // without a notification.
                        if (ParentContainer != null)
                            ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(String pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        public override JSXFAVal GetXFAProperty(String pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "highlight":
                        // Returns the enum member name unchanged; unlike startNew in BreakBase,
                        // there is no prefix to strip.
                        return new JSXFAVal(jsXFAType.JSString, highlight.ToString());
                }

                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
