using Mirilix.Revu.ViewModel.Core.Studio;

namespace Mirilix.Windows.View.DocumentTab.StudioTab
{
    /// <summary>
    /// The workspace tab of a Studio project's dashboard.
    /// </summary>
    public class StudioDashboardTabHeaderControl : AWorkspaceTabHeaderControl
    {
        private readonly ProjectDashboardViewModel _viewModel;

        public StudioDashboardTabHeaderControl(ProjectDashboardViewModel pViewModel)
        {
            _viewModel = pViewModel;
            Text = pViewModel.Name;
        }

        public ProjectDashboardViewModel ViewModel
        {
            get { return _viewModel; }
        }
    }
}
