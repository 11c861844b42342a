using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Admin.Library.Plugin;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The plug-ins as the administrator lists, enables and disables them: with Revu 2015's plug-ins and Word 2016
    /// registered, the Office plug-in is listed; the install flag 1 enables it and 0 disables it (its INSTALL value
    /// under the year's Plugins\Office key, which the next listing reads back as selected or not).
    /// </summary>
    public class PluginsTests : IDisposable
    {
        private const string YEAR_KEY = @"Software\Mirilix Software\2015";
        private const string OFFICE_KEY = @"Software\Microsoft\Office";
        private const string OFFICE_WOW_KEY = @"Software\Wow6432Node\Microsoft\Office";
        private readonly bool m_bOfficeKeyWasThere;
        private readonly bool m_bOfficeWowKeyWasThere;

        public PluginsTests()
        {
            SetLog(WinUtilitiesFactory.Create(true).GetLogger());
            m_bOfficeKeyWasThere = Exists(OFFICE_KEY);
            m_bOfficeWowKeyWasThere = Exists(OFFICE_WOW_KEY);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(YEAR_KEY))
                key.SetValue("RevuBuildNo", "15.5.0");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(YEAR_KEY + @"\Plugins"))
                key.SetValue("VersionPlugin", "15.5.0");
            Registry.LocalMachine.CreateSubKey(OFFICE_KEY + @"\16.0\Word\InstallRoot").Close();
        }

        private static void SetLog(Mirilix.Core.Logger.ILogger pLogger)
        {
            AdminManager.log = pLogger;
        }

        private static bool Exists(string pKey)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(pKey))
                return key != null;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(YEAR_KEY, false);
            if (!m_bOfficeKeyWasThere)
                Registry.LocalMachine.DeleteSubKeyTree(OFFICE_KEY, false);
            if (!m_bOfficeWowKeyWasThere)
                Registry.LocalMachine.DeleteSubKeyTree(OFFICE_WOW_KEY, false);
        }

        private static AdminManager Listed(out OfficePlugin pOffice)
        {
            AdminManager admin = new AdminManager(null) { Silent = true };
            Assert.True(admin.ManagePlugins.Load());
            pOffice = (OfficePlugin)admin.ManagePlugins.Plugins.Find(p => p is OfficePlugin && p.CheckYear("2015"));
            Assert.NotNull(pOffice);
            return admin;
        }

        private static string Installed()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(YEAR_KEY + @"\Plugins\Office"))
                return (string)key?.GetValue("INSTALL");
        }

        [Fact]
        public void OfficePlugInIsListedEnabledAndDisabled()
        {
            OfficePlugin office;
            AdminManager admin = Listed(out office);
            Assert.False(office.Selected);
            Assert.Contains("Microsoft Office", office.ProductName);

            admin.ManagePlugins.PluginAdd(MirilixPlugin.INSTALL_FLAG_OFFICE, "2015");
            Assert.Equal("1", Installed());
            admin = Listed(out office);
            Assert.True(office.Selected);

            admin.ManagePlugins.PluginAdd(0, "2015");
            Assert.Equal("0", Installed());
            Listed(out office);
            Assert.False(office.Selected);
        }

        [Fact]
        public void ProjectWisePlugInIsRemovedWhenItsModuleKeyIsAlreadyGone()
        {
            string root = IntPtr.Size == 8 ? ProjectWisePlugin.REG_KEY_PW_PATH_SYSWOW : ProjectWisePlugin.REG_KEY_PW_PATH;
            bool rootWasThere = Exists(root);
            string dir = Path.Combine(Path.GetTempPath(), "pw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            string library = Path.Combine(dir, "bin", "MirilixPWPlugin.dll");
            File.WriteAllText(library, "");
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(root + @"\ProjectWise Explorer"))
                {
                    key.SetValue("PathName", dir);
                    key.SetValue("Name", "ProjectWise Explorer");
                    key.SetValue("Version", "23.00.01");
                }
                Registry.LocalMachine.CreateSubKey(root + @"\CustomModules").Close(); // no Mirilix module under it

                ProjectWisePlugin plugin = new ProjectWisePlugin(root + @"\ProjectWise Explorer", "2021");
                Assert.True(plugin.DeleteMenus());
                Assert.False(File.Exists(library));
            }
            finally
            {
                if (!rootWasThere)
                    Registry.LocalMachine.DeleteSubKeyTree(root, false);
                Directory.Delete(dir, true);
            }
        }
    }
}
