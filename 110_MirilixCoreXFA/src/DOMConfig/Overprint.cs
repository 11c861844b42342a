using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls modifying the overprint graphics state of all pages.<br/>
	///  Enums: 0 1 (default: 0)<br/>
	///  0: Overprinting is not enabled.<br/>
	///  1: Overprinting is switched to enabled.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Overprint : DOMConfigContentEnum<OverprintContent>
	{
		/// <summary>
		/// Content is parsed into OverprintContent by the base class.
		/// </summary>
		public override string className => "overprint";

		public Overprint(XElement pElem) : base(pElem) { }
	}
}
