/*
 * Automation element with no parent container that exposes, read-only, an activity property and
 * optional script and submit child elements, each mapped from the XML name given in its marker
 * attribute; the listen field carries no such marker.
 */
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    internal class FieldEvent : Mirilix.XFA.DOMTemplate.Automation 
    {
        public FieldEvent() : base((Container)null)
        { }

        [XFAXMLProperty("activity")]
        private FieldEventActivity fieldEventActivity;
        public FieldEventActivity FieldEventActivity 
        { 
            get { return fieldEventActivity; } 
        }

        private Listen listen;
        public Listen Listen 
        { 
            get { return listen; } 
        }

        [XFAXMLElement("script")]
        private Script script;
        public Script Script
        {
            get { return script; }
        }

        [XFAXMLElement("submit")]
        private Submit submit;
        public Submit Submit
        {
            get { return submit; }
        }
    }
}
