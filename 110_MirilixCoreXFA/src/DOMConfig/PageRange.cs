using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the print page range.<br/>
	///  Content: Text .<br/>
	/// </summary>
	internal class PageRange : DOMConfigContentText
	{
		/// <summary>
		/// The range is kept as raw text; no syntax is checked.
		/// </summary>
		public override string className => "pageRange";

		public PageRange(XElement pElem) : base(pElem) { }
	}
}
