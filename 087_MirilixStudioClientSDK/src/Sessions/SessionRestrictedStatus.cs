namespace Mirilix.Studio.Client.SDK.Sessions
{
	public enum SessionRestrictedStatus
	{
		Pending,
		Allow,
		Deny,
		/// <summary>
		/// The value is pinned at 999 so it never collides with a real status, even if more
		/// statuses are added.
		/// </summary>
		NOT_FOUND = 999
	}
}
