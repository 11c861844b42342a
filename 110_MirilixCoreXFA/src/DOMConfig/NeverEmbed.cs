using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies names of fonts that are not to be embedded.<br/>
	/// </summary>
	internal class NeverEmbed : ConfigurationElement
	{
		/// <summary>
		/// Each neverEmbed element holds one font name. FontInfo gathers them as a list.
		/// </summary>
		public override string className => "neverEmbed";

		public NeverEmbed(XElement pElem) : base(pElem) { }

		/// <summary>
		///  Gets names of fonts that are never embedded.<br/>
		/// </summary>
		public string FontName => _content;
	}
}
