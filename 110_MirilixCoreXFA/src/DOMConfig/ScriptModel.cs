using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	/// Script model choice parsed into ScriptModelContent by the shared enum base.
	/// </summary>
	internal class ScriptModel : DOMConfigContentEnum<ScriptModelContent>
    {
		/// <summary>
		/// This class represents the ScriptModel element in dom config
		/// taken from https://www.adobe.com/content/dam/acom/en/devnet/pdf/adobe_supplement_iso32000.pdf
		/// </summary>
		public override string className { get { return "scriptModel"; } }

		public ScriptModel(XElement pElem) : base(pElem) { }
	}
}
