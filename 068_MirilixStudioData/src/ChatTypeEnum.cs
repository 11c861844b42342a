/*
 * Lists chat message kinds, numbered from 0 in declared order.
 */
namespace Mirilix.Studio.Data
{
    public enum ChatTypeEnum
    {
        Chat,
        Markup,
        Document,
        Attendee,
        Alert,
        System
    };
}
