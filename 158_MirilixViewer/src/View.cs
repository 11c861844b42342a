/*
 * Hosts a one-document PDF viewer as a WinForms user control that the Redline framework drives
 * through IRedlineContainer. The constructor installs factories and reads preferences, hooks
 * Redline.Core events, builds the toolbar from FeatureManager features and docks three sliders
 * around a single DocumentView. The sliders are only created in OnInitialize, so that method must
 * have run before the constructor reaches SetCenterControl. Open closes any current document,
 * loads the file through Redline.Core.Documents, switches the canvas to a new DocumentContext and
 * then enables the toolbar. Links and form posts go to an IWebBrowser2 host when one is set,
 * otherwise to native callbacks an embedding host supplies as function pointers. The static
 * Application, ViewSourceURL and ViewSourceURLParameters fields mirror the most recent instance.
 */
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using HighResResourceManager = Mirilix.Windows.Utilities.UI.Support.HighResResourceManager;
using Win32Util = Mirilix.Windows.Utilities.Win32Util;
using ZoomFitEnu = Mirilix.Framework.View.ZoomFitEnu;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using Mirilix.Windows.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dock;
using Mirilix.Windows.PDF;
using Mirilix.Windows.Registration.Dependencies;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.OpenParameters;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Framework.User;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Extensions;
using Mirilix.Windows.Utilities.Redline;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Framework.View;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Viewer
{
    using Redline = Mirilix.Framework.Redline;

    public class View : UserControl, IRedlineContainer
    {

        #region Members

        /// <summary>
        /// Only read and written through the LatestFileName property; nothing else in this class
        /// touches it.
        /// </summary>
        protected string m_sLatestFileName = string.Empty;
        protected string m_sLatestPath = string.Empty;
        /// <summary>
        /// Opaque host pointer stored by SetCallBackInstance and passed back unchanged as the last
        /// argument of each native navigate or post callback; it stays IntPtr.Zero until set.
        /// </summary>
        private IntPtr m_pRawPTR = IntPtr.Zero;

        /// <summary>
        /// Set to the newest instance in the constructor, so a second View replaces the first here.
        /// </summary>
        public static View Application;
        /// <summary>
        /// Kept equal to the last value given to SourceURL; the setter writes both.
        /// </summary>
        public static string ViewSourceURL = string.Empty;
        public static string ViewSourceURLParameters = string.Empty;

        /// <summary>
        /// Built in the constructor from LoadToolstripItems and docked at the top.
        /// </summary>
        private NorraReltrip m_oToolStrip;
        /// <summary>
        /// Created in OnInitialize, not in the constructor or InitializeComponent, and given
        /// documentView as center control afterwards.
        /// </summary>
        private DockSlider m_oSliderLeft;
        private DockSlider m_oSliderBottom;
        private DockSlider m_oSliderRight;
        /// <summary>
        /// The three context menus are built on first use by ShowContextMenu, then reused;
        /// Documents_OnDocClose closes any that are open.
        /// </summary>
        private ContextMenuStrip m_oPageContextMenu;
        private ContextMenuStrip m_oTextContextMenu;
        private ContextMenuStrip m_oAnnotationHyperLinkContextMenu;
        /// <summary>
        /// Left dock panel holding Thumbnails and Bookmarks; AddDockTab also puts every requested
        /// tab here whatever side is asked for.
        /// </summary>
        private DockPanelLt m_oPanel;
        /// <summary>
        /// Right dock panel; Search is added first, so it is DockTabs[0], which
        /// UncollapseRightSlider relies on.
        /// </summary>
        private DockPanelLt m_oRightPanel;
        private ToolStripTextBox m_oTextBoxPage;
        private ToolStripComboBox m_oComboBoxScale;
        /// <summary>
        /// One-shot 10 ms timer that SelectedIndexChanged starts; its tick rewrites the scale combo
        /// text and stops the timer.
        /// </summary>
        private System.Windows.Forms.Timer m_oMouseUpRightTimer;
        /// <summary>
        /// Page box focus state: 0 when not focused, 1 after Enter, 2 once the first mouse-up has
        /// selected all text; Leave resets it to 0.
        /// </summary>
        private int m_iPageBoxState;
        /// <summary>
        /// Lower bound in pixels when RefreshPageBox shrinks the page box to its text.
        /// </summary>
        private const int MIN_PAGELABEL_WIDTH = 100;

        /// <summary>
        /// Public delegate field raised by Open after a successful load; the constructor adds
        /// DocumentOpened to it.
        /// </summary>
        public EventHandler OnOpened;

        private IContainer components;
        /// <summary>
        /// The only DocumentView; every IRedlineContainer query about views, contexts and canvases
        /// answers from this one control.
        /// </summary>
        private DocumentView documentView;

        #endregion


        #region Constructor

        /// <summary>
        /// Step order matters here: factories and resources come first, registration data is loaded
        /// before Redline.Initialize, the two dock panels exist before the core subscribes them,
        /// and InitializeComponent creates documentView before the sliders receive it.
        /// </summary>
        public View()
        {
            InitializeFactories();
            HighResResourceManager.Initialize(typeof(global::Mirilix.Viewer.Properties.Resources), "Mirilix.Viewer.Properties.Resources");

            // Published before any framework call runs; a later View overwrites it.
            Application = this;

            Redline.LoadRegistrationData(ProductCodes);

            // May be null; user settings are only loaded from it when it is non-null and the core
            // exists.
            XElement pPrefs = PreferenceCan.Initialize();

            // Both panels start with zero width and are created before Redline.Initialize, because
            // OnInitialize puts them into the sliders.
            m_oPanel = new DockPanelLt();
            m_oPanel.Width = 0;
            m_oRightPanel = new DockPanelLt();
            m_oRightPanel.Width = 0;

            Redline.Initialize(this);

            // The event hookup and user settings are skipped when initialization produced no core.
            if (Redline.Core != null)
            {
                if (pPrefs != null)
                    Redline.Core.PreferenceKegManager.LoadUserSettings(pPrefs);

                // Both panels subscribe so color changes reach the docks; DoColorUpdate below
                // raises an update once all controls exist.
                Redline.Core.OnColorUpdate += m_oPanel.OnColorUpdate;
                Redline.Core.OnColorUpdate += m_oRightPanel.OnColorUpdate;

                // Form submissions, e-mail submissions and locked-file prompts from documents are
                // routed to this control's handlers.
                Redline.Core.Documents.OnSubmitHTMLPost += SubmitHTMLPost;
                Redline.Core.Documents.OnSubmitEmailPost += SubmitEmailPost;
                Redline.Core.Documents.OnFileLockedContinue += DocumentsOnFileLockedContinue;
                Redline.Core.OnDocumentContextSettled += Core_OnDocumentContextSettled;
            }

            //Initialize UI Brightness from user preferences
            float pUIBrightness = WinPreferences.Keg.UIBrightness;
            // A stored brightness of zero skips the call and leaves the current UI brightness in
            // place.
            if (!BBMath.Equals(0f, pUIBrightness))
            {
                Redline.Core.SetUIBrightness(WinPreferences.Keg.UIClassicMode, pUIBrightness);
            }

            // Creates documentView and hooks View_Load; nothing above may touch documentView.
            InitializeComponent();

            m_oSliderLeft.SetCenterControl(documentView);
            m_oSliderRight.SetCenterControl(documentView);
            m_oSliderBottom.SetCenterControl(documentView);

            Redline.Core.DoColorUpdate();

            // LoadToolstripItems also creates the scale combo, the page box and the timer, so
            // those fields are null until this line runs.
            m_oToolStrip = new NorraReltrip(LoadToolstripItems());
            m_oToolStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
            // At 120 DPI the toolbar gets one extra pixel of padding on its right and bottom.
            if (FormsUtil.ScreenDPI.Height == 120)
            {
                m_oToolStrip.Padding = new Padding(0, 0, 1, 1);
            }
            m_oToolStrip.Dock = DockStyle.Top;
            m_oToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            // Only the left slider starts open; ToggleBottomSlider and ToggleRightSlider open the
            // others.
            m_oSliderBottom.Collapse();
            m_oSliderRight.Collapse();

            // WinForms docks from the back of the z-order forward and Add puts each new control at
            // the back, so the toolbar added last takes the full top edge, then the right, bottom
            // and left sliders, and documentView, added first, fills what remains.
            Controls.Add(m_oSliderLeft);
            Controls.Add(m_oSliderBottom);
            Controls.Add(m_oSliderRight);
            Controls.Add(m_oToolStrip);

            // Keeps slider limits in step with the view size and refits the zoom on every resize.
            documentView.Resize += documentView_Resize;

            // DocumentOpened runs after every successful Open, after EnableButtons(true), so its
            // security checks have the last word on Print and SaveAs.
            OnOpened += DocumentOpened;

            // Keeps the scale combo text in step with zoom changes made elsewhere in the core.
            Redline.Core.OnScaleUpdated += RefreshScaleCombo;

            Win32Util.SetAlternateSystem32DllFolder();
        }

        /// <summary>
        /// Installs the registration factory and the Windows utilities factory; the constructor
        /// calls this before any Redline call so both are in place first.
        /// </summary>
        internal static void InitializeFactories()
        {
            Mirilix.Core.Registration.Dependencies.Factory.Create(new Mirilix.Windows.Registration.Dependencies.WinFactory());

            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        /// <summary>
        /// Handles Documents.OnSubmitEmailPost; each of the three address strings is normalized on
        /// its own into a list before the mail is built against this control's window handle.
        /// </summary>
        void SubmitEmailPost(string pEmailAddress, string pCC, string pBCC, string pSubject, string pContents, string pFileName)
        {

            try
            {
                List<string> pAddress = Mirilix.Core.Utilities.EmailAttachment.NormalizeEmail(pEmailAddress);
                List<string> pCarbonCopy = Mirilix.Core.Utilities.EmailAttachment.NormalizeEmail(pCC);
                List<string> pBlindCarbonCopy = Mirilix.Core.Utilities.EmailAttachment.NormalizeEmail(pBCC);

                Mirilix.Core.Utilities.EmailAttachment.Email(Handle, pAddress, pCarbonCopy, pBlindCarbonCopy, pSubject, pContents, pFileName);
            }
            catch (Exception ex)
            {
                // Any failure is reported and swallowed, so the document code that raised the
                // event never sees an exception.
                PDFUtil.Report.Err(ex);
            }

        }

        /// <summary>
        /// Handles Documents.OnFileLockedContinue and returns the user's Yes or No converted to
        /// BBDialogResult.
        /// </summary>
        BBDialogResult DocumentsOnFileLockedContinue(string pFileName)
        {
            // Off the UI thread it re-enters itself through Invoke and returns that call's answer,
            // so the dialog is always shown on the control's thread.
            if (this.InvokeRequired)
                return (BBDialogResult)this.Invoke(
                    new HandlerStringRetDialogResult(DocumentsOnFileLockedContinue), pFileName);

            DialogQuestion pDialog = new DialogQuestion();

            string pMessage = global::Mirilix.Viewer.Properties.Resources.StrFileLocked;
            // The resource text holds literal backslash-n pairs that become CRLF line breaks, and
            // the replacement runs before Format, so a file name inserted as {0} is left
            // unchanged.
            string pQuestion = string.Format(global::Mirilix.Viewer.Properties.Resources.StrFileLockedQuestion.Replace(@"\n", "\r\n"),
                                                    pFileName);

            pDialog.SetupQuestion(pMessage,
                            pQuestion,
                            DialogQuestion.DialogQuestionEnum.YesNo);

            return pDialog.ShowDialog(this).ToBB();
        }
        /// <summary>
        /// Redraws everything once the core reports a document context has settled.
        /// </summary>
        void Core_OnDocumentContextSettled(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            Redline.Core.RefreshDisplay();
        }

        #endregion


        #region IRedlineContainer Members

        /// <summary>
        /// Null whenever no document is open; several callers below check for that.
        /// </summary>
        public DocumentContext ActiveDocumentContext
        {
            get { return documentView.DocumentContext; }
        }

        public DocumentView ActiveDocumentView
        {
            get { return documentView; }
        }

        /// <summary>
        /// Always null in this viewer.
        /// </summary>
        public Document ActivePackage
        {
            get { return null; }
        }

        /// <summary>
        /// The roaming AppData folder set in the static constructor; it ends with a backslash.
        /// </summary>
        public String ConfigurationPath
        {
            get { return PREFERENCE_PATH; }
        }

        /// <summary>
        /// A new one-element list on each call, so changing the returned list does not affect the
        /// view.
        /// </summary>
        public IEnumerable<DocumentView> DocumentViews
        {
            get { return new List<DocumentView>() { documentView }; }
        }

        public bool DrawCrosshairs
        {
            get { return false; }
        }

        /// <summary>
        /// The viewer runs as the reader when its licence gives the Reader edition.
        /// </summary>
        public bool Reader
        {
            get { return Redline.Edition == Mirilix.Core.Registration.EditionEnum.Reader; }
        }

        public void CancelKeyboardAccelerators()
        {
        }

        public string LogFileName
        {
            get { return "Viewer.log"; }
        }

        public IWin32Window ParentWindow
        {
            get { return this; }
        }

        public bool ParentWindowHasValidHandle
        {
            get
            {
                return IsHandleCreated;
            }
        }

        /// <summary>
        /// Returns a new invoker bound to this control on each call.
        /// </summary>
        public Core.Utilities.IMainThreadInvoker GetInvoker()
        {
            return new Framework.Dependencies.WinMainThreadInvoker(this);
        }

        /// <summary>
        /// A new array on each call; the constructor hands it to Redline.LoadRegistrationData
        /// before initialization.
        /// </summary>
        public int[] ProductCodes
        {
            get { return new int[] { 370, 505, 204, 400, 170 }; }
        }

        /// <summary>
        /// Reads as false; assigned values are discarded.
        /// </summary>
        public Boolean IsInViewMode
        {
            get { return false; }
            set { }
        }

        public Boolean RedirectActionToURL
        {
            get
            {
                // PDF-11912, PDF-3912 Redirect action to Viewer.LaunchURL.
                return true;
            }
        }

        public bool SnapToContentOverride
        {
            get { return false; }
        }

        /// <summary>
        /// Reads as empty; the setter discards status text.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public string Title
        {
            get { return "Mirilix Viewer"; }
        }

        public void SetStatusXY(PointF pPoint)
        {
        }

        public void ActivateDocument(Document pDocument)
        {

        }

        /// <summary>
        /// The document argument is ignored; with pFocus true only documentView takes focus, since
        /// it holds the only document.
        /// </summary>
        public void ActivateDocument(Document pDocument, Boolean pFocus)
        {
            if (pFocus)
                documentView.Focus();
        }

        public void ActivateDocumentContext(DocumentContext pDocumentContext, Boolean pFocus)
        {
            if (pFocus)
                documentView.Focus();
        }


        /// <summary>
        /// Every tab goes to the left panel; dock side, position and uncollapse flags are ignored.
        /// </summary>
        public void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, Boolean pFirst, Boolean pUncollapse)
        {
            m_oPanel.AddTab(pDockTab);
        }

        public IDockTabHeader BuildDockTabHeader(ADockTabs.DockTabItem pDockTab)
        {
            return new DockTabHeaderLt(pDockTab);
        }

        public bool CanPinFeature(string pFeature)
        {
            return false;
        }

        /// <summary>
        /// Closes through the core without saving, whatever pbNoSave holds, then refreshes the
        /// display.
        /// </summary>
        public void CloseDocument(Document pDocument, Boolean pbNoSave)
        {
            Redline.Core.Documents.Close(pDocument, false);
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Copies only selected text and returns true only then; with nothing selected it returns
        /// false and copies nothing.
        /// </summary>
        public Boolean CopyItem()
        {
            TextManager pTextManager = Redline.Core.TextManager;

            if (pTextManager.IsTextSelected())
            {
                pTextManager.CopyText();
                return true;
            }

            return false;
        }

        public IPDFFactory CreateFactory()
        {
            return WinPDFFactory.Create(true);
        }

        /// <summary>
        /// The framework asks for the engine's dependency factory; the viewer's PDF factory is
        /// installed first.
        /// </summary>
        IFactory IRedlineContainer.CreateFactory()
        {
            // The IPDFFactory returned by CreateFactory is not kept; the base factory below is
            // what the framework gets.
            CreateFactory();
            return new Mirilix.Windows.PDF.Dependencies.WinFactoryBase();
        }

        public IDocComponentFactory CreateDocComponentFactory()
        {
            return new DefaultDocComponentFactory();
        }

        public void DoActivate(DocumentView pDocumentView)
        {

        }

        public void DoFocus()
        {
            documentView.DocumentCanvas.Focus();
        }

        /// <summary>
        /// Does nothing until the core has finished loading, or while it is suspended or closing.
        /// </summary>
        public void DoRefreshDisplay()
        {
            if (!Redline.Core.IsRedlineLoadComplete || Redline.Core.Suspended || Redline.Core.Closing)
                return;

            bool pDocumentLoaded = false;

            // The Flags toggle is enabled only when an active document exists and its catalog has
            // a non-null Flags entry.
            if (Redline.Core.ActiveDocument != null && Redline.Core.ActiveDocument.DocCatalog.Flags != null)
                pDocumentLoaded = true;

            ((AFeature)Redline.Core.FeatureManager["Viewer.Toggle.Flags"]).Enabled = pDocumentLoaded;

            // Page box and scale combo are rewritten on every display refresh, which also undoes
            // any unconfirmed typing in them.
            RefreshPageBox();
            RefreshScaleCombo(Redline.Core.ActiveDocumentContext);
        }

        public Boolean ExecuteNamedAction(ActionNamed pNamedAction)
        {
            return false;
        }

        /// <summary>
        /// Only the active context can match; any other document, or no open one, gives null.
        /// </summary>
        public DocumentContext FindDocumentContext(Document pDoc)
        {
            DocumentContext pActiveDC = documentView.DocumentContext;

            if (pActiveDC != null && pActiveDC.Document == pDoc)
                return pActiveDC;

            return null;
        }

        /// <summary>
        /// Converts the screen point to canvas client coordinates and returns the canvas when it
        /// falls inside the canvas Bounds, otherwise null.
        /// </summary>
        public DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint)
        {
            DocumentCanvas pDocumentCanvas = documentView.DocumentCanvas;

            Point pPoint = pDocumentCanvas.PointToClient(pScreenPoint);

            if (pDocumentCanvas.Bounds.Contains(pPoint))
                return pDocumentCanvas;

            return null;
        }

        /// <summary>
        /// Returns zero or one context, never null.
        /// </summary>
        public List<DocumentContext> GetDocumentContexts(Document pDoc)
        {
            DocumentContext pActiveDC = documentView.DocumentContext;

            if (pActiveDC != null && pActiveDC.Document == pDoc)
                return new List<DocumentContext>() { pActiveDC };

            return new List<DocumentContext>();
        }

        /// <summary>
        /// Returns the active document alone, or an empty list when nothing is open.
        /// </summary>
        public List<Document> GetDocuments()
        {
            DocumentContext pActiveDC = documentView.DocumentContext;

            if (pActiveDC != null)
                return new List<Document>() { pActiveDC.Document };

            return new List<Document>();
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must test for null.
        /// </summary>
        public List<DocumentContext> GetInactiveDocumentContexts(Document pDoc)
        {
            return null;
        }

        public ToolStripDropDownMenu GetPinDropDown(String pFeature)
        {
            return null;
        }

        /// <summary>
        /// Chooses a route in priority order: the hosted browser for non-e-mail links, then the
        /// native navigate callback, then the shell for e-mail addresses; exceptions give false.
        /// </summary>
        public Boolean LaunchURL(String pUrl, bool? pNewWindow, Boolean pResolveRelativePaths)
        {
            try
            {
                // E-mail addresses bypass both the browser and the callback.
                bool pIsEmail = WebUtil.IsEmail(pUrl);

                if (m_IWebBrowser != null && !pIsEmail)
                {
                    if (pResolveRelativePaths)
                        pUrl = ResolveDestinationPath(pUrl);

                    // The same null object fills the flags, post data and headers arguments of
                    // Navigate.
                    object pflags = null  /* empty flags */;
                    object ptarget = null;

                    // Ctrl held wins and gives a new tab; no preference gives the same window;
                    // otherwise pNewWindow picks. New tab and new window share the target
                    // "_blank", so Ctrl and a true pNewWindow end the same.
                    if ((ModifierKeys & Keys.Control) != 0)
                        ptarget = OpenLinkInNewTab;
                    else if (!pNewWindow.HasValue)
                        ptarget = OpenLinkInSameWindow;
                    else
                        ptarget = pNewWindow.Value ? OpenLinkInNewWindow : OpenLinkInSameWindow;

                    m_IWebBrowser.Navigate(pUrl, ref pflags,
                                                        ref ptarget,
                                                        ref pflags,
                                                        ref pflags);
                }

                else if (m_pNavigate != null && !pIsEmail)
                {
                    if (pResolveRelativePaths)
                        pUrl = ResolveDestinationPath(pUrl);

                    // The callback receives true only when pNewWindow is true; the Ctrl key plays
                    // no part on this route.
                    m_pNavigate(pUrl, pNewWindow.HasValue && pNewWindow.Value, m_pRawPTR);
                }
                else if (pIsEmail)
                {
                    // An address without the scheme gets "mailto:" prepended; an existing prefix
                    // in any letter case is kept as is.
                    if (!pUrl.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                    {
                        StringBuilder pMailTo = new StringBuilder();
                        pMailTo.Append("mailto:");
                        pMailTo.Append(pUrl);
                        pUrl = pMailTo.ToString();
                    }
                    // Only this route returns a launch result; the others report true once
                    // Navigate or the callback returns.
                    return Win32Util.LaunchURLInNewWindow(pUrl);
                }

                // Also reached when neither a browser nor a callback is set and the link is not
                // e-mail, so true is returned though nothing was opened.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void NextView()
        {

        }

        public void PasteItem(Boolean pUseCurrentPossition)
        {
        }

        public void PreviousView()
        {

        }

        public void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction)
        {

        }

        public bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public void ProcessMouseEnter(DocumentCanvas pDocumentCanvas)
        {

        }

        public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation)
        {
            return false;
        }

        public bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint)
        {
            return false;
        }

        public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
        }

        public void ProcessSelectAll()
        {

        }

        public void ProcessShift(Boolean pDown)
        {

        }

        public void RefreshDocument(Document pDoc, Boolean pClearSearchResults)
        {

        }

        public ADockTabs RegisterDockTabs()
        {
            return new DockTabs();
        }

        public AFeatures RegisterFeatures()
        {
            return new Features(Redline.Core.FeatureManager);
        }

        public void ResetProgress(DocumentContext pDocumentContext)
        {

        }

        public void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress)
        {

        }

        /// <summary>
        /// Shows the page, text or hyperlink menu at the point on the active canvas; other menu
        /// kinds do nothing.
        /// </summary>
        public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint)
        {
            DocumentCanvas pActiveDocumentCanvas = Redline.Core.ActiveDocumentCanvas;
            switch (pContextMenu)
            {
                case ContextMenuEnu.Page:
                    {
                        BuildPageContextMenu();
                        m_oPageContextMenu.Show(pActiveDocumentCanvas, pPoint);
                        break;
                    }
                case ContextMenuEnu.Text:
                    {
                        BuildTextContextMenu();
                        m_oTextContextMenu.Show(pActiveDocumentCanvas, pPoint);
                        break;
                    }
                case ContextMenuEnu.Annotation:
                    {
                        // Only hyperlinks whose click action is not a GoTo get a menu, so
                        // in-document jumps show nothing.
                        if (Redline.Core.InputManager.CurrentInputAnnotation is AnnotationHyperlink)
                        {
                            AnnotationHyperlink pAnnotationLink = Redline.Core.InputManager.CurrentInputAnnotation as AnnotationHyperlink;

                            if (!(pAnnotationLink.ActionClick is ActionGoTo))
                            {
                                BuildAnnotationHyperLinkContextMenu();
                                m_oAnnotationHyperLinkContextMenu.Show(pActiveDocumentCanvas, pPoint);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Makes a link usable against SourceURL: with no source the link comes back untouched;
        /// otherwise it is encoded and returned at once if absolute or UNC, and relative links are
        /// joined to the source.
        /// </summary>
        private string ResolveDestinationPath(string pUrl)
        {
            string result = pUrl;
            try
            {
                if (String.IsNullOrWhiteSpace(SourceURL))
                    return result;

                // Replace Uri.EscapeUriString with WebUtil.BBUrlPathEncode to leave # char unescaped.
                result = WebUtil.BBUrlPathEncode(result);

                // If we get a fully qualified URL either in local or UNC format (which we may later want to check for _https://_)
                // we want to return it as is.

                // If url is well formed absolute which means it has scheme name so just launch it
                //
                // https://msdn.microsoft.com/en-us/library/system.uri.iswellformeduristring(v=vs.110).aspx
                // These elements are well formed for most schemes:
                //   Scheme name.
                //   The "//" sequence.
                //   Host name.
                //   Server port number.
                //   Virtual path and file name.
                if (System.Uri.IsWellFormedUriString(result, UriKind.Absolute))
                {
                    return result;
                }

                Uri uncResource = null;
                // The UNC test uses the raw pUrl, but the encoded result is what is returned.
                if (System.Uri.TryCreate(pUrl, UriKind.Absolute, out uncResource) && uncResource.IsUnc)
                {
                    return result;
                }

                // If this is a packaged embedded file, we need to replace back slash characters with forward slashes since Redline expects it that way.
                if (!System.Uri.IsWellFormedUriString(result, UriKind.RelativeOrAbsolute))
                {
                    // Text that is not a well-formed URI has backslashes turned into forward
                    // slashes before the relative check below.
                    result = result.Replace('\\', '/');
                }

                string escapedSource = WebUtil.BBUrlPathEncode(SourceURL);
                // Check if the raw URL is relative and the SourceURL is absolute
                // If so we need to resolve the destination path relatively
                if (System.Uri.IsWellFormedUriString(result, UriKind.Relative) &&
                    !String.IsNullOrWhiteSpace(escapedSource) &&
                    System.Uri.IsWellFormedUriString(escapedSource, UriKind.Absolute))
                {
                    // The base is built from the unescaped SourceURL while the relative part is
                    // already encoded; for example a relative "b/c.pdf" against a source path
                    // "/docs/a.pdf" gives "/docs/b/c.pdf" on the same host, which is then encoded
                    // again.
                    Uri source = new Uri(SourceURL); // Use the unescaped version here.

                    Uri uriResult;
                    if (System.Uri.TryCreate(source, new System.Uri(result, UriKind.Relative), out uriResult))
                    {
                        result = WebUtil.BBUrlPathEncode(uriResult.ToString());
                    }
                }
            }
            catch (Exception)
            {
                // Won't happen but just in case.
                result = pUrl;
            }

            // Reached only when no early return fired, after relative resolution or the catch
            // path; a leading "sp:" is then cut off, matched case-sensitively.
            if (result.StartsWith("sp:"))
            {
                result = result.Remove(0, 3);
            }

            return result;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        public IntPtr ApplicationHandle
        {
            get { return this.Handle; }
        }

        public string LatestFileName
        {
            get
            {
                return m_sLatestFileName;
            }
            set
            {
                m_sLatestFileName = value;
            }
        }

        public string LatestPath
        {
            get
            {
                return m_sLatestPath;
            }
            set
            {
                m_sLatestPath = value;
            }
        }

        /// <summary>
        /// Only stored and read back through this property; no other member of this class uses it.
        /// </summary>
        public bool IsMozilla
        {
            get { return m_bIsMozilla; }
            set { m_bIsMozilla = value; }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Each Execute method runs one FeatureManager feature by name, giving the host the same
        /// commands the toolbar and menus use.
        /// </summary>
        public void ExecuteDocumentProperties()
        {
            Redline.Core.FeatureManager["Viewer.DocumentProperties"].Execute();
        }

        public void ExecuteCopy()
        {
            Redline.Core.FeatureManager["Edit.Copy"].Execute();
        }

        public void ExecuteEdit()
        {
            Redline.Core.FeatureManager["Document.Edit"].Execute();
        }

        public void ExecutePrint()
        {
            Redline.Core.FeatureManager["Document.Print"].Execute();
        }

        public void ExecuteSave()
        {
            Redline.Core.FeatureManager["Document.SaveAs"].Execute();
        }

        public void ExecuteSearch()
        {
            Redline.Core.FeatureManager["Document.Search"].Execute();
        }

        public void ExecuteViewPageNext()
        {
            Redline.Core.FeatureManager["View.PageNext"].Execute();
        }

        public void ExecuteViewPagePrevious()
        {
            Redline.Core.FeatureManager["View.PagePrevious"].Execute();
        }

        #endregion Methods


        #region Web Browser Plugin

        protected bool m_bIsMozilla;

        /// <summary>
        /// When set, it takes priority over the native callbacks in both LaunchURL and
        /// SubmitHTMLPost.
        /// </summary>
        protected IWebBrowser2 m_IWebBrowser;

        private string sourceURL;
        private string sourceURLParameters;

        /// <summary>
        /// Sends form data to the browser with a fixed form-urlencoded header, otherwise to the
        /// native post callback with the data length and an empty content type; with neither set
        /// nothing is sent.
        /// </summary>
        public void SubmitHTMLPost(string pURIL, byte[] pPostData, string pContentType)
        {
            if (m_IWebBrowser != null)
            {
                object flags = null;
                object additionalHeaders = "Content-Type: application/x-www-form-urlencoded";
                object byteData = pPostData;

                // The null flags object is passed as both flags and target frame.
                m_IWebBrowser.Navigate(pURIL, ref flags, ref flags, ref byteData, ref additionalHeaders);
            }
            else if (m_pPost != null)
            {
                m_pPost(pURIL, pPostData, pPostData.Length, "", m_pRawPTR);
            }
        }

        public IWebBrowser2 WebBrowser
        {
            get
            {
                return m_IWebBrowser;
            }
            set
            {
                m_IWebBrowser = value;
            }
        }

        /// <summary>
        /// Base for resolving relative links in ResolveDestinationPath; the setter also updates the
        /// static ViewSourceURL.
        /// </summary>
        public string SourceURL
        {
            get
            {
                return sourceURL;
            }
            set
            {
                sourceURL = value;
                ViewSourceURL = value;
            }
        }
        public string SourceURLParameters
        {
            get
            {
                return sourceURLParameters;
            }
            // A non-empty value is applied at once to the active document as open parameters; with
            // no document open it is only stored.
            set
            {
                sourceURLParameters = value;
                ViewSourceURLParameters = value;
                // PDF-4401 Set view parameters
                if (!string.IsNullOrEmpty(sourceURLParameters))
                {
                    var pDocument = Redline.Core.ActiveDocument;
                    if (pDocument != null)
                    {
                        OpenParameterProcessor.Process(pDocument, sourceURLParameters, true);
                    }
                }
            }
        }

        /// <summary>
        /// Signature the native navigate function pointer must match when SetCallback wraps it.
        /// </summary>
        public delegate void CallbackHandler(String pString, Boolean pOpenInNewWindow, IntPtr pRawPTR);
        /// <summary>
        /// New tab and new window both map to "_blank"; only "_self" keeps the current window.
        /// </summary>
        private const string OpenLinkInNewTab = "_blank";
        private const string OpenLinkInNewWindow = "_blank";
        private const string OpenLinkInSameWindow = "_self";
        protected CallbackHandler m_pNavigate;
        public CallbackHandler Navigate
        {
            get
            {
                return m_pNavigate;
            }
            set
            {
                m_pNavigate = value;
            }
        }

        /// <summary>
        /// Wraps a native function pointer as the navigate delegate, replacing any delegate set
        /// through Navigate; a zero pointer makes the marshaller throw.
        /// </summary>
        public void SetCallback(IntPtr pPointer)
        {
            m_pNavigate = (CallbackHandler)Marshal.GetDelegateForFunctionPointer(pPointer, typeof(CallbackHandler));
        }

        public delegate void PostCallbackHandler(String pString, byte[] data, long len, string contentType, IntPtr pRawPTR);
        protected PostCallbackHandler m_pPost;
        public PostCallbackHandler Post
        {
            get
            {
                return m_pPost;
            }
            set
            {
                m_pPost = value;
            }
        }

        /// <summary>
        /// Always null in this viewer.
        /// </summary>
        public RoomExtractionManager RoomExtractionMgr
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Wraps a native function pointer as the post delegate, replacing any delegate set through
        /// Post.
        /// </summary>
        public void SetCallbackPost(IntPtr pPointer)
        {
            m_pPost = (PostCallbackHandler)Marshal.GetDelegateForFunctionPointer(pPointer, typeof(PostCallbackHandler));
        }

        public void SetCallBackInstance(IntPtr pRawPTR)
        {
            m_pRawPTR = pRawPTR;
        }
        #endregion Web Browser Plugin

        #region UI
        private static string PREFERENCE_PATH;
        /// <summary>
        /// Runs once before any View exists: builds the per-user preference folder path, ending in
        /// a backslash, and switches document security to view mode process-wide.
        /// </summary>
        static View()
        {
            string pAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            PREFERENCE_PATH = pAppDataFolder + @"\Mirilix Software\Viewer" + @"\";

            DocSecurityFlags.IsInViewMode = true;
        }

        /// <summary>
        /// Opens a collapsed right slider through UncollapseRightSlider, otherwise collapses it.
        /// </summary>
        public void ToggleRightSlider()
        {
            if (m_oSliderRight.Collapsed)
            {
                UncollapseRightSlider();
                return;
            }
            m_oSliderRight.Collapse();
        }

        /// <summary>
        /// Opens the collapsed bottom slider showing the Markups tab, otherwise collapses it.
        /// </summary>
        public void ToggleBottomSlider()
        {
            if (m_oSliderBottom.Collapsed)
            {
                UncollapseBottomSlider();
                return;
            }
            m_oSliderBottom.Collapse();
        }

        public void UncollapseBottomSlider()
        {
            m_oSliderBottom.UnCollapse();
        }

        /// <summary>
        /// Each opening resets the width to 300 pixels and, when the first right tab is the search
        /// tab, activates it and focuses its text box.
        /// </summary>
        public void UncollapseRightSlider()
        {
            m_oSliderRight.UnCollapse();
            m_oSliderRight.SetWidth(300);

            DockTabSearchLt pSearchTab = m_oRightPanel.DockTabs[0] as DockTabSearchLt;
            if (pSearchTab != null)
            {
                m_oRightPanel.ActiveTab = pSearchTab;
                pSearchTab.FocusOnSearchTextBox();
            }
        }

        /// <summary>
        /// Builds the toolbar in display order and creates the scale combo, page box and timer as
        /// it goes; feature buttons come from FeatureManager so they share enabled state with
        /// menus.
        /// </summary>
        private ToolStripItem[] LoadToolstripItems()
        {
            FeatureManager pFeatures = Redline.Core.FeatureManager;
            List<ToolStripItem> pItems = new List<ToolStripItem>();

            pItems.Add(pFeatures["Document.Print"].BuildToolbarButton());
            ToolStripButton pSaveButton = pFeatures["Document.SaveAs"].BuildToolbarButton();
            pItems.Add(pSaveButton);
            pItems.Add(pFeatures["Document.Edit"].BuildToolbarButton());
            pItems.Add(pFeatures["Document.Search"].BuildToolbarButton());
            pItems.Add(pFeatures["Markups.Show"].BuildToolbarButton());
            pItems.Add(new ToolStripSeparator());
            pItems.Add(pFeatures["Pan"].BuildToolbarButton());
            pItems.Add(pFeatures["Zoom"].BuildToolbarButton());

            // One font at 80 percent of the control's size serves both the combo and the page box;
            // a 10 pt control font gives 8 pt.
            Font pFont = new Font(this.Font.FontFamily, this.Font.Size * 0.8f);

            m_oComboBoxScale = new ToolStripComboBox("ComboBox.Scale");
            m_oComboBoxScale.Font = pFont;
            pItems.Add(m_oComboBoxScale);

            pItems.Add(pFeatures["Edit.SelectText"].BuildToolbarButton());
            pItems.Add(pFeatures["Snapshot"].BuildToolbarButton());
            pItems.Add(new ToolStripSeparator());
            pItems.Add(pFeatures["View.PagePrevious"].BuildToolbarButton());

            m_oTextBoxPage = new ToolStripTextBox("TextBox.Page");
            m_oTextBoxPage.Font = pFont;
            pItems.Add(m_oTextBoxPage);

            pItems.Add(pFeatures["View.PageNext"].BuildToolbarButton());
            pItems.Add(pFeatures["View.ScrollingPages"].BuildToolbarButton());
            pItems.Add(pFeatures["View.OneFullPage"].BuildToolbarButton());
            pItems.Add(new ToolStripSeparator());
            pItems.Add(pFeatures["View.RotateCounterclockwise"].BuildToolbarButton());
            pItems.Add(pFeatures["View.RotateClockwise"].BuildToolbarButton());
            pItems.Add(new ToolStripSeparator());

            ((AFeature)pFeatures["Viewer.Toggle.Flags"]).Enabled = false;
            pItems.Add(pFeatures["Viewer.Toggle.Flags"].BuildToolbarButton());
            ((AFeature)pFeatures["Viewer.DocumentProperties"]).Enabled = false;
            pItems.Add(pFeatures["Viewer.DocumentProperties"].BuildToolbarButton());

            // Must follow the creation of the combo and page box, since both methods use those
            // fields.
            EnableButtons(false);
            InitCustomControls();

            m_oMouseUpRightTimer = new System.Windows.Forms.Timer();
            m_oMouseUpRightTimer.Tick += m_oMouseUpRightTimer_Tick;
            // Ten milliseconds lets the combo finish its own selection handling before the tick
            // overwrites the text.
            m_oMouseUpRightTimer.Interval = 10;

            return pItems.ToArray();
        }

        /// <summary>
        /// Switches Print, SaveAs, Edit, Search and Document Properties together with the scale
        /// combo and page box; Open calls it with true before DocumentOpened narrows Print and
        /// SaveAs.
        /// </summary>
        private void EnableButtons(bool value)
        {
            FeatureManager pFeatures = Redline.Core.FeatureManager;

            ((AFeature)pFeatures["Document.Print"]).Enabled = value;
            ((AFeature)pFeatures["Document.SaveAs"]).Enabled = value;
            ((AFeature)pFeatures["Document.Edit"]).Enabled = value;
            ((AFeature)pFeatures["Document.Search"]).Enabled = value;
            ((AFeature)pFeatures["Viewer.DocumentProperties"]).Enabled = value;

            m_oComboBoxScale.Enabled = value;
            m_oTextBoxPage.Enabled = value;
        }

        /// <summary>
        /// Hooks page box and scale combo events and fills the combo; the page box starts in state
        /// 0.
        /// </summary>
        private void InitCustomControls()
        {
            m_oTextBoxPage.TextBoxTextAlign = HorizontalAlignment.Center;
            m_oTextBoxPage.AutoSize = false;
            m_oTextBoxPage.Leave += m_oTextBoxPage_Leave;
            m_oTextBoxPage.Enter += m_oTextBoxPage_Enter;
            m_oTextBoxPage.KeyUp += m_oTextBoxPage_KeyUp;
            m_oTextBoxPage.MouseUp += m_oTextBoxPage_MouseUp;
            m_iPageBoxState = 0;

            // Fractional presets use the culture's decimal separator so they parse back in
            // SelectedIndexChanged, for example "12.5%" in en-US and "12,5%" where a comma is
            // used.
            string pDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string pTwelveAndHalf = "12" + pDecimalSeparator + "5%";
            string pEightAndThird = "8" + pDecimalSeparator + "33%";

            m_oComboBoxScale.SelectedIndexChanged += m_oComboBoxScale_SelectedIndexChanged;
            m_oComboBoxScale.KeyPress += m_oComboBoxScale_KeyPress;
            m_oComboBoxScale.KeyUp += m_oComboBoxScale_KeyUp;
            // Nineteen rows cover the 17 entries added below, so the list opens without scrolling.
            m_oComboBoxScale.MaxDropDownItems = 19;
            m_oComboBoxScale.AutoSize = false;
            m_oComboBoxScale.BackColor = SystemColors.ControlLightLight;
            m_oComboBoxScale.Width = 90;

            // At 96 DPI each row is one pixel shorter.
            if (FormsUtil.ScreenDPI.Height == 96)
            {
                m_oComboBoxScale.ComboBox.ItemHeight = m_oComboBoxScale.ComboBox.ItemHeight - 1;
            }

            // The last three entries are resource strings that SelectedIndexChanged compares by
            // text to pick a fit mode.
            m_oComboBoxScale.Items.AddRange(new object[]
            {
                "6400%", "3200%", "1600%", "800%", "400%", "200%", "150%", "125%", "100%", "75%", "50%", "25%",
                pTwelveAndHalf,
                pEightAndThird,
                Properties.Resources.StrActualSize,
                Properties.Resources.StrFitPage,
                Properties.Resources.StrFitWidth
            });
        }

        /// <summary>
        /// Lets each slider grow only by the room documentView has above its minimum size; for
        /// example a view 800 wide with minimum 200 and a left slider of 250 gives a left maximum
        /// of 850.
        /// </summary>
        private void documentView_Resize(object sender, EventArgs e)
        {
            int pDelta = documentView.Width - documentView.MinimumSize.Width;
            m_oSliderLeft.SliderMax = m_oSliderLeft.Width + pDelta;
            m_oSliderRight.SliderMax = m_oSliderRight.Width + pDelta;

            pDelta = documentView.Height - documentView.MinimumSize.Height;
            m_oSliderBottom.SliderMax = m_oSliderBottom.Height + pDelta;

            if (documentView != null)
            {
                DocumentContext pDocumentContext = ActiveDocumentContext;
                if (pDocumentContext != null)
                {
                    // Refits with the current scale type so a fit-page or fit-width zoom tracks
                    // the new size.
                    pDocumentContext.ZoomFit(pDocumentContext.ScaleType, true);
                }
            }
        }

        private DockSlider newDockSlider()
        {
            return new DockSlider();
        }

        /// <summary>
        /// Creates the three sliders and fills the dock panels; it relies on m_oPanel and
        /// m_oRightPanel, which the constructor makes before Redline.Initialize.
        /// </summary>
        public void OnInitialize()
        {
            m_oSliderLeft = newDockSlider();
            m_oSliderLeft.SetChild(m_oPanel);
            m_oSliderLeft.Dock = DockStyle.Left;

            m_oSliderRight = newDockSlider();
            m_oSliderRight.SetChild(m_oRightPanel);
            m_oSliderRight.Dock = DockStyle.Right;

            m_oSliderBottom = newDockSlider();
            // The bottom slider holds the Markups dock tab directly instead of a dock panel.
            m_oSliderBottom.SetChild(Redline.Core.DockTabs["Markups"]);
            m_oSliderBottom.Dock = DockStyle.Bottom;

            Redline.Core.Documents.OnDocClose += Documents_OnDocClose;

            m_oPanel.AddTab(Redline.Core.DockTabs["Thumbnails"]);
            m_oPanel.AddTab(Redline.Core.DockTabs["Bookmarks"]);
            m_oRightPanel.AddTab(Redline.Core.DockTabs["Search"]);
            m_oRightPanel.AddTab(Redline.Core.DockTabs["Properties"]);

            // Failure to hook document warnings is ignored, and the handler does nothing anyway.
            try
            {
                Documents pDocuments = Redline.Core.Documents;
                if (pDocuments != null)
                {
                    pDocuments.OnDocWarning += docs_OnDocWarning;
                }
            }
            catch
            {
            }
        }

        private void docs_OnDocWarning(Document pDocument, string pString)
        {
        }

        /// <summary>
        /// Any open document is closed first, so a failed open leaves the viewer empty; only
        /// Success carries on.
        /// </summary>
        public void Open(string pFileName)
        {
            Close();

            Documents.DocumentOpenResultEnu pResult = default(Documents.DocumentOpenResultEnu);
            Document pDocument = Redline.Core.Documents.Open(pFileName, out pResult);

            if (pResult == Documents.DocumentOpenResultEnu.Success)
            {
                DocumentCanvas pCanvas = documentView.DocumentCanvas;
                // The new context keeps the page layout last set on documentView.
                DocumentContext pDocumentContext = new DocumentContext(pCanvas, pDocument, documentView.LastSetPageLayout);

                try
                {
                    // The switch steps run between BeginRefresh and EndRefresh, and finally
                    // ensures EndRefresh also runs when a step throws.
                    pCanvas.BeginRefresh();
                    // Null marks that there is no previous context to switch from.
                    Redline.Core.DoBeforeDocumentContextSwitch(null, pDocumentContext);
                    pCanvas.UpdateDocumentContext(pDocumentContext);
                    pCanvas.ProcessZoomOpen(pDocumentContext);
                    documentView.UpdateFlagsVisible(pDocumentContext);
                    Redline.Core.DoDocumentContextSwitch(pDocumentContext);
                    Redline.Core.DoDocumentContextOpened(pDocumentContext, true);
                }
                finally
                {
                    pCanvas.EndRefresh();
                }

                EnableButtons(true);

                // Raised with null sender and arguments; DocumentOpened ignores both.
                if (OnOpened != null)
                    OnOpened(null, null);

                // For a package whose file exists on disk, the user may open it with Process.Start
                // after answering Yes.
                if (pDocument.IsPackage && File.Exists(pDocument.FullFileName))
                {
                    DialogResult pAnswer = MessageBox.Show(Properties.Resources.StrPackageMessage, "Mirilix PDF Viewer", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (pAnswer == DialogResult.Yes)
                    {
                        Process.Start(pDocument.FullFileName);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no document is open.
        /// </summary>
        public void Close()
        {
            DocumentContext pDocumentContext = ActiveDocumentContext;
            if (pDocumentContext != null)
            {
                CloseDocument(pDocumentContext.Document, true);
            }
        }

        /// <summary>
        /// Print follows the CanPrint flag; SaveAs is enabled when saving is allowed or the
        /// document is unchanged, so CanSave false with no edits still enables it.
        /// </summary>
        private void DocumentOpened(object sender, EventArgs e)
        {
            Document pDocument = Redline.Core.ActiveDocument;
            if (pDocument == null)
                return;

            ((AFeature)Redline.Core.FeatureManager["Document.Print"]).Enabled = pDocument.DocSecurityFlags.CanPrint;
            ((AFeature)Redline.Core.FeatureManager["Document.SaveAs"]).Enabled = pDocument.DocSecurityFlags.CanSave || !pDocument.IsDirty;

            RefreshPageBox();
        }

        /// <summary>
        /// Closes any open context menu so none stays up after its document closes, then lets the
        /// canvas drop the document and repaints.
        /// </summary>
        private void Documents_OnDocClose(Document pDocument)
        {
            if (m_oPageContextMenu != null)
                m_oPageContextMenu.Close();

            if (m_oTextContextMenu != null)
                m_oTextContextMenu.Close();

            if (m_oAnnotationHyperLinkContextMenu != null)
                m_oAnnotationHyperLinkContextMenu.Close();

            documentView.DocumentCanvas.ProcessDocClose(pDocument);
            documentView.Refresh();
        }

        /// <summary>
        /// Hooks FormClosing on the hosting form so the core closes with it, loads the core, then
        /// shows and focuses the active tab of each side panel; the right tab is focused last and
        /// keeps focus.
        /// </summary>
        private void View_Load(object sender, EventArgs e)
        {
            Form pForm = this.FindForm();
            if (pForm != null)
            {
                pForm.FormClosing += f_FormClosing;
            }

            Redline.Core.DoLoad();

            DockTab pLeftTab = m_oPanel.ActiveTab;
            pLeftTab.Visible = true;
            pLeftTab.Focus();

            DockTab pRightTab = m_oRightPanel.ActiveTab;
            pRightTab.Visible = true;
            pRightTab.Focus();

            Redline.Core.RefreshDisplay();
        }

        private void f_FormClosing(object sender, FormClosingEventArgs e)
        {
            Redline.Core.DoClose(false);
        }

        /// <summary>
        /// Built once; later calls reuse the existing menu.
        /// </summary>
        private void BuildPageContextMenu()
        {
            if (m_oPageContextMenu != null)
                return;

            m_oPageContextMenu = new BBContextMenuStrip();
            FeatureManager pFeatures = Redline.Core.FeatureManager;

            List<ToolStripItem> pItems = new List<ToolStripItem>();
            pItems.Add(((AFeature)pFeatures["View.PageNext"]).BuildMenuItem());
            pItems.Add(((AFeature)pFeatures["View.PagePrevious"]).BuildMenuItem());
            pItems.Add(new ToolStripSeparator());
            pItems.Add(((AFeature)pFeatures["Edit.SelectAllText"]).BuildMenuItem());
            pItems.Add(((AFeature)pFeatures["Edit.DeselectAllText"]).BuildMenuItem());

            m_oPageContextMenu.Items.AddRange(pItems.ToArray());
        }

        /// <summary>
        /// Built once; later calls reuse the existing menu.
        /// </summary>
        private void BuildTextContextMenu()
        {
            if (m_oTextContextMenu != null)
                return;

            m_oTextContextMenu = new BBContextMenuStrip();
            FeatureManager pFeatures = Redline.Core.FeatureManager;

            List<ToolStripItem> pItems = new List<ToolStripItem>();
            pItems.Add(((AFeature)pFeatures["Edit.Copy"]).BuildMenuItem());
            pItems.Add(((AFeature)pFeatures["Edit.SelectAllText"]).BuildMenuItem());
            pItems.Add(((AFeature)pFeatures["Edit.DeselectAllText"]).BuildMenuItem());

            m_oTextContextMenu.Items.AddRange(pItems.ToArray());
        }

        /// <summary>
        /// Built once; holds only the open-in-new-tab item.
        /// </summary>
        private void BuildAnnotationHyperLinkContextMenu()
        {
            if (m_oAnnotationHyperLinkContextMenu != null)
                return;

            m_oAnnotationHyperLinkContextMenu = new BBContextMenuStrip();
            FeatureManager pFeatures = Redline.Core.FeatureManager;

            List<ToolStripItem> pItems = new List<ToolStripItem>();
            pItems.Add(((AFeature)pFeatures["Viewer.HyperLinkOpenNewTab"]).BuildMenuItem());

            m_oAnnotationHyperLinkContextMenu.Items.AddRange(pItems.ToArray());
        }

        /// <summary>
        /// Writes "label (n of m)" when the page has a label, else "n of m"; for example label
        /// "iii" at index 2 of 10 pages gives "iii (3 of 10)", with the word from resources.
        /// </summary>
        private void RefreshPageBox()
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;

            if (pDocumentContext != null)
            {
                m_oTextBoxPage.Enabled = true;

                Document pDocument = pDocumentContext.Document;
                int pPageIndex = pDocumentContext.ActivePageIndex;
                Page pPage = pDocumentContext.ActivePage;
                int pPageCount = pDocument.DocCatalog.Pages.Count;
                string pPageLabel = pPage != null ? pPage.PageLabel(false) : string.Empty;

                StringBuilder pText = new StringBuilder();
                if (!string.IsNullOrEmpty(pPageLabel))
                {
                    pText.Append(pPageLabel);
                    pText.Append(" (");
                }
                pText.Append(pPageIndex + 1);
                pText.Append(" ");
                pText.Append(Properties.Resources.StrOf);
                pText.Append(" ");
                pText.Append(pPageCount);
                if (!string.IsNullOrEmpty(pPageLabel))
                {
                    pText.Append(')');
                }

                m_oTextBoxPage.Text = pText.ToString();

                Size pSize = TextRenderer.MeasureText(m_oTextBoxPage.Text, m_oTextBoxPage.Font);
                // Four extra pixels of margin go on the measured text width.
                pSize.Width += 4;

                // The box grows to fit longer text and shrinks to shorter text but never below
                // 100; a measured 60 plus 4 against a width of 120 sets it to 100.
                if (pSize.Width > m_oTextBoxPage.Width)
                {
                    m_oTextBoxPage.Width = pSize.Width;
                    UpdatePageBoxPanel();
                }
                else if (pSize.Width < m_oTextBoxPage.Width)
                {
                    m_oTextBoxPage.Width = Math.Max(MIN_PAGELABEL_WIDTH, pSize.Width);
                    UpdatePageBoxPanel();
                }

                // Repainting is asked for only once the box sits on a toolbar.
                if (m_oTextBoxPage.Owner != null)
                {
                    m_oTextBoxPage.Invalidate();
                }
            }
            else
            {
                // With no document the box is emptied and disabled.
                m_oTextBoxPage.Enabled = false;
                m_oTextBoxPage.Text = "";
            }
        }

        /// <summary>
        /// Resizes the panel around the toolbar to its preferred width, only when the toolbar's
        /// parent is a Panel.
        /// </summary>
        private void UpdatePageBoxPanel()
        {
            ToolStrip pOwner = m_oTextBoxPage.Owner;
            if (pOwner != null)
            {
                Panel pPanel = pOwner.Parent as Panel;
                if (pPanel != null)
                {
                    pPanel.Width = pOwner.PreferredSize.Width;
                }
            }
        }

        /// <summary>
        /// Rewrites the current page on leaving, discarding any text not confirmed with Return.
        /// </summary>
        private void m_oTextBoxPage_Leave(object sender, EventArgs e)
        {
            RefreshPageBox();
            m_iPageBoxState = 0;
        }

        private void m_oTextBoxPage_Enter(object sender, EventArgs e)
        {
            m_iPageBoxState = 1;
        }

        /// <summary>
        /// On Return the typed text goes to FindPageIndex; a match jumps there, and a miss or
        /// refused jump refreshes the display so the box shows the current page again; exceptions
        /// are swallowed.
        /// </summary>
        private void m_oTextBoxPage_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
                    int pPageIndex = pDocumentContext.Document.Pages.FindPageIndex(m_oTextBoxPage.Text);
                    bool pPageSet = false;

                    if (pPageIndex != -1)
                    {
                        if (pDocumentContext != null)
                            pPageSet = pDocumentContext.SetPage(pPageIndex, true);
                        else
                            pPageSet = false;
                    }

                    if (!pPageSet)
                        Redline.Core.RefreshDisplay();

                    // Focus returns to the document view either way.
                    Redline.Core.ActiveDocumentView.Focus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first mouse-up after entering selects all text so typing replaces it; later clicks
        /// place the caret normally.
        /// </summary>
        private void m_oTextBoxPage_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_iPageBoxState == 1)
            {
                m_oTextBoxPage.SelectAll();
                m_iPageBoxState = 2;
            }
        }

        /// <summary>
        /// Whole percentages show no decimals and others two, in the current culture; scale 1.25
        /// gives "125%" and 0.08333 gives "8.33%"; a null context leaves the text as it is.
        /// </summary>
        private void RefreshScaleCombo(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            if (pDocumentContext != null)
            {
                float pPercent = pDocumentContext.Scale * 100f;
                string pText = null;

                if (BBMath.IsZero(pPercent - (float)Math.Round(pPercent)))
                    pText = pPercent.ToString("0") + "%";
                else
                    pText = pPercent.ToString("0.00") + "%";

                m_oComboBoxScale.Text = pText;
            }
        }

        private void m_oComboBoxScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox pComboBox = sender as ToolStripComboBox;
            // The percent sign is stripped before comparing, so fit entries match only as they
            // appear in resources.
            string pText = pComboBox.Text.Replace("%", "");
            pComboBox.Text = pText;

            DocumentCanvas pCanvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext pDocumentContext = pCanvas.DocumentContext;

            if (pText == Properties.Resources.StrActualSize)
            {
                pDocumentContext.ZoomFit(ZoomFitEnu.Actual);
                Redline.Core.RefreshDisplay();
                pCanvas.Focus();
            }
            else if (pText == Properties.Resources.StrFitPage)
            {
                pDocumentContext.ZoomFit(ZoomFitEnu.Page);
                Redline.Core.RefreshDisplay();
                pCanvas.Focus();
            }
            else if (pText == Properties.Resources.StrFitWidth)
            {
                pDocumentContext.ZoomFit(ZoomFitEnu.Width);
                Redline.Core.RefreshDisplay();
                pCanvas.Focus();
            }
            else
            {
                // Text that does not parse leaves the scale at 1, so a bad entry zooms to 100
                // percent; "12,5%" in a comma culture gives 0.125.
                float pScale = 1f;
                try
                {
                    pScale = float.Parse(pText) / 100f;
                }
                catch
                {
                }
                pDocumentContext.ZoomToCenterScreen(pScale);
            }

            // The tick rewrites the combo text from the scale that results, replacing the stripped
            // text set above.
            m_oMouseUpRightTimer.Start();
        }

        /// <summary>
        /// Lets through digits, Backspace and one decimal separator while the text has none; every
        /// other key, including the percent sign, is blocked.
        /// </summary>
        private void m_oComboBoxScale_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\b')
                return;

            ToolStripComboBox pComboBox = sender as ToolStripComboBox;
            string pSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            char pSeparatorChar = '.';
            if (pSeparator.Length > 0)
                pSeparatorChar = pSeparator[0];

            if (e.KeyChar == pSeparatorChar && !pComboBox.Text.Contains(pSeparator))
                return;

            if (!char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// On Return the first run of digits, with at most one decimal separator, is taken as the
        /// percentage, e.g. "zoom 125.5%x" gives 125.5 in en-US. The value is clamped to 1..12000
        /// percent. Text with no digits throws and falls back to actual size at 100%.
        /// </summary>
        private void m_oComboBoxScale_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    ToolStripComboBox pComboBox = sender as ToolStripComboBox;
                    StringBuilder pNumber = new StringBuilder();
                    bool pStarted = false;
                    bool pHasDecimal = false;

                    foreach (char c in pComboBox.Text)
                    {
                        if (char.IsDigit(c) && !pStarted)
                        {
                            pStarted = true;
                            pNumber.Append(c);
                        }
                        else if (pStarted)
                        {
                            if (char.IsDigit(c))
                            {
                                pNumber.Append(c);
                            }
                            else
                            {
                                // The separator is compared as a string, so a second separator or
                                // any other character ends the number.
                                if (c.ToString() != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator || pHasDecimal)
                                    break;

                                pNumber.Append(c);
                                pHasDecimal = true;
                            }
                        }
                    }

                    float pPercent = float.Parse(pNumber.ToString());
                    if (pPercent < 1f)
                        pPercent = 1f;
                    if (pPercent > 12000f)
                        pPercent = 12000f;

                    DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
                    // The percentage becomes a scale factor, 250 giving 2.5, and the combo is then
                    // rewritten to the normalized text.
                    pDocumentContext.ZoomToCenterScreen(pPercent / 100f);
                    (pDocumentContext.DocumentCanvas as DocumentCanvas).Focus();
                    RefreshScaleCombo(pDocumentContext);
                }
            }
            catch
            {
                DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
                pDocumentContext.SetScale(1f, ZoomFitEnu.Actual, true);
            }
        }

        /// <summary>
        /// Stops itself on the first tick so each selection change triggers one refresh.
        /// </summary>
        private void m_oMouseUpRightTimer_Tick(object sender, EventArgs e)
        {
            m_oMouseUpRightTimer.Stop();
            RefreshScaleCombo(Redline.Core.ActiveDocumentContext);
        }
        #endregion UI

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates documentView filling the control on a dark grey background and hooks View_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.documentView = new DocumentView();
            this.SuspendLayout();
            //
            // documentView
            //
            this.documentView.BackColor = Color.FromArgb(77, 77, 77);
            this.documentView.Dock = DockStyle.Fill;
            this.documentView.Location = new Point(0, 0);
            this.documentView.Name = "documentView";
            this.documentView.Size = new Size(640, 480);
            this.documentView.TabIndex = 0;
            //
            // View
            //
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.documentView);
            this.Name = "View";
            this.Size = new Size(640, 480);
            this.Load += new EventHandler(this.View_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
