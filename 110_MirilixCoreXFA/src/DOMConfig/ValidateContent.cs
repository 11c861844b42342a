/*
 * Four members numbered 0 to 3, with preSubmit first and the default, each tagged with an
 * XFAXMLEnum string equal to its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ValidateContent
    {
        [XFAXMLEnum("preSubmit")]
        preSubmit = 0,
        [XFAXMLEnum("prePrint")]
        prePrint,
        [XFAXMLEnum("preExecute")]
        preExecute,
        [XFAXMLEnum("preSave")]
        preSave
    }
}
