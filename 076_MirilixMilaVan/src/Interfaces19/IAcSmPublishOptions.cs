/*
 * Declares an IUnknown-based COM interface extending IAcSmPersist with a default output directory
 * held as an IAcSmFileReference. It also adds five boolean options and two AcSmCustomPropertyBag
 * slots for unrecognized data and sections. Each option is a pair of adjacent Get and Set methods.
 * The native object is reached only by slot position, so the pairs must keep this place and
 * sequence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces19
{
  [Guid("EE4379DA-EC14-4878-907C-C0AB08A7B1B0")]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmPublishOptions : IAcSmPersist
  {
    /// <summary>
    /// The twelve members marked new, up to GetDirectlyOwnedObjects, restate IAcSmPersist in its
    /// own order, because .NET does not add a base interface's slots to a derived interop
    /// interface. They must come before the members this interface adds.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    new Guid GetClassID();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetTypeName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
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
    /// The directory comes back as an interface pointer, not a string. The same interface type is
    /// passed to SetDefaultOutputdir.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmFileReference GetDefaultOutputdir();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDefaultOutputdir([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pValue);

    /// <summary>
    /// Each getter returns its flag as the native call's out value, and each setter passes it in. A
    /// failing HRESULT from either throws instead of yielding false.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetDwfType();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDwfType([In] bool value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetPromptForName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetPromptForName([In] bool value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetUsePassword();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetUsePassword([In] bool value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetPromptForPassword();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetPromptForPassword([In] bool value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetLayerInfo();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetLayerInfo([In] bool value);

    /// <summary>
    /// The bag types are classes passed as interface pointers, so SetUnrecognizedData and
    /// SetUnrecognizedSections hand the native object a COM reference to the bag.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmCustomPropertyBag GetUnrecognizedData();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetUnrecognizedData([In] [MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag bag);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmCustomPropertyBag GetUnrecognizedSections();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetUnrecognizedSections([In] [MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag sectionArray);
  }
}
