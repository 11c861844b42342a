/*
 * Marks an item as clean or flagged for update, delete, create or unload.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum UIState
    {
        Clean,
        MarkedForUpdate,
        MarkedForDelete,
        MarkedForCreate,
        MarkedForUnload
    }
}
