/*
 * Kinds of session history entry: chat text, markup, document or attendee event.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTHistoryChatType
    {
        Chat = 0,
        Markup = 1,
        Document = 2,
        Attendee = 3
    }
}
