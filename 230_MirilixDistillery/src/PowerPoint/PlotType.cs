namespace Mirilix.Distillery.PowerPoint
{
	/// <summary>
	/// The stored PlotSizeType of a PowerPoint page setup: 0 keeps the presentation's own size.
	/// </summary>
	public enum PlotType
	{
		DefaultDocumentSize = 0,
		PaperSizePrintOption,
		UserDefinedInPrintDialog
	}

	/// <summary>
	/// The stored FitToPage of a PowerPoint page setup: 1 when the slides shrink to fit the paper.
	/// </summary>
	public enum FitToPageType
	{
		ShrinkToFit = 1
	}

	/// <summary>
	/// The stored PageOrientation of a PowerPoint page setup: 0 portrait, 2 landscape.
	/// </summary>
	public enum PageOrientation
	{
		Landscape = 2
	}
}
