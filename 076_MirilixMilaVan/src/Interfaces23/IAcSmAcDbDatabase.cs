/*
 * Declares a COM dual interface with two getters that expose the same database in two forms: an
 * AcadDatabase interface wrapper and a raw native pointer.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Mirilix.Interop.acad;

    // ReSharper disable once InconsistentNaming
    [ComImport]
    [Guid("ED6003FD-8F04-4D45-BE48-D065CEEEEDA3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmAcDbDatabase
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcadDatabase GetIAcadDatabase();

        /// <summary>
        /// The marshaler neither converts nor reference-counts an IntPtr, so callers receive a bare
        /// address.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        IntPtr GetAcDbDatabase();
    }
}
