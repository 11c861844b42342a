/*
 * Five severities with ignore as 0 and the rest in alphabetical order, so error is 1 and warning
 * is 4, unlike the rising levels of ThresholdContent.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum SeverityContent
    {
        [XFAXMLEnum("ignore")]
        ignore = 0,
        [XFAXMLEnum("error")]
        error,
        [XFAXMLEnum("information")]
        information,
        [XFAXMLEnum("trace")]
        trace,
        [XFAXMLEnum("warning")]
        warning
    }
}
