/*
 * Declares managed views of sheet-set COM types: two enumerations of event and lock codes, and
 * three IUnknown-based interfaces that the runtime calls through their vtables.
 * IAcSmAcDbObjectReference lists twenty methods. IAcSmAcDbBlockRecordReference and
 * IAcSmAcDbLayoutReference repeat those twenty in the same order and then add the same four naming
 * and owner-handle methods. A ComImport interface takes its vtable slots only from its own
 * declared members, so each derived interface redeclares every inherited method with new, and
 * declaration order is the slot order the native object must match. Each call returns an HRESULT
 * underneath, and the runtime turns a failing one into an exception.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace Mirilix.MilaVan.Interfaces231
{
    #region Enumerations

    /// <summary>
    /// Codes for sheet-set notifications, numbered 0 through 27 with no gaps. Sheet, subset,
    /// selection-set, view, category, model-resource and callout events come as added or created
    /// and deleted pairs, and values 15 to 27 concern the sheet-set database itself.
    /// </summary>
    public enum AcSmEvent
    {
        SHEET_ADDED = 0,
        SHEET_DELETED = 1,
        SHEET_SUBSET_CREATED = 2,
        SHEET_SUBSET_DELETED = 3,
        SHEET_SELECTION_SET_CREATED = 4,
        SHEET_SELECTION_SET_DELETED = 5,
        SHEET_VIEW_CREATED = 6,
        SHEET_VIEW_DELETED = 7,
        SHEET_VIEW_CATEGORY_CREATED = 8,
        SHEET_VIEW_CATEGORY_DELETED = 9,
        MODEL_RESOURCE_ADDED = 10,
        MODEL_RESOURCE_DELETED = 11,
        CALLOUT_BLOCK_ADDED = 12,
        CALLOUT_BLOCK_DELETED = 13,
        SHEETS_RENUMBERED = 14,
        ACSM_DATABASE_CREATED = 15,
        ACSM_DATABASE_OPENED = 16,
        ACSM_DATABASE_IS_CLOSING = 17,
        ACSM_DATABASE_WATCH_ERROR = 18,
        ACSM_DATABASE_LOCKED = 19,
        ACSM_DATABASE_UNLOCKED = 20,
        ACSM_DATABASE_CHANGED = 21,
        /// <summary>
        /// The INITNEW group and the LOAD group each have a BEGIN, a FAILED and a COMPLETE code,
        /// three consecutive values per group.
        /// </summary>
        ACSM_DATABASE_INITNEW_BEGIN = 22,
        ACSM_DATABASE_INITNEW_FAILED = 23,
        ACSM_DATABASE_INITNEW_COMPLETE = 24,
        ACSM_DATABASE_LOAD_BEGIN = 25,
        ACSM_DATABASE_LOAD_FAILED = 26,
        ACSM_DATABASE_LOAD_COMPLETE = 27,
    }

    /// <summary>
    /// Lock state codes: each locked value is a distinct power of two (1, 2, 4, 8, 16) and UnLocked
    /// is 0, so among the declared members only UnLocked is zero. Members are declared out of
    /// numeric order, so read them by value, not by position.
    /// </summary>
    public enum AcSmLockStatus
    {
        AcSmLockStatus_Locked_AccessDenied = 16,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_Remote = 2,
        AcSmLockStatus_UnLocked = 0,
    }

    #endregion Enumerations

    #region Interfaces

    /// <summary>
    /// Block-record reference with 24 methods: the first 20 are in the same slot order as
    /// IAcSmAcDbObjectReference, followed by SetName, GetName, SetOwnerAcDbHandle and
    /// GetOwnerAcDbHandle. InterfaceType(1) is InterfaceIsIUnknown, so the first declared method
    /// takes vtable slot 3, just after QueryInterface, AddRef and Release.
    /// </summary>
    [ComImport]
    [Guid("78E14344-25E9-464A-B59E-B47A8B77CB49")]
    [InterfaceType(1)]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// TypeLibFunc(64) is the FHidden flag, which marks the method as hidden in type-library
        /// terms without changing how it is called. Because PreserveSig is off, the native GUID
        /// out-parameter comes back as the return value.
        /// </summary>
        [TypeLibFunc(64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();
        /// <summary>
        /// The bool result uses the default COM marshalling as a two-byte VARIANT_BOOL, with 0 read
        /// as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        /// <summary>
        /// Load and Save both take the same filer type as an [In] interface pointer, so one filer
        /// type carries the object's persisted state in both directions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        /// <summary>
        /// A BStr return is allocated on the native side; the marshaller copies it into a managed
        /// string and frees the BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        /// <summary>
        /// InitNew and SetOwner take the owner as IAcSmPersist, and GetOwner returns it the same
        /// way, so an owner is typed only as a persisted sheet-set object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        /// <summary>
        /// The out SafeArray of VT_UNKNOWN arrives as a System.Array whose elements wrap IUnknown
        /// pointers; each element must be cast to the interface the caller needs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([MarshalAs(UnmanagedType.BStr), In] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveFileName();

        /// <summary>
        /// Object handles cross the boundary as BSTR text rather than as numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbHandle([MarshalAs(UnmanagedType.BStr), In] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbDatabase GetAcSmAcDbDatabase();

        /// <summary>
        /// SetAcDbObject takes an object from the drawing interop types. ResolveAcDbObject instead
        /// takes a drawing database and returns a string, so resolving needs a database the caller
        /// already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        /// <summary>
        /// From here on are the four methods this interface adds beyond IAcSmAcDbObjectReference;
        /// moving any of them above ResolveAcDbObject would shift every later slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwnerAcDbHandle([MarshalAs(UnmanagedType.BStr), In] string handle);

        /// <summary>
        /// Last slot of this interface, 26, which is 3 plus the 23 methods declared before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// Standalone interface with no base list, so its two methods take slots 3 and 4.
    /// </summary>
    [ComImport]
    [Guid("ED6003FD-8F04-4D45-BE48-D065CEEEEDA3")]
    [InterfaceType(1)]
    public interface IAcSmAcDbDatabase
    {
        /// <summary>
        /// The returned database interface is wrapped by the runtime, which manages its COM
        /// reference count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Mirilix.Interop.acad.AcadDatabase GetIAcadDatabase();

        /// <summary>
        /// The bare IntPtr is neither wrapped nor reference-counted by the marshaller, so it has no
        /// managed lifetime and means something only to native code that knows its type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        IntPtr GetAcDbDatabase();
    }

    /// <summary>
    /// Layout reference with the same 24-method layout as the block-record reference. Only the GUID
    /// differs, and QueryInterface matches on the GUID, so the two are not interchangeable despite
    /// having identical members.
    /// </summary>
    [ComImport]
    [Guid("5BDAF30D-B56A-44A4-BDC5-F1D0AFC4239D")]
    [InterfaceType(1)]
    public interface IAcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        [TypeLibFunc(64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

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

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([MarshalAs(UnmanagedType.BStr), In] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbHandle([MarshalAs(UnmanagedType.BStr), In] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([MarshalAs(UnmanagedType.BStr), In] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwnerAcDbHandle([MarshalAs(UnmanagedType.BStr), In] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// Base reference interface with 20 methods. Both longer interfaces copy these in this exact
    /// order, so any change here must be mirrored in both to keep their slots aligned.
    /// </summary>
    [ComImport]
    [Guid("76B8A79C-628D-417A-BB5C-83AEFD5B6C03")]
    [InterfaceType(1)]
    public interface IAcSmAcDbObjectReference : IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// Slot 3, first after the IUnknown methods; the same position holds GetClassID in both
        /// longer interfaces.
        /// </summary>
        [TypeLibFunc(64)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([MarshalAs(UnmanagedType.Interface), In] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([MarshalAs(UnmanagedType.Interface), In] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        /// <summary>
        /// Last of the twelve persistence methods shared by all three interfaces; the file-name
        /// methods follow at slots 15 to 17.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([MarshalAs(UnmanagedType.BStr), In] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbHandle([MarshalAs(UnmanagedType.BStr), In] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadObject pAcDbObject);

        /// <summary>
        /// Final method, slot 22 (3 plus 19), which is also where the two longer interfaces place
        /// ResolveAcDbObject before their own four additions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveAcDbObject([MarshalAs(UnmanagedType.Interface), In] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);
    }
    #endregion Interfaces
}
