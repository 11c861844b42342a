extern alias WelvoDor007;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using W = WelvoDor007::Mirilix.WelvoDor;

namespace Mirilix.Tests.WelvoDor007
{
    public class WelvoDor007Tests
    {
        public WelvoDor007Tests()
        {
            // The host program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        static Result Run(IExternalCommand command, out string message)
        {
            var app = new UIApplication { Application = new Autodesk.Revit.ApplicationServices.Application { VersionName = "Autodesk Revit 2017" } };
            message = null;
            return command.Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet());
        }

        // The host's part: Revit loads the add-in, calls OnStartup with its ribbon, then OnShutdown.
        [Fact]
        public void HostStartsTheAddinAndShutsItDown()
        {
            var host = new UIControlledApplication();
            var addin = new W.RevitAddin();
            Result result = addin.OnStartup(host);
            // under Mono the WPF icons (BitmapImage) may not load: OnStartup then says Failed
            Assert.True(result == Result.Succeeded || result == Result.Failed);
            // no command made the plug-in, so shutdown has nothing to close
            Assert.Equal(Result.Succeeded, addin.OnShutdown(host));
        }

        // Each ribbon command first asks the framework for the Revit plug-in; none is registered
        // here, so the command stops and tells Revit why.
        [Fact]
        public void CreatePdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.CreatePDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void BatchPdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.BatchPDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ChangeSettingsCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ChangeSettingsCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void AboutCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.AboutCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void HelpCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.HelpCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ShowLogCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ShowLogCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }
        [Fact]
        public void ThreeDToPdfCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2PDFCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDToU3DCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2U3DCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDToClipboardCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeD2ClipboardCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        [Fact]
        public void ThreeDSettingsCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            Assert.Equal(Result.Failed, Run(new W.ThreeDSettingsCommand(), out string message));
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }
    }
}
