/*
 * Six states, valued 0 for start through 5 for error.
 */
namespace DradeZa.DocumentManagementSystems
{
	public enum ADMSState
	{
		start,
		initializing,
		ready,
		loggedIn,
		loggedOut,
		error
	}
}
