namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// History chat types
	/// </summary>
	public enum HistoryChatType
	{
		/// <summary>
		/// History item represents a chat message
		/// </summary>
		Chat,
		/// <summary>
		/// History item represents a markup item
		/// </summary>
		Markup,
		/// <summary>
		/// History item represents a document item
		/// </summary>
		Document,
		/// <summary>
		/// History item represents an attendee item
		/// </summary>
		Attendee
	}
}
