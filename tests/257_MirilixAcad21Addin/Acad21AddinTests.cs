using System;
using System.Collections.Generic;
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

namespace Mirilix.Tests.Part257
{
    // The AutoCAD 2021 3D add-in (257, Mirilix.Acad21Addin): AutoCAD creates its IExtensionApplication when it loads
    // the add-in and calls Initialize; installed, the start registers the "21" extraction tasks and connects to the
    // PDF plug-in. Its 3D commands first ask the licence check for any of the products PDF3D_2020,
    // Revu20ProAddinPublic, RevuAutoCAD (RevuAutoCAD names AutoCAD: the AutoCAD add-in's entitlement). No key here:
    // the check sends the user to the viewer's sign-in prompt, which is not installed on this machine, and the
    // command stops with its critical error before its save dialog: no file is asked for or written.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad21AddinTests
    {
        private const string AcadKey = @"Software\Autodesk\AutoCAD";

        private static IEnumerable<string> Texts(Forms.Control control)
        {
            yield return control.Text;
            foreach (Forms.Control child in control.Controls)
                foreach (string text in Texts(child)) yield return text;
        }

        [Fact]
        public void InstalledTheStartRegistersItsTasksAndThe3DCommandIsRefusedBehindTheLicenceCheckWithNoKey()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string year = UtilitiesFactory.Worker.GetBrand().ProductYear;
            string installKey = @"Software\Mirilix Software\" + year + @"\";
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(installKey)) { installFolder = k.GetValue("InstallFolder"); k.SetValue("InstallFolder", "/opt/mirilix/"); }
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey)) k.SetValue("CurVer", "R24.0");
            using (var k = Registry.CurrentUser.CreateSubKey(AcadKey + @"\R24.0")) k.SetValue("CurVer", "ACAD-4101:409");
            Registry.CurrentUser.CreateSubKey(AcadKey + @"\R24.0\ACAD-4101:409\Applications\PushbuttonPDF" + year).Close();

            var db = new Database { Filename = "tower.dwg" };
            var layouts = new DBDictionary();
            db.LayoutDictionaryId = db.AddObject(layouts);
            layouts.SetAt("Model", db.AddObject(new Layout { LayoutName = "Model", TabOrder = 0, ModelType = true }));
            layouts.SetAt("A-201 Sections", db.AddObject(new Layout { LayoutName = "A-201 Sections", TabOrder = 1, TabSelected = true }));
            var document = Application.DocumentManager.Add(db, "tower.dwg");

            var seen = new List<string>();
            var closer = new Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                foreach (Forms.Form box in Forms.Application.OpenForms.Cast<Forms.Form>().ToList())
                {
                    seen.AddRange(Texts(box));
                    box.Close();
                }
            };
            var start = (IExtensionApplication)Activator.CreateInstance(typeof(Mirilix.Acad21Addin.ACadAddin));
            try
            {
                closer.Start();
                start.Initialize();

                var reader = (ILayoutReader)TaskFactory<LayoutData>.GetTask("Acad21Layout");
                reader.Process(true);
                Assert.Equal(new[] { "A-201 Sections" }, reader.GetAllData().Select(l => l.Name).ToArray());
                Assert.NotNull(TaskFactory<NativeDocumentData>.GetTask("Acad21NativeDocument"));

                var addin = (Mirilix.Acad21Addin.ACadAddin)start;
                var strings = new System.Resources.ResourceManager("Mirilix.Acad21Addin.Properties.Resources", typeof(Mirilix.Acad21Addin.ACadAddin).Assembly);
                document.Editor.Messages.Clear();
                addin.BSIList();
                Assert.StartsWith(string.Format(strings.GetString("STR_BSILIST_MSG1"), SelviDex.PushbuttonPub.Version), document.Editor.Messages.ToString());

                seen.Clear();
                document.Editor.Messages.Clear();
                addin.BSIPDF3D();
                closer.Stop();
                Assert.Equal(strings.GetString("ERR_STR_CREATING_FILE_EXP"), document.Editor.Messages.ToString());
                Assert.Contains(strings.GetString("STR_CRITICAL_ERROR_TITLE"), seen);
                Assert.DoesNotContain(strings.GetString("SAVE_AS_DIALOG_TITLE"), seen);
                Assert.Null(typeof(Mirilix.Acad21Addin.ACadAddin).GetField("_fileName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(addin));
            }
            finally
            {
                start.Terminate();
                closer.Dispose();
                // the connected flag is the add-in's static, kept for AutoCAD's session: set back for the next test
                typeof(Mirilix.Acad21Addin.ACadAddin).GetField("m_bBBPbPub", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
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
