namespace Mirilix.Core.XFA.DOMHierarchy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Mirilix.Core.XFA.Common;
    using Mirilix.Core.XFA.DOMRoots;
    using Mirilix.Core.XFA.DOMRoots.Interfaces;

    /// <summary>
    /// Issuers DOM class
    /// </summary>
    internal class Issuers : XFANode
    {
        // ===================================================================
        // Class Key Members
        private static IReadOnlyDictionary<string, Type> _childrenClassKeys = new Dictionary<string, Type>
        { { "certificate", typeof(Certificate) }
        };

        // The list of properties implemented in this Mirilix extension
        private static List<string> _properties = new List<string>()
        { "type"
        };


        /// <summary>
        /// The XML Element name.
        /// This should be a unique key required by the parent class key.
        /// No two XML Nodes can share the same localName.
        /// </summary>
        public override string className => "issuers";

        // ===================================================================
        // non-static class members

        /// OptionalRequired type
        public OptionalRequired type;

        // ===================================================================
        // Constructors:

        public Issuers() : base()
        {
        }
        /// <summary>
        /// Builds the node from parsed XML; the base constructor runs first, then the attributes on
        /// this element are read into the fields.
        /// </summary>
        public Issuers(XElement pElem)
           : base(pElem)
        {
            // Attributes absent from the element leave their fields at the enum default.
            this.ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copy constructor used by Clone; the template's type is copied so a clone serializes no
        /// type attribute until it is changed.
        /// </summary>
        public Issuers(Issuers pTemplate)
            : base(pTemplate)
        {
            this.type = pTemplate.type;
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns></returns>
        public override XFANode Clone()
        {
            return new Issuers(this);
        }



        /// <summary>
        /// Set *XFA specific* XML Attributes on this Node, and any transient specialized member vars.
        /// </summary>
        /// <param name="pElem"></param>
        public override void ApplyXAttributes(XElement pElem)
        {
            //------------------------------------
            // Find the relevant XML Attributes
            XAttribute xAttrib = null;
            // An unparseable type value makes TryParse write the enum default into the field
            // rather than keep the earlier value, and no error is raised.
            if ((xAttrib = pElem.Attribute("type")) != null)
                Enum.TryParse<OptionalRequired>(xAttrib.Value, out this.type);

        }

        /// <summary>
        /// Specialized Array of Triplets 
        ///     1) Key String: Case insensitive string value of the XML Element name
        ///     2) Type: The expected Type of the class which may resolve the Node, including polymorphism.
        /// Each XML Element can be mapped to a .NET Framework class with a common ancestor.
        /// This allows us to instantiate the correct class. 
        public override IReadOnlyDictionary<string, Type> ChildrenClassTypes => _childrenClassKeys;


        /// <summary>
        /// Serializes *XFA specific* XML Attributes on this Node. 
        /// </summary>
        /// <param name="pElem"></param>
        public override XElement SerializeRecur()
        {
            // The element name comes from className, so it stays "issuers".
            XElement rv = new XElement(this.className);

            // With no template the attribute is always written; with a template it is written only
            // when it differs, so a clone whose value is unchanged adds nothing. The cast assumes
            // the template is an Issuers; any other type gives null and a NullReferenceException.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.type != (this.TemplateRef as Issuers).type))
                rv.Add(new XAttribute("type", this.type.GetStringValue()));

            return SerializeRecur(rv);

        }

        /// <summary>
        /// Own properties come first, then the base class properties.
        /// </summary>
        public override List<string> GetProperties()
        {
            List<string> rvList = new List<string>();
            rvList.AddRange(Issuers._properties);
            rvList.AddRange(base.GetProperties());
            return rvList;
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
                            // Enum.Parse is case-sensitive here and throws on an unknown name; the
                            // catch below turns that into a false return.
                            type = (OptionalRequired)Enum.Parse(typeof(OptionalRequired), JSArgConvert.ToStr(pValue.JSValue));
                            return true;
                        }
                }
                return base.SetXFAProperty(pPropertyName, pValue);
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                // Any failure, including a bad enum name, is reported to the script as a failed
                // set rather than thrown.
                return false;
            }


        }   //End Set Property

        public override bool IsXFAProperty(string pPropertyName)
        {
            if (Issuers._properties.Contains(pPropertyName))
                return true;
            else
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
                            // The script sees the .NET enum name via ToString, which may differ
                            // from the text GetStringValue writes to XML.
                            return new JSXFAVal(jsXFAType.JSString, type.ToString());
                        }
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }

            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                // A failed read yields a void value instead of propagating the exception.
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }   //End Get Property

    }
}
