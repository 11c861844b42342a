/*
 * Declares the COM interface for a file reference object, called straight through to native code
 * with no managed logic of its own. The members from GetClassID to GetDirectlyOwnedObjects appear
 * here in the same order and with the same signatures as in IAcSmDatabase, since each ComImport
 * interface must spell out every slot of its vtable itself. The three file-name members that
 * follow are declared setter first, the reverse of IAcSmDatabase; that order fixes their slots and
 * must not be swapped.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces24
{
    [Guid("3F245520-4A52-4761-A6D6-626D6C000B2A")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmFileReference : IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        /// <summary>
        /// As in IAcSmDatabase, the SAFEARRAY of IUnknown arrives as a System.Array whose elements
        /// must each be cast to the interface needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In] [MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        /// <summary>
        /// Returns a BSTR of its own, separate from GetFileName, and takes no arguments, so
        /// whatever it computes is derived by the native object from its own state.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();
    }
}
