namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// The numeric values are explicit, so stored or serialized states keep their meaning.
	/// </summary>
	public enum ProjectFileState
	{
		Available = 0,
		CheckedOut = 1,
		CheckedOutByMe = 2,
		InSession = 3,
		Uploading = 4,
		CheckedOutByOfflineUser = 5,
		Conflict = 6,
		None = 7,
		LockedToSession = 8,
		/// <summary>
		/// The working copy matches the server's latest revision, so nothing needs downloading.
		/// </summary>
		Synchronized = 9
	}
}
