/*
 * Shows a studio session's history as a record list under a title row with three tab buttons
 * (record, notifications, pending). Those tabs switch a record/alert panel that is handed in from
 * outside. Chat entries from the view model's ChatList are kept in a dictionary keyed by
 * HistoryID. Replacing ChatList triggers a full rebuild, while single additions are appended in
 * place. The record control pulls its rows through Items and VisibleItems, and visibility follows
 * the record panel's per-type flags. Filter changes are mirrored into a local HistoryFilters and
 * the current studio user, then reapplied whenever the user object is replaced; the owner drives
 * drawing and mouse input and calls Close to detach the handlers.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using Mirilix.Windows.UI.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ItemButton = Mirilix.Windows.Tabs.FileManager.ItemButton;
using static Mirilix.Windows.Tabs.Studio.StudioClientUtil;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Session panel that owns the tab row and forwards its content area to the shared
    /// RecordPanelTabSelector; drawing and mouse handling are called by the parent StudioPanel.
    /// </summary>
    public class SessionHistoryPanel : ASessionPanel
    {
        private readonly TextItemButton m_oNotificationsButton;
        private readonly TextItemButton m_oPendingButton;
        private readonly TextItemButton m_oShowRecordButton;
        /// <summary>
        /// Set to null by Close, after which FinishUpdatingRecord, OnReport and Close itself return
        /// early.
        /// </summary>
        private RecordPanelTabSelector m_oRecordAlertPanel;

        /// <summary>
        /// Tab buttons are checked before the base class's m_oButtons in every mouse handler, so a
        /// tab hit stops further processing.
        /// </summary>
        protected List<ItemButton> m_oTabButtons;

        /// <summary>
        /// Bottom edge used by Height; Draw overwrites it with the draw rectangle's height on every
        /// paint.
        /// </summary>
        private int m_iAchorBottom = FormsUtil.ScaleUIHiRes(160);
        /// <summary>
        /// Keyed by HistoryID so repeated additions of the same chat entry are ignored and Items
        /// can return entries in ascending ID order.
        /// </summary>
        private readonly Dictionary<int,ARecordItem> m_oItems = new Dictionary<int, ARecordItem>();
        /// <summary>
        /// Single-slot semaphore that serializes full rebuilds in RefreshChatList.
        /// </summary>
        private readonly SemaphoreSlim sync = new SemaphoreSlim(1); 
        /// <summary>
        /// Local copy of the filter flags, kept so they can be pushed onto a replacement studio
        /// user object.
        /// </summary>
        private readonly HistoryFilters m_oChatFilters;
        /// <summary>
        /// The collection that currently carries the CollectionChanged handler, remembered so it
        /// can be detached when ChatList is swapped or the panel closes.
        /// </summary>
        private System.Collections.Specialized.INotifyCollectionChanged m_oSubscribedChatList;

        public SessionHistoryPanel(StudioSessionViewModel pViewModel, RecordPanelTabSelector chatPanel) : base(pViewModel)
        {
            m_oShowRecordButton = new TextItemButton("Chat", CoreLoc.Translated.StrRecord, ShowRecord, CoreLoc.Translated.StrRecord) { Checked = true };
            m_oNotificationsButton = new TextItemButton("Email", CoreLoc.Translated.StrNotifications, ShowNotifications, CoreLoc.Translated.StrNotifications);
            m_oPendingButton = new TextItemButton("Email", CoreLoc.Translated.StrPending, ShowPending, CoreLoc.Translated.StrPending);
            m_oTabButtons = new List<ItemButton> { m_oShowRecordButton, m_oNotificationsButton, m_oPendingButton };

            pViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            // Runs before m_oRecordAlertPanel is assigned, so FinishUpdatingRecord returns early
            // here and only m_oItems is filled; the explicit Rebuild below draws the rows.
            RefreshChatList();
            m_oRecordAlertPanel = chatPanel;
            m_oRecordAlertPanel.AlertPanel.ViewModel = pViewModel;
            UpdateFullControlButtons();
            SubscribeChatList();

            // Handlers are cleared before subscribing so that only this panel reacts to messages
            // and filter changes from the shared record panel.
            m_oRecordAlertPanel.recordPanel.ClearMessageEnteredEvent();
            m_oRecordAlertPanel.recordPanel.MessageEnteredEvent += m_oChatControl_OnMessageEntered;

            m_oRecordAlertPanel.recordPanel.ClearFilterUpdatedEvent();
            m_oRecordAlertPanel.recordPanel.FilterUpdatedEvent += ChatControl_OnFilterUpdated;

            // The record control reads through these delegates, so each rebuild sees the current
            // dictionary contents rather than a snapshot taken here.
            m_oRecordAlertPanel.recordPanel.RecordControl.SetRecordSource(() => Items,
                                                                           () => VisibleItems);

            m_oRecordAlertPanel.ShowRecord();
            m_oRecordAlertPanel.recordPanel.RecordControl.Rebuild();

            m_oRecordAlertPanel.recordPanel.ReportClicked += OnReport;

            // Created after the filter handler is attached; filter events are only expected once
            // construction has finished.
            m_oChatFilters = new HistoryFilters();
            pViewModel.StudioViewModel.StudioUserUpdated += StudioViewModel_StudioUserUpdated;
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "ChatList")
            {
                // Each time ChatList is replaced, the old collection is unsubscribed and the new
                // collection is subscribed so later additions arrive one at a time instead of
                // through a full refresh.
                SubscribeChatList();

                RefreshChatList();
            }
        }

        private void SubscribeChatList()
        {
            if (m_oSubscribedChatList != null)
            {
                m_oSubscribedChatList.CollectionChanged -= ChatListOnCollectionChanged;
            }
            m_oSubscribedChatList = _viewModel.ChatList;
            if (m_oSubscribedChatList != null)
            {
                m_oSubscribedChatList.CollectionChanged += ChatListOnCollectionChanged;
            }
        }

        /// <summary>
        /// Only Add is handled incrementally; removals, resets and moves are ignored here and show
        /// up only when ChatList is replaced and RefreshChatList runs.
        /// </summary>
        private void ChatListOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        foreach (StudioSessionChat item in notifyCollectionChangedEventArgs.NewItems)
                        {
                            // The item is built before the duplicate check, so an entry whose
                            // HistoryID is already present is built and then discarded.
                            var recordItemChat = ARecordItem.BuildChatItem(item, _viewModel);
                            if (!m_oItems.ContainsKey(item.HistoryID))
                            {
                                m_oItems.Add(item.HistoryID, recordItemChat);
                                // Appends one row with its current visibility instead of
                                // rebuilding the whole control.
                                m_oRecordAlertPanel.recordPanel.RecordControl.AddSingle(recordItemChat, RecordItemVisible(recordItemChat));
                                // Entries from other users make the Studio dock tab flash its chat
                                // indicator; the null-conditional skips this when that tab is
                                // absent or of another type.
                                if (!item.CreatedByMe)
                                {
                                    (Redline.Core.DockTabs["Studio"] as DockTabStudio)?.StudioPanel.SessionView.FlashChat();
                                }
                            }
                        }
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        private void RefreshChatList()
        {
            // With no list, the existing items stay and no rebuild happens.
            if (_viewModel.ChatList == null)
            {
                return;
            }
            try
            {
                sync.Wait();
                m_oItems.Clear();
                foreach (StudioSessionChat item in _viewModel.ChatList)
                {
                    // Dictionary.Add throws on a repeated HistoryID; the finally block still
                    // releases the semaphore and rebuilds with the entries added so far before the
                    // exception propagates.
                    m_oItems.Add(item.HistoryID, ARecordItem.BuildChatItem(item, _viewModel));
                }
            }
            finally
            {
                sync.Release();
                FinishUpdatingRecord();
            }
        }

        /// <summary>
        /// Rebuilds the record control from Items/VisibleItems and then repaints; does nothing once
        /// the panel has been closed.
        /// </summary>
        public void FinishUpdatingRecord()
        {
            if (m_oRecordAlertPanel == null)
            {
                return;
            }
            m_oRecordAlertPanel.recordPanel.RecordControl.Rebuild();
            refreshPanels();
        }

        public RecordPanelTabSelector RecordAlertPanel => m_oRecordAlertPanel;

        public List<ARecordItem> Items
        {
            // Keys are sorted ascending and mapped back, so keys 12, 3, 7 yield the entries for 3,
            // 7, 12; each call returns a new list.
            get
            {
                var indices = m_oItems.Select(a=>a.Key).ToList();
                indices.Sort();
                return indices.Select(key => m_oItems[key]).ToList();
            }
        }
        public List<ARecordItem> VisibleItems => Items.Where(RecordItemVisible).ToList();

        public int AchorBottom
        {
            get { return m_iAchorBottom; }
            set { m_iAchorBottom = value; }
        }

        /// <summary>
        /// Example: a draw rectangle 600 high with offset 100 gives a title top of 100 and a Height
        /// of 500, covering the title row plus the record panel.
        /// </summary>
        public override Int32 Height => m_iAchorBottom - TitleRect.Top;

        public bool Flash { get; set; }

        public void UpdateFullControlButtons()
        {
            // Without a session the report button keeps whatever state it already had.
            if (_viewModel.Session == null)
            {
                return;
            }

            var reportEnabled = _viewModel.StudioViewModel.Descriptor.EntitlementService
                                          .IsFeatureEnabled("Collaboration.SessionReport");
            var isOnline = StudioManager.Instance.StudioViewModel.Online;

            // Report is enabled only when the feature is on, the user has full control and the
            // studio is online; the else branch is the exact complement, so any other case
            // disables it.
            if (reportEnabled && _viewModel.Session.MyPermissions.FullControl && isOnline)
            {
                m_oRecordAlertPanel.recordPanel.EnableReportButton();
            }
            else if(!reportEnabled || !_viewModel.Session.MyPermissions.FullControl || !isOnline)
            {
                m_oRecordAlertPanel.recordPanel.DisableReportButton();
            }
        }

        /// <summary>
        /// Each item type is shown when its own record-panel flag is set; load-more and system rows
        /// are shown regardless of filters.
        /// </summary>
        public bool RecordItemVisible(ARecordItem pRecordItem)
        {
            var recordPanel = m_oRecordAlertPanel.recordPanel;
            if (recordPanel.ShowChat && pRecordItem is RecordItemChat)
            {
                return true;
            }

            if (recordPanel.ShowMarkup && pRecordItem is RecordItemMarkups)
            {
                return true;
            }

            if (recordPanel.ShowDocument && pRecordItem is RecordItemDocument)
            {
                return true;
            }

            if (recordPanel.ShowAttendee && pRecordItem is RecordItemAttendee)
            {
                return true;
            }

            if (recordPanel.ShowAlert && pRecordItem is RecordItemAlert)
            {
                return true;
            }

            // Always show Load More
            if (pRecordItem is RecordItemLoadMore)
            {
                return true;
            }

            // Always show System
            if (pRecordItem is RecordItemSystem)
            {
                return true;
            }
            return false;
        }

        internal void Close()
        {
            if (m_oRecordAlertPanel == null)
            {
                return;
            }

            // FilterUpdatedEvent is not detached here; the next panel's constructor clears it
            // before subscribing.
            m_oRecordAlertPanel.recordPanel.MessageEnteredEvent -= m_oChatControl_OnMessageEntered;
            m_oRecordAlertPanel.recordPanel.ReportClicked -= OnReport;
            _viewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            _viewModel.StudioViewModel.StudioUserUpdated -= StudioViewModel_StudioUserUpdated;
            if (m_oSubscribedChatList != null)
            {
                m_oSubscribedChatList.CollectionChanged -= ChatListOnCollectionChanged;
                m_oSubscribedChatList = null;
            }
            m_oRecordAlertPanel.Invalidate();
            // Nulling the panel makes a second Close a no-op.
            m_oRecordAlertPanel = null;
        }

        public bool Visible
        {
            get { return m_oRecordAlertPanel.Visible; }
            set
            {
                // The panel's Visible setter is only called when the value actually changes.
                if (m_oRecordAlertPanel.Visible != value)
                {
                    m_oRecordAlertPanel.Visible = value;
                }
            }
        }

        private void refreshPanels()
        {
            // Marshals synchronously to the UI thread, so a background caller blocks until the
            // repaint has run.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new MethodInvoker(refreshPanels));
                return;
            }
            if (m_oRecordAlertPanel != null)
            {
                // Puts the record panel into its loading state before forcing an immediate
                // repaint.
                m_oRecordAlertPanel.recordPanel.SetLoading(true, false);
                m_oRecordAlertPanel.recordPanel.Refresh();
            }
            (Redline.Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.Refresh();
        }

        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect)
        {
            // Any exception during painting is swallowed, and the current Height is still returned
            // so the parent's layout continues.
            try
            {
                // The row height of the item buttons
                var iRowHeight = ROW_HEIGHT;

                TitleRect = new Rectangle(0, pOffset, pDrawRect.Width,
                    iRowHeight);

                AchorBottom = pDrawRect.Height;

                if (m_oRecordAlertPanel != null)
                {
                    // The record panel gets the area below the title row: Height minus one row,
                    // starting at TitleRect.Bottom.
                    m_oRecordAlertPanel.Draw(pGraphics, pParent, pOffset, pDrawRect, Height - iRowHeight, TitleRect.Bottom, true);
                }

                if (pDrawRect.IntersectsWith(TitleRect))
                {
                    // The top row of buttons
                    var iLeft = TitleRect.X;
                    var iwidth = TitleRect.Width - iLeft;

                    // Flash switches the whole title row to the theme's orange to draw attention.
                    Brush tabBackground = Flash ?
                        new SolidBrush(BBTheme.Theme.OrangeColor) :
                        new SolidBrush(BBTheme.Theme.UIBackgroundColor);
                    pGraphics.FillRectangle(tabBackground, TitleRect.X, TitleRect.Y, TitleRect.Width, TitleRect.Height);
                    tabBackground.Dispose();

                    var iY = pOffset;

                    // Guards the division below against a zero or negative width.
                    if (iwidth > 0)
                    {
                        // Integer division splits the width evenly; 301 pixels over three buttons
                        // gives 100 each, leaving the last pixel empty.
                        var num = iwidth / m_oTabButtons.Count;
                        var iItemLeft = iLeft;
                        foreach (TextItemButton m_oButton in m_oTabButtons.Cast<TextItemButton>())
                        {
                            m_oButton.Draw(pGraphics, new Point(iItemLeft, iY), pParent.FontMenu, BBTheme.Theme.PrimaryTextColor, num, iRowHeight);
                            iItemLeft += num;
                        }
                    }

                    // draw border between overview button bar and the rest.
                    using (SolidBrush borderBrush = new SolidBrush(BBTheme.Theme.RecessedUIColor))
                        pGraphics.FillRectangle(borderBrush, TitleRect.X, TitleRect.Y, TitleRect.Width, FormsUtil.ScaleUIHiRes(2));
                }
            }
            catch
            {
                
            }

            return Height;
        }

        private void m_oChatControl_OnMessageEntered(object sender, string e)
        {
            // The text is stored on the view model before the chat command is started;
            // ExecuteAsync is not awaited, so this handler returns immediately.
            _viewModel.ChatMessage = e;
            _viewModel.ChatCommand.ExecuteAsync(null, false);
        }

        private void ChatControl_OnFilterUpdated(object sender, HistoryFilterUpdateEventArgs args)
        {
            // The user or its filters may be missing; the local copy is always updated so the
            // values can be applied once a user arrives.
            var user = _viewModel?.StudioViewModel?.StudioUser;
            var filters = user?.SessionChatFilters;
            switch (args.ChatType)
            {
                case ChatType.Alert:
                    m_oChatFilters.ShowAlert = args.FilterValue;
                    if (filters != null)
                    {
                        filters.ShowAlert = args.FilterValue;
                    }
                    break;
                case ChatType.Attendee:
                    m_oChatFilters.ShowAttendee = args.FilterValue;
                    if (filters != null)
                    {
                        filters.ShowAttendee = args.FilterValue;
                    }
                    break;
                case ChatType.Chat:
                    m_oChatFilters.ShowChat = args.FilterValue;
                    if (filters != null)
                    {
                        filters.ShowChat = args.FilterValue;
                    }
                    break;
                case ChatType.Document:
                    m_oChatFilters.ShowDocument = args.FilterValue;
                    if (filters != null)
                    {
                        filters.ShowDocument = args.FilterValue;
                    }
                    break;
                case ChatType.Markup:
                    m_oChatFilters.ShowMarkup = args.FilterValue;
                    if (filters != null)
                    {
                        filters.ShowMarkup = args.FilterValue;
                    }
                    break;
            }
        }

        /// <summary>
        /// Pushes the panel's current filter flags onto the new user object, overwriting whatever
        /// filter values that object carried.
        /// </summary>
        private void StudioViewModel_StudioUserUpdated(object sender, Mirilix.Studio.Client.SDK.StudioUser e)
        {
            if (e == null)
            {
                return;
            }

            var filters = e.SessionChatFilters;
            filters.ShowAlert = m_oChatFilters.ShowAlert;
            filters.ShowAttendee = m_oChatFilters.ShowAttendee;
            filters.ShowChat = m_oChatFilters.ShowChat;
            filters.ShowDocument = m_oChatFilters.ShowDocument;
            filters.ShowMarkup = m_oChatFilters.ShowMarkup;
        }

        #region MOUSE

        internal void MouseDown(StudioPanel pPanel, MouseEventArgs e)
        {
            if (!OverMouseSection(e.Y))
            {
                return;
            }

            // A tab button that consumes the press invalidates the panel; a press consumed by a
            // base-class button returns without invalidating.
            foreach (var oButton in m_oTabButtons)
            {
                if (oButton.CheckMouseDown(pPanel, e, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            foreach (var oButton in m_oButtons)
            {
                if (oButton.CheckMouseDown(pPanel, e, 0))
                {
                    return;
                }
            }
        }

        internal void MouseUp(StudioPanel pPanel, MouseEventArgs e)
        {
            if (!OverMouseSection(e.Y))
            {
                return;
            }

            foreach (var oButton in m_oTabButtons)
            {
                if (oButton.CheckMouseUp(pPanel, e, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            foreach (var oButton in m_oButtons)
            {
                if (oButton.CheckMouseUp(pPanel, e, 0))
                {
                    return;
                }
            }
        }

        internal void MouseMove(StudioPanel pPanel, MouseEventArgs e)
        {
            bool bInvalidate = false;

            var mouseDown = e.Location;
            if (!OverMouseSection(e.Y))
            {
                // Outside the section a far-off point is used instead, so every button reports the
                // pointer as having left and clears its hover state.
                mouseDown = new Point(-10, int.MinValue);
            }

            // Union removes duplicates, so a button present in both lists is checked once.
            foreach (var oButton in m_oButtons.Union(m_oTabButtons))
            {
                if (oButton.CheckOverChanged(pPanel, mouseDown))
                {
                    bInvalidate = true;
                }
            }

            if (bInvalidate)
            {
                pPanel.Invalidate();
            }
        }

        internal bool MouseOnSizer(Point pMousePosition)
        {
            // The sizer grip is a band of four scaled pixels either side of the title row's top
            // edge.
            return Math.Abs(pMousePosition.Y - TitleRect.Top) < FormsUtil.ScaleUIHiRes(4);
        }

        internal void MouseHover(StudioPanel pPanel,
                                EventArgs e,
                                Point pMousePosition)
        {
            if (!OverMouseSection(pMousePosition.Y))
            {
                return;
            }

            // Tooltips are anchored at the right end of the title row's top edge.
            Point pt = new Point(TitleRect.Width, TitleRect.Top);
            foreach (var oButton in m_oButtons.Union(m_oTabButtons))
            {
                oButton.ShowToolTip(pPanel, pMousePosition, pt);
            }
        }

        #endregion

        private void OnReport(object sender, EventArgs e)
        {
            // The record panel is shared and its alert panel may now be bound to another session's
            // view model; only the panel whose view model is current runs the report.
            if (m_oRecordAlertPanel == null || m_oRecordAlertPanel.AlertPanel.ViewModel != _viewModel)
            {
                return;
            }
            _viewModel.SessionReportCommand.ExecuteAsync(null, false);
        }

        private void ShowPending(object sender, MouseEventArgs e, int pScrollOffset)
        {
            m_oShowRecordButton.Checked = false;
            m_oNotificationsButton.Checked = false;
            m_oPendingButton.Checked = true;

            // The base-class buttons are hidden on the pending and notifications tabs and shown
            // again only by ShowRecord.
            m_oButtons.ForEach(a => a.Visible = false);
            m_oRecordAlertPanel.ShowPending();
        }

        private void ShowNotifications(object sender, MouseEventArgs e, int pScrollOffset)
        {
            m_oShowRecordButton.Checked = false;
            m_oNotificationsButton.Checked = true;
            m_oNotificationsButton.Highlight = false; //need to reset highlight on state change
            m_oPendingButton.Checked = false;

            m_oButtons.ForEach(a => a.Visible = false);
            m_oRecordAlertPanel.ShowNotifications();
        }

        /// <summary>
        /// Defaults allow calls without event arguments as well as use as the button's click
        /// callback.
        /// </summary>
        private void ShowRecord(object sender = null, MouseEventArgs e = null, int pScrollOffset = 0)
        {
            m_oShowRecordButton.Checked = true;
            m_oShowRecordButton.Highlight = false; //need to reset highlight on state change
            m_oNotificationsButton.Checked = false;
            m_oPendingButton.Checked = false;
            m_oButtons.ForEach(a => a.Visible = true);
            m_oRecordAlertPanel.ShowRecord();
        }

        public void FlashNotificationComplete()
        {
            // The highlight marks unseen notifications only while another tab is selected;
            // ShowNotifications clears it.
            if (!m_oNotificationsButton.Checked)
            {
                m_oNotificationsButton.Highlight = true;
            }
        }

        public void FlashRecordComplete()
        {
            // As with notifications, the record tab is highlighted only when it is not the
            // selected tab, and ShowRecord clears it.
            if (!m_oShowRecordButton.Checked)
            {
                m_oShowRecordButton.Highlight = true;
            }
        }
    }
}
