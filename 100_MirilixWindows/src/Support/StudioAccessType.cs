namespace Mirilix.Windows.Support
{
	/// <summary>
	/// The Studio access the signed-in user's token grants: Enabled unless the organisation or the
	/// user is shut out of Studio.
	/// </summary>
	public enum StudioAccessType
	{
		Enabled,
		OrgDisabled,
		UserDisabled
	}
}
