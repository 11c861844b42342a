using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.Tests.Part098
{
    // The AutoCAD 2018 add-in (098, Mirilix.Acad18Addin): AutoCAD creates its IExtensionApplication when it loads
    // the add-in and calls Initialize, and raises the profile events when the user resets or changes the profile.
    // The host's part: the registry entries that AutoCAD and the installer leave, a drawing in the AutoCAD
    // stand-in, and AutoCAD's COM application object (support path, menu groups) as the late-bound object below.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad18AddinTests
    {
        public Acad18AddinTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        public class HostFiles { public string SupportPath { get; set; } = "C:\\acad\\support"; }
        public class HostPreferences { public HostFiles Files { get; } = new HostFiles(); }
        public class HostMenuGroup
        {
            public string Name { get; set; }
            public string MenuFileName { get; set; }
            public int Unloaded;
            public void Unload() { Unloaded++; }
        }
        public class HostMenuGroups : IEnumerable
        {
            public List<HostMenuGroup> Groups = new List<HostMenuGroup>();
            public IEnumerator GetEnumerator() { return Groups.GetEnumerator(); }
        }
        public class HostApplication
        {
            public HostPreferences Preferences { get; } = new HostPreferences();
            public HostMenuGroups MenuGroups { get; } = new HostMenuGroups();
        }

        private const string AcadKey = "Software\\Autodesk\\AutoCAD";
        private const string InstallKey = "Software\\Mirilix Software";
        private const string PluginKey = AcadKey + "\\R22.0\\ACAD-1001:409\\Applications\\PushbuttonPDF";

        // Runs pTest (the profile's roaming folder, its support folder) with the PDF plug-in uninstalled: its menu file
        // PbPDF.cuix left in the support folder and its AutoCAD registration left under the current profile.
        private static void AsUninstalled(Action<string, string> pTest)
        {
            string roaming = Path.Combine(Path.GetTempPath(), "acad18-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string support = roaming + "support";
            Directory.CreateDirectory(support);
            File.WriteAllText(Path.Combine(support, "PbPDF.cuix"), "");
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) { installFolder = k.GetValue("InstallFolder"); k.DeleteValue("InstallFolder", false); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R22.0");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R22.0")) k.SetValue("CurVer", "ACAD-1001:409");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R22.0\\ACAD-1001:409")) k.SetValue("RoamableRootFolder", roaming);
            using (var k = Registry.CurrentUser.CreateSubKey(PluginKey)) k.SetValue("LOADCTRLS", 2);
            try
            {
                pTest(roaming, support);
            }
            finally
            {
                Application.Version = new Version(21, 0);
                Application.SetSystemVariable("MENUNAME", "acad");
                Registry.CurrentUser.DeleteSubKeyTree(AcadKey, false);
                Directory.Delete(roaming, true);
                if (installFolder != null)
                    using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) k.SetValue("InstallFolder", installFolder);
            }
        }

        // The PDF plug-in was uninstalled but its menu group is still loaded in AutoCAD and its AutoCAD
        // registration is left: the start unloads the menu group, deletes the menu file from the profile's
        // support folder and removes the registration.
        [Fact]
        public void ALeftoverMenuAndRegistrationAreRemovedWhenThePlugInIsNotInstalled()
        {
            AsUninstalled((roaming, support) =>
            {
                var host = new HostApplication();
                var group = new HostMenuGroup { Name = "MIRILIX", MenuFileName = Path.Combine(support, "PbPDF.cuix") };
                host.MenuGroups.Groups.Add(group);
                Application.AcadApplication = host;
                Application.Version = new Version(22, 0);
                Application.SetSystemVariable("MENUNAME", "acad");
                Application.DocumentManager.Add(new Database { Filename = "plans.dwg" }, "plans.dwg");
                var addin = new Mirilix.Acad18Addin.ACadAddin();

                addin.Initialize();

                Assert.Equal("C:\\acad\\support;" + support, host.Preferences.Files.SupportPath);
                Assert.Equal(1, group.Unloaded);
                Assert.False(File.Exists(Path.Combine(support, "PbPDF.cuix")));
                using (var k = Registry.CurrentUser.OpenSubKey(PluginKey)) Assert.Null(k);

                // A profile change syncs the menu again; after Terminate the add-in no longer listens.
                Application.UserConfigurationManager.ChangeCurrentProfile("Other");
                Assert.Equal(2, group.Unloaded);
                addin.Terminate();
                Application.UserConfigurationManager.ResetCurrentProfile("Other");
                Assert.Equal(2, group.Unloaded);
            });
        }

        // The same uninstalled plug-in, its menu file still listed as a partial menu of AutoCAD's main menu file: the
        // start takes it out of the main file, so it does not come back when AutoCAD loads its menus next time.
        [Fact]
        public void ALeftoverPartialMenuIsTakenOutOfTheMainMenuFileWhenThePlugInIsNotInstalled()
        {
            AsUninstalled((roaming, support) =>
            {
                string partial = Path.Combine(support, "PbPDF.cuix");
                string mainMenu = Path.Combine(roaming, "acad");
                File.WriteAllText(mainMenu + ".cuix", "<CustomizationSection><PartialCuiFile FileName=\"" + partial + "\" /></CustomizationSection>");
                var host = new HostApplication();
                host.MenuGroups.Groups.Add(new HostMenuGroup { Name = "MIRILIX", MenuFileName = partial });
                Application.AcadApplication = host;
                Application.Version = new Version(22, 0);
                Application.SetSystemVariable("MENUNAME", mainMenu);
                Application.DocumentManager.Add(new Database { Filename = "plans.dwg" }, "plans.dwg");
                var addin = new Mirilix.Acad18Addin.ACadAddin();

                addin.Initialize();
                addin.Terminate();

                Assert.DoesNotContain("PbPDF.cuix", File.ReadAllText(mainMenu + ".cuix"));
            });
        }
    }
}
