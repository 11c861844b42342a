/*
 * Lists the notifications a sheet-set database can raise, covering sheet, subset, view, category,
 * resource and callout changes as well as database lifecycle stages. No member sets a value, so
 * each name maps to its position counting from zero.
 */
namespace Mirilix.MilaVan.Interfaces24
{
    /// <summary>
    /// Inserting or reordering members shifts the integer behind every later name, so stored or
    /// exchanged values would then read as different events.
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
