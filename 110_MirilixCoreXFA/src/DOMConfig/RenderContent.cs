/*
 * unknown as 0, then server and client, each tagged with a string equal to its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum RenderContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("server")]
        server,
        [XFAXMLEnum("client")]
        client
    }
}
