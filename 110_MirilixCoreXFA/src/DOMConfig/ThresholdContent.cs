/*
 * Four levels numbered upward (trace 0, information 1, warning 2, error 3), each tagged with its
 * name as a string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ThresholdContent
    {
        [XFAXMLEnum("trace")]
        trace = 0,
        [XFAXMLEnum("information")]
        information,
        [XFAXMLEnum("warning")]
        warning,
        [XFAXMLEnum("error")]
        error
    }
}
