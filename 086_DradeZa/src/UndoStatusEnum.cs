namespace DradeZa;

/// <summary>
/// Why a document is rebuilt after a transaction: its undo, its redo, or any other change.
/// </summary>
public enum UndoStatusEnum
{
	Other = 0,
	Undo = 1,
	Redo = 2
}
