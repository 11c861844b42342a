/*
 * A configuration element with class name "whitespace". Its TypedContent parses the element's text
 * into WhitespaceContent and falls back to preserve.
 */
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    internal class Whitespace : ConfigurationElement
    {
        public override string className => "whitespace";

        public Whitespace(XElement pElem) : base(pElem)
        {

        }

        public WhitespaceContent TypedContent
        {
            get
            {
                WhitespaceContent tc = WhitespaceContent.preserve;
                // This TryParse call is case-sensitive. Text that differs from a member name only
                // in case, null, or any other unparsable text all give preserve.
                if (System.Enum.TryParse(_content, out tc))
                {
                    return tc;
                }
                else return WhitespaceContent.preserve; // default to preserve
            }
        }

    }
}
