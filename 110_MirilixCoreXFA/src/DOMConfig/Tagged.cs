using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Binary tagged output setting parsed by the shared enum base.
	/// </summary>
	internal class Tagged : DOMConfigContentEnum<BinaryValue>
    {
		/// <summary>
		/// This class represents the tagged element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "tagged"; } }

		public Tagged(XElement pElem) : base(pElem) { }
	}
}
