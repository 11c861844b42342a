/*
 * Declares a factory for issue menu items: new-issue and download items are built from a selection
 * context, and refresh from none.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IIssuesMenuItemFactory

    {
        IMenuItemViewModel CreateNewIssue(IStudioItemSelectionContext selectionContext);

        IMenuItemViewModel CreateDownload(IStudioItemSelectionContext selectionContext);

        IMenuItemViewModel CreateRefresh();
    }
}
