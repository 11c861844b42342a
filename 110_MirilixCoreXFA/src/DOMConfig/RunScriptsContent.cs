/*
 * Four choices with both as 0, so default(RunScriptsContent) means both, not none.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum RunScriptsContent
    {
        [XFAXMLEnum("both")]
        both = 0,
        [XFAXMLEnum("client")]
        client,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("server")]
        server
    }
}
