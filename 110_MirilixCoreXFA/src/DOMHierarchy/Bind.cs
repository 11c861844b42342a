/*
 * Models an XFA bind node, which holds a match mode and a ref expression plus an optional picture
 * child. Both values are read from the element in ApplyXAttributes, copied for Clone, and exposed
 * read-only through Match and Ref. SerializeRecur writes them back, leaving out values equal to
 * the template's. Scripts can get and set match and ref. Writes to contentType and
 * transferEncoding are refused, and reads of them return JSVoid.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Bind : XFANode
    {
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() { { "picture", typeof(Picture) } };
        private static List<System.Tuple<string, int>> _methods = new List<System.Tuple<string, int>>();
        /// <summary>
        /// Of these four names, only match and ref are stored; contentType and transferEncoding are
        /// listed but not kept.
        /// </summary>
        private static List<string> _properties = new List<string>() { {"contentType"},  {"match"}, {"ref"}, {"transferEncoding"}};
        public override string className { get { return "bind"; } }

        /// <summary>
        /// Without a match attribute this keeps the enum's default value.
        /// </summary>
        private BindMatch _match;
        private string _ref;

        public Bind() { }
        public Bind(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Bind(Bind pBind) : base(pBind)
        {
            _match = pBind._match;
            _ref = pBind._ref;
        }
        /// <summary>
        /// Read-only from outside; the values change only through ApplyXAttributes or
        /// SetXFAProperty.
        /// </summary>
        public BindMatch Match { get { return _match; } }
        public string Ref { get { return _ref; } }
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public Picture Picture { get { return (Picture)GetNode("picture"); } }
		public override XFANode Clone()
		{
			return new Bind(this);
		}

		public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute lAttribute = null;
            if ((lAttribute = pElem.Attribute("match")) != null)
            {
                // An unparseable match value resets _match to the enum default.
                System.Enum.TryParse(lAttribute.Value, out this._match);
            }

            if ((lAttribute = pElem.Attribute("ref")) != null)
            {
                this._ref = lAttribute.Value;
            }
        }
        public override XElement SerializeRecur()
        {
            var lElement = new XElement("bind");
            // With no template, match is always written, even when it holds the default. The text
            // comes from EnumHelpers.GetStringValue rather than ToString.
            if (TemplateRef == null || _match != (TemplateRef as Bind)?._match)
            {
                lElement.Add(new XAttribute("match", EnumHelpers.GetStringValue(_match)));
            }
            if (_ref != null)
            {
                if (TemplateRef == null || _ref != (TemplateRef as Bind)?._ref)
                {
                    lElement.Add(new XAttribute("ref", _ref.ToString()));
                }
            }
            return SerializeRecur(lElement);
        }
        public override List<System.Tuple<string, int>> GetMethods()
        {
            var lMethods = new List<System.Tuple<string, int>>();
            lMethods.AddRange(_methods);
            lMethods.AddRange(base.GetMethods());
            return lMethods;
        }
        public override List<string> GetProperties()
        {
            var lProperties = new List<string>();
            lProperties.AddRange(_properties);
            lProperties.AddRange(base.GetProperties());
            return lProperties;
        }
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            // contentType and transferEncoding return false without reaching the base class.
            try
            {
                switch (pPropertyName)
                {
                    case "contentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
                        return false;
                    case "match":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						// Enum.Parse throws on an unknown name, so an invalid match is caught and
						// the method returns false with _match unchanged.
						this._match = (BindMatch)System.Enum.Parse(typeof(BindMatch), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    case "ref":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
						this._ref = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    case "transferEncoding":
						LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set invalid");
						return false;
                }
            }
            catch (System.Exception) { LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown"); return false; }
            return base.SetXFAProperty(pPropertyName, pValue);
        }
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            // match is returned as its enum member name from ToString. The base call is inside the
            // try, so its exceptions also become JSVoid.
            try
            {
                switch (pPropertyName)
                {
                    case "contentType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                    case "match":
                        return new JSXFAVal(jsXFAType.JSString, _match.ToString());
                    case "ref":
                        return new JSXFAVal(jsXFAType.JSString, _ref);
                    case "transferEncoding":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSVoid, null);
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (System.Exception) { LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown"); return new JSXFAVal(jsXFAType.JSVoid, null); }
        }
    }
}
