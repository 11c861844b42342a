using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Print scaling choice, parsed into PrintScalingContent by the shared enum base.
	/// </summary>
	internal class PrintScaling : DOMConfigContentEnum<PrintScalingContent>
    {
		/// <summary>
		/// This class represents the PrintScaling element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "printScaling"; } }

		public PrintScaling(XElement pElem) : base(pElem) { }
	}
}
