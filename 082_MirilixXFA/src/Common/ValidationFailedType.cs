using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.Common
{
    /// <summary>
    /// Represents the kind of failed validation at play for an element.
    /// </summary>
    public enum ValidationFailedType
    {
        /// <summary>
        /// Indicates a failed validation is treated as a warning.
        /// </summary>
        [XFAXMLEnum("warning")]
        warning,

        /// <summary>
        /// Indicates a failed validation is treated as an error.
        /// </summary>
        [XFAXMLEnum("error")]
        error
    }

}
