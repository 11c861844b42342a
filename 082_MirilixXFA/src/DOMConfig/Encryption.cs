/*
 * Represents an encryption element with three sub-elements: whether to encrypt, the encryption
 * level, and a permissions block whose own sub-elements each hold one allowed action.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <encryption>
    [DOMXFAName("encryption")]
    internal class Encryption : ConfigurationElement
    {
        [XFAXMLElement("encrypt")] private Encrypt encrypt;

        /// <summary>
        /// Public like permissions, while encrypt is private, so these two fields can also be set
        /// directly; each is still read through its getter.
        /// </summary>
        [XFAXMLElement("encryptionLevel")] public EncryptionLevel encryptionLevel;

        [XFAXMLElement("permissions")] public Permissions permissions;

        public Encryption(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Encryption() : this(null)
        {
        }

        public Encrypt Encrypt
        {
            get => encrypt;
        }

        public EncryptionLevel EncryptionLevel
        {
            get => encryptionLevel;
        }

        public Permissions Permissions
        {
            get => permissions;
        }
    }
}
