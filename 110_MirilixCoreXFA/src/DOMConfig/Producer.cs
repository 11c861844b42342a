using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Producer text kept as written in the configuration.
	/// </summary>
	internal class Producer : DOMConfigContentText
    {
		/// <summary>
		/// This class represents the producer element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "producer"; } }

		public Producer(XElement pElem) : base(pElem) { }
	}
}
