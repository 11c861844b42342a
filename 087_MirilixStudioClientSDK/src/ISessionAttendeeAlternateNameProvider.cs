/*
 * Supplies a replacement attendee name from a previous one; nameConflict defaults to true.
 */
namespace Mirilix.Studio.Client.SDK
{
	public interface ISessionAttendeeAlternateNameProvider
	{
		string GetAlternateName( string previousName, bool nameConflict = true );
	}
}
