namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Custom column types.
	/// </summary>
	public enum ColumnType
	{
		/// <summary>
		/// A text column.
		/// </summary>
		Text,
		/// <summary>
		/// A checkmark column.
		/// </summary>
		Checkmark,
		/// <summary>
		/// A numeric column.
		/// </summary>
		Number,
		/// <summary>
		/// A date column.
		/// </summary>
		Date,
		/// <summary>
		/// A column that contains specific options.
		/// </summary>
		Choice,
		/// <summary>
		/// A column that contains a formula.
		/// </summary>
		Formula,
		/// <summary>
		/// A numeric column shown as an amount of money.
		/// </summary>
		Currency
	}
}
