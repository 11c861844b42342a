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
		Version2_0 = 2,
		/// <summary>
		/// Studio Server 1.0 with the Mac amendment, without 3D markup views
		/// </summary>
		version1macamend,
		/// <summary>
		/// Studio Server 2012, with 3D markup views
		/// </summary>
		version2012,
		/// <summary>
		/// Studio Server 2013 R2, without 3D markup views
		/// </summary>
		_2013_R2,
		/// <summary>
		/// Studio Server 2014, with 3D markup views
		/// </summary>
		_2014,
		/// <summary>
		/// Studio Server whose new sessions take their permissions when created
		/// </summary>
		EnhancedPackage,
		/// <summary>
		/// Studio Server with granular session permissions (main, permissions, attendees, host, checked documents)
		/// </summary>
		GranularPermissions
	}
}
