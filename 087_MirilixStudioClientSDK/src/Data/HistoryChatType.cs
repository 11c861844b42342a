/*
 * Numbers the kinds of session history entries explicitly, from Chat = 0 to Attendee = 3.
 */
namespace Mirilix.Studio.Client.SDK.Data
{
	public enum HistoryChatType
	{
		Chat = 0,
		Markup = 1,
		Document = 2,
		Attendee = 3
	}
}
