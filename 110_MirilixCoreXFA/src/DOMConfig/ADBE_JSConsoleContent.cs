/*
 * Four console settings with unknown as 0. Each member is tagged with an XFAXMLEnum string, and
 * Enable and Disable keep their capitals in that string.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ADBE_JSConsoleContent
    {
        [XFAXMLEnum("unknown")]
        unknown = 0,
        /// <summary>
        /// The leading underscore is needed because delegate is a C# keyword; the XFAXMLEnum string
        /// keeps the plain word.
        /// </summary>
        [XFAXMLEnum("delegate")]
        _delegate,
        [XFAXMLEnum("Enable")]
        Enable,
        [XFAXMLEnum("Disable")]
        Disable
    }
}
