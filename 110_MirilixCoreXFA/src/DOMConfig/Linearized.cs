using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the  linearization of PDF content.<br/>
	///  Enums: 0, 1 (default: 0)<br/>
	///  0: Linearization is disabled.<br/>
	///  1: Linearization is enabled.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Linearized : DOMConfigContentEnum<BinaryValue>
	{
		/// <summary>
		/// Content is parsed into BinaryValue by the base class.
		/// </summary>
		public override string className => "linearized";

		public Linearized(XElement pElem) : base(pElem) { }
	}
}
