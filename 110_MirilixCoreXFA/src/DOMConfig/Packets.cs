using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the packets to include in XDP output.<br/>
	///  Enums: form config datasets template<br/>
	///  form: A form DOM object exists in each PDF document.<br/>
	///  config: A config DOM object exists in each PDF document.<br/>
	///  datasets: A datasets DOM object exists in each PDF document.<br/>
	///  template: A template DOM object exists in each PDF document.<br/>
	///  DefaultContent: *<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Packets : DOMConfigCSVEnumContent<PacketsContent>
	{
		/// <summary>
		/// The content is a comma-separated list, parsed item by item into PacketsContent.
		/// </summary>
		public override string className => "packets";

		/// <summary>
		/// The constructor only forwards to the base class.
		/// </summary>
		public Packets(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Maps "*" to the star enum value.
		/// </summary>
		protected override Dictionary<string, string> ConversionMap => new Dictionary<string, string>
		{
			{ "*", "star" },
		};
	}
}
