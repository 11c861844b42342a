/*
 * Internal list of four list changes (append, insert, insertAfter, remove), where append is 0.
 */
namespace Mirilix.Core.XFA.Common
{
    internal enum NodeListChangeType
    {
        append = 0,
        insert,
        insertAfter,
        remove
    }
}
