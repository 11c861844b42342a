/*
 * Reads the element's text as a PresenceContent value, falling back to preserve when the text does
 * not parse.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class Presence : ConfigurationElement
	{
        /// <summary>
        /// This class represents the Presence element in the dom config.
        /// </summary>
        public override string className { get { return "presence"; } }

        public Presence(XElement pElem) : base(pElem) { }

        public PresenceContent Content
        {
            get
            {
                PresenceContent pc = PresenceContent.preserve;
                // Enum.TryParse is case-sensitive here and writes the default enum value into pc
                // when it fails, so the explicit return below is what makes preserve the answer
                // for null, empty or unknown text; a numeric string such as "7" still parses even
                // if no member has that value.
                if (Enum.TryParse(_content, out pc))
                {
                    return pc;
                }
                return PresenceContent.preserve;
            }
        } 


    }
}
