using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Uri element kept as raw text.
	/// </summary>
	internal class Uri : ConfigurationElement
    {
        /// <summary>
        /// This class represents the uri element in the dom config.
        /// </summary>
        public override string className { get { return "uri"; } }

        public Uri(XElement pElem) : base(pElem) { }

        /// <summary>
        /// Returns the stored text unchanged; no URI check is made here despite the name.
        /// </summary>
        public string ValidatedContent
        {
            get { return _content; }
        }

        /// <summary>
        /// Returns the raw text so the element prints as its value.
        /// </summary>
        public override string ToString()
        {
            return _content;
        }
    }
}
