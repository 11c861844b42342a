/*
 * Six members with no XFAXMLEnum strings; ToContent_null is 0, then memory through uri in
 * alphabetical order.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ToContent
    {
        ToContent_null = 0,
        memory,
        stderr,
        stdout,
        system,
        uri
    }
}
