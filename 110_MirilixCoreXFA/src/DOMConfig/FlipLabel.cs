using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the print xdc label control.<br/>
	///  ContentEnum: 0 1 (default: 0)<br/>
	///  0: Labels are printed top edge first on printer.<br/>
	///  1: Labels are printed bottom edge first on printer.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class FlipLabel : DOMConfigContentEnum<FlipLableContent>
	{
		/// <summary>
		/// The base class parses the content into FlipLableContent; the enum name is spelled that
		/// way.
		/// </summary>
		public override string className => "flipLabel";

		/// <summary>
		/// The constructor only forwards to the base class.
		/// </summary>
		public FlipLabel(XElement pElem) : base(pElem) { }
	}
}
