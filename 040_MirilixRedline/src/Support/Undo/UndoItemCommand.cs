/*
 * Kinds of annotation change an undo item reverses; document transactions use None.
 */
using DradeZa.Annotations;

namespace Mirilix.Redline.Support.Undo
{
    internal enum UndoItemCommand
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Delete = 3,
    }
}
