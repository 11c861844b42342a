/*
 * Declares the dual COM interface for a single layer: the IAcadObject members come first in slot
 * order, then the layer settings as properties that read and write the COM object directly.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("57995A1E-64DB-4C6C-8155-1F9E6FB608E2")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLayer : IAcadObject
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
        /// The layer's colour uses AcColor, while the entity interfaces use ACAD_COLOR. TrueColor
        /// exposes the colour as an AcadAcCmColor object alongside it.
        /// </summary>
        AcColor color { get; set; }
        AcadAcCmColor TrueColor { get; set; }
        bool Freeze { get; set; }
        bool LayerOn { get; set; }
        string Linetype { get; set; }
        bool Lock { get; set; }
        string Name { get; set; }
        bool Plottable { get; set; }
        bool ViewportDefault { get; set; }
        string PlotStyleName { get; set; }
        ACAD_LWEIGHT Lineweight { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Used has no setter, unlike the settings around it.
        /// </summary>
        bool Used { get; }
        string Material { get; set; }

        [DispId(1026)]
        new void GetXData([In] string AppName, [Out] out object XDataType, [Out] out object XDataValue);

        [DispId(1027)]
        new void SetXData([In] object XDataType, [In] object XDataValue);

        [DispId(1028)]
        new void Delete();

        [DispId(1033)]
        new AcadDictionary GetExtensionDictionary();

        /// <summary>
        /// Erase keeps DispId 1141 as in the other interfaces. FHidden only hides it from browsers.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1141)]
        new void Erase();
    }
}
