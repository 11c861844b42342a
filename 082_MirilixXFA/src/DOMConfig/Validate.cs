using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using System;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps the "validate" config element, whose text content is an enum value.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class Validate : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "validate";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Validate"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public Validate(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Validate"/> class.
        /// </summary>
        public Validate() : this(null) { }
        #endregion        

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public ValidateContent Content
        {
            get
            {
                // Content that does not match a ValidateContent name, or is missing, becomes
                // unknown instead of throwing.
                ValidateContent result = ValidateContent.unknown;
                if (Enum.TryParse((string)content, out result))
                {
                    return result;
                }

                return ValidateContent.unknown;
            }
        }
    }
}
