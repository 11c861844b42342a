using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Binary print permission parsed by the shared enum base.
	/// </summary>
	internal class Print : DOMConfigContentEnum<BinaryValue>
    {
		/// <summary>
		/// This class represents the print element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "print"; } }

		public Print(XElement pElem) : base(pElem) { }
	}
}
