using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "script" config element with three optional children.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Script : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "script";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Script"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Script(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Script"/> class.
        /// </summary>
        public Script() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <value>
        /// The current page.
        /// </value>
        public CurrentPage CurrentPage { get { return currentPage; } }

        /// <summary>
        /// Gets the exclude.
        /// </summary>
        /// <value>
        /// The exclude.
        /// </value>
        public Exclude Exclude { get { return exclude; } }

        /// <summary>
        /// Gets the run scripts.
        /// </summary>
        /// <value>
        /// The run scripts.
        /// </value>
        public RunScripts RunScripts { get { return runScripts; } }

        #region XFA Child Elements
        /// <summary>
        /// These stay null when the element is missing from the config.
        /// </summary>
        [XFAXMLElement("currentPage")]
        private CurrentPage currentPage;

        [XFAXMLElement("exclude")]
        private Exclude exclude;

        [XFAXMLElement("runScripts")]
        private RunScripts runScripts;
        #endregion
    }
}
