/*
 * Attribute for fields that records one XML element name, fixed at construction and read back
 * through XMLElementName; a single field may carry several of them.
 */
using System;

namespace Mirilix.XFA.DOMAbstractFactory
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    class XFAXMLEnumAttribute : Attribute
    {
        private string xmlElementName;

        public XFAXMLEnumAttribute(string xmlElementName)
        {
            this.xmlElementName = xmlElementName;
        }

        public string XMLElementName
        {
            get { return xmlElementName; }
        }
    }
}
