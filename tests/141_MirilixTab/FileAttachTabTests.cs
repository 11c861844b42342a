using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Tab;
using SelviDex;
using SelviDex.Interfaces;
using Xunit;

namespace Mirilix.Tests.FileAttachTab
{
    // The file attachment tab (141) as the plug-in framework drives it: Init with the host's plug-in, the
    // settings read from the active document, then the page event for each sheet added to the PDF. On the
    // PDF route (a distillery document set on the PubDoc) every entry of that sheet is attached to the
    // primary document at its point in PostScript units. The tab is created but never shown.
    public class FileAttachTabTests
    {
        public FileAttachTabTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        [Fact]
        public void AddingASheetAttachesItsFilesToThePdfAtTheirPoints()
        {
            var host = Host.Make("");
            host.Doc.Data["Attachs"] = new[]
            {
                "a.txt", "/tmp/a.txt", "1.5", "2", "Drawing Sheet: Plan",
                "b.txt", "/tmp/b.txt", "3", "4", "Drawing Sheet: Section",
            };
            var attached = new Attachments();
            using (var tab = new Mirilix.Tab.FileAttachTab())
            {
                tab.Init(host);
                tab.LoadSettings();
                var pubDoc = new PubDoc { DistilleryDocs = attached };
                // Without prefixed sheets the tab compares against the name without "Drawing Sheet: ".
                tab.OnAddPage(pubDoc, "Plan", true);
                Assert.Equal(new[] { "Drawing Sheet: Plan|108|144|/tmp/a.txt" }, attached.Calls);

                // With prefixed sheets the stored name is compared as it is.
                attached.Calls.Clear();
                tab.OnAddPage(pubDoc, "Drawing Sheet: Section", true, true);
                Assert.Equal(new[] { "Drawing Sheet: Section|216|288|/tmp/b.txt" }, attached.Calls);

                // OK writes the list back to the document in the same five strings per entry.
                tab.OnOk(null, EventArgs.Empty);
                Assert.Equal(host.Doc.Data["Attachs"], host.Doc.Saved["Attachs"]);
            }

            // A metric host stores metres: the point is taken times 72 and times 39.370079 inches a metre.
            var metric = Host.Make("m");
            metric.Doc.Data["Attachs"] = new[] { "c.txt", "/tmp/c.txt", "0.1", "0.2", "Plan" };
            attached.Calls.Clear();
            using (var tab = new Mirilix.Tab.FileAttachTab())
            {
                tab.Init(metric);
                tab.LoadSettings();
                tab.OnAddPage(new PubDoc { DistilleryDocs = attached }, "Plan", true);
            }
            Assert.Equal(new[] { "Plan|283.46|566.93|/tmp/c.txt" }, attached.Calls);
        }

        [Fact]
        public void ACopyShowsItsLayoutInTheTabColumn()
        {
            // The tab's Modify edits a copy; its fifth column is the layout, not a leftover "0".
            var copy = new FileAttachment("Model").copy();
            Assert.Equal(5, copy.SubItems.Count);
            Assert.Equal("Model", copy.SubItems[4].Text);
        }

        // The distillery documents of a PDF being made; the primary one notes each attachment.
        class Attachments : IDistilleryDocuments, IDistilleryDoc
        {
            public readonly List<string> Calls = new List<string>();
            public IDistilleryDoc PrimaryDocument => this;
            public bool DoAddFileAttach(string pageName, double pX, double pY, string pFileName, bool pIsHidden)
            {
                Calls.Add($"{pageName}|{Math.Round(pX, 2)}|{Math.Round(pY, 2)}|{pFileName}");
                return true;
            }
            public int DoSaveAs(IWin32Window o, string f, string a, bool r, bool s, bool sec) => throw new NotSupportedException();
            public void AddDoc(IDistilleryDoc doc) => throw new NotSupportedException();
            public string GetErrorString(int code) => "";
            public IEnumerator<IDistilleryDoc> GetEnumerator() { yield return this; }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
            public int DoSaveAs(IWin32Window o, string f, string a, bool r, bool s, bool sec, bool fin) => throw new NotSupportedException();
            public bool DoAddDigSig(string p, double x1, double y1, double x2, double y2, string n, string d) => throw new NotSupportedException();
            public bool DoAddStamp(string f, string p, float x, float y, float o, int b, float r, float s) => throw new NotSupportedException();
            public void Close() { }
            public string TemporaryFilename => "";
        }

