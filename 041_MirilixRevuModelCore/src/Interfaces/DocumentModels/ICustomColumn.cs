namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Represents a custom column value for a custom column that belongs to a CustomColumnsCollection (that is, a column defined in a projects profile).
	/// </summary>
	public interface ICustomColumn
	{
		/// <summary>
		/// Gets or sets the name of the custom column.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets or sets the custom column type.
		/// </summary>
		ColumnType Type { get; }

		/// <summary>
		/// Gets or sets the display index, which represents the index of the display order for this column.
		/// </summary>
		/// <value>
		/// The display index.
		/// </value>
		int DisplayIndex { get; set; }

		/// <summary>
		/// Gets the <see cref="ICustomColumn"/>'s unique key.
		/// </summary>
		string Key { get; }
		/// <summary>
		/// Gets a value that indicates how the <see cref="ICustomColumn"/> was added to its parent.
		/// </summary>
		ColumnLoadStatus LoadStatus { get; }
		/// <summary>
		/// Gets the original index.
		/// </summary>
		int OriginalIndex { get; }

		/// <summary>
		/// Returns a copy, so changes can be made without touching the column held by the
		/// collection.
		/// </summary>
		ICustomColumn Clone();
	}
}
