using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using System;
using System.Globalization;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps "subsetBelow", a percentage whose allowed range is 0 to 100.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class SubsetBelow : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "subsetBelow";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SubsetBelow"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public SubsetBelow(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubsetBelow"/> class.
        /// </summary>
        public SubsetBelow() : this(null) { }
        #endregion

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public int Content
        {
            get
            {
                // Empty or missing content falls back to 100 rather than failing.
                if (string.IsNullOrWhiteSpace((string)content))
                    return 100;

                int result = 100;
                // Parses with the shared XFAUtil number format, so the result does not depend on
                // the current culture.
                if (!int.TryParse((string)content, NumberStyles.Integer, XFAUtil.NFI, out result))
                    throw new FormatException();
                // Values outside 0..100 are rejected, so "150" throws just as "abc" does.
                if (result < 0 || result > 100)
                    throw new FormatException();

                return result;
            }
        }
    }
}
