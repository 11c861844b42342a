using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using Redline = Mirilix.Framework.Redline;

    // The smallest host of the framework, in the form of the preview control (096), the newest
    // container: one document view, no dock tabs of its own, the framework's base features.
    // Redline.Initialize takes it once per process; every framework test shares it.
    internal class RedlineContainer : UserControl, IRedlineContainer
    {
        private static RedlineContainer s_oHost;
        private static readonly object s_oLock = new object();
        private DocumentView m_oDocumentView;

        private class HostFeatures : AFeatures
        {
            public HostFeatures(FeatureManager pFeatureManager) : base(pFeatureManager) { }
        }

        private class HostDockTabs : ADockTabs
        {
        }

        // The program's start: the utilities and PDF factories, the preference folders, then the framework.
        public static RedlineContainer Host
        {
            get
            {
                lock (s_oLock)
                {
                    if (s_oHost == null)
                    {
                        // Mono's Control constructor installs WinForms' synchronization context on the
                        // calling thread, a test's pool thread that pumps no messages: xunit posts its
                        // steps after the test there, where they never run, so the thread's own is put back.
                        SynchronizationContext context = SynchronizationContext.Current;
                        WinUtilitiesFactory.Create(true);
                        // The process's registration, made once on the refusing licensing stand-in.
                        Assert.NotNull(Mirilix.Tests.CoreRegistration.RegistrationHost.Registration);
                        InstallPDFFactory();
                        Mirilix.Utilities.Redline.PreferenceCan.Initialize(false);
                        Mirilix.Utilities.Redline.PreferenceCan.COMMON_FILES_LOCATION = Install();
                        s_oHost = new RedlineContainer();
                        Redline.Initialize(s_oHost);
                        s_oHost.InitializeComponent();
                        s_oHost.CreateControl();
                        Redline.Core.DoLoad();
                        SynchronizationContext.SetSynchronizationContext(context);
                    }
                    return s_oHost;
                }
            }
        }

        // The program's PDF factory (100's WinPDFFactory, in the form it takes there) hands out the
        // framework's preferences; preferences made earlier in this process by another factory are
        // dropped so the next read makes the framework's.
        private class HostPDFFactory : WinPDFFactoryBase
        {
            public override APreferences CreatePreferences() { return new WinPreferences(); }
        }

        private static void InstallPDFFactory()
        {
            PDFFactory.Create(new HostPDFFactory());
            if (!(APreferences.Keg is WinPreferences))
            {
                typeof(APreferences).GetField("s_oKeg", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        // The installed defaults the preferences are first copied from: an empty preference file.
        private static string Install()
        {
            string dir = Path.Combine(Path.GetTempPath(), "t136-install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "UserPreferences.xml"), "<RevuUserPreferences Version=\"2.0\" />");
            return dir;
        }

        // As the preview control, the view is made once the framework stands.
        private void InitializeComponent()
        {
            m_oDocumentView = new DocumentView();
            m_oDocumentView.Dock = DockStyle.Fill;
            Size = new Size(400, 300);
            Controls.Add(m_oDocumentView);
        }

        public DocumentView View => m_oDocumentView;

        public string Title => "Framework test host";
        public string LogFileName => Path.Combine(Path.GetTempPath(), "t136-framework.log");
        public int[] ProductCodes => new[] { 370, 505, 204, 400, 170 };
        public IWin32Window ParentWindow => this;
        public IMainThreadInvoker GetInvoker() { return new HostInvoker(this); }

        private SynchronizationContext m_oPump;
        private Thread m_oPumpThread;

        // A test that runs a worker of the program's pumps its own thread as the window's: while it
        // does, the calls the worker hands to the invoker are sent or posted there, as the program's
        // window thread takes them; null ends it.
        public void PumpFor(SynchronizationContext pPump)
        {
            m_oPump = pPump;
            m_oPumpThread = Thread.CurrentThread;
        }

        // The tests drive the host one at a time from the thread that runs each test, which is not
        // always the thread that made the host's window; that thread pumps no messages once its own
        // test is over, so a call handed to it would wait for ever. Calls the framework makes through
        // the invoker run on the calling thread then, as they do on the window's own thread.
        private class HostInvoker : IMainThreadInvoker
        {
            private readonly RedlineContainer m_oWindow;
            private readonly WinMainThreadInvoker m_oInvoker;

            public HostInvoker(RedlineContainer pWindow)
            {
                m_oWindow = pWindow;
                m_oInvoker = new WinMainThreadInvoker(pWindow);
            }

            public void BeginInvoke(Action pAction) { BeginInvoke(pAction, null); }

            public void BeginInvoke(Delegate pDelegate, params object[] pArgs)
            {
                if (InvokeRequired)
                    m_oWindow.m_oPump.Post(s => pDelegate.DynamicInvoke(pArgs), null);
                else
                    m_oInvoker.BeginInvoke(pDelegate, pArgs);
            }

            public void Invoke(Action pAction) { Invoke((Delegate)pAction); }
            public T Invoke<T>(Func<T> pFunc) { return (T)Invoke((Delegate)pFunc); }

            public object Invoke(Delegate pDelegate, params object[] pArgs)
            {
                if (InvokeRequired)
                {
                    object result = null;
                    m_oWindow.m_oPump.Send(s => result = pDelegate.DynamicInvoke(pArgs), null);
                    return result;
                }
                return m_oWindow.InvokeRequired ? pDelegate.DynamicInvoke(pArgs) : m_oInvoker.Invoke(pDelegate, pArgs);
            }

            public bool InvokeRequired => m_oWindow.m_oPump != null && Thread.CurrentThread != m_oWindow.m_oPumpThread;
            public bool CanInvoke => m_oInvoker.CanInvoke;
        }
        public IFactory CreateFactory() { return new WinFactoryBase(); }
        public IDocComponentFactory CreateDocComponentFactory() { return new DefaultDocComponentFactory(); }
        public void OnInitialize() { }
        public string StatusMessage { get; set; }
        public void SetStatusXY(PointF pPoint) { }
        public void DoRefreshDisplay() { }
        public bool DrawCrosshairs => false;
        public DocumentContext ActiveDocumentContext => m_oDocumentView.DocumentContext ?? m_oActive;
        public Document ActivePackage => null;

        public List<Document> GetDocuments()
        {
            var ctx = m_oDocumentView.DocumentContext;
            return ctx != null ? new List<Document> { ctx.Document } : new List<Document>();
        }

        public List<DocumentContext> GetDocumentContexts(Document pDoc)
        {
            var ctx = m_oDocumentView.DocumentContext;
            return ctx != null && ctx.Document == pDoc ? new List<DocumentContext> { ctx } : new List<DocumentContext>();
        }

        // The host shows one document at a time: a loaded document has no inactive contexts.
        public List<DocumentContext> GetInactiveDocumentContexts(Document pDoc) { return new List<DocumentContext>(); }

        // The view's context, or (as the canvas cannot take one under Mono) the one last loaded.
        public DocumentContext FindDocumentContext(Document pDoc)
        {
            var ctx = m_oDocumentView.DocumentContext ?? m_oLoaded;
            return ctx != null && ctx.Document == pDoc ? ctx : null;
        }

        private DocumentContext m_oLoaded;

        public void ResetProgress(DocumentContext pDocumentContext) { }
        public void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress) { }
        public DocumentView ActiveDocumentView => m_oDocumentView;
        public IEnumerable<DocumentView> DocumentViews => new List<DocumentView> { m_oDocumentView };
        public void DoActivate(DocumentView pDocumentView) { }
        public void ActivateDocument(Document pDocument) { }
        public void ActivateDocument(Document pDocument, bool pFocus) { }
        public void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus) { }
        public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse) { }
        public IDockTabHeader BuildDockTabHeader(ADockTabs.DockTabItem pDockTab) { return null; }
        public void PreviousView() { }
        public void NextView() { }
        public bool RedirectActionToURL => false;
        public bool LaunchURL(string pUrl, bool? bNewWindow, bool pResolveRelativePaths) { return false; }
        public string ConfigurationPath => Path.Combine(Path.GetTempPath(), "t136-framework") + Path.DirectorySeparatorChar;
        public bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint) { return false; }
        public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation) { return false; }
        public bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation) { return false; }
        public bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation) { return false; }
        public bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation) { return false; }
        public bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation) { return false; }
        public void ProcessShift(bool pDown) { }
        public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics) { }
        public void ProcessMouseEnter(DocumentCanvas pDocumentCanvas) { }
        public DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint) { return null; }
        public bool SnapToContentOverride => false;
        public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint) { }
        public AFeatures RegisterFeatures() { return new HostFeatures(Redline.Core.FeatureManager); }
        public ADockTabs RegisterDockTabs() { return new HostDockTabs(); }
        public void RefreshDocument(Document pDoc, bool pClearSearchResults) { }
        public bool ExecuteNamedAction(ActionNamed pNamedAction) { return false; }
        public void CloseDocument(Document pDocument, bool pbNoSave) { Redline.Core.Documents.Close(pDocument, false); }
        public bool CopyItem() { return false; }
        public void PasteItem(bool pUseCurrentPossition) { }
        public void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction) { }
        public void ProcessSelectAll() { }
        public bool CanPinFeature(string pFeature) { return false; }
        public ToolStripDropDownMenu GetPinDropDown(string pFeature) { return null; }
        public bool Reader => false;
        public void CancelKeyboardAccelerators() { }
        public IntPtr ApplicationHandle => Handle;
        public void DoFocus() { }

        // The preview control's load up to the canvas: the document opened through the framework's
        // Documents and put into a context for the view's canvas. (The canvas's own update makes its
        // draw buffer, whose GDI back buffer is a Windows DIB section: CreateCompatibleDC/
        // CreateDIBSection, which do not run under Mono.)
        public DocumentContext Load(string pPath)
        {
            Document doc = Redline.Core.Documents.Open(pPath, false, out Documents.DocumentOpenResultEnu result);
            if (result != Documents.DocumentOpenResultEnu.Success)
            {
                throw new InvalidOperationException("open: " + result);
            }
            m_oLoaded = new DocumentContext(m_oDocumentView.DocumentCanvas, doc, m_oDocumentView.LastSetPageLayout);
            return m_oLoaded;
        }

        // Makes a loaded context the active one, as the view would (the canvas cannot take it under Mono).
        public void Activate(DocumentContext pContext)
        {
            m_oActive = pContext;
        }

        private DocumentContext m_oActive;

        // Closes the documents the tests opened; the framework's temp document (made once at start, whose
        // catalog the markups tab falls back on) stays open, as in the program.
        public void Unload()
        {
            m_oLoaded = null;
            m_oActive = null;
            foreach (Document doc in Redline.Core.Documents.GetActiveAndInactiveDocuments())
            {
                if (doc != Redline.Core.TempDocument)
                    Redline.Core.Documents.Close(doc, false, false);
            }
        }
    }
}
