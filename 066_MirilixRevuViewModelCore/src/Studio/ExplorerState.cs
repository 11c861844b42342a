/*
 * Enumerates the display states of an explorer listing, from no source to error.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public enum ExplorerState
    {
        NoSource,
        Spinner,
        Items,
        Empty,
        NoResults,
        Error
    }
}
