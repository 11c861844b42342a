/*
 * Declares a COM interface that managed code reaches through a native vtable instead of managed
 * dispatch. A caller casts a COM object wrapper to this type, and the runtime queries for the IID
 * in the Guid attribute. Each call then goes to the slot matching the method's position. COM
 * interop builds an IUnknown-based interface's vtable only from the members declared in it, in
 * order, so the members that share names with the other interfaces here are written out again and
 * must keep this sequence. Without PreserveSig, a failing HRESULT becomes an exception, and each
 * return value is the native out result.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Mirilix.Interop.acad;
namespace Mirilix.MilaVan.Interfaces231
{
  /// <summary>
  /// The Guid is the IID used for QueryInterface when casting to this interface, so changing it
  /// makes the cast throw InvalidCastException on objects that only answer the declared IID.
  /// </summary>
  [Guid("9832213F-D0A1-4213-BCE1-504C3D481059"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmSheetViews : IAcSmComponent, IAcSmPersist
  {
    /// <summary>
    /// FHidden only hides the method from type-library browsers; it still occupies its vtable slot
    /// and must stay first so later slots do not shift.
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

    /// <summary>
    /// The marshaler turns the returned BSTR into a managed string and frees the native buffer, so
    /// callers never release it themselves.
    /// </summary>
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
    /// The native SAFEARRAY of IUnknown pointers comes back as a managed Array whose elements are
    /// object wrappers and must be cast to a specific interface before use.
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

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumSheetView GetEnumerator();

    /// <summary>
    /// Both arguments cross as COM interface pointers in declared order, and the second is the only
    /// parameter here typed from the imported acad namespace.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Sync([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayout, [In] [MarshalAs(UnmanagedType.Interface)] AcadDatabase pXDb);
  }
}
