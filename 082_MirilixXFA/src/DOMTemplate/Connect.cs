using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Specifies a data connection, a reference to a local connection element is specified, or a name is defined to be referenced elsewhere (e.g. the label of a field).
    /// <para>Element: connect</para>
    /// </summary>
    [DOMXFAName("connect")]
    class Connect : TemplateElement
    {
        /// <summary>
        /// Identifies the connection for the connection element this element is pointing at. The ref property is empty and can be ignored.
        /// </summary>
        [XFAXMLProperty("connection")]
        private CData connection;

        /// <summary>
        /// Reference to the node in the connectionSet that describes how to interact with a datasource
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref;

        /// <summary>
        /// Indicates whether the data connection is input-only, output-only, or input-output (default)
        /// </summary>
        [XFAXMLProperty("usage")]
        private Usage usage;

        /// <summary>
        /// Child element defining the format with which the value is stored in its datanode
        /// </summary>
        [XFAXMLElement("picture")]
        private Picture picture;

        /// <summary>
        /// Attributes and the picture element stay null until they are mapped from XML.
        /// </summary>
        public Connect(TemplateElement parent) : base(parent) { }
        public Connect() : this(null) { }

        public CData Connection { get { return connection; } }
        /// <summary>
        /// Holds the ref attribute; the field carries an underscore prefix because ref is a C#
        /// keyword.
        /// </summary>
        public CData Ref { get { return _ref; } }
        public Usage Usage { get { return usage; } }
        public Picture Picture { get { return picture; } }
    }
}
