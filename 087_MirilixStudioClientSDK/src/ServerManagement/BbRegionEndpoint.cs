namespace Mirilix.Studio.Client.SDK.ServerManagement
{
	/// <summary>
	/// Enum for working with RegionEndpoint Constants more easily
	/// </summary>
	public enum BbRegionEndpoint
	{
		/// <summary>
		/// Only these three regions can be selected through this enum.
		/// </summary>
		UsEast1,
		EuWest2,
		UsWest1
	}
}
