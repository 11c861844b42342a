/*
 * Models a certificates element that groups child nodes for encryption, issuers, key usage, OIDs,
 * signing and subject DNs. It also holds the credentialServerPolicy, url and urlPolicy attributes.
 * Attributes come in from XML through ApplyXAttributes, are copied for Clone, and go back out in
 * SerializeRecur, which skips values equal to those of the TemplateRef node. Scripts read and
 * write the three attributes through GetXFAProperty and SetXFAProperty. Both log a debug line on
 * each such access, and unknown names go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Common;
using System.Reflection;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class Certificates : XFANode
    {
        /// <summary>
        /// Maps child element names to their node classes. ChildPropertyClassTypes returns this
        /// table, and the typed getters in the Children region read from it.
        /// </summary>
        static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "encryption",             typeof(Encryption)},                                                                                                
            { "issuers",                typeof(Issuers)},                                                                                                   
            { "keyUsage",               typeof(KeyUsage)},                                                                                                  
            { "oids",                   typeof(Oids)},                                                                                                      
            { "signing",                typeof(Signing)},                                                                                                   
            { "subjectDNs",             typeof(SubjectDNs)},                                                                                                
        };
        /// <summary>
        /// Script-visible attribute names, checked by IsXFAProperty and listed first by
        /// GetProperties.
        /// </summary>
        static List<string> _properties = new List<string>()
        {
            "credentialServerPolicy",
            "url",
            "urlPolicy"
        };

        override public string className => "certificates";
        public CredentialServerPolicy credentialServerPolicy;
        public string url;
        public string urlPolicy;
        public Certificates() { }

        public Certificates(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Certificates(Certificates pCertificates) : base(pCertificates)
        {
            credentialServerPolicy = pCertificates.credentialServerPolicy;
            url = pCertificates.url;
            urlPolicy = pCertificates.urlPolicy;
        }

        public override XFANode Clone()
        {
            return new Certificates(this);
        }

        /// <summary>
        /// Reads only the attributes that are present. An unknown credentialServerPolicy string
        /// leaves the field at the enum's default value, while url and urlPolicy are stored as raw
        /// strings.
        /// </summary>
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute resultAttrib = null;
            if ((resultAttrib = pElem.Attribute("credentialServerPolicy")) != null) { Enum.TryParse((string)resultAttrib, out credentialServerPolicy); }
            if ((resultAttrib = pElem.Attribute("url")) != null) { url = (string)resultAttrib; }
            if ((resultAttrib = pElem.Attribute("urlPolicy")) != null) { urlPolicy = (string)resultAttrib; }
        }

        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
            get { return _childPropertyClassKeys; }
        }
        #region Children
        public Encryption Encryption => GetNode("encryption") as Encryption;
        public Issuers Issuers => GetNode("issuers") as Issuers;
        public KeyUsage KeyUsage => GetNode("keyUsage") as KeyUsage;
        public Oids Oids => GetNode("oids") as Oids;
        public Signing Signing => GetNode("signing") as Signing;
        public SubjectDNs SubjectDNs => GetNode("subjectDNs") as SubjectDNs;
        #endregion

        public override XElement SerializeRecur()
        {
            XElement serNode = new XElement("certificates");

            // If TemplateRef is not a Certificates, the null-conditional yields null. The lifted
            // comparison then counts as unequal, so the attribute is written.
            if (TemplateRef == null ||
                (TemplateRef != null && credentialServerPolicy != (TemplateRef as Certificates)?.credentialServerPolicy))
            {
                serNode.Add(new XAttribute("credentialServerPolicy", EnumHelpers.GetStringValue(credentialServerPolicy)));
            }

            // A null string is never written. Otherwise the template rule applies: url "a" against
            // a template url "a" is skipped, while with no template it is written.
            if (url != null && (TemplateRef == null || url != (TemplateRef as Certificates)?.url))
            {
                serNode.Add(new XAttribute("url", url));
            }

            if (urlPolicy != null && (TemplateRef == null || urlPolicy != (TemplateRef as Certificates)?.urlPolicy))
            {
                serNode.Add(new XAttribute("urlPolicy", urlPolicy));
            }

            return SerializeRecur(serNode);
        }


        public override List<string> GetProperties()
        {
            List<string> propList = new List<string>();
            propList.AddRange(_properties);
            propList.AddRange(base.GetProperties());
            return propList;
        }

        /// <summary>
        /// Each case logs a debug line and still assigns the value and returns true. An unknown
        /// credentialServerPolicy name makes Enum.Parse throw before the assignment, so the catch
        /// returns false. No layout or change event is raised for any of these names.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "credentialServerPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        credentialServerPolicy = (CredentialServerPolicy)Enum.Parse(typeof(CredentialServerPolicy), JSArgConvert.ToStr(pValue.JSValue));
                        return true;

                    case "url":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        url = JSArgConvert.ToStr(pValue.JSValue);
                        return true;

                    case "urlPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        urlPolicy = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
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
            if (_properties.Contains(pPropertyName)) { return true; }
            return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Returns the enum member name, or the raw string for url and urlPolicy, which can be
        /// null. Exceptions turn into a JSVoid value.
        /// </summary>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "credentialServerPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, credentialServerPolicy.ToString());
                    case "url":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, url);
                    case "urlPolicy":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, urlPolicy);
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
    }
}
