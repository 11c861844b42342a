using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Holds a picture clause for a transform as raw text, with no parsing or checks.
	/// </summary>
	internal class Picture : ConfigurationElement
	{
        /// <summary>
        /// This class Represents the picture class in the dom config
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "picture"; } }

        public Picture(XElement pElem):base(pElem)
        {

        }

        public string Content
        {
            get { return _content; }
        }
    }
}
