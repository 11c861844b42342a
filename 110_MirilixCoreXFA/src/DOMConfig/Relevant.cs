using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Relevance filter text for a template, kept unparsed; not part of the published spec.
	/// </summary>
	internal class Relevant : ConfigurationElement
    {
        /// <summary>
        /// This class represents the Relevent element in the dom config
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "relevant"; } }

        public Relevant(XElement pElem) : base(pElem) { }

        public string Content
        {
            get { return _content; }
        }
    }
}
