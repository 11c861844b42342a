/*
 * A WinForms control that draws the Studio tab and routes its mouse, keyboard and settings traffic
 * in one of four display contexts: Initial, Recents, InSession and InProject. The StudioClient
 * setter subscribes the panel to the client's session, project and sign-in events. Their handlers
 * move the call onto the application's UI thread and then switch DisplayContext, whose setter
 * shows or hides the child controls and reports the mode to the dock tab. OnPaint fills a
 * gradient, paints the current context and then posts InvalidateStudio, which sizes the recents,
 * attendees and documents scroll bars. Sign-in, join and create requests all pass through
 * SetupStudio, which runs the welcome, registration, sign-in and login dialogs, and settings
 * round-trip through ReadNode and WriteFloatNodes. StudioBaseline is set only by SetFloatingTab,
 * and the StudioClient setter and the sign-in, join and create methods call it directly, so
 * SetFloatingTab must be called before any of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Util;
using DradeZa;
using Mirilix.Framework.Support.Frame;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Exceptions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Workflows.Abstractions;
using Mirilix.Framework.Tabs;
using System.Xml;
using LocalizationUtil = Mirilix.Utilities.LocalizationUtil;

using Mirilix.Framework.Dialogs;
using DrawingUtil = Mirilix.Utilities.GUI.Support.DrawingUtil;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Client;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio {
    using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;
    using ProjectJoinedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectJoinedEventArgs;
    using ProjectLeftEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectLeftEventArgs;
    using SessionAttendeeAccess = Mirilix.Studio.Client.SDK.Sessions.ServerState.SessionServerState.AttendeeAccess;
    using DisconnectedException = Mirilix.Windows.Tabs.Studio.Exceptions.DisconnectedException;
    using IWorkflow = Mirilix.Windows.Tabs.Studio.Workflows.IWorkflow;
    using static Mirilix.Framework.Redline;
    using ProfileItem = Mirilix.Redline.Support.Preferences.ProfileItem;
    /// <summary>
    /// This class controls the floating tab UI for Mirilix Studio.
    /// </summary>
    public class StudioPanel : UserControl, IItemPreviewContainer, IGradientContainer, IPendingPanel {
        /// <summary>
        /// Element name "ShowWelcome11", used by both ReadNode and WriteFloatNodes, so the saved
        /// welcome flag is read back under the same key it was written with.
        /// </summary>
        private static readonly string KEY_WELCOME_2010 = "ShowWelcome" + 11.ToString();

        /// <summary>
        /// Dock tab whose buttons are disabled and re-enabled around every long operation, and
        /// which is told the current display mode. It stays null until SetFloatingTab assigns it.
        /// </summary>
        private DockTabStudio StudioBaseline;
        /// <summary>
        /// Backing field of DisplayContext. It is written only by that property's setter, while the
        /// input and paint handlers read it directly to choose their branch.
        /// </summary>
        private SessionDisplayEnum _DisplayContext;
        private StudioRecentSection StudioRecentSection;
        private ItemPreviewDropDown ItemPreviewDropDown;
        /// <summary>
        /// Location of the last mouse press; Point.Empty means no press is being tracked. OnMouseUp
        /// compares it with the release point to detect a click, and in Recents OnMouseMove starts
        /// a drag once the pointer is more than 10 pixels away from it.
        /// </summary>
        private Point _StudioSizerMouseDown;
        /// <summary>
        /// Last pointer location seen by OnMouseMove inside the panel's width. The wheel handler
        /// falls back to it when the sender is not a control, mouse-down hit-tests the sizer with
        /// it, and hover tooltips are placed from it.
        /// </summary>
        private Point _StudioMouseMoveLast;
        /// <summary>
        /// Set to true after a click and cleared once the pointer moves more than one pixel on
        /// either axis. While it is true, OnMouseHover shows no tooltip, so a preview does not pop
        /// up over the item that was just clicked.
        /// </summary>
        private bool _ItemPreviewFlag;
        /// <summary>
        /// True while a press in the session view began on the sizer between sections; OnMouseMove
        /// then resizes the sections instead of hit-testing items.
        /// </summary>
        private bool _MovingSizer;
        /// <summary>
        /// Share of the session height, title excluded, given to the attendees section; it defaults
        /// to 0.25. Dragging the sizer recomputes it, it is saved with the panel's settings, and
        /// InitalLayout passes it on.
        /// </summary>
        private float _BaselineAttendeesPercent;
        private float _BaselineDocumentsPercent;
        /// <summary>
        /// True until the welcome dialog is closed with OK. It is saved with the settings, so once
        /// accepted the dialog is not shown again.
        /// </summary>
        private bool ShowWelcomeScreen;
        /// <summary>
        /// 250 ms delay started when the pointer leaves the panel or its preview and stopped when
        /// it re-enters either one. This lets the pointer cross from the panel into the preview
        /// drop-down without the preview being hidden.
        /// </summary>
        private readonly Timer MouseLeaveTimer;
        private readonly Font _FontBold;
        private readonly Font _FontMenu;
        /// <summary>
        /// Re-entry guard for StatusBox_DropdownClosed. That handler is wired to
        /// SelectedIndexChanged and itself refills and retexts the combo box, which could raise the
        /// event again in the middle of the handler.
        /// </summary>
        private bool _Populating;
        /// <summary>
        /// Pending-changes height factor kept while no project view exists. After the constructor
        /// creates ActiveProjectView, the property reads the view's value instead.
        /// </summary>
        private float _PendingChangeBaselineHeightPercentRelativeToParent;

        private IContainer components;
        private ToolTip HelpTip;
        private RecordPanel ChatPanel;
        private VScrollBar vScrollBar;
        private VScrollBar vScrollBarDocuments;
        private VScrollBar vScrollBarAttendees;
        private ComboBox StatusComboBox;

        /// <summary>
        /// Reads the factor from the project view when one exists, and from the field otherwise.
        /// The setter stores the value and also forwards it to the project view, which is how a
        /// saved value reaches the view in ReadNode.
        /// </summary>
        protected float PendingChangesHeightFactorRelativeToParent
        {
            get
            {
                if ( ActiveProjectView != null )
                    return ActiveProjectView.PendingChangesHeightFactorRelativeToParent;

                return _PendingChangeBaselineHeightPercentRelativeToParent;
            }
            set
            {
                _PendingChangeBaselineHeightPercentRelativeToParent = value;
                ActiveProjectView.PendingChangesHeightFactorRelativeToParent = _PendingChangeBaselineHeightPercentRelativeToParent;
            }
        }
        
        public Font FontBold {
            get { return _FontBold; }
        }

        public Font FontMenu {
            get { return _FontMenu; }
        }

        /// <summary>
        /// Fetched through StudioManager.Client on every access rather than cached, so it follows
        /// whatever client the manager currently holds.
        /// </summary>
        internal IStudioWebService StudioWebService
        {
            get
            {
                return StudioManager.Client.StudioWebService;
            }
        }

        /// <summary>
        /// Client whose ten events this panel is subscribed to. It is replaced only through the
        /// StudioClient setter, which moves the subscriptions from the old client to the new one.
        /// </summary>
        private IStudioClient _StudioClient;

        /// <summary>
        /// Same ChatPanel instance that SessionView returns; both names lead to the one history
        /// view.
        /// </summary>
        public RecordPanel RecordPanel {
            get { return ChatPanel; }
        }

        /// <summary>
        /// The view of the joined session's history; the panel shows it only while in a session.
        /// </summary>
        public RecordPanel SessionView {
            get { return ChatPanel; }
        }

        /// <summary>
        /// The Studio view model the panel's new-session window works with.
        /// </summary>
        public Mirilix.Core.Application.ViewModels.Studio.StudioViewModel ViewModel { get; private set; }

        /// <summary>
        /// The document manager the panel's new-session window picks files through.
        /// </summary>
        public Mirilix.Windows.DMS.IWinDMSManager DMSManager { get; private set; }

        /// <summary>
        /// Created lazily by the SessionAttendeesPanel getter.
        /// </summary>
        private Views.SessionAttendeesPanel _SessionAttendeesPanel;

        /// <summary>
        /// The attendees of the joined session as the Studio view model's session lists them, made
        /// on first use; null for a panel without a view model.
        /// </summary>
        public Views.SessionAttendeesPanel SessionAttendeesPanel {
            get {
                // While ViewModel is null nothing is created and null is returned, so a panel made
                // with the parameterless constructor tries again on each call. The panel's
                // Invalidate is handed over as the callback the attendee view uses to ask for a
                // repaint.
                if (_SessionAttendeesPanel == null && ViewModel != null) {
                    _SessionAttendeesPanel = new Views.SessionAttendeesPanel(ViewModel.SessionViewModel, DMSManager, Invalidate);
                }
                return _SessionAttendeesPanel;
            }
        }

        /// <summary>
        /// Created once at the end of the constructor and never replaced. It is shown only in the
        /// InProject context, and in that context it receives the panel's keys, wheel and mouse
        /// moves.
        /// </summary>
        public Views.ProjectViewContext ActiveProjectView { get; private set; }

        /// <summary>
        /// Where the session's uploads still waiting are shown: the help tip of this panel.
        /// </summary>
        public IPendingPanel PendingPanel {
            // The panel is its own pending panel; Update below renders the state in HelpTip.
            get { return this; }
        }

        /// <summary>
        /// Lists the upload under way and those waiting, one name a line, in the panel's help tip;
        /// with none left the tip is taken off. May be called from the uploader's thread.
        /// </summary>
        public void Update(PendingState ps) {
            // A call from another thread is posted to the UI thread and returns at once, so the
            // tooltip changes later and the caller does not wait for it.
            if ( Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action<PendingState>(Update), ps);
                return;
            }

            // The active upload comes first, then the pending items in list order, and the names
            // are joined with new lines. For example, an active "a.pdf" with pending "b.pdf" and
            // "c.pdf" gives a three-line tip, while no uploads give an empty string.
            var names = new List<string>();
            if (ps.ActiveUpload != null)
                names.Add(ps.ActiveUpload.Name);
            if (ps.PendingItems != null)
                names.AddRange(ps.PendingItems.ConvertAll(item => item.Name));
            HelpTip.SetToolTip(this, string.Join(Environment.NewLine, names));
        }
        
        #region Public methods

        /// <summary>
        /// Get and set the studio client 
        /// </summary>
        public IStudioClient StudioClient
        {
            get { return _StudioClient; }
            set
            {
                try
                {
                    // Buttons stay disabled while the client is swapped, and the finally block
                    // turns them back on even if a subscription throws. The recents list is
                    // cleared and the logged-out view shown first, because nothing from the
                    // previous client's state should stay on screen.
                    StudioBaseline.ToggleButtons(false);

                    StudioRecentSection.Reset();
                    ShowLoggedOutPanel();

                    // Removes the same ten handlers that are added below, so the old client can no
                    // longer drive the panel. Because removal comes before addition, assigning the
                    // same client twice still leaves each handler attached only once.
                    if ( _StudioClient != null ) {
                        _StudioClient.JoinSessionEvent -= OnJoinSession;
                        _StudioClient.LeaveSessionEvent -= OnSwitchProject;
                        _StudioClient.OnAttendeeAccessChanged -= OnAttendeeAccessChanged;
                        _StudioClient.OnAttendeeBoot -= OnAttendeeBoot;
                        _StudioClient.LoadedActiveProjectEvent -= OnProjectLoaded;
                        _StudioClient.UnloadingActiveProjectEvent -= OnProjectUnloading;
                        _StudioClient.UnloadedActiveProjectEvent -= OnProjectUnloaded;
                        _StudioClient.SignInEvent -= OnSignIn;
                        _StudioClient.SignOutEvent -= OnSignOut;
                        _StudioClient.ProjectDeletedEvent -= OnProjectDeleted;
                    }

                    // The new value must not be null, because its events are subscribed without a
                    // check.
                    _StudioClient = value;

                    _StudioClient.JoinSessionEvent += OnJoinSession;
                    // Leaving a session is routed to OnSwitchProject, which then picks the project
                    // view or the home view.
                    _StudioClient.LeaveSessionEvent += OnSwitchProject;
                    _StudioClient.OnAttendeeAccessChanged += OnAttendeeAccessChanged;
                    _StudioClient.OnAttendeeBoot += OnAttendeeBoot;
                    _StudioClient.LoadedActiveProjectEvent += OnProjectLoaded;
                    _StudioClient.UnloadingActiveProjectEvent += OnProjectUnloading;
                    _StudioClient.UnloadedActiveProjectEvent += OnProjectUnloaded;
                    _StudioClient.SignInEvent += OnSignIn;
                    _StudioClient.SignOutEvent += OnSignOut;
                    _StudioClient.ProjectDeletedEvent += OnProjectDeleted;
                }
                finally
                {
                    // Runs on every exit from the setter, including exceptions.
                    StudioBaseline.ToggleButtons(true);
                }
            }
        }
        /// <summary>
        /// Show the studio panel if it is not already shown.
        /// </summary>
        public void ShowHomePanel() {
            // A call from another thread is posted to the UI thread and returns immediately, so
            // the view switch happens asynchronously. The three Show methods below work the same
            // way.
            if ( Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action(ShowHomePanel));
                return;
            }

            // The DisplayContext setter does nothing when the value is unchanged, so this branch
            // still reports the mode to the dock tab and repaints.
            if (DisplayContext == SessionDisplayEnum.Recents) {
                StudioBaseline.LastMode(_DisplayContext);
                Invalidate();

            } else {
                // The switch to Recents only takes effect while the client is signed in. Otherwise
                // the setter keeps the current context, though it still reports that context to
                // the dock tab and repaints.
                DisplayContext = SessionDisplayEnum.Recents;

            }
        }

        /// <summary>
        /// Show the studio panel if it is not already shown.
        /// </summary>
        public void ShowSessionPanel() {
            if (Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action(ShowSessionPanel));
                return;
            }

            // Same pattern as ShowHomePanel; here the setter accepts InSession only when the
            // client is actually in a session.
            if (DisplayContext == SessionDisplayEnum.InSession) {
                StudioBaseline.LastMode(_DisplayContext);
                Invalidate();

            } else {
                DisplayContext = SessionDisplayEnum.InSession;

            }
        }

        /// <summary>
        /// Show the studio panel if it is not already shown.
        /// </summary>
        public void ShowProjectPanel() {
            if (Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action(ShowProjectPanel));
                return;
            }

            // Same pattern; the setter accepts InProject unconditionally.
            if (DisplayContext == SessionDisplayEnum.InProject) {
                StudioBaseline.LastMode(_DisplayContext);
                Invalidate();

            } else {
                DisplayContext = SessionDisplayEnum.InProject;

            }
        }

        /// <summary>
        /// Show the studio panel if it is not already shown.
        /// </summary>
        public void ShowLoggedOutPanel() {
            if ( Revu.Application.InvokeRequired ) {
                Revu.Application.BeginInvoke(new Action(ShowLoggedOutPanel));
                return;
            }

            // Same pattern; the setter accepts Initial unconditionally.
            if (DisplayContext == SessionDisplayEnum.Initial) {
                StudioBaseline.LastMode(_DisplayContext);
                Invalidate();

            } else {
                DisplayContext = SessionDisplayEnum.Initial;

            }
        }
        #endregion Public methods

        #region Public members

        /// <summary>
        /// Gets and sets the mode of display context for the panel
        /// </summary>
        public SessionDisplayEnum DisplayContext {
            get { return _DisplayContext; }
            private set {
                // Once the core is closing, context changes are dropped entirely, with no layout,
                // no mode report and no repaint.
                if ( Core != null && Core.Closing )
                    return;

                // Setting the current value is a no-op, which is why the Show methods handle that
                // case themselves.
                if (_DisplayContext != value) {
                    switch (value) {
                        case SessionDisplayEnum.InSession:
                            // Sections are laid out from the saved percentages before the context
                            // becomes InSession. The status box is stretched from its left edge to
                            // the panel's right edge only when more than 20 pixels remain; for
                            // example, Width 300 and Left 120 give a width of 180.
                            if (StudioManager.Client != null && StudioManager.Client.InSession) {
                                InitalLayout();
                                _DisplayContext = value;
                                StatusComboBox.Visible = true;

                                if ( Width - StatusComboBox.Left > 20)
                                    StatusComboBox.Width = Width - StatusComboBox.Left;

                                ChatPanel.Visible = true;
                                // The project view must be hidden, because it occupies the same
                                // area as the session view.
                                ActiveProjectView.Hide();
                            }
                            break;
                        case SessionDisplayEnum.InProject:
                                // Hides the status box, history and recents bar. The attendees and
                                // documents bars are hidden on the next paint by their update
                                // methods, because the context is no longer InSession.
                                _DisplayContext = value;
                                StatusComboBox.Visible = false;
                                ChatPanel.Visible = false;
                                vScrollBar.Visible = false;

                                ActiveProjectView.Show();
                            break;
                        case SessionDisplayEnum.Initial:
                            // Clears the status text and resets all three scroll positions, so
                            // that a later session or recents view starts at the top.
                            _DisplayContext = value;
                            StatusComboBox.Text = string.Empty;
                            vScrollBar.Value = 0;
                            vScrollBarAttendees.Value = 0;
                            vScrollBarDocuments.Value = 0;
                            StatusComboBox.Visible = false;
                            ChatPanel.Visible = false;

                            ActiveProjectView.Hide();
                            break;
                        case SessionDisplayEnum.Recents:
                            // Requires a signed-in client, and reloads the project and session
                            // lists each time Recents is entered. The recents bar position is not
                            // reset here, unlike in Initial.
                            if ( StudioManager.Client != null && StudioManager.Client.SignedIn ) {
                                _DisplayContext = value;
                                StatusComboBox.Text = string.Empty;
                                vScrollBarAttendees.Value = 0;
                                vScrollBarDocuments.Value = 0;
                                StatusComboBox.Visible = false;
                                ChatPanel.Visible = false;

                                StudioRecentSection.UpdateProjectsAndSession();

                                ActiveProjectView.Hide();
                            }
                            break;
                    }

                    // Runs after every change attempt, including a refused InSession or Recents
                    // switch, so the dock tab always receives the context that actually holds.
                    StudioBaseline.LastMode(_DisplayContext);

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets if the recent file preview tool tip is visible
        /// </summary>
        public bool ShowingToolTip {
            // Reflects the preview drop-down only; a plain HelpTip text tip does not count.
            get { return ItemPreviewDropDown.Visible; }
        }

        #endregion Public members

        #region Constructors

        /// <summary>
        /// Default constructor which will create a new Control to work with
        /// </summary>
        public StudioPanel()
        {
            // Initial pointer state. The press location is set to a point off the panel rather
            // than Point.Empty, and HandleDrag is reached only when it is not Empty.
            _StudioSizerMouseDown = new Point(-100, 0);
            _StudioMouseMoveLast = Point.Empty;
            _ItemPreviewFlag = false;
            _MovingSizer = false;
            ShowWelcomeScreen = true;
            // Must run before any line below that touches StatusComboBox, the scroll bars or
            // ChatPanel, because InitializeComponent creates them.
            InitializeComponent();

            // The preview drop-down receives the panel both as its owner and as the container it
            // calls back through IItemPreviewContainer.
            ItemPreviewDropDown = new ItemPreviewDropDown(this);
            ItemPreviewDropDown.SetContainer(this);

            // With Opaque set the background is not erased before painting, so OnPaint is
            // responsible for the whole surface. Outside InSession it starts with a full gradient
            // fill.
            SetStyle(ControlStyles.Opaque, true);

            // Only OnStudioMouseWheel is attached here; StudioPanel_MouseWheel is left for other
            // controls to call.
            MouseWheel += OnStudioMouseWheel;

            // Listen to Core Events
            if ( Core != null )
                Core.OnColorUpdate += UpdateGlobalColors;

            // Applied once now; Core.OnColorUpdate reapplies it when the core announces a colour
            // change.
            UpdateGlobalColors();

            // Created after InitializeComponent because the recent section is built around this
            // panel.
            StudioRecentSection = new StudioRecentSection(this);

            // Set defaults
            _BaselineAttendeesPercent = 0.25f;
            // Default split that InitalLayout uses until ReadNode loads saved values or the sizer
            // is dragged.
            _BaselineDocumentsPercent = 0.25f;

            // A single instance is reused; OnMouseLeave and PreviewMouseLeave start it,
            // OnMouseEnter and PreviewMouseEnter stop it, and its tick stops it again.
            MouseLeaveTimer = new Timer();
            MouseLeaveTimer.Interval = 250;
            MouseLeaveTimer.Enabled = false;
            MouseLeaveTimer.Tick += OnMouseLeaveTimerTick;

            // With OwnerDrawFixed, cbStatusDrawItem paints every list entry, including the "-"
            // separator.
            StatusComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            StatusComboBox.DrawItem += cbStatusDrawItem;
            StatusComboBox.FormattingEnabled = true;

            // Both fonts are made once and kept for the panel's lifetime; callers read them
            // through FontBold and FontMenu.
            _FontBold = new Font(Font, FontStyle.Bold);
            _FontMenu = BBTheme.Theme.FontFactory.CreateMenuFont();

            // Created last, so until this line PendingChangesHeightFactorRelativeToParent reads
            // its own field.
            ActiveProjectView = new Views.ProjectViewContext(this);
        }

        /// <summary>
        /// A panel whose new-session window works with the given Studio view model and picks files
        /// through the given document manager.
        /// </summary>
        public StudioPanel(Mirilix.Core.Application.ViewModels.Studio.StudioViewModel pViewModel, Mirilix.Windows.DMS.IWinDMSManager pDMSManager)
            : this()
        {
            // The parameterless constructor runs first, so ViewModel and DMSManager are still null
            // while the controls are being built.
            ViewModel = pViewModel;
            DMSManager = pDMSManager;
        }

        #endregion Constructors

        #region Private Methods

        private void UpdateGlobalColors() {
            // Always uses the system light control colour, whatever the event reports.
            StatusComboBox.BackColor = SystemColors.ControlLightLight;
        }

        #region Event Handlers

        /// <summary>
        /// Posted to the UI thread if raised elsewhere. InitalLayout is called again after
        /// ShowSessionPanel because the setter lays out only when the context actually changes, and
        /// this ensures a fresh layout even if the panel was already InSession. The session history
        /// is then bound to ChatPanel.
        /// </summary>
        private void OnJoinSession() {
            if (Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action(OnJoinSession));
            } else {
                ShowSessionPanel();
                InitalLayout();

                if (StudioManager.Client.ActiveSession != null) {
                    StudioManager.Client.ActiveSession.SessionHistory.Init(ChatPanel);
                }
            }
        }

        /// <summary>
        /// Reacts only when access is set to Denied for the session currently joined; other
        /// sessions and other access levels are ignored.
        /// </summary>
        private void OnAttendeeAccessChanged(string pEventsessionID, int pPrivilege) {
            if (StudioManager.Client.InSession) {
                ISession activeSession = StudioManager.Client.ActiveSession;
                if (pPrivilege == (int)SessionAttendeeAccess.Denied && activeSession.SessionID == pEventsessionID) {
                    // The name is read before leaving, because after LeaveSession the active
                    // session no longer refers to it.
                    string sessionName = StudioManager.Client.ActiveSession.SessionName;
                    StudioManager.Client.LeaveSession(true);
                    Core.DoErrorMessage(string.Format(Resources.ErrStrStudioSessionLostAccess, sessionName));
                }
            }
        }

        /// <summary>
        /// A boot only needs the mode reported again and a repaint; the session redraws its own
        /// lists.
        /// </summary>
        private void OnAttendeeBoot() {
            RefreshLayout();
        }

        /// <summary>
        /// Picks the scroll bar to move from the display context and the section under the pointer.
        /// Recents always scrolls the main bar, InSession hit-tests attendees, then documents, then
        /// history, and InProject hands the wheel to the project view.
        /// </summary>
        internal void OnStudioMouseWheel(object sender, MouseEventArgs e)
        {
            VScrollBar targetScroller = null;

            if ( Bounds.Contains( e.Location ) ) {
                Point pt = _StudioMouseMoveLast;

                var ctl = sender as Control;
                if ( ctl != null ) {
                    // The wheel event may come from a child control, so its location is mapped
                    // through screen coordinates into this panel's coordinates before hit-testing.
                    Point screenMouseLoc = ctl.PointToScreen( e.Location );
                    pt = PointToClient( screenMouseLoc );
                }

                switch ( _DisplayContext ) {
                    case SessionDisplayEnum.Recents:
                        targetScroller = vScrollBar;
                        break;

                    case SessionDisplayEnum.InSession:
                        Rectangle arrAttRect = StudioManager.Client.ActiveSession.SessionAttendees.Bounds;
                        Rectangle arrDocRect = StudioManager.Client.ActiveSession.SessionDocuments.Bounds;
                        Rectangle arrHisRect = StudioManager.Client.ActiveSession.SessionHistory.Bounds;

                        if ( arrAttRect.Contains( pt ) ) {
                            targetScroller = vScrollBarAttendees;
                        } else if ( arrDocRect.Contains( pt ) ) {
                            targetScroller = vScrollBarDocuments;
                        } else if ( arrHisRect.Contains( pt ) ) {
                            // History scrolls through ChatPanel's own handler, so no panel scroll
                            // bar is selected for it.
                            ChatPanel.SessionPanelOnMouseWheel( sender, e );
                        }

                        break;

                    case SessionDisplayEnum.InProject:
                        ActiveProjectView.DoMouseWheel(sender, e);
                        break;
                }

                if ( targetScroller != null ) {
                    // One notch is a Delta of 120 and moves one SmallChange. With SmallChange 20,
                    // a Delta of 120 subtracts 20 (scroll up) and a Delta of -240 adds 40.
                    int newValue = targetScroller.Value - ( int ) ( targetScroller.SmallChange * ( e.Delta / 120.0f ) );

                    if ( targetScroller.Visible ) {
                        // Previews and tips are hidden before the content moves, because they
                        // would otherwise point at items that have scrolled away.
                        OnMouseMoveRefetch();

                        // Clamped between Minimum and Maximum minus LargeChange, the last value
                        // that still shows a full page. For example, Maximum 500 and LargeChange
                        // 200 stop at 300.
                        if ( newValue > ( targetScroller.Maximum - targetScroller.LargeChange ) ) {
                            targetScroller.Value = targetScroller.Maximum - targetScroller.LargeChange;
                        } else if ( newValue < targetScroller.Minimum ) {
                            targetScroller.Value = targetScroller.Minimum;
                        } else {
                            targetScroller.Value = newValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached only through OnMouseUp for presses that moved less than 4 pixels, that is, for
        /// clicks. The scroll offsets are passed so the sections can convert the click point into
        /// content coordinates.
        /// </summary>
        private void StudioPanel_MouseUp(object sender, MouseEventArgs e) {
            switch ( _DisplayContext ) {
                case SessionDisplayEnum.Recents:
                    StudioRecentSection.HandleMouseDown( e, vScrollBar.Value );
                    break;

                case SessionDisplayEnum.InSession:
                    StudioManager.Client.ActiveSession.MouseUp(this, e, vScrollBarAttendees.Value, vScrollBarDocuments.Value);
                    break;

                case SessionDisplayEnum.Initial:
                    // do nothing
                    break;
            }

            // Suppresses hover tooltips until the pointer moves again.
            _ItemPreviewFlag = true;
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e) {
            // Shared by all three scroll bars. A repaint is enough, because painting reads the
            // current Value of each bar.
            Invalidate();
        }

        /// <summary>
        /// Moves only the recents bar, whatever the context, using the same notch step and clamp as
        /// OnStudioMouseWheel.
        /// </summary>
        internal void StudioPanel_MouseWheel(object sender, MouseEventArgs e) {
            if (Bounds.Contains(e.Location)) {
                int newValue = vScrollBar.Value - (int)(vScrollBar.SmallChange * (e.Delta / 120.0f));

                if (vScrollBar.Visible) {
                    if (newValue > (vScrollBar.Maximum - vScrollBar.LargeChange)) {
                        vScrollBar.Value = vScrollBar.Maximum - vScrollBar.LargeChange;
                    } else if (newValue < vScrollBar.Minimum) {
                        vScrollBar.Value = vScrollBar.Minimum;
                    } else {
                        vScrollBar.Value = newValue;
                    }
                }
            }
        }

        private void StudioPanel_Resize(object sender, EventArgs e) {
            // Same 20-pixel rule as the InSession switch, so the status box keeps reaching the
            // right edge. The scroll bars are recomputed by the repaint.
            if ( Width - StatusComboBox.Left > 20 )
                StatusComboBox.Width = Width - StatusComboBox.Left;

            Invalidate();
        }

        private void LeaveSessionLabel_Click(object sender, EventArgs e) {
            // Leaves the session with the same argument the access-denied path uses. The view
            // switch follows from the client's LeaveSessionEvent.
            StudioManager.Client.LeaveSession(true);
        }

        private void StudioPanel_KeyDown( object sender, KeyEventArgs e )
        {
            // F5 refreshes whatever the current context shows and consumes the key. In InProject
            // every key goes to the project view and stops there; in the other contexts any other
            // key falls through to Core.InputManager.
            switch (_DisplayContext)
            {
                case SessionDisplayEnum.Initial:
                    if ( e.KeyData == Keys.F5 ) {
                        Invalidate();
                        return;
                    }
                    break;

                case SessionDisplayEnum.Recents:
                    if ( e.KeyData == Keys.F5 ) {
                        StudioRecentSection.UpdateProjectsAndSession();
                        return;
                    }
                    break;

                case SessionDisplayEnum.InSession:
                    if ( e.KeyData == Keys.F5 ) {
                        // The wait cursor is reset in the finally block even if a refresh throws.
                        // Privileges are refreshed before the attendee and document lists that
                        // depend on them.
                        try {
                            Revu.Application.WaitCursor();
                            StudioManager.Client.ActiveSession.RefreshSessionPrivileges();
                            StudioManager.Client.ActiveSession.SessionAttendees.RefreshSessionAttendeeList( false );
                            StudioManager.Client.ActiveSession.SessionDocuments.RefreshSessionDocumentList( false );
                            StudioManager.Client.ActiveSession.SessionHistory.InvalidateHistory();
                        }
                        finally {
                            Revu.Application.ResetCursorToDefault();
                        }
                        return;
                    }
                    break;

                case SessionDisplayEnum.InProject:
                    ActiveProjectView.OnKeyDown(sender, e);
                    return;
            }

            Core.InputManager.KeyDown( e );
        }

        private void StudioPanel_KeyUp(Object sender, KeyEventArgs e)
        {
            // Mirrors StudioPanel_KeyDown: in InProject the project view takes the key and the
            // input manager does not see it.
            switch (_DisplayContext)
            {
                case SessionDisplayEnum.InProject:
                    ActiveProjectView.OnKeyUp(sender, e);
                    return;
            }

            Core.InputManager.KeyUp(e);
        }

        private void cbStatusDrawItem(object sender, DrawItemEventArgs e) {
            // An index of -1 is the edit portion with no item, and nothing is drawn for it.
            if (e.Index >= 0) {
                string drawString = StatusComboBox.Items[e.Index].ToString();
                Color drawColor = e.ForeColor;
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled) {
                    drawColor = SystemColors.GrayText;
                }

                // "-" entries are drawn as a separator line across the middle of the row. For
                // example, Y 40 and Height 17 give a line at 48.
                if (!drawString.Equals("-")) {
                    // An empty entry is shown as the computer label, and the desktop and personal
                    // folder paths are shown by their localized names rather than the raw path.
                    if (string.IsNullOrEmpty(drawString)) {
                        drawString = Resources.StrComputer;
                    } else if (drawString.Equals(Environment.GetFolderPath(Environment.SpecialFolder.Desktop))) {
                        drawString = Resources.StrDesktop;
                    } else if (drawString.Equals(Environment.GetFolderPath(Environment.SpecialFolder.Personal))) {
                        drawString = Resources.StrDocuments;
                    }


                    // Disabled rows get a plain control-coloured background and grey text instead
                    // of the selection background.
                    if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled) {
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    } else {
                        e.DrawBackground();
                    }
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                    // PathEllipsis shortens a long entry by removing text from its middle. The two
                    // Preserve flags keep any clip and translation already set on the graphics.
                    TextFormatFlags flags = TextFormatFlags.PathEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

                    Rectangle drawingArea = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                    // Uses the parent control's font rather than this panel's.
                    TextRenderer.DrawText(e.Graphics, drawString, Core.ParentControl.Font, drawingArea, drawColor, flags);
                } else {
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    int lineY = e.Bounds.Y + (int)(e.Bounds.Height / 2.0);
                    e.Graphics.DrawLine(Pens.Black, e.Bounds.Left, lineY, e.Bounds.Right, lineY);
                }
            }
        }

        private void StatusBox_DropdownClosed(object sender, EventArgs e) {
            // Set while the handler runs, so SelectedIndexChanged raised by its own refilling or
            // retexting returns here immediately.
            if (_Populating)
                return;

            // The finally clears the guard on every exit, including the early return when the
            // message is unchanged.
            try {
                _Populating = true;
                if ("-".Equals(StatusComboBox.Text)) {
                    // Choosing the separator puts the attendee's current message back in the box
                    // and sends nothing.
                    ShowCurrentStatusMessage(StudioManager.Client.ActiveSession.ActiveAttendee.StatusMessage);
                } else if (string.Equals(StatusComboBox.Text, Resources.StrCustomize + "...", StringComparison.OrdinalIgnoreCase)) {
                    ShowCurrentStatusMessage(StudioManager.Client.ActiveSession.ActiveAttendee.StatusMessage);
                    using (DialogCustomizeAttendeeStatus dlg = new DialogCustomizeAttendeeStatus()) {
                        dlg.Initialize();
                        if (dlg.ShowDialog(Core.ParentControl) == DialogResult.OK) {
                            Populate(true, true);

                            ShowCurrentStatusMessage(dlg.AttendeeStatus);

                            // A non-zero result from SetStatusMessage is treated as failure and
                            // empties the box.
                            if (StudioManager.Client.SetStatusMessage(StatusComboBox.Text) != 0) {
                                ShowCurrentStatusMessage(String.Empty);
                            }
                        }
                    }
                } else {
                    // Free text or a listed status is sent only while in a session with an active
                    // attendee.
                    var currentAttendee = StudioManager.Client.ActiveSession != null ? StudioManager.Client.ActiveSession.ActiveAttendee : null;
                    if (StudioManager.Client.InSession && currentAttendee != null) {
                        // A case-insensitive match with the current message sends nothing.
                        if (string.Compare(currentAttendee.StatusMessage, StatusComboBox.Text, StringComparison.OrdinalIgnoreCase) == 0)
                            return;
                        
                        if (StudioManager.Client.SetStatusMessage(StatusComboBox.Text) != 0)
                            ShowCurrentStatusMessage(string.Empty);
                        else {
                            // After a successful send the list is refilled only if the typed text
                            // is not one of its entries, and the text is kept.
                            Populate(false, true);
                        }
                    }
                }
            } finally {
                _Populating = false;
            }

        }

        private void ShowCurrentStatusMessage(string pStatusMessage) {
            StatusComboBox.Text = pStatusMessage;
        }

        /// <summary>
        /// Enter commits the status in the same way as a selection, but only in a session.
        /// SuppressKeyPress stops the combo box from handling the key itself.
        /// </summary>
        private void StatusBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyData == Keys.Return)
                if (StudioManager.Client.InSession) {
                    e.SuppressKeyPress = true;
                    StatusBox_DropdownClosed( sender, e );
                }
        }

        /// <summary>
        /// Leaving the box commits whatever was typed, so an edit is not lost when focus moves
        /// away.
        /// </summary>
        private void StatusBox_Leave(object sender, EventArgs e) {
            if (StudioManager.Client.InSession) {
                StatusBox_DropdownClosed( sender, e );
            }
        }

        private void OnProjectLoaded(IProjectContext pContext) {
            // The project's join and leave handlers are attached while it is loaded and removed in
            // OnProjectUnloading. Each pair must stay matched so that a reloaded project is not
            // handled twice.
            pContext.ProjectJoinedEvent += OnProjectJoined;
            pContext.ProjectLeftEvent += OnProjectLeft;
        }

        private void OnProjectUnloading( IProjectContext pContext ) {
            pContext.ProjectJoinedEvent -= OnProjectJoined;
            pContext.ProjectLeftEvent -= OnProjectLeft;
        }

        private void OnProjectUnloaded() {
            // Posted to the UI thread if needed; with no active project the panel falls back to
            // the home view.
            if (Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action(OnProjectUnloaded));
            }
            else {
                ShowHomePanel();
            }
        }

        private void OnProjectLeft(ProjectLeftEventArgs pEventArgs)
        {
            // Only the project view is told; the display context is left as it is.
            ActiveProjectView.Leave();
        }

        private void OnProjectJoined(ProjectJoinedEventArgs pEventArgs)
        {
            if ( Revu.Application.InvokeRequired ) {
                Revu.Application.BeginInvoke(new Action<ProjectJoinedEventArgs>(OnProjectJoined), new object[] { pEventArgs } );
            }
            else {
                // The project view joins first. A panel in a session stays there and just
                // refreshes, Initial and Recents move to the project view, and InProject needs
                // nothing more.
                ActiveProjectView.Join();

                switch ( DisplayContext ) {
                    case SessionDisplayEnum.InSession:
                        RefreshLayout();
                        break;
                    case SessionDisplayEnum.Initial:
                    case SessionDisplayEnum.Recents:
                        ShowProjectPanel();
                        break;
                }
            }
        }

        #endregion

        #endregion Private Methods

        #region Event Overrides
        protected override void OnLoad( EventArgs e ) {
            base.OnLoad( e );

            // Set after base.OnLoad, once the panel's size is known, so the history starts out as
            // wide as the panel.
            ChatPanel.Width = Width;
        }

        protected override void OnPaint( PaintEventArgs e ) {
            try {
                LinearGradientBrush gradientBrush = null;

                // The session view paints its own background, so the gradient is drawn only
                // outside InSession.
                if (_DisplayContext != SessionDisplayEnum.InSession) {
                    // The height is kept at least 1 because a LinearGradientBrush whose two points
                    // coincide cannot be created. A zero-height panel would otherwise give (0,0)
                    // to (0,0).
                    int height = Math.Max(Height, 1);
                    gradientBrush = new LinearGradientBrush(Point.Empty,
                        new Point(0, height), ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd);
                    e.Graphics.FillRectangle(gradientBrush, 0, 0, Width, Height);
                }

                // The translation has to come before painting so that Recents content is drawn
                // shifted by the scroll position.
                PaintTransform(e.Graphics);

                Rectangle paintingRect = CalculateDrawingArea();
                PaintPanel(e.Graphics, paintingRect);

                if (gradientBrush != null) {
                    gradientBrush.Dispose();
                }
            } catch (Exception)
            {
			}
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // Taking focus here lets the KeyDown and KeyUp handlers receive keys after a click.
            Focus();
            _StudioSizerMouseDown = e.Location;

            switch ( _DisplayContext )
            {
                case SessionDisplayEnum.InSession:
                    // The sizer is hit-tested at the last move location rather than at the press
                    // point; in other contexts no sizer drag can start.
                    _MovingSizer = StudioManager.Client.ActiveSession.MouseOnSizer(_StudioMouseMoveLast);
                    break;
                default:
                    _MovingSizer = false;
                    break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            // A release counts as a click when it is less than 4 pixels from the press on both
            // axes. For example, (10,10) to (13,12) is a click, while (10,10) to (14,10) is not.
            if ( Math.Abs( _StudioSizerMouseDown.X - e.Location.X ) < 4 ) {
                if ( Math.Abs( _StudioSizerMouseDown.Y - e.Location.Y ) < 4 ) {
                    // Posted with BeginInvoke, so the click runs after the current mouse message
                    // has finished.
                    BeginInvoke( new MouseEventHandler( StudioPanel_MouseUp ), this, e );
                    _ItemPreviewFlag = true;
                }
            }
            // Clears the press and the sizer drag and hides previews, for clicks and drags alike.
            _StudioSizerMouseDown = Point.Empty;
            _MovingSizer = false;
            OnMouseMoveRefetch();
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            // Only points left of the panel's right edge are tracked. The timer's synthetic point
            // at X -1 also passes this test, which makes the sections see a pointer that is off
            // every item.
            if ( e.X < Width ) {
                if ( Math.Abs( e.X - _StudioMouseMoveLast.X ) > 1 || Math.Abs( e.Y - _StudioMouseMoveLast.Y ) > 1 ) {
                    _ItemPreviewFlag = false;
                }

                switch ( _DisplayContext ) {
                    case SessionDisplayEnum.Recents:
                        StudioRecentSection.HandleMouseMove(this, e, vScrollBar.Value);

                        if ( _StudioSizerMouseDown.IsEmpty == false ) {
                            // The distance is the sum of the X and Y differences. A press at
                            // (50,50) moved to (56,55) gives 11, which starts a drag, and clearing
                            // the press means each press starts at most one drag.
                            int dist = Math.Abs(_StudioSizerMouseDown.X - e.X) + Math.Abs(_StudioSizerMouseDown.Y - e.Y);
                            if (dist > 10) {
                                _StudioSizerMouseDown = Point.Empty;
                                StudioRecentSection.HandleDrag(this, e, vScrollBar.Value);
                            }
                        }

                        break;

                    case SessionDisplayEnum.InSession:
                        if ( StudioManager.Client.InSession ) {
                            if ( _MovingSizer ) {
                                
                                // The height available to the sections is the panel height minus
                                // the title bar.
                                float height = Height - StudioClientUtil.TITLE_HEIGHT;

                                // move the sizer and manually adjust the heights
                                if ( StudioManager.Client.ActiveSession.MoveOnSizer( ( int ) height, _StudioMouseMoveLast, e.Location ) ) {
                                    // The percentages are recomputed from the heights the session
                                    // settled on. For example, a usable height of 400 and an
                                    // attendees section of 100 give 0.25; these values are then
                                    // saved and reused by InitalLayout.
                                    _BaselineAttendeesPercent = StudioManager.Client.ActiveSession.SessionAttendees.Height / height;
                                    _BaselineDocumentsPercent = StudioManager.Client.ActiveSession.SessionDocuments.Height / height;

                                    // Refresh repaints at once rather than waiting, so the sizer
                                    // follows the pointer while it is dragged.
                                    Refresh();
                                }
                            } else if ( StudioManager.Client.ActiveSession.MouseOnSizer( e.Location ) ) {
                                // Over the sizer the pointer becomes a split cursor and no item
                                // hover is processed.
                                Cursor = Cursors.HSplit;
                            } else {
                                Cursor = Cursors.Default;
                                StudioManager.Client.ActiveSession.MouseMove( this, e, vScrollBarAttendees.Value, vScrollBarDocuments.Value );
                            }
                        }
                        break;

                    case SessionDisplayEnum.Initial:
                        break;
                }

                // Updated only inside the width check, after the handlers have used the previous
                // value.
                _StudioMouseMoveLast = e.Location;
            }

            // The project view receives every move in InProject, including those beyond the
            // panel's width.
            if (_DisplayContext == SessionDisplayEnum.InProject)
                ActiveProjectView.OnMouseMove(this, e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            // Previews are hidden only when the timer ticks, which is cancelled if the pointer
            // comes back in time.
            MouseLeaveTimer.Start();
        }

        protected override void OnMouseEnter(EventArgs e) {
            MouseLeaveTimer.Stop();
        }

        protected override void OnMouseHover(EventArgs e) {
            try {
                // Skipped right after a click, until the pointer has moved.
                if (_ItemPreviewFlag) {
                    return;
                }

                switch ( _DisplayContext ) {
                    case SessionDisplayEnum.Recents:
                        StudioRecentSection.ShowToolTips(e, this, _StudioMouseMoveLast, vScrollBar.Value);
                        break;
                    case SessionDisplayEnum.InSession:
                        if ( StudioManager.Client.InSession ) {
                            StudioManager.Client.ActiveSession.MouseHover(this, e, _StudioMouseMoveLast, vScrollBarAttendees.Value, vScrollBarDocuments.Value);
                        }
                        break;

                    case SessionDisplayEnum.Initial:
                        break;
                }
            } finally {
                // Runs even when a handler throws or the click flag causes an early return.
                FormsUtil.ResetMouseHover(this.Handle);
            }
        }

        #endregion Event Overrides

        #region IItemPreviewContainer

        bool IItemPreviewContainer.EnableArrowKeyEvents {
            get {
                // Arrow keys are always handed to the panel while a preview is shown.
                return true;
            }
        }
        void IItemPreviewContainer.ShowToolTip(string pText, Point pShowPosition) {
            Rectangle screenBounds = Screen.GetWorkingArea(this);
            Point newPoint = PointToScreen(pShowPosition);
            Size textSize = DrawingUtil.MeasureText(Font, pText);
            // A tip that would run past the working area's width is moved down by one recent
            // item's height. For example, X 1700 with text 300 wide on a 1920-wide area gives 2000
            // and is moved.
            if (newPoint.X + textSize.Width > screenBounds.Width) {
                pShowPosition = new Point(pShowPosition.X, pShowPosition.Y + StudioRecentSection.ITEM_HEIGHT);
            }

            HelpTip.Show(pText, this, pShowPosition);
        }

        void IItemPreviewContainer.ShowToolTip(IBaseItem pBaseItem) {
            // Previews and tips appear only while the application's main form is a FormCustomFrame
            // and that frame is active.
            if (Revu.Application.FindForm() is FormCustomFrame && ((FormCustomFrame)Revu.Application.FindForm()).IsActivated) {
                if (LocalShouldShowPreview(pBaseItem)) {
                    // A preview point is always computed with the documents scroll offset.
                    Point previewPoint = pBaseItem.GetToolTipShowPoint(vScrollBarDocuments.Value);
                    Rectangle screenBounds = Screen.GetWorkingArea(this);
                    Point newPoint = PointToScreen(previewPoint);
                    int fileItemInfoOffset = Width - pBaseItem.Bounds.Width;

                    // The preview is treated as 400 pixels wide and flipped to the left when it
                    // would leave the working area. For example, Width 250 and item width 230 give
                    // an offset of 20, so X 240 becomes 240-250-400+20 = -390.
                    if (newPoint.X + 400 > screenBounds.Width) {
                        previewPoint = new Point(previewPoint.X - Width - 400 + fileItemInfoOffset, previewPoint.Y);
                    }
                    ItemPreviewDropDown.Reset();
                    ItemPreviewDropDown.SetFile(pBaseItem);
                    ItemPreviewDropDown.Show(this, previewPoint);
                } else {
                    Point showPoint = Point.Empty;
                    // The scroll offset depends on the item kind: the attendees bar for attendees,
                    // the documents bar for documents, and the recents bar for anything else.
                    if ((pBaseItem as ISessionAttendee) != null) {
                        showPoint = pBaseItem.GetToolTipShowPoint(vScrollBarAttendees.Value);
                    } else if ((pBaseItem as ISessionDocument) != null) {
                        showPoint = pBaseItem.GetToolTipShowPoint(vScrollBarDocuments.Value);
                    } else {
                        showPoint = pBaseItem.GetToolTipShowPoint(vScrollBar.Value);
                    }

                    Rectangle screenBounds = Screen.GetWorkingArea(this);
                    Point newPoint = PointToScreen(showPoint);
                    // Only the full path is measured, so a document's appended progress text is
                    // not part of the width used to flip the tip.
                    Size textSize = DrawingUtil.MeasureText(Font, pBaseItem.FullPath);

                    string drawString = pBaseItem.FullPath;
                    if (pBaseItem as ISessionDocument != null) {
                        drawString += (pBaseItem as ISessionDocument).ProgressString(true);
                    }

                    if (newPoint.X + textSize.Width > screenBounds.Width) {
                        // A flipped tip moves left by the panel width, the text width and 16
                        // pixels, less the recents bar width when that bar is visible.
                        showPoint = new Point(showPoint.X - Width - textSize.Width - 16 + (vScrollBar.Visible ? vScrollBar.Width : 0), showPoint.Y);
                    }
                    HelpTip.Show(drawString, this, showPoint);
                }
            }
        }

        void IItemPreviewContainer.DoMouseMove() {
            // A move is synthesized at the cursor only if the cursor is inside the client area, so
            // the hover state is rebuilt without a real mouse message.
            Point mouseInControl = PointToClient(Cursor.Position);
            if (this.ClientRectangle.Contains(mouseInControl)) {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, mouseInControl.X, mouseInControl.Y, 0));
            }
        }

        void IItemPreviewContainer.DoKeyDown(KeyEventArgs e) {
            // OnKeyDown raises the panel's KeyDown event, so keys from the preview reach
            // StudioPanel_KeyDown as if typed on the panel.
            OnKeyDown(e);
        }
        void IItemPreviewContainer.DoKeyUp(KeyEventArgs e) {
            OnKeyUp(e);
        }
        void IItemPreviewContainer.SelectionChanged(object sender, bool pSelected) {
            // A change of selection on an item hides both the preview and the tip, while an
            // ItemButton being deselected hides only the tip.
            if (sender is IBaseItem) {
                OnMouseMoveRefetch();
            }
            else if (sender is ItemButton && !pSelected) {
                HelpTip.Hide(this);
            }
        }
        void IItemPreviewContainer.PreviewMouseEnter() {
            // The pointer entering the preview counts as staying on the panel.
            MouseLeaveTimer.Stop();
        }
        void IItemPreviewContainer.PreviewMouseLeave() {
            MouseLeaveTimer.Start();
        }
        #endregion

        internal void SetFloatingTab(DockTabStudio pDockTabStudio) {
            // Must be called before anything that toggles buttons, because StudioBaseline is
            // otherwise null.
            StudioBaseline = pDockTabStudio;
        }

        #region Autologin code
        private bool IsAutoLoginSet() {
            // All three conditions must hold: the remember-password preference is on and both the
            // stored email and the stored password are non-empty.
            bool retValue = true;

            // Check to see if the auto is enable
            retValue = retValue && DradeZa.APreferences.Keg.SessionRememberPassword;

            // Ensure user has an email.
            retValue = retValue && !string.IsNullOrEmpty(DradeZa.APreferences.Keg.SessionUserEmail);
            
            // Make sure the user has a password
            retValue = retValue && !string.IsNullOrEmpty(DradeZa.APreferences.Keg.SessionUserPassword);
            
            return retValue;
        }

        /// <summary>
        /// Called when trying to automatically log in
        /// </summary>
        public void AutoLogin() {
            // success stays true when the work finishes on this thread, and the finally block then
            // restores buttons, cursor and the auto-login state. It becomes false only when a
            // background thread is started, and that thread's AutoSignInOnline restores the
            // buttons and the auto-login state itself.
            bool success = true;

            StudioBaseline.ToggleButtons(false);

            try {
                Revu.Application.StartingCursor();

                // The early returns still pass through the finally block with success true.
                if ( !IsAutoLoginSet() )
                    return;

                if ( !StudioBaseline.IsShown )
                    return;

                // check that the client needs to login
                if (!StudioManager.Client.SignedIn) {
                    success = false;
                    // Sign-in runs on a background thread so dialogs and network calls do not
                    // block this call.
                    var safeThread = ThreadFactory.CreateBackgroundThread(AutoLoginAsync);
                    safeThread.Start();
                }
            }
            finally {
                if ( success ) {
                    StudioBaseline.ToggleButtons(true);
                    Revu.Application.ResetCursorToDefault();
                    StudioClient.StopAutoLogin();
                }
            }
        }

        /// <summary>
        /// Body of the auto-login background thread.
        /// </summary>
        private void AutoLoginAsync() {
            AutoSignInOnline();
        }

        private void OnSwitchProject(string pProjectID) {
            if (Revu.Application.InvokeRequired)
                Revu.Application.BeginInvoke(new Action<string>(OnSwitchProject), new object[] { pProjectID });
            else {
                // After leaving a session, the project view is shown if the client is still
                // actively in that project ID, and the home view otherwise.
                if (StudioClient.ActivelyInProject(pProjectID))
                    ShowProjectPanel();
                else
                    ShowHomePanel();
            }
        }

        private void OnProjectDeleted() {
            // Marshals through this control rather than the application object, then reloads the
            // recents lists.
            if (InvokeRequired) {
                BeginInvoke(new Action(OnProjectDeleted));
                return;
            }

            StudioRecentSection.UpdateProjectsAndSession();
        }

        private void OnSignOut() {
            // Posted to the UI thread if needed.
            if (Revu.Application.InvokeRequired)
                Revu.Application.BeginInvoke(new Action(OnSignOut));
            else
                ShowLoggedOutPanel();
        }

        private void OnSignIn(StudioClientMode pClientMode) {
            if (Revu.Application.InvokeRequired) {
                Revu.Application.BeginInvoke(new Action<StudioClientMode>(OnSignIn), new object[] { pClientMode });
            }
            else {
                // A sign-in from the logged-out view goes to Recents. In any other view the mode
                // is reported again and the lists are reloaded, and the project view is told of
                // the new client mode in both cases.
                if ( DisplayContext == SessionDisplayEnum.Initial ) {
                    ShowHomePanel();
                }
                else {
                    RefreshLayout();

                    Invalidate();

                    StudioRecentSection.UpdateProjectsAndSession();
                }

                if ( ActiveProjectView != null ) {
                    ActiveProjectView.HandleSignInEvent( pClientMode );
                }
            }
        }
        #endregion

        internal void ReadNode(System.Xml.XmlNode pFloatPanelNode) {
            try {
                XmlNode node;

                // The recents section reads its own child element.
                StudioRecentSection.LoadXML(pFloatPanelNode.SelectSingleNode("Studio"));

                node = pFloatPanelNode.SelectSingleNode("AttendeesPercent");
                // A missing or unparsable percentage keeps the current value, which is 0.25 by
                // default. Numbers are parsed with PDFUtil.NFI, the same format WriteFloatNodes
                // uses.
                if (node != null && !string.IsNullOrEmpty(node.FirstChild.Value)) {
                    float attendeesPercent;
                    if (float.TryParse(node.FirstChild.Value, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out attendeesPercent))
                        _BaselineAttendeesPercent = attendeesPercent;
                }

                node = pFloatPanelNode.SelectSingleNode("DocumentsPercent");
                if (node != null && !string.IsNullOrEmpty(node.FirstChild.Value)) {
                    float documentsPercent;
                    if (float.TryParse(node.FirstChild.Value, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out documentsPercent))
                        _BaselineDocumentsPercent = documentsPercent;
                }

                node = pFloatPanelNode.SelectSingleNode(KEY_WELCOME_2010);
                // A missing element means the welcome screen is shown. A value that bool.Parse
                // rejects throws, and the catch below then skips every setting that follows.
                ShowWelcomeScreen = node != null ? bool.Parse(node.FirstChild.Value) : true;

                ChatPanel.Read(pFloatPanelNode.SelectSingleNode("Record"));

                node = pFloatPanelNode.SelectSingleNode("StudioPendingChangesHeightFactorRelativeToParent");
                if (node != null)
                {
                    float pendingChangesHeightFactorRelativeToParent = 0f;
                    if (float.TryParse(node.InnerText, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out pendingChangesHeightFactorRelativeToParent))
                    {
                        // Goes through the property setter, so the value is forwarded to the
                        // project view.
                        PendingChangesHeightFactorRelativeToParent = pendingChangesHeightFactorRelativeToParent;
                    }
                }
            }
            catch (Exception ex) {
                // Any failure is reported, and the settings not yet read keep their current
                // values.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// The dock tab's settings element, read as ReadNode reads the panel's node.
        /// </summary>
        public void LoadUserSettings(System.Xml.Linq.XElement pXel) {
            // Converts the XElement into an XmlNode through a reader, so that ReadNode can read
            // it.
            XmlDocument document = new XmlDocument();
            using (XmlReader reader = pXel.CreateReader()) {
                ReadNode(document.ReadNode(reader));
            }
        }

        /// <summary>
        /// The dock tab's settings, written by WriteFloatNodes; the dock always saves through a text writer.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlWriter) {
            // Writers of any other type are silently skipped and nothing is saved.
            if (pXmlWriter is XmlTextWriter xmlTextWriter)
                WriteFloatNodes(xmlTextWriter);
        }

        internal void WriteFloatNodes( XmlTextWriter pUserSettingsXml)
        {
            // Writes the same element names that ReadNode reads. Numbers use PDFUtil.NFI so they
            // parse back with the same format, and the bool is written as "True" or "False", which
            // bool.Parse accepts.
            pUserSettingsXml.WriteStartElement("Studio");
            StudioRecentSection.SaveXML(pUserSettingsXml);
            pUserSettingsXml.WriteEndElement();

            pUserSettingsXml.WriteElementString("AttendeesPercent", _BaselineAttendeesPercent.ToString(PDFUtil.NFI));
            pUserSettingsXml.WriteElementString("DocumentsPercent", _BaselineDocumentsPercent.ToString(PDFUtil.NFI));
            pUserSettingsXml.WriteElementString(KEY_WELCOME_2010, ShowWelcomeScreen.ToString());

            pUserSettingsXml.WriteStartElement("Record");
            ChatPanel.Save(pUserSettingsXml);
            pUserSettingsXml.WriteEndElement();

            // Read through the property, so the project view's current factor is the one saved.
            pUserSettingsXml.WriteElementString("StudioPendingChangesHeightFactorRelativeToParent", PendingChangesHeightFactorRelativeToParent.ToString(PDFUtil.NFI));
        }

        internal void RefreshLayout() {
            // Unlike most callers, this one checks StudioBaseline for null, so it can run before
            // SetFloatingTab.
            if (StudioBaseline != null)
                StudioBaseline.LastMode(_DisplayContext);

            Invalidate();
        }

        private void InvalidateStudio() {
            // Posted after every paint. Each update repaints only if it changed something, so once
            // the bars are stable the paint-and-post cycle ends.
            UpdateRecentsScrollBar();
            UpdateAttendeesScrollBar();
            UpdateDocumentsScrollBar();
        }

        private void UpdateRecentsScrollBar() {
            try {
                // Outside Recents the bar is simply hidden.
                if (_DisplayContext != SessionDisplayEnum.Recents) {
                    vScrollBar.Visible = false;
                    return;
                }

                int contentHeight = StudioRecentSection.Height;
                bool changed = false;
                // Maximum is the content height and LargeChange the panel height. For example,
                // content 900 on a 400-pixel panel makes the bar visible, and wheel scrolling
                // stops at 500.
                bool needsScroll = contentHeight > Height;

                if (vScrollBar.Visible != needsScroll) {
                    changed = true;
                    vScrollBar.Visible = needsScroll;
                }

                if (vScrollBar.Maximum != contentHeight) {
                    changed = true;
                    vScrollBar.Maximum = contentHeight;
                }

                vScrollBar.Minimum = 0;
                vScrollBar.LargeChange = Height;

                // The row step is taken from the recent item height only when that height is
                // positive, so SmallChange is never set to zero or below.
                if (StudioRecentSection.ITEM_HEIGHT > 0)
                    vScrollBar.SmallChange = StudioRecentSection.ITEM_HEIGHT;

                // A hidden bar is put back to 0, so content is not drawn scrolled with no bar to
                // undo it.
                if (!vScrollBar.Visible)
                    vScrollBar.Value = 0;

                if (changed)
                    Invalidate();
            } catch {
            }
        }

        /// <summary>
        /// Sizes the attendees bar from the section's own geometry and pins it to the right edge of
        /// the section, just under its title.
        /// </summary>
        internal void UpdateAttendeesScrollBar() {
            try {
                if (_DisplayContext != SessionDisplayEnum.InSession) {
                    vScrollBarAttendees.Visible = false;
                    return;
                }

                ISession activeSession = StudioManager.Client.ActiveSession;
                if (activeSession == null) {
                    vScrollBarAttendees.Visible = false;
                    return;
                }

                var attendees = activeSession.SessionAttendees;
                // The visible height is the section height minus its title. For example, 200-24 =
                // 176, and items 300 pixels tall then need the bar; a visible height of 0 or less
                // never shows it.
                int visibleHeight = attendees.Height - attendees.HeightTitle;
                int itemsHeight = attendees.HeightOfItems;
                bool changed = false;
                bool needsScroll = itemsHeight > visibleHeight && visibleHeight > 0;

                if (needsScroll) {
                    vScrollBarAttendees.Location = new Point(attendees.TitleRect.Right - vScrollBarAttendees.Width, attendees.TitleRect.Bottom);
                    vScrollBarAttendees.Height = visibleHeight;
                }

                if (vScrollBarAttendees.Visible != needsScroll) {
                    changed = true;
                    vScrollBarAttendees.Visible = needsScroll;
                }

                if (vScrollBarAttendees.Maximum != itemsHeight) {
                    changed = true;
                    vScrollBarAttendees.Maximum = itemsHeight;
                }

                vScrollBarAttendees.Minimum = 0;
                vScrollBarAttendees.LargeChange = visibleHeight;
                vScrollBarAttendees.SmallChange = StudioClientUtil.ROW_HEIGHT;

                if (!vScrollBarAttendees.Visible)
                    vScrollBarAttendees.Value = 0;

                if (changed)
                    Invalidate();
            } catch {
            }
        }

        /// <summary>
        /// Same sizing as the attendees bar, applied to the documents section, with one extra step
        /// that pulls the position back after the list shrinks.
        /// </summary>
        internal void UpdateDocumentsScrollBar() {
            try {
                if (_DisplayContext != SessionDisplayEnum.InSession) {
                    vScrollBarDocuments.Visible = false;
                    return;
                }

                ISession activeSession = StudioManager.Client.ActiveSession;
                if (activeSession == null) {
                    vScrollBarDocuments.Visible = false;
                    return;
                }

                var documents = activeSession.SessionDocuments;
                int visibleHeight = documents.Height - documents.HeightTitle;
                int itemsHeight = documents.HeightOfItems;
                bool changed = false;
                bool needsScroll = itemsHeight > visibleHeight && visibleHeight > 0;

                if (needsScroll) {
                    vScrollBarDocuments.Location = new Point(documents.TitleRect.Right - vScrollBarDocuments.Width, documents.TitleRect.Bottom);
                    vScrollBarDocuments.Height = visibleHeight;
                }

                if (vScrollBarDocuments.Visible != needsScroll) {
                    changed = true;
                    vScrollBarDocuments.Visible = needsScroll;
                }

                if (vScrollBarDocuments.Maximum != itemsHeight) {
                    changed = true;
                    vScrollBarDocuments.Maximum = itemsHeight;
                }

                vScrollBarDocuments.Minimum = 0;
                vScrollBarDocuments.LargeChange = visibleHeight;
                vScrollBarDocuments.SmallChange = StudioClientUtil.ROW_HEIGHT;

                if (!vScrollBarDocuments.Visible)
                    vScrollBarDocuments.Value = 0;

                // Steps back one row at a time while the page runs past Maximum+1 and Value is
                // above one row. For example, Maximum 300, LargeChange 176, SmallChange 20 and
                // Value 200 stop at 120, since 296 is not above 301.
                while (vScrollBarDocuments.Value + vScrollBarDocuments.LargeChange > vScrollBarDocuments.Maximum + 1 && vScrollBarDocuments.Value > vScrollBarDocuments.SmallChange)
                    vScrollBarDocuments.Value -= vScrollBarDocuments.SmallChange;

                if (changed)
                    Invalidate();
            } catch {
            }
        }

        private void OnMouseLeaveTimerTick(object sender, EventArgs e) {
            // Stops itself so that each leave produces one tick.
            MouseLeaveTimer.Stop();

            // A move to a point far outside the panel makes the sections drop their hover state
            // before the previews are hidden.
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, -1, int.MinValue + 10000, 0));
            OnMouseMoveRefetch();
        }

        internal void OnMouseMoveRefetch() {
            // Hides both the preview drop-down and the text tip.
            ItemPreviewDropDown.Hide();
            HelpTip.Hide(this);
        }

        internal int ProjectXOffset() {
            // Width of the recents bar when it is visible and 0 otherwise, so callers can leave
            // room for it.
            return vScrollBar.Visible ? vScrollBar.Width : 0;
        }

        /// <summary>
        /// Width taken by the visible vertical scroll bar, or 0 when it is hidden.
        /// </summary>
        public int ScrollWidth {
            get { return ProjectXOffset(); }
        }

        public void HideToolTip() {
            HelpTip.Hide(this);
        }

        internal Point GetRecentFileMouseOverPoint(RecentItem pRecentItem) {
            // Without an item, the bottom-right corner of Bounds is returned, which is in the
            // parent's coordinates.
            if (pRecentItem != null) {
                return pRecentItem.GetToolTipShowPoint(vScrollBar.Value);
            } else {
                var rect = Bounds;
                return new Point(rect.Right, Bounds.Bottom);
            }
        }

        // Currently only shows for session documents and project items/folders
        private bool LocalShouldShowPreview(IBaseItem pBaseItem) {
            // With the preview preference off, no item gets a preview.
            if (!DradeZa.APreferences.Keg.RecentFileShowPreview) {
                return false;
            }

            var sessionDocument = pBaseItem as ISessionDocument;
            // Only session documents held locally and project items or folders get a preview;
            // everything else gets a text tip.
            if (sessionDocument != null && sessionDocument.IsLocal) {
                return true;
            }

            if (pBaseItem is ProjectBaseItem) {
                return true;
            }

            return false;
        }

        private void OnHome(StudioClientMode pModeToUse) {
            // Without a stored email or password the client's mode is set up, with LoggedOffMode
            // treated as online, and its sign-in flag is cleared; no sign-in is attempted.
            if (string.IsNullOrEmpty(StudioManager.Credentials.Email) || string.IsNullOrEmpty(StudioManager.Credentials.Password)) {
                switch (pModeToUse) {
                    case StudioClientMode.LoggedOffMode:
                    case StudioClientMode.OnlineMode:
                        StudioManager.Client.SetupOnlineMode();
                        break;
                    case StudioClientMode.OfflineMode:
                        StudioManager.Client.SetupOfflineMode();
                        break;
                }

                StudioManager.Client.ClearSignInFlag();
            } else {
                try {
                    // With credentials, sign-in runs only when the client is not already in the
                    // requested mode, and a LoggedOffMode request does nothing in this branch.
                    switch (pModeToUse) {
                        case StudioClientMode.OnlineMode:
                            if (StudioManager.Client.Mode != StudioClientMode.OnlineMode)
                                StudioManager.Client.SignInOnline(StudioManager.Credentials.Email, StudioManager.Credentials.Password);
                            break;

                        case StudioClientMode.OfflineMode:
                            if (StudioManager.Client.Mode != StudioClientMode.OfflineMode)
                                StudioManager.Client.SignInOffline(StudioManager.Credentials.Email, StudioManager.Credentials.Password);
                            break;
                    }
                }
                catch (EndpointNotFoundException) {
                    // Failures to reach the service lead to the offer to work offline; any other
                    // exception is shown as an error message.
                    PromptUserToWorkOffline();
                }
                catch (CommunicationException) {
                    PromptUserToWorkOffline();
                }
                catch (DisconnectedException) {
                    PromptUserToWorkOffline();
                }
                catch (Exception ex) {
                    Core.DoErrorMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Prompt user to work offline or not.
        /// </summary>
        public void PromptUserToWorkOffline() {
            if ( Revu.Application.InvokeRequired ) {
                // Invoke, unlike BeginInvoke, blocks the calling thread until the user has
                // answered.
                Revu.Application.Invoke( new Action( PromptUserToWorkOffline ) );
                return;
            }

            string studioUrl = DradeZa.APreferences.Keg.StudioURL;
            using ( DialogQuestion dlg = new DialogQuestion() ) {
                string message = string.Format( Resources.ErrStrCouldNotReachXAtThisTime, studioUrl );
                dlg.SetupQuestion(Resources.StrWorkOffline, message, DialogQuestion.DialogQuestionEnum.Yes_No);
                DialogResult dr = dlg.ShowDialog( Core.ParentControl );
                switch ( dr ) {
                    // Only Yes signs in offline with the stored credentials; any other answer
                    // leaves the client as it is.
                    case DialogResult.Yes:
                        try {
                            StudioManager.Client.SignInOffline( StudioManager.Credentials.Email, StudioManager.Credentials.Password );
                        }
                        catch ( Exception ex ) {
                            Core.DoErrorMessage( ex.Message );
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Show registration prompt.
        /// </summary>
        /// <returns>true if activated going to continue, false if the user doesn't want to activate.</returns>
        public bool ShowRegistration() {
            bool registered = false;
            // The result is captured by the lambda, so it is still available after running on the
            // UI thread, where Invoke waits for it.
            Action call = () => registered = Core.ShowRegistration();

            if (Revu.Application.InvokeRequired)
                Revu.Application.Invoke( call );
            else
                call();

            return registered;
        }
        /// <summary>
        /// Show welcome.
        /// </summary>
        /// <returns>true to continue, false if cancel.</returns>
        public bool ShowWelcome() {
            // Returns true when no welcome is needed or when the user accepts it, since accepting
            // clears the flag. Cancelling returns false, and the dialog will be shown again next
            // time.
            if (ShowWelcomeScreen) {
                Action a = ShowWelcomeDialog;

                if ( Revu.Application.InvokeRequired )
                    Revu.Application.Invoke( a );
                else
                    a.Invoke();
            }
            return !ShowWelcomeScreen;
        }

        private void ShowWelcomeDialog() {
            using ( var dlg = new DialogStudioWelcome() ) {
                // Only OK clears the flag, and it is then saved with the settings.
                if ( dlg.ShowDialog( Core.ParentControl ) == DialogResult.OK )
                    ShowWelcomeScreen = false;
            }
        }

        private void ShowLogin() {
            // Invoked synchronously from other threads, so the caller continues only after the
            // dialog has closed.
            if ( Revu.Application.InvokeRequired ) {
                Revu.Application.Invoke( new Action( ShowLogin ) );
                return;
            }

            using ( var dlg = new DialogLogin(StudioManager.Credentials) ) {
                // Retry switches to account creation, whose own Retry switches back, so the user
                // can move between the two dialogs as often as they like.
                if ( dlg.ShowDialog( Core.ParentControl ) == DialogResult.Retry )
                    ShowCreateAccount();
            }
        }

        private void ShowCreateAccount() {
            if ( Revu.Application.InvokeRequired ) {
                Revu.Application.Invoke( new Action(ShowCreateAccount) );
                return;
            }

            using ( var dlg = new DialogCreateAccount() ) {
                if (dlg.ShowDialog(Core.ParentControl) == DialogResult.Retry)
                    ShowLogin();
            }
        }

        /// <summary>
        /// Join session by sessionID.
        /// </summary>
        /// <param name="pSessionID">sessionID.</param>
        public void JoinSession(string pSessionID)
        {
            try
            {
                // The buttons are re-enabled and the layout refreshed in the finally block,
                // whether the join succeeded, was refused or threw.
                StudioBaseline.ToggleButtons(false);

                // Pre op
                SetupStudio(true, false, StudioClientMode.OnlineMode);

                // The join is attempted only when the setup left the client online and signed in.
                if ( StudioManager.Client.Mode == StudioClientMode.OnlineMode && StudioManager.Client.SignedIn ) {
                    JoinSessionWithValidate(pSessionID);
                }
            }
            finally
            {
                StudioBaseline.ToggleButtons(true);

                // Post op
                RefreshLayout();
            }
        }

        /// <summary>
        /// Join session by session item.
        /// </summary>
        /// <param name="pSessionItem"></param>
        public void JoinSession( SessionItem pSessionItem ) {
            // Joins by the item's SessionID.
            JoinSession(pSessionItem.SessionID );
        }

        /// <summary>
        /// Signs in online.
        /// Use when you know a login prompt is OK
        /// </summary>
        public void AutoSignInOnline() {
            try {
                // StartAutoLogin and StopAutoLogin bracket the whole attempt; SignInOnline,
                // SignInOffline and SwitchUser wait for it to finish. When called off the UI
                // thread, the button toggles are posted to that thread.
                StudioClient.StartAutoLogin();

                if ( Revu.Application.InvokeRequired ) {
                    Revu.Application.BeginInvoke(new Action(DisableButtons));
                }
                else
                    StudioBaseline.ToggleButtons(false);

                // The setup can show dialogs from this background thread because ShowWelcome,
                // ShowRegistration, ShowLogin and PromptUserToWorkOffline each invoke themselves
                // on the UI thread.
                SetupStudio(false, false, StudioClientMode.OnlineMode);
            }
            finally {
                if (Revu.Application.InvokeRequired)
                {
                    Revu.Application.BeginInvoke(new Action(EnableButtons));
                }
                else
                    StudioBaseline.ToggleButtons(true);

                StudioClient.StopAutoLogin();
            }
        }

        /// <summary>
        /// Sign in online. Throws up a login dialog or create account dialog if needed.
        /// </summary>
        public void SignInOnline() {
            // Waits for any auto-login to finish, so two sign-ins do not run at once.
            StudioClient.WaitForAutoLoginToComplete();

            try {
                StudioBaseline.ToggleButtons(false);

                SetupStudio(false, false, StudioClientMode.OnlineMode);
            }
            finally {
                StudioBaseline.ToggleButtons(true);
            }            
        }

        /// <summary>
        /// Sign in offline. Throws up a question dialog to confirm.
        /// </summary>
        public void SignInOffline() {
            StudioClient.WaitForAutoLoginToComplete();

            try {
                StudioBaseline.ToggleButtons(false);

                // the setup studio asks for the studio mode
                // so send the normal false and just call to
                // go offline if available
                DialogResult dialogResult = Core.DialogShowAgainManager.ShowDialog(
                    DialogQuestion.DialogQuestionEnum.OK_Cancel,
                    DialogMessage.DialogMessageEnum.Msg,
                    string.Format("\r\n{0}", Resources.StrWouldYouLikeToWorkOffline),
                    "SwitchToOfflineMode");

                // Only OK continues; the setup then signs in offline through OnHome.
                if (dialogResult == DialogResult.OK) {
                    SetupStudio(false, false, StudioClientMode.OfflineMode);
                }
            } finally {
                StudioBaseline.ToggleButtons(true);
            }
        }

        /// <summary>
        /// Log out current user, clear credentials, and show the login prompt.
        /// </summary>
        public void SwitchUser()
        {
            StudioClient.WaitForAutoLoginToComplete();

            // Logs out and clears the client, then SignInOnline runs the usual setup, which shows
            // the login dialog whenever the client ends up not signed in.
            StudioClient.Logout();
            StudioClient.Clear();
            SignInOnline();
        }
		
        /// <summary>
        /// Create a new session with the default session preferences.
        /// </summary>
        public void CreateNewSession() {
            // The default name comes from resources and every flag from the saved session
            // preferences, with no files; this calls the eight-argument overload that uses the
            // WinForms dialog.
            CreateNewSession( Resources.StrSession, DradeZa.APreferences.Keg.SessionEmailNotification, DradeZa.APreferences.Keg.SessionAttendeeLoginPasswordRequired, DradeZa.APreferences.Keg.SessionAttendeeSave, DradeZa.APreferences.Keg.SessionAttendeePrint, DradeZa.APreferences.Keg.SessionAttendeeMarkup, DradeZa.APreferences.Keg.SessionAttendeeAddDocuments, new List<string>() );
        }

        /// <summary>
        /// Create a new session, from the exiting dialog modal.
        /// </summary>
        /// <param name="pSessionName">The session name to appear in the list</param>
        /// <param name="pNotifications">If email notifications should be assigned</param>
        /// <param name="pRestrictAttendees">If all attendees should be restricted</param>
        /// <param name="pSaveAs">If save as should be enabled</param>
        /// <param name="pPrint">If print docs should be enabled</param>
        /// <param name="pMarkup">If markup should be enabled</param>
        /// <param name="pAddDoc">If docs should be addable</param>
        /// <param name="pFiles">The files to import</param>
        public void CreateNewSession(string pSessionName, bool pNotifications, bool pRestrictAttendees, bool pSaveAs, bool pPrint, bool pMarkup, bool pAddDoc, List<string> pFiles) {
            try {
                StudioBaseline.ToggleButtons(false);

                // Asks for registration and account creation when needed. The dialog opens only
                // for a registered process whose client is online and signed in.
                SetupStudio(true, true, StudioClientMode.OnlineMode);

                if (Core.ProcessIsRegistered() && StudioManager.Client.Mode == StudioClientMode.OnlineMode && StudioManager.Client.SignedIn) {
                    using (DialogCreateSession dlg = new DialogCreateSession(pSessionName, pNotifications, pRestrictAttendees, pSaveAs, pPrint, pMarkup, pAddDoc, pFiles)) {
                        // Cancelling reloads the recents lists.
                        if (dlg.ShowDialog(Core.ParentControl) == DialogResult.Cancel) {
                            StudioRecentSection.UpdateProjectsAndSession();
                        }
                    }
                }
            }
            finally {
                StudioBaseline.ToggleButtons(true);
            }
        }

        /// <summary>
        /// Create a new session in the new-session window over the active document, its fields
        /// preset from the given values and the given files listed for upload; the Studio view
        /// model makes the session when the user confirms.
        /// </summary>
        /// <param name="pSessionName">The session name to appear in the list</param>
        /// <param name="pNotifications">If email notifications should be assigned</param>
        /// <param name="pRestrictAttendees">If all attendees should be restricted</param>
        /// <param name="pSaveAs">If save as should be enabled</param>
        /// <param name="pPrint">If print docs should be enabled</param>
        /// <param name="pMarkup">If markup should be enabled</param>
        /// <param name="pMarkupAlert">If markup alerts should be enabled</param>
        /// <param name="pAddDoc">If docs should be addable</param>
        /// <param name="pFiles">The files to import</param>
        public System.Threading.Tasks.Task CreateNewSession(string pSessionName, bool pNotifications, bool pRestrictAttendees, bool pSaveAs, bool pPrint, bool pMarkup, bool pMarkupAlert, bool pAddDoc, List<string> pFiles) {
            // Falls back to the manager's view model and the application's document manager when
            // the panel was built without them, and uses page 0 when there is no active page. This
            // overload shows no sign-in dialogs and leaves the buttons as they are.
            var viewModel = new DialogCreateSessionWpfViewModel(ViewModel ?? StudioManager.Instance.StudioViewModel, Core.ActiveDocument,
                Core.ActivePage?.Index ?? 0, null, DMSManager ?? Revu.Application.DMSManager, pFiles) {
                SessionName = pSessionName,
                Notifications = pNotifications,
                RestrictAttendees = pRestrictAttendees,
                SaveAs = pSaveAs,
                Print = pPrint,
                Markup = pMarkup,
                MarkupAlert = pMarkupAlert,
                AddDocuments = pAddDoc
            };
            viewModel.DialogService.ShowModal(viewModel);
            // The dialog is modal, so by the time this line runs it has closed, and the task
            // returned is already complete.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Calls the client to remove the login item of an existing session
        /// </summary>
        /// <param name="pSessionItem">The session item selected by the user to forget</param>
        public void ForgetSession(SessionItem pSessionItem) {
            // The setup runs first and may prompt for sign-in. The session list is then fetched
            // again from the service, but the item is removed from the recents view only when
            // online and signed in.
            SetupStudio(true, false, StudioClientMode.OnlineMode);
            StudioManager.Client.ForgetSession(pSessionItem.SessionID);
            StudioManager.Client.StudioWebService.GetUserSessions();

            if (StudioManager.Client.Mode == StudioClientMode.OnlineMode && StudioManager.Client.SignedIn) {
                StudioRecentSection.ForgetSession(pSessionItem);
            }
        }

        /// <summary>
        /// Calls the client to remove a project login item
        /// </summary>
        /// <param name="pProjectItem">The project item selected by the user to forget</param>
        public void ForgetProject(ProjectItem pProjectItem) {
            // Same sequence as ForgetSession, keyed by the project's PublicID and refetching the
            // joined projects.
            SetupStudio(true, false, StudioClientMode.OnlineMode);
            StudioManager.Client.ForgetProject(pProjectItem.Project.PublicID);
            StudioManager.Client.StudioWebService.GetProjectsJoined();

            if (StudioManager.Client.Mode == StudioClientMode.OnlineMode && StudioManager.Client.SignedIn) {
                StudioRecentSection.ForgetProject(pProjectItem);
            }
        }

        #region File Manager Components Show/Hide

        private void InitalLayout() {
            // Does nothing outside a session; otherwise the session lays itself out over the panel
            // height with the saved split.
            if (StudioManager.Client.InSession) {
                StudioManager.Client.ActiveSession.InitalLayout(Height, this, _BaselineAttendeesPercent, _BaselineDocumentsPercent);
            }
        }

        #endregion 

        internal void ForgetDialogShownAgain() {
            // Resets the preview drop-down when one exists.
            if (ItemPreviewDropDown != null) {
                ItemPreviewDropDown.Reset();
            }
        }

        internal void FinalizeSession() {
            // Requires a registered process and an active session.
            if ( ShowRegistration() && StudioManager.Client.InSession ) {
                // With finalize-rollback enabled, only OK runs the workflow, wrapped in
                // SafeWorkflowContext, and the config is disposed in the finally block even if the
                // workflow throws. Without it the dialog is only shown and its result is not used.
                if ( StudioClientUtil.FinalizeRollbackEnabled ) {
                    using ( DialogFinalizeSession dlg = new DialogFinalizeSession() ) {
                        dlg.Init( StudioManager.Client.ActiveSession );
                        var result = dlg.ShowDialog( Core.ParentControl );

                        switch ( result ) {
                            case DialogResult.OK:
                                var config = dlg.GetConfig();
                                try {
                                    IWorkflow workFlow = new FinalizeSessionWorkflow(StudioManager.Client, StudioManager.Client.ActiveSession, StudioManager.Client.StudioWebService, config, dlg.GetReportOptions());
                                    workFlow = new SafeWorkflowContext(workFlow);
                                    workFlow.Execute();
                                }
                                finally {
                                    if (config != null) {
                                        config.Dispose();
                                    }
                                }
                                break;
                        }
                    }
                } else {
                    using (DialogFinalizeSession dlg = new DialogFinalizeSession()) {
                        dlg.Init(StudioManager.Client.ActiveSession);
                        dlg.ShowDialog(Core.ParentControl);
                    }
                }
            }

            // Re-enables the dock buttons on every path, including when registration or the
            // session check fails.
            StudioBaseline.ToggleButtons(true);
        }

        private void UpdateStatusBoxText(string pText) {
            // Invoke runs the update synchronously; on the UI thread it executes directly.
            Invoke( new HandlerString( ShowCurrentStatusMessage ), new object[] {pText});
        }

        internal void SafeUpdateStatusBox(String pText) {
            // Skipped while the box has focus, so text the user is typing is not overwritten.
            if ( StatusComboBox.ContainsFocus )
                return;

            Populate(true, true);
            UpdateStatusBoxText(pText);
        }

        private void Populate(bool pRefreshList, bool pIgnoreCurrentText) {
            string comboBoxText = StatusComboBox.Text;

            // && binds tighter than ||, so the list is rebuilt when pRefreshList is set, or when
            // non-empty text matches no selected entry.
            if (!String.IsNullOrEmpty(comboBoxText) && StatusComboBox.SelectedIndex < 0 || pRefreshList) {
                StatusComboBox.Items.Clear();
                // Unless told to ignore it, the typed text is put back after the items are
                // cleared.
                if (!pIgnoreCurrentText) {
                    UpdateStatusBoxText(comboBoxText);
                }
                var statusList = SessionAttendee.SessionStatusesCache(true, true);
                StatusComboBox.Items.AddRange(statusList.ToArray());
            }
        }

        private Rectangle CalculateDrawingArea() {
            // With the recents bar visible, the area starts at the scroll position, which matches
            // the translated coordinates, and leaves out the bar. For example, Value 120, Width
            // 300 and a 17-pixel bar give (0,120,283,400).
            return vScrollBar.Visible ?
                new Rectangle(0, vScrollBar.Value, Width - vScrollBar.Width, Height) :
                new Rectangle(0, 0, Width, Height);
        }

        private void PaintTransform(Graphics pGraphics) {
            if (_DisplayContext == SessionDisplayEnum.Recents) {
                // Only Recents content is shifted; a Value of 120 draws the content 120 pixels
                // higher.
                pGraphics.TranslateTransform(0, -vScrollBar.Value);
            }
        }

        private void PaintPanel(Graphics pGraphics, Rectangle pPaintingRect) {
            switch (_DisplayContext) {
                case SessionDisplayEnum.Initial:
                    StudioLogo.DrawWelcomeLogo(pGraphics, Point.Empty, ColorUtil.BB_COLOR_TABLE.ForeColor, Width, !LocalizationUtil.IsInternational);
                    break;

                case SessionDisplayEnum.Recents:
                    StudioRecentSection.Draw(pGraphics, 0, pPaintingRect);
                    break;

                case SessionDisplayEnum.InSession:
                    // The session draws over the full panel with both bar offsets and the widths
                    // of the visible bars, so items are not drawn under them.
                    if (StudioManager.Client.InSession)
                        StudioManager.Client.ActiveSession.Draw(pGraphics, this, new Rectangle(0, 0, Width, Height), StatusComboBox, vScrollBarAttendees.Value, vScrollBarAttendees.Visible ? vScrollBarAttendees.Width : 0, vScrollBarDocuments.Value, vScrollBarDocuments.Visible ? vScrollBarDocuments.Width : 0);
                    break;
                case SessionDisplayEnum.InProject:
                    break;
            }

            // Posted rather than called, so scroll bar changes and any repaint they ask for happen
            // after this paint has finished.
            BeginInvoke(new Handler(InvalidateStudio));
        }

        /// <summary>
        /// Performs all setup functions behind a studio session or project.
        /// This presents login dialogs dispatched by certain conditions.
        /// </summary>
        /// <param name="pShowLoggedOutUi">True if you want to modify the UI elements used to log in and out</param>
        /// <param name="pCreateAccountIfNeeded">True if a create account dialog should take preference over the default login dialog</param>
        /// <param name="pModeToUse">
        /// The client mode (offline vs. online) to work in.
        /// NOTE This will not override the actual studio client, but only apply it to the client if login is valid.
        /// </param>
        private void SetupStudio(bool pShowLoggedOutUi, bool pCreateAccountIfNeeded, StudioClientMode pModeToUse) {
            // step 0) Check welcome screen
            var shouldContinue = ShowWelcome();
            // If the welcome dialog is cancelled, the setup stops before any registration or
            // sign-in.
            if (!shouldContinue)
                return;

            // step 1) Ensure all verification is provided.  If not, popup a message informing the user, then a login prompt or create account prompt is shown.
            if (pCreateAccountIfNeeded) {
                // Registration is checked only for the create flows, and an unregistered process
                // stops here.
                var registered = ShowRegistration();
                if (!registered)
                    return;
            }

            // Attempts sign-in with the stored credentials for the requested mode.
            OnHome(pModeToUse);

            if (!StudioManager.Client.SignedIn) {

                // When the caller allows the logged-out prompts, a missing email leads to account
                // creation instead of login; otherwise login is always shown.
                if (pShowLoggedOutUi) {

                    if (string.IsNullOrEmpty(StudioManager.Credentials.Email))
                        ShowCreateAccount();
                    else
                        ShowLogin();

                }
                else {
                    ShowLogin();
                }
            }
        }

        /// <summary>
        /// Prompt for the user to create a new project.
        /// </summary>
        public void CreateNewProject() {
            try {
                StudioBaseline.ToggleButtons(false);

                SetupStudio(true, true, StudioClientMode.OnlineMode);

                // Same preconditions as creating a session.
                if ( Core.ProcessIsRegistered() && StudioManager.Client.Mode == StudioClientMode.OnlineMode && StudioManager.Client.SignedIn ) {
                    using ( DialogSpecifyText dlg = new DialogSpecifyText( Resources.StrNewProject, Resources.StrName ) ) {
                        // Names are checked by Validations.ValidateProjectName while the dialog is
                        // open, and the handler is detached before the dialog is disposed.
                        dlg.ValidateInputEvent += Validations.ValidateProjectName;
                        if ( dlg.ShowDialog( Core.ParentControl ) == DialogResult.OK ) {
                            IProject newProject = StudioManager.Client.CreateProject( dlg.InputText );
                            if ( newProject != null ) {
                                // A created project is joined at once; a null result skips the
                                // join.
                                StudioManager.Client.JoinProject( newProject.PublicID );
                            }
                        }

                        dlg.ValidateInputEvent -= Validations.ValidateProjectName;
                    }
                }
            } finally {
                StudioBaseline.ToggleButtons( true );
            }
        }

        private int JoinSessionOperation(string pSessionID) {
            // Joins with no user name.
            return JoinSessionOperation(pSessionID, null);
        }

        private int JoinSessionOperation(string pSessionID, string pUserName)
        {
            const double TIME_TO_BEAT = 2000.0;
            // Stays at -1 when the ID is empty, so the callers fall to their default branch and
            // show CErrorCodes.Lookup(-1).
            int status = -1;

            if (string.IsNullOrEmpty(pSessionID) == false)
            {
                DialogStudioProgress.RunProgress(Resources.StrJoiningSession, false, delegate
                {
                    status = StudioManager.Client.JoinSession(pSessionID, pUserName);
                }, TIME_TO_BEAT);
            }

            // After a successful join in reader mode, the first profile named "Studio" is
            // activated and the Studio tab shown, unless it is already the active profile.
            if (status == 0 && Revu.Application.Reader)
            {
                ProfileItem studioProfile = null;
                List<ProfileItem> profiles = Revu.Application.ProfileManager.Profiles;
                foreach (ProfileItem profile in profiles)
                {
                    if (profile.ProfileName == "Studio")
                    {
                        studioProfile = profile;
                        break;
                    }
                }

                if (studioProfile != null && studioProfile != Revu.Application.ProfileManager.ActiveProfile)
                {
                    Revu.Application.ProfileManager.ActiveProfile = studioProfile;
                    Core.DockTabs["Studio"].ShowTab();
                }
            }

            return status;
        }

        /// <summary>
        /// Display a dialog prompt for the user to join a session or project by ID.
        /// </summary>
        public void JoinByPrompt() {
            try {
                StudioBaseline.ToggleButtons(false);

                // Join requires online
                var studioMode = StudioManager.Client.Mode;
                // A logged-off client is pushed online for the join, while an offline client keeps
                // its mode.
                if (studioMode == StudioClientMode.LoggedOffMode)
                    studioMode = StudioClientMode.OnlineMode;

                SetupStudio(true, false, studioMode);

                if ( StudioManager.Client.SignedIn ) {
                    ShowJoinPrompt();
                }
            } finally {
                StudioBaseline.ToggleButtons( true );
            }           
        }

        private void ShowJoinPrompt() {
            using (var dlg = new DialogPendingWait()) {
                try {
                    dlg.BeginWait();

                    // Repeats until the dialog is cancelled, a join succeeds or fails, or an error
                    // ends it. An ID that is neither a project nor a session shows an error and
                    // opens the dialog again.
                    while (true) {
                        using (DialogJoin djDialog = new DialogJoin()) {
                            if (djDialog.ShowDialog(Core.ParentControl) != DialogResult.OK) {
                                return;
                            }

                            string cleansedID = StudioManager.Client.StudioWebService.CleansePublicID(djDialog.ID);
                            bool projectFound = StudioManager.Client.StudioWebService.IsProject(cleansedID);
                            bool sessionFound = StudioManager.Client.StudioWebService.IsSession(cleansedID);

                            // When neither lookup matches, a sign-in is forced and only the
                            // session lookup is repeated; the project lookup is not.
                            if (projectFound == false && sessionFound == false) {
                                // this forces a signin if we have default credentials
                                SignInOnline();
                                cleansedID = StudioManager.Client.StudioWebService.CleansePublicID(djDialog.ID);
                                sessionFound = StudioManager.Client.StudioWebService.IsSession(cleansedID);
                            }

                            // When an ID matches both, the project wins.
                            if (projectFound) {
                                var projectToJoin = cleansedID;
                                StudioManager.Client.JoinProject(projectToJoin);
                                return;

                            } else if (sessionFound) {
                                var sessionToJoin = cleansedID;
                                var status = JoinSessionOperation(sessionToJoin);
                                var newName = StudioManager.Client.DefaultName;

                                // Each status either leads to another join attempt or ends the
                                // prompt. For 3001 the pending-wait dialog is shown with the
                                // session ID and its Access decides; for 13000 the user picks a
                                // name and the join is retried with it; 99997 ends silently; and
                                // unlisted codes are shown through CErrorCodes.Lookup.
                                while (status != 0) {
                                    switch (status) {
                                        case 3001:
                                            dlg.SessionID = sessionToJoin;
                                            dlg.ShowDialog(Core.ParentControl);
                                            switch (dlg.Access) {
                                                case (int)SessionAttendeeAccess.Allowed:
                                                    status = JoinSessionOperation(sessionToJoin, newName);
                                                    break;
                                                case (int)SessionAttendeeAccess.Denied:
                                                    Core.DoErrorMessage(Resources.StrYouDoNotHaveAccessToJoinTheSession);
                                                    return;
                                                default:
                                                    return;
                                            }
                                            break;

                                        case 3002:
                                        case 11005:
                                            Core.DoErrorMessage(StudioManager.Client.LastError);
                                            return;

                                        case 10:
                                        case 20:
                                            Core.DoErrorMessage(Resources.ErrStrCouldNotConnectToStudio);
                                            return;

                                        case 13000:
                                            using (DialogChooseName dlgChooseName = new DialogChooseName()) {
                                                dlgChooseName.Init(newName);
                                                if (dlgChooseName.ShowDialog(Core.ParentControl) == DialogResult.OK)
                                                    newName = dlgChooseName.iName;
                                                else
                                                    return;
                                            }
                                            status = JoinSessionOperation(sessionToJoin, newName);
                                            break;

                                        case 99997:
                                            return;

                                        default:
                                            Core.DoErrorMessage(CErrorCodes.Lookup(status));
                                            return;
                                    }
                                }

                                return;

                            } else {
                                Core.DoErrorMessage(CoreLoc.Translated.ErrStrUnableToFindAProjectOrSessionByThatID);
                            }
                        }
                    }
                }
                finally
                {
                    dlg.EndWait();
                }
            }
        }

        private bool JoinSessionWithValidate(string pSessionID) {
            // Already being in the session counts as success, without joining again.
            if (StudioManager.Client.ActivelyInSession(pSessionID))
                return true;

            using (var dlg = new DialogPendingWait()) {
                try {
                    dlg.BeginWait();

                    var sessionToJoin = pSessionID;

                    var status = JoinSessionOperation(sessionToJoin);
                    var newName = StudioManager.Client.DefaultName;
                    // Same status handling as ShowJoinPrompt, except that it reports the outcome
                    // as a bool instead of returning to a dialog.
                    while (status != 0) {
                        switch (status) {
                            case 3001:
                                dlg.SessionID = sessionToJoin;
                                dlg.ShowDialog(Core.ParentControl);
                                switch (dlg.Access) {
                                    case (int)SessionAttendeeAccess.Allowed:
                                        status = JoinSessionOperation(sessionToJoin, newName);
                                        break;
                                    case (int)SessionAttendeeAccess.Denied:
                                        Core.DoErrorMessage(Resources.StrYouDoNotHaveAccessToJoinTheSession);
                                        return false;
                                    default:
                                        return false;
                                }
                                break;

                            case 3002:
                            case 11005:
                                Core.DoErrorMessage(StudioManager.Client.LastError);
                                return false;

                            case 10:
                            case 20:
                                Core.DoErrorMessage(Resources.ErrStrCouldNotConnectToStudio);
                                return false;

                            case 13000:
                                using (DialogChooseName dlgChooseName = new DialogChooseName()) {
                                    dlgChooseName.Init(newName);
                                    if (dlgChooseName.ShowDialog(Core.ParentControl) == DialogResult.OK)
                                        newName = dlgChooseName.iName;
                                    else
                                        return false;
                                }
                                status = JoinSessionOperation(sessionToJoin, newName);
                                break;

                            case 99997:
                                return false;

                            default:
                                Core.DoErrorMessage(CErrorCodes.Lookup(status));
                                return false;
                        }
                    }
                }
                finally {
                    dlg.EndWait();
                }
            }

            // Reached only after a successful join: status 0 ends the loop, and every failure
            // returns inside it.
            return true;
        }

        /// <summary>
        /// Use the supplied settings to create a gradient based upon the size of the label
        /// </summary>
        /// <param name="pControl">Control to base all of the co-ordinates and return value value upon</param>
        /// <returns>LinearGradient brush built using the config contained in this control</returns>
        public LinearGradientBrush BuildLinearGradientBrush(Control pControl) {
            // The panel's client area is mapped into pControl's coordinates, so a child painting
            // with this brush continues the panel's own top-to-bottom gradient. The caller owns
            // the brush and must dispose it.
            Rectangle baseControl = RectangleToScreen(ClientRectangle);
            Rectangle boundingRect = pControl.RectangleToClient(baseControl);
            return new LinearGradientBrush(new Point(boundingRect.X, boundingRect.Y),
                new Point(boundingRect.X, boundingRect.Y + boundingRect.Height), ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd);
        }

        public bool GradientInHeadersOnly {
            // The gradient covers the whole body, not just the headers, with no offsets.
            get { return false; }
        }

        public int GetGradientHeaderOffset(CollapsePanel pCollapsePanel) {
            return 0;
        }

        public int GradientTopOffset {
            get { return 0; }
        }

        private void DisableButtons() {
            // Parameterless wrappers so the button toggles can be posted with BeginInvoke from the
            // auto-login thread.
            StudioBaseline.ToggleButtons(false);
        }

        private void EnableButtons() {
            StudioBaseline.ToggleButtons(true);
        }

        protected override void Dispose(bool disposing) {
            // components holds HelpTip, which is disposed here; the child controls are disposed by
            // the base class.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three scroll bars share one ValueChanged handler, and SelectedIndexChanged drives
        /// StatusBox_DropdownClosed, which is why that handler needs its guard. The resource items
        /// are later replaced by Populate, and the status box is added first so it sits on top of
        /// the other child controls.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StudioPanel));
            HelpTip = new ToolTip(components);
            vScrollBar = new VScrollBar();
            vScrollBarDocuments = new VScrollBar();
            vScrollBarAttendees = new VScrollBar();
            StatusComboBox = new ComboBox();
            ChatPanel = new RecordPanel();
            SuspendLayout();
            // 
            // vScrollBar
            // 
            resources.ApplyResources(vScrollBar, "vScrollBar");
            vScrollBar.Name = "vScrollBar";
            vScrollBar.ValueChanged += vScrollBar_ValueChanged;
            // 
            // vScrollBarDocuments
            // 
            resources.ApplyResources(vScrollBarDocuments, "vScrollBarDocuments");
            vScrollBarDocuments.Name = "vScrollBarDocuments";
            vScrollBarDocuments.ValueChanged += vScrollBar_ValueChanged;
            // 
            // vScrollBarAttendees
            // 
            resources.ApplyResources(vScrollBarAttendees, "vScrollBarAttendees");
            vScrollBarAttendees.Name = "vScrollBarAttendees";
            vScrollBarAttendees.ValueChanged += vScrollBar_ValueChanged;
            // 
            // comboBoxAttendeeStatus
            // 
            StatusComboBox.FormattingEnabled = true;
            StatusComboBox.Items.AddRange(new object[] {
                resources.GetString("comboBoxAttendeeStatus.Items"),
                resources.GetString("comboBoxAttendeeStatus.Items1"),
                resources.GetString("comboBoxAttendeeStatus.Items2"),
                resources.GetString("comboBoxAttendeeStatus.Items3"),
                resources.GetString("comboBoxAttendeeStatus.Items4")});
            resources.ApplyResources(StatusComboBox, "comboBoxAttendeeStatus");
            StatusComboBox.Name = "comboBoxAttendeeStatus";
            StatusComboBox.SelectedIndexChanged += StatusBox_DropdownClosed;
            StatusComboBox.Leave += StatusBox_Leave;
            StatusComboBox.KeyDown += StatusBox_KeyDown;
            // 
            // chatPanel
            // 
            resources.ApplyResources(ChatPanel, "chatPanel");
            ChatPanel.Name = "chatPanel";
            // 
            // StudioPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(StatusComboBox);
            Controls.Add(vScrollBarAttendees);
            Controls.Add(vScrollBarDocuments);
            Controls.Add(vScrollBar);
            Controls.Add(ChatPanel);
            DoubleBuffered = true;
            Name = "StudioPanel";
            KeyUp += StudioPanel_KeyUp;
            Resize += StudioPanel_Resize;
            KeyDown += StudioPanel_KeyDown;
            ResumeLayout(false);
        }
    }
}
