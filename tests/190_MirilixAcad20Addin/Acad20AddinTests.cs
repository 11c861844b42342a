using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;
using Mirilix.Windows.Utilities.Plugin;
using Xunit;
using Forms = System.Windows.Forms;

namespace Mirilix.Tests.Part190
{
    // The AutoCAD 2020 3D add-in (190, Mirilix.Acad20Addin): AutoCAD creates its IExtensionApplication when it loads
    // the add-in and calls Initialize, then runs its commands by name. The host's part: the registry entries that the
    // installer and AutoCAD leave (the install folder, the add-in under the AutoCAD profile's Applications) and a
    // drawing in the AutoCAD stand-in.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad20AddinTests
    {
        public Acad20AddinTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        private const string InstallKey = "Software\\Mirilix Software\\2018";
        private const string AcadKey = "Software\\Autodesk\\AutoCAD";

        // Installed, the start registers the Acad20 extraction tasks (247's Acad20Tasks) and connects to the plug-in
        // framework under the brand's product name, whose strings (044's brand resources) are not part of this build:
        // the start reports a critical error (the box is closed here), and the commands, the 3D export's among them,
        // stay silent while the add-in is not connected.
        [Fact]
        public void InstalledTheStartRegistersItsTasksAndItsCommandsStaySilentUntilConnected()
        {
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(InstallKey)) { installFolder = k.GetValue("InstallFolder"); k.SetValue("InstallFolder", "/opt/mirilix/"); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R23.1");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + "\\R23.1")) k.SetValue("CurVer", "ACAD-3001:409");
            Registry.CurrentUser.CreateSubKey(AcadKey + "\\R23.1\\ACAD-3001:409\\Applications\\PushbuttonPDF2018").Close();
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
                var document = Application.DocumentManager.Add(new Database { Filename = "tower.dwg" }, "tower.dwg");
                var addin = new Mirilix.Acad20Addin.ACadAddin();
                closer.Start();

                addin.Initialize();

                closer.Stop();
                Assert.Equal("LayoutProcessor", TaskFactory<LayoutData>.GetTask("Acad20Layout").GetType().Name);
                Assert.NotNull(boxTitle);

                document.Editor.Messages.Clear();
                addin.BSIList();
                addin.BSIU3D();
                addin.BSIPDF();
                addin.Terminate();
                Assert.Equal("", document.Editor.Messages.ToString());
                Assert.Empty(document.SentCommands);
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
