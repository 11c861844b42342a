/*
 * Binds a further COM interface that extends IAcSmNamedAcDbObjectReference. The runtime does not
 * take a base interface's slots from its declaration, so every inherited member is listed again
 * with new before the four that are added here. Callers reach the object through IUnknown-based
 * vtable calls in the order written, with each string passed or returned as a BSTR and each object
 * as an interface pointer. SetName and GetName carry one string each, as do SetOwnerAcDbHandle and
 * GetOwnerAcDbHandle.
 */
namespace Mirilix.MilaVan.Interfaces18 {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


/// <summary>
/// The GUID is the interface identifier used when the runtime queries the native object, so it must
/// match the native interface exactly or every cast to this type fails.
/// </summary>
[ComImport()]
[Guid("B6C1B5D6-CA59-4D30-B1E9-4C7083E9F262")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference {

    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(64)]
    new Guid GetClassID();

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

    /// <summary>
    /// The out array is built from a SAFEARRAY of IUnknown pointers, so its elements arrive as COM
    /// objects of no particular interface and must be cast before use.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetFileName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string ResolveFileName();

    /// <summary>
    /// These four redeclarations sit right after ResolveFileName, in the same order as in
    /// IAcSmAcDbObjectReference, and moving them would break that shared layout.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetAcDbHandle();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new AcSmAcDbDatabase GetAcSmAcDbDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

    /// <summary>
    /// The members added by this interface start here, and their order must match the native slots
    /// that follow ResolveAcDbObject.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetOwnerAcDbHandle();
}
}
