/*
 * Declares the dual COM interface for a named set of plot settings: device, media, scale,
 * rotation, window and style options. Properties and paired get/set methods forward to the server,
 * and CopyFrom takes every setting from another configuration. No values are cached here, so each
 * read reflects the server's current state.
 */
namespace Mirilix.Interop.acad {
    using System;
    using System.Runtime.InteropServices;

	[ComImport]
	[Guid("5C7DCDF9-0A55-4A13-9461-23BF37C77D3D")]
	[TypeLibType((short)4160)]
	public interface IAcadPlotConfiguration : IAcadObject
	{
		string Handle { get; }
		string ObjectName { get; }
		long ObjectID { get; }
		object Application { get; }
		AcadDatabase Database { get; }
		bool HasExtensionDictionary { get; }
		long OwnerID { get; }
		object Document { get; }
		string Name { get; set; }
		string ConfigName { get; set; }
		string CanonicalMediaName { get; set; }
		AcPlotPaperUnits PaperUnits { get; set; }
		bool PlotViewportBorders { get; set; }
		bool ShowPlotStyles { get; set; }
		AcPlotRotation PlotRotation { get; set; }
		bool CenterPlot { get; set; }
		bool PlotHidden { get; set; }
		AcPlotType PlotType { get; set; }
		string ViewToPlot { get; set; }
		bool UseStandardScale { get; set; }
		AcPlotScale StandardScale { get; set; }
		bool ScaleLineweights { get; set; }
		bool PlotWithLineweights { get; set; }
		bool PlotViewportsFirst { get; set; }
		string StyleSheet { get; set; }
		object PlotOrigin { get; set; }
		bool PlotWithPlotStyles { get; set; }
		bool ModelType { get; }
		
		[DispId(1026)]
		void GetXData(string AppName, out object XDataType, out object XDataValue);

		[DispId(1027)]
		void SetXData(object XDataType, object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[DispId(1141)]
		[TypeLibFunc((short)64)]
		void Erase();

		/// <summary>
		/// The custom scale is read and written as a separate numerator and denominator pair
		/// through out parameters, not as a single ratio.
		/// </summary>
		[DispId(17)]
		void GetCustomScale(out double Numerator, out double Denominator);

		[DispId(18)]
		void SetCustomScale(double Numerator, double Denominator);

		[DispId(26)]
		void GetPaperMargins(out object LowerLeft, out object UpperRight);

		[DispId(28)]
		void GetPaperSize(out double Width, out double Height);

		[DispId(31)]
		void GetWindowToPlot(out object LowerLeft, out object UpperRight);

		/// <summary>
		/// Both corners pass as VARIANTs, so the server checks their shape when the call runs.
		/// </summary>
		[DispId(32)]
		void SetWindowToPlot(object LowerLeft, object UpperRight);

		[DispId(35)]
		void CopyFrom(AcadPlotConfiguration pPlotConfig);

		/// <summary>
		/// The name lists come back as object, so callers must cast the VARIANT.
		/// RefreshPlotDeviceInfo exists so that the server can update device data before these
		/// lists are read.
		/// </summary>
		[DispId(36)]
		object GetCanonicalMediaNames();
		
		[DispId(37)]
		object GetPlotDeviceNames();

		[DispId(38)]
		object GetPlotStyleTableNames();

		[DispId(39)]
		void RefreshPlotDeviceInfo();

		[DispId(40)]
		string GetLocaleMediaName(string Name);
    }
}
