using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using Xunit;
using Forms = System.Windows.Forms;

namespace Mirilix.Tests.AcadAddin
{
    // The create-PDF (bsiPDF) and batch (bsiBatch) commands of the 3D add-in's start (145's ACadAddin, started as
    // the 2024.2 release Acad242Addin). Installed, the start connects to the PDF plug-in framework with the app key
    // "AutoCAD242"; the framework loads the plug-in assembly that the installer registers under that key (076's
    // Mirilix.MilaVan) and creates its release plug-in AcadPlugin242 with AutoCAD's COM application. That plug-in's
    // Initialize reads its job options from the conversion engine's settings folder, which only the installer writes:
    // none here, so the framework drops the plug-in, and both commands stop before any drawing is plotted.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class PdfCommandsTests
    {
        private const string AcadKey = @"Software\Autodesk\AutoCAD";

        // AutoCAD's COM application, as the plug-in reads it through 027's late-bound wrapper.
        public class HostApplication { public string Version { get; set; } = "24.2s (LMS Tech)"; }

        private static void RunInstalled(Action<Mirilix.AcadAddin.ACadAddin, Document, List<string>> commands)
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string year = UtilitiesFactory.Worker.GetBrand().ProductYear;
            string installKey = @"Software\Mirilix Software\" + year + @"\";
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(installKey)) { installFolder = k.GetValue("InstallFolder"); k.SetValue("InstallFolder", "/opt/mirilix/"); }
            using (var k = Registry.LocalMachine.CreateSubKey(installKey + @"Plugins\Plugins")) k.SetValue("AutoCAD242", typeof(Mirilix.MilaVan.AcadPlugin242).Assembly.Location);
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R24.2");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + @"\R24.2")) k.SetValue("CurVer", "ACAD-6101:409");
            Registry.CurrentUser.CreateSubKey(AcadKey + @"\R24.2\ACAD-6101:409\Applications\PushbuttonPDF" + year).Close();

            var db = new Database { Filename = Path.Combine(Path.GetTempPath(), "tower.dwg") };
            var layouts = new DBDictionary();
            db.LayoutDictionaryId = db.AddObject(layouts);
            layouts.SetAt("Model", db.AddObject(new Layout { LayoutName = "Model", TabOrder = 0, ModelType = true }));
            layouts.SetAt("S-101 Levels", db.AddObject(new Layout { LayoutName = "S-101 Levels", TabOrder = 1, TabSelected = true }));
            var document = Application.DocumentManager.Add(db, "tower.dwg");
            object acadApplication = Application.AcadApplication;
            Application.AcadApplication = new Mirilix.Interop.acad.AcadApplication(new HostApplication());

            var seen = new List<string>();
            var closer = new Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                foreach (Forms.Form box in Forms.Application.OpenForms.Cast<Forms.Form>().ToList()) { seen.Add(box.Text); box.Close(); }
            };
            var start = (IExtensionApplication)Activator.CreateInstance(typeof(Mirilix.Acad242Addin.Acad242Addin));
            try
            {
                closer.Start();
                start.Initialize();
                var framework = (SelviDex.PushbuttonPub)typeof(Mirilix.AcadAddin.ACadAddin).GetField("m_oBBPbPub", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.NotNull(framework);
                Assert.Null(framework.Plugin);
                seen.Clear();
                document.Editor.Messages.Clear();
                commands((Mirilix.AcadAddin.ACadAddin)start, document, seen);
                closer.Stop();
            }
            finally
            {
                start.Terminate();
                closer.Dispose();
                Application.AcadApplication = acadApplication;
                // the connected flag is the add-in's static, kept for AutoCAD's session: set back for the next test
                typeof(Mirilix.AcadAddin.ACadAddin).GetField("m_bBBPbPub", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                Registry.CurrentUser.DeleteSubKeyTree(AcadKey, false);
                using (var k = Registry.LocalMachine.CreateSubKey(installKey + @"Plugins\Plugins")) k.DeleteValue("AutoCAD242", false);
                using (var k = Registry.LocalMachine.CreateSubKey(installKey))
                {
                    if (installFolder != null) k.SetValue("InstallFolder", installFolder);
                    else k.DeleteValue("InstallFolder", false);
                }
            }
        }

        // The plug-in the framework creates for "AutoCAD242" stops at the job options (the engine's settings folder for
        // AutoCAD); with no plug-in, bsiPDF fails at its first question to it (what to plot) and reports the critical
        // error: no PDF is written beside the drawing.
        [Fact]
        public void CreatePdfStopsWhereThePlugInReadsTheInstallersJobOptions()
        {
            var plugin = new Mirilix.MilaVan.AcadPlugin242();
            var stop = Assert.Throws<DirectoryNotFoundException>(() => plugin.Initialize(new Mirilix.Interop.acad.AcadApplication(new HostApplication())));
            Assert.Contains(Path.Combine("Brewery", "V45", "Settings", "AutoCAD.plugin"), stop.Message);

            RunInstalled((addin, document, seen) =>
            {
                addin.BSIPDF();
                Assert.Equal(CoreLoc.Translated.ERR_STR_CREATING_FILE_EXP, document.Editor.Messages.ToString());
                Assert.Equal(new[] { CoreLoc.Translated.STR_CRITICAL_ERROR_TITLE }, seen);
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "tower.pdf")));
            });
        }

        // With no plug-in the framework has no batch manager: bsiBatch reports that the batch could not be shown, and
        // no batch form opens.
        [Fact]
        public void BatchStopsBeforeItsFormWithoutThePlugIn()
        {
            RunInstalled((addin, document, seen) =>
            {
                addin.BSIBatch();
                Assert.Equal(CoreLoc.Translated.ERR_STR_DISPLAYING_BATCH, document.Editor.Messages.ToString());
                Assert.Empty(seen);
            });
        }
    }
}
