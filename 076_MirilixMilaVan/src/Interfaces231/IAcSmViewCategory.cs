/*
 * Declares a COM interface reached by casting a COM object wrapper, which queries for the IID in
 * the Guid attribute. Calls are dispatched through the vtable in declaration order. The shared
 * component members are written out first because COM interop takes the vtable only from members
 * declared here. Two accessors returning further COM interfaces close the list. Each call
 * translates a failing HRESULT into an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.MilaVan.Interfaces231
{
  /// <summary>
  /// Cast targets are checked against this IID through QueryInterface; changing it breaks casts on
  /// objects answering the declared IID.
  /// </summary>
  [Guid("1A9D94B2-93DA-4F6E-903D-BC610A08223C"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmViewCategory : IAcSmComponent, IAcSmPersist
  {
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    Guid GetClassID();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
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
    /// The SAFEARRAY of IUnknown pointers arrives as a managed Array of object wrappers, which
    /// callers cast to concrete interfaces element by element.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDesc();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmCustomPropertyBag GetCustomPropertyBag();

    /// <summary>
    /// The name differs from the enumerator accessor in the view-categories interface, but both
    /// return the same enumerator type, and only slot position decides which native method runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumSheetView GetSheetViewEnumerator();

    /// <summary>
    /// Last slot in the vtable; new members can go only after it without shifting existing calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmCalloutBlocks GetCalloutBlocks();
  }
}
