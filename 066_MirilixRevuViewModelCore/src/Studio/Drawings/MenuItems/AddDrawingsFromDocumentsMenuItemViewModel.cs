/*
 * Menu entry that starts adding project documents to drawings and is hidden whenever it can't run.
 * It is enabled only when the project is online and documents-to-drawings is turned on. The
 * constructor subscribes to online, permission and drawing-limit changes, so its availability is
 * checked again when any of them changes.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.Permissions;
using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
    public class AddDrawingsFromDocumentsMenuItemViewModel : ADrawingMenuItemViewModel
    {
        private readonly IProjectModulePermissionsProvider _permissionsProvider;

        public AddDrawingsFromDocumentsMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
            // Project.Project must be non-null here, or the constructor throws while reading the
            // permissions provider.
            _permissionsProvider = pProject.Project.ProjectModulePermissionsProvider;

            AddProjectIsOnlineChangedHandler();
            AddPermissionsChangedHandler();
            _permissionsProvider.DrawingLimits.PropertyChanged += OnPermissionsChanged;
        }

        public override string Text => CoreLoc.Translated.StrAddFromDocumentsEllipsis;
        public override string Icon => "Resources/Studio/studio_documents<theme>.svg";
        public override bool IsVisibleWhenDisabled { get { return false; } }

        /// <summary>
        /// A null project counts as offline, which disables the entry.
        /// </summary>
        protected override bool OnCanExecute(object obj) => (Project.Project?.Online() ?? false) &&
            Project.IsDocumentsToDrawingsEnabled;

        /// <summary>
        /// Passes null to AddDocumentsToDrawings. Because the method is async void, the command
        /// returns before the add has finished.
        /// </summary>
        protected override async void OnExecute(object obj)
        {
            await Project.AddDocumentsToDrawings(null);
        }
    }
}
