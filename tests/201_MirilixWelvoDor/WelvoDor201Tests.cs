extern alias WelvoDor007;
extern alias WelvoDor201;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using SelviDex;
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using Xunit;
using P = WelvoDor201::Mirilix.WelvoDor;
using W = WelvoDor007::Mirilix.WelvoDor;

namespace Mirilix.Tests.WelvoDor201
{
    public class WelvoDor201Tests
    {
        public WelvoDor201Tests()
        {
            // The host program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        // The machine's registry as the installer leaves it, kept under a key of the test's own
        // (HKLM is the Revit plug-in list; the rest is the real registry).
        sealed class InstalledRegistry : IBBRegistry
        {
            readonly IBBRegistry real = new BBRegistry();
            public readonly string Root = "Software\\MirilixTests\\" + Guid.NewGuid().ToString("N");
            public IBBRegistryKey ClassesRoot => real.ClassesRoot;
            public IBBRegistryKey CurrentConfig => real.CurrentConfig;
            public IBBRegistryKey CurrentUser => real.CurrentUser;
            public IBBRegistryKey LocalMachine => real.CurrentUser.CreateSubKey(Root);
            public IBBRegistryKey PerformanceData => real.PerformanceData;
            public IBBRegistryKey Users => real.Users;
            public object GetValue(string keyName, string valueName, object defaultValue) => real.GetValue(keyName, valueName, defaultValue);
            public void SetValue(string keyName, string valueName, object value) => real.SetValue(keyName, valueName, value);
            public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind) => real.SetValue(keyName, valueName, value, valueKind);
        }

        // Reads the plug-in the ribbon commands share.
        sealed class CommandProbe : W.RevitExternalCommandBase
        {
            public static APlugin Plugin => m_oPushbuttonPub?.Plugin;
        }

        // The Brewery's settings folder of the Revit plug-in as the installer leaves it: one job options
        // file. createdRoot is the first folder on its path that was not there before (null if none).
        static string InstallJobOptions(out string createdRoot)
        {
            string folder = System.IO.Path.Combine(Mirilix.Brewery.Utilities.GetBrewerySettingsFolder(), "Revit.plugin");
            createdRoot = null;
            for (string dir = folder; dir != null && !System.IO.Directory.Exists(dir); dir = System.IO.Path.GetDirectoryName(dir))
                createdRoot = dir;
            System.IO.Directory.CreateDirectory(folder);
            string file = System.IO.Path.Combine(folder, "WelvoDor201-" + Guid.NewGuid().ToString("N") + ".joboptions");
            System.IO.File.WriteAllText(file, "%HeightValue 1100\r\n%WidthValue 850\r\n%DownSampleResolution 300\r\n");
            return file;
        }

        // Revit runs the add-in's Create PDF (then Batch PDF) command; the framework loads the Revit plug-in (201)
        // that the installer registered for "Revit2017" and gives it the host. The plug-in's
        // settings ask the conversion engine for its file types (the engine stand-in offers none of
        // its own) and take the installed job options; then the framework looks for the product's
        // PDF printer, which only the installer's driver adds: none here, so the plug-in is dropped
        // and the command tells Revit.
        [Fact]
        public void CreatePdfCommandLoadsTheRegisteredPlugInWhichStopsAtThePdfPrinter()
        {
            var registry = new InstalledRegistry();
            string year = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
            using (IBBRegistryKey plugins = registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\" + year + "\\Plugins\\Plugins"))
                plugins.SetValue("Revit2017", typeof(P.RevitPlugin).Assembly.Location);
            BBRegistryFactory.SetRegistry(registry);
            string jobOptions = InstallJobOptions(out string createdRoot);
            try
            {
                var doc = new Document { Title = "Tower", PathName = "/tmp/Tower.rvt" };
                var sheet = new ViewSheet { Id = new ElementId(10), Document = doc, Name = "A101", SheetNumber = "A101", ViewType = ViewType.DrawingSheet };
                doc.Elements[10] = sheet;
                doc.ActiveView = sheet;
                var app = new UIApplication { ActiveUIDocument = new UIDocument(doc), Application = new Autodesk.Revit.ApplicationServices.Application { VersionName = "Autodesk Revit 2017" } };
                string message = null;

                Result result = new W.CreatePDFCommand().Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet());

                Assert.Equal(Result.Failed, result);
                Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
                Assert.Null(CommandProbe.Plugin);
                // Batch PDF asks for the plug-in the same way and stops at the same step
                message = null;
                Assert.Equal(Result.Failed, new W.BatchPDFCommand().Execute(new ExternalCommandData { Application = app }, ref message, new ElementSet()));
                Assert.Equal("Could not create Mirilix Plugin for Revit.", message);
                // the plug-in's own start, as the framework runs it before the printer check
                var plugin = new P.RevitPlugin();
                Assert.True(plugin.Initialize(app));
                AConversionSettings settings = plugin.GlobalConversionSettings;
                Assert.Empty((System.Collections.Generic.List<SupportedFileType>)settings.Get(AConversionSettings.DEF_FILE_TYPE_LIST));
                Assert.Equal(1100, settings.GetJobOptsCopy().Height);
                Assert.Equal(850, settings.GetJobOptsCopy().Width);
            }
            finally
            {
                BBRegistryFactory.Reset();
                Registry.CurrentUser.DeleteSubKeyTree(registry.Root, false);
                System.IO.File.Delete(jobOptions);
                if (createdRoot != null)
                    System.IO.Directory.Delete(createdRoot, true);
            }
        }

