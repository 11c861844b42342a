using System;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Core.Utilities.Dependencies;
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
            Registry.LocalMachine.DeleteSubKeyTree(MipKey(), false);
        }

        private static string MipKey()
        {
            return string.Format(AdminConst.REG_KEY_MIRILIX_BASE_MIP, UtilitiesFactory.Worker.GetBrand().ProductYear);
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

        [Fact]
        public void MipSettingsAreSavedWhenTheKeyLacksTheAppName()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MipKey()))
            {
                key.SetValue("ClientId", "client-1");
                key.SetValue("TenantId", "tenant-1");
            }
            ManageMipConfig mip = new AdminManager(null) { Silent = true }.ManageMipConfig;
            mip.Load();
            mip.TenantId = "tenant-2"; // the preferences panel's tenant box changed, the app name left as the key had it

            mip.Save();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MipKey()))
            {
                Assert.Equal("tenant-2", key.GetValue("TenantId"));
                Assert.Equal("client-1", key.GetValue("ClientId"));
            }
        }
    }
}
