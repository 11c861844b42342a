using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls the encryption of a PDF document.<br/>
	///  Enums: 0 1 (default: 0)<br/>
	///  0: No encryption is applied.<br/>
	///  1: The PDF is encrypted with a password.<br/>
	///  DefaultContent: 0<br/>
	///  defined in XDC schema
	/// </summary>
	internal class Encrypt : DOMConfigContentEnum<BinaryValue>
	{
		/// <summary>
		/// The tag name "encrypt" keys this node in the Encryption parent's property map. Its
		/// content parses as a BinaryValue.
		/// </summary>
		public override string className => "encrypt";

		/// <summary>
		/// The content is read by the base enum class; nothing extra is parsed here.
		/// </summary>
		public Encrypt(XElement pElem) : base(pElem) { }
	}
}
