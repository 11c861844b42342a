using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	internal class StartNode : ConfigurationElement
	{
        /// <summary>
        /// This class represents the startNode element in the dom config.
        /// verified by
        ///		Does not belong to any spec
        /// </summary>
        public override string className { get { return "startNode"; } }

        public StartNode(XElement pElem) : base(pElem) { }

        public string Content
        {
            get { return _content; }
        } 
    }
}
