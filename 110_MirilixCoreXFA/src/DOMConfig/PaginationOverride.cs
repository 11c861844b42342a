using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the overriding of XFA-specified settings to release excess blank pages when printing an image-only document.<br/>
	///  Enums: 0 1 (default: 0)<br/>
	///  0: Pagination is leveraged according the XFA specified values.<br/>
	///  1: Minimum pagination is forced - Release Blank Pages.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class PaginationOverride : DOMConfigContentEnum<PaginationOverrideContent>
	{
		/// <summary>
		/// Content is parsed into PaginationOverrideContent by the base class.
		/// </summary>
		public override string className => "paginationOverride";

		public PaginationOverride(XElement pElem) : base(pElem) { }
	}
}
