/*
 * Represents a connect node that holds three attributes from XML (connection, ref and usage) and
 * an optional picture child. Serialization writes connection and ref when they are set and differ
 * from the template's. It writes usage whenever there is no template or the template's value
 * differs. Scripts see five property names, but delayedOpen and timeout have no backing field:
 * setting them returns false and reading them gives void. The setters here change only the field
 * and do not notify a parent container.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Connect : XFANode
    {
        private string connection;
        /// <summary>
        /// Holds the XML "ref" attribute. The field name avoids the C# keyword ref.
        /// </summary>
        private string _ref;
        private Usage usage;

        public override string className { get { return "connect"; } }
        public Connect() { }
        public Connect(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Connect(Connect pConnect) : base(pConnect)
        {
            connection = pConnect.connection;
            _ref = pConnect._ref;
            usage = pConnect.usage;
        }

        public Picture Picture { get { return (Picture)GetNode("picture"); } }
        public override XFANode Clone() { return new Connect(this); }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr;
            // A failed Enum.TryParse sets usage to its zero member instead of keeping the previous
            // value.
            if ((xAttr = pElem.Attribute("usage")) != null) Enum.TryParse(xAttr.Value, out usage);
            if ((xAttr = pElem.Attribute("connection")) != null) connection = xAttr.Value;
            if ((xAttr = pElem.Attribute("ref")) != null) _ref = xAttr.Value;
        }
        public override XElement SerializeRecur()
        {
            var elem = new XElement("connect");

            if (connection != null)
            {
                if (TemplateRef == null || connection != (TemplateRef as Connect)?.connection)
                    elem.Add(new XAttribute("connection", connection));
            }
            if (_ref != null)
            {
                if (TemplateRef == null || _ref != (TemplateRef as Connect)?._ref)
                    elem.Add(new XAttribute("ref", _ref));
            }
            // Without a template, usage is always written, even at its default. If TemplateRef is
            // not a Connect, the null-conditional gives null, which never equals usage, so the
            // attribute is written too.
            if ((TemplateRef == null) || usage != (TemplateRef as Connect)?.usage) elem.Add(new XAttribute("usage", usage.GetStringValue()));

            return SerializeRecur(elem);
        }
		/// <summary>
		/// The Picture accessor above looks up its child through this "picture" key.
		/// </summary>
		private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
		{
			{"picture", typeof (Picture)}
		};
		public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }

		/// <summary>
		/// Lists all five names, so IsXFAProperty accepts delayedOpen and timeout even though the
		/// getter and setter cannot hold a value for them.
		/// </summary>
		private static List<string> _properties = new List<string>
		{
            "connection",
			"delayedOpen",
            "ref",
            "timeout",
			"usage"
		};
		public override List<string> GetProperties()
		{
			var properties = new List<string>();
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
					case "connection":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						connection = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case "delayedOpen":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set fails");
						// Returns false so the caller sees the set as failed. No exception is
						// thrown.
						return false;
					case "ref":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						_ref = JSArgConvert.ToStr(pValue.JSValue);
						return true;
					case "timeout":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set fails");
						return false;
					case "usage":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						// Enum.Parse is case-sensitive. An unknown name throws ArgumentException,
						// the catch returns false and usage keeps its value.
						usage = (Usage)Enum.Parse(typeof(Usage), JSArgConvert.ToStr(pValue.JSValue));
						return true;
					default:
						return base.SetXFAProperty(pPropertyName, pValue);
				}
			}
			catch (Exception err)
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
					case "connection":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, connection);
					case "delayedOpen":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						// No field backs this name, so the script always receives void.
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case "ref":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, _ref);
					case "timeout":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSVoid, null);
					case "usage":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
						return new JSXFAVal(jsXFAType.JSString, usage.ToString());
					default:
						return base.GetXFAProperty(pPropertyName);
				}
			}
			catch (Exception err)
			{
				LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}
	}
}
