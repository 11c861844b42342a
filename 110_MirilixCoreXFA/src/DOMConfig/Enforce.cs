using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Path to the current node to be enforced.<br/>
	/// </summary>
	internal class Enforce : DOMConfigContentText
	{
		/// <summary>
		/// The content is kept as plain text, with no check that the path resolves.
		/// </summary>
		public override string className => "enforce";

		/// <summary>
		/// The constructor only forwards to the base class.
		/// </summary>
		public Enforce(XElement pElem) : base(pElem) { }
	}
}
