/*
 * Models an XFA calculate element: its override attribute plus optional extras, message and script
 * children. Override starts as Override.error and is read from XML by ApplyXAttributes during
 * construction. It is exposed to scripts by name and written back by SerializeRecur only when
 * there is no template node or the template's value differs. Changing it from script updates the
 * field without notifying layout or the parent container.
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
    internal class Calculate : XFANode
    {
        #region Data Members

        #region Construction

        /// <summary>
        /// The keys are the child element names that the Extras, Message and Script properties pass
        /// to GetNode, each mapped to its node type.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "extras", typeof(Extras) },
            { "message", typeof(Message) },
            { "script", typeof(Script) }
        };

        private static List<string> _properties = new List<string> { "override" };

        #endregion


        /// <summary>
        /// Initial value for nodes built without an override attribute; the copy constructor
        /// carries the source's value over.
        /// </summary>
        public Override _override = Override.error;

        #endregion

        #region Properties

        #region XFANode

        public override string className { get { return "calculate"; } }

        #endregion

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }


        #endregion


        #region Construction
        public Calculate()
        {
        }

        public Calculate(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Calculate(Calculate pCalculate) :
            base(pCalculate)
        {
            _override = pCalculate._override;
        }


        #endregion



        #region Nodes

        public Extras Extras { get { return (Extras) GetNode("extras"); } }

        public Message Message { get { return (Message) GetNode("message"); } }

        public Script Script { get { return (Script) GetNode("script"); } }

        #endregion


        public override XFANode Clone()
        {
            var clone = new Calculate(this);
            return clone;
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr;

            // If the attribute is present but cannot be parsed, TryParse writes the enum's default
            // value, which is not necessarily Override.error.
            if ((attr = pElem.Attribute("override")) != null)
                Enum.TryParse(attr.Value, out _override);
        }

        public override XElement SerializeRecur()
        {
            var serializedXElement = new XElement("calculate");
            // With no template, the attribute is written even when it holds the initial value.
            if (TemplateRef == null || (TemplateRef != null && _override != (TemplateRef as Calculate)._override))
                serializedXElement.Add(new XAttribute("override", EnumHelpers.GetStringValue(_override)));

            return SerializeRecur(serializedXElement);
        }

        public override List<string> GetProperties()
        {
            // Lists override first, followed by the names of the base class.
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
                    case "override":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // An unknown name makes Enum.Parse throw before the assignment, so the
                        // field keeps its old value and the catch returns false.
                        _override = (Override) Enum.Parse(typeof(Override), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            // Names other than override go to the base class, outside the try.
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
                    case "override":

                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the enum member name; an exception from the base getter below is
                        // caught as well and yields JSVoid.
                        return new JSXFAVal(jsXFAType.JSString, _override.ToString());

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
