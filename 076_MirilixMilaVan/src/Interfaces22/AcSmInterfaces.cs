/*
 * Declares COM interop contracts that managed code uses to call native reference objects through
 * interface pointers, plus two enums of event and lock codes. Each interface lists every method of
 * the interfaces it derives from, in slot order, because a managed COM import does not inherit
 * vtable slots from its base interfaces. The shared persistence methods come first, then the
 * file-name methods, then the handle and object methods. The named variants add name and
 * owner-handle methods last, so declaration order and signatures must match the native layout slot
 * for slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.MilaVan.Interfaces22
{
    /// <summary>
    /// The Guid is the interface identifier the runtime uses when it asks the native object for
    /// this interface. InterfaceIsIUnknown makes the slots start right after the three IUnknown
    /// methods, with no IDispatch slots in between, so changing either attribute breaks every call
    /// made through this type.
    /// </summary>
    [ComImport]
    [Guid("8DF3E07C-C996-4E35-9577-E44D131D6FE1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// None of these methods sets PreserveSig, so a failing HRESULT from the native side is
        /// thrown as an exception and the declared return value is taken from the method's trailing
        /// out parameter. The FHidden flag only hides this member in type-library browsers; it
        /// keeps its slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        /// <summary>
        /// GetIsDirty has no MarshalAs on its return, so it relies on the marshaller's default
        /// conversion for a bool result in a COM interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        /// <summary>
        /// Load and Save take the same filer argument and sit next to each other in every interface
        /// here. Moving either shifts every later slot and sends calls to the wrong native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        /// <summary>
        /// The owner is marshalled as an interface pointer rather than a variant, so a null owner
        /// reference crosses as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        /// <summary>
        /// The result arrives as a SAFEARRAY of IUnknown pointers, and the marshaller turns it into
        /// a managed Array whose elements are runtime wrappers. Callers cast each element to the
        /// specific interface they need.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        /// <summary>
        /// String arguments go across as BSTRs that the marshaller allocates before the call and
        /// frees after it. String results are copied into managed strings and the native BSTR is
        /// released, so no caller frees anything by hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        /// <summary>
        /// GetFileName and ResolveFileName have the same signature in adjacent slots. Swapping them
        /// would still compile yet call the other native method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

        /// <summary>
        /// Takes a database object from the separate interop namespace as an interface pointer and
        /// returns a BSTR converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        /// <summary>
        /// The name and owner-handle methods are the slots that the named-reference interfaces add
        /// after the object-reference slots. They appear only in the three interfaces that list
        /// IAcSmNamedAcDbObjectReference as a base.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// Has the same slot list as the block-record reference interface and differs only in its Guid.
    /// Because the identifier is what selects the interface on the native object, two interfaces
    /// with identical methods must keep distinct Guids.
    /// </summary>
    [ComImport]
    [Guid("DA2ADC28-EC8B-4BA3-A643-6165A748D864")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// This base reference interface has no name methods, and its slot list stops after
    /// ResolveAcDbObject. The three named interfaces repeat this same list before adding their own
    /// four methods.
    /// </summary>
    [ComImport]
    [Guid("73207874-5353-466D-AFFC-FC5CEDF39B64")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbObjectReference : IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// Every interface here begins with GetClassID, so the shared persistence block always
        /// starts at the first slot after IUnknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        /// <summary>
        /// Clear sits between the object-id getter and GetDirectlyOwnedObjects in every interface
        /// in this file, as part of the shared persistence block.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        /// <summary>
        /// Returns a different database type from GetDatabase. The two getters take no arguments
        /// and differ only in return type and slot position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);
    }

    /// <summary>
    /// This third named-reference interface matches the block-record and layout interfaces slot for
    /// slot. A change to the shared native layout must be made in all three and in the base
    /// object-reference interface.
    /// </summary>
    [ComImport]
    [Guid("BF89959C-FE59-416C-9514-5092E808FEC6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbViewReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveFileName();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();

        /// <summary>
        /// SetOwnerAcDbHandle and GetOwnerAcDbHandle close the slot list. Like the object handle
        /// above, the owner handle goes in and out as BSTR text.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// Values are implicit and count from zero in declaration order, so SHEET_ADDED is 0,
    /// SHEET_DELETED is 1 and ACSM_DATABASE_LOAD_COMPLETE is 27. Inserting or reordering a member
    /// renumbers every member after it and changes each stored or compared number.
    /// </summary>
    public enum AcSmEvent
    {
        /// <summary>
        /// Sheet-level members come in created-or-added then deleted pairs, each pair taking two
        /// consecutive codes from 0 through 13. SHEETS_RENUMBERED follows at 14.
        /// </summary>
        SHEET_ADDED,
        SHEET_DELETED,
        SHEET_SUBSET_CREATED,
        SHEET_SUBSET_DELETED,
        SHEET_SELECTION_SET_CREATED,
        SHEET_SELECTION_SET_DELETED,
        SHEET_VIEW_CREATED,
        SHEET_VIEW_DELETED,
        SHEET_VIEW_CATEGORY_CREATED,
        SHEET_VIEW_CATEGORY_DELETED,
        MODEL_RESOURCE_ADDED,
        MODEL_RESOURCE_DELETED,
        CALLOUT_BLOCK_ADDED,
        CALLOUT_BLOCK_DELETED,
        SHEETS_RENUMBERED,
        /// <summary>
        /// Database-level members run from 15 to 27. The INITNEW and LOAD groups each list begin,
        /// failed and complete in that order, at 22 to 24 and at 25 to 27.
        /// </summary>
        ACSM_DATABASE_CREATED,
        ACSM_DATABASE_OPENED,
        ACSM_DATABASE_IS_CLOSING,
        ACSM_DATABASE_WATCH_ERROR,
        ACSM_DATABASE_LOCKED,
        ACSM_DATABASE_UNLOCKED,
        ACSM_DATABASE_CHANGED,
        ACSM_DATABASE_INITNEW_BEGIN,
        ACSM_DATABASE_INITNEW_FAILED,
        ACSM_DATABASE_INITNEW_COMPLETE,
        ACSM_DATABASE_LOAD_BEGIN,
        ACSM_DATABASE_LOAD_FAILED,
        ACSM_DATABASE_LOAD_COMPLETE
    }

    /// <summary>
    /// Values are set explicitly, so the listed order does not decide them. Unlocked is 0 and each
    /// locked state is its own power of two from 1 to 16, occupying its own bit. The enum has no
    /// Flags attribute, so ToString on a value that matches no member prints a number rather than
    /// names.
    /// </summary>
    public enum AcSmLockStatus
    {
        /// <summary>
        /// AccessDenied is 16, the highest bit, even though it is listed first.
        /// </summary>
        AcSmLockStatus_Locked_AccessDenied = 16,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_Remote = 2,
        /// <summary>
        /// UnLocked is the enum's zero, so a default-initialized AcSmLockStatus field reads as
        /// unlocked.
        /// </summary>
        AcSmLockStatus_UnLocked = 0
    }
}
