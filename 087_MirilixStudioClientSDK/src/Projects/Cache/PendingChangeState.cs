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
		CheckedOut
	}
}
