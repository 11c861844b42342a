/*
 * Declares the COM interface for a manager object that creates, opens, finds, enumerates and
 * closes sheet set databases, and that maps a drawing and layout back to the database plus its
 * sheet set or sheet. As in the other interfaces, member order sets the vtable slots.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces23
{
    [Guid("9890DE7F-FC78-416F-8F9B-397F38CF912F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmSheetSetMgr
    {
        /// <summary>
        /// C# writes optional values into each call site when the caller is built, so a changed
        /// default here only reaches callers that are rebuilt.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase CreateDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename, [In] [MarshalAs(UnmanagedType.BStr)] string templatefilename = "", [In] bool bAlwaysCreate = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase OpenDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename, [In] bool bFailIfAlreadyOpen = true);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase FindOpenDatabase([In] [MarshalAs(UnmanagedType.BStr)] string filename);

        void CloseAll();

        void Close([In] [MarshalAs(UnmanagedType.Interface)] AcSmDatabase db);

        int Register([In] [MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        void Unregister([In] int cookie);

        /// <summary>
        /// Two results come back: the database as the return value and the sheet set through the
        /// out parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetParentSheetSet([In] [MarshalAs(UnmanagedType.BStr)] string dwg, [In] [MarshalAs(UnmanagedType.BStr)] string layout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheetSet sheetSet);

        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetSheetFromLayout([In] [MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbLayout, [MarshalAs(UnmanagedType.Interface)] out AcSmSheet sheet);

        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumDatabase GetDatabaseEnumerator();
    }
}
