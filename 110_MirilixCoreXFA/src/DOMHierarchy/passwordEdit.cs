/*
 * Reads a password field's horizontal scroll policy and masking character from XML attributes,
 * keeps border, extras and margin as child properties, and writes itself back to XML. A copy made
 * from a template starts with the template's values, and serialization then writes only the
 * attributes that differ from it. ValidateDOM adds a margin when none exists, then recurses into
 * the children. The scripting overrides expose hScrollPolicy and passwordChar by name, and any
 * other name goes to the base node.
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
    class PasswordEdit : XFANode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "passwordEdit";
                }
            }

        #endregion
        #region Members
        /// <summary>
        /// Enum.TryParse writes the enum default into its out argument on failure, so an
        /// unrecognised attribute value resets this field instead of raising an error.
        /// </summary>
        public ScrollPolicy hScrollPolicy;
        /// <summary>
        /// "*" is the implicit value: with no template, SerializeRecur writes passwordChar only
        /// when it differs from "*".
        /// </summary>
        public string passwordChar = "*";
        #endregion
        #region Constructor
            public PasswordEdit() : base()
            {
                
            }

            /// <summary>
            /// The attributes are applied after the base constructor runs. Attributes that are
            /// present replace the field initializers, and missing ones leave them as they are.
            /// </summary>
            public PasswordEdit(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            /// <summary>
            /// Copies both attribute fields, so a copy compares equal to its template in
            /// SerializeRecur until one of them is changed.
            /// </summary>
            public PasswordEdit(PasswordEdit pTemplate) : base(pTemplate)
            {
                this.hScrollPolicy = pTemplate.hScrollPolicy;
                this.passwordChar = pTemplate.passwordChar;
        }

            public override XFANode Clone()
            {
                return new PasswordEdit(this);
            }
        /// <summary>
        /// Each attribute is read only when present. passwordChar is taken verbatim, so an empty or
        /// multi-character string is kept as given.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("hScrollPolicy")) != null)
                Enum.TryParse<ScrollPolicy>(attr.Value, out hScrollPolicy);
            if ((attr = pElem.Attribute("passwordChar")) != null)
                this.passwordChar = attr.Value;
        }
            #endregion
        #region Properties
        static IReadOnlyDictionary<string,Type> _childPropertyClassKeys = new Dictionary<string,Type> () {
            {"border", typeof(DOMHierarchy.Border) },
            {"extras", typeof(DOMHierarchy.Extras) },
            {"margin", typeof(DOMHierarchy.Margin) },
        };
            public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes 
            {
                get
                {
                    return _childPropertyClassKeys;
                }
            }
 
            public Border Border
            {
                get
                {
                    return (Border)GetNode("border");
                }
            }
    
            public Extras Extras
            {
                get
                {
                    return (Extras)GetNode("extras");
                }
            }
    
            /// <summary>
            /// ValidateDOM treats a null result here as "no margin child" and appends one.
            /// </summary>
            public Margin Margin
            {
                get
                {
                    return (Margin)GetNode("margin");
                }
            }
        #endregion
        #region Methods

        /// <summary>
        /// With no template, hScrollPolicy is always written, while passwordChar is written only
        /// when it is not "*". With a template, each attribute is written only when it differs.
        /// Example: a template copy whose passwordChar changed from "*" to "#" writes
        /// passwordChar="#" and no hScrollPolicy.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement node = new XElement("passwordEdit");
            #region Attributes

            if (this.TemplateRef == null || (this.TemplateRef != null && this.hScrollPolicy != (this.TemplateRef as PasswordEdit).hScrollPolicy))
                node.Add( new XAttribute("hScrollPolicy", Common.EnumHelpers.GetStringValue(hScrollPolicy)));
            if (((this.TemplateRef == null) && this.passwordChar != "*")
                || (this.TemplateRef != null && this.passwordChar != (this.TemplateRef as PasswordEdit).passwordChar))
                node.Add( new XAttribute("passwordChar", this.passwordChar.ToString()));
            #endregion
            return this.SerializeRecur(node);
        }

        /// <summary>
        /// The missing margin is appended before the loop, so the default is in place when the
        /// children are validated.
        /// </summary>
        public override void ValidateDOM()
        {
            if (this.Margin == null)
            {
                nodes.append(new Margin());
            }
            foreach (XFANode node in XFANodes)
            {
                node.ValidateDOM();
            }
        }
        #endregion

        #region Scripting
        /// <summary>
        /// Script names handled locally. GetProperties puts them ahead of the base list, and
        /// IsXFAProperty checks them before asking the base.
        /// </summary>
        static List<String> _properties = new List<string> {
            "hScrollPolicy",
            "passwordChar"
        };
        public override List<String> GetProperties()
        {
            var retVal = new List<String>();
            retVal.AddRange(_properties);
            retVal.AddRange(base.GetProperties());
            return retVal;
        }

        /// <summary>
        /// The two local names update the field, notify ParentContainer and return true. Any other
        /// name falls through to the base. Enum.Parse throws for text that names no ScrollPolicy
        /// member, for example "bogus". That happens before the assignment, so the catch returns
        /// false and the field keeps its value.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "hScrollPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        hScrollPolicy = (ScrollPolicy)Enum.Parse(typeof(ScrollPolicy), JSArgConvert.ToStr(pValue.JSValue));
                        ParentContainer.TriggerPropertyChangeEvent();
                        return true;
                    case "passwordChar":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        passwordChar = JSArgConvert.ToStr(pValue.JSValue);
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
        /// Both values come back as JSString, with the scroll policy as its enum member name. Any
        /// exception yields a JSVoid value instead of propagating.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "hScrollPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString,hScrollPolicy.ToString());
                    case "passwordChar":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, passwordChar);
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
