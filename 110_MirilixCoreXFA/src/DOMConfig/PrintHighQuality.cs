using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Binary permission for high quality printing, parsed by the shared enum base.
	/// </summary>
	internal class PrintHighQuality : DOMConfigContentEnum<BinaryValue>
    {
		/// <summary>
		/// This class represents the printHighQuality element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "printHighQuality"; } }

		public PrintHighQuality(XElement pElem) : base(pElem) { }
	}
}
