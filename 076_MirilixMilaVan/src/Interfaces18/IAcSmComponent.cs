/*
 * Binds the COM interface that IAcSmCalloutBlocks builds on, extending IAcSmPersist with a name, a
 * description and an AcSmCustomPropertyBag, each read or written as a BSTR or an interface
 * pointer. Its twelve inherited members are redeclared with new in the native order so that the
 * five added after them land in the right vtable slots.
 */
namespace Mirilix.MilaVan.Interfaces18 {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


[ComImport()]
[Guid("AB0090EB-E63E-408F-B6B4-41B9C4D96078")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcSmComponent : IAcSmPersist {

    /// <summary>
    /// GetClassID returns the Guid through the retval slot, and the TypeLibFunc attribute on it
    /// records type library flags without changing how the call is made.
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

    /// <summary>
    /// Derived interfaces such as IAcSmCalloutBlocks redeclare these five in this same order right
    /// after GetDirectlyOwnedObjects, so any change here has to be repeated there.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDesc();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmCustomPropertyBag GetCustomPropertyBag();
}
}
