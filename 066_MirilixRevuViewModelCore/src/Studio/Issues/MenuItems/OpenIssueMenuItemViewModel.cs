/*
 * Opens the web page of each selected issue. The item is enabled only when the project view model
 * and its project exist and the project is online. Execution starts one thread-pool task per
 * selected issue. Each task builds the issue detail URL from the project's short GUID and the
 * issue id, then hands it to the project view model to open.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using System.Threading.Tasks;


namespace Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems
{
    public class OpenIssueMenuItemViewModel : AMenuItemViewModel
    {
        private readonly IStudioProjectViewModel _projectViewModel;
        private readonly IStudioItemSelectionContext _selectionContext;

        public OpenIssueMenuItemViewModel(
            IStudioProjectViewModel projectViewModel,
            IStudioItemSelectionContext selectionContext)
        {
            _projectViewModel = projectViewModel;
            _selectionContext = selectionContext;
        }

        public override string Text => CoreLoc.Translated.StrOpen;

        public override string Icon => "Resources/Studio/studio_issues<theme>.svg";

        public override string ToolTip => CoreLoc.Translated.StrOpen;

        protected override bool OnCanExecute(object obj)
        {
            // A missing project view model or project counts as not executable instead of
            // throwing.
            return _projectViewModel?.Project?.Online() == true;
        }

        protected override void OnExecute(object obj)
        {
            foreach (IIssueItemViewModel item in GetSelectedIssueItems())
            {
                // Each task captures its own loop item, so every issue gets its own URL; the tasks
                // are not awaited, so OnExecute returns before any page opens.
                Task.Run(() =>
                {
                    string url = _projectViewModel.Project.GetUwaFactory().GetIssueDetailUrl(
                        _projectViewModel.Project.Info.ShortGuid, item.Issue.Id);

                    _projectViewModel.OpenWebPage(url);
                });
            }
        }

        private IEnumerable<IIssueItemViewModel> GetSelectedIssueItems()
        {
            return _selectionContext?.GetSelectedItems().OfType<IIssueItemViewModel>().ToArray();
        }
    }
}
