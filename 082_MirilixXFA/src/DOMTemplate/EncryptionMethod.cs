/*
 * Represents the encryptionMethod template element and exposes its text content as an
 * EncryptionMethodContent value.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Text value naming an encryption method.
    /// </summary>
    [DOMXFAName("encryptionMethod")]
    class EncryptionMethod : TemplateElement
    {
        public EncryptionMethod(TemplateElement parent) : base(parent) { }
        /// <summary>
        /// The parameterless form builds the element with a null parent.
        /// </summary>
        public EncryptionMethod() : this(null) { }

        /// <summary>
        /// The content text is parsed again on every read, and a value that matches no member name
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        public EncryptionMethodContent Content { get { return (EncryptionMethodContent)System.Enum.Parse(typeof(EncryptionMethodContent), (string)content); } }
    }
}
