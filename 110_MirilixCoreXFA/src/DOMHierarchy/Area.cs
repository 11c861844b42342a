/*
 * Models an XFA area node: a transparent container that places children such as fields, draws,
 * subforms and nested areas at an x/y offset. Its attributes are parsed from the source XElement
 * in ApplyXAttributes, copied by the copy constructor used by Clone, and written back by
 * SerializeRecur. On the way back, only values that differ from the TemplateRef node, or from the
 * defaults when there is no template, are written. Scripts read and write colSpan, relevant, x and
 * y through GetXFAProperty and SetXFAProperty. PropagateEnter keeps the _focusInside flag in step
 * as focus moves between its children.
 */
using Mirilix.Core.XFA.DOMConfig;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.DOMLayout;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Area : Container
    {
        /// <summary>
        /// Holds no script methods of its own, so GetMethods only passes on the base list.
        /// </summary>
        private static List<System.Tuple<string, int>> _methods = new List<System.Tuple<string, int>>();
        /// <summary>
        /// These names make IsXFAProperty answer true and are listed ahead of the base names in
        /// GetProperties; each one has a case in GetXFAProperty and SetXFAProperty.
        /// </summary>
        private static List<string> _properties = new List<string>() { { "colSpan" }, { "relevant" }, { "x" }, { "y" } };
        private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>() { { "extras", typeof(Extras) }, { "desc", typeof(Desc) } };
        public override string className { get { return "area"; } }
        /// <summary>
        /// Maps child element names to the node types they are built as, and is handed out through
        /// ChildrenClassTypes.
        /// </summary>
        private static IReadOnlyDictionary<string, System.Type> _childrenClassKeys = new Dictionary<string, System.Type>() {
			{ "area", typeof(Area) }, { "draw", typeof(Draw) }, { "exData", typeof(ExObject) }, { "exclGroup", typeof(ExclusionGroup) },
			{ "field", typeof(Field) }, { "subform", typeof(SubForm) }, { "subformSet", typeof(SubFormSet) }, { "instanceManager", typeof(InstanceManager) }};

		/// <summary>
		/// The default of 1 is also the value SerializeRecur leaves out when there is no template.
		/// </summary>
		public int colSpan = 1;
        /// <summary>
        /// Set on the first enter and cleared on exit, this flag makes sure the parent hears only
        /// one enter per focus stay and that exit cascades stop at areas that hold no focus.
        /// </summary>
        public bool _focusInside;
        public Measurement x = (Measurement)0f;
        public Measurement y = (Measurement)0f;
        public Area(XElement pElem)
            : base(pElem)
        {
            // Reads the area's own attributes from the element once the base constructor has run.
            ApplyXAttributes(pElem);
        }

        public Area(Area pArea)
            : base(pArea)
        {
            // Copies only this class's attribute values; Clone uses this constructor.
            colSpan = pArea.colSpan;
            relevant = pArea.relevant;
            x = pArea.x;
            y = pArea.y;
        }

        public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }
        public override IReadOnlyDictionary<string, System.Type> ChildrenClassTypes { get { return _childrenClassKeys; } }
        public Extras Extras { get { return (Extras)GetNode("extras"); } }
        public Desc Desc { get { return (Desc)GetNode("desc"); } }
        /// <summary>
        /// Builds a new list on every call, and Cast throws if any "field" node is not a Field.
        /// </summary>
        public List<Field> Fields { get { return GetNodes("field").Cast<Field>().ToList(); } }
		public override XFANode Clone()
		{
			return new Area(this);
		}
		/// <summary>
		/// Each attribute is read only if present, so missing ones keep their current values. A
		/// colSpan that fails to parse also leaves colSpan as it was: "2" gives 2, while "abc"
		/// keeps 1.
		/// </summary>
		public override void ApplyXAttributes(XElement pElem)
        {
            int lTempInteger;
            XAttribute lAttribute = null;
            if ((lAttribute = pElem.Attribute("colSpan")) != null)
            {
				if (int.TryParse(lAttribute.Value, NumberStyles.Integer, XFAUtil.NFI, out lTempInteger))
				{
					colSpan = lTempInteger;
				}
            }
            if ((lAttribute = pElem.Attribute("relevant")) != null)
			{
				relevant = lAttribute.Value;
			}
            if ((lAttribute = pElem.Attribute("x")) != null)
            {
                this.x = new Measurement(lAttribute.Value);
            }
            if ((lAttribute = pElem.Attribute("y")) != null)
            {
                this.y = new Measurement(lAttribute.Value);
            }
        }


		public override LayoutElement CreateLayoutElement(bool isRoot)
		{
			var content = new AreaLayoutContent(this, isRoot);
			// Initialize runs before the element is returned, so callers get it ready to use.
			content.Initialize();
			return content;
		}

		public override bool IsTransparent { get { return true; } }
        public override XElement SerializeRecur()
        {
            var lElement = new XElement("area");
            // With a template, colSpan is written only when it differs from the template's value.
            // For example, 3 against a template of 3 is left out. If TemplateRef is not an Area,
            // the comparison is against null and the value is always written. Without a template,
            // only values other than 1 are written.
            if ((TemplateRef == null && colSpan != 1) ||
                (TemplateRef != null && colSpan != (TemplateRef as Area)?.colSpan))
            {
                lElement.Add(new XAttribute("colSpan", this.colSpan.ToString()));
            }
            if (relevant != null)
            {
                if (TemplateRef == null || relevant != (TemplateRef as Area)?.relevant)
                {
                    lElement.Add(new XAttribute("relevant", relevant));
                }
            }
            // Without a template, x is written only when its StringValue is non-null; y follows
            // the same rule.
            if ((TemplateRef == null && x.StringValue != null) || 
                (TemplateRef != null && x != (TemplateRef as Area)?.x))
            {
                lElement.Add(new XAttribute("x", x.ToString()));
            }
            if ((TemplateRef == null && y.StringValue != null) ||
                (TemplateRef != null && y != (TemplateRef as Area)?.y))
            {
                lElement.Add(new XAttribute("y", y.ToString()));
            }
            return SerializeRecur(lElement);
        }
        /// <summary>
        /// Returns a new list, with own entries first, so callers cannot change the static list.
        /// </summary>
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
            // A parse failure is caught. An empty value returns true and leaves the field
            // unchanged, while any other bad value is logged and returns false. For example,
            // colSpan "" gives true and "abc" gives false.
            try
            {
                switch (pPropertyName)
                {
                    case "colSpan":
                        // SetTriggerLayout is called only when the new value differs from the
                        // current one. Setting colSpan from 1 to "2" stores 2 and calls it, but
                        // setting "2" again does neither.
                        if(this.colSpan != int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI))
                        {
                            this.colSpan = int.Parse(JSArgConvert.ToStr(pValue.JSValue), XFAUtil.NFI);
                            XFARoot.Form.SetTriggerLayout(this);
                        }                        
						return true;
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        this.relevant = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    case "x":
                        if(this.x != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
                        {
                            this.x = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }                        
						return true;
                    case "y":
                        if(this.y != (Measurement)JSArgConvert.ToStr(pValue.JSValue))
						{
                            this.y = new Measurement(JSArgConvert.ToStr(pValue.JSValue));
                            XFARoot.Form.SetTriggerLayout(this);
                        }                       				
                        return true;
                }
            }
            catch (System.Exception) { if (string.IsNullOrEmpty(JSArgConvert.ToStr(pValue.JSValue))) { return true; } else { LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown"); } return false; }
            // Names not handled by the switch are passed to the base class.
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
            // Values come back as JS strings. Any exception is logged and turns into a JSVoid
            // result.
            try
            {
                switch (pPropertyName)
                {
                    case "colSpan":
                        return new JSXFAVal(jsXFAType.JSString, this.colSpan.ToString());
                    case "relevant":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, this.relevant);
                    case "x":
                        return new JSXFAVal(jsXFAType.JSString, this.x.StringValue);
                    case "y":
                        return new JSXFAVal(jsXFAType.JSString, this.y.StringValue);
                }
            }
            catch (System.Exception) { LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Exception thrown"); return new JSXFAVal(jsXFAType.JSVoid, null); }
            return base.GetXFAProperty(pPropertyName);
        }
        /// <summary>
        /// On enter, the area marks itself focused and passes enter to its parent only the first
        /// time. It then sends exit to every direct XFANode child except the sender. On exit, it
        /// does something only while focused: it clears the flag and passes exit down, but never
        /// up.
        /// </summary>
        public override void PropagateEnter(XFANode sender, EventActivity pEventActivity)
        {
            if (pEventActivity == EventActivity.enter)
            {
                if (!_focusInside)
                {
                    _focusInside = true;
                    if (this.parent is XFANode)
                    {
                        (this.parent as XFANode).PropagateEnter(this, EventActivity.enter);
                    }
                }

				// Sending exit to the other children clears focus left in a sibling branch.
				// Siblings that are not focused ignore it, which ends the cascade.
				foreach (XFATreeNode lChild in DirectChildren.Where(c => c is XFANode && c != sender))
				{
					(lChild as XFANode).PropagateEnter(this, EventActivity.exit);
				}

			}
            else if (pEventActivity == EventActivity.exit && _focusInside)
            {
                _focusInside = false;
                foreach (XFATreeNode lChild in DirectChildren.Where(c => c is XFANode && c != sender))
                {
                    (lChild as XFANode).PropagateEnter(this, EventActivity.exit);
                }
            }
        }
    }
}
