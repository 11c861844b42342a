namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Represents the state the layer is to be changed to.
	/// </summary>
	public enum OCStateEnum
	{
		/// <summary>
		/// Unchanged leaves the layer as it is.
		/// </summary>
		ON,
		OFF,
		Unchanged,
	}
}
