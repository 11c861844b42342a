using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// New element name used by a transform rule, kept as raw text.
	/// </summary>
	internal class Rename : ConfigurationElement
	{
        /// <summary>
        /// This class represents the rename element in the dom config.
        /// </summary>
        public override string className { get { return "rename"; } }

        public Rename(XElement pElem) : base(pElem) { }

        public string Content
        {
            get { return _content; }
        }
    }
}
