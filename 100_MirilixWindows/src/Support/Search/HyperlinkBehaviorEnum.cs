/*
 * Chooses whether existing hyperlinks are overwritten or kept.
 */
namespace Mirilix.Windows.Support.Search
{
    public enum HyperlinkBehaviorEnum
    {
        OverwriteExisting,
        MaintainExisting
    }
}
