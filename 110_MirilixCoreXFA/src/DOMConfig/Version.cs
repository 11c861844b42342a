using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Version choice parsed into VersionContent by the shared enum base.
	/// </summary>
	internal class Version : DOMConfigContentEnum<VersionContent>
	{
		/// <summary>
		/// This class represents the version element in dom config.
		/// verified by spec
		///		https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "version"; } }

		public Version(XElement pElem) : base(pElem) { }
	}
}
