/*
 * Builds the menu item view models for the drawings area, binding each one to the project view
 * model and, where it needs them, to the drawings tab, a selection context, or this factory. The
 * Add and MoreActions items receive the factory itself, so they can create further items through
 * it; the Add item builds its upload and from-documents children this way. CreateExportLog reads
 * the tab's DrawingLog at call time, and DrawingLogViewModel calls it while building its action
 * menu, so the tab must already be able to return its log at that point.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings
{
    public class DrawingsMenuItemFactory : IDrawingsMenuItemFactory
    {
        private readonly IStudioProjectViewModel _projectViewModel;
        private readonly DrawingTabViewModel _drawingsTab;

        /// <summary>
        /// Both arguments are required, and null throws at construction instead of when a menu is
        /// built.
        /// </summary>
        public DrawingsMenuItemFactory(IStudioProjectViewModel projectViewModel, DrawingTabViewModel drawingsTab)
        {
            _projectViewModel = projectViewModel ?? throw new ArgumentNullException(nameof(projectViewModel));
            _drawingsTab = drawingsTab ?? throw new ArgumentNullException(nameof(drawingsTab));
        }

        /// <summary>
        /// Passing this factory lets the Add item create its upload and from-documents children
        /// with the same selection context.
        /// </summary>
        public IMenuItemViewModel CreateAdd(IStudioItemSelectionContext selectionContext)
        {
            return new AddDrawingsMenuItemViewModel(this, _projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateAddUpload(IStudioItemSelectionContext selectionContext)
        {
            return new UploadDrawingsMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateAddFromDocuments(IStudioItemSelectionContext selectionContext)
        {
            return new AddDrawingsFromDocumentsMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateMoreActions(IStudioItemSelectionContext selectionContext)
        {
            return new DrawingsMoreActionMenuItemViewModel(this, selectionContext);
        }

        /// <summary>
        /// The audit item is the only selection-dependent kind here that takes no selection
        /// context; it needs only the project.
        /// </summary>
        public IMenuItemViewModel CreateAudit()
        {
            return new AuditDrawingsMenuItemViewModel(_projectViewModel);
        }

        public IMenuItemViewModel CreateOpen(IStudioItemSelectionContext selectionContext)
        {
            // Open and delete-version also receive the drawings tab, unlike the items that need
            // only the project.
            return new OpenDrawingMenuItemViewModel(_drawingsTab, _projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateDeleteDrawingVersion(IStudioItemSelectionContext selectionContext)
        {
            return new DeleteDrawingVersionMenuItemViewModel(_drawingsTab, _projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateEditProperties(IStudioItemSelectionContext selectionContext)
        {
            return new EditPropertiesMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateDownloadCopy(IStudioItemSelectionContext selectionContext)
        {
            return new DownloadCopyMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateDownloadSettings(IStudioItemSelectionContext selectionContext)
        {
            return new DownloadSettingsMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateRefresh()
        {
            // Wraps the tab's own RefreshCommand, so choosing refresh from the menu runs the same
            // command as the tab's refresh.
            return new RefreshDrawingsMenuItemViewModel(_drawingsTab, _drawingsTab.RefreshCommand);
        }

        public IMenuItemViewModel CreateExportLog()
        {
            return new ExportDrawingLogMenuItemViewModel(_projectViewModel, _drawingsTab.DrawingLog);
        }

        public IMenuItemViewModel CreateEmptyAddUpload(IStudioItemSelectionContext selectionContext)
        {
            // The empty variants are separate view model types that take the same arguments as
            // CreateAddUpload and CreateAddFromDocuments.
            return new EmptyUploadDrawingsMenuItemViewModel(_projectViewModel, selectionContext);
        }

        public IMenuItemViewModel CreateEmptyAddFromDocuments(IStudioItemSelectionContext selectionContext)
        {
            return new EmptyAddDrawingsFromDocumentsMenuItemViewModel(_projectViewModel, selectionContext);
        }

    }
}
