using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Binary setting for whether metadata stays readable as plain text, parsed by the shared enum
	/// base.
	/// </summary>
	internal class PlaintextMetadata : DOMConfigContentEnum<BinaryValue>
    {
		/// <summary>
		/// This class represents the plaintextMetaData element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "plaintextMetadata"; } }

		public PlaintextMetadata(XElement pElem) : base(pElem) { }
	}
}
