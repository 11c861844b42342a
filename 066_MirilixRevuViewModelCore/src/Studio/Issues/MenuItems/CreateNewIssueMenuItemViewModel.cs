/*
 * Menu item that opens the web page for creating an issue in the current project. It can execute
 * only while the project reports Online(). On execution it asks the project for its URL factory,
 * builds the create-issue address from the project's Info.ShortGuid and passes it to OpenWebPage.
 * Project is read from the view model on every call, not stored.
 */
using System;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems
{
    public class CreateNewIssueMenuItemViewModel : AMenuItemViewModel
    {
        private readonly IStudioProjectViewModel _projectViewModel;

        public CreateNewIssueMenuItemViewModel(IStudioProjectViewModel projectViewModel)
        {
            _projectViewModel = projectViewModel ?? throw new ArgumentNullException(nameof(projectViewModel));
        }

        public override string Text => CoreLoc.Translated.StrCreateNewIssue;

        public override string Icon => "Resources/Misc/add<theme>.svg";

        public override string ToolTip => CoreLoc.Translated.StrCreateNewIssue;

        public override bool IsVisibleWhenDisabled => false;

        protected override bool OnCanExecute(object obj)
        {
            return _projectViewModel.Project.Online();
        }

        protected override void OnExecute(object obj)
        {
            var urlFactory = _projectViewModel.Project.GetUwaFactory();
            var url = urlFactory.GetCreateIssueUrl(_projectViewModel.Project.Info.ShortGuid);
            _projectViewModel.OpenWebPage(url);
        }
    }
}
