/*
 * Declares the IUnknown-based COM interface whose twelve methods, in this order, are restated at
 * the start of IAcSmPublishOptions and IAcSmNamedAcDbObjectReference. Changing the order here
 * without the same change there puts their vtables out of step with the native objects. Load and
 * Save take an AcSmDSTFiler, not an IAcSmFiler.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces19
{
  [Guid("469685E5-9218-45F5-B513-A9C877091DFB")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmPersist
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    Guid GetClassID();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetTypeName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmPersist GetOwner();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmObjectId GetObjectId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Clear();

    /// <summary>
    /// Elements come back as a SAFEARRAY of IUnknown pointers and surface as objects in a
    /// System.Array. Casting each one to the needed interface queries the native object.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
  }
}
