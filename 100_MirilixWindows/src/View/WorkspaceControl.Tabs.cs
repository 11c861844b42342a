using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.DocumentTab.PackageTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.Input.Tablet;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    public partial class WorkspaceControl
    {
        private readonly IViewContainer _container;
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly List<AWorkspaceTabHeaderControl> _tabHeaders = new List<AWorkspaceTabHeaderControl>();
        private readonly List<AWorkspaceTabHeaderControl> _tabHeadersActivated = new List<AWorkspaceTabHeaderControl>();
        private readonly Panel _panelHeader;
        private readonly DocumentView _documentView;
        private IViewContainer _viewParent;
        private AWorkspaceTabHeaderControl _activeTabHeader;
        private APenPlugin _penPlugin;
        private bool _autoHideHeader;
        private int _suspendUpdateHeadersCounter;

        public WorkspaceControl(IViewContainer pContainer, IShowMessage pMessageManager, InputManager pInputManager, IWinDMSManager pDMSManager, bool pIsAttached)
        {
            _container = pContainer;
            _messageManager = pMessageManager;
            _inputManager = pInputManager;
            _dmsManager = pDMSManager;
            IsAttached = pIsAttached;

            _documentView = new DocumentView { Dock = DockStyle.Fill };
            _panelHeader = new Panel { Dock = DockStyle.Top, Height = PanelHeaderHeight };

            Controls.Add(_documentView);
            Controls.Add(_panelHeader);
        }

        /// <summary>
        /// Raised after another tab header became the active one.
        /// </summary>
        public event EventHandler OnActiveTabChanged;

        /// <summary>
        /// True while this workspace lies in the main window; false while it is undocked into its own form.
        /// </summary>
        public bool IsAttached { get; set; }

        /// <summary>
        /// True when this workspace is one pane of a split: it then lies in a panel of a SplitContainer.
        /// </summary>
        public bool IsSplit
        {
            get { return Parent?.Parent is SplitContainer; }
        }

        /// <summary>
        /// When set, the next tab activation leaves the focus where it is (once).
        /// </summary>
        public bool SkipDocumentFocus { get; set; }

        public bool IsSwitchingTabs { get; private set; }

        /// <summary>
        /// A document added with this value is not activated by its tab (the caller activates it).
        /// </summary>
        public Document SkipDocumentActivation { get; set; }

        public IViewContainer ViewParent
        {
            get { return _viewParent; }
        }

        public void SetViewParent(IViewContainer pParent)
        {
            _viewParent = pParent;
        }

        public DocumentView DocumentView
        {
            get { return _documentView; }
        }

        public DocumentCanvas DocumentCanvas
        {
            get { return _documentView.DocumentCanvas; }
        }

        public Panel PanelHeader
        {
            get { return _panelHeader; }
        }

        public int PanelHeaderHeight
        {
            get { return FormsUtil.ScaleUIHiRes(26); }
        }

        public bool AutoHideHeader
        {
            get { return _autoHideHeader; }
            set
            {
                _autoHideHeader = value;
                InvalidateHeaders();
            }
        }

        public List<AWorkspaceTabHeaderControl> TabHeaders
        {
            get { return _tabHeaders; }
        }

        /// <summary>
        /// The tab headers that are shown in the header panel, in their order there.
        /// </summary>
        public List<AWorkspaceTabHeaderControl> TabHeadersShowList
        {
            get { return _tabHeaders.Where(tab => tab.Visible).ToList(); }
        }

        public int TabCount
        {
            get { return _tabHeaders.Count; }
        }

        public bool HasTab(AWorkspaceTabHeaderControl pTabHeader)
        {
            return _tabHeaders.Contains(pTabHeader);
        }

        public AWorkspaceTabHeaderControl GetTabHeader(Document pDocument)
        {
            foreach (var tab in _tabHeaders)
            {
                if (tab is PDFTabHeaderControl pdfTab && pdfTab.Document == pDocument)
                    return tab;
                if (tab is PDFPackageTabHeaderControl packageTab && packageTab.Document == pDocument)
                    return tab;
            }

            return null;
        }

        public StudioDashboardTabHeaderControl GetDashboardTabHeader(string pProjectId)
        {
            return _tabHeaders.OfType<StudioDashboardTabHeaderControl>()
                .FirstOrDefault(tab => tab.ViewModel?.ProjectViewModel?.Project?.Id?.Value == pProjectId);
        }

        public AWorkspaceTabHeaderControl ActiveTabHeader
        {
            get { return _activeTabHeader; }
            set
            {
                var skipFocus = SkipDocumentFocus;
                SkipDocumentFocus = false;

                // A tab not owned by this workspace is ignored; null clears the active tab.
                if (value == _activeTabHeader || (value != null && !_tabHeaders.Contains(value)))
                    return;

                var activeContext = (_activeTabHeader as PDFTabHeaderControl)?.DocumentContext;
                var valueContext = (value as PDFTabHeaderControl)?.DocumentContext;
                var isSwitchingContexts = activeContext != null || valueContext != null;

                IsSwitchingTabs = true;

                if (isSwitchingContexts)
                    Redline.Core.DoBeforeDocumentContextSwitch(activeContext, valueContext);

                _activeTabHeader = value;

                if (_activeTabHeader != null)
                {
                    _tabHeadersActivated.Remove(_activeTabHeader);
                    _tabHeadersActivated.Add(_activeTabHeader);
                }

                _documentView.UpdateFlagsVisible(valueContext);
                ShowActiveWebContent();
                InvalidateHeaders();

                if (valueContext != null)
                {
                    var canvas = DocumentCanvas;
                    canvas.BeginRefresh();
                    canvas.UpdateDocumentContext(valueContext);
                    canvas.RefreshSize(true);
                    canvas.EndRefresh();
                }

                if (!skipFocus && _activeTabHeader != null)
                    _activeTabHeader.DoFocus();

                if (isSwitchingContexts)
                    Redline.Core.DoDocumentContextSwitch(valueContext);
                else
                    Redline.Core.RefreshDisplay();

                IsSwitchingTabs = false;

                if (_activeTabHeader is PDFPackageTabHeaderControl packageTab)
                    Redline.Core.DoPackageDocumentSwitch(packageTab.Document.PackageDocument);

                OnActiveTabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens a tab for the document (a package tab for a package) and makes it active; a document this
        /// workspace already shows only has its tab activated.
        /// </summary>
        public AWorkspaceTabHeaderControl AddTab(Document pDocument)
        {
            return InsertTab(pDocument, _tabHeaders.Count);
        }

        public AWorkspaceTabHeaderControl InsertTab(Document pDocument, int pIndex)
        {
            var tab = GetTabHeader(pDocument);
            if (tab == null)
            {
                if (pDocument.IsPackage)
                    tab = new PDFPackageTabHeaderControl(pDocument);
                else
                    tab = new PDFTabHeaderControl(new DocumentContext(DocumentCanvas, pDocument, _documentView.LastSetPageLayout));

                InsertTabHeader(tab, pIndex);
            }
            else
            {
                _tabHeaders.Remove(tab);
                _tabHeaders.Insert(Math.Min(pIndex, _tabHeaders.Count), tab);
                InvalidateHeaders();
            }

            if (pDocument != SkipDocumentActivation)
                ActiveTabHeader = tab;

            return tab;
        }

        /// <summary>
        /// Opens the project's dashboard tab and makes it active (the one this workspace already shows, if any).
        /// </summary>
        public StudioDashboardTabHeaderControl AddTab(IStudioProjectViewModel pViewModel)
        {
            var tab = GetDashboardTabHeader(pViewModel.Project.Id.Value);
            if (tab == null)
            {
                tab = new StudioDashboardTabHeaderControl(new ProjectDashboardViewModel(pViewModel, pViewModel.Project.Settings));
                InsertTabHeader(tab, _tabHeaders.Count);
            }

            ActiveTabHeader = tab;
            return tab;
        }

        /// <summary>
        /// Adds a tab header that another workspace held (moving or merging tabs); with pActivate it becomes active.
        /// </summary>
        public void AddTabLight(AWorkspaceTabHeaderControl pTabHeader, bool pActivate)
        {
            if (!_tabHeaders.Contains(pTabHeader))
            {
                if (pTabHeader is PDFTabHeaderControl pdfTab)
                    pdfTab.DocumentContext.SetDocumentCanvas(DocumentCanvas);

                InsertTabHeader(pTabHeader, _tabHeaders.Count);
            }

            if (pActivate || _activeTabHeader == null)
                ActiveTabHeader = pTabHeader;
        }

        /// <summary>
        /// Shows the tab header's document in this workspace as a second view (a split pane): a PDF tab gets its
        /// own copy of the document context, bound to this workspace's canvas, and becomes active.
        /// </summary>
        public void AddTabSilently(AWorkspaceTabHeaderControl pTabHeader)
        {
            AWorkspaceTabHeaderControl tab;
            if (pTabHeader is PDFTabHeaderControl pdfTab)
                tab = new PDFTabHeaderControl(pdfTab.DocumentContext.Clone(DocumentCanvas));
            else if (pTabHeader is PDFPackageTabHeaderControl packageTab)
                tab = new PDFPackageTabHeaderControl(packageTab.Document);
            else
                return;

            SkipDocumentFocus = true;
            InsertTabHeader(tab, _tabHeaders.Count);
            ActiveTabHeader = tab;
        }

        private void InsertTabHeader(AWorkspaceTabHeaderControl pTabHeader, int pIndex)
        {
            _tabHeaders.Insert(Math.Min(Math.Max(pIndex, 0), _tabHeaders.Count), pTabHeader);
            _panelHeader.Controls.Add(pTabHeader);
            pTabHeader.WorkspaceControl = this;
            InvalidateHeaders();
        }

        /// <summary>
        /// Closes the tab of the document. Returns true when the workspace was a split pane that this left
        /// empty, so that it was unsplit.
        /// </summary>
        public bool RemoveTab(Document pDocument, bool pAllowActivation, bool pCleanup, bool pUnsplitting)
        {
            var tab = GetTabHeader(pDocument);
            if (tab == null)
                return false;

            return RemoveTab(tab, pAllowActivation, pCleanup, pUnsplitting, false);
        }

        public void RemoveTab(IStudioProjectViewModel pViewModel)
        {
            var tab = GetDashboardTabHeader(pViewModel.Project.Id.Value);
            if (tab != null)
                RemoveTab(tab, true, true, false, false);
        }

        /// <summary>
        /// Takes the tab header out of this workspace. pAllowActivation activates the tab activated before it
        /// when it was the active one; pCleanup releases the header (not when it moves to another workspace);
        /// pUnsplitting keeps an emptied split pane; pForceReplace redraws the view at once for the tab that
        /// takes its place. Returns true when the emptied split pane was unsplit.
        /// </summary>
        public bool RemoveTab(AWorkspaceTabHeaderControl pTabHeader, bool pAllowActivation, bool pCleanup, bool pUnsplitting = false, bool pForceReplace = false)
        {
            if (!_tabHeaders.Contains(pTabHeader))
                return false;

            var pdfTab = pTabHeader as PDFTabHeaderControl;
            if (pdfTab != null)
                Redline.Core.DoBeforeDocumentContextClose(pdfTab.DocumentContext, !pUnsplitting);
            else if (pTabHeader is PDFPackageTabHeaderControl packageTab)
                Redline.Core.DoBeforePackageDocumentClose(packageTab.Document.PackageDocument);

            var wasActive = pTabHeader == _activeTabHeader;

            _panelHeader.Controls.Remove(pTabHeader);
            _tabHeaders.Remove(pTabHeader);
            _tabHeadersActivated.Remove(pTabHeader);
            pTabHeader.WorkspaceControl = null;

            if (wasActive)
            {
                _activeTabHeader = null;
                if (pAllowActivation && _tabHeadersActivated.Count > 0)
                    ActiveTabHeader = _tabHeadersActivated[_tabHeadersActivated.Count - 1];
            }

            ShowActiveWebContent();
            InvalidateHeaders();

            if (pCleanup)
            {
                pdfTab?.Close();
                pTabHeader.Cleanup();
            }

            if (pdfTab != null)
                Redline.Core.DoDocumentContextClosed(pdfTab.DocumentContext);

            if (pForceReplace)
                DocumentCanvas.Refresh();

            if (!pUnsplitting && _tabHeaders.Count == 0 && IsSplit && _container is MainWorkspaceContainerControl mainContainer)
                return mainContainer.DoUnsplit(this);

            return false;
        }

        /// <summary>
        /// Takes every tab header out of this workspace (see RemoveTab).
        /// </summary>
        public void ClearTabs(bool pCleanup, bool pUnsplitting)
        {
            for (var i = _tabHeaders.Count - 1; i >= 0; --i)
            {
                RemoveTab(_tabHeaders[i], false, pCleanup, pUnsplitting, false);
            }

            _activeTabHeader = null;
            ShowActiveWebContent();
            InvalidateHeaders();
        }

        public void SuspendUpdateHeaders()
        {
            _suspendUpdateHeadersCounter++;
            _panelHeader.SuspendLayout();
        }

        public void ResumeUpdateHeaders()
        {
            if (_suspendUpdateHeadersCounter > 0)
                _suspendUpdateHeadersCounter--;

            _panelHeader.ResumeLayout();
            InvalidateHeaders();
        }

        /// <summary>
        /// Lays the tab headers out in their order, left to right, and redraws the header panel; the panel is
        /// hidden when auto-hide is on and at most one tab is open.
        /// </summary>
        public void InvalidateHeaders()
        {
            if (_suspendUpdateHeadersCounter > 0)
                return;

            _panelHeader.Visible = !_autoHideHeader || _tabHeaders.Count > 1;

            var x = 0;
            foreach (var tab in _tabHeaders)
            {
                tab.Left = x;
                tab.Top = 0;
                tab.Height = _panelHeader.Height;
                x += tab.Width;
            }

            _panelHeader.Invalidate(true);
        }

        public void OnBeginUserResize()
        {
            DocumentCanvas.BeginRefresh();
        }

        public void OnEndUserResize()
        {
            DocumentCanvas.EndRefresh();
            DocumentCanvas.RefreshSize(true);
        }

        /// <summary>
        /// The pen plugin of this workspace's canvas (the tablet's stylus plugin, or the mouse plugin).
        /// </summary>
        public APenPlugin PenPlugin
        {
            get
            {
                if (_penPlugin == null)
                {
                    if (TabletUtil.SupportsTabletSDK)
                        _penPlugin = new PenStylusPlugin(DocumentCanvas, !DocumentCanvas.UseTabletTouchToPanZoom, _inputManager);
                    else
                        _penPlugin = new PenMousePlugin(DocumentCanvas, _inputManager);

                    // A Shift key already held down is passed to the new plugin so its state matches the keyboard.
                    if (_inputManager.SHIFTDown)
                        _penPlugin.OnShiftDown();
                }

                return _penPlugin;
            }
        }

        /// <summary>
        /// Turns the stylus on or off for the current tool; off also leaves the plugin's pen mode.
        /// </summary>
        public void HandleRealTimeStylus(bool pEnable)
        {
            PenPlugin.Enabled = pEnable;
            if (!pEnable)
            {
                PenPlugin.Mode = APenPlugin.PenStylusModeEnu.None;
            }
        }

        /// <summary>
        /// Drops the pen plugin (a tablet preference it was made from changed), so a new one is
        /// made for the canvas, with the stylus on or off for the current tool.
        /// </summary>
        public void ResetPenPlugin(bool pEnable)
        {
            _penPlugin?.Dispose();
            _penPlugin = null;
            HandleRealTimeStylus(pEnable);
        }

        /// <summary>
        /// Releases the tabs and the pen plugin when the workspace closes.
        /// </summary>
        public void Destroy()
        {
            ClearTabs(true, true);
            _penPlugin?.Dispose();
            _penPlugin = null;
        }
    }
}
