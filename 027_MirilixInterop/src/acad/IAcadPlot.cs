/*
 * Declares the dual COM interface that drives plotting from the host server; plot settings are
 * properties, while preview, batch and output calls are methods, and all of them are forwarded
 * through COM interop.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;

	[ComImport]
	[Guid("60CD0F9E-61AB-4631-B947-88180FBFB9E9")]
	[TypeLibType((short)4160)]
	public interface IAcadPlot
	{
		AcadApplication Application { get; }

		bool QuietErrorMode { get; set; }

		int NumberOfCopies { get; set; }

		bool BatchPlotProgress { get; set; }

		[DispId(1610743815)]
		void DisplayPlotPreview(AcPreviewMode Preview);

		[DispId(1610743816)]
		bool PlotToFile(string plotFile, object plotConfig);

		[DispId(1610743817)]
		bool PlotToDevice(object plotConfig);

		[DispId(1610743818)]
		void SetLayoutsToPlot(object layoutList);

		[DispId(1610743819)]
		void StartBatchMode(int entryCount);
	}
}
