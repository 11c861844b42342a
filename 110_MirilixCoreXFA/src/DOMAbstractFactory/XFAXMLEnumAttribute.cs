/*
 * Gives an enum field its XML name. AllowMultiple permits several per field, but both EnumHelpers
 * methods read only the first attribute found.
 */
namespace Mirilix.Core.XFA.DOMAbstractFactory
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    internal class XFAXMLEnumAttribute : System.Attribute
    {
        private string xmlElementName;

        public XFAXMLEnumAttribute(string xmlElementName)
            : base()
        {
            this.xmlElementName = xmlElementName;
        }

        public string XMLElementName => xmlElementName;
    }
}
