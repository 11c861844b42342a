/*
 * Declares the COM interface of the manager that creates, opens, finds and closes sheet set
 * databases and registers event handlers. It restates no base members, so its vtable order is just
 * declaration order, and reordering members changes which native slot each call reaches.
 */
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces243
{
    //
    // Summary:
    //     This interface should be implemented by an object representing Sheet Set Manager.
    [ComImport]
    [Guid("FF31D373-6F52-4E66-AFA3-2547DA803079")]
    [InterfaceType(1)]
    public interface IAcSmSheetSetMgr
    {
        /// <summary>
        /// The default values for the template name and the always-create flag are compiled into
        /// each caller, so callers that were already built keep the old values if these defaults
        /// change.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase CreateDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In][MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase OpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase FindOpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename);

        void CloseAll();

        void Close([In][MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

        int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// The database comes back as the return value and the sheet set through the out parameter;
        /// GetSheetFromLayout below follows the same pattern for a sheet.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetParentSheetSet([In][MarshalAs(UnmanagedType.BStr)] string dwg, [In][MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheetSet sheetSet);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetSheetFromLayout([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumDatabase GetDatabaseEnumerator();
    }
}
