/*
 * Declares two enumerations: lock states with bit-style values, and sheet set and database event
 * kinds numbered in declaration order.
 */
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan.Interfaces23
{
    /// <summary>
    /// Each nonzero value is a distinct power of two, so values combine bitwise. For example,
    /// Locked_Local | Locked_ReadOnly gives 5. Without a Flags attribute, ToString on such a
    /// combination prints the number 5.
    /// </summary>
    public enum AcSmLockStatus
    {
        AcSmLockStatus_UnLocked = 0,
        AcSmLockStatus_Locked_Local = 1,
        AcSmLockStatus_Locked_Remote = 2,
        AcSmLockStatus_Locked_ReadOnly = 4,
        AcSmLockStatus_Locked_NotConnected = 8,
        AcSmLockStatus_Locked_AccessDenied = 16
    };

    /// <summary>
    /// Members are numbered implicitly from 0, so SHEET_ADDED is 0 and ACSM_DATABASE_LOAD_COMPLETE
    /// is 27. Inserting or reordering members shifts the value of every later member.
    /// </summary>
    public enum AcSmEvent
    {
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
}
