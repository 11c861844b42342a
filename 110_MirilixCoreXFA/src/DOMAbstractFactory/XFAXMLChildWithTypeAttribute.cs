/*
 * Tags a field or property with an XML child element name paired with a System.Type. AllowMultiple
 * lets one member carry several such pairs, each read through XMLElementName and ElementType.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property,
        AllowMultiple = true)]
    internal class XFAXMLChildWithTypeAttribute : System.Attribute
    {
        private string xmlElementName;
        private System.Type type;

        public XFAXMLChildWithTypeAttribute(string xmlElementName, System.Type type)
            : base()
        {
            this.xmlElementName = xmlElementName;
            this.type = type;
        }

        public System.Type ElementType => type;
        public string XMLElementName => xmlElementName;
    }
}
