using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Mirilix.Windows.Utilities.Plugin;
using Xunit;

namespace Mirilix.Tests.Part168
{
    // The AutoCAD 2017 add-in (168, Mirilix.Acad17Addin): AutoCAD creates its IExtensionApplication when it loads
    // the add-in and calls Initialize, then runs its commands by name. The host's part: the registry entries that
    // AutoCAD and the installer leave, a drawing in the AutoCAD stand-in, and AutoCAD's COM application object
    // (support path, menu groups) as the late-bound object below. The plug-in framework behind the COM bridge has
    // no AutoCAD plug-in here, so the bridge's file calls fail.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad17AddinTests
    {
        public Acad17AddinTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        public class HostFiles { public string SupportPath { get; set; } = "C:\\acad\\support"; }
        public class HostPreferences { public HostFiles Files { get; } = new HostFiles(); }
        public class HostMenus
        {
            public List<KeyValuePair<string, object>> InMenuBar = new List<KeyValuePair<string, object>>();
            public void InsertMenuInMenuBar(string name, object index) { InMenuBar.Add(new KeyValuePair<string, object>(name, index)); }
        }
        public class HostMenuGroup { public string Name { get; set; } public HostMenus Menus { get; } = new HostMenus(); }
        public class HostMenuGroups : IEnumerable
        {
            public List<HostMenuGroup> Groups = new List<HostMenuGroup> { new HostMenuGroup { Name = "ACAD" } };
            public List<string> Loaded = new List<string>();
            public IEnumerator GetEnumerator() { return Groups.GetEnumerator(); }
            public HostMenuGroup Load(string file, object baseMenu) { Loaded.Add(file); var g = new HostMenuGroup { Name = "MIRILIX" }; Groups.Add(g); return g; }
        }
        public class HostApplication
        {
            public HostPreferences Preferences { get; } = new HostPreferences();
            public HostMenuGroups MenuGroups { get; } = new HostMenuGroups();
            public object MenuBar { get; } = new object();
        }

        private const string AcadKey = "Software\\Autodesk\\AutoCAD";
        private const string InstallKey = "Software\\Mirilix Software";

        // AutoCAD loads the add-in on a machine where the PDF plug-in is not installed (no install folder): the
        // start still adds the profile's support folder to AutoCAD's support path, but it loads no menu, registers
        // no tasks and connects nothing, so its commands do nothing.
        [Fact]
        public void WithoutTheInstalledPlugInTheStartLoadsNoMenuAndItsCommandsDoNothing()
        {
            string roaming = Path.Combine(Path.GetTempPath(), "acad17-" + Guid.NewGuid().ToString("N")) + "\\";
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) { installFolder = k.GetValue("InstallFolder"); k.DeleteValue("InstallFolder", false); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R21.0");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R21.0")) k.SetValue("CurVer", "ACAD-0001:409");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R21.0\\ACAD-0001:409")) k.SetValue("RoamableRootFolder", roaming);
            try
            {
                var host = new HostApplication();
                Application.AcadApplication = host;
                Application.DocumentManager.Add(new Database { Filename = "plans.dwg" }, "plans.dwg");
                var addin = new Mirilix.Acad17Addin.ACadAddin();

                addin.Initialize();

                Assert.Equal("C:\\acad\\support;" + roaming + "support", host.Preferences.Files.SupportPath);
                Assert.Empty(host.MenuGroups.Loaded);
                Assert.Null(TaskFactory<LayoutData>.GetTask("Acad17Layout"));

                var editor = Application.DocumentManager.MdiActiveDocument.Editor;
                editor.Answers.Enqueue("y");
                addin.BSIList();
                addin.BSISave();
                addin.Terminate();
                Assert.Equal(1, editor.Answers.Count);
                Assert.Equal("", editor.Messages.ToString());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AcadKey, false);
                if (installFolder != null)
                    using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) k.SetValue("InstallFolder", installFolder);
            }
        }
    }
}
