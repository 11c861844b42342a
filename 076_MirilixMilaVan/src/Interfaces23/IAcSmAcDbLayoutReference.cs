/*
 * Gives .NET code typed access, through COM interop, to a native object that implements the
 * interface with the GUID below. The runtime supplies each method body and forwards the call to
 * the matching vtable entry. A failed HRESULT is raised as an exception, and any [out, retval]
 * result is returned directly. The declaration order must mirror the native vtable, because calls
 * are bound by slot position rather than by name.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Mirilix.Interop.acad;

    /// <summary>
    /// The inherited members are repeated here because a COM-imported interface in .NET does not
    /// lay out its base interface's methods in its own vtable. The list copies
    /// IAcSmAcDbObjectReference's twenty entries in order and then adds four named-object entries.
    /// </summary>
    [ComImport]
    [Guid("5BDAF30D-B56A-44A4-BDC5-F1D0AFC4239D")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference
    {
        /// <summary>
        /// IUnknown and IDispatch fill slots 0 to 6 of a dual interface, so this is slot 7. The
        /// last entry, GetOwnerAcDbHandle, is slot 30. Flag 0x40 is TypeLibFuncFlags.FHidden, which
        /// hides the entry in type-library browsers.
        /// </summary>
        [TypeLibFunc((short)0x40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        Guid GetClassID();

        /// <summary>
        /// Without MarshalAs, COM interop reads this result as a VARIANT_BOOL.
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
        /// The SAFEARRAY of VT_UNKNOWN elements is converted into a managed Array of runtime
        /// callable wrappers.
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

        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper of type
        /// AcSmAcDbDatabase.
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
        /// The result crosses as a BSTR, and a null BSTR arrives as a null string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadDatabase pAcDbDatabase);

        /// <summary>
        /// This and the next three entries take slots 27 to 30. Moving any of them would send calls
        /// to the wrong native method.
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
