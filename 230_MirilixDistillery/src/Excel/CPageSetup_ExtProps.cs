namespace Mirilix.Distillery.Excel
{
	/// <summary>
	/// The names under which an Excel page setup keeps its values (the keys the Excel add-in's page setup writes).
	/// With more than one sheet printed, a sheet's own value is stored under the name followed by " (SheetName)".
	/// </summary>
	public static class CPageSetup_ExtProps
	{
		public const string DrawingColor = "DrawingColor";
		public const string UsePageSetup = "UsePageSetup";
		public const string UndefinedPaperSize = "UndefinedPaperSize";
		public const string PaperMarginTop = "PaperMarginTop";
		public const string PaperMarginBottom = "PaperMarginBottom";
		public const string PaperMarginLeft = "PaperMarginLeft";
		public const string PaperMarginRight = "PaperMarginRight";
		public const string PaperMarginHeader = "PaperMarginHeader";
		public const string PaperMarginFooter = "PaperMarginFooter";
		public const string PrintComments = "PrintComments";
		public const string PrintCellErrors = "PrintCellErrors";
		public const string PrintGridlines = "PrintGridlines";
		public const string PlotSizeType = "PlotSizeType";
		public const string PageOrientation = "PageOrientation";
		public const string MediaName = "MediaName";
		public const string UseZoom = "UseZoom";
		public const string Zoom = "Zoom";
		public const string FitToPagesWide = "FitToPagesWide";
		public const string FitToPagesTall = "FitToPagesTall";
		/// <summary>Spelled as the page setup stores it.</summary>
		public const string HorizonatalBreaks = "HorizonatalBreaks";
		public const string VerticalBreaks = "VerticalBreaks";
	}
}
