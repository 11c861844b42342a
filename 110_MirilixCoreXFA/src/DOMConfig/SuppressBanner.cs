/*
 * Reads the element's text as a boolean that accepts only the exact strings "0" and "1".
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class SuppressBanner : ConfigurationElement
	{
        /// <summary>
        /// This class represents the SupressBanner element in the dom config.
        /// </summary>
        public override string className { get { return "suppressBanner"; } }

        public SuppressBanner(XElement pElem) : base(pElem) { }

        public bool Content
        {
            get
            {
                // The comparison is exact and ordinal, so " 1", "true" or null reach the throw
                // below.
                if (_content == "0")
                    return false;
                if (_content == "1")
                    return true;
                throw new System.FormatException();
            }
        } 
    }
}
