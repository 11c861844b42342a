/*
 * String keys for spreadsheet page-setup settings: margins, print options, and zoom or
 * fit-to-pages sizing.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public class ExcelPageSetupConst
	{
		public const string PAPER_MARGIN_TOP = "PaperMarginTop";
		public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
		public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
		public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
		public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";
		public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";
		/// <summary>
		/// This key has the same text as the SWPageSetupConst one, as do the four margin keys and
		/// DRAWING_COLOR, so a store keyed by string sees each pair as one key.
		/// </summary>
		public const string USE_STANDARD_MARGINS = "UseStandardMargins";
		public const string DRAWING_COLOR = "DrawingColor";
		public const string DRAFT_QUALITY = "DraftQuality";
		public const string PRINT_COMMENTS = "PrintComments";
		public const string PRINT_CELL_ERRORS = "PrintCellErrors";
		public const string PRINT_GRIDLINES = "PrintGridlines";
		public const string USE_ZOOM = "UseZoom";
		public const string ZOOM = "Zoom";
		public const string FIT_TO_PAGES_TALL = "FitToPagesTall";
		public const string FIT_TO_PAGES_WIDE = "FitToPagesWide";
	}
}
