/*
 * Models an XFA "stipple" node with an integer rate, defaulting to 50, plus color and extras
 * children. Rate is parsed from XML with XFAUtil.NFI formatting, copied on clone, and serialized
 * only when it departs from 50 or from the template's rate. ValidateDOM makes sure a Color child
 * exists before validating every child. Scripts can read and set rate here, and other names go to
 * the XFANode base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    /*  <!--See also color (10.11), extras (10.18)-->
        <!--CACM General-->
        <xs:attribute name="rate" type="xs:integer"/>
     */
    class Stipple : XFANode 
    {
        public override string className { get { return "stipple"; ; } }
        // Attributes
        public int rate = 50;

        // NORMAL
        public Stipple() : base()
        { 
        }

        // PARSE
        public Stipple(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        // CLONE
        public Stipple(Stipple pTemplate) : base(pTemplate)
        {
            rate = pTemplate.rate;
        }
        public override XFANode Clone()
        {
            return new Stipple(this);
        }

        // APPLY XATTRIBUTES
        public override void ApplyXAttributes(XElement pElem)
        {
            int l_;
            XAttribute attr = null;

            // If the text is missing, not an integer or out of Int32 range, rate keeps its current
            // value. For example, rate="abc" leaves 50, while rate="25" gives 25.
            // NumberStyles.Integer also accepts a leading sign and surrounding whitespace.
            if ((attr = pElem.Attribute("rate")) != null &&
                Int32.TryParse(attr.Value, System.Globalization.NumberStyles.Integer, XFAUtil.NFI, out l_))
            {
                rate = l_;
            }
        }

        // CHILD HANDLING
        static IReadOnlyDictionary<string,Type> _childPropertyClassKeys =
            new Dictionary<string,Type>() 
            { 
                { "color", typeof(Color) },
                { "extras", typeof(Extras) }
            };
        
        /// <summary>
        /// Shared static map. Color and Extras below are looked up through these same keys.
        /// </summary>
        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes
        {
             get { return _childPropertyClassKeys; }
        }

        // COLOR
        public Color Color
        {
            get { return GetNode("color") as Color; }
        }
        // EXTRAS
        public Extras Extras
        {
            get { return GetNode("extras") as Extras; }
        }

        // XML SERIALIZER
        public override XElement SerializeRecur()
        {
            XElement xml = new XElement("stipple");

            // Default Value 50
            if ((TemplateRef == null && rate != 50) || (TemplateRef != null && rate != (TemplateRef as Stipple).rate))
                xml.Add(new XAttribute("rate", rate.ToString()));
            
            return this.SerializeRecur(xml);
        }
        public override void ValidateDOM()
        {
            // Adds a default Color node when none is found by the "color" key, before the children
            // are validated.
            if (this.Color == null) { nodes.append(new Color()); }

            // Validation recurses into each child node.
            foreach ( XFANode node in XFANodes )
            {
                node.ValidateDOM();
            }
        }

        // JAVASCRIPT ACTIVATION
        static List<string> _properties = new List<string> { "rate" };

        public override List<string> GetProperties()
        {
            List<string> props = new List<string>(Stipple._properties);
            props.AddRange(base.GetProperties());

            return props;
        }

        public override Boolean SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "rate":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                        // Parsed with XFAUtil.NFI. For example, "30" sets 30, while non-numeric
                        // text throws and the catch returns false. Names other than rate leave the
                        // switch and go to the base setter.
                        rate = Int32.Parse(JSArgConvert.ToStr(pValue.JSValue),XFAUtil.NFI);
                        return true;
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }
        public override Boolean IsXFAProperty(string pPropertyName)
        {
            if (Stipple._properties.Contains(pPropertyName))
                return true;

            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "rate":
                        LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                        // Rate is handed to scripts as a string, not as a number.
                        return new JSXFAVal(jsXFAType.JSString, rate.ToString());
                    default:
                        return base.GetXFAProperty(pPropertyName);
                }
            }
            catch (System.Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }
    }
}
