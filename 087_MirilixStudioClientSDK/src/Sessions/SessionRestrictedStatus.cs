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
		NOT_FOUND = 999,
		/// <summary>
		/// The same statuses under the names the attendee rows of the session panel read them by:
		/// waiting for the host's approval, allowed or not allowed to edit markups, and no status
		/// known (the host's own rows never get one).
		/// </summary>
		WaitingForApproval = Pending,
		AllowedToEditMarkups = Allow,
		NotAllowedToEditMarkups = Deny,
		NoIdea = NOT_FOUND
	}
}
