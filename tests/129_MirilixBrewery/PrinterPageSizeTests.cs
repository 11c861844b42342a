using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Admin.Library.Brewery;
using Mirilix.Brewery;
using Mirilix.Brewery.Printer;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Brewery
{
    // The printer's page-size configuration as the Brewery and the admin programs call it: the
    // static helpers (BrewStaticFunctions), PageSizeConfig and the admin library's SystemPrinter.
    // The Mirilix printer itself (InstallPrinter6.dll) is not on this machine.
    public class PrinterPageSizeTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pagesize-" + Guid.NewGuid().ToString("N"));

        public PrinterPageSizeTests()
        {
            WinUtilitiesFactory.Create(true);
            Directory.CreateDirectory(_dir);
            ClearValues();
        }

        public void Dispose()
        {
            ClearValues();
            try { Directory.Delete(_dir, true); } catch { }
        }

        private static void ClearValues()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY))
            {
                foreach (string name in new[] { "PageSizeSyncTime", "PageSizeSyncErr", "PageSizeConfigFile" })
                    key.DeleteValue(name, false);
            }
        }

        private static void SetValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(BreweryConst.BREWERY_REG_KEY))
                key.SetValue(name, value);
        }

        // Job: the plug-ins ask the Brewery when the printer's page sizes last changed, and have
        // them synchronized with the saved configuration file.
        [Fact]
        public void StaticHelpersReportSyncTimeAndSynchronize()
        {
            var brew = new BrewStaticFunctions();
            Assert.Equal(0, brew.GetPrinterSyncronizeTime());

            long ticks = new DateTime(2026, 1, 2).Ticks;
            SetValue("PageSizeSyncTime", ticks.ToString());
            Assert.Equal(ticks, brew.GetPrinterSyncronizeTime());

            SetValue("PageSizeSyncTime", "not a number");
            Assert.Equal(0, brew.GetPrinterSyncronizeTime());

            // No Mirilix printer here: the sync reports a failure instead of throwing.
            brew.PageSizeConfigSynchronize();
            Assert.Equal(-1, PageSizeConfig.Synchronize());
        }

        // Rules of saving the configuration: an earlier failed sync blocks it before anything is
        // recorded; otherwise the chosen folder is recorded for the next configuration, and without
        // the printer nothing is written.
        [Fact]
        public void SaveRecordsFolderUnlessEarlierSyncFailed()
        {
            string file = Path.Combine(_dir, "prtPages.xml");
            var printer = new BrewUtilities().Printer;
            Assert.Equal("", printer.GetPrinterName());

            SetValue("PageSizeSyncErr", 2);
            Assert.False(new PageSizeConfig(printer).SavePageSizesToFile(file));
            Assert.NotEqual(_dir, new PageSizeConfig(printer).GetXmlPath());

            SetValue("PageSizeSyncErr", 0);
            Assert.False(new PageSizeConfig(printer).SavePageSizesToFile(file));
            Assert.Equal(_dir, new PageSizeConfig(printer).GetXmlPath());
            Assert.False(File.Exists(file));
        }
    }
}
