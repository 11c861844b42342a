/*
 * Declares a factory that builds the menu item view models for a document explorer, with each
 * method returning one IMenuItemViewModel. All but five methods take no arguments, so any item
 * those build gets what it acts on from the implementation rather than from the caller. The five
 * that take arguments receive what their item works against: a root collection and navigation
 * preferences for expand and collapse all, a single filter or a filter collection, and a column
 * with a click callback for sorting.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using Mirilix.Studio.Client.SDK.Projects;

    public interface IDocumentMenuItemFactory
    {
        IMenuItemViewModel CreateAddActions();

        IMenuItemViewModel CreateAddToExistingSessionSubMenu();

        IMenuItemViewModel CreateAddToNewSession();

        IMenuItemViewModel CreateCheckIn();

        IMenuItemViewModel CreateCheckOut();

        /// <summary>
        /// Collapse all and expand all take the same pair, the root collection whose nodes they act
        /// on and the navigation preferences, so both items can be built against one tree.
        /// </summary>
        IMenuItemViewModel CreateCollapseAll(
            IDocumentCollectionViewModel root,
            INavigationPreferences preferences);

        IMenuItemViewModel CreateCopy();

        IMenuItemViewModel CreateCut();

        IMenuItemViewModel CreateDelete();

        IMenuItemViewModel CreateDiscardChanges();

        IMenuItemViewModel CreateDownload();

        IMenuItemViewModel CreateEditOffline();

        IMenuItemViewModel CreateEmptyNewFolder();

        IMenuItemViewModel CreateEmptyUploadFiles();

        IMenuItemViewModel CreateEmptyUploadFolder();

        IMenuItemViewModel CreateExpandAll(
            IDocumentCollectionViewModel root,
            INavigationPreferences preferences);

        /// <summary>
        /// Builds an item for one filter, while the submenu method below is given the whole filter
        /// collection instead.
        /// </summary>
        IMenuItemViewModel CreateFilter(
            IExplorerFilterViewModel filter);

        IMenuItemViewModel CreateFilterSubMenu(
            IExplorerFilterCollectionViewModel filters);

        IMenuItemViewModel CreateInvite();

        IMenuItemViewModel CreateJoinSession();

        IMenuItemViewModel CreateMove();

        IMenuItemViewModel CreateNewFolderAction();

        IMenuItemViewModel CreateNewFolder();

        IMenuItemViewModel CreateMoreActions();

        IMenuItemViewModel CreateOpenFile();

        IMenuItemViewModel CreateOpenProjectCopy();

        IMenuItemViewModel CreatePaste();

        IMenuItemViewModel CreateProperties();

        IMenuItemViewModel CreateRefresh();

        IMenuItemViewModel CreateRename();

        IMenuItemViewModel CreateReplaceFile();

        IMenuItemViewModel CreateRevertChanges();

        IMenuItemViewModel CreateRevisionHistory();

        IMenuItemViewModel CreateRevokeCheckout();

        IMenuItemViewModel CreateSaveAs();

        IMenuItemViewModel CreateShare();

        IMenuItemViewModel CreateShowCheckoutReviewAction();

        IMenuItemViewModel CreateShowCheckoutReview();

        IMenuItemViewModel CreateShowSessions();

        /// <summary>
        /// Ties the item to a single column; the caller supplies the Action&lt;object&gt; that the
        /// item is handed to run, so sorting behaviour stays with the caller.
        /// </summary>
        IMenuItemViewModel CreateSort(
            IExplorerColumnViewModel column,
            System.Action<object> onColumnClicked);

        IMenuItemViewModel CreateSync();

        IMenuItemViewModel CreateUndoCheckout();

        IMenuItemViewModel CreateUpdateServerCopy();

        IMenuItemViewModel CreateUploadFilesAction();

        IMenuItemViewModel CreateUploadFiles();

        IMenuItemViewModel CreateUploadFolderAction();

        IMenuItemViewModel CreateUploadFolder();
    }
}
