/*
 * Declares the COM interface for a persistable object that holds a file name. Its vtable begins
 * with the same twelve members, in the same order, that open IAcSmDatabase, followed by the
 * file-name calls. Each call goes to the native object, and a failing HRESULT is thrown as a
 * COMException.
 */
namespace Mirilix.MilaVan.Interfaces241
{
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Each declaration position maps to a fixed native vtable slot. The shared prefix must stay
/// identical to IAcSmDatabase's, and the file-name members must stay after it.
/// </summary>
[ComImport, Guid("3F245520-4A52-4761-A6D6-626D6C000B2A"), InterfaceType((short) 1)]
public interface IAcSmFileReference : IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// SetFileName and GetFileName pass the stored name as BSTR strings. ResolveFileName takes
        /// no argument and returns its own BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetFileName();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string ResolveFileName();
    }
}
