using System;
using System.Collections.Generic;
using Mirilix.Core.XFA.DOMRoots;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
	/// <summary>
	///  Controls aspects of encryption of PDF document output.<br/>
	///  Children: encrypt, encryptionLevel, permissions
	/// </summary>
	internal class Encryption : ConfigurationElement
	{
		/// <summary>
		/// These are single-valued properties, fetched one at a time through GetNode. Each key must
		/// equal the child's className, or its typed getter cannot find the node.
		/// </summary>
		private static IReadOnlyDictionary<string, System.Type> _childPropertyClassKeys = new Dictionary<string, System.Type>()
		{
			{ "encrypt", typeof(Encrypt) },
			{ "encryptionLevel", typeof(EncryptionLevel) },
			{ "permissions", typeof(Permissions) },
		};
		/// <summary>
		/// <para></para>
		/// <para>Children: encrypt, encryptionLevel, permissions</para>
		/// </summary>
		public override string className => "encryption";

		/// <summary>
		/// <para></para>
		/// <para>Children: encrypt, encryptionLevel, permissions</para>
		/// </summary>
		protected override XFAList _xfaList => nodes;

		/// <summary>
		/// <para></para>
		/// <para>Children: encrypt, encryptionLevel, permissions</para>
		/// </summary>
		public Encryption(XElement pElem) : base(pElem) { }
		/// <summary>
		///  Dictionary of config skeleton property names/<br/>
		/// </summary>
		public override IReadOnlyDictionary<string, System.Type> ChildPropertyClassTypes => _childPropertyClassKeys;
		/// <summary>
		///  Gets the encrypt config element.<br/>
		///  ContentEnum: 0 1 (default: 0)<br/>
		///  0: No encryption is applied.<br/>
		///  1: The PDF is encrypted with a password.<br/>
		///  DefaultValue: 0<br/>
		/// </summary>
		public Encrypt Encrypt => (Encrypt)GetNode("encrypt");

		/// <summary>
		///  Gets the encryptionLevel config element.<br/>
		///  ContentEnum: 40 128 128aes (default: 128)<br/>
		///  40: A 40-bit RC4 encryption is applied.<br/>
		///  128: A 128-bit RC4 encryption is applied.<br/>
		///  128aes: A 128-bit AES encryption is applied.<br/>
		///  DefaultValue: 128<br/>
		/// </summary>
		public EncryptionLevel EncryptionLevel => (EncryptionLevel)GetNode("encryptionLevel");

		/// <summary>
		///  Gets the permissions config element.<br/>
		///  Children: accessibleContent, change, contentCopy, documentAssembly, formFieldFilling, fullFontEmbedding, modifyAnnots, plaintextMetadata, print, printHigh<br/>
		/// </summary>
		public Permissions Permissions => (Permissions)GetNode("permissions");
	}
}
