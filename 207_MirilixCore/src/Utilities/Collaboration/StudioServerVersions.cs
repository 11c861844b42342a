namespace Mirilix.Core.Utilities.Collaboration
{
	/// <summary>
	/// Various versions of the Studio Server
	/// </summary>
	public enum StudioServerVersions
	{
		/// <summary>
		/// Studio Server v1.0, full backward compatibility
		/// </summary>
		Version1_0 = 1,
		/// <summary>
		/// Studio Server v2.0
		/// </summary>
		Version2_0 = 2
	}
}
