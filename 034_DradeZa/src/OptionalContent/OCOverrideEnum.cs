namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Controls whether to exclude layers from the export.
	/// </summary>
	public enum OCOverrideEnum
	{
		/// <summary>
		/// No exclusions. All layers are included during export.
		/// </summary>
		None = 0,

		/// <summary>
		/// Exclude print only layers when exporting.
		/// </summary>
		Print = 1,

		/// <summary>
		/// Exclude export only layers when exporting.
		/// </summary>
		Export = 2,

		/// <summary>
		/// Exclude both print only and export only layers when exporting.
		/// </summary>
		All = 3
	}
}
