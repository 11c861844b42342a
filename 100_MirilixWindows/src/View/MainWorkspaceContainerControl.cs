/*
 * Hosts the main document area as a tree of WorkspaceControl panes: each pane holds tab headers,
 * splits nest panes inside SplitContainer controls under MainFocusControl, and undocked groups of
 * panes live in FormUndockedWorkspaceContainer windows. Every pane, docked or undocked, is kept in
 * _workspaces, whose order drives tab cycling, the choice of merge partner on unsplit and the pane
 * chosen after closes. ActiveWorkspaceControl is the pane that DoActivate last switched to, and
 * DoActivate raises the core's view and document-context switch notifications. Events from the
 * core's Documents object (open, opened, close, progress, open-action warnings) arrive through
 * handlers wired in the constructor and are routed to the matching tabs, marshalled to the UI
 * thread where needed. A shared back/forward page-position history is kept as well, and DoSplit,
 * DoUnsplit and a Switch that creates a split clear it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.UI;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.NavBar;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Windows.DMS;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Tabs;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;
using MainFocusControl = Mirilix.Redline.View.MainFocusControl;
using PDFNavBar = Mirilix.Windows.View.NavBar.PDFNavBar;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// The main window's view container: it is the ViewParent of every docked workspace, while
    /// undocked workspaces report their FormUndockedWorkspaceContainer instead. Enumerating it
    /// walks the live _workspaces list, so adding or removing a workspace inside a foreach over
    /// this makes the List enumerator throw.
    /// </summary>
    public sealed class MainWorkspaceContainerControl : UserControl, IEnumerable<WorkspaceControl>, IViewContainer, IUserResizeListener
    {
        #region Member Variables

        /// <summary>
        /// Assigned only in the constructor and in DoActivate; most members dereference it without
        /// a null check, so it has to point at a live workspace at all times.
        /// </summary>
        public WorkspaceControl ActiveWorkspaceControl { get; private set; }

        #region Constants

        /// <summary>
        /// Show-again keys for the open-time notices in DocumentsOnDocOpened; each one is used both
        /// as a banner's showAgainKey and as the key for the dialog and the saved-result and
        /// check-state lookups of the same notice.
        /// </summary>
        private const string SIGNATURE_INDICATOR = "SignatureIndicator";
        private const string CERTIFICATE_INDICATOR = "CertificateIndicator";
        private const string XFA_INDICATOR = "XFAIndicator";
        private const string LAYER_INDICATOR = "LayerIndicator";
        private const string PDFA_INDICATOR = "PDFAIndicator";

        #endregion Constants

        #region Private Variables

        /// <summary>
        /// Positions the user can go back to, newest last; AddHistoryItem and Forward append,
        /// Backward pops from the end. One list is shared by all workspaces.
        /// </summary>
        private readonly List<PagePosition> _backwardHistory = new List<PagePosition>();
        /// <summary>
        /// The position each workspace is at now; a workspace with no entry has reported nothing
        /// since the last clear, so its next AddHistoryItem only seeds this table.
        /// </summary>
        private readonly Dictionary<WorkspaceControl, PagePosition> _currentTable = new Dictionary<WorkspaceControl, PagePosition>();
        /// <summary>
        /// Undocked windows still open; entries leave through
        /// UndockedWorkspaceContainerOnFormClosed.
        /// </summary>
        private readonly List<FormUndockedWorkspaceContainer> _undockedContainers = new List<FormUndockedWorkspaceContainer>();
        /// <summary>
        /// Every workspace, docked and undocked. Order matters: NextDocument and PreviousDocument
        /// cycle through it, DoUnsplit and GetTargetWorkspaceForSwitch walk it backwards for a
        /// partner, and GetSplitWorkspace swaps entries so the Panel1 workspace keeps the lower
        /// index.
        /// </summary>
        private readonly List<WorkspaceControl> _workspaces = new List<WorkspaceControl>();
        /// <summary>
        /// Navigation bar docked at the bottom of this control; UpdateNavBar shows it only for PDF
        /// tabs and only while _useNavBar is set.
        /// </summary>
        private readonly PDFNavBar _pdfNavBar;
        private readonly IAnalytics _analytics;
        private readonly IWinDMSManager _dmsManager;
        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// The core's document list, set only when Redline.Core existed at construction; every
        /// document event handled below comes from it.
        /// </summary>
        private readonly Documents _documents;
        /// <summary>
        /// True while DocumentsOnDocClose runs; it makes DoActivate raise the document-context
        /// switch even when neither side has a context, and makes ProcessTabClosed return at once.
        /// </summary>
        private bool _isClosingDocument;
        /// <summary>
        /// When set, a newly opened document replaces the active clean tab
        /// (AddOpenInPlaceFeatureDocumentTab), and DocumentsOnDocClose leaves emptied workspaces in
        /// place instead of unsplitting them.
        /// </summary>
        private bool _documentOpenInPlace;
        /// <summary>
        /// Guards DoUnsplit and DoUnsplitEmpty against re-entry while controls are being moved and
        /// destroyed.
        /// </summary>
        private bool _isUnsplitting;
        private bool _useNavBar = true;
        /// <summary>
        /// Positions that Forward can return to, newest last. Not readonly because Forward and
        /// Backward replace the list when restoring it around a page-set activation.
        /// </summary>
        private List<PagePosition> _forwardHistory = new List<PagePosition>();

        #endregion Private Variables

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Only the active workspace's header receives the message below, so headers of other
        /// workspaces are untouched by the toggle; assigning the current value again returns before
        /// any message is sent.
        /// </summary>
        public bool DocumentOpenInPlace
        {
            get
            {
                return _documentOpenInPlace;
            }
            set
            {
                if (_documentOpenInPlace == value)
                    return;

                var upperControl = ActiveWorkspaceControl.PanelHeader;
                // Sends window message 0x0B to the header with the negated value, before the field
                // changes.
                User32.SendMessage(upperControl.Handle, 0x0B, !value, IntPtr.Zero);
                _documentOpenInPlace = value;

                // Only turning the mode off refreshes the header; turning it on leaves it as the
                // message left it.
                if (!value)
                    upperControl.Refresh();
            }
        }

        /// <summary>
        /// False only when the active workspace holds at most one tab and is the sole workspace in
        /// its view container, so moving a tab away can never leave that container with no tab and
        /// no other workspace.
        /// </summary>
        public bool CanUndockTab
        {
            get
            {
                if (ActiveWorkspaceControl.TabCount > 1)
                    return true;

                // Counts leaf workspaces under the container's MainFocusControl, descending
                // through nested split containers.
                var workspaceCount = GetWorkspaceCount(ActiveWorkspaceControl.ViewParent);

                return workspaceCount > 1;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Builds the control tree in this order: MainFocusControl filling the client area, the
        /// hidden nav bar docked at the bottom, and the first workspace inside MainFocusControl
        /// with this as its view parent. Document events are wired only when Redline.Core exists;
        /// without it _documents stays null.
        /// </summary>
        public MainWorkspaceContainerControl(IAnalytics analytics, IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager)
        {
            _analytics = analytics;
            _messageManager = messageManager;
            _inputManager = inputManager;
            _dmsManager = dmsManager;
            AutoScaleMode = AutoScaleMode.Font;

            // Layout is suspended while the controls are added so docking is worked out once, at
            // ResumeLayout.
            SuspendLayout();

            MainFocusControl = new MainFocusControl
            {
                Dock = DockStyle.Fill
            };
            // Right-clicks on the empty area behind the workspaces open the empty context menu.
            MainFocusControl.MouseDown += new MouseEventHandler(MainFocusControlOnMouseDown);
            Controls.Add(MainFocusControl);

            // The bar reads the program's toolbar manager itself (its profiles button shares the
            // manager's profiles drop-down).
            _pdfNavBar = new PDFNavBar()
            {
                Dock = DockStyle.Bottom,
                Visible = false,
            };
            Controls.Add(_pdfNavBar);

            // The last argument is the one DoSplit fills with IsAttached, so this first workspace
            // starts attached.
            ActiveWorkspaceControl = new WorkspaceControl(this, _messageManager, _inputManager, _dmsManager, true)
            {
                Dock = DockStyle.Fill
            };

            ActiveWorkspaceControl.SetViewParent(this);
            // Registered in _workspaces at once, so counts and lookups see it from the start.
            _workspaces.Add(ActiveWorkspaceControl);
            MainFocusControl.Controls.Add(ActiveWorkspaceControl);

            ResumeLayout();

            // Themes should be set on our new controls
            ChangeThemes();
            // Reapplies colours on every theme change.
            BBTheme.ThemeChanged += (sender, args) => ChangeThemes();

            // Make sure the panel is invisible. Starts invisible so that extra layout events don't occur.
            HidePanelMain();

            if (Redline.Core != null)
            {
                // Each handler below is raised for any document in the application, so each one
                // first locates the matching workspace or tab itself.
                _documents = Redline.Core.Documents;
                _documents.OnDocOpen += DocumentsOnDocOpen;
                _documents.OnDocOpened += DocumentsOnDocOpened;
                _documents.OnDocClose += DocumentsOnDocClose;
                _documents.OnDocReactivate += DocumentsOnDocReactivate;
                _documents.OnRemoteDocumentDetach += DocumentsOnRemoteDocumentDetach;
                _documents.OnFormFieldDoFocus += DocumentsOnFormFieldDoFocus;

                // Progress management
                _documents.OnProgressReset += DocumentsOnProgressReset;
                _documents.OnProgressLoad += DocumentsOnProgressLoad;
                _documents.OnProgressDraw += DocumentsOnProgressDraw;
                _documents.OnProgressDocSave += DocumentsOnProgressDocSave;
                // These two handlers hand a bool answer back to Documents for the path or URL
                // concerned.
                _documents.OnOpenActionWarning += DocumentsOnOpenActionWarning;
                _documents.OnOpenActionWarningUrl += DocumentsOnOpenActionWarningUrl;
            }

            DoActivate(ActiveWorkspaceControl);
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// True when the whole control, undocked windows included, has exactly one workspace and
        /// the given workspace (by default the active one) has no tabs left.
        /// </summary>
        public bool IsClosingFinalTab(WorkspaceControl workspace = null)
        {
            if (workspace == null)
            {
                workspace = ActiveWorkspaceControl;
            }

            return this.Count() == 1 && workspace.TabCount == 0;
        }

        /// <summary>
        /// Recolours split containers down the tree: it follows a container only when its sole
        /// child is a SplitContainer, then recurses into both panels. Panels holding a workspace
        /// end the recursion, so workspaces themselves are not recoloured here.
        /// </summary>
        public void UpdateSplitContainerBackColor(Control container, ITheme theme)
        {
            if (container.Controls.Count == 1)
            {
                var splitContainer = container.Controls[0] as SplitContainer;
                if (splitContainer != null)
                {
                    splitContainer.BackColor = theme.UIBackgroundColor;
                    UpdateSplitContainerBackColor(splitContainer.Panel1, theme);
                    UpdateSplitContainerBackColor(splitContainer.Panel2, theme);
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Yields the live _workspaces list, so no workspace may be added or removed while a caller
        /// is still iterating.
        /// </summary>
        public IEnumerator<WorkspaceControl> GetEnumerator()
        {
            foreach (var workspace in _workspaces)
                yield return workspace;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var workspace in _workspaces)
                yield return workspace;
        }

        /// <summary>
        /// Marks the start of a user-driven resize and forwards it to every workspace;
        /// IsUserResizing stays true until OnEndUserResize.
        /// </summary>
        public void OnBeginUserResize()
        {
            IsUserResizing = true;

            foreach (var workspace in this)
            {
                workspace.OnBeginUserResize();
            }
        }

        public void OnEndUserResize()
        {
            IsUserResizing = false;

            foreach (var workspace in this)
            {
                workspace.OnEndUserResize();
            }
        }

        /// <summary>
        /// Applies the current theme to this control's background and to the split containers under
        /// its own MainFocusControl; split containers inside undocked windows are not reached from
        /// here.
        /// </summary>
        private void ChangeThemes()
        {
            var theme = BBTheme.Theme;

            BackColor = theme.CanvasColor;
            UpdateSplitContainerBackColor(MainFocusControl, theme);
        }

        /// <summary>
        /// Pushes the view-mode flag to every tab header of every workspace, undocked ones
        /// included.
        /// </summary>
        public void SetViewMode(bool isViewMode)
        {
            foreach (var workspace in _workspaces)
                foreach (var tabHeader in workspace.TabHeaders)
                    tabHeader.SetViewMode(isViewMode);
        }

        #endregion Private Methods

        #region IMainWorkspace Members

        /// <summary>
        /// Reads the nav bar's height directly; setting goes through the bar's UpdateHeight rather
        /// than assigning Height.
        /// </summary>
        public int NavBarHeight
        {
            get { return _pdfNavBar.Height; }
            set
            {
                _pdfNavBar.UpdateHeight(value);
            }
        }

        /// <summary>
        /// Moves the active tab into a new undocked window placed at its saved position. The
        /// window's first workspace joins _workspaces before the tab is added. Does nothing when
        /// CanUndockTab is false.
        /// </summary>
        public void DetachTab()
        {
            if (!CanUndockTab)
                return;

            var form = new FormUndockedWorkspaceContainer(this, _messageManager, _inputManager, _dmsManager);
            form.LoadPosition();
            form.FormClosed += UndockedWorkspaceContainerOnFormClosed;
            _undockedContainers.Add(form);
            _workspaces.Add(form.InitialWorkspaceControl);

            // Read before Show, so the tab moved is the one that was active when DetachTab was
            // called.
            var tabHeader = ActiveWorkspaceControl.ActiveTabHeader;

            // Shown as an owned window of the application's main form, so WinForms keeps it above
            // that form and minimizes it together with it.
            form.Show(Revu.Application.RevuControl.FindForm());
            form.AddTab(tabHeader, true);

            // Simulate a resize, so that the document view is properly initialized, when created as an undocked view on load
            var location = form.DesktopLocation;
            form.SetDesktopLocation(location.X + 1, location.Y + 1);
            form.SetDesktopLocation(location.X, location.Y);

            // Reports the new docked/undocked layout to analytics.
            LogViewStateAnalytics();
        }

        /// <summary>
        /// Moves the active PDF or Studio dashboard tab out of the active workspace into the first
        /// other workspace in _workspaces that sits in the main window and does not already hold
        /// that tab. Other tab kinds, or no such workspace, leave everything unchanged.
        /// </summary>
        public void ReDockDetachedTab()
        {
            AWorkspaceTabHeaderControl tabHeader;
            if (ActiveWorkspaceControl.ActiveTabHeader is PDFTabHeaderControl)
            {
                tabHeader = ActiveWorkspaceControl.ActiveTabHeader as PDFTabHeaderControl;
            }
            else if (ActiveWorkspaceControl.ActiveTabHeader is StudioDashboardTabHeaderControl)
            {
                tabHeader = ActiveWorkspaceControl.ActiveTabHeader as StudioDashboardTabHeaderControl;
            }
            else
            {
                return;
            }

            foreach (var workspace in _workspaces)
            {
                if (workspace == ActiveWorkspaceControl || workspace.ViewParent is FormUndockedWorkspaceContainer || workspace.HasTab(tabHeader))
                {
                    continue;
                }

                // Removed from the active workspace first, then added to the target with
                // AddTabLight; only one target is used, hence the break.
                ActiveWorkspaceControl.RemoveTab(tabHeader, true, false, false, true);
                workspace.AddTabLight(tabHeader, true);
                break;
            }
        }

        /// <summary>
        /// Creates an undocked window around a screen rectangle and either moves the tab into it or
        /// clones it there. The rectangle grows by 3 on the left, right and bottom and by 20 on
        /// top: (100, 100, 800, 600) becomes (97, 80, 806, 623).
        /// </summary>
        public void UndockTab(Rectangle rectangle, FormWindowState windowState, bool cloneTab, AWorkspaceTabHeaderControl tabHeader)
        {
            if (!CanUndockTab)
                return;

            var actual = new Rectangle(rectangle.X - 3, rectangle.Y - 20, rectangle.Width + 6, rectangle.Height + 20 + 3);

            var form = new FormUndockedWorkspaceContainer(this, _messageManager, _inputManager, _dmsManager)
            {
                Location = actual.Location, 
                Size = actual.Size, 
                WindowState = windowState
            };
            
            // Same bookkeeping as DetachTab: the FormClosed handler drops the window from
            // _undockedContainers later, and its first workspace joins _workspaces now.
            form.FormClosed += UndockedWorkspaceContainerOnFormClosed;
            _undockedContainers.Add(form);
            _workspaces.Add(form.InitialWorkspaceControl);

            form.Show(Revu.Application.RevuControl.FindForm());

            if (cloneTab)
            {
                form.CloneTab(tabHeader);
            }
            else
            {
                form.AddTab(tabHeader, false);
            }

            // Simulate a resize, so that the document view is properly initialized, when created as an undocked view on load
            var location = form.DesktopLocation;
            form.SetDesktopLocation(location.X + 1, location.Y + 1);
            form.SetDesktopLocation(location.X, location.Y);

            LogViewStateAnalytics();
        }

        /// <summary>
        /// Only removes the window from _undockedContainers; _workspaces is not touched here.
        /// </summary>
        private void UndockedWorkspaceContainerOnFormClosed(object sender, FormClosedEventArgs e)
        {
            var undockedWorkspaceContainer = sender as FormUndockedWorkspaceContainer;
            if (_undockedContainers.Contains(undockedWorkspaceContainer))
            {
                _undockedContainers.Remove(undockedWorkspaceContainer);
            }
        }

        /// <summary>
        /// Focuses the active tab, or MainFocusControl when the active workspace has no tab, so
        /// keyboard focus always lands on a control of this container.
        /// </summary>
        public void DoFocus()
        {
            var tabHeaderControl = ActiveWorkspaceControl.ActiveTabHeader;
            
            if (tabHeaderControl != null)
            {
                tabHeaderControl.DoFocus();
            }
            else
            {
                MainFocusControl.Focus();
            }

        }

        /// <summary>
        /// Hides a workspace (by default the active one) and the nav bar. Off the UI thread it
        /// queues itself with BeginInvoke and returns at once, so the hide happens later and
        /// callers cannot count on it having taken effect.
        /// </summary>
        private void HidePanelMain(WorkspaceControl mainWorkspaceControl = null)
        {
            var invoker = Revu.Application.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(new Action(() =>
                {
                    HidePanelMain(mainWorkspaceControl);
                }));
                return;
            }

            // Resolved after marshalling, so the active workspace is read on the UI thread when
            // the hide actually runs.
            if (mainWorkspaceControl == null)
            {
                mainWorkspaceControl = ActiveWorkspaceControl;
            }

            mainWorkspaceControl.Visible = false;
            _pdfNavBar.Visible = false;

            // We need to focus on something to safely remove. We use the MainFocusControl, since we
            // know it always exists, and can't be destroyed.
            MainFocusControl.Focus();
        }

        /// <summary>
        /// Shows the active workspace with MainFocusControl's bounds; DocumentsOnDocOpen and
        /// UpdateNavBar call it when they find the workspace hidden.
        /// </summary>
        private void ShowPanelMain()
        {
            // I need to make sure the active workspace control is sized properly, before I show it.
            ActiveWorkspaceControl.Location = MainFocusControl.Location;
            ActiveWorkspaceControl.Size = MainFocusControl.Size;
            ActiveWorkspaceControl.Visible = true;
        }

        #endregion IMainWorkspace Members

        #region Event Handlers

        /// <summary>
        /// Maps a progress ID from a Documents event to the workspace whose canvas carries it; the
        /// first match wins, and null makes the progress handlers ignore the event.
        /// </summary>
        private WorkspaceControl GetWorkspaceByID(int progressID)
        {
            foreach (var tab in _workspaces)
            {
                if (tab.DocumentCanvas.ProgressID == progressID)
                    return tab;
            }

            return null;
        }

        /// <summary>
        /// Looks in two passes over _workspaces: first for a workspace where the document's tab is
        /// the active one, then for any workspace with a tab for it. Only PDF tab headers count; a
        /// null document or no tab gives null.
        /// </summary>
        public PDFTabHeaderControl TryGetTabFirstVisible(Document document)
        {
            if (document == null)
                return null;
                
            // do active workspaces first
            foreach (var wsRepeat in _workspaces)
            {
                if (wsRepeat.GetTabHeader(document) is PDFTabHeaderControl tabRepeat && wsRepeat.ActiveTabHeader == tabRepeat)
                {
                    return tabRepeat;
                }
            }

            // if not any active workspaces, default to closed one
            foreach (var ws in _workspaces)
            {
                if (ws.GetTabHeader(document) is PDFTabHeaderControl tab)
                {
                    return tab;
                }
            }

            return null;
        }

        /// <summary>
        /// Routes draw progress to the tabs of the one workspace whose canvas ProgressID matches,
        /// updating PDF and package tabs that show the page's document. Progress is a fraction
        /// scaled to a whole percent with truncation: 0.456 becomes 45.
        /// </summary>
        private void DocumentsOnProgressDraw(Page page, float progress, int progressID)
        {
            var workspaceControl = GetWorkspaceByID(progressID);

            if (workspaceControl == null)
                return;

            var tabs = workspaceControl.TabHeaders;
            foreach (var tabHeader in tabs)
            {
                if (tabHeader is PDFTabHeaderControl tab)
                {
                    if (tab.Document == page.Document)
                    {
                        tab.SetProgress(ProgressModeEnu.Draw, (int)(progress * 100));
                    }
                }
                else if (tabHeader is PDFPackageTabHeaderControl packageTabHeader)
                {
                    if (packageTabHeader.Document == page.Document)
                    {
                        packageTabHeader.SetProgress(ProgressModeEnu.Draw, (int)(progress * 100));
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as the draw handler, but reports load progress.
        /// </summary>
        private void DocumentsOnProgressLoad(Page page, float progress, int progressID)
        {
            var targetWorkspaceControl = GetWorkspaceByID(progressID);

            if (null == targetWorkspaceControl)
            {
                return;
            }

            var tabs = targetWorkspaceControl.TabHeaders;
            foreach (var tabHeader in tabs)
            {
                if (tabHeader is PDFTabHeaderControl tab)
                {
                    if (tab.Document == page.Document)
                    {
                        tab.SetProgress(ProgressModeEnu.Load, (int)(progress * 100));
                    }
                }
                else if (tabHeader is PDFPackageTabHeaderControl packageTabHeader)
                {
                    if (packageTabHeader.Document == page.Document)
                    {
                        packageTabHeader.SetProgress(ProgressModeEnu.Load, (int)(progress * 100));
                    }
                }
            }
        }

        /// <summary>
        /// Clears the progress display on matching tabs of the workspace tied to progressID; the
        /// progress value itself is not used.
        /// </summary>
        private void DocumentsOnProgressReset(Document document, float progress, int progressID)
        {
            var targetWorkspaceControl = GetWorkspaceByID(progressID);

            if (null == targetWorkspaceControl)
            {
                return;
            }

            var tabs = targetWorkspaceControl.TabHeaders;
            foreach (var tabHeader in tabs)
            {
                if (tabHeader is PDFTabHeaderControl tab)
                {
                    if (tab.Document == document)
                    {
                        tab.ResetProgress();
                    }
                }
                else if (tabHeader is PDFPackageTabHeaderControl packageTabHeader)
                {
                    if (packageTabHeader.Document == document)
                    {
                        packageTabHeader.ResetProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Same routing as the other progress handlers; after each update it runs
        /// Application.DoEvents through Invoke so pending messages, including the tab's repaint,
        /// are processed between save steps.
        /// </summary>
        private void DocumentsOnProgressDocSave(Document document, float progress, int progressID)
        {
            var targetWorkspaceControl = GetWorkspaceByID(progressID);

            if (null == targetWorkspaceControl)
            {
                return;
            }

            var tabs = targetWorkspaceControl.TabHeaders;
            foreach (var tabHeader in tabs)
            {
                if (tabHeader is PDFTabHeaderControl tab)
                {
                    if (tab.Document == document)
                    {
                        tab.SetProgress(ProgressModeEnu.Save, (int)(progress * 100));
                        Invoke(new Handler(Application.DoEvents), null);
                    }
                }
                else if (tabHeader is PDFPackageTabHeaderControl packageTabHeader)
                {
                    if (packageTabHeader.Document == document)
                    {
                        packageTabHeader.SetProgress(ProgressModeEnu.Save, (int)(progress * 100));
                        Invoke(new Handler(Application.DoEvents), null);
                    }
                }
            }
        }

        /// <summary>
        /// Brings a form field into view only when the active tab is a PDF tab of the widget's
        /// document; fields without a widget, or in other documents, are ignored.
        /// </summary>
        private void DocumentsOnFormFieldDoFocus(AcroFormField formField)
        {
            var widget = formField.Widget;
            if (widget == null)
                return;

            var pdfTab = ActiveWorkspaceControl.ActiveTabHeader as PDFTabHeaderControl;
            if (pdfTab == null)
                return;

            if (pdfTab.Document != widget.Document)
                return;

            var docContext = pdfTab.DocumentContext;
            // Jump, then focus, then a light canvas refresh, so the change is painted without a
            // full view refresh.
            docContext.JumpToMarkup(widget);
            docContext.SetFocusedAnnotation(widget, false);
            docContext.DocumentView.DocumentCanvas.LightRefresh();
        }

        /// <summary>
        /// Asks whether to run a document's open action; returns true only on Yes, and the No
        /// button gets the initial focus.
        /// </summary>
        private static bool DocumentsOnOpenActionWarning(string path)
        {
            var dialog = new DialogQuestion();
            dialog.SetupQuestion(CoreLoc.Translated.strWarning, string.Format(CoreLoc.Translated.WarnStrOpenActionHarmful, path),
                DialogQuestion.DialogQuestionEnum.Yes_No);
            dialog.Image = Dialog.DialogBoxImageEnu.Warning;
            dialog.FocusCancel = true;
            return dialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes;
        }

        /// <summary>
        /// Asks about launching a URL with Allow/Block buttons; returns true unless the dialog ends
        /// with OK.
        /// </summary>
        private static bool DocumentsOnOpenActionWarningUrl(string url)
        {
            var dialog = new DialogQuestion();
            dialog.SetupQuestion(CoreLoc.Translated.StrSecurityWarning, string.Format(CoreLoc.Translated.WarnStrLaunchURL, url),
                DialogQuestion.DialogQuestionEnum.Allow_Block);
            dialog.Image = Dialog.DialogBoxImageEnu.Warning;
            return dialog.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK;
        }

        #endregion Event Handlers

        #endregion Methods

        /// <summary>
        /// Returns the first visible canvas, in _workspaces order, whose client area contains the
        /// screen point, or null.
        /// </summary>
        public DocumentCanvas GetDocumentCanvasFromPoint(Point screenPoint)
        {
            foreach (var workspaceControl in _workspaces)
            {
                var canvas = workspaceControl.DocumentCanvas;
                if (canvas.Visible)
                {
                    var point = canvas.PointToClient(screenPoint);
                    if (canvas.ClientRectangle.Contains(point))
                        return canvas;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the right button reacts; the menu opens at the click's screen position.
        /// </summary>
        private void MainFocusControlOnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Revu.Application.MenuManager.ShowEmptyContextMenu(MainFocusControl.PointToScreen(e.Location));
            }
        }

        /// <summary>
        /// Records a navigation step for the workspace showing this context. The first position a
        /// workspace reports only seeds _currentTable. After that, a position whose display size
        /// differs just replaces the current one; otherwise the previous position goes onto
        /// _backwardHistory and all forward history is discarded.
        /// </summary>
        public void AddHistoryItem(DocumentContext documentContext)
        {
            var tab = documentContext.Tag as PDFTabHeaderControl;

            // Ignored while the application closes, for contexts not owned by a PDF tab, and for
            // closed tabs.
            if ((Redline.Core.Closing || tab == null) || tab.IsClosed)
                return;

            var workspace = tab.WorkspaceControl;

            // Get the current page position
            var curr = ((IDocumentContextCore)documentContext).GetPagePosition();
            // Example: workspace W reports P1 (seeded), then P2 of the same size; P1 goes to
            // _backwardHistory, forward history is emptied and W's current becomes P2.
            if (!_currentTable.TryGetValue(workspace, out var prev))
            {
                _currentTable[workspace] = curr;
                return;
            }

            // If they are equal, we don't want to do anything
            if (prev.Equals(documentContext) || prev.DisplayWidth != curr.DisplayWidth || prev.DisplayHeight != curr.DisplayHeight)
            {
                _currentTable[workspace] = curr;
                return;
            }

            _forwardHistory.Clear();

            _backwardHistory.Add(prev);
            _currentTable[workspace] = curr;
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Drops every history and current-position entry for a closed document, in all workspaces.
        /// Lists are walked from the end so RemoveAt does not shift entries not yet visited, and
        /// the key list is copied so the dictionary can change during the loop.
        /// </summary>
        private void ProcessHistoryClose(Document document)
        {
            // remove from backwardhistory
            for (var i = _backwardHistory.Count - 1; i >= 0; i--)
            {
                if (_backwardHistory[i].DocumentContext.Document == document)
                {
                    _backwardHistory.RemoveAt(i);
                }
            }

            // remove from forwardHistory
            for (var i = _forwardHistory.Count - 1; i >= 0; i--)
            {
                if (_forwardHistory[i].DocumentContext.Document == document)
                {
                    _forwardHistory.RemoveAt(i);
                }
            }

            // remove from current table
            foreach (var workspaceControl in new List<WorkspaceControl>(_currentTable.Keys))
            {
                if (_currentTable[workspaceControl]?.DocumentContext.Document == document)
                {
                    _currentTable.Remove(workspaceControl);
                }
            }
        }

        /// <summary>
        /// Drops only the entries of one view: an entry goes when its context's tab shows the same
        /// document and lives in the given workspace, so that document's history in other
        /// workspaces survives. Entries whose context has no PDF tab stay in both lists.
        /// </summary>
        public void ProcessHistoryClose(WorkspaceControl workspaceControl, DocumentContext documentContext)
        {
            // remove from backwardhistory
            for (var i = _backwardHistory.Count - 1; i >= 0; i--)
            {
                var workspace = (_backwardHistory[i].DocumentContext as DocumentContext)?.Tag as PDFTabHeaderControl;
                if (workspace?.Document == documentContext.Document)
                {
                    if (workspace?.WorkspaceControl == workspaceControl)
                    {
                        _backwardHistory.RemoveAt(i);
                    }
                }
            }

            // remove from forwardHistory
            for (var i = _forwardHistory.Count - 1; i >= 0; i--)
            {
                var workspace = (_forwardHistory[i].DocumentContext as DocumentContext)?.Tag as PDFTabHeaderControl;
                if (workspace?.Document == documentContext.Document)
                {
                    if (workspace?.WorkspaceControl == workspaceControl)
                    {
                        _forwardHistory.RemoveAt(i);
                    }
                }
            }

            // With no workspace the lists are cleaned but the current-position table is left as
            // is.
            if (workspaceControl == null)
                return;

            // remove from current table
            _currentTable.TryGetValue(workspaceControl, out var pagePosition);
            // The current entry goes only if it is for the same document and its tab still lives
            // in this workspace.
            if (pagePosition?.DocumentContext.Document == documentContext.Document)
            {
                var workspace = (pagePosition.DocumentContext as DocumentContext)?.Tag as PDFTabHeaderControl;
                if (workspace?.WorkspaceControl == workspaceControl)
                {
                    _currentTable.Remove(workspaceControl);
                }
            }
        }

        /// <summary>
        /// Called by DoSplit, DoUnsplit and Switch once the layout has changed; the settling timers
        /// of every canvas are stopped before the three stores are emptied.
        /// </summary>
        public void ClearHistory()
        {
            StopSettlingTimers();

            _backwardHistory.Clear();
            _forwardHistory.Clear();
            _currentTable.Clear();
        }

        private void StopSettlingTimers()
        {
            foreach (var workspaceControl in _workspaces)
            {
                workspaceControl.DocumentCanvas.StopSettlingTimer();
            }
        }

        /// <summary>
        /// Pops the newest forward entry. If its tab still lives in a workspace, that workspace's
        /// current position moves to _backwardHistory and the view jumps there with activation and
        /// focus. Otherwise the position is looked up by file name and page in the loaded page set,
        /// and that page-set item is activated instead.
        /// </summary>
        public void Forward()
        {
            if (_forwardHistory == null || _forwardHistory.Count <= 0)
                return;

            StopSettlingTimers();

            var index = _forwardHistory.Count - 1;
            var pagePosition = _forwardHistory[index];
            _forwardHistory.RemoveAt(index);

            // Null when the context's Tag is not a PDF tab or that tab has no workspace.
            var ws = (((pagePosition.DocumentContext as DocumentContext)?.Tag as PDFTabHeaderControl)?.WorkspaceControl);
            if (ws != null)
            {
                if (_currentTable.TryGetValue(ws, out var curr))
                {
                    _backwardHistory.Add(curr);
                }

                _currentTable[ws] = pagePosition;
                SetView(pagePosition, false, true, true);
            }
            else
            {
                var tabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (tabPageSet != null)
                {
                    // DMS documents are matched by their remote path, local ones by base file
                    // name.
                    var fileName = pagePosition.DocumentContext.Document.DMSDocument != null ? pagePosition.DocumentContext.Document.DMSDocument.RemoteFilePath : pagePosition.DocumentContext.Document.BaseFileName;
                    var pageIndex = pagePosition.PageIndex;

                    var pageSetItem = tabPageSet.PageSetBEXFile.GetPageSetItem(fileName, pageIndex);
                    if (pageSetItem != null)
                    {
                        // Activation may change _forwardHistory; the copy taken before it is put
                        // back afterwards, so the remaining forward entries survive.
                        var forwardHistory = new List<PagePosition>(_forwardHistory);
                        tabPageSet.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                        _forwardHistory = new List<PagePosition>(forwardHistory);
                        // The active workspace's current position is pushed to _backwardHistory
                        // and its entry removed, so the next AddHistoryItem there seeds the table
                        // again.
                        if (_currentTable.TryGetValue(ActiveWorkspaceControl, out var curr))
                        {
                            _backwardHistory.Add(curr);
                        }
                        _currentTable.Remove(ActiveWorkspaceControl);
                    }
                }
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Mirror of Forward: pops the newest back entry and pushes the workspace's current
        /// position onto _forwardHistory instead of _backwardHistory.
        /// </summary>
        public void Backward()
        {
            if (_backwardHistory.Count <= 0)
                return;

            StopSettlingTimers();

            var index = _backwardHistory.Count - 1;
            var pagePosition = _backwardHistory[index];
            _backwardHistory.RemoveAt(index);

            var ws = ((pagePosition.DocumentContext as DocumentContext)?.Tag as PDFTabHeaderControl)?.WorkspaceControl;
            if (ws != null)
            {
                if (_currentTable.TryGetValue(ws, out var curr))
                {
                    _forwardHistory.Add(curr);
                }

                _currentTable[ws] = pagePosition;
                SetView(pagePosition, false, true, true);
            }
            else
            {
                var tabPageSet = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                if (tabPageSet != null)
                {
                    var fileName = pagePosition.DocumentContext.Document.DMSDocument != null ? pagePosition.DocumentContext.Document.DMSDocument.RemoteFilePath : pagePosition.DocumentContext.Document.BaseFileName;
                    var pageIndex = pagePosition.PageIndex;

                    var pageSetItem = tabPageSet.PageSetBEXFile.GetPageSetItem(fileName, pageIndex);
                    if (pageSetItem != null)
                    {
                        // Same save-and-restore of _forwardHistory as in Forward; the current
                        // position then goes onto the restored forward list.
                        var forwardHistory = new List<PagePosition>(_forwardHistory);
                        tabPageSet.PageSetBEXFile.ActivatePageSetItem(pageSetItem);
                        _forwardHistory = new List<PagePosition>(forwardHistory);
                        if (_currentTable.TryGetValue(ActiveWorkspaceControl, out var curr))
                        {
                            _forwardHistory.Add(curr);
                        }
                        _currentTable.Remove(ActiveWorkspaceControl);
                    }
                }
            }

            Redline.Core.RefreshDisplay();
        }

        public bool ContainsBackwardHistory => _backwardHistory.Count > 0;

        public bool ContainsForwardHistory => _forwardHistory.Count > 0;

        /// <summary>
        /// Activates the tab to the left in the active workspace; from the first tab it wraps to
        /// the previous workspace in _workspaces (the last one from index 0) and activates that
        /// workspace's last tab. Example: three workspaces, active at index 0 on its first tab,
        /// moves to the last tab of index 2. If that workspace has no tabs nothing happens; no
        /// further workspace is tried.
        /// </summary>
        public void PreviousDocument()
        {
            var curTabHeader = ActiveWorkspaceControl.ActiveTabHeader;
            var tabs = ActiveWorkspaceControl.TabHeaders;
            // Counts enabled tabs in every workspace; with one or none there is nowhere to move.
            var totalActiveTabCount = _workspaces.Sum(workspace => workspace.TabHeaders.Count(tab => tab.Enabled));

            if (curTabHeader == null || totalActiveTabCount <= 1)
                return;

            var index = tabs.IndexOf(curTabHeader);
            if (index > 0)
            {
                // the active workspace has the tabs
                ActiveWorkspaceControl.ActiveTabHeader = tabs[index - 1];
            }
            else
            {
                // the tab is in a different workspace
                var workspaceCount = _workspaces.Count;
                var currentWorkspaceIndex = _workspaces.IndexOf(ActiveWorkspaceControl);
                var nextWorkspaceControl = currentWorkspaceIndex > 0
                    ? _workspaces[currentWorkspaceIndex - 1]
                    : _workspaces[workspaceCount - 1];

                tabs = nextWorkspaceControl.TabHeaders;
                if (tabs.Count > 0)
                {
                    // Here the workspace is activated before its tab is chosen; NextDocument does
                    // it the other way round.
                    DoActivate(nextWorkspaceControl);
                    nextWorkspaceControl.ActiveTabHeader = tabs[tabs.Count - 1];
                }
            }
        }

        /// <summary>
        /// Mirror of PreviousDocument: moves right within the active workspace, and from its last
        /// tab goes to the first tab of the next workspace in _workspaces, wrapping to index 0.
        /// </summary>
        public void NextDocument()
        {
            var curTabHeader = ActiveWorkspaceControl.ActiveTabHeader;
            var tabs = ActiveWorkspaceControl.TabHeaders;
            var totalActiveTabCount = _workspaces.Sum(x => x.TabHeaders.Count(tab => tab.Enabled));

            if (curTabHeader == null || totalActiveTabCount <= 1)
                return;

            var index = tabs.IndexOf(curTabHeader);
            if (index < ActiveWorkspaceControl.TabHeaders.Count - 1)
            {
                // the active workspace has the tabs
                ActiveWorkspaceControl.ActiveTabHeader = tabs[index + 1];
            }
            else
            {
                // the tab is in a different workspace
                var workspaceCount = _workspaces.Count;
                var currentWorkspaceIndex = _workspaces.IndexOf(ActiveWorkspaceControl);
                var nextWorkspaceControl = currentWorkspaceIndex < workspaceCount - 1
                    ? _workspaces[currentWorkspaceIndex + 1]
                    : _workspaces[0];

                tabs = nextWorkspaceControl.TabHeaders;
                if (tabs.Count > 0)
                {
                    nextWorkspaceControl.ActiveTabHeader = tabs[0];
                    DoActivate(nextWorkspaceControl);
                }
            }
        }

        /// <summary>
        /// Set between OnBeginUserResize and OnEndUserResize.
        /// </summary>
        public bool IsUserResizing { get; private set; }

        /// <summary>
        /// True while any workspace is in the middle of switching tabs.
        /// </summary>
        public bool IsSwitchingTabs => _workspaces.Any(workspace => workspace.IsSwitchingTabs);

        /// <summary>
        /// Stores whether the nav bar may show; visibility changes at once only when the active tab
        /// is a PDF tab, otherwise the value waits for the next UpdateNavBar.
        /// </summary>
        public bool UseNavBar
        {
            get { return _useNavBar; }
            set 
            { 
                _useNavBar = value;

                if (ActiveWorkspaceControl.ActiveTabHeader is PDFTabHeaderControl)
                _pdfNavBar.Visible = value;
            }
        }

        /// <summary>
        /// Root of this window's workspace tree: its single child is either a WorkspaceControl or
        /// the outermost SplitContainer, which GetFirstWorkspace, GetWorkspaceCount and
        /// DocumentsOnDocOpen rely on.
        /// </summary>
        public Control MainFocusControl { get; }

        /// <summary>
        /// How many workspace containers are undocked into windows of their own.
        /// </summary>
        public int GetUndockedContainerCount => _undockedContainers.Count;

        /// <summary>
        /// Flips the orientation of the split container that directly holds the active workspace,
        /// then centres it again with BalanceSplitSingle; outer splits keep their orientation.
        /// </summary>
        public void ToggleSplitOrientation()
        {
            if (!ActiveWorkspaceControl.IsSplit)
                return;

            // Parent is a split panel and Parent.Parent the SplitContainer; anything else here
            // leaves the layout alone.
            var splitContainer = ActiveWorkspaceControl.Parent.Parent as SplitContainer;
            if (splitContainer == null)
                return;

            switch (splitContainer.Orientation)
            {
                case Orientation.Horizontal:
                    splitContainer.Orientation = Orientation.Vertical;
                    break;
                case Orientation.Vertical:
                    splitContainer.Orientation = Orientation.Horizontal;
                    break;
            }

            BalanceSplitSingle(ActiveWorkspaceControl);
        }

        /// <summary>
        /// Puts two documents next to each other: all tabs from splits and undocked windows are
        /// gathered into the first main workspace, both tabs are activated in turn so the second
        /// ends active, and Switch moves that second tab into a new split. Returns false, after the
        /// gathering, when either document has no PDF tab there. View synchronization is switched
        /// on at the end.
        /// </summary>
        public bool ShowSideBySide(Document firstDocument, Document secondDocument)
        {
            UnsplitAll();

            var sourceHeader = ActiveWorkspaceControl.GetTabHeader(firstDocument) as PDFTabHeaderControl;
            var compareHeader = ActiveWorkspaceControl.GetTabHeader(secondDocument) as PDFTabHeaderControl;
            if (sourceHeader == null || compareHeader == null)
                return false;

            ActiveWorkspaceControl.ActiveTabHeader = sourceHeader;
            ActiveWorkspaceControl.ActiveTabHeader = compareHeader;

            // Times only the Switch call; the label records whether it created a split, undid one,
            // both or neither.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            bool didSplit, didUnsplit;
            Switch(out didSplit, out didUnsplit);
            sw.Stop();
            if (ActiveWorkspaceControl.ActiveTabHeader is PDFTabHeaderControl activeHeader)
            {
                var operationType = "CompareWithNoSplitNorUnsplit";
                if (didSplit && didUnsplit)
                    operationType = "CompareWithSplitAndUnsplit";
                else if (didSplit)
                    operationType = "CompareWithSplit";
                else if (didUnsplit)
                    operationType = "CompareWithUnSplit";

                ViewAnalyticsHelper.TrackSplitEventPerformance("Switch", operationType, activeHeader.Document,
                    sw.ElapsedMilliseconds);
            }

            // Enables Keg.SynchronizeViews, which SynchronizeViews checks before syncing canvases.
            Keg.SynchronizeViews = true;
            Redline.Core.RefreshDisplay();

            return true;
        }

        /// <summary>
        /// Splits the active workspace: a SplitContainer takes its place in its parent, the
        /// workspace moves to Panel1 and a new workspace in Panel2 gets the same tab. The new
        /// workspace becomes active, the split is centred and history cleared. Nothing happens when
        /// CanSplit fails, the tab cannot split or the area is too small.
        /// </summary>
        public void DoSplit(Orientation orientation)
        {
            if (!CanSplit())
                return;

            var tabHeader = ActiveWorkspaceControl.ActiveTabHeader;
            if (tabHeader == null)
                return;

            if (!tabHeader.CanSplit)
                return;

            try
            {
                User32.SuspendDrawing(this);

                var oldControl = ActiveWorkspaceControl.Parent;

                switch (orientation)
                {
                    case Orientation.Horizontal:
                        // A horizontal split needs more than 256 pixels of height beyond the
                        // workspace header, plus the nav bar height when splitting at the root.
                        // Example: header 30 and nav bar 40 at the root give a limit of 326, so a
                        // 320-pixel area is refused.
                        var topPadding = (oldControl == MainFocusControl ? _pdfNavBar.Height : 0) + ActiveWorkspaceControl.PanelHeaderHeight;
                        if (oldControl.Height <= 256 + topPadding)
                        {
                            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrViewTooSmallToSplit);
                            return;
                        }

                        break;
                    case Orientation.Vertical:
                        // A vertical split only needs more than 256 pixels of width.
                        if (oldControl.Width <= 256)
                        {
                            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrViewTooSmallToSplit);
                            return;
                        }

                        break;
                }

                // Splitter width 7 matches the one GetSplitWorkspace uses.
                var splitContainer = new SplitContainer
                {
                    Dock = DockStyle.Fill,
                    Orientation = orientation,
                    BorderStyle = BorderStyle.None,
                    SplitterWidth = 7
                };

                // The split container is added before the workspace is removed, so the parent
                // never passes through a state with no child.
                oldControl.Controls.Add(splitContainer);
                oldControl.Controls.Remove(ActiveWorkspaceControl);

                splitContainer.Panel1.Controls.Add(ActiveWorkspaceControl);

                // The new workspace copies the attached state, view parent, cursor and header
                // auto-hide of the one being split, and is appended to _workspaces after it.
                var newWorkspaceControl = new WorkspaceControl(this, _messageManager, _inputManager, _dmsManager, ActiveWorkspaceControl.IsAttached)
                {
                    Dock = DockStyle.Fill
                };

                newWorkspaceControl.SetViewParent(ActiveWorkspaceControl.ViewParent);
                newWorkspaceControl.DocumentCanvas.Cursor = ActiveWorkspaceControl.DocumentCanvas.Cursor;
                _workspaces.Add(newWorkspaceControl);

                splitContainer.Panel2.Controls.Add(newWorkspaceControl);
                newWorkspaceControl.AddTabSilently(tabHeader);

                newWorkspaceControl.AutoHideHeader = Revu.Application.RevuControl.AutoHideTabs;

                // Themes are reapplied so the new split container gets the theme colour.
                ChangeThemes();
                DoActivate(newWorkspaceControl);
                BalanceSplitSingle(ActiveWorkspaceControl);
                ClearHistory();
                LogViewStateAnalytics();
            }
            finally
            {
                User32.ResumeDrawing(this);
                // Runs on every exit path, including the size refusals above, so drawing is never
                // left suspended.
                ActiveWorkspaceControl?.ActiveTabHeader?.DoFocus();
                Redline.Core.DoViewRefreshAllViews();
            }
        }

        /// <summary>
        /// Removes a split by dropping the given workspace (by default the active one): the sibling
        /// panel's content takes the split container's place, and the dropped workspace's tabs move
        /// into a partner workspace. Returns false when the workspace is not split, an unsplit is
        /// already running, or the tree does not have the expected shape.
        /// </summary>
        public bool DoUnsplit(WorkspaceControl workspaceControl = null)
        {
            if (workspaceControl == null)
            {
                workspaceControl = ActiveWorkspaceControl;
            }

            if (!workspaceControl.IsSplit)
                return false;

            if (_isUnsplitting)
                return false;

            // Recorded before anything moves: the partner is activated only if the dropped
            // workspace was the active one.
            var shouldActivate = workspaceControl == ActiveWorkspaceControl;

            try
            {
                _isUnsplitting = true;
                User32.SuspendDrawing(this);

                var splitContainer = workspaceControl.Parent.Parent as SplitContainer;
                if (splitContainer == null)
                    return false;

                // Saves the splitter position as a fraction of this control's width for the next
                // GetSplitWorkspace: distance 600 on a 1200-wide control stores 0.5.
                Keg.StudioDashboardSplitRatio = (float)splitContainer.SplitterDistance / Width;
                var survivingControl = workspaceControl.Parent == splitContainer.Panel1
                    ? splitContainer.Panel2
                    : splitContainer.Panel1;

                var oldControl = splitContainer.Parent;
                if (oldControl == null)
                    return false;

                // Copied first because adding a control to another parent removes it from
                // survivingControl.Controls, which would change the collection under the loop.
                var survivingControlList = new List<Control>();
                foreach (Control control in survivingControl.Controls)
                {
                    survivingControlList.Add(control);
                }

                oldControl.Controls.AddRange(survivingControlList.ToArray());
                oldControl.Controls.Remove(splitContainer);

                // Finds the partner by walking _workspaces backwards from the dropped one,
                // wrapping at the start, until a different workspace with the same ViewParent
                // appears. Example: for [A, B, C] all docked, dropping A starts at C.
                var oldIndex = _workspaces.IndexOf(workspaceControl);
                oldIndex--;
                if (oldIndex < 0)
                {
                    oldIndex = _workspaces.Count - 1;
                }

                var ws = _workspaces[oldIndex];
                while (ws.ViewParent != workspaceControl.ViewParent || ws == workspaceControl)
                {
                    oldIndex--;
                    if (oldIndex < 0)
                    {
                        oldIndex = _workspaces.Count - 1;
                    }

                    ws = _workspaces[oldIndex];
                }

                var sourceTabs = new List<AWorkspaceTabHeaderControl>(ws.TabHeaders);
                var destTabs = new List<AWorkspaceTabHeaderControl>(workspaceControl.TabHeaders);
                var movingActiveTabHeader = workspaceControl.ActiveTabHeader;
                var oldActiveTabHeader = ws.ActiveTabHeader;
                // If the partner already shows the moving active tab's document, that existing tab
                // becomes the one to activate.
                if (movingActiveTabHeader is PDFTabHeaderControl movingActivePDFHeader)
                {
                    foreach (var sourceTab in sourceTabs)
                    {
                        if (sourceTab is PDFTabHeaderControl sourcePDFTab && sourcePDFTab.Document == movingActivePDFHeader.Document)
                        {
                            oldActiveTabHeader = sourcePDFTab;
                            break;
                        }
                    }
                }

                // Tabs leave the dropped workspace before being re-homed; each PDF tab whose
                // document the partner already shows is cleaned up instead of moved, so the
                // partner ends with one tab per document.
                workspaceControl.ClearTabs(false, true);
                foreach (var destTab in destTabs)
                {
                    var repeateRepeat = destTab as PDFTabHeaderControl;
                    var alreadyFound = false;
                    if (repeateRepeat != null)
                    {
                        foreach (var sourceTab in sourceTabs)
                        {
                            var sourcePDFHeader = sourceTab as PDFTabHeaderControl;
                            if (sourcePDFHeader != null && repeateRepeat.Document == sourcePDFHeader.Document)
                            {
                                alreadyFound = true;
                                break;
                            }
                        }
                    }

                    if (alreadyFound)
                    {
                        // disposed the tab header we don't need
                        destTab.Cleanup();
                        continue;
                    }

                    // the source does not have this one, let's keep it
                    ws.AddTabLight(destTab, false);
                    if (destTab == movingActiveTabHeader)
                    {
                        oldActiveTabHeader = destTab;
                    }
                }

                if (shouldActivate)
                {
                    DoActivate(ws);
                }

                // Removed from _workspaces and destroyed only after its tabs found a new home; the
                // empty split container is disposed after that.
                _workspaces.Remove(workspaceControl);
                workspaceControl.Destroy();
                splitContainer.Dispose();

                // Set after all moves, so the partner's final active tab is the moved or matched
                // one rather than whatever AddTabLight left active.
                ws.ActiveTabHeader = oldActiveTabHeader;

                ActiveWorkspaceControl.DocumentView.Focus();
                ClearHistory();
            }
            finally
            {
                User32.ResumeDrawing(this);
                ActiveWorkspaceControl.ActiveTabHeader?.DoFocus();
                // Cleared only in finally, so every exit path allows the next unsplit.
                _isUnsplitting = false;
                ((IRefreshView)Redline.Core).DoViewRefresh(ActiveWorkspaceControl.DocumentView);
            }

            return true;
        }

        /// <summary>
        /// Removes the workspace from _workspaces, destroys it and closes its undocked window;
        /// closing raises FormClosed, which takes the window out of _undockedContainers.
        /// </summary>
        public void CloseUndockedWorkspace(FormUndockedWorkspaceContainer undockedWorkspaceContainer, WorkspaceControl workspaceControl)
        {
            _workspaces.Remove(workspaceControl);
            workspaceControl.Destroy();

            undockedWorkspaceContainer.Close();
        }

        /// <summary>
        /// Cleans up a workspace that has just lost its last tab. A lone workspace in an undocked
        /// window closes that window; a lone docked one stays. A split one is removed as in
        /// DoUnsplit, but with no tabs to move, no partner search, no activation and no history
        /// clearing.
        /// </summary>
        public void DoUnsplitEmpty(WorkspaceControl workspaceControl)
        {
            if (workspaceControl.TabCount > 0)
                return;

            if (_isUnsplitting)
                return;

            if (!workspaceControl.IsSplit)
            {
                if (workspaceControl.ViewParent is FormUndockedWorkspaceContainer form)
                {
                    CloseUndockedWorkspace(form, workspaceControl);
                }
                // The layout is reported even when nothing was closed.
                LogViewStateAnalytics();
                return;
            }

            try
            {
                _isUnsplitting = true;

                var splitContainer = workspaceControl.Parent.Parent as SplitContainer;
                if (splitContainer == null)
                    return;

                Keg.StudioDashboardSplitRatio = (float)splitContainer.SplitterDistance / Width;
                var survivingControl = workspaceControl.Parent == splitContainer.Panel1
                    ? splitContainer.Panel2
                    : splitContainer.Panel1;

                var oldControl = splitContainer.Parent;
                if (oldControl == null)
                    return;

                var survivingControlList = new List<Control>();
                foreach (Control control in survivingControl.Controls)
                {
                    survivingControlList.Add(control);
                }

                oldControl.Controls.AddRange(survivingControlList.ToArray());
                oldControl.Controls.Remove(splitContainer);

                _workspaces.Remove(workspaceControl);
                workspaceControl.Destroy();
                splitContainer.Dispose();
                LogViewStateAnalytics();
            }
            finally
            {
                _isUnsplitting = false;
            }
        }

        /// <summary>
        /// Centres the splitter of the split container that directly holds the workspace. At the
        /// root an odd total panel size is first made even by growing this control by one pixel:
        /// panels of 400 and 401 give 801, the control grows, and the splitter goes to 401.
        /// </summary>
        public void BalanceSplitSingle(WorkspaceControl workspaceControl)
        {
            // Check if the active workspace control is split
            if (!workspaceControl.IsSplit)
                return;

            var splitContainer = workspaceControl.Parent.Parent as SplitContainer;
            if (splitContainer == null)
                return;

            // Only at the root may this control grow; in nested splits an odd total is halved
            // downwards, 801 giving 400.
            var isRoot = splitContainer.Parent == workspaceControl.ViewParent.MainFocusControl;

            // Balance the active workspace controller
            int trueCount = 0;
            switch (splitContainer.Orientation)
            {
                case Orientation.Horizontal:
                    trueCount = splitContainer.Panel1.Height + splitContainer.Panel2.Height;

                    if (isRoot && trueCount % 2 == 1)
                    {
                        Height += 1;
                        ++trueCount;
                    }

                    break;
                case Orientation.Vertical:
                    trueCount = splitContainer.Panel1.Width + splitContainer.Panel2.Width;

                    if (isRoot && trueCount % 2 == 1)
                    {
                        Width += 1;
                        ++trueCount;
                    }

                    break;
            }

            // Math.Round not needed, since C# casts to int, which cuts off the decimal
            splitContainer.SplitterDistance = trueCount / 2;
        }

        /// <summary>
        /// Sizes every split in the active workspace's view container in proportion to the
        /// workspaces on each side, starting at its MainFocusControl, and zoom-fits each
        /// workspace's document on the way.
        /// </summary>
        public void BalanceSplit()
        {
            // Check if the active workspace control is split
            if (!ActiveWorkspaceControl.IsSplit)
                return;

            var container = ActiveWorkspaceControl.ViewParent.MainFocusControl;
            var level = 0;
            BalanceSplitHelper(container, ref level);
        }

        /// <summary>
        /// Visits the tree depth first through containers with exactly one child. For a split,
        /// Panel1's share is its workspace count over the total: one workspace against two gives a
        /// ratio of 1/3, so a 900-pixel total puts the splitter at 300. level is shared by
        /// reference and grows on every visit, so only the first container visited sees 1 and may
        /// grow this control by a pixel.
        /// </summary>
        private void BalanceSplitHelper(Control container, ref int level)
        {
            if (container.Controls.Count != 1)
                return;

            level++;
            var child = container.Controls[0];

            var childContainer = child as SplitContainer;
            if (childContainer != null)
            {
                var workspacesOne = GetWorkspaceCount(childContainer.Panel1);
                var workspacesTwo = GetWorkspaceCount(childContainer.Panel2);
                var ratio = (float)workspacesOne / (workspacesOne + workspacesTwo);

                int trueCount = 0;
                switch (childContainer.Orientation)
                {
                    case Orientation.Horizontal:
                        trueCount = childContainer.Panel1.Height + childContainer.Panel2.Height;

                        if (level == 1 && trueCount % 2 == 1)
                        {
                            Height += 1;
                            ++trueCount;
                        }

                        break;
                    case Orientation.Vertical:
                        trueCount = childContainer.Panel1.Width + childContainer.Panel2.Width;

                        if (level == 1 && trueCount % 2 == 1)
                        {
                            Width += 1;
                            ++trueCount;
                        }

                        break;
                }

                // Math.Round not needed, since C# casts to int, which cuts off the decimal
                childContainer.SplitterDistance = (int)(trueCount * ratio);

                BalanceSplitHelper(childContainer.Panel1, ref level);
                BalanceSplitHelper(childContainer.Panel2, ref level);
            }
            else
            {
                // A leaf workspace gets an automatic zoom-fit, since its size may just have
                // changed.
                var workspace = child as WorkspaceControl;
                if (workspace != null)
                {
                    workspace.DocumentCanvas?.DocumentContext?.ZoomFit(ZoomFitEnu.Auto);
                }
            }
        }
        /// <summary>
        /// Counts workspaces under a panel; a panel with zero or several controls counts as 0.
        /// </summary>
        private static int GetWorkspaceCount(Panel panel)
        {
            int count = 0;
            if (panel.Controls.Count != 1)
                return count;

            var child = panel.Controls[0];
            if (child is WorkspaceControl)
            {
                count++;
            }
            else
            {
                var splitContainer = child as SplitContainer;
                if (splitContainer != null)
                {
                    count += GetWorkspaceCount(splitContainer.Panel1);
                    count += GetWorkspaceCount(splitContainer.Panel2);
                }
            }
            return count;
        }

        /// <summary>
        /// Moves the active tab to the other side of a split. Without a split one is created first
        /// (didSplit) and becomes the target. When the active workspace holds only one tab it is
        /// unsplit instead (didUnsplit), which merges that tab into the partner. Otherwise the tab
        /// is removed, the target activated, and the tab added there.
        /// </summary>
        public void Switch(out bool didSplit, out bool didUnsplit)
        {
            didUnsplit = false;
            didSplit = false;

            if (!CanSwitch())
                return;

            WorkspaceControl createdWorkspace = null;

            // create a new split if necessary
            if (!ActiveWorkspaceControl.IsSplit)
            {
                // GetSplitWorkspace keeps the active workspace in Panel1 here, so the new
                // workspace in Panel2 is the target.
                createdWorkspace = GetSplitWorkspace(false);
                didSplit = true;
            }

            // the only tab in the workspace
            if (ActiveWorkspaceControl.TabHeaders.Count == 1)
            {
                DoUnsplit();
                didUnsplit = true;
            }
            else
            {
                var targetWorkspace = createdWorkspace ?? GetTargetWorkspaceForSwitch();

                var oldTabHeader = ActiveWorkspaceControl.ActiveTabHeader;
                // Do not force a replace here
                // Doing so may result in flickering and other issues
                ActiveWorkspaceControl.RemoveTab(oldTabHeader, true, false, false, false);
                DoActivate(targetWorkspace);
                ActiveWorkspaceControl.AddTabLight(oldTabHeader, true);
            }

            // Only a newly made split is balanced and clears history; moving a tab between
            // existing panes keeps both.
            if (didSplit)
            {
                BalanceSplit();
                ClearHistory();
                ActiveWorkspaceControl.DocumentView.Focus();
            }
        }

        /// <summary>
        /// Activates the first workspace whose tabs are all PDF tabs, which includes an empty
        /// workspace; if every workspace holds some other kind of tab, a new split workspace is
        /// created for the document.
        /// </summary>
        public void SetupToOpenProjectDocument()
        {
            // if Studio workspace or if view split, open new workspace
            // otherwise, open in documentContainer
            var opening = _workspaces.FirstOrDefault(x => x.TabHeaders.All(a => a is PDFTabHeaderControl)) ??
                          GetSplitWorkspace(false);

            DoActivate(opening);
        }

        /// <summary>
        /// Searches workspaces in order for a dashboard tab with the project's ID; throws
        /// OperationFailedException when the view model has no project and returns null when no
        /// workspace has one.
        /// </summary>
        public StudioDashboardTabHeaderControl TryFindExistingStudioDashboardTab(IStudioProjectViewModel projectViewModel)
        {
            if (projectViewModel.Project == null)
            {
                throw new OperationFailedException("Failed to find dashboard, Project is null");
            }

            return _workspaces
                .Select(manager => new
                {
                    manager,
                    tab = manager.GetDashboardTabHeader(projectViewModel.Project.Id.Value)
                })
                .FirstOrDefault(a => a.tab != null)?.tab;
        }

        /// <summary>
        /// Runs on the application's invoker with a blocking Invoke; returns false without touching
        /// the UI when no workspace holds the tab.
        /// </summary>
        public bool TryActivateExistingStudioDashboardTab(StudioDashboardTabHeaderControl dashboardTabHeader)
        {
            var existingMgr = _workspaces.FirstOrDefault(x => x.TabHeaders.Contains(dashboardTabHeader));
            if (existingMgr == null)
                return false;

            Revu.Application.GetInvoker().Invoke(new Action(() =>
            {
                existingMgr.ActiveTabHeader = dashboardTabHeader;
                if (ActiveWorkspaceControl != existingMgr)
                    DoActivate(existingMgr);
            }));  

            return true;
        }

        /// <summary>
        /// Picks where a project dashboard opens: a single workspace that shows something and has
        /// no dashboard yet is split, with the existing view moved to Panel2 and the new workspace,
        /// which takes the dashboard, in Panel1. In every other case the first workspace in
        /// _workspaces receives it.
        /// </summary>
        public StudioDashboardTabHeaderControl SplitOutProjectDashboard(StudioProjectViewModel viewModel)
        {
            var openingWorkspace = _workspaces.Count == 1 && _workspaces.First().TabHeaders.FirstOrDefault(x => x is StudioDashboardTabHeaderControl) == null &&
                                   _workspaces.First().ActiveTabHeader != null
                ? GetSplitWorkspace(true)
                : _workspaces.FirstOrDefault() ?? GetSplitWorkspace(false);

            return openingWorkspace.AddTab(viewModel);
        }

        /// <summary>
        /// Splits the active workspace side by side and returns the new, empty workspace without
        /// activating it. The flag chooses which panel the existing view lands in, and the
        /// _workspaces entries are swapped so the Panel1 workspace keeps the lower index: with [A]
        /// active and A moved to Panel2, the list becomes [N, A].
        /// </summary>
        private WorkspaceControl GetSplitWorkspace(bool moveExistingViewToSecondPanel)
        {
            var oldControl = ActiveWorkspaceControl.Parent;

            var splitContainer = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Vertical,
                BorderStyle = BorderStyle.None,
                SplitterWidth = 7
            };
            // Splitter distance comes from the ratio saved by the last unsplit, applied to the new
            // container's current width.
            splitContainer.SplitterDistance = (int) (Keg.StudioDashboardSplitRatio * splitContainer.Width);

            oldControl.Controls.Add(splitContainer);

            var newWorkspaceControl = new WorkspaceControl(this, _messageManager, _inputManager, _dmsManager, ActiveWorkspaceControl.IsAttached)
            {
                Dock = DockStyle.Fill,
            };

            newWorkspaceControl.SetViewParent(ActiveWorkspaceControl.ViewParent);
            _workspaces.Add(newWorkspaceControl);

            // keeps track of the tab to the right in docking dashboard view
            var newWorkspaceIndex = _workspaces.IndexOf(newWorkspaceControl);
            var oldWorkspaceIndex = _workspaces.IndexOf(ActiveWorkspaceControl);
            var panel1Control = moveExistingViewToSecondPanel ? newWorkspaceControl : ActiveWorkspaceControl;
            var panel2Control = moveExistingViewToSecondPanel ? ActiveWorkspaceControl : newWorkspaceControl;
            _workspaces[oldWorkspaceIndex] = panel1Control;
            _workspaces[newWorkspaceIndex] = panel2Control;

            oldControl.Controls.Remove(ActiveWorkspaceControl);
            splitContainer.Panel1.Controls.Add(panel1Control);
            splitContainer.Panel2.Controls.Add(panel2Control);
            newWorkspaceControl.AutoHideHeader = Revu.Application.RevuControl.AutoHideTabs;

            LogViewStateAnalytics();

            ChangeThemes();
            return newWorkspaceControl;
        }

        /// <summary>
        /// Returns null when the active workspace is not split. Otherwise walks _workspaces
        /// backwards from the active one, wrapping at the start, to the first other workspace with
        /// the same ViewParent; the loop has no other exit, so such a workspace must exist.
        /// </summary>
        private WorkspaceControl GetTargetWorkspaceForSwitch()
        {
            if (ActiveWorkspaceControl.IsSplit)
            {
                // bring over a PDF doc to activeWorkspace, anchor old PDF doc
                var oldIndex = _workspaces.IndexOf(ActiveWorkspaceControl);
                oldIndex--;
                if (oldIndex < 0)
                {
                    oldIndex = _workspaces.Count - 1;
                }

                var ws = _workspaces[oldIndex];
                while (ws.ViewParent != ActiveWorkspaceControl.ViewParent || ws == ActiveWorkspaceControl)
                {
                    oldIndex--;
                    if (oldIndex < 0)
                    {
                        oldIndex = _workspaces.Count - 1;
                    }

                    ws = _workspaces[oldIndex];
                }

                return ws;
            }

            return null;
        }

        /// <summary>
        /// Public entry point for SetView.
        /// </summary>
        public void GoToPagePosition(PagePosition pagePosition, bool following, bool activate, bool focus)
        {
            SetView(pagePosition, following, activate, focus);
        }

        /// <summary>
        /// Brings a stored position back on screen: activates the workspace owning the context's
        /// tab, applies the position, and switches to that tab when activating or following. A full
        /// view refresh is used when the workspace or tab changed or the position cannot use a
        /// light refresh; otherwise only the canvas gets a light refresh.
        /// </summary>
        private void SetView(PagePosition pagePosition, bool following, bool activate, bool focus)
        {
            var documentContext = pagePosition.DocumentContext as DocumentContext;
            var tabHeader = documentContext?.Tag as PDFTabHeaderControl;
            var workspaceControl = tabHeader?.WorkspaceControl;

            // Positions whose view is gone (no PDF tab or no workspace) are ignored.
            if (workspaceControl == null)
                return;

            bool needFresh;
            var succeed = DoActivate(workspaceControl);
            if (succeed || !pagePosition.CanLightRefresh)
                needFresh = true;
            else
                needFresh = false;

            documentContext.ApplyPagePosition(pagePosition, following);
            if (activate || following)
            {
                if (workspaceControl.ActiveTabHeader != tabHeader)
                {
                    if (!focus)
                    {
                        // When the caller does not want focus, the workspace is told to skip
                        // focusing the document during the tab change.
                        workspaceControl.SkipDocumentFocus = true;
                    }
                    workspaceControl.ActiveTabHeader = tabHeader;
                    needFresh = true;
                }
            }

            if (needFresh)
            {
                ((IRefreshView)Redline.Core).DoViewRefresh(documentContext.DocumentView);
            }
            else
            {
                (documentContext.DocumentCanvas as DocumentCanvas)?.LightRefresh();
            }
        }

        /// <summary>
        /// Closes one document view. When the document is open in more than one workspace, only
        /// this workspace's tab goes, after its history entries are dropped, and the removal is
        /// timed. Otherwise the user is asked through CheckClosingFiles and the whole document is
        /// closed; no duration is reported then.
        /// </summary>
        private void Close(WorkspaceControl manager, Document document, out bool unsplitOccurred, out long? durationOfTabRemoveInMilliseconds)
        {
            durationOfTabRemoveInMilliseconds = null;
            unsplitOccurred = false;
            var tabHeaderControl = manager.GetTabHeader(document);
            var workspaceCount = _workspaces.Count;
            if ((workspaceCount > 1) && (GetOpenViewCount(document) > 1) && tabHeaderControl is PDFTabHeaderControl)
            {
                ProcessHistoryClose(manager, (tabHeaderControl as PDFTabHeaderControl).DocumentContext);
                var sw = new Stopwatch();
                sw.Start();
                // The result tells whether the removal unsplit the workspace; !DocumentOpenInPlace
                // is passed as DocumentsOnDocClose does.
                unsplitOccurred = manager.RemoveTab(document, !DocumentOpenInPlace, true, false);
                sw.Stop();
                durationOfTabRemoveInMilliseconds = sw.ElapsedMilliseconds;
            }
            else
            {
                if (Revu.Application.CheckClosingFiles(false, new List<Document> { document }, true))
                {
                    PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(document);
                    _documents.Close(document, false, false, false);
                }
            }
        }

        /// <summary>
        /// Closes every tab of the active workspace except the active one. Documents are closed as
        /// a batch after one CheckClosingFiles prompt; headers are only removed from this
        /// workspace. When split, a PDF document also shown elsewhere loses only this tab; unsplit,
        /// every PDF document is closed. Package documents are always closed, other tab kinds
        /// always just removed, and a refused prompt stops everything.
        /// </summary>
        public void CloseOther()
        {
            var workspaceControl = ActiveWorkspaceControl;
            var activeTab = workspaceControl.ActiveTabHeader;

            var tabsToClose = new List<Document>();
            var headersToClose = new List<AWorkspaceTabHeaderControl>();
            if (ActiveWorkspaceControl.IsSplit)
            {
                foreach (var tabHeader in workspaceControl.TabHeaders)
                {
                    if (tabHeader != activeTab)
                    {
                        var repeatTestOne = tabHeader as PDFTabHeaderControl;
                        if (repeatTestOne != null)
                        {
                            var document = repeatTestOne.Document;
                            if (GetOpenViewCount(document) > 1)
                            {
                                headersToClose.Add(repeatTestOne);
                            }
                            else
                            {
                                tabsToClose.Add(document);
                            }
                        }
                        else
                        {
                            var targetTabHeader = tabHeader as PDFPackageTabHeaderControl;
                            if (targetTabHeader != null)
                            {
                                tabsToClose.Add(targetTabHeader.Document);
                            }
                            else
                            {
                                headersToClose.Add(tabHeader);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var tabHeader in workspaceControl.TabHeaders)
                {
                    if (tabHeader != activeTab)
                    {
                        var repeater = tabHeader as PDFTabHeaderControl;
                        if (repeater != null)
                        {
                            tabsToClose.Add(repeater.Document);
                        }
                        else
                        {
                            var targetTabHeader = tabHeader as PDFPackageTabHeaderControl;
                            if (targetTabHeader != null)
                            {
                                tabsToClose.Add(targetTabHeader.Document);
                            }
                            else
                            {
                                headersToClose.Add(tabHeader);
                            }
                        }
                    }
                }
            }

            var shouldClose = true;

            if (tabsToClose.Count > 0)
            {
                if (Revu.Application.CheckClosingFiles(false, tabsToClose, true))
                {
                    foreach (var document in tabsToClose)
                    {
                        _documents.Close(document, false, false, false);
                    }
                }
                else
                {
                    shouldClose = false;
                }
            }

            if (!shouldClose)
                return;
            
            foreach (var tabHeader in headersToClose)
            {
                if (tabHeader is PDFTabHeaderControl castedTabHeader)
                {
                    ProcessHistoryClose(workspaceControl, castedTabHeader.DocumentContext);
                    workspaceControl.RemoveTab(castedTabHeader.Document, true, true, false);
                }
                else
                {
                    workspaceControl.RemoveTab(tabHeader, true, true, false, false);
                }
            }
        }

        /// <summary>
        /// Counts workspaces, docked or undocked, that have a tab for the document.
        /// </summary>
        public int GetOpenViewCount(Document document)
        {
            int count = 0;
            foreach (var workspace in _workspaces)
            {
                if (workspace.GetTabHeader(document) != null)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Counts leaf workspaces under a view container's MainFocusControl: 0 with no child, 1
        /// when the child is not a split, otherwise the split tree's leaves.
        /// </summary>
        public int GetWorkspaceCount(IViewContainer container)
        {
            var control = container.MainFocusControl;
            if (control.Controls.Count <= 0)
                return 0;

            var splitContainer = control.Controls[0] as SplitContainer;
            if (splitContainer != null)
                return GetWorkspaceCount(splitContainer);

            return 1;
        }

        /// <summary>
        /// Counts leaves of a split tree; each panel's first control is read without a check, so
        /// every panel must hold a control. Example: a workspace in Panel1 and a split of two
        /// workspaces in Panel2 give 3.
        /// </summary>
        private static int GetWorkspaceCount(SplitContainer rootSplitContainer)
        {
            int count = 0;
            var splitContainer1 = rootSplitContainer.Panel1.Controls[0] as SplitContainer;
            if (splitContainer1 != null)
            {
                count += GetWorkspaceCount(splitContainer1);
            }
            else
            {
                count++;
            }

            var splitContainer2 = rootSplitContainer.Panel2.Controls[0] as SplitContainer;
            if (splitContainer2 != null)
            {
                count += GetWorkspaceCount(splitContainer2);
            }
            else
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Closes the document's view in the active workspace.
        /// </summary>
        public void Close(Document document)
        {
            Close(ActiveWorkspaceControl, document, out _, out _);
        }

        /// <summary>
        /// Closes a tab by kind: PDF and package tabs go through the document close above and
        /// report timing when only the view was removed; other tabs are removed from their own
        /// workspace if it still lists them.
        /// </summary>
        public void Close(AWorkspaceTabHeaderControl tabHeader)
        {
            var activeWorkspaceControl = tabHeader.WorkspaceControl;
            var pdfTabHeader = tabHeader as PDFTabHeaderControl;
            if (pdfTabHeader != null)
            {
                bool unsplitOccured;
                long? durationInMilliseconds;
                Close(activeWorkspaceControl, pdfTabHeader.Document, out unsplitOccured, out durationInMilliseconds);
                if (durationInMilliseconds != null)
                {
                    DocumentAnalyticsHelper.GetDocumentId(pdfTabHeader.Document);
                    var operationType = unsplitOccured ? "PDFDocWithUnsplit" : "PDFDocNoUnsplit";
                    ViewAnalyticsHelper.TrackSplitEventPerformance("TabClosed", operationType, pdfTabHeader.Document, durationInMilliseconds.Value);
                }
            }
            else
            {
                var packageTabHeader = tabHeader as PDFPackageTabHeaderControl;
                if (packageTabHeader != null)
                {
                    bool unsplitOccured;
                    long? durationInMilliseconds;
                    Close(activeWorkspaceControl, packageTabHeader.Document, out unsplitOccured, out durationInMilliseconds);
                    if (durationInMilliseconds != null)
                    {
                        var operationType = unsplitOccured ? "PackageWithUnsplit" : "PackageNoUnsplit";
                        ViewAnalyticsHelper.TrackSplitEventPerformance("TabClosed", operationType, packageTabHeader.Document, durationInMilliseconds.Value);
                    }
                }
                else
                {
                    var tabHeaders = activeWorkspaceControl.TabHeaders;
                    if (!tabHeaders.Contains(tabHeader))
                    {
                        return;
                    }
                    activeWorkspaceControl.RemoveTab(tabHeader, true, true, false, false);
                }
            }
        }

        /// <summary>
        /// Gathers all tabs into one workspace first, then closes them over a copied array, since
        /// each close changes TabHeaders.
        /// </summary>
        public void CloseAll()
        {
            UnsplitAll();
            foreach (var tabHeader in ActiveWorkspaceControl.TabHeaders.ToArray())
            {
                Close(tabHeader);
            }
        }

        /// <summary>
        /// Gathers every tab into the first workspace of the main window: each undocked window has
        /// its splits collapsed and its tabs moved across, then the main window's own splits are
        /// collapsed. Each collapse repeats DoUnsplit on a first workspace until it is no longer
        /// split.
        /// </summary>
        private void UnsplitAll()
        {
            var firstWorkspace = GetFirstWorkspace(MainFocusControl);

            // Walking from the end keeps indices valid if a window leaves _undockedContainers
            // during the loop.
            for (var i = _undockedContainers.Count - 1; i >= 0; i--)
            {
                var workspace = GetFirstWorkspace(_undockedContainers[i].MainFocusControl);
                if (workspace != null)
                {
                    // Activated first, so DoUnsplit merges within that window and the tab loop
                    // below reads the right ActiveWorkspaceControl.
                    DoActivate(workspace);
                    while (workspace.IsSplit)
                    {
                        DoUnsplit(workspace);
                    }

                    foreach (var tabHeaderControl in ActiveWorkspaceControl.TabHeaders.ToArray())
                    {
                        ActiveWorkspaceControl.RemoveTab(tabHeaderControl, false, false, false, false);
                        firstWorkspace.AddTabLight(tabHeaderControl, false);
                    }
                }
            }

            DoActivate(firstWorkspace);
            while (firstWorkspace.IsSplit)
            {
                DoUnsplit(firstWorkspace);
            }
        }

        /// <summary>
        /// Returns the top-left workspace of a tree by following Panel1 down; the parent must have
        /// a child control.
        /// </summary>
        private static WorkspaceControl GetFirstWorkspace(Control parent)
        {
            var container = parent.Controls[0];

            var workspace = container as WorkspaceControl;
            if (workspace != null)
                return workspace;

            var splitContainer = container as SplitContainer;
            if (splitContainer != null)
                return ProcessGetFirstWorkspace(splitContainer);

            return null;
        }

        private static WorkspaceControl ProcessGetFirstWorkspace(SplitContainer rootSplitContainer)
        {
            var container = rootSplitContainer.Panel1.Controls[0];

            var workspace = container as WorkspaceControl;
            if (workspace != null)
                return workspace;

            var splitContainer = container as SplitContainer;
            if (splitContainer != null)
                return ProcessGetFirstWorkspace(splitContainer);

            return null;
        }

        /// <summary>
        /// Makes the given workspace active and notifies the core in this order:
        /// before-view-switch, before-context-switch, the swap and presentation model, header
        /// repaint and focus, view switch, context switch, package switch, nav bar. Returns false
        /// and does nothing when the workspace is already active; the time taken goes to analytics.
        /// </summary>
        public bool DoActivate(WorkspaceControl workspaceControl)
        {
            if (workspaceControl == ActiveWorkspaceControl)
                return false;

            var oldWorkspaceControl = ActiveWorkspaceControl;
            // Contexts come only from PDF tabs; other tab kinds give null here.
            var oldDocumentContext = (oldWorkspaceControl?.ActiveTabHeader as PDFTabHeaderControl)?.DocumentContext;
            var newDocumentContext = (workspaceControl.ActiveTabHeader as PDFTabHeaderControl)?.DocumentContext;

            // Note: Currently, we only allow active if it's a PDF tab header, because that's the only time a
            // context switch happens.
            if (ActiveWorkspaceControl?.ActiveTabHeader is PDFTabHeaderControl)
            {
                Redline.Core.DoBeforeViewSwitch(ActiveWorkspaceControl.DocumentView);
            }

            var sw = Stopwatch.StartNew();

            // Skipped when neither side has a document context, unless a document close is
            // running.
            if ((oldDocumentContext != null || _isClosingDocument) || newDocumentContext != null)
            {
                Redline.Core.DoBeforeDocumentContextSwitch(oldDocumentContext, newDocumentContext);
            }

            ActiveWorkspaceControl = workspaceControl;
            // The presentation model is the new PDF context's model, else the tab header when it
            // implements IPresentationContextModel, else null.
            Redline.Core.RevuContextModel.ActivePresentationContextModel = newDocumentContext?.DocumentContextModel as IPresentationContextModel ?? workspaceControl.ActiveTabHeader as IPresentationContextModel;

            // Notify the documents to see if they need to update their highlight.
            if (oldWorkspaceControl != null)
            {
                oldWorkspaceControl.InvalidateHeaders();
            }

            ActiveWorkspaceControl.InvalidateHeaders();
            ActiveWorkspaceControl.ActiveTabHeader?.DoFocus();

            // Some things are only changed when the view actually changed. (Opposed to when two documents gets opened
            // simultaneously, for example).
            if (newDocumentContext != oldDocumentContext)
            {
                Redline.Core.DoViewSwitch(ActiveWorkspaceControl.DocumentView);
            }

            // We don't have a document to switch on immediately.
            if ((oldDocumentContext != null || _isClosingDocument) || newDocumentContext != null)
            {
                Redline.Core.DoDocumentContextSwitch(newDocumentContext);
            }

            if (ActiveWorkspaceControl.ActiveTabHeader is PDFPackageTabHeaderControl doc)
            {
                Redline.Core.DoPackageDocumentSwitch(doc.Document.PackageDocument);
            }

            // Needs to be after document switch, so document context is properly recorded
            if (ActiveWorkspaceControl.ActiveTabHeader != null)
            {
                UpdateNavBar(ActiveWorkspaceControl.ActiveTabHeader);
            }

            sw.Stop();

            ViewAnalyticsHelper.TrackContextSwitchEventPerformance(oldDocumentContext?.Document, newDocumentContext?.Document, sw.ElapsedMilliseconds);

            return true;
        }

        /// <summary>
        /// False when there is no split and at most one tab, or when the switch target already
        /// shows the active PDF tab's document, since the move would put a second tab of that
        /// document in the target.
        /// </summary>
        public bool CanSwitch()
        {
            if (!ActiveWorkspaceControl.IsSplit && ActiveWorkspaceControl.TabHeaders.Count <= 1)
                return false;

            var targetWorkspace = GetTargetWorkspaceForSwitch();
            if (targetWorkspace != null)
            {
                // we check whether the document we are about to switch to is closing
                var tabHeaderToSwitch = ActiveWorkspaceControl.ActiveTabHeader as PDFTabHeaderControl;
                if (tabHeaderToSwitch != null)
                {
                    foreach (var openTab in targetWorkspace.TabHeaders)
                    {
                        if ((openTab as PDFTabHeaderControl)?.Document == tabHeaderToSwitch.Document)
                            return false;
                    }
                }
            }
            
            return true;

        }

        /// <summary>
        /// A view container holds at most 16 workspaces; the active workspace also needs an active
        /// tab that allows splitting.
        /// </summary>
        public bool CanSplit()
        {
            // Check that we don't surpass the maximum workspaces
            var container = ActiveWorkspaceControl.ViewParent;
            if (GetWorkspaceCount(container) >= 16)
                return false;

            // Check if any documents are open
            var activeTab = ActiveWorkspaceControl.ActiveTabHeader;
            if (activeTab == null)
                return false;

            if (!activeTab.CanSplit)
                return false;

            return true;
        }

        /// <summary>
        /// Makes the active PDF tab of every other workspace follow the given canvas. Runs only
        /// with more than one workspace, the setting on, the wheel manager allowing it, and the
        /// canvas being the core's active one, so other canvases never drive the sync. The mode
        /// flag is true for the Auto mode.
        /// </summary>
        public void SynchronizeViews(DocumentCanvas documentCanvas)
        {
            if (_workspaces.Count <= 1 || !Keg.SynchronizeViews)
                return;

            if (Revu.Application.WheelManager != null)
            {
                if (!Revu.Application.WheelManager.SyncAllowed)
                    return;
            }

            var source = documentCanvas.DocumentContext;
            if (source == null)
                return;

            if (documentCanvas != Redline.Core.ActiveDocumentCanvas)
                return;

            var mode = Keg.SynchronizeViewsMode == SynchronizeViewsModeEnum.Auto;

            foreach (var workspaceControl in _workspaces)
            {
                if (workspaceControl.DocumentCanvas == documentCanvas)
                    continue;

                var pdfTabHeader = workspaceControl.ActiveTabHeader as PDFTabHeaderControl;
                if (pdfTabHeader != null)
                {
                    pdfTabHeader.DocumentContext.SynchronizeWith(source, mode);
                    workspaceControl.DocumentCanvas.DoViewRefresh(GraphicsUtil.RefreshFlags.Annotations);
                }
            }
        }

        /// <summary>
        /// Applies the scrollbar preferences to every workspace's view; full screen hides both bars
        /// whatever the preferences say. Each property is written only when it differs from the
        /// wanted value.
        /// </summary>
        public void UpdateScrollbarSettings()
        {
            var hScrollBar = Keg.HorizontalScrollbar;
            var vScrollBar = Keg.VerticalScrollbar;
            var vScrollBarOnLeft = Keg.ShowVerticalScrollbarOnLeft;

            foreach (var workspaceControl in _workspaces)
            {
                var documentView = workspaceControl.DocumentView;

                if (Revu.Application.ProfileManager.FullScreen)
                {
                    documentView.HScrollBarPanelVisible = false;
                    documentView.VScrollBarVisible = false;
                }
                else
                {
                    if (documentView.HScrollBarPanelVisible != hScrollBar)
                    {
                        documentView.HScrollBarPanelVisible = hScrollBar;
                    }

                    if (documentView.VScrollBarVisible != vScrollBar)
                        documentView.VScrollBarVisible = vScrollBar;
                    
                    if (documentView.VScrollBarOnLeft != vScrollBarOnLeft)
                        documentView.SetVScrollbarSide(vScrollBarOnLeft);
                }
            }
        }

        /// <summary>
        /// Freezes navigation around the active PDF tab: in its workspace every other tab header is
        /// disabled, and every other workspace is disabled whole. Nothing changes when the active
        /// tab is not a PDF tab; EnableAllTabHeaders undoes both.
        /// </summary>
        public void DisableNonActiveTabHeaders()
        {
            var activePDFHeader = ActiveWorkspaceControl?.ActiveTabHeader as PDFTabHeaderControl;
            if (activePDFHeader != null)
            {
                foreach (var workspace in _workspaces)
                {
                    if (workspace.TabHeaders.Contains(activePDFHeader))
                    {
                        foreach (var tabHeader in workspace.TabHeaders)
                            if (tabHeader != activePDFHeader)
                                tabHeader.Enabled = false;
                    }
                    else
                        workspace.Enabled = false;
                }
            }
        }

        public void EnableAllTabHeaders()
        {
            foreach (var workspace in _workspaces)
            {
                workspace.Enabled = true;

                foreach (var tabHeader in workspace.TabHeaders)
                    tabHeader.Enabled = true;
            }
        }

        /// <summary>
        /// Removes a closed document from the whole layout, re-queuing itself with BeginInvoke when
        /// off the UI thread. It iterates a copy of _workspaces because removing tabs and
        /// unsplitting change the list. Emptied workspaces are then unsplit or closed unless
        /// open-in-place is on, the first workspace is activated if the active one emptied, and the
        /// panel is hidden when the main window keeps one empty workspace.
        /// </summary>
        private void DocumentsOnDocClose(Document document)
        {
            var invoker = Redline.Core.GetInvoker();
            if (invoker.InvokeRequired)
            {
                invoker.BeginInvoke(new Action<Document>(DocumentsOnDocClose), document);
                return;
            }

            try
            {
                _isClosingDocument = true;

                var workspaces = _workspaces.ToList();

                foreach (var workspaceControl in workspaces)
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    // Timed per workspace; the result tells whether the removal unsplit that
                    // workspace.
                    var shouldBreak = workspaceControl.RemoveTab(document, !DocumentOpenInPlace, true, false);
                    sw.Stop();
                    var operationType = shouldBreak ? "WithUnsplit" : "NoUnsplit";
                    ViewAnalyticsHelper.TrackSplitEventPerformance("DocumentClosed", operationType, document, sw.ElapsedMilliseconds);
                    workspaceControl.DocumentCanvas.ProcessDocClose(document);
                }

                var shouldActivate = false;
                foreach (var workspaceControl in workspaces)
                {
                    if (workspaceControl.TabCount == 0 && !_documentOpenInPlace)
                    {
                        if (workspaceControl == ActiveWorkspaceControl)
                        {
                            shouldActivate = true;
                        }

                        DoUnsplitEmpty(workspaceControl);
                    }
                }

                var nonUndockedWorkspaces = new List<WorkspaceControl>();
                foreach (var ws in _workspaces)
                {
                    if (ws.ViewParent is FormUndockedWorkspaceContainer)
                        continue;

                    nonUndockedWorkspaces.Add(ws);
                }

                if (shouldActivate)
                {
                    // Index 0 after the cleanup, which may be a different workspace than before
                    // it.
                    DoActivate(_workspaces[0]);
                }

                if (nonUndockedWorkspaces.Count == 1 && nonUndockedWorkspaces[0].TabHeaders.Count == 0)
                {
                    HidePanelMain(nonUndockedWorkspaces[0]);
                }

                Redline.Core.RefreshDisplay();

                DockTabPageSet pageSetTab = null;
                if (Redline.Core.DockTabs.IsLoaded("Sets"))
                {
                    pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
                }

                // Outside a page set the document's history entries are dropped; inside one only
                // forward history is cleared, so Backward can still reach the document's pages
                // through the page set.
                if (pageSetTab == null || !pageSetTab.IsInPageSet(document))
                {
                    // remove all pages from this document
                    ProcessHistoryClose(document);
                    StopSettlingTimers();
                }
                else
                {
                    _forwardHistory.Clear();
                }
            }
            finally
            {
                _isClosingDocument = false;
            }
        }

        /// <summary>
        /// Tidies up after one tab header closed. Skipped during application close and while
        /// DocumentsOnDocClose runs, which cleans up itself. An emptied, unsplit undocked workspace
        /// closes its window, handing activation elsewhere first; an emptied split workspace is
        /// unsplit and reported through unsplitOccurred. The panel is hidden when the only docked
        /// workspace is empty, unless the tab was in an undocked window.
        /// </summary>
        public void ProcessTabClosed(AWorkspaceTabHeaderControl tabHeader, out bool unsplitOccurred)
        {
            unsplitOccurred = false;
            if (Redline.Core.Closing || _isClosingDocument)
                return;

            if (tabHeader.WorkspaceControl.TabCount == 0)
            {
                // Closing by tab header shouldn't happen for empty workspaces because the close button does not show up
                if (!tabHeader.WorkspaceControl.IsSplit)
                {
                    if (tabHeader.WorkspaceControl.ViewParent is FormUndockedWorkspaceContainer form)
                    {
                        if (tabHeader.WorkspaceControl == ActiveWorkspaceControl)
                        {
                            DoActivate(_workspaces.First(ws => ws != ActiveWorkspaceControl));
                        }

                        CloseUndockedWorkspace(form, tabHeader.WorkspaceControl);
                        return;
                    }
                }
                else
                {
                    DoUnsplit(tabHeader.WorkspaceControl);
                    unsplitOccurred = true;
                }
            }

            var nonUndockedWorkspaces = new List<WorkspaceControl>();
            foreach (var ws in _workspaces)
            {
                if (ws.ViewParent is FormUndockedWorkspaceContainer)
                    continue;

                nonUndockedWorkspaces.Add(ws);
            }

            if (nonUndockedWorkspaces.Count == 1 && nonUndockedWorkspaces[0].TabHeaders.Count == 0 &&
                !(tabHeader.WorkspaceControl.ViewParent is FormUndockedWorkspaceContainer))
            {
                HidePanelMain(nonUndockedWorkspaces[0]);
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Adds a tab for a newly opened document on the UI thread, blocking the caller until done,
        /// with core refreshes suspended. The target is the active workspace, unless the main
        /// window's unsplit workspace is hidden, in which case it is shown and used. Placement
        /// tries the page-set rules, then open-in-place, then a plain AddTab.
        /// </summary>
        private void DocumentsOnDocOpen(Document document, bool shouldFocus)
        {
            Redline.Core.GetInvoker().Invoke(new Action(() =>
            {
                DocumentCanvas documentCanvasToRefresh = null;

                try
                {
                    Redline.Core.DoSuspendRefresh();

                    var workspacedToOpen = ActiveWorkspaceControl;
                    if ((MainFocusControl.Controls[0] is WorkspaceControl ws) && !ws.Visible)
                    {
                        // workspace exists but isn't visible. In that case, just show it.
                        ShowPanelMain();
                        workspacedToOpen = ws;
                    }

                    workspacedToOpen.SkipDocumentFocus = !shouldFocus;
                    documentCanvasToRefresh = workspacedToOpen.DocumentCanvas;
                    if (!AddPageSetDocumentTab(document) &&
                        !AddOpenInPlaceFeatureDocumentTab(document))
                    {
                        workspacedToOpen.AddTab(document);
                    }

                    // The document is activated unless Ctrl is held while the workspace has other
                    // tabs, and never when the workspace is set to skip activating this document.
                    if (!_inputManager.CTRLDown || workspacedToOpen.TabHeaders.Count == 1)
                    {
                        if (document != workspacedToOpen.SkipDocumentActivation)
                        {
                            ((IActiveDataOLD)Redline.Core).ActivateDocument(document);
                        }
                    }

                    if (workspacedToOpen != ActiveWorkspaceControl)
                    {
                        DoActivate(workspacedToOpen);
                    }
                }
                finally
                {
                    ((IRefreshView)Redline.Core).DoViewRefresh(documentCanvasToRefresh?.DocumentView);
                    // Resumes refresh after the single view refresh above, even when adding the
                    // tab threw.
                    Redline.Core.DoResumeRefresh();
                }
            }));
        }

        /// <summary>
        /// With open-in-place on, replaces the active PDF tab by the new document at the same
        /// position, but only when the current document is open, unmodified and not editable
        /// through the DMS. Returns false so the caller adds a normal tab, including when the
        /// replacement throws. Header updates stay suspended during the close and insert.
        /// </summary>
        private bool AddOpenInPlaceFeatureDocumentTab(Document document)
        {
            if (!_documentOpenInPlace)
            {
                return false;
            }

            var pdfControl = ActiveWorkspaceControl.ActiveTabHeader as PDFTabHeaderControl;
            var curDocument = pdfControl?.Document;
            if (curDocument == null ||
                curDocument.IsClosed || 
                curDocument.IsDirty ||
                curDocument.DMSDocument != null && curDocument.DMSDocument.CanEdit(false))
            {
                return false;
            }

            try
            {
                ActiveWorkspaceControl.SuspendUpdateHeaders();

                // Index in the shown list; -1 becomes 0, so the new tab goes to the front.
                var index = ActiveWorkspaceControl.TabHeadersShowList.IndexOf(pdfControl);
                Close(pdfControl);
                ActiveWorkspaceControl.InsertTab(document, Math.Max(index, 0));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ActiveWorkspaceControl.ResumeUpdateHeaders();
            }

            return true;
        }

        /// <summary>
        /// Applies the page-set open preference to documents in the loaded page set: open in place
        /// over a clean page-set tab, a new tab at the end, or a new tab at the front. Returns
        /// false when the page set tab is not loaded, the document is not in it, or open-in-place
        /// finds no tab to use.
        /// </summary>
        private bool AddPageSetDocumentTab(Document document)
        {
            DockTabPageSet pageSetTab = null;
            if (Redline.Core.DockTabs.IsLoaded("Sets"))
            {
                pageSetTab = Redline.Core.DockTabs["Sets"] as DockTabPageSet;
            }

            if (pageSetTab == null || !pageSetTab.IsInPageSet(document))
            {
                return false;
            }

            switch (WinPreferences.Keg.PageSetOpenDocumentOption)
            {
                case WinPreferences.OpenDocumentsEnum.OpenInPlace:
                {
                    // Tabs eligible for replacement: open, unmodified, not DMS-editable and part
                    // of the page set.
                    bool Predicate(PDFTabHeaderControl tab) => ((tab.Document != null) && !tab.Document.IsClosed &&
                         !tab.Document.IsDirty) && ((tab.Document.DMSDocument == null) ||
                                                    !tab.Document.DMSDocument.CanEdit(false)) &&
                                                    pageSetTab.IsInPageSet(tab.Document);

                    // The replaced tab is closed only if the page-set file allows closing
                    // documents and closing them on activate.
                    var shouldClosePrevious = pageSetTab.PageSetBEXFile != null && pageSetTab.PageSetBEXFile.CanCloseDocuments &&
                                              pageSetTab.PageSetBEXFile.CanCloseDocumentsOnActivate;

                    return FindTabIndexAndInsert(_workspaces, document, Predicate, shouldClosePrevious);
                 }
                case WinPreferences.OpenDocumentsEnum.NewTab:
                    ActiveWorkspaceControl.AddTab(document);
                    return true;
                case WinPreferences.OpenDocumentsEnum.NewTabInFront:
                    ActiveWorkspaceControl.InsertTab(document, 0);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the first workspace, in order, with a tab matching the condition, activates that
        /// workspace and tab, and inserts the document at that tab's position in the shown list.
        /// The old tab is closed afterwards when asked. Returns false when no tab matches or an
        /// exception is thrown.
        /// </summary>
        private bool FindTabIndexAndInsert(IEnumerable<WorkspaceControl> workspacesToSearch,
            Document document, Func<PDFTabHeaderControl, bool> searchCondition, bool shouldClosePrevious)
        {
            var preformSearch = workspacesToSearch.Select(workspace =>
                {
                    var tab = workspace.TabHeaders?.OfType<PDFTabHeaderControl>().FirstOrDefault(candidate => searchCondition(candidate));
                    return new { workspace, tabHeader = tab, tabDocument = tab?.Document };
                })
                .FirstOrDefault(searchResult => searchResult.tabDocument != null);

            if (preformSearch == null)
                return false;

            if (ActiveWorkspaceControl != preformSearch.workspace)
            {
                DoActivate(preformSearch.workspace);
            }

            if (ActiveWorkspaceControl.ActiveTabHeader != preformSearch.tabHeader)
            {
                preformSearch.workspace.ActiveTabHeader = preformSearch.tabHeader;
            }

            try
            {
                // Suspend the header updates while we insert and close the tab
                // to minimize flicker
                ActiveWorkspaceControl.SuspendUpdateHeaders();

                var index = ActiveWorkspaceControl.TabHeadersShowList.IndexOf(preformSearch.tabHeader);
                ActiveWorkspaceControl.InsertTab(document, Math.Max(index, 0));

                // NOTE: we cannot close the tab until we switch the document context (inside InsertTab()).
                //       If we do it earlier, the navigation boxes will close the document, which the user never asked for.
                if (shouldClosePrevious)
                {
                    Close(preformSearch.tabHeader);
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Resume updates whether or not the insert and close succeeded
                ActiveWorkspaceControl.ResumeUpdateHeaders();
            }

            return true;
        }

        /// <summary>
        /// Runs post-open steps on the UI thread with a blocking Invoke: marks the active
        /// workspace's context as opened, may repair broken CJK fonts, shows notices for layers,
        /// certification or signatures, XFA and PDF/A, and offers to clear untitled viewports. Each
        /// notice follows one pattern: with a banner already showing, a show-again dialog is used;
        /// otherwise a banner is set when the saved check state is set, or the tab opens directly
        /// when the saved answer was Yes.
        /// </summary>
        private void DocumentsOnDocOpened(Document document)
        {
            Redline.Core.GetInvoker().Invoke(new Action(() =>
            {
                DocumentContext documentContext = null;
                // Only a tab in the active workspace is considered; without one the core's active
                // context is used further down.
                var pdfHeader = ActiveWorkspaceControl.GetTabHeader(document) as PDFTabHeaderControl;
                if (pdfHeader != null)
                {
                    documentContext = pdfHeader.DocumentContext;
                    documentContext.Opened = true;
                    var wasActiveTab = ActiveWorkspaceControl.ActiveTabHeader == pdfHeader;
                    Redline.Core.DoDocumentContextOpened(documentContext, wasActiveTab);
                }

                if (document.DocCatalog != null)
                {
                    // Repair Fonts
                    if (!Keg.RepairFontsOnOpenIgnore &&
                        Keg.RepairFontsOnOpen.IsNotNullAndTrue() &&
                        document.FontCatalog != null &&
                        !document.IsRemote &&
                        document.IsSaveable &&
                        !document.InTransaction &&
                        Redline.Core.ActiveDocument == document)
                    {
                        // Reached only with repair enabled and not ignored, for a local, saveable
                        // document not in a transaction that is the core's active document.
                        var brokenCjkFonts = document.FindBrokenCJKFonts(document.Pages);
                        if (brokenCjkFonts.Any())
                        {
                            var dialog = new DialogQuestion
                                             {
                                                 CheckBoxVisible = true,
                                                 CheckBoxMessage = CoreLoc.Translated.StrRepairPDFSaveBackup,
                                                 CheckBoxValue = Keg.EnableRepairFontsBackup
                                             };

                            dialog.SetupQuestion(CoreLoc.Translated.StrCleansePages, CoreLoc.Translated.StrRepairFontsOnOpen,
                                                    DialogQuestion.DialogQuestionEnum.OK_Cancel);
                            dialog.OKButtonText = CoreLoc.Translated.StrRepair;
                            dialog.CancelButtonText = CoreLoc.Translated.StrIgnore;

                            if (dialog.ShowDialog(this) == DialogResult.OK)
                            {
                                // On Repair the backup choice is stored as the next default.
                                Keg.EnableRepairFontsBackup = dialog.CheckBoxValue;

                                if (dialog.CheckBoxValue)
                                {
                                    // Make a copy of this first
                                    var pathResolver = PDFFactory.Worker.GetPDFPathResolver();
                                    IFileSource newFile;
                                    var counter = 0;
                                    // Tries name.BACKUP.ext, then name.BACKUP1.ext and so on; the
                                    // copy is made only when the loop stops with counter under
                                    // 100, that is on a free name among the first 99 candidates.
                                    do
                                    {
                                        newFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(
                                            pathResolver.GetFullPath(document.FileSource.GetDirectoryName(),
                                                document.FileSource.GetFileNameWithoutExtension() + ".BACKUP" + (counter > 0 ? counter.ToString() : "") +
                                                document.FileSource.GetFileExtension()), false);
                                        counter++;
                                    } while (newFile.FileExists() && counter < 100);

                                    if (counter < 100)
                                    {
                                        document.FileSource.CopyFile(newFile, false);
                                    }
                                }

                                // The repair runs in one transaction and writes a report to a
                                // per-document log file in the log folder.
                                var report = new DocumentProcessReport(Path.Combine(UtilitiesFactory.Worker.LogFolder,
                                    document.FileSource.GetFileNameWithoutExtension() + "_font-repair.log"));
                                report.StartReport(CoreLoc.Translated.StrCleansePages,
                                    CoreLoc.Translated.StrRepairPDFReportDescription);

                                document.TransactionStart("Repair Font Issues");
                                document.RepairCJKFontIssues(brokenCjkFonts, report);

                                document.TransactionEnd();
                                report.EndReport();
                            }
                        }

                        // Runs whenever the repair conditions held, whether or not broken fonts
                        // were found or repaired.
                        document.UnloadFontsAndPages();
                        if (Redline.Core.ActiveDocument == document)
                        {
                            Redline.Core.RebuildMarkupList(null);
                        }
                    }

                    if (documentContext == null)
                    {
                        documentContext = Redline.Core.ActiveDocumentContext;
                    }

                    // check OCGs
                    var ocProperties = document.DocCatalog.OCProperties;
                    // Layer notice, only when the layers tab is not loaded or not docked.
                    if (ocProperties?.ShowLayerWarning == true)
                    {
                        DockTabLayers tabLayers = null;
                        if (Redline.Core.DockTabs.IsLoaded("Layers"))
                        {
                            tabLayers = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                        }

                        if (tabLayers == null || !tabLayers.IsDocked)
                        {
                            if (documentContext.ShowBanner)
                            {
                                if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Msg,
                                    CoreLoc.Translated.MsgStrLayerIndicator, LAYER_INDICATOR) == DialogResult.Yes)
                                {
                                    if (tabLayers == null)
                                    {
                                        // Looked up again when it was not loaded before the
                                        // dialog.
                                        tabLayers = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                                    }

                                    tabLayers?.ShowTab();
                                }
                            }
                            else
                            {
                                DialogResult res;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult(LAYER_INDICATOR, out res);
                                bool checkState;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(LAYER_INDICATOR, out checkState);
                                if (checkState)
                                {
                                    var info = new Banner.Info
                                    {
                                        buttons = Banner.ButtonsEnu.YesNo | Banner.ButtonsEnu.DoNotShowAgain,
                                        message = CoreLoc.Translated.MsgStrLayerIndicator,
                                        showAgainKey = LAYER_INDICATOR,
                                        tabName = "Layers",
                                        yesButtonEventHandler = BannerYesButtonClicked
                                    };
                                    documentContext.ShowBanner = true;
                                    documentContext.BannerInfo = info;
                                    documentContext.DocumentView.DocumentCanvas.LightRefresh();
                                }
                                else if (res == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Layers"].ShowTab();
                                }
                            }
                        }
                    }

                    // Signatures / Stamps
                    var signature = document.DocCatalog.PermsDocMDP;
                    // A certification signature takes precedence: the plain signature notice below
                    // is shown only for signed, append-only forms without one.
                    if (signature?.IsCertification == true)
                    {
                        DockTabSignatures signaturesTab = null;
                        if (Redline.Core.DockTabs.IsLoaded("Signatures"))
                        {
                            signaturesTab = Redline.Core.DockTabs["Signatures"] as DockTabSignatures;
                        }

                        if (signaturesTab == null || !signaturesTab.IsShown)
                        {
                            if (documentContext.ShowBanner)
                            {
                                if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                                    DialogMessage.DialogMessageEnum.Msg,
                                    CoreLoc.Translated.MsgStrCertificateIndicator, CERTIFICATE_INDICATOR) == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Signatures"].ShowTab();
                                }
                            }
                            else
                            {
                                DialogResult res;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult(CERTIFICATE_INDICATOR, out res);
                                bool checkState;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(CERTIFICATE_INDICATOR, out checkState);
                                if (checkState)
                                {
                                    documentContext.ShowBanner = true;
                                    var info = new Banner.Info
                                    {
                                        buttons = Banner.ButtonsEnu.YesNo | Banner.ButtonsEnu.DoNotShowAgain,
                                        message = CoreLoc.Translated.MsgStrCertificateIndicator,
                                        showAgainKey = CERTIFICATE_INDICATOR,
                                        tabName = "Signatures",
                                        yesButtonEventHandler = BannerYesButtonClicked
                                    };
                                    documentContext.BannerInfo = info;
                                    documentContext.DocumentView.DocumentCanvas.LightRefresh();
                                }
                                else if (res == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Signatures"].ShowTab();
                                }
                            }
                        }
                    }
                    else if (document.DocCatalog.AcroForm != null && document.DocCatalog.AcroForm.IsSignedForm && document.DocCatalog.AcroForm.IsSignedAppendOnly)
                    {
                        DockTabSignatures signaturesTab = null;
                        if (Redline.Core.DockTabs.IsLoaded("Signatures"))
                        {
                            signaturesTab = Redline.Core.DockTabs["Signatures"] as DockTabSignatures;
                        }

                        if (signaturesTab == null || !signaturesTab.IsShown)
                        {
                            if (documentContext.ShowBanner)
                            {
                                if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No,
                                    DialogMessage.DialogMessageEnum.Msg,
                                    CoreLoc.Translated.MsgStrSignatureIndicator, SIGNATURE_INDICATOR) == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Signatures"].ShowTab();
                                }
                            }
                            else
                            {
                                DialogResult res;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult(SIGNATURE_INDICATOR, out res);
                                bool checkState;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(SIGNATURE_INDICATOR, out checkState);
                                if (checkState)
                                {
                                    documentContext.ShowBanner = true;
                                    var info = new Banner.Info
                                    {
                                        buttons = Banner.ButtonsEnu.YesNo | Banner.ButtonsEnu.DoNotShowAgain,
                                        message = CoreLoc.Translated.MsgStrSignatureIndicator,
                                        showAgainKey = SIGNATURE_INDICATOR,
                                        tabName = "Signatures",
                                        yesButtonEventHandler = BannerYesButtonClicked
                                    };
                                    documentContext.BannerInfo = info;
                                    documentContext.DocumentView.DocumentCanvas.LightRefresh();
                                }
                                else if (res == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Signatures"].ShowTab();
                                }
                            }
                        }
                    }

                    // Later notices are skipped if the document was closed while the earlier ones
                    // were shown.
                    if (document.IsClosed)
                        return;

                    // XFA
                    if (document.DocCatalog.AcroForm != null && document.DocCatalog.AcroForm.IsXFAForm)
                    {
                        // The XFA notice has only OK, so no tab is opened and no saved answer is
                        // read.
                        if (documentContext.ShowBanner)
                        {
                            Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg,
                                CoreLoc.Translated.MsgStrXFAIndicator, XFA_INDICATOR);
                        }
                        else
                        {
                            bool checkState;
                            Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(XFA_INDICATOR, out checkState);
                            if (checkState)
                            {
                                documentContext.ShowBanner = true;
                                var info = new Banner.Info
                                {
                                    buttons = Banner.ButtonsEnu.DoNotShowAgain | Banner.ButtonsEnu.OK,
                                    message = CoreLoc.Translated.MsgStrXFAIndicator,
                                    showAgainKey = XFA_INDICATOR
                                };
                                documentContext.BannerInfo = info;
                                documentContext.DocumentView.DocumentCanvas.LightRefresh();
                            }
                        }

                        // Records each XFA open as dynamic or static, whichever notice path was
                        // taken.
                        _analytics.EventTrack(AnalyticsCategory.XFA, document.DocCatalog.AcroForm.IsDynamicXFA 
                            ? "XFADynamicOpened" : "XFAStaticOpened");
                    }

                    // PDF/A
                    var pdfA = document.DocCatalog.PDFArchiveFormat;
                    // PDF/A notice, when the catalog names an archive format; that format string
                    // is placed into the message.
                    if (!String.IsNullOrEmpty(pdfA))
                    {
                        var properties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
                        if (!properties.IsShown)
                        {
                            if (documentContext.ShowBanner)
                            {
                                if (Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Msg,
                                    string.Format(CoreLoc.Translated.MsgStrPDFAIndicator, pdfA), PDFA_INDICATOR) == DialogResult.Yes)
                                {
                                    properties.ShowTab();
                                }
                            }
                            else
                            {
                                DialogResult res;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult(PDFA_INDICATOR, out res);
                                bool checkState;
                                Redline.Core.DialogShowAgainManager.TryGetSavedDialogCheckState(PDFA_INDICATOR, out checkState);
                                if (checkState)
                                {
                                    documentContext.ShowBanner = true;
                                    var info = new Banner.Info
                                    {
                                        buttons = Banner.ButtonsEnu.YesNo | Banner.ButtonsEnu.DoNotShowAgain,
                                        message = string.Format(CoreLoc.Translated.MsgStrPDFAIndicator, pdfA),
                                        showAgainKey = PDFA_INDICATOR,
                                        tabName = "Properties",
                                        yesButtonEventHandler = BannerYesButtonClicked
                                    };
                                    documentContext.BannerInfo = info;
                                    documentContext.DocumentView.DocumentCanvas.LightRefresh();
                                }
                                else if (res == DialogResult.Yes)
                                {
                                    Redline.Core.DockTabs["Properties"].ShowTab();
                                }
                            }
                        }
                    }

                    // The viewport question is asked only for editable documents, when the saved
                    // answer is not No, some page has untitled viewports, and the entitlement flag
                    // is on.
                    if (document.DocSecurityFlags.CanEdit)
                    { 
                        DialogResult viewportResult;
                        if (!Redline.Core.DialogShowAgainManager.TryGetSavedDialogResult("ViewportWarning", out viewportResult))
                        {
                            viewportResult = DialogResult.None;
                        }
                        if (viewportResult != DialogResult.No)
                        {
                            var untitledViewports = false;
                            foreach (var p in document.DocCatalog.Pages)
                            {
                                if (p.HasUntitledViewports)
                                {
                                    untitledViewports = true;
                                    break;
                                }
                            }

                            if (untitledViewports && UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled(
                                    "AdvancedMeasurement.ViewportSetScale21.0.20"))
                            {

                                viewportResult = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Msg,
                                    CoreLoc.Translated.MsgStrUntitledViewportQuestion, "ViewportWarning");
                                if (viewportResult == DialogResult.Yes)
                                {
                                    try
                                    {
                                        document.TransactionStart(
                                            CoreLoc.Translated.StrClearAllViewports);
                                        foreach (var page in document.DocCatalog.Pages)
                                        {
                                            var viewportList = page.ViewPorts;
                                            // Walked from the end so deleting a viewport does not
                                            // skip the next one.
                                            for (var i = viewportList.Count - 1; i >= 0; i--)
                                            {
                                                var viewport = viewportList[i];

                                                if (!viewport.Readonly && viewport.IsUntitled)
                                                {
                                                    page.DeleteViewport(viewport);
                                                }
                                            }

                                            var viewportWholePage = page.ViewPortWholePage;
                                            if ((viewportWholePage != null) &&
                                                !viewportWholePage.Readonly && viewportWholePage.IsUntitled)
                                            {
                                                page.DeleteViewport(viewportWholePage);
                                            }
                                        }

                                        // The return still runs the finally block, ending the
                                        // transaction and refreshing annotations; nothing follows
                                        // in the handler anyway.
                                        return;
                                    }
                                    finally
                                    {
                                        document.TransactionEnd();
                                        ((IRefreshView)Redline.Core).DoViewRefresh(document, Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
                                    }
                                }
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Shows the active workspace if hidden, then shows the nav bar only for PDF tabs while
        /// UseNavBar is on, with the bar's drawing suspended around the change.
        /// </summary>
        public void UpdateNavBar(AWorkspaceTabHeaderControl tabHeader)
        {
            if (!ActiveWorkspaceControl.Visible)
            {
                ShowPanelMain();
            }

            User32.SuspendDrawing(_pdfNavBar);
            _pdfNavBar.Visible = _useNavBar && tabHeader is PDFTabHeaderControl;
            User32.ResumeDrawing(_pdfNavBar);
        }

        /// <summary>
        /// Reactivation is passed straight to the application.
        /// </summary>
        private static void DocumentsOnDocReactivate(Document document)
        {
            Revu.Application.ActivateDocument(document);
        }

        /// <summary>
        /// When a remote document is detached, every PDF tab showing it refreshes its dirty state
        /// from the document.
        /// </summary>
        private void DocumentsOnRemoteDocumentDetach(Document document)
        {
            foreach (var workspaceControl in _workspaces)
            {
                var tabHeaders = workspaceControl.TabHeaders;
                foreach (var tabHeaderControl in tabHeaders)
                {
                    var tab = tabHeaderControl as PDFTabHeaderControl;
                    if (tab?.Document == document)
                        tab.ProcessOnDocDirty(document.IsDirty, false);
                }
            }
        }

        /// <summary>
        /// Reports the layout when view analytics are on: the active-tab IDs of attached
        /// workspaces, and for each undocked window the non-null IDs of its workspaces, dropping
        /// windows with none. The attached list is a deferred LINQ query, evaluated only when
        /// enumerated.
        /// </summary>
        public void LogViewStateAnalytics()
        {
            if (!ViewAnalyticsHelper.AnalyticsEnabled)
                return;

            // Every attached workspace is counted here, wherever it sits in _workspaces.
            var attachedWorkspaces = _workspaces.Where(workspace => workspace.IsAttached)
                .Select(workspace => ViewAnalyticsHelper.ConvertTabHeaderControlToID(workspace.ActiveTabHeader));

            var unattachedWorkspaces = new List<List<string>>();
            for (var i = 0; i < _undockedContainers.Count; i++)
            {
                var wsg = new List<string>();
                foreach (var workspaceControl in _workspaces)
                {
                    if (workspaceControl.ViewParent == _undockedContainers[i])
                    {
                        var result = ViewAnalyticsHelper.ConvertTabHeaderControlToID(workspaceControl.ActiveTabHeader);
                        if (result != null)
                        {
                            wsg.Add(result);
                        }
                    }
                }
                if (wsg.Count > 0)
                    unattachedWorkspaces.Add(wsg);
            }

            ViewAnalyticsHelper.TrackViewStateChange(attachedWorkspaces, unattachedWorkspaces);
        }

        /// <summary>
        /// Opens the dock tab named in the active context's banner, so it relies on the clicked
        /// banner belonging to the active document context.
        /// </summary>
        private void BannerYesButtonClicked(object sender, EventArgs e)
        {
            Redline.Core.DockTabs[Redline.Core.ActiveDocumentContext.BannerInfo.tabName].ShowTab();
        }
    }
}
