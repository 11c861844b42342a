using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Submit format parsed into SubmitFormatContent by the shared enum base.
	/// </summary>
	internal class SubmitFormat : DOMConfigContentEnum<SubmitFormatContent>
    {
		/// <summary>
		/// This class represents the submitFormat element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "submitFormat"; } }

		public SubmitFormat(XElement pElem) : base(pElem) { }
	}
}
