using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls whether the PDF produced by Designer is interactive.<br/>
	///  Enums: 0, 1 (default: 0)<br/>
	///  0: The produced PDF is printable only. It contains the fields, but not the form scripts and, therefore, is not interactive on the desktop.<br/>
	///  1: The produced PDF contains the form scripts and is interactive only on the desktop.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Interactive : DOMConfigContentEnum<BinaryValue>
	{
		/// <summary>
		/// Content is parsed into BinaryValue by the base class.
		/// </summary>
		public override string className => "interactive";

		public Interactive(XElement pElem) : base(pElem) { }
	}
}
