using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.Plugin;
using Xunit;
using Forms = System.Windows.Forms;

namespace Mirilix.Tests.AcadAddin
{
    // The release starts of the 3D add-in (145's Acad242Addin, 259's Acad243Addin, 054's Acad25Addin): AutoCAD creates
    // the start when it loads the add-in and calls Initialize; where the plug-in is installed the start registers its
    // release's extraction tasks (238's AcadTasks.AddTasks(version)) and connects to the PDF plug-in, after which the
    // commands run (bsiList writes the plug-in's version and the command list). The host's part:
    // the install folder the installer leaves, the add-in under the AutoCAD profile's Applications, a drawing with
    // paper layouts.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class ReleaseStartsTests
    {
        private const string AcadKey = @"Software\Autodesk\AutoCAD";

        [Theory]
        [InlineData(typeof(Mirilix.Acad242Addin.Acad242Addin), "242")]
        [InlineData(typeof(Mirilix.Acad243Addin.Acad243Addin), "243")]
        [InlineData(typeof(Mirilix.Acad25Addin.Acad25Addin), "25")]
        public void InstalledTheStartRegistersItsReleasesTasksAndItsLayoutTaskListsTheDrawingsLayouts(Type startType, string version)
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string year = UtilitiesFactory.Worker.GetBrand().ProductYear;
            string installKey = @"Software\Mirilix Software\" + year + @"\";
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(installKey)) { installFolder = k.GetValue("InstallFolder"); k.SetValue("InstallFolder", "/opt/mirilix/"); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R25.0");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + @"\R25.0")) k.SetValue("CurVer", "ACAD-8101:409");
            Registry.CurrentUser.CreateSubKey(AcadKey + @"\R25.0\ACAD-8101:409\Applications\PushbuttonPDF" + year).Close();

            var db = new Database { Filename = "tower.dwg" };
            var layouts = new DBDictionary();
            db.LayoutDictionaryId = db.AddObject(layouts);
            layouts.SetAt("Model", db.AddObject(new Layout { LayoutName = "Model", TabOrder = 0, ModelType = true }));
            layouts.SetAt("S-101 Levels", db.AddObject(new Layout { LayoutName = "S-101 Levels", TabOrder = 1, TabSelected = true }));
            var document = Application.DocumentManager.Add(db, "tower.dwg");

            var closer = new Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) => { foreach (Forms.Form box in Forms.Application.OpenForms.Cast<Forms.Form>().ToList()) box.Close(); };
            var start = (IExtensionApplication)Activator.CreateInstance(startType);
            try
            {
                closer.Start();
                start.Initialize();
                closer.Stop();

                var reader = (ILayoutReader)TaskFactory<LayoutData>.GetTask("Acad" + version + "Layout");
                reader.Process(true);
                Assert.Equal(new[] { "S-101 Levels" }, reader.GetAllData().Select(l => l.Name).ToArray());
                Assert.IsAssignableFrom<IPlotSettingsReader>(TaskFactory<PlotSettingsData>.GetTask("Acad" + version + "PlotSetting"));
                Assert.NotNull(TaskFactory<NativeDocumentData>.GetTask("Acad" + version + "NativeDocument"));

                var editor = document.Editor;
                editor.Messages.Clear();
                ((Mirilix.AcadAddin.ACadAddin)start).BSIList();
                Assert.StartsWith(string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.STR_BSILIST_MSG1, SelviDex.PushbuttonPub.Version), editor.Messages.ToString());
            }
            finally
            {
                start.Terminate();
                closer.Dispose();
                // the connected flag is the add-in's static, kept for AutoCAD's session: set back for the next test
                typeof(Mirilix.AcadAddin.ACadAddin).GetField("m_bBBPbPub", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                Registry.CurrentUser.DeleteSubKeyTree(AcadKey, false);
                using (var k = Registry.LocalMachine.CreateSubKey(installKey))
                {
                    if (installFolder != null) k.SetValue("InstallFolder", installFolder);
                    else k.DeleteValue("InstallFolder", false);
                }
            }
        }
    }
}
