/*
 * Declares the IUnknown-based COM interface used to create, open, find, enumerate and close
 * sheet-set databases and to locate the sheet set or sheet behind a drawing layout. It inherits
 * from no other interface, so its vtable slots follow declaration order alone. A failing HRESULT
 * turns into an exception because no method uses PreserveSig.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces242
{
    [Guid("FF31D373-6F52-4E66-AFA3-2547DA803079")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetSetMgr
    {
        /// <summary>
        /// The default parameter values exist only for C# callers. Native code always receives
        /// whatever the caller passes, so an empty template name is sent literally when the caller
        /// omits it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase CreateDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename, [In] [MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

        /// <summary>
        /// As with CreateDatabase, the C# compiler fills in the default true for bFailIfAlreadyOpen
        /// at each call site.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase OpenDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase FindOpenDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename);

        void CloseAll();

        void Close([In] [MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

        /// <summary>
        /// The returned cookie is the only handle Unregister accepts, so it must be kept for as
        /// long as the handler stays registered.
        /// </summary>
        int Register([In] [MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// One native call yields both the database, as the return value, and the sheet set,
        /// through the out parameter. GetSheetFromLayout follows the same pattern for a sheet.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetParentSheetSet([In] [MarshalAs(UnmanagedType.BStr)] string dwg, [In] [MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheetSet sheetSet);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetSheetFromLayout([In] [MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumDatabase GetDatabaseEnumerator();
    }
}
