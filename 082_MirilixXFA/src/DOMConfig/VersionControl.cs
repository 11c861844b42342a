/*
 * Holds the three version-handling settings of a "versionControl" configuration element, each an
 * enum tagged as a property, with a default from its field initializer and a read-only getter.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;

    [DOMXFAName("versionControl")]
    internal class VersionControl : ConfigurationElement
    {
        /// <summary>
        /// warn is what OutputBelow reports unless the field is assigned after construction.
        /// </summary>
        [XFAXMLProperty("outputBelow")]
        private VersionControlOutputBelow outputBelow = VersionControlOutputBelow.warn;

        [XFAXMLProperty("sourceAbove")]
        private VersionControlSourceAbove sourceAbove = VersionControlSourceAbove.warn;

        /// <summary>
        /// Unlike the other two settings, sourceBelow starts as update rather than warn.
        /// </summary>
        [XFAXMLProperty("sourceBelow")]
        private VersionControlSourceBelow sourceBelow = VersionControlSourceBelow.update;

        public VersionControl(ConfigurationElement parent)
            : base(parent)
        {
        }

        public VersionControl()
            : this(null)
        {
        }

        public VersionControlOutputBelow OutputBelow
        {
            get
            {
                return this.outputBelow;
            }
        }

        public VersionControlSourceAbove SourceAbove
        {
            get
            {
                return this.sourceAbove;
            }
        }

        public VersionControlSourceBelow SourceBelow
        {
            get
            {
                return this.sourceBelow;
            }
        }
    }
}
