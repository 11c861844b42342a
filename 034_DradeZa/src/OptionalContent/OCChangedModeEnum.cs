namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Represents the type of change the MP made to the optional content.
	/// </summary>
	public enum OCChangedModeEnum
	{
		/// <summary>
		/// Only FullRefresh calls for a redraw; NoVisualChange requires none.
		/// </summary>
		FullRefresh,
		NoVisualChange,
		Rename,
		Delete,
		Move,
	}
}
