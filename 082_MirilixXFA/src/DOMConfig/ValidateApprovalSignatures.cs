using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using System;

namespace Mirilix.XFA.DOMConfig
{
    /// <summary>
    /// Maps "validateApprovalSignatures", whose text content is an enum value.
    /// </summary>
    [DOMXFAName(_XFAName)]
    internal class ValidateApprovalSignatures : ConfigurationElement
    {
        #region XFA Name
        private const string _XFAName = "validateApprovalSignatures";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateApprovalSignatures"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public ValidateApprovalSignatures(ConfigurationElement parent)
            : base(parent)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateApprovalSignatures"/> class.
        /// </summary>
        public ValidateApprovalSignatures() : this(null) { }
        #endregion        

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public ValidateApprovalSignaturesContent Content
        {
            get
            {
                // Enum.TryParse matches member names case-sensitively; anything unmatched,
                // including missing content, yields unknown.
                ValidateApprovalSignaturesContent result = ValidateApprovalSignaturesContent.unknown;
                if (Enum.TryParse((string)content, out result))
                {
                    return result;
                }

                return ValidateApprovalSignaturesContent.unknown;
            }
        }
    }
}
