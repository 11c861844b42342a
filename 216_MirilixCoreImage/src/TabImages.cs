/*
 * Embedded resource paths for tab icons, all themed, so each needs _light and _dark files for both
 * loaders to find it.
 */
namespace Mirilix.Core.Image
{
	/// <summary>
	/// The embedded resource path of image files.
	/// </summary>
	public static class TabImages
	{
		public const string Bookmarks = "Resources/Tab/bookmarks<theme>.svg";
		public const string FileAccess = "Resources/Tab/file_access<theme>.svg";
		public const string Layers = "Resources/Tab/layers<theme>.svg";
		/// <summary>
		/// Differs from MeasurementsImages.Measurements: same file name, but in the Tab folder, so
		/// the two resolve to separate resources.
		/// </summary>
		public const string Measurements = "Resources/Tab/measurements<theme>.svg";
		public const string Properties = "Resources/Tab/properties<theme>.svg";
		public const string Search = "Resources/Tab/search<theme>.svg";
		public const string Sets = "Resources/Tab/sets<theme>.svg";
		public const string Studio = "Resources/Tab/studio<theme>.svg";
		public const string Thumbnails = "Resources/Tab/thumbnails<theme>.svg";
		/// <summary>
		/// Toolchest maps to tool_chest, with an underscore the constant name lacks.
		/// </summary>
		public const string Toolchest = "Resources/Tab/tool_chest<theme>.svg";
		public const string ExtendPanelLeft = "Resources/Tab/extend_panel_left<theme>.svg";
		public const string ExtendPanelRight = "Resources/Tab/extend_panel_right<theme>.svg";
		public const string SearchTextHighlight = "Resources/Tab/search_text_highlight<theme>.svg";
	}
}
