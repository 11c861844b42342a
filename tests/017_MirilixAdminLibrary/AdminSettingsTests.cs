using System;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The administrator's settings as the plug-ins administrator's checkboxes read and write them: the Office
    /// plug-in's converter choice (Plugins\Office UseAspose), Revu's auto check-out and the printer's page size.
    /// </summary>
    public class AdminSettingsTests : IDisposable
    {
        public AdminSettingsTests()
        {
            SetLog(WinUtilitiesFactory.Create(true).GetLogger());
            Dispose();
        }

        private static void SetLog(Mirilix.Core.Logger.ILogger pLogger)
        {
            AdminManager.log = pLogger;
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_PLUGINS + "\\Office", true))
                key?.DeleteValue("UseAspose", false);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_MIRILIX, true))
                key?.DeleteValue("AutoCheckOut", false);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PrinterKey(), true))
                key?.DeleteValue("DefaultPageSize", false);
        }

        private static string PrinterKey()
        {
            return @"Software\Mirilix Software\" + AdminManager.DominantRevuVersion + @"\Brewery\V45\Printer Driver";
        }

        [Fact]
        public void ConverterChoiceIsReadChangedAndWritten()
        {
            new AdminManager(null) { Silent = true };
            Assert.True(AdminManager.UseAspose); // no value: the Office plug-in converts with Aspose

            AdminManager.UseAspose = false; // the console's "use Microsoft PDF" box checked
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_PLUGINS + "\\Office"))
                Assert.Equal("0", key.GetValue("UseAspose"));
            Assert.False(AdminManager.UseAspose);

            AdminManager.UseAspose = true;
            Assert.True(AdminManager.UseAspose);
        }

        [Fact]
        public void AutoCheckOutIsWrittenAsADword()
        {
            new AdminManager(null) { Silent = true };
            Registry.CurrentUser.CreateSubKey(AdminManager.REG_KEY_MIRILIX).Close();
            Assert.False(AdminManager.AutoCheckOutEnabled);

            AdminManager.AutoCheckOutEnabled = true;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_MIRILIX))
                Assert.Equal(1, key.GetValue("AutoCheckOut"));
            Assert.True(AdminManager.AutoCheckOutEnabled);

            AdminManager.AutoCheckOutEnabled = false;
            Assert.False(AdminManager.AutoCheckOutEnabled);
        }

        [Fact]
        public void PageSizeIsReadWhereOnlyTheUserKeyIs()
        {
            ManagePrinter printer = new AdminManager(null) { Silent = true }.ManagePrinter;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PrinterKey()))
                key.SetValue("DefaultPageSize", "A3");

            Assert.True(printer.Load()); // no Printer Driver key under the machine's hive
            Assert.Equal("A3", printer.DefaultPage);
        }
    }
}
