/*
 * Declares a dual COM interface for saving, restoring, renaming, deleting, importing and exporting
 * named layer states. It derives from no other interface, so its own members alone fill the vtable
 * in the order shown. SetDatabase supplies the AcadDatabase the states belong to. A layer state
 * mask is available both as the Mask property and as the eMask argument of Save.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("42344E80-3558-49CD-A738-5602E8B4306A")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAcadLayerStateManager
    {
        AcLayerStateMask Mask { get; set; }

        [DispId(1610743808)]
        void SetDatabase([In] AcadDatabase iHostDb);

        [DispId(1610743811)]
        void Save([In] string bsName, [In] AcLayerStateMask eMask);

        [DispId(1610743812)]
        void Restore([In] string bsName);

        [DispId(1610743813)]
        void Delete([In] string bsName);

        [DispId(1610743814)]
        void Rename([In] string bsName, [In] string bsNewName);

        [DispId(1610743815)]
        void Import([In] string bsFilename);

        [DispId(1610743816)]
        void Export([In] string bsName, [In] string bsFilename);
    }
}
