/*
 * Tags a field with a parent's XML element name. The parameterless constructor stores an empty
 * string, so XMLElementName is null only if null is passed explicitly.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    internal class XFAXMLParentAttribute : System.Attribute
    {
        private string xmlElementName;

        public XFAXMLParentAttribute(string xmlElementName)
           : base()
        {
            this.xmlElementName = xmlElementName;
        }

        public XFAXMLParentAttribute()
            : base()
        {
            this.xmlElementName = string.Empty;
        }

        public string XMLElementName => xmlElementName;
    }
}
