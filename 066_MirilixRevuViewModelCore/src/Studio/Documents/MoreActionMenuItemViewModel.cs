/*
 * Defines the "more" button of a document menu. The button itself runs nothing and is enabled only
 * while the project is online, and its submenu is built fresh each time it opens. When
 * SubmenuCommand receives a MenuOpenedEventArgs, CreateMenuItems makes a new set of item view
 * models bound to the same project and selection context. The trimmed list is then handed back
 * through the event args.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class MoreActionMenuItemViewModel : ADocumentMenuItemViewModel
    {
        public MoreActionMenuItemViewModel(IStudioProjectViewModel pProject, IDocumentItemSelectionContext pSelectionContext)
            : base(pProject, pSelectionContext)
        {
            SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
            AddProjectIsOnlineChangedHandler();
        }

        public override string Text
        {
            get
            {
                return Resources.StrEllipsis;
            }
        }

        public override string Icon
        {
            get
            {
                return "Resources/Misc/more<theme>.svg";
            }
        }

        public override string ToolTip
        {
            get
            {
                return Resources.StrMore;
            }
        }

        /// <summary>
        /// Stays visible while disabled, so the button still shows when the project is offline.
        /// </summary>
        public override bool IsVisibleWhenDisabled => true;

        public override IBBCommand SubmenuCommand { get; }

        protected override bool OnCanExecute(object obj)
        {
            // Read from the project on each query, not cached.
            return Project.Project.Online();
        }

        /// <summary>
        /// Clicking the button itself does nothing; its work is done through SubmenuCommand.
        /// </summary>
        protected override void OnExecute(object obj)
        {
        }

        protected virtual void OnSubmenuExecute(object obj)
        {
            // Any other argument type is ignored and no items are produced.
            var eventArgs = obj as MenuOpenedEventArgs;
            if (eventArgs != null)
            {
                var menuItems = CreateMenuItems();
                eventArgs.Items = menuItems.Trim();
            }
        }

        /// <summary>
        /// Returns 24 entries: ten items, a null, seven items, a null and five items. Each call
        /// makes new instances, so every opening sees the selection as it stands at that moment.
        /// Because the method is virtual, a derived class can supply a different list.
        /// </summary>
        protected virtual IList<IMenuItemViewModel> CreateMenuItems()
        {
            return new IMenuItemViewModel[]
                {
                    new OpenFileMenuItemViewModel(Project, SelectionContext),
                    new CheckOutMenuItemViewModel(Project, SelectionContext),
                    new CheckInMenuItemViewModel(Project, SelectionContext),
                    new DownloadMenuItemViewModel(Project, SelectionContext),
                    new OpenProjectCopyMenuItemViewModel(Project, SelectionContext),
                    new UpdateServerCopyMenuItemViewModel(Project, SelectionContext),
                    new UndoCheckoutMenuItemViewModel(Project, SelectionContext),
                    new RevokeCheckoutMenuItemViewModel(Project, SelectionContext),
                    new ReplaceFileMenuItemViewModel(Project, SelectionContext),
                    new RevertChangesMenuItemViewModel(Project, SelectionContext),
                    null,
                    new RenameItemMenuItemViewModel(Project, SelectionContext),
                    new MoveMenuItemViewModel(Project, SelectionContext),
                    new CutMenuItemViewModel(Project, SelectionContext),
                    new CopyMenuItemViewModel(Project, SelectionContext),
                    new PasteMenuItemViewModel(Project, SelectionContext),
                    new DiscardChangesMenuItemViewModel(Project, SelectionContext),
                    new DeleteItemMenuItemViewModel(Project, SelectionContext),
                    null,
                    new AddToNewSessionMenuItemViewModel(Project, SelectionContext),
                    new ShareLinkMenuItemViewModel(Project, SelectionContext),
                    new RevisionHistoryMenuItemViewModel(Project, SelectionContext),
                    new ShowCheckoutReviewMenuItemViewModel(Project, SelectionContext),
                    new PropertiesMenuItemViewModel(Project, SelectionContext)
                };
        }
    }
}
