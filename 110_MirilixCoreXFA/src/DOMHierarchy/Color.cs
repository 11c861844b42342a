/*
 * Represents a color node that holds a color space string and a comma-separated value string, both
 * raw and taken from XML attributes. The Value property parses that string into integers on
 * demand. Serialization writes an attribute only when it is set and, if there is a template, when
 * it differs from the template's. Scripts can read both fields. Setting cSpace reports success
 * without changing anything. Setting value stores the string and notifies the parent container.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    //######################################
    //### Color Element
    //######################################
    internal class Color : XFANode
    {
        /// <summary>
        /// Both fields stay null when their attribute is absent. SerializeRecur then leaves that
        /// attribute out.
        /// </summary>
        public string cSpace;
        public string value;

        //######################################
        //### Color Constructors
        //######################################
        public override string className { get { return "color"; } }
        public Color() { }
        public Color(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Color(Color pColor) : base(pColor)
        {
            cSpace = pColor.cSpace;
            // ValueCData returns the value field unchanged, so this is a plain copy.
            value = pColor.ValueCData;
        }
        public override XFANode Clone() { return new Color(this); }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr;
            if ((xAttr = pElem.Attribute("cSpace")) != null) cSpace = xAttr.Value;
            if ((xAttr = pElem.Attribute("value")) != null) value = xAttr.Value;
        }

        //######################################
        //### Typed property accessors
        //######################################
        public Extras Extras { get { return (Extras)GetNode("extras"); } }

        /// <summary>
        /// Builds a new list on every read. "255,0,0" gives [255, 0, 0]. A null or blank string
        /// gives an empty list. Each part goes through int.Parse with integer style, so spaces
        /// around a number are allowed, but a part like "red" or "1.5" throws FormatException.
        /// </summary>
        public IReadOnlyList<int> Value
        {
            get
            {
                var rgbList = new List<int>();
                if (String.IsNullOrWhiteSpace(value)) return rgbList;
                return value.ToString().Split(',').Select(str => int.Parse(str, XFAUtil.NFI)).ToList();
            }
        }
        public String ValueCData { get { return value; } }

        //######################################
        //### Serialize
        //######################################
        public override XElement SerializeRecur()
        {
            var elem = new XElement("color");
            if (cSpace != null)
            {
                // If TemplateRef is not a Color, the null-conditional yields null, which differs
                // from any non-null cSpace, so the attribute is written.
                if (TemplateRef == null || cSpace != (TemplateRef as Color)?.cSpace)
                    elem.Add(new XAttribute("cSpace", cSpace));
            }
            if (value != null)
            {
                if (TemplateRef == null || value != (TemplateRef as Color)?.value)
                    elem.Add(new XAttribute("value", value));
            }
            return SerializeRecur(elem);
        }
		private static List<string> _properties = new List<string>
		{
			"cSpace",
			"value"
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
					case "cSpace":
						// This returns true without touching cSpace, so the script sees a
						// successful set.
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set has no affect");
						return true;
					case "value":
						// The string is stored as given. A malformed value only fails later, when
						// Value parses it.
						this.value = JSArgConvert.ToStr(pValue.JSValue);
						if(ParentContainer != null)
							ParentContainer.TriggerPropertyChangeEvent();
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
					case "cSpace":
						// Returns null as the string when the attribute was never set.
						return new JSXFAVal(jsXFAType.JSString, cSpace);
					case "value":
						return new JSXFAVal(jsXFAType.JSString, value);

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
