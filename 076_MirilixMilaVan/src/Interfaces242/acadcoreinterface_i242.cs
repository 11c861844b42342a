/*
 * Declares managed views of native COM interfaces so that .NET code can call an external object
 * model through IUnknown-based vtables. Each interface is marked ComImport with a fixed GUID, so
 * the runtime reaches it by QueryInterface on that GUID and calls each method by its slot
 * position, not by its name. IAcSmDatabase and IAcSmFileReference carry a shared block of
 * persistence members ahead of their own. The enumerator interfaces hand out items one Next call
 * at a time. IAcSmEvents is the callback shape that the database's Register method accepts.
 * Nothing is implemented here, and every call goes to the native object.
 */
namespace Mirilix.MilaVan.Interfaces242
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because this is IUnknown-based, the runtime maps methods to vtable slots in declaration
    /// order. .NET does not place base-interface methods into a ComImport derived interface's
    /// slots, so the block from GetClassID to GetDirectlyOwnedObjects is listed again here, the
    /// same block that IAcSmFileReference repeats for IAcSmPersist. Reordering, adding or removing
    /// any line shifts every later slot and sends calls to the wrong native method.
    /// </summary>
    [ComImport, GuidAttribute("D36738FC-9364-43E9-BE78-865E87B32661"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmDatabase : IAcSmComponent, IAcSmPersist
    {
        /// <summary>
        /// TypeLibFunc flag 0x40 is TypeLibFuncFlags.FHidden, which hides the method from
        /// type-library browsers without changing how it is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)]
        Guid GetClassID();
        /// <summary>
        /// Without PreserveSig, a failing HRESULT from the native side is thrown as an exception,
        /// and the bool is the method's out-retval. In a COM interface, bool marshals by default as
        /// a two-byte VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        /// <summary>
        /// Strings cross as BSTRs, and the interop marshaler frees the returned BSTR after building
        /// the managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        /// <summary>
        /// The native side fills a SAFEARRAY of VT_UNKNOWN, so each element of the managed Array is
        /// an object that must be cast to the wanted interface before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetDesc();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDesc([In, MarshalAs(UnmanagedType.BStr)] string desc);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetCustomPropertyBag();
        /// <summary>
        /// When a caller omits the argument, the compiler inserts the literal string "0" as the
        /// file name, not null or an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LoadFromFile([In, MarshalAs(UnmanagedType.BStr)] string templateDstFileName = "0");
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string newVal);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTemplateDstFileName();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSet GetSheetSet();
        /// <summary>
        /// LockDb and UnlockDb take the object as a raw IUnknown rather than through a typed
        /// interface, so any COM object can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject);
        /// <summary>
        /// Omitting bCommit passes true, so callers that want the other branch must pass false
        /// explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnlockDb([In, MarshalAs(UnmanagedType.IUnknown)] object pObject, [In] bool bCommit = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        AcSmLockStatus GetLockStatus();
        /// <summary>
        /// Both names come back in one call through out BSTR parameters, and the method itself
        /// returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLockOwnerInfo([MarshalAs(UnmanagedType.BStr)] out string pstrUserName, [MarshalAs(UnmanagedType.BStr)] out string pstrMachineName);
        /// <summary>
        /// Besides the returned id, the native side writes an int through idcookie. RegisterOwner
        /// takes an int of the same name as its first argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetNewObjectId([In, MarshalAs(UnmanagedType.BStr)] string hand, out int idcookie);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterOwner([In] int idcookie, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObject, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmEnumPersist GetEnumerator();
        /// <summary>
        /// Register returns an int, and Unregister takes an int named cookie. The handler may be
        /// any object implementing IAcSmEvents, whose OnChanged has the same parameter list as
        /// NotifyRegisteredEventHandlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Register([In, MarshalAs(UnmanagedType.Interface)] IAcSmEvents eventHandler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] int cookie);
        /// <summary>
        /// ComAliasName only records the type-library name of the enum for tools. Marshaling uses
        /// the AcSmEvent type itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyRegisteredEventHandlers([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist FindObject([In, MarshalAs(UnmanagedType.BStr)] string hand);
        /// <summary>
        /// This method is hidden like GetClassID. The SAFEARRAY of IUnknown pointers comes back as
        /// the return value, unlike GetDirectlyOwnedObjects, which uses an out parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)] [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)]
        Array FindAcDbObjectReferences([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateInMemoryDwgHints();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsTemporary();
        /// <summary>
        /// SetIsTemporary takes no argument, while GetIsTemporary reads the flag as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetIsTemporary();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetDbVersion();
    }

    /// <summary>
    /// The enumerator interfaces from here on share one shape: Next returns one item per call and
    /// Reset takes no arguments. Each needs its own GUID so that QueryInterface returns the
    /// matching native enumerator, and the Next-then-Reset order fixes their two slots.
    /// </summary>
    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("69520E4B-34A4-4E5F-A1A4-69362E818751")]
    public interface IAcSmEnumAcDbBlockRecordReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbBlockRecordReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, Guid("18509CA0-169A-4554-B954-96179381382E"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumComponent
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmComponent Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("05F995EC-1FE5-4876-8581-EF49A9CEE7BD")]
    public interface IAcSmEnumDatabase
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, Guid("1B49F4DC-20F0-4360-AAC9-4B26BADAF024"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumFileReference
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    /// <summary>
    /// IAcSmDatabase.GetEnumerator returns this type, and its Next yields IAcSmPersist, the same
    /// type that FindObject returns.
    /// </summary>
    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("8754C99A-C73A-4B82-9899-BE5965905042")]
    public interface IAcSmEnumPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("2EC24760-C507-4504-A035-90FE8A07E476")]
    public interface IAcSmEnumProperty
    {
        /// <summary>
        /// Unlike the other enumerators, Next returns nothing and hands back a property name and
        /// its value through two out parameters, so both must be read after each call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([MarshalAs(UnmanagedType.BStr)] out string propname, [MarshalAs(UnmanagedType.Interface)] out AcSmCustomPropertyValue ppValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("709B2AC1-146C-431D-8BB2-00DEF5161824")]
    public interface IAcSmEnumSheetSelSet
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetSelSet Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, Guid("24B9DF7E-CB5F-4646-B948-79ABAD3D36CA"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumSheetView
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmSheetView Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    [ComImport, Guid("AC36D755-1390-4B33-84A0-897E3C2945EB"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmEnumViewCategory
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmViewCategory Next();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();
    }

    /// <summary>
    /// Managed code can implement this interface to receive callbacks. The runtime then exposes the
    /// implementer to native code through a COM-callable wrapper under this GUID.
    /// </summary>
    [ComImport, InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown), Guid("281DC0F8-F04D-42AE-8889-C7F2A8F18101")]
    public interface IAcSmEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnChanged([In, ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, [In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);
    }

    /// <summary>
    /// The members from GetClassID to GetDirectlyOwnedObjects fill the IAcSmPersist slots in the
    /// same order that IAcSmDatabase uses, so the three file-name methods come after them.
    /// Inserting a member above them changes which native method each call reaches.
    /// </summary>
    [ComImport, Guid("3F245520-4A52-4761-A6D6-626D6C000B2A"), InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmFileReference : IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// SetFileName comes before GetFileName here, the reverse of IAcSmDatabase. Each
        /// interface's slots are separate, so this order must not be aligned with that one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();
        /// <summary>
        /// The call takes no arguments and returns a BSTR, so the resolved name is derived only
        /// from state the native object already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();
    }
}
