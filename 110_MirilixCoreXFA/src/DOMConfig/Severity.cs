/*
 * Reads the element's text as a SeverityContent value, falling back to ignore when the text does
 * not parse.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Severity : ConfigurationElement
	{
        /// <summary>
        /// This class represents the severity element in the dom config
        /// </summary>
        public override string className { get { return "severity"; } }

        public Severity(XElement pElem) : base(pElem) { }

        public SeverityContent Content
        {
            get
            {
                SeverityContent result = SeverityContent.ignore;
                // A failed TryParse overwrites result with the enum's default, so the explicit
                // return below is needed; matching is case-sensitive and null or empty text fails.
                if (Enum.TryParse(_content, out result))
                    return result;
                return SeverityContent.ignore;
            }
        } 
    }
}
