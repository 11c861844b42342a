using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Mirilix.Windows.Utilities.Plugin;
using Xunit;
using Forms = System.Windows.Forms;

namespace Mirilix.Tests.Part219
{
    // The AutoCAD 2019 add-in (219, Mirilix.Acad19Addin): AutoCAD creates its IExtensionApplication when it loads
    // the add-in and calls Initialize, then runs its commands by name. The host's part: the registry entries that
    // the installer and AutoCAD leave (the install folder, the add-in under the AutoCAD profile's Applications) and
    // a drawing in the AutoCAD stand-in.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad19AddinTests
    {
        public Acad19AddinTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        private const string InstallKey = "Software\\Mirilix Software\\2018";
        private const string AcadKey = "Software\\Autodesk\\AutoCAD";

        // Installed, the start registers the Acad19 extraction tasks and connects to the plug-in framework under
        // the brand's product name. The brand strings (044's BrandMirilix resources) are not part of this build,
        // so the connection stops there: the start reports a critical error (the box is closed here) and the
        // create-PDF, save and batch commands stay silent, as they do whenever the add-in is not connected.
        [Fact]
        public void InstalledTheStartRegistersItsTasksAndStopsAtTheBrandStringsSoItsCommandsStaySilent()
        {
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) { installFolder = k.GetValue("InstallFolder"); k.SetValue("InstallFolder", "/opt/mirilix/"); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R23.0");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R23.0")) k.SetValue("CurVer", "ACAD-2001:409");
            Registry.CurrentUser.CreateSubKey(AcadKey + "\\R23.0\\ACAD-2001:409\\Applications\\PushbuttonPDF").Close();
            string boxTitle = null;
            var closer = new Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                foreach (Forms.Form box in Forms.Application.OpenForms.Cast<Forms.Form>().ToList())
                {
                    boxTitle = box.Text;
                    box.Close();
                }
            };
            try
            {
                Application.DocumentManager.Add(new Database { Filename = "plans.dwg" }, "plans.dwg");
                var editor = Application.DocumentManager.MdiActiveDocument.Editor;
                editor.Messages.Clear();
                var addin = new Mirilix.Acad19Addin.ACadAddin();
                closer.Start();

                addin.Initialize();

                closer.Stop();
                Assert.Equal("LayoutProcessor", TaskFactory<LayoutData>.GetTask("Acad19Layout").GetType().Name);
                Assert.Equal("PDF add-in", boxTitle);
                Assert.Contains("BrandMirilix", editor.Messages.ToString());

                editor.Messages.Clear();
                editor.Answers.Enqueue("n");
                addin.BSIList();
                addin.BSIPDF();
                addin.BSISave();
                addin.BSIBatch();
                addin.Terminate();
                Assert.Single(editor.Answers);
                Assert.Equal("", editor.Messages.ToString());
            }
            finally
            {
                closer.Dispose();
                Registry.CurrentUser.DeleteSubKeyTree(AcadKey, false);
                using (var k = Registry.LocalMachine.CreateSubKey(InstallKey))
                {
                    if (installFolder != null) k.SetValue("InstallFolder", installFolder);
                    else k.DeleteValue("InstallFolder", false);
                }
            }
        }
    }
}
