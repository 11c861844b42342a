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
    /// The AutoCAD LT 2006 plug-in attaching our partial menu to the user's main menu file (aclt.CUI in the roamable
    /// root folder): an installed LT with a menu profile gets a PartialMenuFile entry for pbpdflt.cui.
    /// </summary>
    public class AutoCADMenusTests : IDisposable
    {
        private readonly string _key = @"Software\Autodesk\AutoCAD LT\R11\ACLT-Test" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AcadMenus" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly bool m_bAppKeyWasThere;

        public AutoCADMenusTests()
        {
            AdminManager.log = WinUtilitiesFactory.Create(true).GetLogger();
            Directory.CreateDirectory(_root);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(_key))
            {
                key.SetValue("Location", _root);
                key.SetValue("ProductName", "AutoCAD LT 2006");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_key))
                key.SetValue("RoamableRootFolder", _root + Path.DirectorySeparatorChar);
            Registry.CurrentUser.CreateSubKey(_key + @"\Profiles\<<Unnamed Profile>>\Menus").Close();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(AutoCADPlugin.REG_KEY_ACAD_APP))
                m_bAppKeyWasThere = key != null;
            Registry.LocalMachine.CreateSubKey(AutoCADPlugin.REG_KEY_ACAD_APP).Close();
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(_key, false);
            Registry.CurrentUser.DeleteSubKeyTree(_key, false);
            if (!m_bAppKeyWasThere)
                Registry.LocalMachine.DeleteSubKeyTree(AutoCADPlugin.REG_KEY_ACAD_APP, false);
            Directory.Delete(_root, true);
        }

        [Fact]
        public void ThePartialMenuIsAddedToAMainMenuThatNamesItself()
        {
            string sMainMenu = Path.Combine(_root, "aclt.CUI");
            File.WriteAllText(sMainMenu, "<CustSection>\n  <FileName>aclt.CUI</FileName>\n  <CommonItems>\n  </CommonItems>\n</CustSection>\n");
            var plugin = new AutoCAD16_2LtPlugin(_key);

            Assert.True(plugin.Init());
            Assert.True(plugin.AddMenus());

            Assert.Contains("<PartialMenuFile>pbpdflt.cui</PartialMenuFile>", File.ReadAllText(sMainMenu));
        }
    }
}
