/*
 * Two levels, warning as 0 and error as 1, each tagged with its lowercase XFAXMLEnum string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.Common
{
    public enum ValidationFailedType
    {
        [XFAXMLEnum("warning")]
        warning = 0,
        [XFAXMLEnum("error")]
        error
    }
}
