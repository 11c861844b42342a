/*
 * Imports a two-method COM interface that exposes a sheet-set drawing database in two forms. One
 * is the automation database object, and the other is a raw pointer returned as an IntPtr.
 */
using Mirilix.Interop.acad;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [ComImport]
    [Guid("FFA44922-263E-4EF5-AC5C-17D45E34C856")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbDatabase
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDatabase GetIAcadDatabase();

        /// <summary>
        /// The pointer comes back unmarshalled, so the runtime manages no lifetime for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetAcDbDatabase();
    }
}
