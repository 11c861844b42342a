using System;
using System.Collections;
using System.Collections.Generic;
using Mirilix.Interop.acad;
using Mirilix.MilaVan;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.Part076
{
    // The main program's AutoCAD plug-in for the 2019 release (076, AcadPlugin23). Inside AutoCAD the add-in hands
    // the plug-in AutoCAD's COM application, wrapped in 027's late-bound AcadApplication; the plug-in wraps the
    // drawings in its AcadNativeDoc. The host's part is played by the plain objects below, named as AutoCAD's COM
    // objects are.
    public class AcadPlugin23Tests
    {
        public AcadPlugin23Tests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        public class HostFiles { public string PrinterConfigPath { get; set; } = "C:\\acad\\plotters"; }
        public class HostPreferences { public HostFiles Files { get; } = new HostFiles(); }
        public class HostLayout
        {
            public string Name { get; set; }
            public int TabOrder { get; set; }
        }
        public class HostLayouts : IEnumerable
        {
            public List<HostLayout> Items = new List<HostLayout>();
            public int Count { get { return Items.Count; } }
            public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        }
        // The drawing's extended data, kept by application name (the first item of each record).
        public class HostDictionaries
        {
            public Dictionary<string, KeyValuePair<short[], object[]>> XData = new Dictionary<string, KeyValuePair<short[], object[]>>();
            public void GetXData(string appName, out object types, out object values)
            {
                KeyValuePair<short[], object[]> record;
                bool found = XData.TryGetValue(appName, out record);
                types = found ? record.Key : null;
                values = found ? record.Value : null;
            }
            public void SetXData(object types, object values)
            {
                XData[(string)((object[])values)[0]] = new KeyValuePair<short[], object[]>((short[])types, (object[])values);
            }
        }
        public class HostDocument
        {
            public string Name { get; set; }
            public string FullName { get; set; }
            public int ActiveSpace { get; set; }
            public HostLayout ActiveLayout { get; set; }
            public HostLayouts Layouts { get; } = new HostLayouts();
            public HostDictionaries Dictionaries { get; } = new HostDictionaries();
        }
        public class HostDocuments : IEnumerable
        {
            public List<HostDocument> Items = new List<HostDocument>();
            public int Count { get { return Items.Count; } }
            public HostDocument Item(object index) { return Items[Convert.ToInt32(index)]; }
            public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        }
        public class HostApplication
        {
            public string Version { get; set; } = "23.0s (LMS Tech)";
            public HostPreferences Preferences { get; } = new HostPreferences();
            public HostDocuments Documents { get; } = new HostDocuments();
            public HostDocument ActiveDocument { get { return Documents.Items[0]; } }
        }

        // AutoCAD's add-in starts the plug-in with AutoCAD's application. The start asks the PDF conversion engine
        // for its file types (the engine's stand-in offers none of its own), then reads the plug-in's job options
        // from the Brewery settings folder, which only the installer writes: none here, so the start stops there,
        // after taking the host's application. The drawing AutoCAD has active is then wrapped as the framework asks for
        // it, and the batch's sheet choices list its layouts in tab order (model space is tab 0).
        [Fact]
        public void StartStopsAtTheConversionEngineAndTheActiveDrawingListsItsLayoutsInTabOrder()
        {
            var host = new HostApplication();
            var drawing = new HostDocument { Name = "tower.dwg", FullName = "C:\\plans\\tower.dwg" };
            drawing.Layouts.Items.Add(new HostLayout { Name = "A102", TabOrder = 2 });
            drawing.Layouts.Items.Add(new HostLayout { Name = "Model", TabOrder = 0 });
            drawing.Layouts.Items.Add(new HostLayout { Name = "A101", TabOrder = 1 });
            drawing.ActiveLayout = drawing.Layouts.Items[2];
            host.Documents.Items.Add(drawing);
            var plugin = new AcadPlugin23();

            var error = Assert.Throws<System.IO.DirectoryNotFoundException>(() => plugin.Initialize(new AcadApplication(host)));
            Assert.Contains("Settings", error.Message);

            ANativeDoc doc = plugin.GetActiveDoc();

            Assert.IsType<AcadNativeDoc23>(doc);
            Assert.Equal("A101", doc.CurrentSheetName);
            Assert.Equal(3, doc.SheetCount);
            Assert.Equal(new[] { "A101", "A102" }, doc.FilterSheets(AcadNativeDoc.ALL_LAYOUTS));
            Assert.Equal(new[] { "Model", "A101", "A102" }, doc.FilterSheets(AcadNativeDoc.MODEL_LAYOUTS));
            Assert.Equal(new[] { "A102" }, doc.FilterSheets("A102"));
        }

        // The plug-in keeps its settings for a drawing (here its page setup choice: a global setup by name) in the
        // drawing's extended data under its own application name, the values as text items, and reads them back.
        [Fact]
        public void TheDrawingKeepsThePlugInsSettingsAsExtendedData()
        {
            var host = new HostApplication();
            var drawing = new HostDocument { Name = "tower.dwg", FullName = "C:\\plans\\tower.dwg" };
            drawing.Layouts.Items.Add(new HostLayout { Name = "Model", TabOrder = 0 });
            drawing.ActiveLayout = drawing.Layouts.Items[0];
            host.Documents.Items.Add(drawing);
            var plugin = new AcadPlugin23();
            Assert.Throws<System.IO.DirectoryNotFoundException>(() => plugin.Initialize(new AcadApplication(host)));
            ANativeDoc doc = plugin.GetActiveDoc();
            Assert.Null(doc.GetNativeData("PltSel"));

            Assert.True(doc.SetNativeData("PltSel", new[] { "2", "Plans" }));

            KeyValuePair<short[], object[]> record = drawing.Dictionaries.XData["BBSI_PltSel"];
            Assert.Equal(new short[] { 1001, 1, 1 }, record.Key);
            Assert.Equal(new object[] { "BBSI_PltSel", "2", "Plans" }, record.Value);
            Assert.Equal(new[] { "2", "Plans" }, doc.GetNativeData("PltSel"));
        }
    }
}
