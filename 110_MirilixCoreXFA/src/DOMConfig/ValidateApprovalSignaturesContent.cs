/*
 * docReady is 0 and the default, and postSign is 1; each is tagged with its name.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ValidateApprovalSignaturesContent
    {
        [XFAXMLEnum("docReady")]
        docReady = 0,
        [XFAXMLEnum("postSign")]
        postSign
    }
}
