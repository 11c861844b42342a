using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "submitUrl" element; it may occur many times under "present".
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class SubmitUrl : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "submitUrl";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SubmitUrl"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public SubmitUrl(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubmitUrl"/> class.
        /// </summary>
        public SubmitUrl() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public string Content { get { return (string)content; } }
    }
}
