/*
 * Declares an IUnknown-based COM interface extending IAcSmAcDbObjectReference, IAcSmFileReference
 * and IAcSmPersist. .NET lays out only the members an interop interface itself declares, so
 * inherited ones are restated with new in native order. The twelve IAcSmPersist members come
 * first, then three file-name members, then the handle, database-object, name and owner-handle
 * calls. Moving any declaration shifts every later vtable slot, so calls would reach the wrong
 * native method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces19
{
  [Guid("547BC528-0459-40CB-9113-5DFC5DB40186")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmNamedAcDbObjectReference : IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
  {
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    new Guid GetClassID();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    new string GetTypeName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    new IAcSmPersist GetOwner();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new IAcSmObjectId GetObjectId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Clear();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

    /// <summary>
    /// SetFileName, GetFileName and ResolveFileName are marked new, so they restate members of a
    /// base interface. They sit directly after the twelve persistence slots, and that position is
    /// part of the layout.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetFileName([In] [MarshalAs(UnmanagedType.BStr)] string pValue);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetFileName();

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    new string ResolveFileName();

    /// <summary>
    /// No member from here on is marked new. Handles travel as BSTR strings both into SetAcDbHandle
    /// and SetOwnerAcDbHandle and out of their getters.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetAcDbHandle();

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmAcDbDatabase GetAcSmAcDbDatabase();

    /// <summary>
    /// This argument and ResolveAcDbObject's parameter use types from the Interop.acad namespace,
    /// passed as interface pointers. ResolveAcDbObject returns a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetAcDbObject([In] [MarshalAs(UnmanagedType.Interface)] Interop.acad.AcadObject pAcDbObject);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ResolveAcDbObject([In] [MarshalAs(UnmanagedType.Interface)] Interop.acad.AcadDatabase pAcDbDatabase);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOwnerAcDbHandle([In] [MarshalAs(UnmanagedType.BStr)] string handle);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetOwnerAcDbHandle();
  }
}
