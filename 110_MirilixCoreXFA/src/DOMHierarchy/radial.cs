/*
 * Holds a radial element: its type attribute plus color and extras children, with XML
 * round-tripping, validation and script access. ValidateDOM makes sure a color child with a value
 * exists, defaulting the value to "0,0,0", and then validates the children. Serialization writes
 * type when there is no template or when it differs from the template's. Scripts read and set the
 * same field as "type".
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Radial : XFANode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "radial";
                }
            }

        #endregion
        #region Members
        /// <summary>
        /// An unparsable attribute leaves the enum default, because TryParse's result is ignored.
        /// </summary>
        public RadialElementType type;
        #endregion
        #region Constructor
            public Radial() : base()
            {
                
            }

            public Radial(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            public Radial(Radial pTemplate) : base(pTemplate)
            {
            this.type = pTemplate.type;
        }

            public override XFANode Clone()
            {
                return new Radial(this);
            }
        /// <summary>
        /// Only the type attribute is read. Unknown text gives the default RadialElementType
        /// instead of an error.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("type")) != null)
                Enum.TryParse<RadialElementType>(attr.Value, out type);
        }
            #endregion
        #region Properties
        /// <summary>
        /// color and extras are the only child properties this element declares.
        /// </summary>
        static IReadOnlyDictionary<string,Type> _childPropertyClassKeys = new Dictionary<string,Type> () {
            {"color", typeof(DOMHierarchy.Color) },
            {"extras", typeof(DOMHierarchy.Extras) },
        };
            public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes 
            {
                get
                {
                    return _childPropertyClassKeys;
                }
            }
 
            public Color Color
            {
                get
                {
                    return (Color)GetNode("color");
                }
            }
    
            public Extras Extras
            {
                get
                {
                    return (Extras)GetNode("extras");
                }
            }
        #endregion
        #region Methods

        /// <summary>
        /// Example: with no TemplateRef, type is written even at its default. A template copy whose
        /// type still matches the template writes no type attribute.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement node = new XElement("radial");
            #region Attributes

            if (this.TemplateRef == null || (this.TemplateRef != null && this.type != (this.TemplateRef as Radial).type))
                node.Add( new XAttribute("type", Common.EnumHelpers.GetStringValue(type)));
            #endregion
            return this.SerializeRecur(node);
        }

        /// <summary>
        /// The color is appended before its value is read, since this.Color.value would dereference
        /// null without a color child. An existing color with a null value is then given "0,0,0".
        /// </summary>
        public override void ValidateDOM()
        {
            if (this.Color == null)
            {
                nodes.append(new Color());
            }
 
            if (this.Color.value == null)
            {
                this.Color.value = "0,0,0";
            }
            foreach (XFANode node in XFANodes)
            {
                node.ValidateDOM();
            }
        }
        #endregion

        #region Scripting
        /// <summary>
        /// Only "type" is handled locally, and other names reach the base.
        /// </summary>
        static List<String> _properties = new List<string> {
            "type",
        };
        public override List<String> GetProperties()
        {
            var retVal = new List<String>();
            retVal.AddRange(_properties);
            retVal.AddRange(base.GetProperties());
            return retVal;
        }

        /// <summary>
        /// Assigns the parsed value and returns true without notifying any container. Text that
        /// names no RadialElementType member makes Enum.Parse throw before the assignment, so the
        /// result is false and the field is unchanged.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        type = (RadialElementType)Enum.Parse(typeof(RadialElementType), JSArgConvert.ToStr(pValue.JSValue));
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
            return base.SetXFAProperty(pPropertyName, pValue);
        }

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
                return true;
            return base.IsXFAProperty(pPropertyName);
        }
        /// <summary>
        /// Returns the enum member name as JSString. Any exception becomes a JSVoid value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString,type.ToString());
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
