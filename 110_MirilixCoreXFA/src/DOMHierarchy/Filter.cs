/*
 * Holds a filter node of the XFA DOM with two raw string attributes, addRevocationInfo and
 * version, read from XML or copied from a template. Typed accessors look up its children by
 * element name. A filter without a name reports itself as transparent. Serialization emits each
 * attribute only when it differs from the template or, with no template, from its default. The
 * scripting methods expose both attributes as plain strings.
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
    internal class Filter : XFANode
    {
        /// <summary>
        /// Stays null when the attribute is absent, and a null value is never serialized.
        /// </summary>
        public string addRevocationInfo;
        /// <summary>
        /// Defaults to "0", and that default is left out of the output when no template exists.
        /// </summary>
        public string version = "0";
        //--------------------------------------------
        public override string className { get { return "filter"; } }
        public Filter() : base()
        {
        }
        public Filter(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }
        public Filter(Filter pTemplate)
            : base(pTemplate)
        {
            this.addRevocationInfo = pTemplate.addRevocationInfo;
            this.version = pTemplate.version;
        }
        public override XFANode Clone()
        {
            return new Filter(this);
        }
        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;
            // Values are stored as raw text with no validation.
            if ((attr = pElem.Attribute("addRevocationInfo")) != null)
                addRevocationInfo = attr.Value;
            if ((attr = pElem.Attribute("version")) != null)
                version = attr.Value;
        }
        public override IReadOnlyDictionary<string,Type> ChildPropertyClassTypes => _childPropertyClassKeys;
        //--------------------------------------------
        public AppearanceFilter AppearanceFilter { get { return (AppearanceFilter)GetNode("appearanceFilter"); } }
        public Certificates Certificates { get { return (Certificates)GetNode("certificates"); } }
        public DigestMethods DigestMethods { get { return (DigestMethods)GetNode("digestMethods"); } }
        public Encodings Encodings { get { return (Encodings)GetNode("encodings"); } }
        public EncryptionMethods EncryptionMethods { get { return (EncryptionMethods)GetNode("encryptionMethods"); } }
        public Handler Handler { get { return (Handler)GetNode("handler"); } }
        public LockDocument LockDocument { get { return (LockDocument)GetNode("lockDocument"); } }
        public Mdp Mdp { get { return (Mdp)GetNode("mdp"); } }
        public Reasons Reasons { get { return (Reasons)GetNode("reasons"); } }
        public TimeStamp TimeStamp { get { return (TimeStamp)GetNode("timeStamp"); } }
        //--------------------------------------------
        public override bool IsTransparent
        {
            get
            {
                // Transparent only when _name is null or empty, so any named filter is not.
                if (string.IsNullOrEmpty(this._name))
                    return true;
                return false;
            }
        }
        //--------------------------------------------
        public override XElement SerializeRecur()
        {
            XElement elem = new XElement("filter");
            // A null addRevocationInfo is skipped even when the template has a value.
            if (addRevocationInfo != null)
                if ((TemplateRef == null) || ((TemplateRef != null) && addRevocationInfo !=  (TemplateRef as Filter)?.addRevocationInfo))
                    elem.Add(new XAttribute("addRevocationInfo", addRevocationInfo));
            // Example: with no template, version "0" is omitted and "1" is written. With a
            // template whose version is also "1", it is omitted.
            if ((TemplateRef == null && version != "0") || ((TemplateRef != null) && version != (TemplateRef as Filter)?.version))
                elem.Add(new XAttribute("version", version));
            return SerializeRecur(elem);
        }
        //--------------------------------------------
        // Scripting Object Model 
        private static IReadOnlyDictionary<string,Type> _childPropertyClassKeys = 
            new Dictionary<string, Type>()
                {
                    { "appearanceFilter", typeof(AppearanceFilter) },
                    { "certificates", typeof(Certificates) },
                    { "digestMethods", typeof(DigestMethods) },
                    { "encodings", typeof(Encodings) },
                    { "encryptionMethods", typeof(EncryptionMethods) },
                    { "handler", typeof(Handler) },
                    { "lockDocument", typeof(LockDocument) },
                    { "mdp", typeof(Mdp) },
                    { "reasons", typeof(Reasons) },
                    { "timeStamp", typeof(TimeStamp) }
                };
        /// <summary>
        /// Names reported by GetProperties and recognised by IsXFAProperty.
        /// </summary>
        private static List<string> _properties = new List<string>() { "addRevocationInfo", "version" };
        //--------------------------------------------
        public override List<string> GetProperties()
        {
            // Own names come first, followed by the base list.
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
                    case "addRevocationInfo":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Any converted string is accepted, and no property change event is raised
                        // here.
                        addRevocationInfo = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    case "version":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        version = JSArgConvert.ToStr(pValue.JSValue);
                        return true;
                    // The base call runs inside the try, so an exception it throws is also turned
                    // into false.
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
                    case "addRevocationInfo":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Returns a null string when the attribute was never set.
                        return new JSXFAVal(jsXFAType.JSString, addRevocationInfo);
                    case "version":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        return new JSXFAVal(jsXFAType.JSString, version);
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                // Errors yield a void value instead of propagating.
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
