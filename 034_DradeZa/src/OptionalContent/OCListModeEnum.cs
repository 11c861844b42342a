namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Indicates what mode to list the layers.
	/// </summary>
	public enum OCListModeEnum
	{
		/// <summary>
		/// Corresponding "default" implementation in java script pre-9.3.3 was "AllPages"
		/// </summary>
		AllPages,
		/// <summary>
		/// Lists only the layers found on visible pages.
		/// </summary>
		VisiblePages,
	}
}
