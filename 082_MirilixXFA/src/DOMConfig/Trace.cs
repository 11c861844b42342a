using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "trace" element, which holds any number of area children.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Trace : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "trace";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Trace"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Trace(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Trace"/> class.
        /// </summary>
        public Trace() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the areas.
        /// </summary>
        /// <value>
        /// The areas.
        /// </value>
        public Children<Area> Areas { get { return areas; } }

        #region XFA Child Elements
        /// <summary>
        /// Created empty, so code can enumerate it without checking for null.
        /// </summary>
        [XFAXMLChild("area")]
        private Children<Area> areas = new Children<Area>();
        #endregion
    }
}
