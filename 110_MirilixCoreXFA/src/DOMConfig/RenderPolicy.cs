using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Rendering policy parsed into RenderContent by the shared enum base.
	/// </summary>
	internal class RenderPolicy : DOMConfigContentEnum<RenderContent>
    {
		/// <summary>
		/// This class represents the RenderPolicy element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "renderPolicy"; } }

		public RenderPolicy(XElement pElem) : base(pElem) { }
	}
}
