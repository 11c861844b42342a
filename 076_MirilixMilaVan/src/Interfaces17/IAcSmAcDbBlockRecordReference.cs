/*
 * Declares a COM interface, bound by its GUID, for a persisted sheet set reference that stores a
 * file name, a drawing object handle, a name and an owner handle. A ComImport interface based on
 * IUnknown does not take its base interfaces' members into its vtable, so every inherited method
 * is declared again here. The order of declarations must follow the native vtable slot order;
 * inserting, removing or reordering a member shifts every later slot and makes calls hit the wrong
 * native method. Strings cross the boundary as BSTRs and object arguments as COM interface
 * pointers.
 */
namespace Mirilix.MilaVan.Interfaces17
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Mirilix.Interop.acad;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FC5EB0E8-DD68-4F17-9E39-C94C85D75F7A")]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// FHidden only hides GetClassID from type-library browsing; it still takes its vtable
        /// slot, so it must stay first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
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
        /// <summary>
        /// The objects come back as a SAFEARRAY of IUnknown pointers, surfaced as an untyped
        /// System.Array whose elements callers must cast one by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([Out, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([MarshalAs(UnmanagedType.BStr), In] string pValue);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetFileName();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string ResolveFileName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetAcDbHandle();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();
        /// <summary>
        /// Takes a live drawing object as an interface pointer, whereas SetAcDbHandle takes the
        /// handle as a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetOwnerAcDbHandle();
    }
}
