/*
 * Keeps the raw maxEntries attribute of a templateCache element as a string, read once when the
 * object is built.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class TemplateCache : ConfigurationElement
	{
        /// <summary>
        /// This class represents the templateCache class in the dom config.
        /// </summary>
        public override string className { get { return "templateCache"; } }

        /// <summary>
        /// Stays empty when the attribute is absent, so an empty value and a missing attribute look
        /// the same to callers.
        /// </summary>
        private string maxEntries = string.Empty;
        public TemplateCache(XElement pElem) : base(pElem)
        {
            if (pElem.Attribute("maxEntries") != null)
            {
                // The value is kept as text and is not checked or parsed as a number.
                maxEntries = pElem.Attribute("maxEntries").Value;
            }
        }

        public string MaxEntries { get { return maxEntries; } }
    }
}
