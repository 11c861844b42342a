using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the output bin to which the printer sends pages.<br/>
	///  Content: Text value default is none.<br/>
	/// </summary>
	internal class OutputBin : DOMConfigContentText
	{
		/// <summary>
		/// The bin name is kept as raw text.
		/// </summary>
		public override string className => "outputBin";

		public OutputBin(XElement pElem) : base(pElem) { }
	}
}