        // The host program's plug-in with one open document. It is made without APlugin's constructor:
        // that one calls kernel32's SetDllDirectory whenever the product's HKLM key exists (other jobs
        // here write it), which does not run here; nothing the tab calls reads what it sets up.
        class Host : APlugin
        {
            string _unit;
            public Doc Doc;
            public static Host Make(string unit)
            {
                var host = (Host)FormatterServices.GetUninitializedObject(typeof(Host));
                host._unit = unit;
                host.Doc = new Doc(host);
                return host;
            }
            public override string DefaultUnit() => _unit;
            public override ANativeDoc GetActiveDoc() => Doc;
            public override bool Initialize(object pNativeApp) => true;
            public override bool InitializeNoApp() => true;
            public override pbPluginType PluginType => default(pbPluginType);
            public override bool ConvertToPDF(IntPtr pHwnd) => false;
            public override bool ConvertToPDF(IntPtr pHwnd, XmlTextWriter pXw, string pOutputPath, string pOutputFilename, bool pPromtFileName) => false;
            public override string Version() => "1";
            public override void QuitApp() { }
            protected override ANativeDoc CreateNativeDoc() => Doc;
            public override string GetHelpFile() => "";
            public override bool SetBatchEnabled() => false;
            public override bool ResetBatchEnabled() => false;
            public override string GetProductName() => "Test Host";
            public override int GetProductYear() => 2020;
            public override List<string> SupportedFileTypes => new List<string>();
            public override List<string> SupportedFileExtensions => new List<string>();
            public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc) => new string[0];
            public override List<string> BatchSupportedWhatToPlot => new List<string>();
            public override string PageDescriptor => "Sheet";
        }

        class Doc : ANativeDoc
        {
            public readonly Dictionary<string, string[]> Data = new Dictionary<string, string[]>();
            public readonly Dictionary<string, string[]> Saved = new Dictionary<string, string[]>();
            public Doc(APlugin plugin) : base(plugin) { }
            public override string[] GetNativeData(string pKey) => Data.TryGetValue(pKey, out var d) ? d : null;
            public override bool SetNativeData(string pKey, string[] pData) { Saved[pKey] = pData; return true; }
            public override bool Initialize(object pCadDoc) => true;
            public override bool OpenDoc(ref object pNativeApp, string pFileName) => false;
            public override bool GetDoc(ref object pNativeApp, ref object pDoc) => false;
            public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile) => throw new NotSupportedException();
            public override bool CloseDoc(bool pSave) => true;
            public override bool ReleaseDoc() => true;
            public override int SheetCount => 0;
            public override string GetSheetName(int pSheetNum) => null;
            public override string CurrentSheetName { get; set; }
            public override string CurrentPageType => "";
            public override PbWindowStateEnu WindowState { get; set; }
            public override string FullName => "/tmp/drawing.dwg";
            public override string Name => "drawing.dwg";
            public override bool IsActive => true;
            public override bool Refresh() => true;
            public override bool GetPoint(out double pXpos, out double pYpos, string sLayout) { pXpos = pYpos = 0; return false; }
            public override bool GetRectangle(out double pX1, out double pY1, out double pX2, out double pY2, string sLayout) { pX1 = pY1 = pX2 = pY2 = 0; return false; }
            public override bool ExeCmd(string pCmd, string pArgs) => false;
            public override bool TranslateCoordinates(double pXpos, double pYpos, out double pX, out double pY) { pX = pXpos; pY = pYpos; return true; }
            public override List<string> FilterSheets(string pSheetFilter) => new List<string>();
        }
    }
}
