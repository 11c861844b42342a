using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the embedding of base fonts in the generated PDF.<br/>
	///  Enums: 0, 1 (default: 0)<br/>
	///  0: If a base font is not already embedded in the PDF, Designer does not embed it in the generated PDF.<br/>
	///  1: Designer embeds fonts in the PDF as long as the necessary permissions are granted. For example, if
	///  confifig.present.PDF.encryption.permissions.fullFontEmbedding is not set to true, fonts cannot be embedded.<br/>
	///  DefaultValue: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Embed : DOMConfigContentEnum<BinaryValue>
	{
		/// <summary>
		/// The element name "embed" must match the XML tag exactly, since parents look children up
		/// by this name. Content parses to a BinaryValue.
		/// </summary>
		public override string className => "embed";

		/// <summary>
		/// All parsing of the content is left to the base class; this type adds only the tag name.
		/// </summary>
		public Embed(XElement pElem) : base(pElem) { }
	}
}
