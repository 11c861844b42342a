/*
 * Declares a COM interface for a database object that can be named, loaded from a file, locked,
 * searched by handle and watched through registered IAcSmEvents handlers. Calls go through runtime
 * COM interop, not managed code. The members marked new restate inherited IAcSmPersist members so
 * that their vtable slots come first, in the order the native side expects. Creating an object id
 * and registering its owner share an int cookie. Registering an event handler returns a second int
 * cookie, which Unregister takes back.
 */
namespace Mirilix.MilaVan.Interfaces243
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;
    using Mirilix.Interop.acad;
    using acadApp=Mirilix.Interop.acad.AcadApplication;
    
    
    /// <summary>
    /// InterfaceType(1) is ComInterfaceType.InterfaceIsIUnknown, so only IUnknown's three methods
    /// come before these members in the vtable, and the members must stay in declaration order. No
    /// member sets PreserveSig, so a failing HRESULT is raised as an exception, and a trailing
    /// retval becomes the return value.
    /// </summary>
    [Guid("D36738FC-9364-43E9-BE78-865E87B32661"), ComImport, InterfaceType(1)]
    public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
    { 
        /// <summary>
        /// TypeLibFunc(64) is the hidden flag. It only marks metadata and does not change how the
        /// call is dispatched.
        /// </summary>
        [TypeLibFunc(64), MethodImpl(MethodImplOptions.InternalCall)]
new  System.Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
new  bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
new  void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
new  void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmDatabase GetDatabase();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        /// <summary>
        /// The SAFEARRAY of IUnknown pointers arrives as a System.Array of runtime-callable
        /// wrappers, so callers cast each element to the interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out System.Array objects);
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
        /// When a C# caller omits the argument, the BSTR passed is the string "0", not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFromFile([In, Optional, DefaultParameterValue("0"), MarshalAs(UnmanagedType.BStr)] string templateDstFileName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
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
        /// pObject is passed as a raw IUnknown pointer, so any COM-visible object can be handed
        /// over. UnlockDb takes the same kind of argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject);
        /// <summary>
        /// Omitting bCommit passes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject, [In, Optional, DefaultParameterValue(true)] bool bCommit);
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmLockStatus GetLockStatus();
        /// <summary>
        /// Both strings are out BSTRs allocated by the native side. The marshaler copies them into
        /// managed strings and frees the originals.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr)] out string pstrUserName, [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);
        /// <summary>
        /// The int written to idcookie matches the name and type of RegisterOwner's first
        /// parameter, which receives it together with the object and its owner.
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
        /// Returns an int cookie of the same type that Unregister takes to remove the handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register([In, MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);
        /// <summary>
        /// Takes the same event code and component pair that IAcSmEvents.OnChanged receives.
        /// ComAliasName only records the enum's type-library name and does not affect marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IAcSmPersist FindObject([In, MarshalAs(UnmanagedType.BStr)] string hand);
        /// <summary>
        /// Hidden through TypeLibFunc(64). Like GetDirectlyOwnedObjects, it returns its matches as
        /// a SAFEARRAY of IUnknown pointers, but as a return value rather than an out parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)]
        [TypeLibFunc(64), MethodImpl(MethodImplOptions.InternalCall)]
        System.Array FindAcDbObjectReferences([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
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
