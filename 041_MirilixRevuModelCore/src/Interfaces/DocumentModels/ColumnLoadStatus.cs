namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Indicates how the column was associated with the document.
	/// </summary>
	public enum ColumnLoadStatus
	{
		/// <summary>
		/// Column data was directly imported into the document.
		/// </summary>
		Added,
		/// <summary>
		/// Columns were retrieved from a profile.
		/// </summary>
		Loaded,
		None,
		LockedIn,
		Unmodified
	}
}
