/*
 * Models a "transform" configuration element made of a "ref" value tagged as a property plus seven
 * nested configuration elements tagged as elements. Each is stored in a private field and returned
 * unchanged by a matching read-only getter, so nothing here creates or validates the nested
 * elements.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;

    [DOMXFAName("transform")]
    internal class Transform : ConfigurationElement
    {
        /// <summary>
        /// Held as raw CData rather than an element class, and named _ref because ref is a C#
        /// keyword.
        /// </summary>
        [XFAXMLProperty("ref")]
        private CData _ref;

        [XFAXMLElement("groupParent")]
        private GroupParent groupParent;

        [XFAXMLElement("ifEmpty")]
        private IfEmpty ifEmpty;

        [XFAXMLElement("nameAttr")]
        private NameAttr nameAttr;

        [XFAXMLElement("picture")]
        private Picture picture;

        /// <summary>
        /// Presence maps unrecognised text to PresenceContent.unknown instead of throwing.
        /// </summary>
        [XFAXMLElement("presence")]
        private Presence presence;

        [XFAXMLElement("rename")]
        private Rename rename;

        /// <summary>
        /// Whitespace also falls back to unknown, but exposes its value through TypedContent rather
        /// than Content.
        /// </summary>
        [XFAXMLElement("whitespace")]
        private Whitespace whitespace;

        public Transform(ConfigurationElement parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Passes a null parent, for a transform not attached to any element.
        /// </summary>
        public Transform()
            : this(null)
        {
        }

        public CData Ref
        {
            get
            {
                return this._ref;
            }
        }

        public GroupParent GroupParent
        {
            get
            {
                return this.groupParent;
            }
        }

        public IfEmpty IfEmpty
        {
            get
            {
                return this.ifEmpty;
            }
        }

        public NameAttr NameAttr
        {
            get
            {
                return this.nameAttr;
            }
        }

        public Picture Picture
        {
            get
            {
                return this.picture;
            }
        }

        public Presence Presence
        {
            get
            {
                return this.presence;
            }
        }

        public Rename Rename
        {
            get
            {
                return this.rename;
            }
        }

        public Whitespace Whitespace
        {
            get
            {
                return this.whitespace;
            }
        }
    }
}
