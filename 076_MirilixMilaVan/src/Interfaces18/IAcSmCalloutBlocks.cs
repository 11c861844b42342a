/*
 * Binds a COM interface derived from IAcSmComponent that adds three members for
 * AcSmAcDbBlockRecordReference objects to the inherited component members. Add and Remove each
 * take one such reference as an interface pointer, and GetEnumerator returns an
 * IAcSmEnumAcDbBlockRecordReference. Because the layout is IUnknown-based, the redeclared members
 * reproduce the base slots in order, and the three new members take the slots after
 * GetCustomPropertyBag.
 */
namespace Mirilix.MilaVan.Interfaces18 {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


/// <summary>
/// InterfaceIsIUnknown means the vtable holds only IUnknown's three methods ahead of the ones
/// declared here, with no IDispatch slots in between.
/// </summary>
[ComImport()]
[Guid("B2A60C67-1B86-4E18-AC75-7B8A0AD56260")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcSmCalloutBlocks : IAcSmComponent {

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(64)]
    new Guid GetClassID();

    /// <summary>
    /// Without PreserveSig, the bool is the native method's retval out parameter, marshalled by
    /// default as a VARIANT_BOOL, while the real return value is an HRESULT that throws when it
    /// signals failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    new bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetTypeName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new IAcSmPersist GetOwner();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new IAcSmObjectId GetObjectId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Clear();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetDesc();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new AcSmCustomPropertyBag GetCustomPropertyBag();

    /// <summary>
    /// Add and Remove take the reference as an input interface pointer only, and any failing
    /// HRESULT from them raises an exception instead of returning a code.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Add([In, MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Remove([In, MarshalAs(UnmanagedType.Interface)] AcSmAcDbBlockRecordReference pBlkRef);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumAcDbBlockRecordReference GetEnumerator();
}
}
