namespace Mirilix.Revu.Model.Core.ApplicationModel
{
	/// <summary>
	/// Types of refreshes that can be requested.
	/// </summary>
	public enum RefreshTypeEnum
	{
		/// <summary>
		/// Refresh only the data values.
		/// </summary>
		Data,
		/// <summary>
		/// Refresh the data and all visual properties.
		/// </summary>
		DataAndAppearance,
		/// <summary>
		/// A markup object changed: its views are invalidated with it.
		/// </summary>
		Object,
		/// <summary>
		/// Only the page thumbnails need drawing again.
		/// </summary>
		Thumbnail
	}
}
