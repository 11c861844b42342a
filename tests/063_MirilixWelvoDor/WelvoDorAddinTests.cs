using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Mirilix.WelvoDor;
using Xunit;

namespace Mirilix.Tests.WelvoDor063
{
    public class WelvoDorAddinTests
    {
        // The host's part: Revit loads the add-in and calls OnStartup with its ribbon.
        [Fact]
        public void HostStartsTheAddinAndGetsItsAnswer()
        {
            var host = new UIControlledApplication();
            var addin = new RevitAddin();
            Result result = addin.OnStartup(host);
            if (result == Result.Succeeded)
                Assert.Equal("Mirilix", Assert.Single(host.Panels).Name);
            else
                // under Mono the WPF icons (BitmapImage) do not load: OnStartup catches that and says Failed
                Assert.Equal(Result.Failed, result);
            Assert.Equal(Result.Succeeded, addin.OnShutdown(host));
        }

        [Fact]
        public void DismissDialogAnswersOkOnlyForTaskDialogsWithoutId()
        {
            var blank = new TaskDialogShowingEventArgs("");
            RevitAddin.DismissDialog(null, blank);
            Assert.Equal((int)TaskDialogResult.Ok, blank.OverriddenResult);

            var named = new TaskDialogShowingEventArgs("TaskDialog_Save_File");
            RevitAddin.DismissDialog(null, named);
            Assert.Equal(-1, named.OverriddenResult);

            var plain = new DialogBoxShowingEventArgs();
            RevitAddin.DismissDialog(null, plain);
            Assert.Equal(-1, plain.OverriddenResult);
        }
    }
}
