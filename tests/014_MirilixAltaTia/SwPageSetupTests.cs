extern alias altatia;
using altatia::Mirilix.AltaTia;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    public partial class AddinTests
    {
        // Before a sheet prints, the plug-in's page setup is given to the host: a user paper size
        // in the host's paper units (a tenth of a millimetre) from the page size in points, landscape
        // when wider, the same orientation for the PDF job, and the margins and line weights as
        // user preferences. Afterwards the host's own page setup is put back.
        [Fact]
        public void SwPageSetup_GivesTheSheetsPaperToTheHost_AndPutsTheHostsBack()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            StandInModel drawing = Drawing(host);
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            var doc = (SwNativeDoc)plugin.GetActiveDoc();
            var setup = (SwPageSetup)doc.PageSetup;
            setup.Set(SwPageSetup.PAPER_WIDTH, "792");
            setup.Set(SwPageSetup.PAPER_HEIGHT, "612");
            var job = plugin.GlobalConversionSettings.GetJobOptsCopy();
            var hostSetup = (StandInPageSetup)drawing.PageSetup;

            setup.SaveNativePageSetup(doc, "Sheet1", true, 0, job);

            Assert.Equal(256, hostSetup.PrinterPaperSize);
            Assert.Equal(2159, hostSetup.PrinterPaperLength);
            Assert.Equal(2794, hostSetup.PrinterPaperWidth);
            Assert.Equal(2, hostSetup.Orientation);
            Assert.Equal(3, job.Orient);
            Assert.Equal(15, host.Preferences.Count);

            Assert.True(setup.ResetSolidWorksSettings(doc));
            Assert.Equal(0, hostSetup.PrinterPaperSize);
            Assert.Equal(0, hostSetup.PrinterPaperLength);
            Assert.Equal(0, hostSetup.PrinterPaperWidth);
            Assert.Equal("", drawing.Printer);
        }

        // On a first run nothing is stored yet, so the global setup takes the built-in defaults:
        // the part and assembly window prints at 100 percent.
        [Fact]
        public void SwPageSetup_FirstRunDefaults_PrintTheWindowAtFullScale()
        {
            string key = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SolidWorks";
            using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key)) k.DeleteValue(SwPageSetup.PRINT_WINDOW_SCALE, false);
            var setup = new SwPageSetup();

            Assert.True(setup.LoadDefaultGlobalPageSetup());
            Assert.Equal("100", setup.GetString(SwPageSetup.PRINT_WINDOW_SCALE));
        }
    }
}
