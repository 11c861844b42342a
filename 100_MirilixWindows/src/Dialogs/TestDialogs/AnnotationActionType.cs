/*
 * Lists add, edit and delete actions, each with an undo and a redo variant.
 */
namespace Mirilix.Windows.Dialogs.TestDialogs
{
    internal enum AnnotationActionType
    {
        Add,
        Edit,
        Delete,
        UndoAdd,
        UndoDelete,
        UndoEdit,
        RedoAdd,
        RedoDelete,
        RedoEdit
    }
}
