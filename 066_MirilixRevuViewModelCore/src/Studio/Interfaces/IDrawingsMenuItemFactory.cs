/*
 * Declares a factory that builds each drawings menu item as an IMenuItemViewModel. Most items are
 * built from an IStudioItemSelectionContext, while the refresh, export-log and audit items take no
 * arguments.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Drives the Drawings menu items
    /// </summary>
    public interface IDrawingsMenuItemFactory
    {
        IMenuItemViewModel CreateEditProperties(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateDownloadCopy(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateMoreActions(IStudioItemSelectionContext selectionContext);

        IMenuItemViewModel CreateOpen(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateDeleteDrawingVersion(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateAdd(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateAddUpload(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateAddFromDocuments(IStudioItemSelectionContext selectionContext);
        IMenuItemViewModel CreateDownloadSettings(IStudioItemSelectionContext selectionContext);
        /// <summary>
        /// These three factories take no selection context, so their items cannot depend on what is
        /// selected.
        /// </summary>
        IMenuItemViewModel CreateRefresh();
        IMenuItemViewModel CreateExportLog();
        IMenuItemViewModel CreateAudit();

        // ToolbarCollection specific
        IMenuItemViewModel CreateEmptyAddUpload(IStudioItemSelectionContext selectionContext);
        /// <summary>
        /// Each Empty variant has a same-named non-Empty counterpart earlier in this factory.
        /// </summary>
        IMenuItemViewModel CreateEmptyAddFromDocuments(IStudioItemSelectionContext selectionContext);
    }

}
