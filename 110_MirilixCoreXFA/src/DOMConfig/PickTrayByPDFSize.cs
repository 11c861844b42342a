using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Binary on or off setting read through the shared enum content base; not covered by the
	/// published config spec.
	/// </summary>
	internal class PickTrayByPDFSize : DOMConfigContentEnum<BinaryValue>
    {
		/// <summary>
		/// This class represents the pickTrayByPDFSize in the dom config
		/// verified by
		///		Does not belong to any spec
		/// </summary>
		public override string className { get { return "pickTrayByPDFSize"; } }

		public PickTrayByPDFSize(XElement pElem) : base(pElem) { }
	}
}
