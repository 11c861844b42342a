/*
 * Four choices with allMessagesIndividually as 0 and the default; none has an XFAXMLEnum string.
 */
namespace Mirilix.Core.XFA.DOMConfig
{
    public enum ValidationMessagingContent
    {
        allMessagesIndividually = 0,
        allMessagesTogether,
        firstMessageOnly,
        noMessages
    }
}
