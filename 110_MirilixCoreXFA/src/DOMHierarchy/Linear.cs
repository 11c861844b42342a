/*
 * Models an XFA linear element holding a LinearElementType value and optional color and extras
 * children. The value is read from the linearElementType attribute, copied by Clone through the
 * template constructor, and written back by SerializeRecur unless it equals the template's. Script
 * code reaches the same value under the name type. ValidateDOM guarantees a color child with a
 * value before validating each child.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Linear : XFANode
    {
        public LinearElementType linearElementType;

        public override string className => "linear";

        public Linear() : base()
        {
        }

        public Linear(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Linear(Linear pTemplate) : base(pTemplate)
        {
            this.linearElementType = pTemplate.linearElementType;
        }

        public override XFANode Clone()
        {
            return new Linear(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            // Only an existing attribute changes the field. Text that names no member resets it to
            // the enum default, because Enum.TryParse writes the default on failure.
            if ((attr = pElem.Attribute("linearElementType")) != null)
                Enum.TryParse(attr.Value, out this.linearElementType);
        }

        #region XFANode Overrides
        /// <summary>
        /// Child element names mapped to their classes. The Color and Extras getters below look the
        /// children up by these keys.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>()
        {
            {"color", typeof(Color) },
            {"extras", typeof(Extras) },
        };
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;
        #endregion


        public Color Color => (Color)this.GetNode("color");
        public Extras Extras => (Extras)this.GetNode("extras");

        public override XElement SerializeRecur()
        {
            var newElem = new XElement("linear");

            // Written whenever there is no template; otherwise written only when the value differs
            // from the template's.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.linearElementType != (this.TemplateRef as Linear).linearElementType))
                newElem.Add(new XAttribute("linearElementType", this.linearElementType.GetStringValue()));

            return SerializeRecur(newElem);
        }

        public override void ValidateDOM()
        {
            // The Color getter calls GetNode on each use, so after this append the next check
            // reads the newly added node. Without the append, that check would dereference null.
            if (this.Color == null)
                this.nodes.append(new Color());

            // An existing color with no value also receives the default "0,0,0", so a value is
            // present after validation either way.
            if (this.Color.value == null)
                this.Color.value = "0,0,0";

            foreach (var node in this.XFANodes)
            {
                node.ValidateDOM();
            }
        }

        #region Scripting Interface
        /// <summary>
        /// The script-visible name is type, although the XML attribute and the field are named
        /// linearElementType.
        /// </summary>
        private static List<string> _properties = new List<string>
        {
            "type",
        };

        public override List<string> GetProperties()
        {
            var allProps = new List<string>();

            allProps.AddRange(_properties);
            allProps.AddRange(base.GetProperties());

            return allProps;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Enum.Parse throws on text that names no member. The catch then returns
                        // false and leaves the field unchanged.
                        this.linearElementType = (LinearElementType)Enum.Parse(typeof(LinearElementType), JSArgConvert.ToStr(pValue.JSValue));
                        break;

                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return true;
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }

        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns the enum member name from ToString rather than the
                        // GetStringValue form used in serialization.
                        return new JSXFAVal(jsXFAType.JSString, this.linearElementType.ToString());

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
        #endregion
    }
}
