/*
 * Hosts a single document view inside a WinForms user control and serves as the container that the
 * Redline core calls back into, so most container members here are empty or return false, null or
 * fixed values. The constructor sets up factories, UI culture, registration data and Redline
 * before building the view; OnLoad then starts a named-pipe server and loads Redline. Files are
 * opened through ProcessLoad, whether from the COM DoPreview call, a pipe OpenFile request or the
 * polling timer, and closed through ProcessUnload. At most one document is open, so the cached
 * path, write time and page position describe that one file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies.DocComponents;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.PDF;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Redline;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.Utilities.Dependencies;
using Mirilix.Windows.Registration.Dependencies;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix;
using Mirilix.Framework.Dependencies;
using DocumentContext = Mirilix.Framework.View.DocumentContext;
using DocumentView = Mirilix.Framework.View.DocumentView;
using WinPreferences = Mirilix.Framework.Dependencies.WinPreferences;
using Win32Util = Mirilix.Windows.Utilities.Win32Util;
using LocalizationUtil = Mirilix.Windows.Utilities.LocalizationUtil;
using HighResResourceManager = Mirilix.Windows.Utilities.UI.Support.HighResResourceManager;

namespace DradeZa
{
    /// <summary>
    /// Besides acting as the Redline container, this class supplies the component factories and
    /// implements the COM preview interface, whose two calls map straight onto ProcessLoad and
    /// ProcessUnload.
    /// </summary>
    public class PreviewControl : System.Windows.Forms.UserControl, Mirilix.Framework.IRedlineContainer,IDocComponentFactoryProvider, IRevuPreviewControl
    {
        #region Static
        /// <summary>
        /// Set once by the static constructor and returned unchanged by ConfigurationPath.
        /// </summary>
        private static string PREFERENCE_PATH;
        /// <summary>
        /// Holds the most recently constructed instance; it is assigned in the constructor, so a
        /// second instance replaces the first.
        /// </summary>
        public static PreviewControl Application;
        #endregion

        #region Vars & Properties

        public IntPtr ApplicationHandle
        {
            get { return this.Handle; }
        }

        /// <summary>
        /// Created by InitializeComponent; its DocumentContext is the one open document, or null
        /// when nothing is open.
        /// </summary>
        private DocumentView documentView;

        /// <summary>
        /// Last write time of the open file, captured in ProcessLoad and compared by the timer to
        /// detect changes on disk.
        /// </summary>
        private DateTime m_oFileStamp;
        /// <summary>
        /// A Forms timer, so its Tick runs on the UI thread every 100 ms for the life of the
        /// control.
        /// </summary>
        private System.Windows.Forms.Timer m_oTimer;

        /// <summary>
        /// Path of the open file; null when nothing is loaded, which makes the timer skip its
        /// check.
        /// </summary>
        private string m_sFilePath;
        private PipeServer m_oPipeServer;
        /// <summary>
        /// Built in OnLoad as process id, "+", window handle (for example "4120+133458"); passed to
        /// the pipe server and to OpenShared.
        /// </summary>
        private string m_sID;
        /// <summary>
        /// Page position saved by a pipe CloseFile request and consumed, then cleared, by the next
        /// OpenFile request so the reopened file returns to the same place.
        /// </summary>
        private string m_sCachedPagePosition;
        #endregion

        #region Construction/finalization
        static PreviewControl()
        {
            var profile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            // The result ends in a backslash, so callers can append a file name directly.
            PREFERENCE_PATH = profile + "\\Mirilix Software\\Viewer\\";
        }//end cctor

        public PreviewControl()
        {
            // The utilities read the brand (language, registry paths) from the factories, so they come first.
            InitializeFactories();
            // Only when a language is resolved is the default UI culture for new threads changed;
            // otherwise the system culture stays.
            System.Globalization.CultureInfo culture;
            if (LocalizationUtil.TryProcessLanguage(out culture))
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            Win32Util.SetAlternateSystem32DllFolder();
            HighResResourceManager.Initialize(typeof(Properties.Resources), "DradeZa.Properties.Resources");
            // Assigned before the registration and Redline initialization calls below, so the
            // static reference is already set while they run.
            Application = this;
            Mirilix.Framework.Redline.LoadRegistrationData(this.ProductCodes);
            // True only for the Reader edition; passed to the preference setup and exposed through
            // the Reader property.
            m_bReader = Mirilix.Framework.Redline.Edition == Mirilix.Core.Registration.EditionEnum.Reader;
            Mirilix.Utilities.Redline.PreferenceCan.Initialize(m_bReader);
            Mirilix.Framework.Redline.Initialize(this);

            bool changeDock = WinPreferences.Keg.UIClassicMode;
            float brush = WinPreferences.Keg.UIBrightness;

            // Brightness is applied only when classic mode is on or brightness is non-zero; with
            // classic mode off and brightness 0 the call is skipped.
            if (changeDock || !BBMath.Equals(0f, brush))
            {
                Redline.Core.SetUIBrightness(changeDock, brush);
            }

            // documentView does not exist until InitializeComponent runs, so the Resize handler
            // can only be attached after it.
            InitializeComponent();
            documentView.Resize += new EventHandler(documentView_Resize);
            Redline.Core.DoColorUpdate();
            m_sFilePath = null;
            
            // The timer starts immediately, but each tick does nothing until ProcessLoad sets a
            // file path.
            m_oTimer = new System.Windows.Forms.Timer();
            m_oTimer.Interval = 100;
            m_oTimer.Tick += new EventHandler(m_oTimer_Tick);
            m_oTimer.Start();
            m_sCachedPagePosition = null;
            // Both context menus are built lazily on first use by ShowContextMenu and then reused.
            m_oPageContextMenu = null;
            m_oTextContextMenu = null;
        }//end ctor

        /// <summary>
        /// Called first in the constructor because the utilities read brand settings from these
        /// factories.
        /// </summary>
        internal static void InitializeFactories()
        {
            Mirilix.Core.Registration.Dependencies.Factory.Create(new Mirilix.Windows.Registration.Dependencies.WinFactory());
            WinUtilitiesFactory.Create(true);
        }//end method

        /// <summary>
        /// Opens with no saved page position, so the document gets its default open zoom.
        /// </summary>
        public void DoPreview(string pFileName)
        {
            ProcessLoad(pFileName);
        }//end method

        public void StopPreview()
        {
            ProcessUnload();
        }//end method

        //Revu sent us a message to close our open file
        private void CloseFileHandler(string pID, Dictionary<string, string> pData)
        {
            // Replies "Success" only when the requested path matches the open file by
            // ComparePaths; any other path, or no open file, leaves the document open and replies
            // "Failure". A reply named "CloseFileResponse" is sent to the requesting ID in both
            // cases.
            string file = pData["File"];
            string ret = "Failure";

            if (!string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(m_sFilePath) && Win32Util.ComparePaths(file, m_sFilePath))
            {
                ret = "Success";
                var ctx = ActiveDocumentContext;
                // The page position must be read before ProcessUnload, which closes every document
                // and so removes the context; with no context the cache becomes null.
                m_sCachedPagePosition = ctx?.GetPagePosition().ToString();
                ProcessUnload();
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            data["Return"] = ret;
            m_oPipeServer.Send(pID, "CloseFileResponse", data);
        }//end method

        //Revu sent us a message to open a file
        private void OpenFileHandler(string pID, Dictionary<string, string> pData)
        {
            string file = pData["File"];
            // Uses the position cached by the last CloseFile; if none was cached, null makes
            // ProcessLoad use the default open zoom.
            ProcessLoad(file, m_sCachedPagePosition);
            m_sCachedPagePosition = null;
        }//end method

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Redline is closed after the base control and its child view have been disposed.
            Mirilix.Framework.Redline.Core.DoClose(false);
        }//end method


        /// <summary>
        /// A reload happens only when the file's write time is more than 100 ms later than the
        /// stored stamp: stamp 10:00:00.000 and file at 10:00:00.250 gives 250 &gt; 100, so it
        /// reloads; a difference of 80 ms, or an older time, is ignored.
        /// </summary>
        void m_oTimer_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(m_sFilePath))
            {
                DateTime oStamp = File.GetLastWriteTime(m_sFilePath);

                if ((oStamp - m_oFileStamp).TotalMilliseconds > 100)
                {
                    var ctx = ActiveDocumentContext;
                    // Page position and path are captured first because ProcessUnload clears
                    // m_sFilePath and closes the document that holds the position.
                    var cachePage = ctx?.GetPagePosition().ToString();
                    string path = m_sFilePath;
                    
                    ProcessUnload();

                    //Force the file open here, we need this here because windows may continue trying to use the file
                    //if the preview handler is left opened.
                    while (true)
                    {
                        // Retries every 100 ms until the file can be opened for reading with
                        // read-write sharing; each failure is swallowed, and the loop has no
                        // limit, exiting only when the open succeeds.
                        try
                        {
                            // The stream is only a probe: it is disposed as soon as the using
                            // block exits through break.
                            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                break;
                            }
                        }
                        catch
                        {
                        }

                        Thread.Sleep(100);
                    }
                        // Reopens the same path at the captured position, which also stores a
                        // fresh write-time stamp.
                        ProcessLoad(path, cachePage);
                }
            }
        }//end method

        void documentView_Resize(object sender, EventArgs e)
        {
            if (documentView != null)
            {
                var ctx = ActiveDocumentContext;
                // Every resize refits the zoom with the context's current scale type; with no
                // document open nothing happens.
                ctx?.DocumentCanvas.ZoomFit(ctx.ScaleType, ctx, true);
            }//end if
        }//end method

        public void ProcessLoad(string pPath)
        {
            // A null position selects the default open zoom in the overload below.
            ProcessLoad(pPath, null);
        }
        public void ProcessLoad(string pPath, string pPagePosition)
        {
            // Any open document is closed first, which keeps the control at no more than one
            // document.
            if (Mirilix.Framework.Redline.Core.Documents.Count > 0) 
            {
                ProcessUnload();
            }//end if

            Documents.DocumentOpenResultEnu result;
            // Opened shared under this control's ID; on any result other than Success nothing
            // below runs, so no path, stamp or view state is set.
            Document doc = Mirilix.Framework.Redline.Core.Documents.OpenShared(m_sID, pPath, false, out result);

            if (result == Documents.DocumentOpenResultEnu.Success)
            {
                m_sFilePath = pPath;
                // Stored so the timer measures later changes against the time of this load.
                m_oFileStamp = File.GetLastWriteTime(pPath);

                var canvas = documentView.DocumentCanvas;

                // The new context reuses the page layout last set on the view.
                var docCtx = new Mirilix.Framework.View.DocumentContext(canvas, doc, documentView.LastSetPageLayout);

                try
                {
                    // BeginRefresh and EndRefresh are paired through try/finally, so refresh
                    // resumes even if a step in between throws.
                    canvas.BeginRefresh();

                    // Passing null as the previous context announces a switch from nothing to the
                    // new document.
                    Mirilix.Framework.Redline.Core.DoBeforeDocumentContextSwitch(null, docCtx);

                    // Flags are collapsed before the canvas takes the context and shown again
                    // through UpdateFlagsVisible once it is in place.
                    documentView.FlagsCollapsed = true;

                    canvas.UpdateDocumentContext(docCtx);

                    if (string.IsNullOrEmpty(pPagePosition))
                    {
                        canvas.ProcessZoomOpen(docCtx);
                    }//end if
                    else
                    {
                        // Rebuilds the position from the string that GetPagePosition().ToString()
                        // produced when the file was closed, instead of zooming to fit.
                        var pos = new DocumentContext.PagePosition(docCtx, pPagePosition);
                        pos.ApplyPosition(false, false);
                    }//end else

                    documentView.UpdateFlagsVisible(docCtx);

                    // Switch and opened notifications are raised only after the canvas holds the
                    // new context and its position is set.
                    Mirilix.Framework.Redline.Core.DoDocumentContextSwitch(docCtx);

                    Mirilix.Framework.Redline.Core.DoDocumentContextOpened(docCtx, true);
                }//end try
                finally
                {
                    canvas.EndRefresh();
                }//end finally
            }//end if

        }//end method


        public void ProcessUnload()
        {
            // Visible context menus are closed first because they act on the document about to be
            // closed.
            if (m_oPageContextMenu != null && m_oPageContextMenu.Visible)
            {
                m_oPageContextMenu.Close();
            }//end if

            if (m_oTextContextMenu != null && m_oTextContextMenu.Visible)
            {
                m_oTextContextMenu.Close();
            }//end if

            // DoEvents processes pending window messages, such as the menu closes above, before
            // the documents are closed.
            System.Windows.Forms.Application.DoEvents();
            var docCtx = ActiveDocumentContext;

            // Path clearing and document closing happen only when a context exists; with no active
            // context this method changes nothing.
            if (docCtx != null)
            {
                m_sFilePath = null;
                Mirilix.Framework.Redline.Core.Documents.CloseAll(false, false);
                Mirilix.Framework.Redline.Core.RefreshDisplay();
            }//end if
        }//end method

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Built here rather than in the constructor because it reads the window Handle.
            this.m_sID = Process.GetCurrentProcess().Id.ToString() + "+" + this.Handle.ToString();

            // Registers the two pipe commands before Redline loads; each maps a command name to
            // its handler.
            m_oPipeServer = new PipeServer(this.m_sID, "RevuPreviewIPC.", 100, this);
            m_oPipeServer.RegisterCommand("CloseFile", new PipeUtil.PipeCommand(CloseFileHandler));
            m_oPipeServer.RegisterCommand("OpenFile", new PipeUtil.PipeCommand(OpenFileHandler));

            Mirilix.Framework.Redline.Core.DoLoad();
            Mirilix.Framework.Redline.Core.RefreshDisplay();
        }//end method
        #endregion

        #region	Redline interface

        //IRedlineLauncher

        public string Title
        {
            get { return "Mirilix Preview Handler"; }
        }//end property
        public string LogFileName
        {
            get { return "PreviewHandler.log"; }
        }//end property
        public int[] ProductCodes
        {
            get
            {
                // Returns a new array on each get; the constructor passes it to
                // LoadRegistrationData.
                int[] array = { 370, 505, 204, 400, 170 };
                return array;
            }
        }//end property
        
        public IWin32Window ParentWindow
        {
            // The control itself serves as the parent window, and its handle counts as valid once
            // the control has created it.
            get {  return this; }
        }//end property
        
        public bool ParentWindowHasValidHandle
        {
            get { return this.IsHandleCreated; }
        }//end property
        
        public Mirilix.Core.Utilities.IMainThreadInvoker GetInvoker()
        {
            // Returns a new invoker on every call, each bound to this control.
            return new WinMainThreadInvoker(this);
        }//end method
        
        public void OnInitialize()
        {
            // Subscribes so a closed document is removed from the canvas and the view is
            // repainted.
            Mirilix.Framework.Redline.Core.Documents.OnDocClose += new HandlerDocument(Documents_OnDocClose);
        }//end method

        void Documents_OnDocClose(Document pDocument)
        {
            documentView.DocumentCanvas.ProcessDocClose(pDocument);
            documentView.Refresh();
        }//end method
        
        public string StatusMessage
        {
            get { return string.Empty; }
            set {}
        }//end property

        public void SetStatusXY(PointF pPoint)
        {
        }
        
        public bool DrawCrosshairs
        {
            get { return false; }
        }//end property
        public void DoRefreshDisplay()
        {
            if (Redline.Core.IsRedlineLoadComplete && !Redline.Core.Suspended && !Redline.Core.Closing)
            {
            }
        }//end method
        
        /// <summary>
        /// Null whenever no document is open; the pipe handlers, timer and unload all rely on that.
        /// </summary>
        public Mirilix.Framework.View.DocumentContext ActiveDocumentContext
        {
            get
            {
                return documentView.DocumentContext;
            }
        }//end property

        public Document ActivePackage => null;

        //IRedlineDocContainer

        public List<Document> GetDocuments()
        {            
            // Returns a new list each call, holding either nothing or the one open document.
            var ctx = documentView.DocumentContext;

            if (ctx != null)
            {
                return new List<Document>() { ctx.Document };
            }//end if

            return new List<Document>();
        }//end method

        public List<DocumentContext> GetDocumentContexts(Document pDoc)
        {
            var ctx = documentView.DocumentContext;

            // Only a document equal to the open one yields its context; any other gives an empty
            // list.
            if (ctx != null && ctx.Document == pDoc)
            {
                return new List<DocumentContext>() { ctx };
            }//end if

            return new List<DocumentContext>();
        }//end method

        public List<DocumentContext> GetInactiveDocumentContexts(Document pDoc)
        {
            // Returns null, not an empty list, so callers must handle null.
            return null;
        }//end method

        public DocumentContext FindDocumentContext(Document pDoc)
        {
            var ctx = documentView.DocumentContext;

            if (ctx != null && ctx.Document == pDoc)
            {
                return ctx;
            }//end if

            return null;
        }//end method


        public void ResetProgress(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
        }//end method
        public void SetProgress(Mirilix.Framework.View.DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress)
        {
        }//end method

        public Mirilix.Framework.View.DocumentView ActiveDocumentView
        {
            get {return documentView;}
        }//end property
        
        public IEnumerable<Mirilix.Framework.View.DocumentView> DocumentViews
        {
            get { return new List<DocumentView>() { documentView }; }
        }//end property

        public void DoActivate(Mirilix.Framework.View.DocumentView pDocumentView)
        {
        }//end method
        
        public void ActivateDocument(Document pDocument)
        {
        }//end method

        public void ActivateDocument(Document pDocument, bool pFocus)
        {
            // With only one view nothing needs to switch; the flag only decides whether the view
            // takes focus.
            if (pFocus)
            {
                this.documentView.Focus();
            }//end if
        }//end method


        public void ActivateDocumentContext(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pFocus)
        {
            if (pFocus)
            {
                this.documentView.Focus();
            }//end if
        }//end method
     
      
        //IRedlineDock

        public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse)
        {
        }//end method

        public IDockTabHeader BuildDockTabHeader(ADockTabs.DockTabItem pDockTab)
        {
            return null;
        }//end method
        public void PreviousView()
        {
        }//end method
        public void NextView()
        {
        }//end method

        //IRedlineLauncher
        public bool LaunchURL(string pUrl, bool? bOpenInNewWindow, bool pResolveRelativePaths)
        {
            bool isEmail = WebUtil.IsEmail(pUrl);
            // An email address without a mailto scheme gets "mailto:" prefixed; the prefix check
            // ignores case, so an address already starting with "MAILTO" is left alone. The
            // new-window and relative-path arguments are not used.
            if (isEmail && !pUrl.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(mailto_COLON);
                sb.Append(pUrl);
                pUrl = sb.ToString();
            }//end if

            return Win32Util.LaunchURLInNewWindow(pUrl);
        }//end method

        public bool RedirectActionToURL
        {
            get { return false; }
        }//end property

        /// <summary>
        /// This is our cached setting key path
        /// </summary>
        public string ConfigurationPath 
        {
            // Returns the path built by the static constructor.
            get { return PREFERENCE_PATH; } 
        }//end property
    

	    /// <summary>
	    /// This and the mouse handlers below do no work and return false for every event.
	    /// </summary>
	    public bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint)
	    {
            return false;
	    }

	    public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
	    {
		    return false;
	    }

	    public bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
	    {
		    return false;
	    }

	    public bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
	    {
		    return false;
	    }

	    public bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
	    {
		    return false;
	    }

	    public bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation)
	    {
		return false;
	    }
	    public void ProcessShift(bool pDown)
	    {
		
	    }

        /// <summary>
        /// Draws a rounded badge in the lower-left corner showing the current page. With active
        /// index 2 of 10 pages the text is "3", a space, the StrOf resource, a space and "10"; if
        /// the page label is, say, "iii" it becomes "iii (3 … 10)", while an empty label or one
        /// equal to "3" leaves the number alone.
        /// </summary>
        public void ProcessPaint(DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            var ctx = pDocumentCanvas.DocumentContext;

            int iCurPage = ctx.ActivePageIndex + 1;
            string sCurPage = iCurPage.ToString();

            int iPageCount = ctx.Document.DocCatalog.Pages.Count;
            string pageLabel = ctx.ActivePage.PageLabel(false);

            bool showPageLabel = !string.IsNullOrEmpty(pageLabel) && pageLabel != sCurPage;

            var sb = new StringBuilder();

            if (showPageLabel)
            {
                sb.Append(pageLabel);
                sb.Append(" (");
            }
            sb.Append(sCurPage);
            sb.Append(' ');
            sb.Append(Properties.Resources.StrOf);
            sb.Append(' ');
            sb.Append(iPageCount.ToString());
            if (showPageLabel)
            {
                sb.Append(')');
            }

            string pageCountString = sb.ToString() as string;
            Size texsize = TextRenderer.MeasureText(pGraphics.RawGraphics as Graphics, pageCountString, this.Font);

            // The badge sits 16 px from the left and its bottom edge 16 px above the canvas
            // bottom: with text height 15 on a 600 px canvas, Y = 600 − 16 − 15 − 8 = 561 and
            // height 23, ending at 584.
            Rectangle pageCountRect = new Rectangle(16, pDocumentCanvas.Height - 16 - texsize.Height - 8, (texsize.Width + 8), (texsize.Height + 8));

            // Alpha 192 of 255 makes the dark fill partly transparent; the brush and path are
            // disposed right after filling.
            var brush = pGraphics.CreateBrush(BBColor.FromArgb(192, Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ControlDarkDark.ToBBColor()));

            pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
           
            var path = pGraphics.CreateGraphicsPathRoundedRectangle(pageCountRect.ToBB(), 4);

            pGraphics.FillPath(brush, path);
            path.Dispose();
            brush.Dispose();

            // The text is inset 4 px on each side, which centres it in the 8 px of padding added
            // above.
            Rectangle textRect = new Rectangle(pageCountRect.X + 4, pageCountRect.Y + 4, texsize.Width, texsize.Height);

            pGraphics.DrawString(pageCountString, pGraphics.PDFGraphicsFactory.CreateFont(this.Font.Name, this.Font.Size), pGraphics.CreateBrush(PDFColors.White), textRect.ToBB(), true, false);
        }//end method


        public void ProcessMouseEnter(DocumentCanvas pDocumentCanvas)
        {
        }//end method


        /// <summary>
        /// Converts the screen point to canvas coordinates and returns the canvas only when the
        /// result lies inside its bounds, otherwise null.
        /// </summary>
        public DocumentCanvas GetDocumentCanvasFromPoint(System.Drawing.Point pScreenPoint)
        {
            var canvas = this.documentView.DocumentCanvas;

            Point control = canvas.PointToClient(pScreenPoint);

            if (canvas.Bounds.Contains(control))
            {
                return canvas;
            }

            return null;
        }//end method

        public bool SnapToContentOverride
        {
            get { return false; }
        }//end property

        private ContextMenuStrip m_oPageContextMenu;
        private ContextMenuStrip m_oTextContextMenu;

        public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint)
        {
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;

            // Returns to the default interaction mode first and repaints only if the mode actually
            // changed.
            if (Redline.Core.InputManager.SetCurrentInteractionChecked(Redline.Core.InputManager.DefaultInterractionMode))
            {
                canvas.Invalidate();
            }

            // Only the Page and Text menus are handled; any other value shows nothing.
            switch (pContextMenu)
            {
                case ContextMenuEnu.Page:
                    BuildPageContextMenu();
                    m_oPageContextMenu.Show(canvas, pPoint);

                    break;

                case ContextMenuEnu.Text:
                    BuildTextContextMenu();
                    m_oTextContextMenu.Show(canvas, pPoint);

                    break;
            }
        }//end method

        private void BuildPageContextMenu()
        {
            // Built once; later calls reuse the same menu and its items.
            if (m_oPageContextMenu != null)
                return;

            m_oPageContextMenu = Mirilix.Utilities.GUI.Support.FormsUtil.BuildContextMenu();

            FeatureManager oFeatureManager = Mirilix.Framework.Redline.Core.FeatureManager;
            List<ToolStripItem> oItems = new List<ToolStripItem>();
            oItems.Add(oFeatureManager["Edit.SelectText"].BuildMenuItem());
            oItems.Add(oFeatureManager["Snapshot"].BuildMenuItem());
            oItems.Add(new ToolStripSeparator());

            oItems.Add(oFeatureManager["View.PageNext"].BuildMenuItem());
            oItems.Add(oFeatureManager["View.PagePrevious"].BuildMenuItem());
            oItems.Add(new ToolStripSeparator());

            oItems.Add(oFeatureManager["View.OneFullPage"].BuildMenuItem());
            oItems.Add(oFeatureManager["View.ScrollingPages"].BuildMenuItem());
            m_oPageContextMenu.Items.AddRange(oItems.ToArray());
        }//end method

        private void BuildTextContextMenu()
        {
            if (m_oTextContextMenu != null)
                return;

            m_oTextContextMenu = Mirilix.Utilities.GUI.Support.FormsUtil.BuildContextMenu();

            FeatureManager oFeatureManager = Mirilix.Framework.Redline.Core.FeatureManager;
            List<ToolStripItem> oItems = new List<ToolStripItem>();
            // Edit.Copy is the feature that the Features class registers, with Ctrl+C and
            // Ctrl+Insert.
            oItems.Add(oFeatureManager["Edit.Copy"].BuildMenuItem());
            oItems.Add(oFeatureManager["Edit.SelectAllText"].BuildMenuItem());
            oItems.Add(oFeatureManager["Edit.DeselectAllText"].BuildMenuItem());
            m_oTextContextMenu.Items.AddRange(oItems.ToArray());
        }//end method
       
    
        public Mirilix.Framework.User.AFeatures RegisterFeatures()
	    {
		    // Constructing Features registers this assembly's copy command with the feature
		    // manager.
		    return new Features(Mirilix.Framework.Redline.Core.FeatureManager);
	    }//end method

        public Mirilix.Framework.Dock.ADockTabs RegisterDockTabs()
	    {
		    return new DradeZa.DockTabs();
	    }//end method


  
        public void RefreshDocument(Document pDoc, bool pClearSearchResults)
        {
        }

        public bool ExecuteNamedAction(ActionNamed pNamedAction)
        {
            return false;
        }//end method

	   

        public void CloseDocument(Document pDocument, bool pbNoSave)
        {
            // The no-save flag is ignored; false is always passed.
            Mirilix.Framework.Redline.Core.Documents.Close(pDocument, false);
            Mirilix.Framework.Redline.Core.RefreshDisplay();
        }//end method




        public bool CopyItem()
        {
            // Runs the registered copy feature and returns true even when no text was selected and
            // nothing was copied.
            Mirilix.Framework.Redline.Core.FeatureManager[Features.EditCopy].Execute();
            return true;
        }//end method
        

	    public void PasteItem(bool pUseCurrentPossition)
        {
        }//end method


        

        public void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction)
	    {
	    }//end method

        public void ProcessSelectAll()
        {
        }//end method

    #region Pinned Tools

	    public bool CanPinFeature(string pFeature)
	    {
		    return false;
	    }//end method

	    public ToolStripDropDownMenu GetPinDropDown(string pFeature)
	    {
		    return null;
	    }//end method
    #endregion


        #endregion

        #region Strings
        private const string mailto_COLON = "mailto:";
        #endregion

        public bool Reader => m_bReader;

        /// <summary>
        /// Set once in the constructor from the registration edition.
        /// </summary>
        bool m_bReader;

        public Mirilix.Framework.View.Input.RoomExtraction.IRoomExtractionManager RoomExtractionMgr => null;

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.documentView = new DocumentView();
            this.SuspendLayout();
            // 
            // documentView
            // 
            this.documentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentView.FlagsCollapsed = false;
            this.documentView.FlagsWidth = 120;
            this.documentView.HScrollBarPanelVisible = true;
            this.documentView.Location = new System.Drawing.Point(0, 0);
            this.documentView.Name = "documentView";
            this.documentView.ShowRulers = false;
            this.documentView.Size = new System.Drawing.Size(150, 150);
            this.documentView.TabIndex = 0;
            // 
            // PreviewControl
            // 
            this.Controls.Add(this.documentView);
            this.Name = "PreviewControl";
            this.ResumeLayout(false);

        }//end method
        #endregion

        public void CancelKeyboardAccelerators()
        {
        }//end method

        public IDocComponentFactory CreateDocComponentFactory()
        {
            // A new factory is created on each call.
            return new DefaultDocComponentFactory();
        }


        public Dependencies.IFactory CreateFactory()
        {
            return new Mirilix.Windows.PDF.Dependencies.WinFactoryBase();
        }

        public void DoFocus()
        {
            // Focus goes to the canvas inside the view, not to the view itself.
            documentView.DocumentCanvas.Focus();
        }
    }//end class
}//end namespace
