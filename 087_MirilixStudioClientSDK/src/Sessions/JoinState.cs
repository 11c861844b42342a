/*
 * Two-valued join status; Joined is the default value 0.
 */
namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum JoinState
	{
		Joined,
		NotJoined
	}
}
