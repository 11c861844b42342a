/*
 * Declares the managed face of a COM dual interface identified by the GUID below. Casting a
 * runtime callable wrapper to this type triggers QueryInterface for that GUID. The runtime
 * implements every method by calling the corresponding native vtable entry. It throws for an error
 * HRESULT and returns the [out, retval] value. Position decides which native entry a call reaches,
 * so members must stay in this order.
 */
namespace Mirilix.MilaVan.Interfaces23
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Mirilix.Interop.acad;

    /// <summary>
    /// Every inherited member appears again because .NET COM interop does not map a base
    /// interface's methods into a derived interface's vtable. The twenty entries of
    /// IAcSmAcDbObjectReference come first, in order, and four named-object entries follow.
    /// </summary>
    [ComImport]
    [Guid("D366DB8B-2B90-494A-8B9B-3264C498ED72")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference
    {
        /// <summary>
        /// Slots 0 to 6 are taken by IUnknown and IDispatch, so this entry is slot 7 and the list
        /// ends at slot 30. TypeLibFunc flag 0x40 is TypeLibFuncFlags.FHidden.
        /// </summary>
        [TypeLibFunc((short)0x40)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        Guid GetClassID();

        /// <summary>
        /// In COM interop, a bool with no MarshalAs is marshaled as a VARIANT_BOOL.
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
        /// The native SAFEARRAY of IUnknown pointers arrives as a managed Array whose elements wrap
        /// native objects.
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
        /// Takes an interface pointer and returns a BSTR; a null BSTR comes back as a null string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject(
            [In]
            [MarshalAs(UnmanagedType.Interface)]
            AcadDatabase pAcDbDatabase);

        /// <summary>
        /// This entry and the three after it fill slots 27 to 30, after the twenty shared entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SetOwnerAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

        /// <summary>
        /// This entry is slot 30, the final entry. A member added anywhere above it would shift it
        /// to a different native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }
}
