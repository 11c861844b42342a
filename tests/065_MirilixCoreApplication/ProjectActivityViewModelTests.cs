using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The project dashboard's activity list (ProjectActivityViewModel as IProjectActivityViewModel): finished
    // uploads are listed, one is taken out by its ID, and the clear command empties the list.
    public class ProjectActivityViewModelTests
    {
        [Fact]
        public void Activities_are_removed_by_their_id_and_the_clear_command_empties_the_list()
        {
            IProjectActivityViewModel activity = new ProjectActivityViewModel();
            var plans = new ProjectActivityItemViewModel("Uploaded 3 files to Plans", false);
            var specs = new ProjectActivityItemViewModel("Uploaded 2 files to Specs", true);
            activity.AddActivity(plans);
            activity.AddActivity(specs);

            activity.RemoveActivity(plans.ID);

            var left = Assert.Single(activity.ActivityItems);
            Assert.Same(specs, left);
            Assert.True(left.HasErrors);
            Assert.False(left.HasProgress);

            Assert.True(activity.ClearActivitiesCommand.CanExecute(null));
            activity.ClearActivitiesCommand.Execute(null);

            Assert.Empty(activity.ActivityItems);
        }
    }
}
