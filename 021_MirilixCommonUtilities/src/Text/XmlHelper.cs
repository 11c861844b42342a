/*
 * Tests whether a character is valid in XML, via XmlConvert.
 */
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Common.Utilities.Text
{
    public class XmlHelper : IXmlHelper
    {
        public bool IsXmlChar(char pChar)
        {
            return System.Xml.XmlConvert.IsXmlChar(pChar);
        }
    }
}
