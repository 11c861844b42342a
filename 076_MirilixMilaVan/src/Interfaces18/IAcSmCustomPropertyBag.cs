/*
 * Binds a COM interface that adds named properties to the IAcSmPersist members. GetProperty and
 * SetProperty exchange an AcSmCustomPropertyValue under a BSTR name, and GetPropertyEnumerator
 * returns an IAcSmEnumProperty. The twelve redeclared members keep the base layout, so these three
 * occupy the slots that follow.
 */
namespace Mirilix.MilaVan.Interfaces18 {
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


[ComImport()]
[Guid("0B719468-AB2B-4645-BDBD-C9C872DDFFAF")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcSmCustomPropertyBag : IAcSmPersist {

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
    /// A failing HRESULT raises an exception, so a null result can only come from the native side
    /// returning a null pointer together with success.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmCustomPropertyValue GetProperty([In, MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// Both arguments are marked In only, so the marshaller passes nothing back into the caller's
    /// name or value after the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string name, [In, MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyValue value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumProperty GetPropertyEnumerator();
}
}
