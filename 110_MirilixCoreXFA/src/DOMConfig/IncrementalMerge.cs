using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls merging the template with the data.<br/>
	///  Enums: 0 1 (default: 0)<br/>
	///  0: Content data is merged with the template.<br/>
	///  1: The template is discarded, and layout is performed on original content data arranged according to our arrangement engine.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class IncrementalMerge : DOMConfigContentEnum<BinaryValue>
	{
		/// <summary>
		/// Content is parsed into BinaryValue by the base class.
		/// </summary>
		public override string className => "incrementalMerge";

		public IncrementalMerge(XElement pElem) : base(pElem) { }
	}
}
