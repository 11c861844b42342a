using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Mirilix.MilaVan
{
    namespace Interfaces251
    {
        /// <summary>
        /// Represents a reference to an AutoCAD Block Record Table
        /// </summary>
        [Guid("90D38457-4C19-4E05-A51E-3B8CF4252347"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
        public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference
        {
            /// <summary>
            /// Slot order follows declaration order after the three IUnknown slots and must match
            /// the native interface. Base interface methods are not inherited as slots in COM
            /// interop, so they are repeated here. The Guid must equal the native IID, or the cast
            /// fails with InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            Guid GetClassID();
            /// <summary>
            /// With no MarshalAs, this bool is marshalled as a 4-byte Win32 BOOL.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            bool GetIsDirty();
            [MethodImpl(MethodImplOptions.InternalCall)]
            void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
            [MethodImpl(MethodImplOptions.InternalCall)]
            void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
            /// <summary>
            /// For BStr returns, the marshaller copies the native string into a managed string and
            /// frees the BSTR.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetTypeName();
            /// <summary>
            /// Owner arguments are passed as raw interface pointers, so the native side sees the
            /// same object, not a copy.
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
            /// Each element of the SAFEARRAY of VT_UNKNOWN arrives as a managed COM wrapper. The
            /// array can be empty.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
            [MethodImpl(MethodImplOptions.InternalCall)]
            void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
            /// <summary>
            /// GetFileName returns the stored name, while ResolveFileName is a separate slot, and
            /// the two calls cannot be swapped without changing which native method runs.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetFileName();
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string ResolveFileName();
            /// <summary>
            /// Handles cross the boundary as BSTR strings, not numbers.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetAcDbHandle();
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            AcSmAcDbDatabase GetAcSmAcDbDatabase();
            [MethodImpl(MethodImplOptions.InternalCall)]
            void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
            [MethodImpl(MethodImplOptions.InternalCall)]
            void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetName();
            /// <summary>
            /// New methods belong after this one. Inserting any earlier would shift every later
            /// slot and call the wrong native method.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            string GetOwnerAcDbHandle();
        }

        /// <summary>
        /// Enumerated events that can occur in the AcSm object model
        /// </summary>
        public enum AcSmEvent
        {
            ///<summary>A sheet component was added in an AcSmSheetSet or to the AcSmTransmittalSetup DSTComponents</summary>
            SHEET_ADDED = 0,
            ///<summary>A sheet component was deleted in an AcSmSheetSet or from the AcSmTransmittalSetup
            ///DSTComponents</summary>
            SHEET_DELETED = 1,
            ///<summary>A sheet subset was created in an AcSmSheetSet</summary>
            SHEET_SUBSET_CREATED = 2,
            ///<summary>A sheet subset was deleted in an AcSmSheetSet</summary>
            SHEET_SUBSET_DELETED = 3,
            ///<summary>A sheet selection set was created in an AcSmSheetSet</summary>
            SHEET_SELECTION_SET_CREATED = 4,
            ///<summary>A sheet selection set was deleted in an AcSmSheetSet</summary>
            SHEET_SELECTION_SET_DELETED = 5,
            ///<summary>A sheet view was created in an AcSmSheetSet</summary>
            SHEET_VIEW_CREATED = 6,
            ///<summary>A sheet view was deleted in an AcSmSheetSet</summary>
            SHEET_VIEW_DELETED = 7,
            ///<summary>A sheet view category was created in an AcSmSheetSet</summary>
            SHEET_VIEW_CATEGORY_CREATED = 8,
            ///<summary>A sheet view category was deleted in an AcSmSheetSet</summary>
            SHEET_VIEW_CATEGORY_DELETED = 9,
            ///<summary>A model resource was added to the AcSmSheetSet model resources</summary>
            MODEL_RESOURCE_ADDED = 10,
            ///<summary>A model resource was deleted from the AcSmSheetSet model resources</summary>
            MODEL_RESOURCE_DELETED = 11,
            ///<summary>A callout block was added in an AcSmSheetSetInformationManager</summary>
            CALLOUT_BLOCK_ADDED = 12,
            ///<summary>A callout block was deleted in an AcSmSheetSetInformationManager</summary>
            CALLOUT_BLOCK_DELETED = 13,
            ///<summary>The sheets in an AcSmSheetSet were renumbered</summary>
            SHEETS_RENUMBERED = 14,
            ///<summary>A new database object was created by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_CREATED = 15,
            ///<summary>A database object was opened by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_OPENED = 16,
            ///<summary>A database object held by the AcSmSheetSetMgr is about to close</summary>
            ACSM_DATABASE_IS_CLOSING = 17,
            ///<summary>A file watching error occurred and the Autodesk Data Store will not receive notification of
            ///changes to the database object in the future</summary>
            ACSM_DATABASE_WATCH_ERROR = 18,
            ///<summary>A database manager lock occurred on a database object held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_LOCKED = 19,
            ///<summary>A database manager unlock occurred on a database object held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_UNLOCKED = 20,
            ///<summary>A database object held by the AcSmSheetSetMgr has changed as a result of a call to the database
            ///manager or holders of the database</summary>
            ACSM_DATABASE_CHANGED = 21,
            ///<summary>An InitNew operation was started on a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_INITNEW_BEGIN = 22,
            ///<summary>An InitNew operation was aborted on a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_INITNEW_FAILED = 23,
            ///<summary>An InitNew operation was completed for a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_INITNEW_COMPLETE = 24,
            ///<summary>An Load operation was started on a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_LOAD_BEGIN = 25,
            ///<summary>A Load operation was aborted on a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_LOAD_FAILED = 26,
            ///<summary>A Load operation was completed for a database held by the AcSmSheetSetMgr</summary>
            ACSM_DATABASE_LOAD_COMPLETE = 27
        }

        /// <summary>
        /// Possible locked states of an AcSmDatabase
        /// </summary>
        public enum AcSmLockStatus
        {
            ///<summary>The database object is unlocked</summary>
            AcSmLockStatus_UnLocked = 0,
            ///<summary>The database object is locked in the application domain of the calling object</summary>
            AcSmLockStatus_Locked_Local = 1,
            ///<summary>The database object is locked in an external application domain</summary>
            AcSmLockStatus_Locked_Remote = 2,
            ///<summary>The database object is locked in the application domain of the calling object, but the
            ///database object was opened in read-only mode</summary>
            AcSmLockStatus_Locked_ReadOnly = 4,
            ///<summary>The database lock cannot be acquired because the database object is not connected to its
            ///backing data store</summary>
            AcSmLockStatus_Locked_NotConnected = 8,
            ///<summary>The database object cannot be opened because you do not have Read/Write access to the file</summary>
            AcSmLockStatus_Locked_AccessDenied = 16
        }
    }
}
