/*
 * Reads the element's text as a ValidationMessagingContent value, falling back to
 * allMessagesIndividually when the text does not parse.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class ValidationMessaging : ConfigurationElement
	{
        /// <summary>
        /// This class represents the ValidationMessaging element in the dom config.
        /// </summary>
        public override string className { get { return "validationMessaging"; } }

        public ValidationMessaging(XElement pElem) : base(pElem) { }

        public ValidationMessagingContent Content
        {
            get
            {
                ValidationMessagingContent result = ValidationMessagingContent.allMessagesIndividually;
                // Parsing is case-sensitive and replaces result with the enum default on failure,
                // so null, empty or unknown text relies on the return below; a bare number such as
                // "9" parses even if no member has that value.
                if (Enum.TryParse(_content, out result))
                    return result;
                return ValidationMessagingContent.allMessagesIndividually;
            }
        }
    }
}
