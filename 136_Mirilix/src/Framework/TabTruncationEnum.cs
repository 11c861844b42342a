namespace Mirilix.Framework
{
	/// <summary>
	/// Represents the mode to use when trimming text.
	/// The preferences store it as an int, so the members keep the framework's order.
	/// </summary>
	public enum TabTruncationEnum
	{
		/// <summary>
		/// Trim from the start of the specified text.
		/// </summary>
		Start,

		/// <summary>
		/// Trim from the end of the specified text.
		/// </summary>
		End,
	}
}
