using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the part number of the PDF/A standard for PDF/A output.<br/>
	/// </summary>
	internal class Part : DOMConfigContentText
	{
		/// <summary>
		/// The part number is kept as text, not as an integer.
		/// </summary>
		public override string className => "part";

		public Part(XElement pElem) : base(pElem) { }
	}
}
