using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Raw range text; no syntax check is done here.
	/// </summary>
	internal class Range : ConfigurationElement
    {
        /// <summary>
        /// This class represents the Range class in the dom config.
        /// </summary>
        public override string className { get { return "range"; } }

        public Range(XElement pElem) : base(pElem) { }
        

        public string Content
        {
            get { return _content; }
        } 
    }
}
