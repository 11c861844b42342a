namespace Mirilix.Studio.Client.SDK.Projects.Cache
{
	/// <summary>
	/// Conflict marks a local edit that clashes with the server copy.
	/// </summary>
	public enum PendingChangeState
	{
		RogueEdit,
		CompliantEdit,
		Conflict,
		Modified,
		CheckedOut,
		// A conflict or rogue edit that the server reported by refusing the change, and a rogue edit on a file
		// that another user has checked out, on its way to a conflict
		ConflictException,
		RogueException,
		TransitioningToConflict
	}
}
