using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Container for a list of acceptable encryption methods.
    /// </summary>
    [DOMXFAName("encryptionMethods")]
    class EncryptionMethods : TemplateElement
    {
        /// <summary>
        /// Enumerated value that specifies whether or not a filter is required. Possible values are:
        /// <para>token: create a list of acceptable encryption methods.</para>
        /// <para>required: same as token.</para>
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// Never null; it is empty when the element has no encryptionMethod children.
        /// </summary>
        [XFAXMLChild("encryptionMethod")]
        private Children<EncryptionMethod> encryptionMethods = new Children<EncryptionMethod>();

        public EncryptionMethods(TemplateElement parent) : base(parent) { }
        public EncryptionMethods() : this(null) { }

        public OptionlRequired Type { get { return type; } }
        public Children<EncryptionMethod> EncryptionMethodCol { get { return encryptionMethods; } }
    }
}
