/*
 * Tags a field with an XML element name. The name is stored as passed, without checking, and read
 * back through XMLElementName; one attribute per field.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLElementAttribute : System.Attribute
    {
        private string xmlElementName;

        public XFAXMLElementAttribute(string xmlElementName)
            : base()
        {
            this.xmlElementName = xmlElementName;
        }

        public string XMLElementName => xmlElementName;
    }
}
