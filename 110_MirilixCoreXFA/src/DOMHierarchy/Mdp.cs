/*
 * Represents an mdp element with a permissions level and a signature type, read from attributes,
 * written back to XML and exposed to scripts as two string properties. Permission values are enum
 * members whose names carry a leading underscore, so text is prefixed with "_" before it is
 * parsed. Serialization writes each attribute when there is no template or when it differs from
 * the template's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Mdp : XFANode
    {
        public SignatureType signatureType;

        public override string className { get { return "mdp"; } }

        /// <summary>
        /// Defaults to _2, both when the attribute is missing and when its text does not parse.
        /// </summary>
        public MdpPermissions permissions = MdpPermissions._2;

        public Mdp(): base() { }

        public Mdp(XElement pElem)
              : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Mdp(Mdp pTemplate)
        : base(pTemplate)
        {
            // Copying both fields lets SerializeRecur leave out attributes that still match the
            // template.
            this.permissions = pTemplate.permissions;
            this.signatureType = pTemplate.signatureType;
        }

        public override XFANode Clone()
        {
            return new Mdp(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attribute = null;

            // The attribute text is prefixed with an underscore to match a member name, so "1"
            // becomes "_1". Text that fails resets permissions to _2, because TryParse would
            // otherwise leave the enum's zero value.
            if ((attribute = pElem.Attribute("permissions")) != null 
                && !Enum.TryParse("_" + attribute.Value, out permissions))
            {
                permissions= MdpPermissions._2;
            }

            if ((attribute = pElem.Attribute("signatureType")) != null)
            {
                // A signatureType that does not parse becomes the enum's zero value, because
                // TryParse assigns its out argument even on failure.
                Enum.TryParse<SignatureType>(attribute.Value, out signatureType);
            }
        }

        #region Serialization
        public override XElement SerializeRecur()
        {
            // With no template both attributes are always written, defaults included; with a
            // template, only those that differ from it.
            XElement xml = new XElement("mdp");


            //permissions
            if (TemplateRef == null || (TemplateRef != null && this.permissions != (TemplateRef as Mdp).permissions))
                xml.Add(new XAttribute("permissions", permissions.GetStringValue()));

            //signatureType
            if (TemplateRef == null || (TemplateRef != null && this.signatureType != (TemplateRef as Mdp).signatureType))
                xml.Add(new XAttribute("signatureType", signatureType.GetStringValue()));

            return SerializeRecur(xml);
        }
        #endregion

        #region Scripting Object
        /// <summary>
        /// Update with all properties not in the DOM 
        /// </summary>
        static List<String> _properties = new List<string>()
        {
            "permissions", "signatureType",};

        public override List<String> GetProperties()
        {
            List<String> props = new List<string>();
            props.AddRange(_properties);
            props.AddRange(base.GetProperties());
            return props;
        }

        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    // Custom Properties
                    case "permissions":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Uses the same underscore prefix as ApplyXAttributes. Text matching no
                        // member makes Enum.Parse throw, and the catch returns false with
                        // permissions unchanged.
                        permissions = (MdpPermissions)Enum.Parse(typeof(MdpPermissions), "_" + JSArgConvert.ToStr(pValue.JSValue));

                        return true;
                    case "signatureType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Needs a matching member name; on failure signatureType keeps its old
                        // value and false is returned.
                        signatureType = (SignatureType)Enum.Parse(typeof(SignatureType), JSArgConvert.ToStr(pValue.JSValue));

                        return true;

                    default:
                        return base.SetXFAProperty(pPropertyName, pValue);
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }
        }

        /// <summary>
        /// Declare properties as list in _properties
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <returns></returns>
        public override bool IsXFAProperty(string pPropertyName)
        {
            // Claims permissions and signatureType here before deferring any other name to the
            // base node.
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
                    // Custom Properties
                    case "permissions":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Permissions are returned through GetStringValue, while signatureType
                        // below uses the plain member name from ToString.
                        return new JSXFAVal(jsXFAType.JSString, permissions.GetStringValue());
                    case "signatureType":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, signatureType.ToString());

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
        #endregion //Scripting Object
    }
}
