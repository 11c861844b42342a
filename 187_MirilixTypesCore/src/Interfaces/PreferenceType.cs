namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// enumeration of all possible preference types to map to preference item groups.
	/// </summary>
	public enum PreferenceType
	{
		/// <summary>
		/// General Data options
		///		-Markup name fonts
		///		-Markup count fonts
		///		-Markup Tooltip fonts
		///		-Markup Tooltip Titles
		///		-Color palette settings
		///		-Number format
		///		-Last Units
		///		-Last Single Distance Unit
		///		-Last Area Unit
		///		-Last Volume Unit
		///		-Last Perimeter Unit
		///		-Last Precision
		///		-Line Style Settings
		///		-Units
		///		-Automatically Scale to Determine Units
		///		-Paper Size Orientation Settings
		///		-Ruler units
		///		-Maximum number of tool sets per file
		///		-USe Local File Paths
		///		-Enable All Profiles
		///		-Toolset Favorites
		///		-Grid Snap Shape
		///		-Grid Snap On/Off
		///		-Snap To Vertex
		///		-Snap To Lines
		///		-Snap To Shapes
		///		-Grid Snap Emphasis
		///		-Number Systems
		///		-Grid Display - Display Grid
		///		-Grid Display - Hide Grid When Zooming Out
		///       -Grid Display - Stroke Color
		///       -Grid Display - Line shape
		/// </summary>
		GeneralData = 0,

		/// <summary>
		/// Categories and their "options" such as "has color", "Has alpha" etc.
		/// </summary>
		Categories = 1,

		/// <summary>
		/// Tool sets composed of Toolboxes composed of Tools.  As well as color defaults, field defaults for each tool setting.
		/// </summary>
		ToolSets = 2,

		/// <summary>
		/// Profiles are a list of document keywords which when matched will launch a specific ToolSetID.  This can be limited to browse window, studio sessions, or an Individual app session.  
		/// </summary>
		Profiles = 3,

		/// <summary>
		/// Built In Colors Are Colors That Cannot Be Deleted From The System And Are Used To Help Determine User Color Choices.
		/// </summary>
		BuiltIn = 4,
		
		/// <summary>
		/// Hatch Patterns are Stamps of lines a user may pick from in BluePrint Markup.  They represent a "material take off" style patch to highlight an area.
		/// </summary>
		HatchPatterns = 5,
		
		/// <summary>
		/// Custom Lines Styles that Users Create and Save to ToolSets
		/// </summary>
		LineStyles = 6,

		/// <summary>
		/// Workflows are a list of markup status options that a user may pick from to denote how a markup is progressing.
		/// </summary>
		Workflows = 7,
	}
}
