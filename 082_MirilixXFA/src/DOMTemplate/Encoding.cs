/*
 * Represents the encoding template element and exposes its text content as an EncodingContent
 * value.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("encoding")]
    class Encoding : TemplateElement
    {
        public Encoding(TemplateElement parent) : base(parent) { }
        public Encoding() : this(null) { }

        /// <summary>
        /// Enum.Parse matches the content text case-sensitively against member names and throws if
        /// it is null or matches none.
        /// </summary>
        public EncodingContent Content { get { return (EncodingContent)System.Enum.Parse(typeof(EncodingContent), (string)content); } }
    }
}
