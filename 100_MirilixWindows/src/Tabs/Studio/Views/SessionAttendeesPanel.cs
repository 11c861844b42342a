/*
 * Draws a collapsible attendees section of a session panel and handles its input. A Joined tab
 * lists session attendees in online and offline groups. A Not Joined tab lists invited emails,
 * which can be checked and sent a reminder. Row objects are rebuilt from the view model's two
 * lists when either list property changes or the attendee collection raises a change, and a
 * semaphore serializes each rebuild. The host calls Draw with a scroll offset and forwards mouse
 * down, up, move and hover with the same offset; _mode, set by the tab buttons, picks which list
 * is drawn and hit-tested.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using Mirilix.Windows.UI.Themes;
using TextFormatFlags = System.Windows.Forms.TextFormatFlags;
using TextRenderer = System.Windows.Forms.TextRenderer;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Studio.Client.SDK.Sessions;
using static Mirilix.Windows.Tabs.Studio.StudioClientUtil;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

#endregion

namespace Mirilix.Windows.Tabs.Studio.Views
{
    /// <summary>
    /// Keeps two row lists in step with the session view model and lays them out below a
    /// collapsible title; what is shown, measured and hit-tested follows _mode.
    /// </summary>
    public class SessionAttendeesPanel : ASessionPanel
    {
        #region Fields

        /// <summary>
        /// One row per entry of SessionAttendeesList, rebuilt from scratch on every refresh, so any
        /// per-row state lasts only until the next refresh.
        /// </summary>
        private readonly List<SessionAttendeeItem> AttendeeItems;
        /// <summary>
        /// Select-all row shown above the not-joined list when reminders can be sent; its Checked
        /// tracks whether every invited row is checked and its ThirdState whether any is.
        /// </summary>
        private readonly SessionInvitedAttendeeHeadingItem InvitedHeadingItem;
        /// <summary>
        /// One row per email in NotJoinedAttendeeList; checked state is carried across rebuilds by
        /// matching emails.
        /// </summary>
        private readonly List<SessionInvitedAttendeeItem> InvitedAttendeeItems;
        /// <summary>
        /// Callback from the owner, run at the end of every invited-list rebuild so the host
        /// repaints.
        /// </summary>
        private readonly Action InvalidateAction;
        /// <summary>
        /// Starts as Joined, the first enum value, until a tab button or Draw changes it.
        /// </summary>
        private Tab _mode;

        /// <summary>
        /// Single-slot lock taken by both rebuild methods. It is not reentrant, which is why
        /// RefreshAttendeesList releases it before calling RefreshInvitedAttendeesList.
        /// </summary>
        private readonly SemaphoreSlim _sync = new (1);
        /// <summary>
        /// Empty until AddTabButtons runs, then holds the Joined and Not Joined buttons.
        /// </summary>
        private readonly List<TextItemButton> _tabButtons;
        /// <summary>
        /// Starts disabled; it is enabled only while reminders are allowed and at least one invited
        /// row is checked.
        /// </summary>
        private readonly TextItemButton _emailReminderButton;
        private readonly IWinDMSManager _dmsManager;
        private readonly IStudioLogger _logger;
        /// <summary>
        /// Kept so the handler can be detached from the previous collection when the view model
        /// replaces it.
        /// </summary>
        private INotifyCollectionChanged _subscribedAttendeesList;

        #endregion


        /// <summary>
        /// Null when no session is set; the input handlers use this to skip row hit-testing.
        /// </summary>
        private StudioSessionAttendees Attendees => _viewModel.Session == null ? null : _viewModel.Session.Attendees;

        /// <summary>
        /// Subscribes to PropertyChanged but not yet to the attendee collection's
        /// CollectionChanged; that subscription is made on the first SessionAttendeesList change
        /// notification.
        /// </summary>
        public SessionAttendeesPanel(StudioSessionViewModel pViewModel, IWinDMSManager dmsManager, Action Invalidate) : base(pViewModel)
        {
            _dmsManager = dmsManager;
            _logger = pViewModel.StudioViewModel.StudioLogger.GetSubsystemLogger(nameof(SessionAttendeesPanel));
            pViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            AttendeeItems = new List<SessionAttendeeItem>();
            InvitedHeadingItem = new SessionInvitedAttendeeHeadingItem();
            InvitedAttendeeItems = new List<SessionInvitedAttendeeItem>();
            InvalidateAction = Invalidate;
            _tabButtons = new List<TextItemButton>();
            _emailReminderButton = new TextItemButton(EmailButtonIconName, CoreLoc.Translated.StrSendReminder, SendReminder, CoreLoc.Translated.StrSendReminder) {Enabled = false, UseFgColor = true};
            // Rows are built before UpdateItemButtons runs because that method only walks the rows
            // already in AttendeeItems.
            RefreshAttendeesList();
            UpdateFullControlButtons();
            UpdateItemButtons();
        }

        private void ViewModelOnPropertyChanged(object pSender, PropertyChangedEventArgs pEventArgs)
        {
            switch (pEventArgs.PropertyName)
            {
                case nameof(_viewModel.SessionAttendeesList):
                    // Rebuilds the rows whenever the new collection adds or removes items; the
                    // replaced collection is let go. The property change itself also rebuilds at
                    // once, because the collection instance was replaced.
                    if (_subscribedAttendeesList != null)
                    {
                        _subscribedAttendeesList.CollectionChanged -= OnAttendeesCollectionChanged;
                    }
                    _subscribedAttendeesList = _viewModel.SessionAttendeesList;
                    if (_subscribedAttendeesList != null)
                    {
                        _subscribedAttendeesList.CollectionChanged += OnAttendeesCollectionChanged;
                    }
                    RefreshAttendeesList();
                    UpdateFullControlButtons();
                    UpdateItemButtons();
                    break;
                // Only the invited list depends on this property, so joined rows and header
                // buttons are left alone.
                case nameof(_viewModel.NotJoinedAttendeeList):
                    RefreshInvitedAttendeesList();
                    break;
            }
        }

        /// <summary>
        /// Add, remove, reset and move all trigger a full rebuild; the event args are not
        /// inspected.
        /// </summary>
        private void OnAttendeesCollectionChanged(object pSender, NotifyCollectionChangedEventArgs pEventArgs)
        {
            RefreshAttendeesList();
        }

        /// <summary>
        /// Rebuilds the joined rows. The invited list is refreshed afterwards in every case, even
        /// when the attendee list is null, because the finally block also runs on the early return.
        /// </summary>
        private void RefreshAttendeesList()
        {
            try
            {
                _sync.Wait();
                AttendeeItems.Clear();
                if (_viewModel.SessionAttendeesList == null)
                {
                    return;
                }

                foreach (var attendee in _viewModel.SessionAttendeesList)
                {
                    AttendeeItems.Add(new SessionAttendeeItem(attendee, _viewModel, _dmsManager));
                }
            }
            finally
            {
                // Must come before the nested refresh, which waits on this same semaphore; calling
                // it while still holding the lock would block this thread forever.
                _sync.Release();

                RefreshInvitedAttendeesList();
            }
        }

        /// <summary>
        /// Rebuilds invited rows and keeps ticks by email: if a and b were checked and the new list
        /// is b and c, only b stays checked and c starts unchecked.
        /// </summary>
        private void RefreshInvitedAttendeesList()
        {
            try
            {
                _sync.Wait();
                // Checked emails must be distinct, since ToDictionary throws on a repeated key.
                // The map is taken before Clear because Clear discards the only record of which
                // rows were ticked.
                var checkedEmails = InvitedAttendeeItems.Where(a => a.Checked).ToDictionary(a => a.Email, _ => true);
                InvitedAttendeeItems.Clear();
                if (_viewModel.NotJoinedAttendeeList == null)
                {
                    // A null list leaves no rows. The finally block still releases the lock and
                    // repaints, but the heading and button state below are not recomputed on this
                    // path.
                    return;
                }

                foreach (string attendee in _viewModel.NotJoinedAttendeeList)
                {
                    var item = new SessionInvitedAttendeeItem(attendee);
                    if (checkedEmails.TryGetValue(attendee, out var isChecked))
                    {
                        item.Checked = isChecked;
                    }
                    InvitedAttendeeItems.Add(item);
                }

                // Any() keeps an empty list from reading as all checked, since All is true on no
                // elements.
                InvitedHeadingItem.Checked = CanSendReminder && InvitedAttendeeItems.Any() && InvitedAttendeeItems.All(x => x.Checked);

                // ThirdState and the button share one value. With three rows and one checked, the
                // heading is unchecked, ThirdState is true and the button is enabled.
                InvitedHeadingItem.ThirdState = _emailReminderButton.Enabled = CanSendReminder && InvitedAttendeeItems.Any(x => x.Checked);
                // The tab button exists only after AddTabButtons; before that, the count is
                // applied when the button is created.
                if (_notJoinedTabButton != null)
                {
                    _notJoinedTabButton.SetText(string.Format(CoreLoc.Translated.StrNotJoinedWithCount, InvitedAttendeeItems.Count));
                }
            }
            finally
            {
                _sync.Release();
                InvalidateAction();
            }
        }

        public bool Flash { get; set; }

        /// <summary>
        /// Height of the list content under the tabs for the current mode, matching the layout in
        /// DrawJoinedAttendees. For Joined with 3 online and 2 offline, the 5 rows plus two group
        /// captions give 7 × ROW_HEIGHT, plus the scaled 12-pixel band that DrawHorizontalLine
        /// returns between the groups.
        /// </summary>
        public int HeightOfItems
        {
            get
            {
                if (_mode == Tab.Joined)
                {
                    bool bOnlineItems = AttendeeItems.Any(a => a.Online);
                    bool bOffLineItems = AttendeeItems.Any(a => !a.Online);
                    int height = AttendeeItems.Count * ROW_HEIGHT;
                    if (bOnlineItems) height += ROW_HEIGHT;
                    if (bOffLineItems) height += ROW_HEIGHT;
                    if (bOnlineItems && bOffLineItems) height += FormsUtil.ScaleUIHiRes(12);
                    return height;
                }
                else if (_mode == Tab.NotJoined)
                {
                    // Each invited row reports its own height; the select-all heading is counted
                    // in HeightTabs instead.
                    return InvitedAttendeeItems.Sum(item => item.Height);
                }
                return 0;
            }
        }

        #region Buttons
        private ItemButton _attendeeAccessButton;
        private ItemButton _inviteButton;

        private TextItemButton _joinedTabButton;
        private TextItemButton _notJoinedTabButton;

        /// <summary>
        /// Adds or removes the invite and access buttons to follow the current online and
        /// permission state. It can be called repeatedly because each branch first checks whether
        /// the invite button is already in m_oButtons. With no session it returns before touching
        /// any buttons.
        /// </summary>
        public void UpdateFullControlButtons()
        {
            if (_viewModel.Session == null) return;

            if (OnlineWithFullControl)
            {
                // The invite button stands for the whole full-control set; the access button is
                // added and removed alongside it.
                if (_inviteButton == null || !m_oButtons.Contains(_inviteButton))
                {
                    AddFullControlButtons();
                }
            }
            else
            {
                if (_inviteButton != null && m_oButtons.Contains(_inviteButton))
                {
                    RemoveFullControlButtons();
                }
            }

            // Sometimes the sessions panel is created before the viewmodels are ready, meaning that the user doesn't have permissions yet
            if (_joinedTabButton == null || !_tabButtons.Contains(_joinedTabButton))
            {
                AddTabButtons();
            }
        }

        /// <summary>
        /// False when offline, when there is no session, or when the session permissions lack full
        /// control.
        /// </summary>
        private bool OnlineWithFullControl => _viewModel.StudioViewModel.Online && (_viewModel.Session?.MyPermissions.FullControl ?? false);

        private bool CanSendReminder => OnlineWithFullControl;

        /// <summary>
        /// Enterprise servers get no tabs and no not-joined list, and Draw forces the Joined tab
        /// there.
        /// </summary>
        private bool CanSeeNotJoinedUsersList => !_viewModel.StudioViewModel.ServerConfiguration.IsEnterprise;

        const string EmailButtonIconName = "Email";

        /// <summary>
        /// Each button is created once and reused across add and remove cycles. The entitlement
        /// check runs on every add, so the access button follows the feature's current state.
        /// </summary>
        private void AddFullControlButtons()
        {
            if (_inviteButton == null)
            {
                _inviteButton = new ItemButton("StudioInviteUser", CoreLoc.Translated.StrShare, AddAttendeeToSession);
            }

            if (_attendeeAccessButton == null)
            {
                _attendeeAccessButton = new ItemButton("StudioAttendeeAccess", CoreLoc.Translated.StrAttendeeAccess, AttendeeAccessToSession);
            }

            m_oButtons.Add(_inviteButton);
            if (_viewModel.StudioViewModel.Descriptor.EntitlementService.IsFeatureEnabled("Collaboration.SessionAttendeeAccess"))
            {
                m_oButtons.Add(_attendeeAccessButton);
            }
        }

        /// <summary>
        /// Creates each tab button once and checks Joined to match _mode's starting value. The
        /// not-joined label takes the count at creation; later counts come from
        /// RefreshInvitedAttendeesList.
        /// </summary>
        private void AddTabButtons()
        {
            if (_joinedTabButton == null)
            {
                _joinedTabButton = new TextItemButton(EmailButtonIconName, CoreLoc.Translated.StrJoined, ShowJoinedTab, CoreLoc.Translated.StrJoined);
            }

            if (_notJoinedTabButton == null)
            {
                string text = string.Format(CoreLoc.Translated.StrNotJoinedWithCount, InvitedAttendeeItems.Count);
                _notJoinedTabButton = new TextItemButton(EmailButtonIconName, text, ShowNotJoinedTab, text);
            }

            _tabButtons.Add(_joinedTabButton);
            _tabButtons.Add(_notJoinedTabButton);
            _joinedTabButton.Checked = true;
        }

        private void RemoveFullControlButtons()
        {
            m_oButtons.Remove(_inviteButton);
            m_oButtons.Remove(_attendeeAccessButton);
        }

        private void RemoveTabButtons()
        {
            _tabButtons.Clear();
        }

        /// <summary>
        /// Button callbacks share the (sender, mouse args, scroll offset) shape; these ignore all
        /// three and only run the view model command.
        /// </summary>
        private void AddAttendeeToSession(object pSender, MouseEventArgs pEventArgs, int pScrollOffset)
        {
            _viewModel.InviteAttendeesCommand.Execute(null);
        }

        private void AttendeeAccessToSession(object pSender, MouseEventArgs pEventArgs, int pScrollOffset)
        {
            _viewModel.AttendeeAccessCommand.Execute(null);
        }

        /// <summary>
        /// Also called from Draw with null args on enterprise servers. It changes only the mode and
        /// the checked flags; the caller repaints.
        /// </summary>
        private void ShowJoinedTab(object pSender, MouseEventArgs pEventArgs, int pScrollOffset)
        {
            _mode = Tab.Joined;
            if (_joinedTabButton != null) _joinedTabButton.Checked = true;
            if (_notJoinedTabButton != null) _notJoinedTabButton.Checked = false;
        }

        private void ShowNotJoinedTab(object pSender, MouseEventArgs pEventArgs, int pScrollOffset)
        {
            _mode = Tab.NotJoined;
            if (_joinedTabButton != null) _joinedTabButton.Checked = false;
            if (_notJoinedTabButton != null) _notJoinedTabButton.Checked = true;
        }

        /// <summary>
        /// Sends a reminder to the checked invited emails after a confirmation dialog, and
        /// finalizes an analytics event on both the cancel and send paths.
        /// </summary>
        private void SendReminder(object pSender, MouseEventArgs pEventArgs, int pScrollOffset)
        {
            var analyticEvent = new AnalyticsEventAccumulator(AnalyticsCategory.Subscription, "sessions_reminder");
            var usersToEmail = InvitedAttendeeItems.Where(a => a.Checked).ToList();

            int reminderLimit = _viewModel.StudioViewModel.ServerConfiguration.SessionRemindMaxEmailCount;
            // Over the server cap, only the first reminderLimit checked rows in list order are
            // kept. With a cap of 50 and 60 checked, 50 are emailed and unchecked, and the other
            // 10 stay checked so the button stays enabled for another send.
            if (usersToEmail.Count > reminderLimit)
            {
                _logger.Error($"Error sending session reminder. " +
                    $"Attempted to send {usersToEmail.Count} emails. " +
                    $"Only {reminderLimit} emails will be sent.");

                usersToEmail = usersToEmail.Take(reminderLimit).ToList();
            }

            analyticEvent.Add("selected_count", usersToEmail.Count);
            analyticEvent.Add("total_count", InvitedAttendeeItems.Count);
            // Reports "yes" only when the emailed count equals the full invited count, so a capped
            // send of every row reports "no".
            analyticEvent.Add("select_all", usersToEmail.Count == InvitedAttendeeItems.Count ? "yes" : "no");

            // The prompt uses the singular text for exactly one recipient; the last argument caps
            // the optional message at the server's length limit.
            var vm = new MultilineInputBoxViewModel(CoreLoc.Translated.StrEmailReminder,
                    usersToEmail.Count == 1 ? CoreLoc.Translated.StrConfirmSendingSessionReminderToOnePerson
                    : string.Format(CoreLoc.Translated.StrConfirmSendingSessionReminderToXPeople, usersToEmail.Count),
                    CoreLoc.Translated.StrWeWillIncludeSessionInformation,
                    CoreLoc.Translated.StrIncludeOptionalMessage,
                    CoreLoc.Translated.StrSendReminder,
                    false, _viewModel.StudioViewModel.ServerConfiguration.SessionRemindMaxMessageLength);

            // Cancelling sends nothing and leaves every checkbox as it was.
            if (vm.DialogService.ShowModal(vm, this) != BBDialogResult.OK)
            {
                analyticEvent.Add("status", "cancelled");
                analyticEvent.Finalize(_logger?.Analytics);

                return;
            }

            // The send happens before the completion event is finalized; only the message length
            // is recorded, not its text.
            var selectedEmails = usersToEmail.Select(a => a.Email).ToList();
            _viewModel.Session.SendReminder(selectedEmails, vm.CharLimitedVM.RawText);

            analyticEvent.Add("custom_message", vm.CharLimitedVM.RawText.Length);
            analyticEvent.Add("status", "completed");
            analyticEvent.Finalize(_logger?.Analytics);

            // Only the rows that were emailed are unticked.
            foreach (var item in usersToEmail)
            {
                item.Checked = false;
            }

            // After a send, the heading is cleared and the partial mark and the button are
            // recomputed from the rows that remain checked.
            InvitedHeadingItem.Checked = false;
            InvitedHeadingItem.ThirdState = _emailReminderButton.Enabled = CanSendReminder && InvitedAttendeeItems.Any(x => x.Checked);
        }
        #endregion

        #region Tabs

        /// <summary>
        /// Total header height above the list content.
        /// </summary>
        public int HeightTitleAndTabs => HeightTitle + HeightTabs;

        /// <summary>
        /// Zero on enterprise servers, where no tabs are drawn. On the Not Joined tab the
        /// select-all heading height is added when reminders can be sent, because
        /// DrawNotJoinedAttendees draws the heading there.
        /// </summary>
        public int HeightTabs
        {
            get
            {
                if (!CanSeeNotJoinedUsersList)
                {
                    return 0;
                }

                switch (_mode)
                {
                    case Tab.Joined:
                        return ROW_HEIGHT;
                    case Tab.NotJoined:
                        return ROW_HEIGHT + (CanSendReminder ? (InvitedHeadingItem.Height + 0) : 0);
                }

                return ROW_HEIGHT;
            }
        }
        #endregion

        /// <summary>
        /// Paints the title, the tabs and the current list from pOffset, and returns Height so the
        /// host can advance its layout. The transform is saved here and restored in finally, along
        /// with the clip, so the translation and clipping set below do not carry into the caller's
        /// later drawing.
        /// </summary>
        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect, int pAttendeesScrollOffset, int pAttendeeScrollBarWidth)
        {
            var matrix = pGraphics.Transform;

            try
            {
                // A small scaled gap separates the title fill from the buttons, only when there
                // are buttons.
                var titleButtonGap = m_oButtons.Count > 0 ? FormsUtil.ScaleUIHiRes(4) : 0;

                TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, TITLE_HEIGHT);
                // The title fill stops short of the buttons: with 2 buttons it is width − 2 ×
                // BUTTON_H_OFFSET − gap wide.
                TitleFillRect = new Rectangle(0, pOffset, pDrawRect.Width - (m_oButtons.Count * ItemButton.BUTTON_H_OFFSET) - titleButtonGap, TITLE_HEIGHT);
                var buttonSectionWidth = pDrawRect.Width - (Math.Max(0, m_oButtons.Count - 1) * ItemButton.BUTTON_H_OFFSET);
                Rectangle titleTextRect = new Rectangle(0, pOffset, buttonSectionWidth, TITLE_HEIGHT);
                if (pDrawRect.IntersectsWith(TitleRect))
                {
                    ExtendedGraphics.DrawCollapsibleHeader(pGraphics, pParent.FontMenu, CoreLoc.Translated.StrAttendees, TitleFillRect, titleTextRect, m_bMouseOverHeader, m_bMousePressedOnHeader, !m_bOpen, Flash);
                    int i = 1;
                    foreach (ItemButton oButton in m_oButtons)
                    {
                        // Buttons are placed right to left: the first at width − BUTTON_H_OFFSET −
                        // gap and each next one BUTTON_H_OFFSET further left, all vertically
                        // centred in the title.
                        oButton.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * i++ - titleButtonGap, pOffset + (TITLE_HEIGHT - oButton.Height) / 2));
                    }

                }

                // only draw the panel if it's open
                if (m_bOpen)
                {
                    // Clips to the area under the title so scrolled content never paints over it.
                    pGraphics.SetClip(new Rectangle(0, TitleRect.Bottom, TitleRect.Width, Height - TitleRect.Height));

                    // Content is shifted up by the scroll offset; anything that must stay fixed
                    // adds pAttendeesScrollOffset back, as the tab buttons below do.
                    pGraphics.TranslateTransform(0, -pAttendeesScrollOffset);
                    int iTopOffset = pOffset + TITLE_HEIGHT;

                    if (CanSeeNotJoinedUsersList)
                    {
                        var buttonHeight = ROW_HEIGHT;
                        var gap = FormsUtil.ScaleUIHiRes(8);

                        // Adding the scroll offset cancels the translation, so the tabs stay
                        // pinned while the list scrolls; MouseMove applies the same shift when it
                        // hit-tests them.
                        var joinedButtonStart = new Point(pDrawRect.X, iTopOffset + pAttendeesScrollOffset);
                        var size = DrawingUtil.MeasureText(pParent.FontMenu, _joinedTabButton.Text);
                        _joinedTabButton.Draw(pGraphics, joinedButtonStart, pParent.FontMenu, BBTheme.Theme.PrimaryTextColor, size.Width + gap * 2, buttonHeight);

                        // The second tab starts right after the first tab's text width plus a gap
                        // on each side.
                        var sessionsButtonStart = new Point(joinedButtonStart.X + size.Width + gap * 2, iTopOffset + pAttendeesScrollOffset);
                        size = DrawingUtil.MeasureText(pParent.FontMenu, _notJoinedTabButton.Text);
                        _notJoinedTabButton.Draw(pGraphics, sessionsButtonStart, pParent.FontMenu,
                            BBTheme.Theme.PrimaryTextColor, size.Width + gap * 2, buttonHeight);

                        if(_mode == Tab.NotJoined)
                        {
                            // Don't show scroll bar on the not joined non-enterprise list
                            pAttendeeScrollBarWidth = 0;
                        }

                        // The list area starts under the tab row, still offset-compensated, is
                        // narrowed by the scroll bar width, and gets the open height minus the
                        // title and tab row.
                        pDrawRect = new Rectangle(pDrawRect.X, iTopOffset + pAttendeesScrollOffset + buttonHeight, pDrawRect.Width - pAttendeeScrollBarWidth,
                            m_iOpenHeight - TITLE_HEIGHT - buttonHeight);
                    }
                    else
                    {
                        // Forcing Joined keeps _mode consistent with the absence of tabs, so
                        // HeightOfItems and hit-testing use the joined rows.
                        ShowJoinedTab(this, null, 0); // Don't show tabs for enterprise server
                        pDrawRect = new Rectangle(pDrawRect.X, iTopOffset + pAttendeesScrollOffset, pDrawRect.Width - pAttendeeScrollBarWidth, m_iOpenHeight - TITLE_HEIGHT);
                    }

                    switch (_mode)
                    {
                        case Tab.Joined:
                            DrawJoinedAttendees(pGraphics, pParent, pDrawRect, pAttendeesScrollOffset);
                            break;
                        case Tab.NotJoined:
                            DrawNotJoinedAttendees(pGraphics, pParent, pDrawRect, pAttendeesScrollOffset);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // When collapsed, only the joined rows get NoDraw; the invited rows get no
                    // call.
                    foreach (SessionAttendeeItem invitedAttendeeDetails in AttendeeItems)
                    {
                        invitedAttendeeDetails.NoDraw();
                    }
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are reported, not rethrown, so Height is still returned to the
                // caller.
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                pGraphics.ResetClip();
                pGraphics.Transform = matrix;
            }

            return Height;
        }

        /// <summary>
        /// Draws the online group and then the offline group, each under a caption with its count.
        /// The separator line appears only when both groups exist, matching the extra band counted
        /// in HeightOfItems.
        /// </summary>
        private void DrawJoinedAttendees(Graphics pGraphics, StudioPanel pParent, Rectangle pDrawRect, int pAttendeesScrollOffset)
        {
            // Subtracting the scroll offset undoes the compensation in pDrawRect.Y, so rows move
            // with the scroll while the background fill stays put.
            int iDrawOffset = pDrawRect.Y - pAttendeesScrollOffset;
            int padding = FormsUtil.ScaleUIHiRes(4);

            List<SessionAttendeeItem> onlineItems = AttendeeItems.Where(a => a.Online).ToList();
            List<SessionAttendeeItem> offlineItems = AttendeeItems.Where(a => !a.Online).ToList();
            // Under the tabs the list uses the foreground colour; on enterprise servers, with no
            // tabs, it uses the background colour.
            Color backgroundColor = CanSeeNotJoinedUsersList ? BBTheme.Theme.UIForegroundColor : BBTheme.Theme.UIBackgroundColor;
            using (SolidBrush backbrush = new SolidBrush(backgroundColor))
            {
                pGraphics.FillRectangle(backbrush, pDrawRect);
            }
            pGraphics.SetClip(pDrawRect);

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

            // Online
            int iNumOnlineItems = onlineItems.Count;
            if (iNumOnlineItems > 0)
            {
                string sOnline = String.Format(CoreLoc.Translated.StrOnlineWithCountInParens, iNumOnlineItems);
                Point textStart = new Point(pDrawRect.X + padding, iDrawOffset);
                Rectangle fillRect = new Rectangle(textStart.X, textStart.Y, pDrawRect.Width, ROW_HEIGHT);

                DrawingUtil.DrawText(pGraphics, pParent.FontBold, sOnline, fillRect, BBTheme.Theme.PrimaryTextColor, flags);
                iDrawOffset += ROW_HEIGHT;

                foreach (SessionAttendeeItem dmItem in onlineItems)
                {
                    // Each row returns its drawn height, which advances the offset for the next
                    // row.
                    iDrawOffset += dmItem.Draw(pGraphics, pParent.Font, pParent.FontBold, iDrawOffset, ROW_HEIGHT, pDrawRect, backgroundColor);
                }
            }

            // Offline
            int iNumOfflineItems = offlineItems.Count;
            if (iNumOfflineItems > 0)
            {
                if (iNumOnlineItems > 0)
                    iDrawOffset += DrawHorizontalLine(pGraphics, pDrawRect, iDrawOffset);
                string sOffline = String.Format(CoreLoc.Translated.StrOfflineWithCountInParens, iNumOfflineItems);
                Point textStart = new Point(pDrawRect.X + padding, iDrawOffset);
                Rectangle fillRect = new Rectangle(textStart.X, textStart.Y, pDrawRect.Width, ROW_HEIGHT);

                DrawingUtil.DrawText(pGraphics, pParent.FontBold, sOffline, fillRect, BBTheme.Theme.PrimaryTextColor, flags);
                iDrawOffset += ROW_HEIGHT;

                foreach (SessionAttendeeItem dmItem in offlineItems)
                {
                    iDrawOffset += dmItem.Draw(pGraphics, pParent.Font, pParent.FontBold, iDrawOffset, ROW_HEIGHT, pDrawRect, backgroundColor);
                }
            }
        }

        /// <summary>
        /// Draws a disabled-colour line centred in a scaled 12-pixel band and inset 12 scaled
        /// pixels on each side, then returns the band height for the caller to skip.
        /// </summary>
        private static int DrawHorizontalLine(Graphics pGraphics, Rectangle pDrawRect, int offset)
        {
            int padding = FormsUtil.ScaleUIHiRes(12);
            using (Pen acPen = new Pen(BBTheme.Theme.DisabledColor))
            {
                float linePos = offset + padding / 2f;
                int xPadding = FormsUtil.ScaleUIHiRes(12);
                pGraphics.DrawLine(acPen, pDrawRect.X + xPadding, linePos, pDrawRect.X + pDrawRect.Width - xPadding, linePos);   
            }
            return padding;
        }

        /// <summary>
        /// The heading is drawn at the top of the area without scrolling. The rows below it scroll
        /// inside their own clip.
        /// </summary>
        private void DrawNotJoinedAttendees(Graphics pGraphics, StudioPanel pParent, Rectangle pDrawRect, int pAttendeesScrollOffset)
        {
            Color backgroundColor = BBTheme.Theme.UIForegroundColor;
            using (var backbrush = new SolidBrush(backgroundColor))
            {
                pGraphics.FillRectangle(backbrush, pDrawRect);
            }
            pGraphics.SetClip(pDrawRect);

            if (InvitedAttendeeItems.Any())
            {
                int drawOffset = 0;
                int headerYOffset = 0;

                if (CanSendReminder && InvitedHeadingItem != null)
                {
                    // The heading returns its height, which pushes the row area down so rows are
                    // clipped below the heading instead of drawn under it.
                    headerYOffset = InvitedHeadingItem.DrawHeading(pGraphics, pParent.FontBold, 0, ROW_HEIGHT,
                        pDrawRect, backgroundColor, _emailReminderButton, pParent.FontBold);
                }

                pDrawRect = new Rectangle(pDrawRect.X, pDrawRect.Y + headerYOffset, pDrawRect.Width, pDrawRect.Height - headerYOffset);
                pGraphics.SetClip(pDrawRect);

                foreach (SessionInvitedAttendeeItem dmItem in InvitedAttendeeItems)
                {
                    // Offsets are relative to the row area with the scroll removed. Each row
                    // returns its height, and CanSendReminder is passed on to every row.
                    drawOffset += dmItem.Draw(pGraphics, pParent.Font,
                        drawOffset - pAttendeesScrollOffset, ROW_HEIGHT,
                        pDrawRect, backgroundColor, CanSendReminder);
                }
            }
            else
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                // The message area is up to three rows tall and shorter when the open height
                // leaves less room; adding the scroll offset back keeps the message from
                // scrolling.
                pDrawRect = new Rectangle(pDrawRect.X, pDrawRect.Y + pAttendeesScrollOffset, pDrawRect.Width, Math.Min(m_iOpenHeight - pDrawRect.Y + ROW_HEIGHT, 3 * ROW_HEIGHT));
                TextRenderer.DrawText(pGraphics, CoreLoc.Translated.StrAllInvitedAttendeesHaveJoined, pParent.Font, pDrawRect, BBTheme.Theme.PrimaryTextColor, flags);
            }
        }

        #region Input

        /// <summary>
        /// The order of checks sets priority: title buttons, then tab buttons, then a press on the
        /// header, then rows of the current tab. The first hit repaints and stops.
        /// </summary>
        internal void MouseDown(StudioPanel pPanel, MouseEventArgs pEventArgs, int pAttendeesOffset)
        {
            // if we're not over the section, just return
            if (!OverMouseSection(pEventArgs.Y))
                return;

            // check the buttons
            for (int i = 0; i < m_oButtons.Count; i++)
            {
                ItemButton oButton = m_oButtons[i] as ItemButton;
                // Title buttons get offset 0 because the title does not scroll.
                if (oButton.CheckMouseDown(pPanel, pEventArgs, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            foreach (TextItemButton tabButton in _tabButtons)
            {
                if (tabButton.CheckMouseDown(pPanel, pEventArgs, pAttendeesOffset))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            Point pos = pEventArgs.Location;
            // A left press on the title only marks the header pressed; MouseUp does the open and
            // close toggle.
            if (TitleRect.Contains(pos))
            {
                switch (pEventArgs.Button)
                {
                    case MouseButtons.Left:
                        m_bMousePressedOnHeader = true;
                        pPanel.Invalidate();
                        return;
                }
            }

            // if the attendees are open
            if (Attendees == null || !m_bOpen) return;

            switch (_mode)
            {
                case Tab.Joined:
                    // check the attendees
                    foreach (SessionAttendeeItem attendee in AttendeeItems)
                    {
                        if (attendee.CheckMouseDown(pPanel, pEventArgs, pAttendeesOffset))
                        {
                            pPanel.Invalidate();
                            return;
                        }
                    }
                    break;
                case Tab.NotJoined:
                    // The reminder button sits in the heading row, so it is tested before the
                    // heading checkbox.
                    if (_emailReminderButton.Enabled &&
                        _emailReminderButton.CheckMouseDown(pPanel, pEventArgs, pAttendeesOffset))
                    {
                        pPanel.Invalidate();
                        return;
                    }

                    // A hit on the heading is applied to every row through
                    // OnInvitedAttendeeCheckChanged.
                    if (InvitedHeadingItem.MouseDown(pEventArgs.Location, pAttendeesOffset))
                    {
                        OnInvitedAttendeeCheckChanged(InvitedHeadingItem);
                        pPanel.Invalidate();
                        return;
                    }
                    // check the attendees
                    foreach (SessionInvitedAttendeeItem attendee in InvitedAttendeeItems)
                    {
                        if (attendee.MouseDown(pEventArgs.Location, pAttendeesOffset))
                        {
                            OnInvitedAttendeeCheckChanged(attendee);
                            pPanel.Invalidate();
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the heading and the rows consistent after a click. On a heading click, a heading
        /// that reads checked and partial while any row is checked is reset to unchecked, so that
        /// click clears every row; otherwise all rows copy the heading. On a row click, the heading
        /// is checked only when every row is, so ticking the last of three unchecked rows checks
        /// the heading.
        /// </summary>
        private void OnInvitedAttendeeCheckChanged(SessionInvitedAttendeeItem ma)
        {
            if (ma == InvitedHeadingItem)
            {
                if (InvitedHeadingItem.Checked && InvitedHeadingItem.ThirdState)
                {
                    if (InvitedAttendeeItems.Any(x => x.Checked))
                    {
                        InvitedHeadingItem.Checked = false;
                        InvitedHeadingItem.ThirdState = false;
                    }
                }

                foreach (var invitedAttendee in InvitedAttendeeItems)
                {
                    invitedAttendee.Checked = ma.Checked;
                }
            }
            else
            {
                InvitedHeadingItem.Checked = InvitedAttendeeItems.All(x => x.Checked);
            }

            // ThirdState is true whenever any row is checked, including when all of them are.
            InvitedHeadingItem.ThirdState = _emailReminderButton.Enabled = CanSendReminder && InvitedAttendeeItems.Any(x => x.Checked);
        }

        /// <summary>
        /// Title, tab and reminder buttons are tested before the section check, so a release
        /// outside the section still reaches them.
        /// </summary>
        internal void MouseUp(StudioPanel pPanel, MouseEventArgs pEventArgs, int pAttendeesOffset)
        {
            bool bNeedsInvalidate = false;

            // Clears the press highlight on any release; this forces a repaint only if nothing
            // else triggers one.
            if (m_bMousePressedOnHeader)
            {
                m_bMousePressedOnHeader = false;
                bNeedsInvalidate = true;
            }

            // check the buttons
            for (int i = 0; i < m_oButtons.Count; i++)
            {
                ItemButton oButton = m_oButtons[i] as ItemButton;
                if (oButton.CheckMouseUp(pPanel, pEventArgs, 0))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            foreach (TextItemButton tabButton in _tabButtons)
            {
                if (tabButton.CheckMouseUp(pPanel, pEventArgs, pAttendeesOffset))
                {
                    pPanel.Invalidate();
                    return;
                }
            }

            if (_emailReminderButton.Enabled && _emailReminderButton.CheckMouseUp(pPanel, pEventArgs, pAttendeesOffset))
            {
                pPanel.Invalidate();
                return;
            }

            // if we're not over the section, just return
            if (!OverMouseSection(pEventArgs.Y))
                return;

            // check the title
            Point pos = pEventArgs.Location;
            if (TitleRect.Contains(pos))
            {
                switch (pEventArgs.Button)
                {
                    case MouseButtons.Left:
                        // A left release on the title toggles the open state.
                        m_bOpen = !m_bOpen;
                        pPanel.Invalidate();
                        return;
                    case MouseButtons.Right:
                        return;
                }
            }

            // if the attendees are open
            if (Attendees == null || !m_bOpen) return;

            if (_mode == Tab.Joined)
            {
                // check the attendees
                foreach (SessionAttendeeItem ma in AttendeeItems)
                    if (ma.CheckMouseUp(pPanel, pEventArgs, pAttendeesOffset))
                    {
                        // redraw
                        pPanel.Invalidate();
                        return;
                    }
            }

            // do we need to invalidate?
            if (bNeedsInvalidate) pPanel.Invalidate();
        }

        /// <summary>
        /// Updates every hover flag against the current pointer and repaints once at the end if any
        /// of them changed.
        /// </summary>
        internal void MouseMove(StudioPanel pPanel, MouseEventArgs pEventArgs, int pAttendeesOffset)
        {
            // are we getting input from the context menu?
            if (m_oContextMenu != null)
                return;

            // checked for changes
            bool bChanged = false;
            Point pos = pEventArgs.Location;

            // if we're not over the section, just act like we're not over it
            if (!OverMouseSection(pEventArgs.Y))
                pos = new Point(-10, Int32.MinValue);

            // select/unselect
            bool b = TitleRect.Contains(pos);
            if (b != m_bSelected)
            {
                m_bSelected = b;
                bChanged = true;

                ((IItemPreviewContainer)pPanel).SelectionChanged(this, m_bSelected);
            }

            // overHeader
            b = TitleFillRect.Contains(pos);
            if (b != m_bMouseOverHeader)
            {
                m_bMouseOverHeader = b;
                bChanged = true;
            }

            // check the buttons
            foreach (ItemButton oButton in m_oButtons)
            {
                if (oButton.CheckOverChanged(pPanel, pos)) bChanged = true;
            }

            // move the tabs
            Point shiftedPos = new Point(pEventArgs.Location.X, pEventArgs.Location.Y + pAttendeesOffset);
            foreach (TextItemButton tabButton in _tabButtons)
            {
                if (tabButton.CheckOverChanged(pPanel, shiftedPos))
                    bChanged = true;
            }

            if (_emailReminderButton.CheckOverChanged(pPanel, shiftedPos))
            {
                bChanged = true;
            }

            // if the attendees are open
            if (Attendees != null && m_bOpen)
            {
                switch (_mode)
                {
                    case Tab.Joined:
                        // check the attendees
                        foreach (SessionAttendeeItem ma in AttendeeItems)
                        {
                            if (ma.CheckMouseOverChanged(pPanel, pEventArgs.Location, pAttendeesOffset))
                            {
                                bChanged = true;
                            }
                        }
                        break;
                    case Tab.NotJoined:
                        // Hovering the heading clears hover on every row; otherwise each row
                        // updates its own hover.
                        if (CanSendReminder && InvitedHeadingItem.CheckMouseOver(pPanel, pEventArgs.Location, pAttendeesOffset))
                        {
                            foreach (SessionInvitedAttendeeItem ma in InvitedAttendeeItems)
                            {
                                if (ma.ClearMouseOver(pPanel)) bChanged = true;
                            }
                        }
                        else
                        {
                            // check the attendees
                            foreach (SessionInvitedAttendeeItem ma in InvitedAttendeeItems)
                            {
                                if (ma.MouseMove(pEventArgs.Location, pAttendeesOffset)) bChanged = true;
                                if (ma.CheckMouseOverChanged(pPanel, pEventArgs.Location, pAttendeesOffset)) bChanged = true;
                            }
                        }
                        break;
                }
            }

            // if something changed, redraw
            if (bChanged)
                pPanel.Invalidate();
        }

        /// <summary>
        /// The section has no resize grip, so this always returns false.
        /// </summary>
        internal bool MouseOnSizer(Point pMousePosition)
        {
            return false;
        }
        #endregion

        #region ToolTips

        /// <summary>
        /// Tooltips for title and tab buttons are anchored at the title's top-right corner.
        /// bShowingTooltip is passed to the rows so they know whether a button tooltip is already
        /// showing.
        /// </summary>
        internal void MouseHover(StudioPanel pPanel, EventArgs pEventArgs, Point pMousePosition, int pAttendeesOffset)
        {
            // if we're not over the section, just return
            if (!OverMouseSection(pMousePosition.Y))
                return;
            Point oPoint = new Point(TitleRect.Width, TitleRect.Top);

            bool bShowingTooltip = false;
            foreach (ItemButton oButton in m_oButtons)
                bShowingTooltip |= oButton.ShowToolTip(pPanel, pMousePosition, oPoint);

            foreach (TextItemButton tabButton in _tabButtons)
                bShowingTooltip |= tabButton.ShowToolTip(pPanel, pMousePosition, oPoint);

            // check the users window
            if (m_bOpen && _mode == Tab.Joined && AttendeeItems != null)
            {
                foreach (SessionAttendeeItem ma in AttendeeItems)
                    ma.ShowToolTip(pPanel, pMousePosition, pAttendeesOffset, bShowingTooltip);
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the buttons on each joined row; it does nothing without a session.
        /// </summary>
        public void UpdateItemButtons()
        {
            if (_viewModel.Session == null) return;

            foreach (var attendee in AttendeeItems)
            {
                attendee.UpdateButtons();
            }   
        }

        /// <summary>
        /// Joined is the zero value, so it is the mode before any tab is chosen.
        /// </summary>
        private enum Tab
        {
            Joined,
            NotJoined
        }
    }
}
