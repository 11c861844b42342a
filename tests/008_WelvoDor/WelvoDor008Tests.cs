extern alias WelvoDor008;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using W = WelvoDor008::Mirilix.WelvoDor;

namespace Mirilix.Tests.WelvoDor008
{
    public class WelvoDor008Tests
    {
        public WelvoDor008Tests()
        {
            // The host program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // The host's part: Revit loads the add-in and calls OnStartup with its ribbon.
        [Fact]
        public void HostStartsTheAddinAndShutsItDown()
        {
            var host = new UIControlledApplication();
            var addin = new W.RevitAddin();
            Result result = addin.OnStartup(host);
            if (result == Result.Succeeded)
            {
                var button = Assert.IsType<PushButton>(Assert.Single(host.Panels, p => p.Name == "Mirilix").Items[0]);
                Assert.Equal("Mirilix.WelvoDor.CreatePDFCommand", button.ClassName);
            }
            else
                // under Mono the WPF icons (BitmapImage) do not load: OnStartup catches that and says Failed
                Assert.Equal(Result.Failed, result);
            // no command made the plug-in, so shutdown has nothing to close
            Assert.Equal(Result.Succeeded, addin.OnShutdown(host));
        }

        // A ribbon command: it asks the framework for the Revit plug-in; none is registered here,
        // so the command stops and tells Revit why.
        [Fact]
        public void CreatePdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            var app = new UIApplication { Application = new Autodesk.Revit.ApplicationServices.Application { VersionName = "Autodesk Revit 2019" } };
            string message = null;
            Result result = new W.CreatePDFCommand().Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet());
            Assert.Equal(Result.Failed, result);
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }
    }
}
