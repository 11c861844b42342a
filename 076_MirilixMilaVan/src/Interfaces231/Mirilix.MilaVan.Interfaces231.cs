/*
 * Declares COM interop interfaces for a sheet-set object model, so that managed code can call
 * native components through their vtables. IAcSmDatabase and IAcSmFileReference repeat the members
 * they inherit, marked with new, because for IUnknown-based imports the runtime builds each vtable
 * only from the members declared on that interface, in declaration order. The enumerator
 * interfaces share a Next/Reset shape, each typed to the item it yields. IAcSmEvents is the
 * callback shape that IAcSmDatabase.Register accepts; Register returns an int cookie that
 * Unregister takes back. No method uses PreserveSig, so the runtime turns a failing HRESULT into
 * an exception and turns the final out value into the return value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Mirilix.MilaVan;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces231
{
    /// <summary>
    /// Member order is the slot order the native object expects: first the repeated persist
    /// members, then the repeated component members, then the database members. Inserting, removing
    /// or reordering any member, including the new redeclarations, shifts every later slot, and
    /// calls then land on the wrong native method. The Guid must match the native interface ID, or
    /// the runtime's QueryInterface for this interface fails.
    /// </summary>
    [ComImport]
    [Guid("DFB01213-18F9-4EB7-AD19-59F28DDA4C20")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
    {
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();

        /// <summary>
        /// A bool with no MarshalAs in a COM interface method marshals as a two-byte VARIANT_BOOL,
        /// not as a four-byte Win32 BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        /// <summary>
        /// The SAFEARRAY of IUnknown comes back as a System.Array whose elements are
        /// runtime-wrapped COM objects typed as object. They must be cast to a specific interface
        /// before use, and that cast performs a QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects(
            [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In][MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetDesc();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDesc([In][MarshalAs(UnmanagedType.BStr)] string desc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmCustomPropertyBag GetCustomPropertyBag();

        /// <summary>
        /// This is not marked new, so it gets its own slot here, between the component members and
        /// the file-name members. The C# default value is compiled into each caller, so a call with
        /// no argument sends the string "0" as the BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFromFile(
            [In][MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([In][MarshalAs(UnmanagedType.BStr)] string newVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTemplateDstFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSet GetSheetSet();

        /// <summary>
        /// LockDb and UnlockDb take the same IUnknown-marshaled object argument. When a caller
        /// omits bCommit, the compiler passes true at that call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockDb(
            [In][MarshalAs(UnmanagedType.IUnknown)] object pObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockDb(
            [In][MarshalAs(UnmanagedType.IUnknown)] object pObject, 
            [In] bool bCommit = true);

        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmLockStatus GetLockStatus();

        /// <summary>
        /// The method returns void, so the runtime maps neither out string to a return value, and
        /// both BSTRs arrive only through the out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLockOwnerInfo(
            [Out][MarshalAs(UnmanagedType.BStr)] out string pstrUserName, 
            [Out][MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);

        /// <summary>
        /// The object ID comes back as the return value, and idcookie comes back as a plain int out
        /// parameter that needs no MarshalAs because int is blittable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetNewObjectId(
            [In][MarshalAs(UnmanagedType.BStr)] string hand, 
            out int idcookie);

        /// <summary>
        /// The idcookie taken here has the same name and type as the one GetNewObjectId hands out,
        /// and it is passed together with the object and its owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterOwner([In] int idcookie, [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject, 
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumPersist GetEnumerator();

        /// <summary>
        /// The int result is the native method's final out value, which the runtime maps to the
        /// return value. It is the cookie that Unregister takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register(
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);

        /// <summary>
        /// The parameters match IAcSmEvents.OnChanged. ComAliasName only records the type-library
        /// name of the enum; the enum still marshals as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers(
            [In][ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, 
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist FindObject(
            [In][MarshalAs(UnmanagedType.BStr)] string hand);

        /// <summary>
        /// Unlike GetDirectlyOwnedObjects, the SAFEARRAY here is the return value rather than an
        /// out parameter. Its argument comes from the Mirilix.Interop.acad namespace.
        /// </summary>
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)]
        Array FindAcDbObjectReferences(
            [In][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);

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

    /// <summary>
    /// Each enumerator below has its own Guid, so they cannot be substituted for one another even
    /// where their shapes look alike, and each keeps Next before Reset in its vtable.
    /// </summary>
    [ComImport]
    [Guid("AC40C1A2-93E9-43F6-8CC7-803C32BAC1D7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumAcDbBlockRecordReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbBlockRecordReference Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("30EE79ED-9CCC-4915-94F8-797F5387AD4D")]
    public interface IAcSmEnumComponent
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmComponent Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("E27D12D6-3DDC-4A6C-A9AF-14467AEB487B")]
    public interface IAcSmEnumDatabase
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport]
    [Guid("5CEADACF-042D-4C91-B12A-A92A64A241B1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumFileReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport]
    [Guid("FF0A1E3D-1BB1-43BF-826A-DEE8B7C91C8B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport]
    [Guid("C8C41581-79D8-4980-ADB4-1C9D2951C0C8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumProperty
    {
        /// <summary>
        /// Unlike the other enumerators, Next here returns void and hands back both the property
        /// name and its value through out parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next(
            [Out][MarshalAs(UnmanagedType.BStr)] out string propname, 
            [Out][MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [Guid("DBE55089-7128-4132-8FE3-14E61ABFF954")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumSheetSelSet
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSelSet Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [Guid("0DB9AAB3-091B-4180-B12A-C740F4A7D70B")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumSheetView
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetView Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [Guid("B8C90893-71D6-4B47-9C57-2CD0CE5A86A6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmEnumViewCategory
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory Next();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    /// <summary>
    /// A managed class that implements this interface can be passed to IAcSmDatabase.Register. The
    /// runtime then exposes it through a COM callable wrapper, so native code can call OnChanged on
    /// it.
    /// </summary>
    [Guid("541A89E1-1B2D-4729-90BC-E1F97198CB0A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IAcSmEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChanged(
            [In][ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, 
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    }

    /// <summary>
    /// This interface derives only from IAcSmPersist, so its first twelve members repeat those
    /// persist members in the same order, and its own three file-name methods follow. Moving any of
    /// them breaks the slot layout in the same way as in IAcSmDatabase.
    /// </summary>
    [ComImport]
    [Guid("C8FDEE83-9ED4-45DE-B5AB-DEBFBAAE9871")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmFileReference : IAcSmPersist
    {
        [TypeLibFunc((short)64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load(
            [In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save(
            [In][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew(
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner(
            [In][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects(
            [Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// The marshaler converts a managed string argument to a BSTR and converts returned BSTRs
        /// back into managed strings. A null string argument is sent as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName(
            [In][MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();
    }
}
