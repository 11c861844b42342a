/*
 * Models an XFA assist node that holds an optional role string and two child property nodes, speak
 * and toolTip. The role is read from the element in ApplyXAttributes, copied for Clone, and
 * written back by SerializeRecur only when it is set and differs from the template. Scripts reach
 * role through GetXFAProperty and SetXFAProperty, and every other name goes to the base class.
 */
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Assist : XFANode
    {
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() { { "speak", typeof(Speak) }, { "toolTip", typeof(ToolTip) } };
        private static List<System.Tuple<string, int>> _methods = new List<System.Tuple<string, int>>();
        /// <summary>
        /// role is the only property this class handles itself; all others are left to the base
        /// class.
        /// </summary>
        private static List<string> _properties = new List<string>() { {"role"}};
        public override string className { get { return "assist"; } }
        public string role;
        /// <summary>
        /// The parameterless constructor reads no attributes, so role stays null.
        /// </summary>
        public Assist() { }
        public Assist(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Assist(Assist pAssist) : base(pAssist)
        {
            role = pAssist.role;
        }
        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public Speak Speak { get { return (Speak)GetNode("speak"); } }
        public ToolTip ToolTip { get { return (ToolTip)GetNode("toolTip"); } }

		public override XFANode Clone()
		{
			return new Assist(this);
		}

		/// <summary>
		/// If the attribute is missing, role keeps its current value.
		/// </summary>
		public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute lAttribute = null;
            if ((lAttribute = pElem.Attribute("role")) != null)
			{
				this.role = lAttribute.Value;
			}
        }
        public override XElement SerializeRecur()
        {
            var lElement = new XElement("assist");
            // A null role is never written; a set role is written only without a template or when
            // it differs from the template's.
            if (role != null)
            {
                if (TemplateRef == null || role != (TemplateRef as Assist)?.role)
                {
                    lElement.Add(new XAttribute("role", role.ToString()));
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
        /// <summary>
        /// A script write stores the value as a plain string and returns true. An exception returns
        /// false, and the base call sits outside the try.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "role":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.role = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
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
        /// <summary>
        /// Here the base call is inside the try, so an exception thrown by the base class also
        /// becomes a JSVoid result.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "role":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.role);
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (System.Exception) { LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown"); return new JSXFAVal(jsXFAType.JSVoid, null); }
        }
    }
}
