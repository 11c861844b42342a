using System.Linq;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Record setting kept as raw text for the caller to interpret.
	/// </summary>
	internal class Record : ConfigurationElement
	{
        /// <summary>
        /// This class represents the Record element in the dom config
        /// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
        /// </summary>
        public override string className { get { return "record"; } }

        public Record(XElement pElem) : base(pElem) { }

        public string Content
        {
            get { return _content; }
        }
    }
}
