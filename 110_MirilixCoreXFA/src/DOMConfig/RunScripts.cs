using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Script running choice parsed into RunScriptsContent by the shared enum base.
	/// </summary>
	internal class RunScripts : DOMConfigContentEnum<RunScriptsContent>
    {
		/// <summary>
		/// This class represents the RunScripts element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "runScripts"; } }

		public RunScripts(XElement pElem) : base(pElem) { }
	}
}
