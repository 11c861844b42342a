using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using SelviDex;
using SelviDex.GUI;

namespace Mirilix.Tests
{
    // The plug-in framework's settings dialog (151's GUITap) with one settings tab in it. The tab is
    // listed under the framework's Tabins key as an installer lists it (order, Type "all", Path, Name);
    // GUITap loads it from there, ShowAllTabs shows the dialog (its Load runs the tab's LoadSettings),
    // `inDialog` runs on the shown tab and OK is clicked (the tab's OnOk). A dialog still up after
    // 20 s is closed, and so is any box it opened. One dialog runs at a time (tests run in parallel).
    public static class SettingsDialog
    {
        static readonly object Gate = new object();

        static string TabinsKey => @"Software\Mirilix Software\"
            + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Tabins";

        public static DialogResult ShowAndOk(APlugin host, Type tabType, Action<ATabin> inDialog)
        {
            lock (Gate)
            {
                // Mono's dialog now and then ends before its first idle pass (the tab never ran): shown again
                for (int attempt = 1; ; attempt++)
                {
                    try { return Run(host, tabType, inDialog); }
                    catch (NotShownException) when (attempt < 3) { }
                }
            }
        }

        sealed class NotShownException : InvalidOperationException
        {
            public NotShownException() : base("the tab was not shown") { }
        }

        static DialogResult Run(APlugin host, Type tabType, Action<ATabin> inDialog)
        {
            // only the tab under test is listed: Mono's registry may write back a key deleted by an earlier run
            Registry.LocalMachine.DeleteSubKeyTree(TabinsKey, false);
            string name = "test";
            using (var key = Registry.LocalMachine.CreateSubKey(TabinsKey + "\\" + name))
            {
                key.SetValue("", "1");
                key.SetValue("Type", "all");
                key.SetValue("Path", tabType.Assembly.Location);
                key.SetValue("Name", tabType.FullName);
            }
            Exception failure = null;
            bool done = false;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<GUITapForm>().FirstOrDefault(f => f.Visible);
                if (form == null || done || form.InvokeRequired) return;
                done = true;
                Application.Idle -= idle;
                try
                {
                    var tab = (ATabin)form.tabControl1.TabPages[0].Controls[0];
                    Assert(tab.GetType() == tabType);
                    inDialog(tab);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                form.buttonOK.PerformClick();
            };
            var guard = new Timer { Interval = 20000 };
            guard.Tick += (s, e) =>
            {
                guard.Stop();
                foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList()) f.Close();
            };
            try
            {
                var tap = new GUITap(host);
                Application.Idle += idle;
                guard.Start();
                var result = (DialogResult)tap.ShowAllTabs(IntPtr.Zero);
                if (failure != null) throw new InvalidOperationException("in the dialog", failure);
                if (!done) throw new NotShownException();
                return result;
            }
            finally
            {
                guard.Stop();
                guard.Dispose();
                Application.Idle -= idle;
                Registry.LocalMachine.DeleteSubKeyTree(TabinsKey + "\\" + name, false);
            }
        }

        static void Assert(bool ok)
        {
            if (!ok) throw new InvalidOperationException("another tab was loaded");
        }

        // The control of the given name on a tab.
        public static T Find<T>(Control tab, string name) where T : Control => (T)tab.Controls.Find(name, true)[0];
    }

    // A host program's plug-in with one open document, as the framework's tabs see it: its conversion
    // settings (the registry path of the product), its PushbuttonPub with the plug-in's name, and the
    // document's own stored data. It is made without APlugin's constructor, which calls kernel32's
    // SetDllDirectory whenever the product's HKLM key exists; nothing the dialog calls reads what it sets.
    public class SettingsHost : APlugin
    {
        public SettingsDoc Doc;
        public string Unit = "";

        public static SettingsHost Make(string pluginName, string appName = "Test") => Make<SettingsHost>(pluginName, appName);

        // The same for a host that plays more of its program's part (a subclass).
        public static T Make<T>(string pluginName, string appName = "Test") where T : SettingsHost
        {
            var host = (T)FormatterServices.GetUninitializedObject(typeof(T));
            host.Doc = new SettingsDoc(host);
            var pub = new PushbuttonPub();
            typeof(PushbuttonPub).GetField("m_szPluginName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(pub, pluginName);
            host.m_oPushbuttonPub = pub;
            host.m_oGlobalConversionSettings = new Settings(appName);
            return host;
        }

        public class Settings : AConversionSettings
        {
            public Settings(string appName)
            {
                m_sAppName = appName;
                Set(BREW_REG_PATH, @"Software\Mirilix Software\Tests\" + appName);
                // Initialize sets the engine's resolutions (a string[]) here.
                Set(IMAGE_RES_DPI_LIST, new[] { "150", "300", "600" });
            }
            public override int Update() => 0;
            public override void Restore() { }
            public override void Reload() { }
        }

        public override string DefaultUnit() => Unit;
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
        public override string[] GetPlotLayoutList(ANativeDoc pNativeDoc) => new[] { "Plan", "Section" };
        public override List<string> BatchSupportedWhatToPlot => new List<string>();
        public override string PageDescriptor => "Sheet";
    }

    public class SettingsDoc : ANativeDoc
    {
        public readonly Dictionary<string, string[]> Data = new Dictionary<string, string[]>();
        public SettingsDoc(APlugin plugin) : base(plugin) { }
        public override string[] GetNativeData(string pKey) => Data.TryGetValue(pKey, out var d) ? d : null;
        public override bool SetNativeData(string pKey, string[] pData) { Data[pKey] = pData; return true; }
        public override bool Initialize(object pCadDoc) => true;
        public override bool OpenDoc(ref object pNativeApp, string pFileName) => false;
        public override bool GetDoc(ref object pNativeApp, ref object pDoc) => false;
        public override AddToPubDocResultEnu PlotLayoutToPubDoc(PubDoc pubDoc, string[] pSheetNames, JobOpts pJobOptions, bool pSilent, bool pPlotByView, XmlTextWriter pXw, string pOutFile) => throw new NotSupportedException();
        public override bool CloseDoc(bool pSave) => true;
        public override bool ReleaseDoc() => true;
        public override int SheetCount => 2;
        public override string GetSheetName(int pSheetNum) => pSheetNum == 0 ? "Plan" : "Section";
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
