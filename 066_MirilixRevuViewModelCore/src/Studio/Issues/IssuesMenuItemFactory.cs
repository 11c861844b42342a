/*
 * Creates the issue menu items for one project: new issue, download and refresh. The constructor
 * rejects null arguments and reads Project from the project view model only once. Download items
 * therefore use that captured project, while the new-issue item keeps the view model and reads its
 * Project when it runs. Refresh items all share the activity and the refresh command given here.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Issues.MenuItems;

namespace Mirilix.Revu.ViewModel.Core.Studio.Issues
{
    public class IssuesMenuItemFactory : IIssuesMenuItemFactory
    {
        private readonly IStudioProjectViewModel _projectViewModel;
        private readonly Mirilix.Studio.Client.SDK.Projects.IStudioProject _project;
        private readonly IIssuesActivityViewModel _activity;
        private readonly IBBCommand _refreshCommand;

        public IssuesMenuItemFactory(IStudioProjectViewModel projectViewModel, IIssuesActivityViewModel activity, IBBCommand refreshCommand)
        {
            _projectViewModel = projectViewModel ?? throw new ArgumentNullException(nameof(projectViewModel));
            _project = _projectViewModel.Project;
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _refreshCommand = refreshCommand ?? throw new ArgumentNullException(nameof(refreshCommand));
        }

        public IMenuItemViewModel CreateNewIssue(IStudioItemSelectionContext selectionContext)
        {
            return new CreateNewIssueMenuItemViewModel(_projectViewModel);
        }

        public IMenuItemViewModel CreateDownload(IStudioItemSelectionContext selectionContext)
        {
            // Each call builds a new item bound to the selection context it is given.
            return new DownloadIssueMenuItemViewModel(_project, selectionContext);
        }

        public IMenuItemViewModel CreateRefresh()
        {
            return new RefreshIssuesMenuItemViewModel(_activity, _refreshCommand);
        }
    }
}
