/*
 * Declares the managed view of a COM dual interface, so .NET code can call a native object through
 * its runtime callable wrapper. Casting such a wrapper to this type makes the runtime call
 * QueryInterface with the GUID below. Every method body comes from the runtime, which turns each
 * call into a vtable call. A failing HRESULT becomes an exception, and the native [out, retval]
 * value becomes the return value. The methods are listed in vtable order, so their position, not
 * their names, decides which native entry runs.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Mirilix.Interop.acad;

    /// <summary>
    /// Base-interface members are declared again here because .NET COM interop gives a derived
    /// interface no vtable slots for its base's members. The first twenty entries match
    /// IAcSmAcDbObjectReference in the same order, and four more follow them.
    /// </summary>
    [ComImport]
    [Guid("78E14344-25E9-464A-B59E-B47A8B77CB49")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference
    {
        /// <summary>
        /// In a dual interface, slots 0 to 6 belong to IUnknown and IDispatch, so this entry is
        /// slot 7 and GetOwnerAcDbHandle is slot 30. Inserting or moving a member shifts every
        /// later slot. Flag 0x40 is TypeLibFuncFlags.FHidden.
        /// </summary>
        [TypeLibFunc((short)0x40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        Guid GetClassID();

        /// <summary>
        /// With no MarshalAs, COM interop marshals this bool as a two-byte VARIANT_BOOL, not as a
        /// four-byte Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Load(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Save(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void InitNew(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetOwner(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Clear();

        /// <summary>
        /// The native SAFEARRAY of IUnknown pointers arrives as a managed Array whose elements are
        /// runtime callable wrappers around the native objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetDirectlyOwnedObjects(
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
            out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetFileName([In] [MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadObject pAcDbObject);

        /// <summary>
        /// The database goes across as an interface pointer and the result comes back as a BSTR; a
        /// null BSTR arrives as null, not as an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadDatabase pAcDbDatabase);

        /// <summary>
        /// This entry and the three after it extend the twenty shared entries and sit in slots 27
        /// to 30. Each of their strings crosses as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetOwnerAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }
}
