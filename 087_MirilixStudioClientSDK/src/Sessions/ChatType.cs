/*
 * Categories of entries in a session's chat list; Chat is the default value 0.
 */
namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum ChatType
	{
		Chat,
		Markup,
		Document,
		Attendee,
		Alert,
		System,
		LoadMore,
		SessionNote
	}
}
