/*
 * Declares an IUnknown-based COM interface of six methods: a BSTR handle, the AcSmDatabase, the
 * IAcSmPersist it points to and its owner, a comparison with another IAcSmObjectId, and a validity
 * test, both bools via default COM Boolean marshaling.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces19
{
  [Guid("7710CAE5-8C4B-40BC-A542-CEBFECCAEBF4")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmObjectId
  {
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetHandle();

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmPersist GetPersistObject();

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmPersist GetOwner();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsEqual([In] [MarshalAs(UnmanagedType.Interface)] IAcSmObjectId pId);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsValid();
  }
}
