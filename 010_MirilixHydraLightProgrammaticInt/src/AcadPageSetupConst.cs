/*
 * String keys for drawing page-setup settings. Lookups match on each constant's text, not its
 * name, so the text is what must stay stable.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public class AcadPageSetupConst
	{
		public const string USE_STANDARD_SCALE = "UseStandardScale";
		public const string STANDARD_SCALE = "StandardScale";
		public const string SCALE_NUMER = "ScaleNumer";
		public const string SCALE_DENOM = "ScaleDenom";
		public const string PLOT_ROTATION = "PlotRotation";
		public const string PLOT_TYPE = "PlotType";
		public const string VIEW_TO_PLOT = "ViewToPlot";
		/// <summary>
		/// The four WIN_ keys give the X and Y of the lower-left and upper-right corners of a plot
		/// window.
		/// </summary>
		public const string WIN_LOWER_LEFT_X = "WinLowerLeftX";
		public const string WIN_LOWER_LEFT_Y = "WinLowerLeftY";
		public const string WIN_UPPER_RIGHT_X = "WinUpperRightX";
		public const string WIN_UPPER_RIGHT_Y = "WinUpperRightY";
		public const string CENTER_PLOT = "CenterPlot";
		public const string PLOT_ORIGIN_X = "PlotOriginX";
		public const string PLOT_ORIGIN_Y = "PlotOriginY";
		public const string PLOT_HIDDEN = "PlotHidden";
		public const string PLOT_WITH_LINE_WEIGHTS = "PlotWithLineWeights";
		public const string PLOT_WITH_PLOTSTYLES = "PlotWithPlotStyles";
		public const string SCALE_LINE_WEIGHTS = "ScaleLineWeights";
		public const string SHOW_PLOT_STYLE = "ShowPlotStyle";
		public const string PLOT_VIEWPORTS_FIRST = "PlotViewportsFirst";
		/// <summary>
		/// The constant name is plural, but the key text is the singular "PlotViewportBorder"; code
		/// that matches on text must use the value.
		/// </summary>
		public const string PLOT_VIEWPORT_BORDERS = "PlotViewportBorder";
		public const string PAPER_UNITS = "PaperUnits";
		public const string STYLE_SHEET = "StyleSheet";
		public const string VIEWS = "Views";
		public const string PLOT_STYLES = "PlotStyles";
	}
}
