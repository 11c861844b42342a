using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Printer name kept as free text, with no validation.
	/// </summary>
	internal class PrinterName : DOMConfigContentText
    {
		/// <summary>
		/// This class represents the printerName element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "printerName"; } }

		public PrinterName(XElement pElem) : base(pElem) { }
	}
}
