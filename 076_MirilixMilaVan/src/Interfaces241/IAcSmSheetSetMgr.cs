/*
 * Declares the COM interface through which managed code reaches the sheet-set manager, which
 * creates, opens, finds and closes sheet-set databases and looks them up from a drawing and
 * layout. Calls bind through the IID in the Guid attribute and go by vtable slot in declaration
 * order. The interface declares no base interface, so its members carry no new.
 */
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces241
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("FF31D373-6F52-4E66-AFA3-2547DA803079")]
    [ComImport]
    public interface IAcSmSheetSetMgr
    {
        /// <summary>
        /// The defaults are applied by the C# compiler at the call site. A caller that omits them
        /// passes an empty template name and true for bAlwaysCreate.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase CreateDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In][MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

        /// <summary>
        /// bFailIfAlreadyOpen works like the defaults noted above: omitting it compiles true into
        /// the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase OpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase FindOpenDatabase([In][MarshalAs(UnmanagedType.BStr)] string filename);

        void CloseAll();

        void Close([In][MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

        int Register([In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// The database is the return value while the sheet set arrives through the out parameter,
        /// so both must be read after the call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetParentSheetSet([In][MarshalAs(UnmanagedType.BStr)] string dwg, [In][MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface), Out] out AcSmSheetSet sheetSet);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetSheetFromLayout([In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface), Out] out AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumDatabase GetDatabaseEnumerator();
    }
}
