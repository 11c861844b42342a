using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Specifies the encryption level.<br/>
	///  Enums: 40 128 128aes (default: 128)<br/>
	///  40: A 40-bit RC4 encryption is applied.<br/>
	///  128: A 128-bit RC4 encryption is applied.<br/>
	///  128aes: A 128-bit AES encryption is applied.<br/>
	///  DefaultValue: 128<br/>
	///  defined in XDC schema
	/// </summary>
	internal class EncryptionLevel : DOMConfigContentEnum<EncryptionLevelContent>
	{
		/// <summary>
		/// The content is parsed into EncryptionLevelContent by the base class. A value such as
		/// "128aes" has to map to a member of that enum.
		/// </summary>
		public override string className => "encryptionLevel";

		/// <summary>
		/// The constructor only forwards to the base class.
		/// </summary>
		public EncryptionLevel(XElement pElem) : base(pElem) { }
	}
}
