/*
 * Declares a COM interface that managed code uses to drive a native database object. It covers
 * persistence through a filer and a dirty flag, name, description and file names, locking,
 * object-id allocation with owner registration, event-handler registration and notification, and
 * object lookups. Each call goes through the runtime to the native object. The interface is
 * ComImport and does not use PreserveSig, so a failing HRESULT is thrown as a COMException instead
 * of being returned.
 */
namespace Mirilix.MilaVan.Interfaces241
{
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

/// <summary>
/// Declaration order is the native vtable order. The members shared with the base interfaces are
/// declared again here, ahead of the database's own members, because COM interop does not place
/// base-interface methods in a derived interface's vtable. Inserting, removing or reordering any
/// member moves every later call onto the wrong native slot.
/// </summary>
[ComImport, Guid("D36738FC-9364-43E9-BE78-865E87B32661"), InterfaceType((short) 1)]
public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
{
    /// <summary>
    /// TypeLibFunc 0x40 is the hidden flag, so type-library browsers leave this member out. It
    /// still takes a vtable slot and must stay in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)]
    Guid GetClassID();
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetIsDirty();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetTypeName();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmPersist GetOwner();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmDatabase GetDatabase();
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmObjectId GetObjectId();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Clear();
    /// <summary>
    /// The native side fills a SAFEARRAY of IUnknown pointers, and the marshaller turns it into a
    /// managed Array of wrappers. The array comes back through the out parameter rather than as the
    /// return value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetName();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetDesc();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmCustomPropertyBag GetCustomPropertyBag();
    /// <summary>
    /// The default "0" is compiled into each call site. A caller that omits the argument therefore
    /// passes that literal string, and the native side never sees a missing argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void LoadFromFile([In, MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetFileName();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string newVal);
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetTemplateDstFileName();
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmSheetSet GetSheetSet();
    /// <summary>
    /// The object is marshalled as a plain IUnknown pointer, so any COM-visible object can be
    /// passed. UnlockDb takes the same kind of argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void LockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject);
    /// <summary>
    /// bCommit defaults to true at the call site, so UnlockDb(obj) sends true.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void UnlockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject, [In] bool bCommit=true);
    [MethodImpl(MethodImplOptions.InternalCall)]
    AcSmLockStatus GetLockStatus();
    /// <summary>
    /// Both strings arrive as BSTR out parameters. The marshaller copies them into managed strings
    /// and frees the native BSTRs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr)] out string pstrUserName, [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);
    /// <summary>
    /// Besides returning the new id, the native side writes an int cookie. RegisterOwner takes an
    /// int cookie together with an object and its owner, which ties the two calls together.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmObjectId GetNewObjectId([In, MarshalAs(UnmanagedType.BStr)] string hand, out int idcookie);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void RegisterOwner([In] int idcookie, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmEnumPersist GetEnumerator();
    /// <summary>
    /// Register returns an int and Unregister takes an int cookie, so a caller keeps the value
    /// returned here to hand to Unregister later.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    int Register([In, MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Unregister([In] int cookie);
    /// <summary>
    /// Takes the same event-code and component pair that IAcSmEvents.OnChanged receives.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void NotifyRegisteredEventHandlers([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IAcSmPersist FindObject([In, MarshalAs(UnmanagedType.BStr)] string hand);
    /// <summary>
    /// Hidden like GetClassID. The SAFEARRAY of IUnknown pointers comes back as the return value
    /// here, not through an out parameter as in GetDirectlyOwnedObjects.
    /// </summary>
    [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)]
    [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc((short) 0x40)]
    Array FindAcDbObjectReferences([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
    [MethodImpl(MethodImplOptions.InternalCall)]
    void UpdateInMemoryDwgHints();
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetIsTemporary();
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetIsTemporary();
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetDbVersion();
}
}
