/*
 * Declares the COM interface with the Guid below, through which .NET code calls a native database
 * object directly, with no managed logic of its own. The order of declarations is the order of
 * native vtable slots, so members cannot be reordered, inserted or dropped without shifting later
 * calls onto the wrong native method. Strings travel as BSTRs and arrays as SAFEARRAYs of
 * IUnknown. Since PreserveSig is not set, each method's native HRESULT is checked by the runtime:
 * a failure is thrown as an exception, and the C# return value is the native retval out-parameter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// The Guid must equal the native IID, because casting a COM object to this interface makes the
    /// runtime QueryInterface for it; InterfaceIsIUnknown means slots start right after the three
    /// IUnknown methods, with no IDispatch slots.
    /// </summary>
    [Guid("D36738FC-9364-43E9-BE78-865E87B32661")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// FHidden only mirrors the type library's hidden flag; it changes nothing about how the
        /// call is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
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
        /// The SAFEARRAY of IUnknown comes back as a System.Array of object references, so each
        /// element must be cast to the interface the caller needs.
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
        /// Called without an argument, the literal string "0" is passed, not null or an empty
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFromFile([In] [MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In] [MarshalAs(UnmanagedType.BStr)] string newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTemplateDstFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSet GetSheetSet();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockDb([In] [MarshalAs(UnmanagedType.IUnknown)] object pObject);

        /// <summary>
        /// LockDb and UnlockDb take the same kind of IUnknown object; an UnlockDb call that omits
        /// bCommit passes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockDb([In] [MarshalAs(UnmanagedType.IUnknown)] object pObject, [In] bool bCommit = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmLockStatus GetLockStatus();

        /// <summary>
        /// One call fills both out strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr)] out string pstrUserName, [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);

        /// <summary>
        /// Besides the returned id, an int is handed back through idcookie; RegisterOwner takes an
        /// int of that name together with an object and its owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetNewObjectId([In] [MarshalAs(UnmanagedType.BStr)] string hand, out int idcookie);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterOwner([In] int idcookie, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumPersist GetEnumerator();

        /// <summary>
        /// Register returns an int, and Unregister takes an int cookie; keep the value from
        /// Register to pass to Unregister.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register([In] [MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);

        /// <summary>
        /// ComAliasName only records the type library's name for the enum; the value is marshalled
        /// as a plain AcSmEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In] [ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist FindObject([In] [MarshalAs(UnmanagedType.BStr)] string hand);

        /// <summary>
        /// Takes an AcadObject from the Mirilix.Interop.acad interop namespace and returns its
        /// SAFEARRAY of IUnknown as a System.Array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
        Array FindAcDbObjectReferences([In] [MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateInMemoryDwgHints();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsTemporary();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetIsTemporary();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDbVersion();
    }
}
