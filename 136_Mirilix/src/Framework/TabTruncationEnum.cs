namespace Mirilix.Framework
{
	/// <summary>
	/// Represents the mode to use when trimming text.
	/// (written for the build: the framework's own declaration stands only in the older copy
	/// 033_DradeZa/src/Mirilix/Framework/IRedlineContainer.cs, which does not compile against the built engine.
	/// The preferences store it as an int, so the members keep that copy's order.)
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
