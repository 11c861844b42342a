using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls jogging for finishing batch printing.<br/>
	///  Enums: none pageEvent documentGroup documentSet (default: none)<br/>
	///  none: No jogging.<br/>
	///  pageEvent: Each request to print as a page<br/>
	///  documentGroup: Same value for batchOutput/documentGroup in all requests to print.<br/>
	///  documentSet: Same value for batchOutput/documentSet in all requests to print.<br/>
	///  DefaultContent: none<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Jog : DOMConfigContentEnum<JogContent>
	{
		/// <summary>
		/// Content is parsed into JogContent by the base class, so names like "documentGroup" must
		/// match the enum members.
		/// </summary>
		public override string className => "jog";

		public Jog(XElement pElem) : base(pElem) { }
	}
}
