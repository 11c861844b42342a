namespace Mirilix.Studio.Client.SDK.Projects
{
	/// <summary>
	/// Should not be changed, is serialized for use in UI.
	/// </summary>
	public enum TabItemKeys
	{
		/// <summary>
		/// These member names are serialized, so renaming or reordering them breaks saved UI state.
		/// </summary>
		Documents,
		Drawings,
		Issues,
		None,
		Project,
		DrawingsManagement
	}
}
