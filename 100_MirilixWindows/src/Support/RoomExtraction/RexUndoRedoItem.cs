#region

using DradeZa;

#endregion

namespace Mirilix.Windows.Support.RoomExtraction;

/// <summary>
///     Does nothing other than provide an undo/redo hook for room extraction.
/// </summary>
internal class RexUndoRedoItem : NoRecoveryActionTransactionItem
{
    private readonly RoomExtractionManager _rex;

    public RexUndoRedoItem(Document doc, RoomExtractionManager rex)
        : base(doc)
    {
        _rex = rex;
    }

    /// <summary>
    /// Redo and undo are handed to the room extraction manager; this item holds no state of its
    /// own.
    /// </summary>
    public override void Redo()
    {
        _rex.Redo();
    }

    public override void Undo()
    {
        _rex.Undo();
    }
}
