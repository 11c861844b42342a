using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the number of copies of each page to print.<br/>
	///  Content: Integer value default 1.<br/>
	/// </summary>
	internal class NumberOfCopies : DOMConfigContentText
	{
		/// <summary>
		/// The content is kept as text, so the copy count is never parsed or range-checked here.
		/// </summary>
		public override string className => "numberOfCopies";

		public NumberOfCopies(XElement pElem) : base(pElem) { }
	}
}
