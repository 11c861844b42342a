/*
 * imageOnly is 0 and the default, and document is 1; each has a matching XFAXMLEnum string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum Scope
    {
        [XFAXMLEnum("imageOnly")]
        imageOnly = 0,
        [XFAXMLEnum("document")]
        document,
    }
}
