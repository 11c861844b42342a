/*
 * Declares the managed binding to a COM interface, identified by the GUID below, whose objects are
 * reached through IUnknown only. Calls made through it go straight to the native vtable in
 * declaration order. The inherited members come first again, marked new, and then the five members
 * of its own: two exchange a handle string, one returns an AcSmAcDbDatabase, one accepts an
 * AcadObject, and one takes an AcadDatabase and returns a string. Strings cross as BSTRs, and
 * failing HRESULTs surface as exceptions.
 */
namespace Mirilix.MilaVan.Interfaces18 {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


/// <summary>
/// Casting a COM object to this type makes the runtime query it for this GUID, and an object that
/// does not answer to it gives an InvalidCastException.
/// </summary>
[ComImport()]
[Guid("CA7D2735-3B04-408D-A995-9A536F23D196")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcSmAcDbObjectReference : IAcSmFileReference, IAcSmPersist {

    /// <summary>
    /// The redeclared members fill the slots after IUnknown's three, so reordering, dropping or
    /// inserting any member here shifts every later slot and makes calls land on the wrong native
    /// method.
    /// </summary>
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
    /// Members from here on are new to this interface and occupy the slots that follow
    /// ResolveFileName.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetAcDbHandle();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmAcDbDatabase GetAcSmAcDbDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

    /// <summary>
    /// Only the AcadDatabase goes in, as an interface pointer, and the result comes back as a BSTR
    /// that the marshaller turns into a managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);
}
}
