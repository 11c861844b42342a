using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Encoding of the incrementally updated additions to the file
    /// </summary>
    [DOMXFAName("encodings")]
    class Encodings : TemplateElement
    {
        /// <summary>
        /// Enumerated value that specifies whether or not a filter is required. Possible values are:
        /// <para>format: download encoded and invert the encoding.</para>
        /// <para>ignore: encode as if the filter was not specified and invert the encoding</para>
        /// <para>required: same as token.</para>
        /// <para>token: create a list of acceptable encodings</para>
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// Text value of the encoding algorithm
        /// </summary>
        [XFAXMLChild("encoding")]
        private Children<Encoding> encodings = new Children<Encoding>();

        /// <summary>
        /// The encoding list starts empty rather than null.
        /// </summary>
        public Encodings(TemplateElement parent) : base(parent) { }
        public Encodings() : this(null) { }

        public OptionlRequired Type { get { return type; } }
        public Children<Encoding> EncodingCol { get { return encodings; } }
    }
}
