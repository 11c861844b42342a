using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// One submit address kept as raw text; present holds any number of these.
	/// </summary>
	internal class SubmitUrl : ConfigurationElement
    {
        /// <summary>
        /// This class represents the submitUrl element in the dom config.
        /// </summary>
        public override string className { get { return "submitUrl"; } }

        public SubmitUrl(XElement pElem) : base(pElem) { }

        public string Content
        {
            get { return _content; }
        }
    }
}