        // The Revit plug-in's settings: "use the last PDF folder" starts as "1" (on), and a changed
        // "include model" is saved for the next settings object to read.
        [Fact]
        public void RevitSettingsStartWithTheLastPdfFolderOnAndSaveIncludeModel()
        {
            string jobOptions = InstallJobOptions(out string createdRoot);
            try
            {
                var settings = new P.RevitConversionSettings();
                Assert.Equal("1", settings.GetString(P.RevitConversionSettings.USE_LAST_PDF_FOLDER));
                settings.Set(P.RevitConversionSettings.INCLUDE_MODEL, "0");
                Assert.Equal(0, settings.Update());
                Assert.False(new P.RevitConversionSettings().GetBool(P.RevitConversionSettings.INCLUDE_MODEL));
                settings.Set(P.RevitConversionSettings.INCLUDE_MODEL, "1");
                settings.Update();
            }
            finally
            {
                System.IO.File.Delete(jobOptions);
                if (createdRoot != null)
                    System.IO.Directory.Delete(createdRoot, true);
            }
        }

        // The page setup's stored codes become the host's print parameters; user margins typed in
        // a metric project are millimetres, which Revit takes in inches.
        [Fact]
        public void PageSetupSetsTheHostsPrintParametersAndConvertsMetricMargins()
        {
            var doc = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
            doc.PrintManager.PaperSizes.Insert(new PaperSize("A3", 297, 420));
            var setup = new P.RevitPageSetup();
            setup.Set(P.RevitPageSetup.MEDIA_NAME, "A3");
            setup.Set(P.RevitPageSetup.PAGE_ORIENTATION, "1");
            setup.Set(P.RevitPageSetup.PAPER_PLACEMENT, "1");
            setup.Set(P.RevitPageSetup.MARGIN_TYPE, "2");
            setup.Set(P.RevitPageSetup.USER_DEFINED_MARGIN_X, "25.4");
            setup.Set(P.RevitPageSetup.USER_DEFINED_MARGIN_Y, "12.7");
            setup.Set(P.RevitPageSetup.ZOOM_TYPE, "1");
            setup.Set(P.RevitPageSetup.ZOOM, "50");
            setup.Set(P.RevitPageSetup.RASTER_QUALITY, "9");
            var jobOptions = new JobOpts(new Mirilix.Brewery.JobOptions());

            setup.SetPageSetup(doc.PrintManager, jobOptions, doc);

            PrintParameters p = doc.PrintManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            Assert.Equal("A3", p.PaperSize.Name);
            Assert.Equal(PageOrientationType.Landscape, p.PageOrientation);
            Assert.Equal(3, jobOptions.Orient);
            Assert.Equal(PaperPlacementType.Margins, p.PaperPlacement);
            Assert.Equal(MarginType.UserDefined, p.MarginType);
            Assert.Equal(1.0, p.UserDefinedMarginX, 6);
            Assert.Equal(0.5, p.UserDefinedMarginY, 6);
            Assert.Equal(ZoomType.Zoom, p.ZoomType);
            Assert.Equal(50, p.Zoom);
            // a code it does not know leaves the host's raster quality as it was
            Assert.Equal(RasterQualityType.Low, p.RasterQuality);
        }

        // A viewport turned on its sheet: the rooms' outlines taken from its view are turned with it,
        // about the viewport's centre, the way the viewport turns (a quarter turn either way).
        [Fact]
        public void RoomOutlinesTurnAboutTheViewportCentreAsTheViewportIsTurned()
        {
            var centre = new[] { new System.Drawing.PointF(10, 10) };
            var points = new[] { new System.Drawing.PointF(12, 10) };

            System.Drawing.PointF clockwise = P.RoomsCollector.RotatePoints(ViewportRotation.Clockwise, points, centre)[0];
            System.Drawing.PointF counter = P.RoomsCollector.RotatePoints(ViewportRotation.Counterclockwise, points, centre)[0];

            Assert.Equal(10, clockwise.X, 3);
            Assert.Equal(8, clockwise.Y, 3);
            Assert.Equal(10, counter.X, 3);
            Assert.Equal(12, counter.Y, 3);
            Assert.Same(points, P.RoomsCollector.RotatePoints(ViewportRotation.None, points, centre));
        }
    }
}
