extern alias revu100;
using System.Linq;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class InsertionDestinationTests
    {
        /// <summary>
        /// The blank page dialog's placement: after the last page appends, before a chosen page
        /// takes that page's index, after it the next one; a page number past the end is held at
        /// the last page.
        /// </summary>
        [Fact]
        public void TheTargetIndexFollowsTheChosenPageAndSide()
        {
            var destination = new InsertionDestinationViewModel(10, 3, InsertLocation.After, InsertRelativeTo.Last, true);
            Assert.Equal(10, destination.GetTargetPage());

            destination.InsertRelative = InsertRelativeTo.Custom;
            Assert.Equal(4, destination.CustomPage);
            destination.SelectedInsertLocation = destination.InsertLocations.Single(l => l.Value == InsertLocation.Before);
            Assert.Equal(3, destination.GetTargetPage());

            destination.CustomPage = 25;
            Assert.Equal(10, destination.CustomPage);
            destination.SelectedInsertLocation = destination.InsertLocations.ElementAt(1);
            Assert.Equal(10, destination.GetTargetPage());

            destination.InsertRelative = InsertRelativeTo.First;
            Assert.Equal(1, destination.GetTargetPage());
        }
    }
}
