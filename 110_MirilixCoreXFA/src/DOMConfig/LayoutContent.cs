/*
 * Three values with unknown as 0, then paginate and panel with matching XFAXMLEnum strings.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum LayoutContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        [XFAXMLEnum("paginate")]
        paginate,
        [XFAXMLEnum("panel")]
        panel
    }
}
