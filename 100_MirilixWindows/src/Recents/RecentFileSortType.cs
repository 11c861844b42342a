/*
 * Lists recent file orderings: date, folder, count, history, alphabetical.
 */
namespace Mirilix.Windows.Recents
{
    public enum RecentFileSortType
    {
        byDate, 
        byFolder, 
        byCount, 
        History, 
        byAlpha
    }
}
