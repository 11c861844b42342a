/*
 * Represents an XFA oids element that holds oid children and one type setting. The type is read
 * from the XML attribute on construction, copied by the copy constructor that Clone uses, written
 * back by SerializeRecur and exposed to scripts through GetXFAProperty, SetXFAProperty and
 * IsXFAProperty. Each of those handles the name type itself and passes every other name to
 * XFANode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Oids : XFANode
    {
        /// <summary>
        /// Holds the enum's zero value until an attribute or a script assigns it. A failed
        /// Enum.TryParse in ApplyXAttributes also puts that zero value back.
        /// </summary>
        public OptionalRequired type;

        public override string className {
            get
            {
                return "oids";
            }
        }

        public Oids() 
        {
        }
        public Oids(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copy constructor used by Clone; only type is copied here, and everything else is left to
        /// the XFANode copy constructor.
        /// </summary>
        public Oids(Oids pTemplate) :base(pTemplate)
        {
            this.type = pTemplate.type;
        }

        public override XFANode Clone()
        {
            return new Oids(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            if ((attr = pElem.Attribute("type")) != null)
            {
                Enum.TryParse(attr.Value, out this.type);
            }
        }

        /// <summary>
        /// Maps the child element name oid to its node type, so oid is the only child kind this
        /// node declares.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        {
            { "oid", typeof(Oid) },
        };

        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }

        /// <summary>
        /// Builds a new list from the current oid children on every read, so adding to or removing
        /// from the list does not change the node. Cast throws if a node stored under that name is
        /// not an Oid.
        /// </summary>
        public List<Oid> OidList
        {
            get
            {
                return GetNodes("oid").Cast<Oid>().ToList();
            }
        }

        public override XElement SerializeRecur()
        {
            XElement retElem = new XElement("oids");

            // With no template the type attribute is always written; with a template it is written
            // only when its value differs from the template's.
            if(TemplateRef == null || (TemplateRef != null && type != (TemplateRef as Oids).type))
            {
                retElem.Add(new XAttribute("type", EnumHelpers.GetStringValue(this.type)));
            }

            return SerializeRecur(retElem);
        }

        /// <summary>
        /// Script-visible property names handled by this class; GetProperties lists them ahead of
        /// the base class names.
        /// </summary>
        private static List<string> _properties = new List<string> {"type"};

        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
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
                    case "type":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            // Enum.Parse throws on a string that names no member, and the catch
                            // turns that into a false return with type unchanged.
                            this.type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
                        }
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
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "type":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            // Returns the C# member name from ToString, not the EnumHelpers string
                            // that SerializeRecur writes.
                            return new JSXFAVal(jsXFAType.JSString, this.type.ToString());
                        }
                    default:
                        break;
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // An exception in this class's case or in the base lookup gives a JSVoid value
                // instead of propagating.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

    }
}
