/*
 * Exposes to .NET a COM dual interface so that managed code can call the native object behind a
 * runtime callable wrapper. A cast performs QueryInterface with this interface's GUID. Each method
 * is implemented by the runtime as a call through the native vtable; an error HRESULT is thrown as
 * an exception, and an [out, retval] value becomes the return value. Entries are bound by
 * position, so the order below must match the native layout exactly.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Mirilix.Interop.acad;

    /// <summary>
    /// The base interface's members are listed again because .NET COM interop does not give a
    /// derived interface's vtable any slots for its base's members. IAcSmAcDbBlockRecordReference,
    /// IAcSmAcDbLayoutReference and IAcSmAcDbViewReference repeat these twenty entries first, in
    /// this order.
    /// </summary>
    [ComImport]
    [Guid("76B8A79C-628D-417A-BB5C-83AEFD5B6C03")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmAcDbObjectReference : IAcSmFileReference
    {
        /// <summary>
        /// After IUnknown's three slots and IDispatch's four, this entry lands in slot 7, and
        /// ResolveAcDbObject ends the list at slot 26. Flag 0x40 is TypeLibFuncFlags.FHidden.
        /// </summary>
        [TypeLibFunc((short)0x40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        Guid GetClassID();

        /// <summary>
        /// The bool is marshaled as a VARIANT_BOOL because no MarshalAs overrides the COM default.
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
        /// On return, the native SAFEARRAY of IUnknown pointers is converted into a managed Array
        /// of wrapper objects.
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

        /// <summary>
        /// The handle is passed as a BSTR, and a null string is sent as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        /// <summary>
        /// The result is an interface pointer that the marshaler wraps as AcSmAcDbDatabase.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadObject pAcDbObject);

        /// <summary>
        /// This is the last of the twenty shared entries, at slot 26. Its database argument goes
        /// across as an interface pointer, and its string result comes back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadDatabase pAcDbDatabase);
    }
}
