/*
 * Parent "Add drawings" menu entry that groups the upload and add-from-documents children, both
 * built through the factory with the same selection context. It is visible only with upload
 * permission, and it stays visible while disabled. It is disabled when the project is offline or
 * the upload limit is reached, and in the limit case the tooltip tells the user to contact an
 * admin. Changes to the drawing limits raise CanExecuteChanged again and refresh the tooltip.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.Permissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
    public class AddDrawingsMenuItemViewModel : ADrawingMenuItemViewModel
    {
        private readonly IDrawingsMenuItemFactory _menuFactory;
        private readonly IStudioItemSelectionContext _selectionContext;
        private readonly IProjectModulePermissionsProvider _permissionsProvider;

        public AddDrawingsMenuItemViewModel(IDrawingsMenuItemFactory menuFactory,
            IStudioProjectViewModel pProjectViewModel, IStudioItemSelectionContext pSelectionContext)
            : base(pProjectViewModel, pSelectionContext)
        {
            _menuFactory = menuFactory ?? throw new ArgumentNullException(nameof(menuFactory));
            // The selection context is checked here as well, because the constructor uses it
            // directly to build the children.
            _selectionContext = pSelectionContext ?? throw new ArgumentNullException(nameof(pSelectionContext));
            // Project must be non-null here, or the constructor throws.
            _permissionsProvider = pProjectViewModel.Project.ProjectModulePermissionsProvider;
            // The children are created once at construction and kept in a fixed array.
            Children = new IMenuItemViewModel[]
            {
                _menuFactory.CreateAddUpload(_selectionContext),
                _menuFactory.CreateAddFromDocuments(_selectionContext)
            };
            AddProjectIsOnlineChangedHandler();
            _permissionsProvider.DrawingLimits.PropertyChanged += DrawingLimitsOnPropertyChanged;
        }

        private void DrawingLimitsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanExecuteChanged is raised through MainThreadInvoker, while the ToolTip notice is
            // raised directly on the thread that fired the limits event.
            MainThreadInvoker.Invoke(Command.RaiseCanExecuteChanged);
            RaisePropertyChanged(nameof(ToolTip));
        }

        public override string Text => CoreLoc.Translated.StrAddDrawings;
        public override string Icon => null;
        public override bool IsVisibleWhenDisabled { get { return true; } }

        /// <summary>
        /// Both upload permission and the base visibility must hold for the entry to show.
        /// </summary>
        public override bool IsVisible => _permissionsProvider.DrawingPermissions.Upload && base.IsVisible;

        /// <summary>
        /// Returns a tooltip only when the upload limit is Reached; in every other state it returns
        /// null.
        /// </summary>
        public override string ToolTip => _permissionsProvider.DrawingLimits.UploadStatus == UploadLimitStatusEnum.Reached
            ? CoreLoc.Translated.StrContactAdminForAccess
            : null;

        /// <summary>
        /// For example, an online project whose upload limit is Reached gives a disabled entry that
        /// still shows, because IsVisibleWhenDisabled is true, and it carries the contact-admin
        /// tooltip.
        /// </summary>
        protected override bool OnCanExecute(object obj) => (Project.Project?.Online() ?? false) &&
            _permissionsProvider.DrawingLimits.UploadStatus != UploadLimitStatusEnum.Reached;

        /// <summary>
        /// Get-only property, assigned once in the constructor.
        /// </summary>
        public override IEnumerable<IMenuItemViewModel> Children { get; }
    }
}
