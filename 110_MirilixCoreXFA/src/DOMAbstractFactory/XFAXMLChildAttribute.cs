/*
 * Tags a field with the XML element name of a child. The name is stored as given and exposed
 * through XMLElementName, and only one such attribute is allowed per field.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLChildAttribute : System.Attribute
    {
        private string xmlElementName;

        public XFAXMLChildAttribute(string xmlElementName)
            : base()
        {
            this.xmlElementName = xmlElementName;
        }

        public string XMLElementName => xmlElementName;
    }
}
