/*
 * String keys for a page setup with margins, colour, line-weight levels and paper size. Several
 * keys share their text with ExcelPageSetupConst keys.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public class SWPageSetupConst
	{
		public const string PAPER_MARGIN_TOP = "PaperMarginTop";
		public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
		public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
		public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
		public const string USE_STANDARD_MARGINS = "UseStandardMargins";
		public const string DRAWING_COLOR = "DrawingColor";
		/// <summary>
		/// Eight line-weight keys, from thin through Thick6, each naming one weight level.
		/// </summary>
		public const string THIN_WEIGHT = "ThinWeight";
		public const string NORMAL_WEIGHT = "NormalWeight";
		public const string THICK_WEIGHT = "ThickWeight";
		public const string THICK2_WEIGHT = "Thick2Weight";
		public const string THICK3_WEIGHT = "Thick3Weight";
		public const string THICK4_WEIGHT = "Thick4Weight";
		public const string THICK5_WEIGHT = "Thick5Weight";
		public const string THICK6_WEIGHT = "Thick6Weight";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
	}
}
