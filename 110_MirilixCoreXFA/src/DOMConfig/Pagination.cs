using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the print to XSL pagination.<br/>
	///  Content: ContentEnum 0 1 2 (default: 0)<br/>
	///  0: Pagination is handled according to the container type specified in the layout type or in the pagination configuration item of the XFA form.<br/>
	///  1: Pagination is forced into multiple pages.<br/>
	///  2: Pagination is forced into a single page.<br/>
	///  DefaultValue: 0<br/>
	/// </summary>
	internal class Pagination : DOMConfigContentEnum<PaginationContent>
	{
		/// <summary>
		/// Content is parsed into PaginationContent by the base class.
		/// </summary>
		public override string className => "pagination";

		public Pagination(XElement pElem) : base(pElem) { }
	}
}
