extern alias WelvoDor137;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using W = WelvoDor137::Mirilix.WelvoDor;

namespace Mirilix.Tests.WelvoDor137
{
    public class WelvoDor137Tests
    {
        public WelvoDor137Tests()
        {
            // The host program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // A ribbon command as Revit calls it: it asks the framework for the Revit 2023 plug-in;
        // none is registered here, so the command stops and tells Revit why.
        [Fact]
        public void AboutCommandStopsWhenNoRevitPlugInIsRegistered()
        {
            var app = new UIApplication { Application = new Autodesk.Revit.ApplicationServices.Application { VersionName = "Autodesk Revit 2023" } };
            string message = null;
            Result result = new W.AboutCommand().Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet());
            Assert.Equal(Result.Failed, result);
            Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
        }

        // The host's part: Revit 2023 loads the add-in and calls OnStartup with its ribbon, then
        // OnShutdown.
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

        class Probe : W.RevitExternalCommand
        {
            public string Name(string title, string view) =>
                GetOutputFileName(new UIDocument(new Document { Title = title }), new View3D { Title = view });
        }

        // The output file name: document title (without extension) and view title, joined by
        // " - " only when both are there; bad file-name characters become "_"; at most 252 characters.
        [Fact]
        public void OutputFileNameJoinsCleansAndCaps()
        {
            var p = new Probe();
            Assert.Equal("Tower - {3D}", p.Name("Tower.rvt", "{3D}"));
            Assert.Equal("{3D}", p.Name(null, "{3D}"));
            Assert.Equal("Tower", p.Name("Tower.rvt", ""));
            Assert.Equal("Tower - A_B", p.Name("Tower.rvt", "A/B"));
            Assert.Equal(252, p.Name("Tower.rvt", new string('x', 400)).Length);
        }
    }
}
