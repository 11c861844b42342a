/*
 * Lists sheet set event codes whose values run without gaps from 0 to 0x1b, 28 members in all; the
 * hex literals from 0x10 on simply continue the decimal run after 15. Code that compares against
 * these codes depends on the numbers, so reordering members is harmless but renumbering is not.
 */
namespace Mirilix.MilaVan.Interfaces17
{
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
        ACSM_DATABASE_OPENED = 0x10,
        ACSM_DATABASE_IS_CLOSING = 0x11,
        ACSM_DATABASE_WATCH_ERROR = 0x12,
        ACSM_DATABASE_LOCKED = 0x13,
        ACSM_DATABASE_UNLOCKED = 0x14,
        ACSM_DATABASE_CHANGED = 0x15,
        ACSM_DATABASE_INITNEW_BEGIN = 0x16,
        ACSM_DATABASE_INITNEW_FAILED = 0x17,
        ACSM_DATABASE_INITNEW_COMPLETE = 0x18,
        ACSM_DATABASE_LOAD_BEGIN = 0x19,
        ACSM_DATABASE_LOAD_FAILED = 0x1a,
        ACSM_DATABASE_LOAD_COMPLETE = 0x1b
    }
}
