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
    /// Keep DOM class
    /// </summary>
    internal class Keep : XFANode
    {
        // ===================================================================
        // Class Key Members
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        { {"extras", typeof(Extras) }
        };

        // The list of properties implemented in this Mirilix extension
        private static List<string> _properties = new List<string>()
        { "intact",
          "next",
          "previous"
        };


        /// <summary>
        /// The XML Element name.
        /// This should be a unique key required by the parent class key.
        /// No two XML Nodes can share the same localName.
        /// </summary>
        public override string className => "keep";

        /// <summary>
        /// AreaConstraint intact = none | contentArea | pageArea
        /// </summary>
        public AreaConstraint intact = AreaConstraint.Default;

        /// <summary>
        /// AreaConstraint next = none | contentArea | pageArea
        /// attribute
        /// </summary>
        public AreaConstraint next;

        /// <summary>
        /// AreaConstraint previous = none | contentArea | pageArea
        /// attribute
        /// </summary>
        public AreaConstraint previous;


        // ===================================================================
        // Constructors:

        public Keep() : base()
        {
        }
        /// <summary>
        /// Builds the node from XML; intact starts at AreaConstraint.Default, next and previous at
        /// the enum default.
        /// </summary>
        public Keep(XElement pElem)
           : base(pElem)
        {
            this.ApplyXAttributes(pElem);
        }
        /// <summary>
        /// Copy constructor used by Clone; the three keep rules are copied so an unchanged clone
        /// emits no attributes.
        /// </summary>
        public Keep(Keep pTemplate)
            : base(pTemplate)
        {
            this.intact = pTemplate.intact;
            this.previous = pTemplate.previous;
            this.next = pTemplate.next;
        }

        public override XFANode Clone()
        {
            return new Keep(this);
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

            // An unparseable intact falls back to AreaConstraint.Default explicitly, matching its
            // initializer.
            if ((xAttrib = pElem.Attribute("intact")) != null)
                if (!Enum.TryParse<AreaConstraint>(xAttrib.Value, out this.intact))
                    this.intact = AreaConstraint.Default;

            // For next and previous, a failed parse leaves the enum default written by TryParse,
            // with no explicit fallback.
            if ((xAttrib = pElem.Attribute("next")) != null)
                Enum.TryParse<AreaConstraint>(xAttrib.Value, out this.next);

            if ((xAttrib = pElem.Attribute("previous")) != null)
                Enum.TryParse<AreaConstraint>(xAttrib.Value, out this.previous);
        }

        /// <summary>
        /// Specialized Array of Triplets 
        ///     1) Key String: Case insensitive string value of the XML Element name
        ///     2) Type: The expected Type of the class which may resolve the Node, including polymorphism.
        /// Each XML Element can be mapped to a .NET Framework class with a common ancestor.
        /// This allows us to instantiate the correct class.
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes => _childPropertyClassKeys;


        /// <summary>
        /// Returns null when there is no extras child or it is not an Extras.
        /// </summary>
        public Extras Extras => GetNode("extras") as Extras;

        /// <summary>
        /// Serializes *XFA specific* XML Attributes on this Node. 
        /// </summary>
        /// <param name="pElem"></param>
        public override XElement SerializeRecur()
        {
            // The element name is a literal here rather than className; both are "keep".
            XElement rv = new XElement("keep");

            // The casts assume the template is a Keep; any other type gives null and a
            // NullReferenceException.
            if (this.TemplateRef == null || (this.TemplateRef != null && this.intact != (this.TemplateRef as Keep).intact))
                rv.Add(new XAttribute("intact", this.intact.GetStringValue()));

            if (this.TemplateRef == null || (this.TemplateRef != null && this.next != (this.TemplateRef as Keep).next))
                rv.Add(new XAttribute("next", this.next.GetStringValue()));

            if (this.TemplateRef == null || (this.TemplateRef != null && this.previous != (this.TemplateRef as Keep).previous))
                rv.Add(new XAttribute("previous", this.previous.GetStringValue()));

            return SerializeRecur(rv);
        }

        public override List<string> GetProperties()
        {
            List<string> rvList = new List<string>();
            rvList.AddRange(Keep._properties);
            rvList.AddRange(base.GetProperties());
            return rvList;
        }


        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "intact":
                        {
                            // The value is parsed twice, once to compare and once to assign; a bad
                            // name throws before either, so nothing changes.
                            if (intact != (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                intact = (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue));
                                // Layout is triggered only on a real change, so assigning the
                                // current value causes no relayout.
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "next":
                        {
                            if (next != (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                next = (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }
                    case "previous":
                        {
                            if (previous != (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue)))
                            {
                                previous = (AreaConstraint)Enum.Parse(typeof(AreaConstraint), JSArgConvert.ToStr(pValue.JSValue));
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                            return true;
                        }

                }
                return base.SetXFAProperty(pPropertyName, pValue);
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                // A parse failure reports false to the script and leaves the rule unchanged.
                return false;
            }


        }   //End Set Property


        /// <summary>
        /// Checks if pPropertyName refers to the property of the receiver element.
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <returns></returns>
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (Keep._properties.Contains(pPropertyName))
                return true;
            else
                return base.IsXFAProperty(pPropertyName);
        }

        /// <summary>
        /// Get a reference to the XFA property values of a certain element. These properties are described in the XFA specification.
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <returns></returns>
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "intact":
                        {
                            // The internal Default value is shown to scripts as none, so scripts
                            // never see Default.
                            if (intact == AreaConstraint.Default)
                                return new JSXFAVal(jsXFAType.JSString, AreaConstraint.none.ToString());
                            else
                                return new JSXFAVal(jsXFAType.JSString, intact.ToString());
                        }
                    case "next":
                        {
                            return new JSXFAVal(jsXFAType.JSString, next.ToString());
                        }
                    case "previous":
                        {
                            return new JSXFAVal(jsXFAType.JSString, previous.ToString());
                        }
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (Exception e)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }   //End Get Property


    }
}
