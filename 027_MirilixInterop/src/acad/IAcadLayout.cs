/*
 * Declares the dual COM interface for a layout, which extends the plot-configuration interface
 * with a name, a block and a tab position. Both the IAcadObject and the IAcadPlotConfiguration
 * members are redeclared with new in slot order, so plot settings can be used through this
 * interface without casting to the base. Several plot values come back as out-parameter pairs
 * rather than return values.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("7A524437-AD0E-48C6-BC94-98BC85368BD8")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLayout : IAcadPlotConfiguration, IAcadObject
    {
        new string Handle { get; }
        new string ObjectName { get; }
        new long ObjectID { get; }
        new object Application { get; }
        new AcadDatabase Database { get; }
        new bool HasExtensionDictionary { get; }
        new long OwnerID { get; }
        new object Document { get; }

        /// <summary>
        /// Name has no new modifier yet sits among the redeclared plot settings. Its position fixes
        /// a vtable slot, so it must stay exactly here.
        /// </summary>
        string Name { get; set; }
        new string ConfigName { get; set; }
        new string CanonicalMediaName { get; set; }
        new AcPlotPaperUnits PaperUnits { get; set; }
        new bool PlotViewportBorders { get; set; }
        new bool ShowPlotStyles { get; set; }
        new AcPlotRotation PlotRotation { get; set; }
        new bool CenterPlot { get; set; }
        new bool PlotHidden { get; set; }
        new AcPlotType PlotType { get; set; }
        new string ViewToPlot { get; set; }
        new bool UseStandardScale { get; set; }
        new AcPlotScale StandardScale { get; set; }
        new bool ScaleLineweights { get; set; }
        new bool PlotWithLineweights { get; set; }
        new bool PlotViewportsFirst { get; set; }
        new string StyleSheet { get; set; }
        new object PlotOrigin { get; set; }
        new bool PlotWithPlotStyles { get; set; }
        new bool ModelType { get; }
        AcadBlock Block { get; }
        int TabOrder { get; set; }

        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1141)]
        new void Erase();

        /// <summary>
        /// The custom scale is read and written as two numbers rather than one ratio; for example,
        /// a 1:50 scale is Numerator 1 and Denominator 50.
        /// </summary>
        [DispId(17)]
        new void GetCustomScale([Out] out double Numerator, [Out] out double Denominator);

        [DispId(18)]
        new void SetCustomScale([In] double Numerator, [In] double Denominator);

        /// <summary>
        /// The margins and the plot window each come back as two corner points in object VARIANTs.
        /// SetWindowToPlot takes the same two-corner shape that GetWindowToPlot returns.
        /// </summary>
        [DispId(26)]
        new void GetPaperMargins([Out] out object LowerLeft, [Out] out object UpperRight);

        [DispId(28)]
        new void GetPaperSize([Out] out double Width, [Out] out double Height);

        [DispId(31)]
        new void GetWindowToPlot([Out] out object LowerLeft, [Out] out object UpperRight);

        [DispId(32)]
        new void SetWindowToPlot([In] object LowerLeft, [In] object UpperRight);

        /// <summary>
        /// CopyFrom takes an AcadPlotConfiguration, so settings can be copied into this layout from
        /// a separate configuration object.
        /// </summary>
        [DispId(35)]
        new void CopyFrom([In] AcadPlotConfiguration pPlotConfig);

        /// <summary>
        /// The Get…Names methods return their lists as object, which the caller unpacks.
        /// </summary>
        [DispId(36)]
        new object GetCanonicalMediaNames();

        [DispId(37)]
        new object GetPlotDeviceNames();

        [DispId(38)]
        new object GetPlotStyleTableNames();

        [DispId(39)]
        new void RefreshPlotDeviceInfo();

        [DispId(40)]
        new string GetLocaleMediaName([In] string Name);
    }
}
