/*
 * Holds a pattern element: its patternElementType attribute plus color and extras children, with
 * XML round-tripping, validation and script access. ValidateDOM makes sure a color child with a
 * value exists, defaulting the value to "0,0,0", and then validates the children. Serialization
 * writes patternElementType when there is no template or when the value differs from the
 * template's. Scripts reach this field under the name "type", not under the attribute name.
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
    class Pattern : XFANode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "pattern";
                }
            }

        #endregion
        #region Members
        /// <summary>
        /// Set from the XML attribute, copied from a template, or assigned by scripts through
        /// "type".
        /// </summary>
        public PatternElementType patternElementType;
        #endregion
        #region Constructor
            public Pattern() : base()
            {
                
            }

            public Pattern(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            public Pattern(Pattern pTemplate) : base(pTemplate)
            {
            this.patternElementType = pTemplate.patternElementType;
        }

            public override XFANode Clone()
            {
                return new Pattern(this);
            }
        /// <summary>
        /// TryParse's result is ignored, so unknown text leaves the field at the enum default
        /// instead of failing the load.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("patternElementType")) != null)
                Enum.TryParse<PatternElementType>(attr.Value, out patternElementType);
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
        /// Example: with no TemplateRef the attribute is written even at its default value. With a
        /// template holding the same type, it is left out.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement node = new XElement("pattern");
            #region Attributes

            if (this.TemplateRef == null || (this.TemplateRef != null && this.patternElementType != (this.TemplateRef as Pattern).patternElementType))
                node.Add( new XAttribute("patternElementType", Common.EnumHelpers.GetStringValue(patternElementType)));
            #endregion
            return this.SerializeRecur(node);
        }

        /// <summary>
        /// The color is appended before its value is read. Reading this.Color.value on a pattern
        /// with no color child would dereference null. An existing color with a null value is then
        /// given "0,0,0".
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
        /// Only "type" is listed, and it maps to patternElementType.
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
        /// The property change event fires only when a ParentContainer exists, so a detached
        /// pattern can still be updated. Text that names no PatternElementType member makes
        /// Enum.Parse throw, and the catch returns false with the field unchanged.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        patternElementType = (PatternElementType)Enum.Parse(typeof(PatternElementType), JSArgConvert.ToStr(pValue.JSValue));
                        if(ParentContainer != null)
                            ParentContainer.TriggerPropertyChangeEvent();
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
        /// Returns the enum member name. Other names go to the base, and any exception becomes a
        /// JSVoid value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString,patternElementType.ToString());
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
