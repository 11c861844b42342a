/*
 * Declares a COM interface reached by casting a COM object wrapper, which queries for the IID in
 * the Guid attribute. The shared component members come first and their order fixes the vtable
 * slots. After them come an enumerator accessor, a creation call, a removal call and a
 * default-category accessor. Strings cross as BSTRs and objects as interface pointers. A failing
 * HRESULT from any call is raised as an exception, and each declared return value is the native
 * out result.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.MilaVan.Interfaces231
{
  /// <summary>
  /// The Guid is the IID queried on cast; objects that do not answer it make the cast throw
  /// InvalidCastException.
  /// </summary>
  [Guid("BA6B10E2-A5FF-479C-A6FA-F4B955FE7F97"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmViewCategories : IAcSmComponent, IAcSmPersist
  {
    /// <summary>
    /// Hidden only from type-library browsers; its slot position still matters for every method
    /// after it.
    /// </summary>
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
    /// The returned enumerator is a COM interface pointer wrapped for managed use, not a managed
    /// IEnumerator, so a foreach loop cannot iterate it directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumViewCategory GetEnumerator();

    /// <summary>
    /// Three BSTR parameters go across in declared order, and since all are strings, a reordering
    /// would still compile but exchange name, description and id on the native side.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmViewCategory CreateViewCategory([In] [MarshalAs(UnmanagedType.BStr)] string name, 
      [In] [MarshalAs(UnmanagedType.BStr)] string desc, 
      [In] [MarshalAs(UnmanagedType.BStr)] string id);

    /// <summary>
    /// Takes the category as an interface pointer of the concrete type returned by the creation
    /// method above, so a result from that call can be passed straight back here.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveViewCategory([In] [MarshalAs(UnmanagedType.Interface)] AcSmViewCategory viewCat);

    /// <summary>
    /// Returns an interface pointer wrapped for managed use; a failing HRESULT raises an exception
    /// instead of producing a result.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmViewCategory GetDefaultViewCategory();
  }
}
