/*
 * Chat entry categories for pending items, the same first six names as ChatType.
 */
namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems
{
	public enum ChatTypeEnum
	{
		Chat,
		Markup,
		Document,
		Attendee,
		Alert,
		System
	}
}
