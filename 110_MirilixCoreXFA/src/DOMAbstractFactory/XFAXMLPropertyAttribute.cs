/*
 * Tags a field with the XML element name of a property. The name is stored unchecked and read
 * through XMLElementName; one attribute per field.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLPropertyAttribute : System.Attribute
    {
        private string xmlElementName;

        public XFAXMLPropertyAttribute(string xmlElementName)
            : base()
        {
            this.xmlElementName = xmlElementName;
        }

        public string XMLElementName => xmlElementName;
    }
}
