/*
 * Parent submenu entry for adding the selected files to an existing session. Its child entries are
 * built each time the submenu opens: SubmenuCommand receives MenuOpenedEventArgs and fills it with
 * one AddToExistingSessionMenuItem per session. The entry is enabled only when the project reports
 * at least one session and accepts the selection. It subscribes to online changes, so its enabled
 * state is re-evaluated when connectivity changes.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    using System;
    using System.Collections.Generic;

    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Eventing;
    using Mirilix.Core.Utilities.Extensions;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.API.Client.Model.Projects;

    public class AddToExistingSessionSubMenuViewModel : ADocumentMenuItemViewModel
    {
        public AddToExistingSessionSubMenuViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
            // Opening the submenu goes through this command, not through OnExecute.
            this.SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
            this.AddProjectIsOnlineChangedHandler();
        }

        public override string Text
        {
            get { return CoreLoc.Translated.StrAddToExistingSession; }
        }

        public override string Icon
        {
            get { return CoreLoc.Const.StrStudioSessionImage; }
        }

        public override bool IsVisibleWhenDisabled
        {
            get { return false; }
        }

        public override IBBCommand SubmenuCommand { get; }

        /// <summary>
        /// A null or empty session list disables the entry before the project's file check is
        /// asked.
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            var sessions = this.Project.GetSessionResponseDto();
            return ((sessions != null) && (sessions.Count > 0)) && this.Project.CanAddFilesToExistingSession(GetSelectedProjectItems());
        }

        protected override void OnExecute(object obj)
        {
            // Executes on the SubMenuCommand.
        }

        /// <summary>
        /// Arguments of any other type are ignored, leaving the submenu unchanged.
        /// </summary>
        protected virtual void OnSubmenuExecute(object obj)
        {
            if (obj is MenuOpenedEventArgs menuOpenedEventArgs)
            {
                var items = CreateMenuItems();
                menuOpenedEventArgs.Items = items.Trim();
            }
        }

        /// <summary>
        /// Sessions are added in the order the project returns them. Each child shares this project
        /// and selection context, so it reads the selection when it runs, not when the submenu
        /// opened.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateMenuItems()
        {
            List<IMenuItemViewModel> menuItems = new List<IMenuItemViewModel>();
            var sessions = this.Project.GetSessionResponseDto();
            foreach (var sessionDto in sessions)
            {
                menuItems.Add(new AddToExistingSessionMenuItem(this.Project, this.SelectionContext, sessionDto));
            }

            return menuItems;
        }
    }
}
