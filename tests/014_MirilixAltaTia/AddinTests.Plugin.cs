extern alias altatia;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Mirilix.Interop.sldworks;
using Mirilix.Interop.swpublished;
using SelviDex;
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using altatia::Mirilix.AltaTia;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    public partial class AddinTests
    {
        // The machine's registry as the installer leaves it, kept under a key of the test's own
        // (HKLM is the plug-in list; the rest is the real registry).
        private sealed class InstalledRegistry : IBBRegistry
        {
            readonly IBBRegistry real = new BBRegistry();
            public readonly string Root = "Software\\MirilixTests\\" + Guid.NewGuid().ToString("N");
            public IBBRegistryKey ClassesRoot => real.ClassesRoot;
            public IBBRegistryKey CurrentConfig => real.CurrentConfig;
            public IBBRegistryKey CurrentUser => real.CurrentUser;
            public IBBRegistryKey LocalMachine => real.CurrentUser.CreateSubKey(Root);
            public IBBRegistryKey PerformanceData => real.PerformanceData;
            public IBBRegistryKey Users => real.Users;
            public object GetValue(string keyName, string valueName, object defaultValue) => real.GetValue(keyName, valueName, defaultValue);
            public void SetValue(string keyName, string valueName, object value) => real.SetValue(keyName, valueName, value);
            public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind) => real.SetValue(keyName, valueName, value, valueKind);
        }

        // The Brewery's settings folder of the SolidWorks plug-in as the installer leaves it: one job
        // options file. Dispose removes it, and the first folder on its path that was not there.
        private sealed class InstalledJobOptions : IDisposable
        {
            readonly string file;
            readonly string createdRoot;
            public InstalledJobOptions()
            {
                string folder = Path.Combine(Mirilix.Brewery.Utilities.GetBrewerySettingsFolder(), "SolidWorks.plugin");
                for (string dir = folder; dir != null && !Directory.Exists(dir); dir = Path.GetDirectoryName(dir))
                    createdRoot = dir;
                Directory.CreateDirectory(folder);
                file = Path.Combine(folder, "AltaTia-" + Guid.NewGuid().ToString("N") + ".joboptions");
                File.WriteAllText(file, "%HeightValue 1100\r\n%WidthValue 850\r\n%DownSampleResolution 300\r\n");
            }
            public void Dispose()
            {
                File.Delete(file);
                if (createdRoot != null)
                    Directory.Delete(createdRoot, true);
            }
        }

        private static StandInModel Drawing(Host host)
        {
            var drawing = host.Add(new StandInModel("/tmp/Bracket.SLDDRW", (int)swDocumentTypes_e.swDocDRAWING));
            drawing.Sheets.AddRange(new[] { "Sheet1", "Sheet2" });
            drawing.CurrentSheet = "Sheet2";
            host.Active = drawing;
            return drawing;
        }

        // SolidWorks connects the add-in with a drawing open; the framework loads the plug-in the
        // installer registered for "SolidWorks2021" (this library's SwPlugin) and starts it on the
        // host: it listens to the application and to the open drawing. Then the framework looks
        // for the product's PDF printer, which only the installer's driver adds: none here, so
        // the plug-in is dropped and ConnectToSW stops at the missing plug-in.
        [Fact]
        public void HostConnectsTheAddin_FrameworkStartsTheRegisteredSwPlugin_WhichStopsAtThePdfPrinter()
        {
            var registry = new InstalledRegistry();
            string year = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
            using (IBBRegistryKey plugins = registry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\" + year + "\\Plugins\\Plugins"))
                plugins.SetValue("SolidWorks2021", typeof(SwPlugin).Assembly.Location);
            BBRegistryFactory.SetRegistry(registry);
            using (new InstalledJobOptions())
            try
            {
                var host = new Host();
                StandInModel drawing = Drawing(host);
                ISwAddin addin = new PushbuttonPlus();

                Assert.Throws<NullReferenceException>(() => addin.ConnectToSW(host, 7));

                var pub = (PushbuttonPub)typeof(PushbuttonPlusBase).GetField("m_oPushbuttonPub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addin);
                Assert.Null(pub.Plugin);
                Assert.True(host.Listened);
                Assert.True(drawing.Listened);
            }
            finally
            {
                BBRegistryFactory.Reset();
                Registry.CurrentUser.DeleteSubKeyTree(registry.Root, false);
            }
        }

        // The plug-in's start, as the framework runs it before the printer check: the open drawing
        // becomes its document, with the drawing's sheets. The plug-in's data of a document is
        // written into the model's own storage when the host saves it, and read back by the
        // plug-in of the next session.
        [Fact]
        public void SwPlugin_WrapsTheOpenDrawing_AndKeepsItsDataInTheModelsStorage()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            StandInModel drawing = Drawing(host);
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));

            var doc = (SwNativeDoc)plugin.GetActiveDoc();
            Assert.Same(drawing, doc.SwDoc);
            Assert.Equal("Bracket", doc.Name);
            Assert.Equal("Drawing", doc.GetModelText());
            Assert.Equal(2, doc.SheetCount);
            Assert.Equal("Sheet2", doc.CurrentSheetName);
            Assert.Equal(new[] { "Sheet1", "Sheet2" }, doc.FilterSheets("All Sheets"));
            Assert.Equal(new[] { "Sheet2" }, doc.FilterSheets("*Current*"));
            doc.CurrentSheetName = "Sheet1";
            Assert.Equal("Sheet1", drawing.CurrentSheet);
            Assert.IsType<SwPageSetup>(doc.PageSetup);

            Assert.True(doc.SetNativeData("Attachs", new[] { "spec.txt", "0.1" }));
            Assert.True(drawing.SaveFlag);
            drawing.Save();
            Assert.Equal("3.0\r\nAttachs\r\n2\r\nspec.txt\r\n0.1\r\n", Encoding.UTF8.GetString(drawing.Storage["PBPDF3"].ToArray()).Replace("\r\n", "\n").Replace("\n", "\r\n"));

            var next = new SwPlugin();
            Assert.True(next.Initialize(host));
            Assert.Equal(new[] { "spec.txt", "0.1" }, next.GetActiveDoc().GetNativeData("Attachs"));
        }

        // Data a plug-in of an older format (below 3.0) left in the model is not read.
        [Fact]
        public void SwNativeDoc_SkipsStorageOfAnOlderFormat()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            StandInModel drawing = Drawing(host);
            drawing.Storage["PBPDF3"] = new MemoryStream(Encoding.UTF8.GetBytes("2.0\nAttachs\n1\nold.txt\n"));
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            Assert.Null(plugin.GetActiveDoc().GetNativeData("Attachs"));
        }

        // A model attached to the PDF (the file attachment tab's Model mode) is saved as a copy of
        // the chosen type and configuration: a model not open is opened from disk for it and closed
        // again; a model that is nowhere gives no file.
        [Fact]
        public void SaveAsByConfig_SavesACopyOfTheModelInItsConfiguration()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            string part = Path.Combine(Path.GetTempPath(), "Bracket-" + Guid.NewGuid().ToString("N") + ".SLDPRT");
            File.WriteAllText(part, "part");
            string copy = null;
            try
            {
                copy = plugin.SaveAsByConfig(part, "Default", "step");

                Assert.Equal(Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(part) + ".step"), copy);
                Assert.Equal(Path.GetFileName(part) + " (Default)", File.ReadAllText(copy));
                Assert.Empty(host.Documents);
                Assert.Equal(new[] { Path.GetFileName(part) }, host.Quit);
                Assert.Equal("", plugin.SaveAsByConfig(part + ".missing", "Default", "step"));
            }
            finally
            {
                File.Delete(part);
                if (copy != null) File.Delete(copy);
            }
        }

        // Create PDF behind the licence check, as ConvertToPDF goes on past ShowRegister with the sheets
        // PlotSheets hands over: the plug-in applies its page setup to each sheet, the host prints the sheet
        // to PostScript and the PubDoc takes the page. Making the PDF from the pages is the Brewery engine's
        // work, which is not here: its SaveAs answers ConverterNotAvail and no PDF is written.
        [Fact]
        public void CreatePdfBehindTheCheck_EachSheetIsPrintedIntoThePubDoc_TheEngineIsNotHere()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            StandInModel drawing = Drawing(host);
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            var doc = (SwNativeDoc)plugin.GetActiveDoc();
            var pubDoc = new PubDoc(null);
            string pdf = Path.Combine(Path.GetTempPath(), "Bracket-" + Guid.NewGuid().ToString("N") + ".pdf");

            var result = doc.PlotLayoutToPubDoc(pubDoc, doc.FilterSheets("All Sheets").ToArray(), plugin.GlobalConversionSettings.GetJobOptsCopy(), false, false, null, pdf);

            Assert.Equal(AddToPubDocResultEnu.pbAddToPubDocSuccessful, result);
            Assert.Equal(new[] { "Sheet1", "Sheet2" }, drawing.Printed);
            Assert.Equal(PbSaveAsResultEnu.ConverterNotAvail, pubDoc.SaveAs(IntPtr.Zero, pdf, "SolidWorks"));
            Assert.False(File.Exists(pdf));
        }
    }
}
