using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>Represents the methods and properties that define the collection of preferences related to plotter settings that can be modified through the Preferences dialog box.</summary>
	[ComImport, Guid("15480E24-2072-4D1D-820C-29B8D5EF4B7B"), TypeLibType((short)4160)]
	public interface IAcadPreferencesOutput
	{
		/// <summary>Gets a reference to the Application object that represents the current instance of the AutoCAD application.</summary>
		AcadApplication Application { get; }

		/// <summary>Gets or sets the printer or plotter to use as the default device for plotting.</summary>
		string DefaultOutputDevice { get; set; }

		/// <summary>Gets or sets a response to the print spooler time-out error.</summary>
		AcPrinterSpoolAlert PrinterSpoolAlert { get; set; }

		/// <summary>Gets or sets whether or not to display a message if the paper size you select for plotting exceeds the printable area of the device.</summary>
		bool PrinterPaperSizeAlert { get; set; }

		/// <summary>
		/// Gets or sets whether plotting uses the older plot behaviour rather than the current one.
		/// </summary>
		bool PlotLegacy { get; set; }

		/// <summary>Gets or sets the plot quality of OLE objects.</summary>
		AcOleQuality OLEQuality { get; set; }

		/// <summary>Gets or sets whether or not to use options saved from the last plot. </summary>
		bool UseLastPlotSettings { get; set; }

		/// <summary>
		/// Gets or sets whether objects take plot styles by name or by color, which decides which
		/// default style table applies.
		/// </summary>
		AcPlotPolicy PlotPolicy { get; set; }

		/// <summary>
		/// Gets or sets the plot style table attached to new drawings by default.
		/// </summary>
		string DefaultPlotStyleTable { get; set; }

		string DefaultPlotStyleForObjects { get; set; }

		string DefaultPlotStyleForLayer { get; set; }

		/// <summary>
		/// Gets or sets whether every plot is appended to one continuous log file.
		/// </summary>
		bool ContinuousPlotLog { get; set; }

		/// <summary>
		/// Gets or sets whether a plot log is written automatically after each plot.
		/// </summary>
		bool AutomaticPlotLog { get; set; }

		/// <summary>
		/// Gets or sets the folder used when a plot is sent to a file.
		/// </summary>
		string DefaultPlotToFilePath { get; set; }
	}
}
