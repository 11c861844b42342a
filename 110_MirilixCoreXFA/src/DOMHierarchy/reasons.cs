/*
 * Holds a reasons element: an OptionalRequired type attribute and any number of reason children.
 * ReasonList collects the children named "reason" into a fresh list on each read. Serialization
 * writes type when there is no template or when it differs from the template's. Scripts read and
 * set the same field as "type".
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
    class Reasons : XFANode
    {
        #region Overrides
         
            public override string className
            {
                get
                {
                    return "reasons";
                }
            }

        #endregion
        #region Members
        /// <summary>
        /// Private, so it changes only through the XML attribute, a template copy or the script
        /// property "type". An unparsable attribute leaves the enum default.
        /// </summary>
        OptionalRequired type;
        #endregion
        #region Constructor
            public Reasons() : base()
            {
                
            }

            public Reasons(XElement pElem) : base(pElem)
            {
                ApplyXAttributes(pElem);
            }

            public Reasons(Reasons pTemplate) : base(pTemplate)
            {
            this.type = pTemplate.type;
        }

            public override XFANode Clone()
            {
                return new Reasons(this);
            }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            if ((attr = pElem.Attribute("type")) != null)
                Enum.TryParse<OptionalRequired>(attr.Value, out type);
        }
            #endregion
        #region Properties
        /// <summary>
        /// reason is the only child element type this node accepts.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type> {
            {"reason",typeof(DOMHierarchy.Reason) },

        };
            public override IReadOnlyDictionary<string, Type> ChildrenClassTypes 
            {
                get
                {
                    return _childrenClassKeys;
                }
            }

            /// <summary>
            /// A new List is built on every access, so adding to or removing from it does not
            /// change the node's children. Cast throws InvalidCastException during ToList if a node
            /// found under "reason" is not a Reason.
            /// </summary>
            public List<Reason> ReasonList
            {
                get
                {
                    return GetNodes("reason").Cast<DOMHierarchy.Reason>().ToList();
                }
            }

        #endregion
        #region Methods

        /// <summary>
        /// Example: with no template the type attribute is written even at its default. A copy
        /// whose type still equals its template's writes none.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement node = new XElement("reasons");
            #region Attributes

            if (this.TemplateRef == null || (this.TemplateRef != null && this.type != (this.TemplateRef as Reasons).type))
                node.Add( new XAttribute("type", Common.EnumHelpers.GetStringValue(type)));
            #endregion
            return this.SerializeRecur(node);
        }
        #endregion

        #region Scripting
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
        /// Assigns the parsed value and returns true without raising a property change event. Text
        /// that names no OptionalRequired member makes Enum.Parse throw, so the result is false and
        /// the field is unchanged.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {

                    case "type":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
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
        /// Returns the enum member name as JSString. Other names go to the base, and any exception
        /// becomes a JSVoid value.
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
