/*
 * Hosts a browser control inside a document tab and turns some page actions into application
 * actions. Navigations and popups whose address looks like a PDF or ends in .bfx or .bax are
 * cancelled and sent down a download-then-open path, new windows become new tabs, and a file that
 * lands in the browser shortly after a drag is opened as a document. A custom context menu picks
 * its items from what sits under the cursor. Several items load their target in one hidden browser
 * shared by all panels, whose integer Tag decides what happens once that load completes. Downloads
 * run through the nested static class, which shows a modal progress dialog on the main thread and
 * reads the answer with ReadOnlineFileToBytes, so the two share the static abort flag and progress
 * counters, and SetParams must be called before GetOnlinePDF2. Key presses not consumed here go on
 * to the core input manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.View.NavBar;
using Microsoft.Win32;
using Mirilix.Redline.View.DocumentTab.WebTab;

namespace Mirilix.Windows.View.DocumentTab.WebTab
{
    using Redline = Mirilix.Framework.Redline;
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public partial class WebPanel : UserControl
    {
        /// <summary>
        /// Signature used with BeginInvoke to defer SingularGetOnlinePDF; the arguments arrive in
        /// order as URL, change-thread flag and from-web-tab flag.
        /// </summary>
        private delegate void GetOnlinePDFDelegate(string pSite, bool p, bool p2);

        /// <summary>
        /// Set once the hosted browser has been disposed; protected so derived panels can test it.
        /// </summary>
        protected bool m_bBrowserDisposed;
        /// <summary>
        /// Set by bHasHotLink when the link's HTML holds an image tag or "imgurl="; reset to false
        /// each time the context menu opens, and it decides whether the picture items show in the
        /// link layout.
        /// </summary>
        private bool bLinkHasPicture;
        /// <summary>
        /// True while a drag over the main control is recent; a file: navigation seen while it is
        /// true is opened as a document instead of shown.
        /// </summary>
        private bool bDragEnter;
        /// <summary>
        /// Together with sPopup, drops repeated new-window requests for the same address; cleared
        /// by timerPopups after 500 ms.
        /// </summary>
        private bool bPopupSkip;
        private string sPopup;
        /// <summary>
        /// Marks a favorites item waiting to be filled in; set by SetNewItem and used up by the
        /// next DocumentCompleted.
        /// </summary>
        private bool bNewItem;
        /// <summary>
        /// src attribute of the element under the last mouse-down, or null when the lookup failed;
        /// when non-empty it takes precedence over HTML scanning in the picture checks and in
        /// GetImageLinkTarget.
        /// </summary>
        private string sImageSrc;
        private string sNewItemLink;
        private ListViewItem aNewItemItem;
        /// <summary>
        /// Time and key of the last PreviewKeyDown that was let through; used to drop the duplicate
        /// event for the same key.
        /// </summary>
        private DateTime dateKeyTimeOld;
        private Keys keyDataCurrent;
        /// <summary>
        /// Last address passed to GetOnlinePDF through SingularGetOnlinePDF and when; the same
        /// address is ignored for 20 seconds.
        /// </summary>
        private string sGetPDFUrlLast;
        private DateTime dateGetPDFUrlLast;
        /// <summary>
        /// Tab that owns this panel; its progress is reset on navigation and it is removed when a
        /// PDF is taken over or a script closes the window.
        /// </summary>
        private ADocumentTab m_aParentTab;
        /// <summary>
        /// One hidden browser shared by every panel, created by the first panel built with a parent
        /// tab. Callers set its Tag to an int before navigating it, and the completion handler acts
        /// on that value and then resets it to 0.
        /// </summary>
        protected static WebBrowserEx webBrowserTemp;
        /// <summary>
        /// Shared abort flag: set by the progress dialog's cancel or by a failed read, checked
        /// before each chunk in ReadOnlineFileToBytes, and cleared at the start of each
        /// DownloadFile.
        /// </summary>
        private static bool bDownloadAborted;
        private IContainer components;
        protected WebBrowserEx webBrowser;
        private ToolStripMenuItem backToolStripMenuItem;
        private ToolStripMenuItem forwardToolStripMenuItem;
        private ToolStripMenuItem openInNewTabToolStripMenuItem;
        private ToolStripMenuItem openInExternalWindowToolStripMenuItem;
        private ToolStripMenuItem printTargetToolStripMenuItem;
        private ToolStripMenuItem savePictureAsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem copyTextToolStripMenuItem;
        private ToolStripMenuItem copyImageToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem addToFavoritesToolStripMenuItem;
        private ToolStripMenuItem viewSourceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        protected ContextMenuStrip contextMenuStripWeb;
        /// <summary>
        /// One-shot timers: timerDrag (3000 ms) clears bDragEnter, timerPopups (500 ms) clears
        /// bPopupSkip, and timerAutoBack (2000 ms) sends the browser back one page.
        /// </summary>
        protected Timer timerDrag;
        protected Timer timerPopups;
        protected Timer timerAutoBack;

        /// <summary>
        /// Builds only the designer layout; the parent tab stays unset and none of the handlers
        /// hooked in the other constructor are attached, though the handlers wired in
        /// InitializeComponent still run.
        /// </summary>
        public WebPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the controls, keeps the owning tab, hooks wheel, disposal, drag and colour
        /// events, and creates the shared hidden browser if no panel has done so yet.
        /// </summary>
        public WebPanel(ADocumentTab pParentTab)
        {
            this.InitializeComponent();
            
            m_aParentTab = pParentTab;

            MouseWheel += new MouseEventHandler(WebPanel_MouseWheel);
            webBrowser.Disposed += new EventHandler(webBrowser_Disposed);
            
            // The shared browser is built once, so its DocumentCompleted is bound to the panel
            // that created it; later panels reuse that instance and that handler.
            if(webBrowserTemp == null)
            {
                webBrowserTemp = new WebBrowserEx();
                webBrowserTemp.AllowWebBrowserDrop = false;
                webBrowserTemp.IsWebBrowserContextMenuEnabled = false;
                // Tag 0 means "no pending action": a completion with this value is stopped and
                // thrown away.
                webBrowserTemp.Tag = 0;
                webBrowserTemp.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowserTemp_DocumentCompleted);
            }
            
            // Starting from DateTime.MinValue with no key means the first key press can never be
            // taken for a duplicate.
            dateKeyTimeOld = DateTime.MinValue;
            keyDataCurrent = Keys.None;

            contextMenuStripWeb.ImageScalingSize = FormsUtil.ImageScalingSize;
            contextMenuStripWeb.Renderer = ColorUtil.BB_RENDERER;
            ColorUtil.UpdateContextMenu(contextMenuStripWeb);
            
            // Both hooks are guarded because the application object or the core may not exist yet;
            // webBrowser_Disposed removes them again.
            if(Revu.Application != null)
                Revu.Application.RevuControl.DragEnter += new DragEventHandler(RevuControl_DragEnter);

            if(Redline.Core != null)
                Redline.Core.OnColorUpdate += OnColorUpdate;
        }

        /// <summary>
        /// Reapplies the current colour scheme to the context menu whenever the core reports a
        /// colour change.
        /// </summary>
        void OnColorUpdate()
        {
            ColorUtil.UpdateContextMenu(contextMenuStripWeb);
        }

        /// <summary>
        /// Turning the timer off and on restarts its 3000 ms countdown, so bDragEnter stays true
        /// for three seconds after the latest drag enter rather than the first.
        /// </summary>
        void RevuControl_DragEnter(object sender, DragEventArgs e)
        {
            bDragEnter = true;
            timerDrag.Enabled = false;
            timerDrag.Enabled = true;
        }

        /// <summary>
        /// Wheel events whose position lies outside this panel's client area are passed on to the
        /// core input manager; those inside are left to the browser.
        /// </summary>
        void WebPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!this.ClientRectangle.Contains(e.Location))
            {
                Redline.Core.InputManager.MouseWheel(this, e);
            }
        }

        /// <summary>
        /// Ends the drag window; the timer is disabled so it fires only once per drag.
        /// </summary>
        void timerDrag_Tick(object sender, EventArgs e)
        {
            timerDrag.Enabled = false;
            bDragEnter = false;
        }
        
        public WebBrowserEx WebBrowser
        {
            get
            {
                return this.webBrowser;
            }
        }

        /// <summary>
        /// The navigation bar is shared through the document view manager, not owned by this panel.
        /// </summary>
        private WebNavBar GetWebNavBar()
        {
            return Revu.Application.DockContainer.DocumentViewManager.WebNavBar;
        }

        /// <summary>
        /// Does nothing here; derived panels can override it.
        /// </summary>
        protected virtual void WebRefresh()
        {
        }

        /// <summary>
        /// Creates or truncates pFile and writes pData as UTF-8. Closing the writer also closes the
        /// file stream. Errors are reported and not rethrown, so the caller cannot tell whether the
        /// write succeeded.
        /// </summary>
        protected void WriteStringToFile(string pData, string pFile)
        {
            try
            {
                Stream oFileStream = File.Open(pFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                StreamWriter oStreamWriter = new StreamWriter(oFileStream, Encoding.UTF8);
                oStreamWriter.Write(pData);
                oStreamWriter.Close();
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// The text is decoded as UTF-8, as WriteStringToFile writes it, unless a byte-order mark
        /// names another encoding. Any error is reported and an empty string is returned.
        /// </summary>
        public static string ReadFileToString(string pFile)
        {
            // Returned only when opening or reading throws.
            string sData = "";
            try
            {
                Stream oFileStream = File.Open(pFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                StreamReader oStreamReader = new StreamReader(oFileStream, Encoding.UTF8, true);
                string sText = oStreamReader.ReadToEnd();
                oStreamReader.Close();
                return(sText);
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return sData;
        }
        
        /// <summary>
        /// Replaces pFile with pData. A null array returns at once and leaves any existing file
        /// untouched. Errors are reported, not thrown.
        /// </summary>
        public static void WriteBytesToFile(byte[] pData, string pFile)
        {
            try
            {
                if(pData == null)
                    return;
                
                // An existing file is deleted first, so the new file is created from scratch.
                if(File.Exists(pFile) == true)
                    File.Delete(pFile);
                    
                Stream oFileStream = File.Open(pFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                oFileStream.Write(pData, 0, pData.Length);
                oFileStream.Close();
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Uses a 5000 ms timeout and 3 attempts.
        /// </summary>
        public static byte[] ReadOnlineFileToBytes(string pURL)
        {
            return ReadOnlineFileToBytes(pURL, 5000, 3);
        }

        /// <summary>
        /// Reads the whole answer of pURL into memory, with pTimeout milliseconds and pRetry
        /// attempts for the request; null when the request fails or the PDF download is aborted.
        /// A PDF address drives the download dialog's progress: by bytes read when the answer
        /// gives its length, else by the progress timer alone.
        /// </summary>
        public static byte[] ReadOnlineFileToBytes(string pURL, int pTimeout, int pRetry)
        {
            System.Net.WebResponse oWebResponse = null;
            Stream oStream = null;
            byte[] aResult = null;
            try
            {
                // When the request fails no progress timer is started and null is returned at
                // once; the finally block still closes whatever was opened.
                if (!WebUtil.TryReadURL(pURL, pTimeout, pRetry, out oWebResponse, out oStream))
                {
                    return null;
                }

                bool bHasContentLength = false;
                System.Threading.Timer oTimer = null;
                // The URL is lowered because IsPdfUrl compares against lower-case suffixes. Only
                // PDF addresses drive the download dialog's progress.
                if (IsPdfUrl(pURL.ToLower()))
                {
                    long nLength = oWebResponse.ContentLength;
                    if (nLength > 0)
                    {
                        // The progress timer's period, in milliseconds, grows by one for every 21000 bytes of the answer.
                        int nPeriod = Math.Max(1, (int)(nLength / 21000));
                        DownloadPDFFileClass.SetContentLength(nLength);
                        // For a 2,100,000-byte answer the period is 100 ms; any answer under
                        // 42,000 bytes gets the 1 ms floor. Each tick computes the percentage from
                        // the byte count set below.
                        oTimer = new System.Threading.Timer(DownloadPDFFileClass.UpdateProgress, null, nPeriod, nPeriod);
                        bHasContentLength = true;
                    }
                    else
                    {
                        PDFUtil.Report.Debug("Could not read ContentLength from URL: " + pURL);
                        // With no length, UpdateProgress adds one percent per 250 ms tick, so the
                        // bar climbs to full in about 25 seconds whatever the real size.
                        oTimer = new System.Threading.Timer(DownloadPDFFileClass.UpdateProgress, null, 250, 250);
                    }
                }

                // The whole answer is buffered in memory and read in 4096-byte chunks.
                MemoryStream oMemoryStream = new MemoryStream();
                byte[] aBuffer = new byte[4096];
                int nRead;
                do
                {
                    // The abort flag is checked before every read, so a cancel takes effect at the
                    // next chunk boundary. The timer is disposed here because this path returns
                    // before the normal disposal.
                    if (bDownloadAborted)
                    {
                        if (oTimer != null)
                            oTimer.Dispose();
                        return null;
                    }
                    nRead = oStream.Read(aBuffer, 0, aBuffer.Length);
                    // The final pass reads 0 bytes, which writes nothing and ends the loop.
                    oMemoryStream.Write(aBuffer, 0, nRead);
                    if (bHasContentLength)
                    {
                        // Position equals the total bytes received so far, which UpdateProgress
                        // divides by the content length.
                        DownloadPDFFileClass.SetBytesRead(oMemoryStream.Position);
                    }
                    // Pumps this thread's message queue between chunks so windows stay responsive
                    // during a long read.
                    Application.DoEvents();
                }
                while (nRead != 0);

                if (oTimer != null)
                    oTimer.Dispose();
                aResult = oMemoryStream.ToArray();
            }
            catch (Exception e)
            {
                // Any exception while reading leaves aResult null, so the caller sees the same
                // null as a failed request.
                PDFUtil.Report.Err(e);
            }
            finally
            {
                // Runs on every exit, including the early null returns, and closes both the
                // response and its stream when they were opened.
                if (oWebResponse != null)
                    oWebResponse.Close();
                if (oStream != null)
                    oStream.Close();
            }
            return aResult;
        }

        internal void webPanel_previewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            //Work around for .NET double firing PreviewKeyDown bug.
            if (e.KeyData == keyDataCurrent)
            {
                // The same key within 750 ms of the last accepted press is dropped. A different
                // key always passes, and the window is measured from the last press let through,
                // not from the dropped one.
                TimeSpan ts = DateTime.Now - dateKeyTimeOld;
                if (ts.TotalMilliseconds < 750)
                {
                    return;
                }
            }
            
            dateKeyTimeOld = DateTime.Now;
            keyDataCurrent = e.KeyData;        

            // Wrapping the key data splits it into Modifiers and KeyCode for the tests below.
            KeyEventArgs oKey = new KeyEventArgs(e.KeyData);

            // Keys left unhandled are forwarded to the core input manager after the checks.
            bool bKeyHandled = false;
            // Any combination that includes Alt skips every case and is forwarded.
            if ((oKey.Modifiers & Keys.Alt) != Keys.Alt)
            {
                if ((oKey.Modifiers & Keys.Shift) != Keys.Shift)
                {
                    if ((oKey.Modifiers & Keys.Control) != Keys.Control)
                    {
                        // With no modifier, paging, arrow, Home/End and F5 keys are marked handled
                        // without any action here, so they stay with the browser and are not
                        // forwarded. Plus and minus, on the keypad or the main keyboard, zoom the
                        // page.
                        switch (oKey.KeyCode)
                        {
                            case Keys.PageUp:
                            case Keys.PageDown:
                            case Keys.End:
                            case Keys.Home:
                            case Keys.Up:
                            case Keys.Down:
                            case Keys.F5:
                                bKeyHandled = true;
                                break;
                                
                            case Keys.Add:
                            case Keys.Oemplus:
                                bKeyHandled = true;
                                webBrowser.ZoomIn();
                                break;

                            case Keys.Subtract:
                            case Keys.OemMinus:
                                bKeyHandled = true;
                                webBrowser.ZoomOut();
                                break;

                            // Comma leaves bKeyHandled false, so it is forwarded like any unlisted
                            // key.
                            case Keys.Oemcomma:
                                break;
                        }
                    }
                    //Control keys
                    else
                    {
                        // Reached only when Shift is not held, so Ctrl+Shift combinations fall to
                        // the Shift branch instead.
                        switch (oKey.KeyCode)
                        {
                            //Ctl-A: Select All
                            //Ctl-C: Copy
                            //Ctl-F: Find
                            //Ctl-P: Print
                            case Keys.A: 
                            // Ctrl+A, C, F and P are marked handled so the browser keeps them and
                            // the input manager never sees them.
                            case Keys.C:
                            case Keys.F:
                            case Keys.P: 
                                bKeyHandled = true;
                                break;
                            
                            //Ctl-T: New Tab
                            case Keys.T:
                                // Ctrl+T opens an empty web tab through the application.
                                bKeyHandled = true;
                                Revu.Application.NewWebTab();
                                break;
                        }
                    }
                }
                //Shift keys
                else
                {
                    // Shift with plus or minus zooms like the bare keys; every other shifted key
                    // is forwarded.
                    switch (oKey.KeyCode)
                    {
                        case Keys.Add:
                        case Keys.Oemplus:
                            bKeyHandled = true;
                            webBrowser.ZoomIn();
                            break;

                        case Keys.Subtract:
                        case Keys.OemMinus:
                            bKeyHandled = true;
                            webBrowser.ZoomOut();
                            break;

                        case Keys.Oemcomma:
                            break;
                    }
                }
            }
            // Forwarded keys go to the input manager, whose input flags are then cleared.
            if(!bKeyHandled)
            {
                Redline.Core.InputManager.KeyDown(new KeyEventArgs(e.KeyData));
                Redline.Core.InputManager.ClearInputFlags();
            }
        }

        /// <summary>
        /// Decides per navigation whether the browser shows the page, hands the address to the PDF
        /// download path, or opens a dropped file.
        /// </summary>
        protected virtual void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Read from preferences on every navigation, so a changed setting applies from the
            // next page.
            webBrowser.ScriptErrorsSuppressed = !APreferences.Keg.WebShowScriptErrors;
            
            string sUrlLowered = e.Url.OriginalString.ToLower();
            try
            {
                // The browser navigation is cancelled and the download is queued with BeginInvoke,
                // so it starts after this handler returns. The third argument lands in
                // pFromWebTab, so a StartPanel2 sends false and the split-view switch in
                // GetOnlinePDF2 is skipped.
                if (IsPdfUrl(sUrlLowered) || sUrlLowered.EndsWith(".bfx") || sUrlLowered.EndsWith(".bax"))
                {
                    e.Cancel = true;
                    bool bChangeThread = true;
                    if (this is StartPanel2)
                    {
                        //not sure why but active tab has not changed, so just make sure WebTab is active.
                        bChangeThread = false;
                    }

                    BeginInvoke(new GetOnlinePDFDelegate(SingularGetOnlinePDF), e.Url.OriginalString, false, bChangeThread);
                }
                else if (bDragEnter && e.Url.AbsoluteUri.StartsWith("file:"))
                {
                    bDragEnter = false;
                    e.Cancel = true;
                    PrepareOpenOrCreateFile(e.Url.OriginalString);
                }
                else
                {
                    // An ordinary page: the navigation bar shows its cancel button and the tab's
                    // progress starts again.
                    GetWebNavBar().ShowCancel();
                    m_aParentTab.ResetProgress();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Drops a repeat of the same address within 20 seconds. For example, a second call 10
        /// seconds later returns at once, while a different address always passes and replaces the
        /// remembered one. The timestamp moves only when a call passes.
        /// </summary>
        protected void SingularGetOnlinePDF(string pUrlString, bool pChangeThread, bool pFromWebTab)
        {
            if (sGetPDFUrlLast == pUrlString)
            {
                TimeSpan ts = DateTime.Now.Subtract(dateGetPDFUrlLast);
                if (ts.TotalSeconds < 20)
                    return;
            }
            sGetPDFUrlLast = pUrlString;
            dateGetPDFUrlLast = DateTime.Now;

            GetOnlinePDF(pUrlString, pChangeThread, pFromWebTab);
        }

        /// <summary>
        /// Resets progress, refreshes the view and navigation bar, fills a pending favorites item,
        /// and takes over PDF pages that loaded in the browser anyway.
        /// </summary>
        protected virtual void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            m_aParentTab.ResetProgress();

            ViewManager oViewManager = Revu.Application.ActiveViewManager;
            oViewManager.BB3DUpdate();
            
            GetWebNavBar().ShowRefresh();
            GetWebNavBar().RefreshDisplay();

            // The pending item is filled once, with the loaded page's final address and favicon.
            if (bNewItem == true)
            {
                bNewItem = false;
                Revu.Application.GetWebFavorites().NewItem(aNewItemItem, webBrowser.Url.OriginalString, webBrowser.GetFavIconPath(), sNewItemLink);
            }
            
            string sUrlLowered = e.Url.OriginalString.ToLower();
            // A PDF that reached the browser is downloaded through GetOnlinePDF and its tab is
            // closed. The return skips the mouse hook and auto-back check for the closed tab.
            if (IsPdfUrl(sUrlLowered))
            {
                ViewManager oViewManagerGetPDF = Revu.Application.ActiveViewManager;
                GetOnlinePDF(e.Url.OriginalString, true, true);
                oViewManagerGetPDF.RemoveDocumentTab(m_aParentTab, true, true, false);
                return;
            }
            else if(IsUnsupportedPdfLink(sUrlLowered))
            {
                // The error is reported and the tab removed, but this path falls through to the
                // lines below.
                PDFUtil.Report.Err("Unable to download PDF from " + sUrlLowered);
                ViewManager oViewManagerRemoveTab = Revu.Application.ActiveViewManager;
                oViewManagerRemoveTab.RemoveDocumentTab(m_aParentTab, true, true, false);
            }

            // The mouse-down hook on the loaded document is what keeps sImageSrc current for the
            // context menu.
            webBrowser.Document.MouseDown += new HtmlElementEventHandler(Document_MouseDown);
            // Receives the lowered address.
            CheckAutoBack(sUrlLowered);
        }

        /// <summary>
        /// Records the src of the element under the pointer at mouse-down. GetAttribute gives an
        /// empty string when there is none, and any exception, such as no element at that point,
        /// leaves null.
        /// </summary>
        private void Document_MouseDown(object sender, HtmlElementEventArgs e)
        {
            try
            {
                sImageSrc = webBrowser.Document.GetElementFromPoint(e.ClientMousePosition).GetAttribute("src");
            }
            catch
            {
                sImageSrc = null;
            }
        }

        /// <summary>
        /// True only for one fixed host prefix combined with one query flag; the caller passes an
        /// already lowered URL.
        /// </summary>
        private bool IsUnsupportedPdfLink(string pUrl)
        {
            if (pUrl.StartsWith("http://www.partner-portal.example") && pUrl.Contains("do_pdf=1"))
                return true;
            return false;
        }
        
        /// <summary>
        /// Reapplies script-error suppression once the extended download-complete event fires.
        /// </summary>
        private void webBrowser_ExtendedDownloadComplete(object sender, EventArgs e)
        {
            webBrowser.SuppressScriptErrors();
        }
        
        /// <summary>
        /// Every new-window request is cancelled and handled here instead: PDF-like addresses are
        /// loaded in this browser so webBrowser_Navigating downloads them, feed: addresses go to
        /// the hidden browser or the shell, and anything else opens in a new tab.
        /// </summary>
        private void webBrowser_NewWindow(object sender, WebBrowserNewWindowExtendedEventArgs e)
        {
            try
            {
                e.Cancel = true;

                string sUrlLowered = e.UrlContext.ToLower();
                // An empty address has nothing to open and is ignored.
                if (sUrlLowered == "")
                    return;
                
                if(IsPdfUrl(sUrlLowered) || sUrlLowered.EndsWith(".bfx") || sUrlLowered.EndsWith(".bax"))
                {
                    webBrowser.Navigate(e.UrlContext);
                }
                else if (sUrlLowered.StartsWith("feed:"))
                {
                    //If we have Outlook installed, then we will let Outlook handle the RSS feed.
                    bool bOutlookInstalled = false;

                    RegistryKey oRegKey = null;
                    try
                    {
                        // The key is opened only to test whether it exists and is closed straight
                        // away; any registry error counts as absent.
                        oRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\Outlook");
                        if (oRegKey != null)
                            bOutlookInstalled = true;
                    }
                    catch
                    {
                        //OK.
                    }
                    finally
                    {
                        if (oRegKey != null)
                            oRegKey.Close();
                    }

                    if (bOutlookInstalled)
                    {
                        // The hidden browser loads the feed: address; its completion handler
                        // returns early for feed: URLs, so its Tag is left unchanged.
                        webBrowserTemp.Navigate(e.UrlContext);
                    }
                    else
                    {
                        try
                        {
                            System.Diagnostics.Process.Start(e.UrlContext.Replace("feed:", "http:"));
                        }
                        catch(Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
                else
                {
                    //We get multiple new windows requests, thus skip requests that happen too closely.
                    if (bPopupSkip && sPopup == e.UrlContext)
                    {
                        return;
                    }
                    
                    // Remembers this address and restarts the 500 ms window, so the same popup
                    // within half a second is skipped while a different one still opens.
                    sPopup = e.UrlContext;
                    bPopupSkip = true;
                    timerPopups.Enabled = false;
                    timerPopups.Enabled = true;

                    NewTab(e.UrlContext);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        /// <summary>
        /// Ends the popup-skip window; the timer fires only once per popup.
        /// </summary>
        void timerPopups_Tick(object sender, EventArgs e)
        {
            timerPopups.Enabled = false;
            bPopupSkip = false;
        }

        /// <summary>
        /// Runs when the shared hidden browser finishes a load and acts on its Tag: 1 shows Save
        /// As, 2 the properties dialog, 3 adds the page to favorites with its title and favicon, 4
        /// the print dialog, and any other value stops the load.
        /// </summary>
        void webBrowserTemp_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                if (e.Url.ToString().ToLower().StartsWith("feed:"))
                {
                    return;
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            
            try
            {
                // Tag is always assigned an int in this class, so the unboxing cast holds.
                switch ((int)webBrowserTemp.Tag)
                {
                case 1:
                    webBrowserTemp.ShowSaveAsDialog();
                    break;

                case 2:
                    webBrowserTemp.ShowPropertiesDialog();
                    break;

                case 3:
                    Revu.Application.GetWebFavorites().AddFavorite(webBrowserTemp.Document.Title, webBrowserTemp.Url.OriginalString, webBrowserTemp.GetFavIconPath());
                    break;

                case 4:
                    webBrowserTemp.ShowPrintDialog();
                    break;

                default:
                    //Throw away.
                    webBrowserTemp.Stop();
                    break;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // Reset even when the action throws, so any further completion falls to the
                // default case and is stopped.
                webBrowserTemp.Tag = (int)0;
            }
        }
        
        /// <summary>
        /// Disposal unhooks the drag and colour handlers. When a script closed the window, the
        /// hosting tab is removed too.
        /// </summary>
        void webBrowser_Disposed(object sender, EventArgs e)
        {
            m_bBrowserDisposed = true;
            // A new delegate instance removes the earlier subscription because delegates compare
            // equal by target and method.
            Revu.Application.RevuControl.DragEnter -= new DragEventHandler(RevuControl_DragEnter);
            if (Redline.Core != null)
                Redline.Core.OnColorUpdate -= OnColorUpdate;
            if (webBrowser.bScriptClosedWindow)
            {
                try
                {
                    ViewManager oViewManager = Revu.Application.ActiveViewManager;
                    oViewManager.RemoveDocumentTab(m_aParentTab, true, true, false);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }
        
        /// <summary>
        /// The status text, which is the link the mouse is over, wins when present. Otherwise the
        /// first quoted href of the active element is used. Relative links are rebuilt by swapping
        /// the current page's path for the link, or appending it at the site root, after the query
        /// string is dropped. No href gives an empty string.
        /// </summary>
        private string GetHotLinkTarget()
        {
            // A non-empty status text is returned unchanged, without the relative-link rebuild
            // below.
            if (webBrowser.StatusText != null && webBrowser.StatusText != "")
                return webBrowser.StatusText;
                    
            string sTarget = "";
            string sHtml = webBrowser.Document.ActiveElement.OuterHtml;

            if (sHtml.Contains(("href=")))
            {
                // The lazy match takes the first double-quoted href only; a single-quoted or
                // unquoted href leaves the group empty and the method returns "".
                Regex oRegex = new Regex("href=\"(?<link>.*?)\"", RegexOptions.IgnoreCase);
                Match oMatch = oRegex.Match(sHtml);

                sTarget = oMatch.Groups["link"].Value;
                if (sTarget != "")
                {
                    // The "http" prefix test also admits https addresses.
                    if (!sTarget.StartsWith("http") && !sTarget.StartsWith("ftp"))
                    {
                        if (!sTarget.StartsWith("/"))
                            sTarget = sTarget.Insert(0, "/");

                        string sBase = webBrowser.Url.OriginalString;
                        if (sBase.Contains("?"))
                            sBase = sBase.Remove(sBase.IndexOf("?"));

                        if (webBrowser.Url.LocalPath == "/")
                            sTarget = sBase.TrimEnd('/') + sTarget;
                        else
                            sTarget = sBase.Replace(webBrowser.Url.LocalPath, sTarget);
                    }
                }
            }

            return sTarget;
        }
        
        /// <summary>
        /// Finds the image address: the recorded mouse-down src first, otherwise the first
        /// double-quoted src in the active element's inner HTML, resolved against the page address.
        /// Relative names resolve against the page's folder, names starting with "/" against the
        /// site root or in place of the page path. No src gives an empty string.
        /// </summary>
        private string GetImageLinkTarget()
        {
            string sTarget = "";
            
            if(sImageSrc != null && sImageSrc != "")
            {
                sTarget = sImageSrc;
            }
            else
            {
                string sHtml = webBrowser.Document.ActiveElement.InnerHtml;

                if (sHtml.Contains(("src=")))
                {
                    Regex oRegex = new Regex("src=\"(?<link>.*?)\"", RegexOptions.IgnoreCase);
                    Match oMatch = oRegex.Match(sHtml);

                    sTarget = oMatch.Groups["link"].Value;
                    if (sTarget != "")
                    {
                        if (!sTarget.StartsWith("http") && !sTarget.StartsWith("ftp"))
                        {
                            string sBase = webBrowser.Url.OriginalString;
                            if (sBase.Contains("?"))
                                sBase = sBase.Remove(sBase.IndexOf("?"));

                            if (!sTarget.StartsWith("/"))
                            {
                                if (webBrowser.Url.LocalPath != "/")
                                    sBase = sBase.Remove(sBase.LastIndexOf("/"));

                                string sJoin = "";
                                if (!sBase.EndsWith("/"))
                                    sJoin = "/";
                                sTarget = string.Format("{0}{1}{2}", sBase, sJoin, sTarget);
                            }
                            else
                            {
                                if (webBrowser.Url.LocalPath == "/")
                                {
                                    if (sBase.EndsWith("/"))
                                        sBase = sBase.Substring(0, sBase.Length - 1);
                                    sTarget = sBase + sTarget;
                                }
                                else
                                {
                                    sTarget = sBase.Replace(webBrowser.Url.LocalPath, sTarget);
                                }                                    
                            }
                        }
                        if (sTarget.Contains("?"))
                        {
                            string sRight = sTarget.Substring(sTarget.IndexOf("?"));
                            if(sRight.Contains("http://"))
                                sTarget = sRight.Substring(sRight.IndexOf("http://"));
                            else
                                sTarget = sTarget.Remove(sTarget.IndexOf("?"));
                        }
                    }
                }
            }

            return sTarget;
        }

        /// <summary>
        /// Opens pFile through the application's open-or-create routine on the main thread. Off
        /// that thread, the call re-invokes itself through the core invoker and runs again there. A
        /// null or empty path does nothing.
        /// </summary>
        protected static void PrepareOpenOrCreateFile(string pFile)
        {
            IMainThreadInvoker aInvoker = Redline.Core.GetInvoker();
            if (aInvoker.InvokeRequired == false)
            {
                if (!string.IsNullOrEmpty(pFile))
                {
                    string[] aFiles = new string[] { pFile };
                    Revu.Application.ProcessOpenOrCreateFiles(aFiles, false, null, null, false);
                }
            }
            else
            {
                aInvoker.Invoke(new HandlerString(PrepareOpenOrCreateFile), new object[] { pFile });
            }
        }

        /// <summary>
        /// Stores the target and flag in the shared static download state and runs the download at
        /// once, so a later call overwrites the state of an earlier one.
        /// </summary>
        internal static void GetOnlinePDF(string pTarget, bool pChangeThread, bool pFromWebTab)
        {
            DownloadPDFFileClass.SetParams(pTarget, pFromWebTab);
            DownloadPDFFileClass.GetOnlinePDF2();
        }

        /// <summary>
        /// Opens pUrl in a new web tab. A StartPanel2 always focuses the new tab; other panels
        /// follow the focus-on-new-tab preference.
        /// </summary>
        private void NewTab(string pUrl)
        {
            try
            {
                bool bFocus = true;
                if (!(this is StartPanel2))
                    bFocus = APreferences.Keg.WebFocusOnNewTab;

                Revu.Application.ActiveViewManager.AddWebTab(pUrl, bFocus);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// True when the active element's HTML starts with an anchor tag, compared without regard
        /// to case. As a side effect it can only set bLinkHasPicture to true, never false, so
        /// callers reset that flag first. Errors are reported and count as no link.
        /// </summary>
        private bool bHasHotLink()
        {
            try
            {
                string sHtml = webBrowser.Document.ActiveElement.OuterHtml;
                if (sHtml.StartsWith("<a", StringComparison.OrdinalIgnoreCase))
                {
                    if (sHtml.IndexOf("<img", StringComparison.OrdinalIgnoreCase) >= 0 || sHtml.IndexOf("imgurl=", StringComparison.OrdinalIgnoreCase) >= 0)
                        bLinkHasPicture = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }
        
        /// <summary>
        /// True when a mouse-down src was recorded, or when the active element's inner HTML starts
        /// with "&lt;IMG" or holds "&lt;IMG" and no other tag. For example "text &lt;IMG src=x&gt;"
        /// passes, while "&lt;b&gt;&lt;IMG src=x&gt;" still holds a "&lt;" after the removal and
        /// fails. The tests use upper-case "&lt;IMG" only.
        /// </summary>
        private bool bHasPicture()
        {
            try
            {
                if (sImageSrc != null && sImageSrc != "")
                    return true;

                string sHtml = webBrowser.Document.ActiveElement.InnerHtml;
                if (sHtml != null)
                {
                    if (sHtml.StartsWith("<IMG"))
                        return true;

                    if (sHtml.Contains("<IMG") && !sHtml.Replace("<IMG", "").Contains("<"))
                        return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }
        
        /// <summary>
        /// Reads selection.type from the COM document by late binding and answers true only for
        /// "Text"; any other type, or an exception, which is reported, gives false.
        /// </summary>
        private bool bHasSelectedText()
        {
            try
            {
                object oSelectedText = webBrowser.Document.DomDocument.GetType().InvokeMember("selection", BindingFlags.GetProperty, null, webBrowser.Document.DomDocument, null);
                string sTextType = (string)oSelectedText.GetType().InvokeMember("type", BindingFlags.GetProperty, null, oSelectedText, null);

                if (sTextType == "Text")
                    return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }
        
        /// <summary>
        /// Expects a lower-cased address. One exact suffix is rejected first; then ".pdf" at the
        /// end or ".pdf?" anywhere passes. An address ending in "pdf" also passes when, after
        /// removing those three letters, an optional "x" and trailing spaces, it ends with a dot:
        /// "name.xpdf" and "name. pdf" pass, "namepdf" does not. Any exception, such as a null
        /// address, gives false.
        /// </summary>
        internal static bool IsPdfUrl(string pUrl)
        {
            try
            {
                if (pUrl.EndsWith("&ie=/sdarticle.pdf"))
                    return false;
                
                if (pUrl.EndsWith(".pdf"))      
                    return true;

                if (pUrl.Contains(".pdf?"))      
                    return true;

                //Pdf file downloads includes file name but we might be missing the extension (.pdf) due to symbols included in the document name (ex. doc14-3.1.pdf)
                if (pUrl.EndsWith("pdf"))
                {
                    string sTest1 = pUrl.Substring(0, pUrl.Length-3);
                    if(sTest1.EndsWith("x"))
                        sTest1 = sTest1.Substring(0, sTest1.Length - 1);
                    sTest1 = sTest1.Trim();
                    if (sTest1.EndsWith("."))
                        return true;
                }
                    
                
                return false;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Queues a favorites item for pItemLink; it is filled with the address and favicon at the
        /// next DocumentCompleted of this panel's browser.
        /// </summary>
        internal void SetNewItem(string pItemLink, ListViewItem pItem)
        {
            bNewItem = true;
            sNewItemLink = pItemLink;
            aNewItemItem = pItem;
        }
        
        /// <summary>
        /// For one exact javascript address on one host, restarts the 2000 ms timer that later
        /// sends the browser back a page. Any error, such as a null Url, is ignored.
        /// </summary>
        private void CheckAutoBack(string sUrl)
        {
            try
            {
                //"Print" button on McMaster site is not working, so have browser go back when this is clicked.
                if (sUrl == "javascript:toolprint();")
                {
                    if (webBrowser.Url.Host == "www.mcmaster.com")
                    {
                        timerAutoBack.Enabled = false;
                        timerAutoBack.Enabled = true;
                    }
                }
            }
            catch{}
        }

        /// <summary>
        /// Goes back once and disables the timer so it does not repeat.
        /// </summary>
        private void timerAutoBack_Tick(object sender, EventArgs e)
        {
            timerAutoBack.Enabled = false;
            webBrowser.GoBack();
        }
        #region Context Menu
        //*********************** Context menu **********************************************
        private void backToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBrowser.GoBack();
        }
        
        private void forwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBrowser.GoForward();
        }
        
        /// <summary>
        /// Opens the link under the cursor. PDF-like targets are navigated in this browser so
        /// webBrowser_Navigating downloads them; others get a new tab, and an empty target does
        /// nothing. The target is not lowered here, so the suffix tests see its original case.
        /// </summary>
        private void openInNewTabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string sTarget = GetHotLinkTarget();
                if (sTarget != "")
                {
                    if (IsPdfUrl(sTarget) || sTarget.EndsWith(".bfx") || sTarget.EndsWith(".bax"))
                    {
                        webBrowser.Navigate(sTarget);
                    }
                    else
                    {
                        NewTab(sTarget);
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        /// <summary>
        /// Hands the link to the shell only when it parses as an absolute http, https or ftp
        /// address; anything else is ignored without a message.
        /// </summary>
        private void openInExternalWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            try
            {
                string sTarget = GetHotLinkTarget();
                Uri oUri;
                if (Uri.TryCreate(sTarget, UriKind.Absolute, out oUri) && (oUri.Scheme == Uri.UriSchemeHttp || oUri.Scheme == Uri.UriSchemeHttps || oUri.Scheme == Uri.UriSchemeFtp))
                    System.Diagnostics.Process.Start(sTarget);
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Tag 4 makes the hidden browser show the print dialog once the link target has loaded.
        /// </summary>
        private void printTargetToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            try
            {
                webBrowserTemp.Tag = 4;
                webBrowserTemp.Navigate(GetHotLinkTarget());
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void savePictureAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Tag 1 makes the hidden browser show Save As once the image has loaded.
                webBrowserTemp.Tag = 1;
                webBrowserTemp.Navigate(GetImageLinkTarget());
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the browser's own command, so the selection covers the whole document.
            webBrowser.Document.ExecCommand("SelectAll", false, null);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            try
            {
                // Copies the link address itself. Clipboard.SetText rejects an empty string, so
                // having no link ends in a reported error.
                Clipboard.SetText(GetHotLinkTarget());
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        private void copyTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the current selection through the browser's own command.
                webBrowser.Document.ExecCommand("Copy", false, null);
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        private void copyImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Fetches the image again over the network with the default timeout and retries; a
                // null result leaves the clipboard unchanged. The stream and bitmap are disposed
                // once the copy is done.
                byte[] imageBytes = ReadOnlineFileToBytes(GetImageLinkTarget());
                if (imageBytes != null)
                {
                    using (MemoryStream imageStream = new MemoryStream(imageBytes))
                    using (Bitmap image = new Bitmap(imageStream))
                    {
                        CopyBitmapToClipboard(image);
                    }
                }
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Images that are not 32-bit ARGB go through Clipboard.SetImage. For ARGB images a version
        /// 5 bitmap header plus the pixel rows are built in global memory and placed on the
        /// clipboard directly, so the alpha channel travels with them.
        /// </summary>
        private void CopyBitmapToClipboard(Bitmap pBitmap)
        {
            if(pBitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                Clipboard.SetImage(pBitmap);
                return;
            }
            int w = pBitmap.Width, h = pBitmap.Height;
            BitmapData oBitmapData = pBitmap.LockBits(    
                    new Rectangle(0, 0, w, h),
                    ImageLockMode.ReadOnly,
                    PixelFormat.Format32bppArgb);
            
            IntPtr hMem = IntPtr.Zero;
            try
            {
                // Block size is header plus height times stride: a 10 by 10 ARGB image has stride
                // 40 and needs 400 pixel bytes after the header.
                uint bmiheadersize = (uint)Marshal.SizeOf(typeof(User32.BITMAPV5HEADER));
                uint imagesize = (uint)(oBitmapData.Height * oBitmapData.Stride);
                uint totalsize = bmiheadersize + imagesize;
                hMem = Kernel32.GlobalAlloc(0x2042, totalsize);

                //this bit of code does 1) write a BITMAPV5HEADER in memory using the pattern specified, 
                //                      2) copy the bytes from the pBitmap to the memory buffer
                //                      3) Set the members of the BITMAPV5HEADER
                {
                    IntPtr destbuffer = Kernel32.GlobalLock(hMem);
                    // The header is read out of the new block, filled in and written back before
                    // the pixels are copied behind it.
                    User32.BITMAPV5HEADER header = (User32.BITMAPV5HEADER)Marshal.PtrToStructure(destbuffer, typeof(User32.BITMAPV5HEADER));
                    header.bV5Size = bmiheadersize;
                    header.bV5Width = oBitmapData.Width;
                    header.bV5Height = oBitmapData.Height;
                    header.bV5BitCount = 32;
                    header.bV5Planes = 1;
                    header.bV5Compression = 0;
                    header.bV5XPelsPerMeter = 0;
                    header.bV5YPelsPerMeter = 0;
                    header.bV5ClrUsed = 0;
                    header.bV5ClrImportant = 0;
                    header.bV5BlueMask = 0x000000FF;
                    header.bV5GreenMask = 0x0000FF00;
                    header.bV5AlphaMask = 0xFF000000;
                    header.bV5CSType = 0x00000002; //LCS_WINDOWS_COLOR_SPACE
                    header.bV5GammaBlue = 0;
                    header.bV5GammaGreen = 0;
                    header.bV5GammaRed = 0;
                    header.bV5ProfileData = 0;
                    header.bV5ProfileSize = 0;
                    header.bV5Reserved = 0;
                    header.bV5Intent = 4;//LCS_GM_GRAPHICS;
                    header.bV5SizeImage = imagesize;
                    header.bV5Endpoints.ciexyzBlue.ciexyzX = 0;
                    header.bV5Endpoints.ciexyzBlue.ciexyzY = 0;
                    header.bV5Endpoints.ciexyzBlue.ciexyzZ = 0;
                    header.bV5Endpoints.ciexyzGreen.ciexyzX = 0;
                    header.bV5Endpoints.ciexyzGreen.ciexyzY = 0;
                    header.bV5Endpoints.ciexyzGreen.ciexyzZ = 0;
                    header.bV5Endpoints.ciexyzRed.ciexyzX = 0;
                    header.bV5Endpoints.ciexyzRed.ciexyzY = 0;
                    header.bV5Endpoints.ciexyzRed.ciexyzZ = 0;
                    Marshal.StructureToPtr(header, destbuffer, false);
                    
                    unsafe
                    {
                        // Pixel data starts right after the header, at the offset given by
                        // bV5Size.
                        byte* pPixel = (byte*)(new IntPtr(destbuffer.ToInt64() + header.bV5Size)).ToPointer();
                        for(int y = 0; y < h; ++y)
                        {
                            // A positive height means a bottom-up bitmap, so destination row y
                            // takes source row h-1-y: with h = 3, row 0 gets source row 2. Bytes
                            // are copied in the same blue, green, red, alpha order, and the
                            // destination reuses the source stride.
                            byte* pSource = (byte*)oBitmapData.Scan0 + (h-1-y) * oBitmapData.Stride;
                            byte* pDest = (byte*)pPixel + y * oBitmapData.Stride;
                            for(int x = 0; x < w; ++x)
                            {
                                pDest[x*4 + 0] = pSource[x*4 + 0]; //Blue
                                pDest[x*4 + 1] = pSource[x*4 + 1]; //Green
                                pDest[x*4 + 2] = pSource[x*4 + 2]; //Red
                                pDest[x*4 + 3] = pSource[x*4 + 3]; //Alpha
                            }
                        }
                    }
                }
            }
            finally
            {
                // Unlocked in finally, so the bitmap is released even when allocation or copying
                // throws; the clipboard steps below run only after a normal exit.
                pBitmap.UnlockBits(oBitmapData);
            }

            // A zero handle leaves the clipboard untouched.
            if(hMem != IntPtr.Zero)
            {
                Kernel32.GlobalUnlock(hMem);
                // The clipboard is opened for the core's parent window, emptied, given the block
                // and closed; once SetClipboardData succeeds the system owns the memory.
                User32.OpenClipboard(Redline.Core.ParentWindow.Handle);
                User32.EmptyClipboard();
                User32.SetClipboardData(17, hMem);
                User32.CloseClipboard();
            }
        }        

        private void addToFavoritesToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            try
            {
                // For a link, the hidden browser loads the target with Tag 3 so the favorite gets
                // that page's own title and favicon; otherwise the current page is added directly.
                if (bHasHotLink())
                {
                    webBrowserTemp.Tag = 3;
                    webBrowserTemp.Navigate(GetHotLinkTarget());
                }
                else
                {
                    Revu.Application.GetWebFavorites().AddFavorite(webBrowser.Document.Title, webBrowser.Url.OriginalString, webBrowser.GetFavIconPath());
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private void viewSourceToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            // When the browser cannot show the source itself, the page text is written to a
            // temporary .txt file, which the shell opens with its default program.
            if (!webBrowser.ViewSource())
            {
                try
                {
                    string sFile = Path.GetTempPath() + @"Mirilix Software\ViewSourceTemp.txt";
                    WriteStringToFile(webBrowser.DocumentText, sFile);
                    System.Diagnostics.Process.Start(sFile);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            webBrowser.ShowPrintDialog();
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            webBrowser.ShowPrintPreviewDialog();
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            webBrowser.Refresh();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // For a picture, the hidden browser loads the image with Tag 2 and shows its
                // properties. A failed check falls through to the current page's properties
                // dialog.
                if (bHasPicture())
                {
                    webBrowserTemp.Tag = 2;
                    webBrowserTemp.Navigate(GetImageLinkTarget());
                    return;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            webBrowser.ShowPropertiesDialog();
        }
        //***********************************************************************************
        #endregion
        
        private void contextMenuStripWeb_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // The start panel shows no context menu at all.
                if (this is StartPanel2)
                {
                    e.Cancel = true;
                    return;
                }
                
                // Reset before the checks because bHasHotLink only ever sets it to true. The four
                // layouts are tried in priority order: selected text, link, picture, then plain
                // page. toolStripSeparator2 is not changed here and keeps its designer state.
                bLinkHasPicture = false;
                if (bHasSelectedText())
                {
                    backToolStripMenuItem.Visible = false;
                    forwardToolStripMenuItem.Visible = false;
                    openInNewTabToolStripMenuItem.Visible = false;
                    openInExternalWindowToolStripMenuItem.Visible = false;
                    printTargetToolStripMenuItem.Visible = false;
                    savePictureAsToolStripMenuItem.Visible = false;
                    toolStripSeparator1.Visible = false;
                    selectAllToolStripMenuItem.Visible = true;
                    copyTextToolStripMenuItem.Visible = true;
                    copyToolStripMenuItem.Visible = false;
                    copyImageToolStripMenuItem.Visible = false;
                    addToFavoritesToolStripMenuItem.Visible = false;
                    viewSourceToolStripMenuItem.Visible = false;
                    toolStripSeparator3.Visible = false;
                    printToolStripMenuItem.Visible = true;
                    printPreviewToolStripMenuItem.Visible = false;
                    refreshToolStripMenuItem.Visible = false;
                    toolStripSeparator4.Visible = false;
                    propertiesToolStripMenuItem.Visible = false;
                }
                else if (bHasHotLink())
                {
                    backToolStripMenuItem.Visible = false;
                    forwardToolStripMenuItem.Visible = false;
                    openInNewTabToolStripMenuItem.Visible = true;
                    openInExternalWindowToolStripMenuItem.Visible = true;
                    printTargetToolStripMenuItem.Visible = true;
                    savePictureAsToolStripMenuItem.Visible = bLinkHasPicture;
                    toolStripSeparator1.Visible = true;
                    selectAllToolStripMenuItem.Visible = false;
                    copyTextToolStripMenuItem.Visible = false;
                    copyToolStripMenuItem.Visible = true;
                    copyImageToolStripMenuItem.Visible = bLinkHasPicture;
                    addToFavoritesToolStripMenuItem.Visible = true;
                    viewSourceToolStripMenuItem.Visible = false;
                    toolStripSeparator3.Visible = true;
                    printToolStripMenuItem.Visible = false;
                    printPreviewToolStripMenuItem.Visible = false;
                    refreshToolStripMenuItem.Visible = false;
                    toolStripSeparator4.Visible = false;
                    propertiesToolStripMenuItem.Visible = true;
                }
                else if (bHasPicture())
                {
                    backToolStripMenuItem.Visible = false;
                    forwardToolStripMenuItem.Visible = false;
                    openInNewTabToolStripMenuItem.Visible = false;
                    openInExternalWindowToolStripMenuItem.Visible = false;
                    printTargetToolStripMenuItem.Visible = false;
                    savePictureAsToolStripMenuItem.Visible = true;
                    toolStripSeparator1.Visible = true;
                    selectAllToolStripMenuItem.Visible = false;
                    copyTextToolStripMenuItem.Visible = false;
                    copyToolStripMenuItem.Visible = false;
                    copyImageToolStripMenuItem.Visible = true;
                    addToFavoritesToolStripMenuItem.Visible = false;
                    viewSourceToolStripMenuItem.Visible = false;
                    toolStripSeparator3.Visible = false;
                    printToolStripMenuItem.Visible = false;
                    printPreviewToolStripMenuItem.Visible = false;
                    refreshToolStripMenuItem.Visible = false;
                    toolStripSeparator4.Visible = false;
                    propertiesToolStripMenuItem.Visible = true;
                }
                else
                {
                    // The plain-page layout is the only one with Back and Forward, enabled from
                    // the browser's history.
                    backToolStripMenuItem.Visible = true;
                    backToolStripMenuItem.Enabled = webBrowser.CanGoBack;
                    forwardToolStripMenuItem.Visible = true;
                    forwardToolStripMenuItem.Enabled = webBrowser.CanGoForward;
                    openInNewTabToolStripMenuItem.Visible = false;
                    openInExternalWindowToolStripMenuItem.Visible = false;
                    printTargetToolStripMenuItem.Visible = false;
                    savePictureAsToolStripMenuItem.Visible = false;
                    toolStripSeparator1.Visible = true;
                    selectAllToolStripMenuItem.Visible = true;
                    copyTextToolStripMenuItem.Visible = false;
                    copyToolStripMenuItem.Visible = false;
                    copyImageToolStripMenuItem.Visible = false;
                    addToFavoritesToolStripMenuItem.Visible = true;
                    viewSourceToolStripMenuItem.Visible = true;
                    toolStripSeparator3.Visible = true;
                    printToolStripMenuItem.Visible = true;
                    printPreviewToolStripMenuItem.Visible = true;
                    refreshToolStripMenuItem.Visible = true;
                    toolStripSeparator4.Visible = true;
                    propertiesToolStripMenuItem.Visible = true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
        
        /// <summary>
        /// The components container disposes the context menu and timers created with it; the
        /// browser is disposed by the base as a child control, which raises webBrowser_Disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu, timers and browser, wires every menu item and browser event to its
        /// handler, and sets the timer intervals used by the drag, popup and auto-back windows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebPanel));
            contextMenuStripWeb = new ContextMenuStrip(components);
            backToolStripMenuItem = new ToolStripMenuItem();
            forwardToolStripMenuItem = new ToolStripMenuItem();
            openInNewTabToolStripMenuItem = new ToolStripMenuItem();
            openInExternalWindowToolStripMenuItem = new ToolStripMenuItem();
            printTargetToolStripMenuItem = new ToolStripMenuItem();
            savePictureAsToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            copyToolStripMenuItem = new ToolStripMenuItem();
            copyTextToolStripMenuItem = new ToolStripMenuItem();
            selectAllToolStripMenuItem = new ToolStripMenuItem();
            copyImageToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            addToFavoritesToolStripMenuItem = new ToolStripMenuItem();
            viewSourceToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            printToolStripMenuItem = new ToolStripMenuItem();
            printPreviewToolStripMenuItem = new ToolStripMenuItem();
            refreshToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            propertiesToolStripMenuItem = new ToolStripMenuItem();
            timerDrag = new Timer(components);
            timerPopups = new Timer(components);
            webBrowser = new WebBrowserEx();
            timerAutoBack = new Timer(components);
            contextMenuStripWeb.SuspendLayout();
            SuspendLayout();
            contextMenuStripWeb.Items.AddRange(new ToolStripItem[] {
            backToolStripMenuItem,
            forwardToolStripMenuItem,
            openInNewTabToolStripMenuItem,
            openInExternalWindowToolStripMenuItem,
            printTargetToolStripMenuItem,
            savePictureAsToolStripMenuItem,
            toolStripSeparator1,
            copyTextToolStripMenuItem,
            copyToolStripMenuItem,
            copyImageToolStripMenuItem,
            selectAllToolStripMenuItem,
            toolStripSeparator2,
            addToFavoritesToolStripMenuItem,
            viewSourceToolStripMenuItem,
            toolStripSeparator3,
            printToolStripMenuItem,
            printPreviewToolStripMenuItem,
            refreshToolStripMenuItem,
            toolStripSeparator4,
            propertiesToolStripMenuItem});
            contextMenuStripWeb.Name = "contextMenuStripWeb";
            resources.ApplyResources(contextMenuStripWeb, "contextMenuStripWeb");
            contextMenuStripWeb.Opening += new CancelEventHandler(contextMenuStripWeb_Opening);
            backToolStripMenuItem.Image = Resources.nav_back;
            backToolStripMenuItem.Name = "backToolStripMenuItem";
            resources.ApplyResources(backToolStripMenuItem, "backToolStripMenuItem");
            backToolStripMenuItem.Click += new EventHandler(backToolStripMenuItem_Click);
            forwardToolStripMenuItem.Image = Resources.nav_forward;
            forwardToolStripMenuItem.Name = "forwardToolStripMenuItem";
            resources.ApplyResources(forwardToolStripMenuItem, "forwardToolStripMenuItem");
            forwardToolStripMenuItem.Click += new EventHandler(forwardToolStripMenuItem_Click);
            openInNewTabToolStripMenuItem.Name = "openInNewTabToolStripMenuItem";
            resources.ApplyResources(openInNewTabToolStripMenuItem, "openInNewTabToolStripMenuItem");
            openInNewTabToolStripMenuItem.Click += new EventHandler(openInNewTabToolStripMenuItem_Click);
            openInExternalWindowToolStripMenuItem.Name = "openInExternalWindowToolStripMenuItem";
            resources.ApplyResources(openInExternalWindowToolStripMenuItem, "openInExternalWindowToolStripMenuItem");
            openInExternalWindowToolStripMenuItem.Click += new EventHandler(openInExternalWindowToolStripMenuItem_Click);
            printTargetToolStripMenuItem.Image = Resources.print;
            printTargetToolStripMenuItem.Name = "printTargetToolStripMenuItem";
            resources.ApplyResources(printTargetToolStripMenuItem, "printTargetToolStripMenuItem");
            printTargetToolStripMenuItem.Click += new EventHandler(printTargetToolStripMenuItem_Click);
            savePictureAsToolStripMenuItem.Name = "savePictureAsToolStripMenuItem";
            resources.ApplyResources(savePictureAsToolStripMenuItem, "savePictureAsToolStripMenuItem");
            savePictureAsToolStripMenuItem.Click += new EventHandler(savePictureAsToolStripMenuItem_Click);
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            copyTextToolStripMenuItem.Name = "copyTextToolStripMenuItem";
            resources.ApplyResources(copyTextToolStripMenuItem, "copyTextToolStripMenuItem");
            copyTextToolStripMenuItem.Click += new EventHandler(copyTextToolStripMenuItem_Click);
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(copyToolStripMenuItem, "copyToolStripMenuItem");
            copyToolStripMenuItem.Click += new EventHandler(copyToolStripMenuItem_Click);
            copyImageToolStripMenuItem.Name = "copyImageToolStripMenuItem";
            resources.ApplyResources(copyImageToolStripMenuItem, "copyImageToolStripMenuItem");
            copyImageToolStripMenuItem.Click += new EventHandler(copyImageToolStripMenuItem_Click);
            selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            selectAllToolStripMenuItem.Click += new EventHandler(selectAllToolStripMenuItem_Click);
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            addToFavoritesToolStripMenuItem.Image = Resources.webtab_favorite;
            addToFavoritesToolStripMenuItem.Name = "addToFavoritesToolStripMenuItem";
            resources.ApplyResources(addToFavoritesToolStripMenuItem, "addToFavoritesToolStripMenuItem");
            addToFavoritesToolStripMenuItem.Click += new EventHandler(addToFavoritesToolStripMenuItem_Click);
            viewSourceToolStripMenuItem.Name = "viewSourceToolStripMenuItem";
            resources.ApplyResources(viewSourceToolStripMenuItem, "viewSourceToolStripMenuItem");
            viewSourceToolStripMenuItem.Click += new EventHandler(viewSourceToolStripMenuItem_Click);
            toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
            printToolStripMenuItem.Image = Resources.print;
            printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(printToolStripMenuItem, "printToolStripMenuItem");
            printToolStripMenuItem.Click += new EventHandler(printToolStripMenuItem_Click);
            printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            resources.ApplyResources(printPreviewToolStripMenuItem, "printPreviewToolStripMenuItem");
            printPreviewToolStripMenuItem.Click += new EventHandler(printPreviewToolStripMenuItem_Click);
            refreshToolStripMenuItem.Image = Resources.webtab_refresh;
            refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(refreshToolStripMenuItem, "refreshToolStripMenuItem");
            refreshToolStripMenuItem.Click += new EventHandler(refreshToolStripMenuItem_Click);
            toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
            propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            propertiesToolStripMenuItem.Click += new EventHandler(propertiesToolStripMenuItem_Click);
            // 
            // timerDrag
            // 
            timerDrag.Interval = 3000;
            timerDrag.Tick += new EventHandler(timerDrag_Tick);
            // 
            // timerPopups
            // 
            timerPopups.Interval = 500;
            timerPopups.Tick += new EventHandler(timerPopups_Tick);
            // 
            // webBrowser
            // 
            webBrowser.ContextMenuStrip = contextMenuStripWeb;
            resources.ApplyResources(webBrowser, "webBrowser");
            webBrowser.IsWebBrowserContextMenuEnabled = false;
            webBrowser.MinimumSize = new Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            webBrowser.ExtendedDownloadComplete += new EventHandler(webBrowser_ExtendedDownloadComplete);
            webBrowser.PreviewKeyDown += new PreviewKeyDownEventHandler(webPanel_previewKeyDown);
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            webBrowser.ExtendedNewWindow += new EventHandler<WebBrowserNewWindowExtendedEventArgs>(webBrowser_NewWindow);
            // 
            // timerAutoBack
            // 
            timerAutoBack.Interval = 2000;
            timerAutoBack.Tick += new EventHandler(timerAutoBack_Tick);
            // 
            // WebPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(webBrowser);
            Name = "WebPanel";
            contextMenuStripWeb.ResumeLayout(false);
            ResumeLayout(false);

        }


        /// <summary>
        /// Download path shared by all panels, held entirely in static fields. GetOnlinePDF2
        /// normalises the target, DownloadFile runs a modal progress dialog on the main thread, the
        /// dialog's process handler reads the bytes and writes them to the temp folder, and the
        /// saved file is then opened. Only one download's state is held at a time.
        /// </summary>
        private static class DownloadPDFFileClass
        {
            /// <summary>
            /// Lets DownloadFile re-invoke itself on the main thread and return its bool result.
            /// </summary>
            private delegate bool DownloadProgressDelegate();  
            
            /// <summary>
            /// sTarget and bFromWebTab come from SetParams; sTop is the core's temp folder,
            /// sFileName the written file, fPercent the shown percentage from 0 to 100, and the two
            /// counters hold the expected and received byte counts.
            /// </summary>
            private static string sTarget;
            private static bool bFromWebTab;
            private static DialogProgress oProgress;
            private static string sTop;
            private static float fPercent;
            private static string sFileName;
            private static long nContentLength;
            private static long nBytesRead;

            public static void SetParams(string pTarget, bool pFromWebTab)
            {
                sTarget = pTarget;
                bFromWebTab = pFromWebTab;
            }

            /// <summary>
            /// Resolves the target to either a downloaded temp file or a local path, opens it, and
            /// in split-view mode switches the view manager when the active tab is not a web tab.
            /// Errors are reported, not thrown.
            /// </summary>
            public static void GetOnlinePDF2()
            {
                try
                {
                    string sPathFileName;

                    //Convert a unc file to local disk so that we can download a local file.
                    try
                    {
                        // A string that does not parse as a URI is left as it is.
                        Uri oUri = new Uri(sTarget);
                        if (oUri.IsFile == true)
                            sTarget = oUri.LocalPath;
                    }
                    catch { }

                    // Only URL-like targets are downloaded; anything else is treated as a path and
                    // opened directly.
                    if (WebUtil.IsUrl(sTarget) == true)
                    {
                        //Insert http:// if any protocol was not specified.
                        try { new Uri(sTarget); }
                        catch (Exception) { sTarget = sTarget.Insert(0, "http://"); } // e.start.txt causes System.UriFormatException

                        // The decoded address is what gets downloaded, and its last segment
                        // becomes the file name.
                        sTarget = WebUtil.BBUrlDecode(sTarget, true); //jsut to play it safe.

                        // With this preference on, nothing is downloaded: the address itself goes
                        // to the open routine, followed by the same split-view switch as below.
                        if (APreferences.Keg.DMSWebTabTestIfSharePointPath == true)
                        {
                            WebPanel.PrepareOpenOrCreateFile(sTarget);
                            if (bFromWebTab == true)
                            {
                                if (APreferences.Keg.WebOpenPDFSplitView == true)
                                {
                                    WebDocumentTab oWebTab = Revu.Application.ActiveViewManager.ActiveTab as WebDocumentTab;
                                    if (oWebTab == null)
                                        Revu.Application.DockContainer.DocumentViewManager.Switch();
                                }
                            }
                            return;
                        }
                        else
                        {
                            // A false result means the download was cancelled or failed, and
                            // nothing is opened.
                            if (DownloadFile() == false)
                                return;

                            sPathFileName = sFileName;
                        }
                    }
                    else
                        sPathFileName = sTarget;


                    // Opened on the main thread through PrepareOpenOrCreateFile.
                    WebPanel.PrepareOpenOrCreateFile(sPathFileName);

                    if (bFromWebTab == true)
                    {
                        if (APreferences.Keg.WebOpenPDFSplitView == true)
                        {
                            WebDocumentTab oWebTab = Revu.Application.ActiveViewManager.ActiveTab as WebDocumentTab;
                            if (oWebTab == null)
                                Revu.Application.DockContainer.DocumentViewManager.Switch();
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }

            /// <summary>
            /// Runs on the main thread, re-invoking itself there when needed. It clears the abort
            /// flag, shows a non-abortable progress dialog whose Tag carries the target to Process,
            /// and returns true unless the download was aborted or failed.
            /// </summary>
            private static bool DownloadFile()
            {
                IMainThreadInvoker aInvoker = Redline.Core.GetInvoker();
                if (aInvoker.InvokeRequired == false)
                {
                    WebPanel.bDownloadAborted = false;
                    
                    sTop = Redline.Core.Documents.TempPath;
                    
                    oProgress = new DialogProgress();
                    oProgress.Abortable = false;
                    oProgress.OnProgressProcess += DownloadPDFFileClass.Process;
                    oProgress.OnProgressCancel += DownloadPDFFileClass.Cancel;
                    oProgress.OnProgressClose += DownloadPDFFileClass.Close;
                    oProgress.Message = string.Format(Resources.StrRemoteFileDownloadFileName, Path.GetFileName(sTarget));
                    oProgress.Text = Resources.StrRemoteFileDownload;
                    oProgress.Tag = sTarget;
                    oProgress.ShowDialog(Redline.Core.ParentWindow);
                    
                    if(oProgress != null)
                        oProgress.Dispose();
                    
                    return !WebPanel.bDownloadAborted;
                }
                else
                {
                    // Invoke returns the boxed bool from the main-thread call.
                    return (bool)aInvoker.Invoke(new DownloadProgressDelegate(DownloadPDFFileClass.DownloadFile), new object[0]); 
                }
            }

            /// <summary>
            /// Progress handler: resets the counters, reads the target with the default timeout and
            /// retries, and writes the bytes to the temp folder. The file name is the address's
            /// last segment with invalid file-name characters removed: "get?f=a.pdf" becomes
            /// "getf=a.pdf".
            /// </summary>
            private static void Process(DialogProgress pProgress)
            {
                fPercent = 0f;
                nContentLength = 0;
                nBytesRead = 0;
                
                string sTargetDownLoad = (string)oProgress.Tag;
                string sFileNameDownLoad = string.Concat(Path.GetFileName(sTargetDownLoad).Split(Path.GetInvalidFileNameChars()));
                
                //Fix for "double protocol URLs".
                if (sTargetDownLoad.StartsWith("http://products.construction.com") && sTargetDownLoad.Contains("http%3b"))
                    sTargetDownLoad = sTargetDownLoad.Substring(sTargetDownLoad.IndexOf("http%3b")).Replace("http%3b", "http:/");
                
                // For a PDF address this read drives UpdateProgress through SetContentLength and
                // SetBytesRead.
                byte[] aTest = ReadOnlineFileToBytes(sTargetDownLoad);
                
                // After a cancel nothing is written. A null result from a failed read is turned
                // into an abort, so DownloadFile reports failure.
                if(WebPanel.bDownloadAborted == false)
                {
                    if(aTest != null)
                    {
                        // A file of the same name from an earlier download is deleted and
                        // replaced.
                        sFileName = Path.Combine(sTop, sFileNameDownLoad);
                        WebPanel.WriteBytesToFile(aTest, sFileName);
                    }
                    else
                    {
                        WebPanel.bDownloadAborted = true;
                    }
                }
            }

            /// <summary>
            /// Timer callback, run on thread-pool threads. With a known length the percentage
            /// follows bytes read and only increases: 5 MB of 20 MB gives 25. Without one it adds a
            /// point per tick. The dialog receives a fraction from 0 to 1.
            /// </summary>
            internal static void UpdateProgress(object o)
            {
                if(fPercent <= 100f)
                {
                    if(nContentLength > 0)
                    {
                        float fPercent2 = ((float)nBytesRead / (float)nContentLength) * 100;
                        if(fPercent2 > fPercent)
                            fPercent = fPercent2;
                    }
                    else
                    {
                        fPercent += 1f;
                    }
                }
                oProgress.Progress = fPercent / 100f;
            }

            /// <summary>
            /// Detaches the static handlers when the dialog closes so they do not stay attached to
            /// it.
            /// </summary>
            private static void Close(DialogProgress pProgress)
            {
                pProgress.OnProgressProcess -= DownloadPDFFileClass.Process;
                pProgress.OnProgressCancel -= DownloadPDFFileClass.Cancel;
                pProgress.OnProgressClose -= DownloadPDFFileClass.Close;
            }
            
            private static void Cancel(DialogProgress pProgress)
            {
                // Checked before every chunk in ReadOnlineFileToBytes, which then returns null.
                WebPanel.bDownloadAborted = true;
            }

            /// <summary>
            /// Called from ReadOnlineFileToBytes once the answer gives its length; 0, set by
            /// Process, means unknown.
            /// </summary>
            internal static void SetContentLength(long ContentLength)
            {
                nContentLength = ContentLength;
            }

            /// <summary>
            /// Updated after every chunk with the total bytes received so far.
            /// </summary>
            internal static void SetBytesRead(long BytesRead)
            {
                nBytesRead = BytesRead;
            }
        }
    }
}
