/*
 * Represents a comb node whose only attribute is the integer numberOfCells. The attribute is
 * parsed from XML with the XFAUtil.NFI number format. It is written back only when it carries
 * information: nonzero with no template, or different from the template's value. Scripts can read
 * the value as an integer and set it from a string, and a successful set notifies the parent
 * container.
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
    internal class Comb : XFANode
    {
    // CONST_Comb: Occur / NumericEdit name the child element by it (as Occur.CONST_Occur, Oid.CONST_Oid do)
    public const string CONST_Comb = "comb";
		/// <summary>
		/// Stays 0 when the attribute is missing or unparseable. With no template, 0 is treated as
		/// nothing to serialize.
		/// </summary>
		public int numberOfCells;
		public override string className { get { return "comb"; } }

		public Comb() { }
		public Comb(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
		public Comb(Comb pComb) : base(pComb)
        {
			this.numberOfCells = pComb.numberOfCells;
		}
		public override XFANode Clone() { return new Comb(this); }
		public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute xAttr;
			int _out;
			// The field is assigned only when TryParse succeeds. "abc" or "3.5" leaves the current
			// value, which is 0 for a node built from XML.
			if ((xAttr = pElem.Attribute("numberOfCells")) != null && int.TryParse(xAttr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out _out)) numberOfCells = _out;
        }
        public override XElement SerializeRecur()
        {
            var elem = new XElement("comb");
            // With a template of 5, a value of 5 is omitted and a value of 0 is written as "0".
            // With no template, 0 is omitted and 7 is written.
            if ((TemplateRef == null && numberOfCells != 0) || (TemplateRef != null && numberOfCells != (TemplateRef as Comb).numberOfCells))
				elem.Add(new XAttribute("numberOfCells", numberOfCells.ToString()));
            return SerializeRecur(elem);
        }
		private static List<string> _properties = new List<string>
		{
			"numberOfCells"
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
					case "numberOfCells":
						// A non-integer or out-of-range string makes int.Parse throw. The catch
						// then returns false and the old count is kept.
						numberOfCells = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
						if (ParentContainer != null)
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
                    case "numberOfCells":
						// Returned as an integer value, unlike the string-typed attributes of the
						// other nodes.
						return new JSXFAVal(jsXFAType.JSInteger, numberOfCells);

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
