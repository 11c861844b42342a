/*
 * Shows a collaboration session's chat and event record in a tabbed title bar with record,
 * notification and pending tabs, and keeps that record in step with the server. History arrives in
 * pages of up to 1000 chats on a background task, which is chained with the attendee refresh task
 * through the shared StudioContainer task slots. Live chats and typed messages are chained behind
 * that same task so they land after the history. Downloaded and live chats go into one dictionary
 * keyed by chat ID, guarded by a lock, with key 0 reserved for a "load more" entry that pulls the
 * next older page. DisplayRecord must run before any loading or drawing of the record, and
 * CloseHistory cancels loading and unhooks the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework.Dialogs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Views.Controls;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
    using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
    using StudioWebService = Mirilix.Windows.Tabs.Studio.Models.StudioWebService;

    /// <summary>
    /// Studio / Session history panel containing the notification panel and the chat record
    /// </summary>
    public class SessionHistory
        : ASessionPanel
    {
        //--Private----------------------------------------------------------------------------------------------------
        private int m_nAnchorBottom = FormsUtil.ScaleUIHiRes(160);            // Panel bottom compare point
        /// <summary>
        /// Set by DisplayRecord and cleared by CloseHistory; most record operations dereference it,
        /// so they depend on DisplayRecord having run first.
        /// </summary>
        private RecordPanelTabSelector m_tabSelector = null;                // For embedded record panel
        /// <summary>
        /// Hides the base session member so this panel can expose the richer IStudioSession type
        /// through Session.
        /// </summary>
        private new readonly IStudioSession m_oSession;
        public new IStudioSession Session { get { return m_oSession; } }
        private ItemButton m_FullControlButton;
        /// <summary>
        /// Paging cursor for the background loader: null asks the server for the newest page, and
        /// after each paged load it holds the lowest chat ID received, so the next request
        /// continues from there.
        /// </summary>
        private int? m_nLastChatReceivedInHistory;
        private ContextMenuStrip m_menuRecordFilter;
        private ToolStripMenuItem m_menuRecordFilterChat;
        private ToolStripMenuItem m_menuRecordFilterMarkup;
        private ToolStripMenuItem m_menuRecordFilterDocument;
        private ToolStripMenuItem m_menuRecordFilterAttendee;
        private ToolStripMenuItem m_menuRecordFilterAlert;
        private CancellationTokenSource m_tokenSource;
        /// <summary>
        /// Becomes true only once the initial history load has finished without cancellation, and
        /// is passed to the tab selector on every draw.
        /// </summary>
        private bool m_bChatEventRegistered = false;

        protected List<ItemButton> m_oTabButtons;
        private TextItemButton m_oButtonRecord;
        private TextItemButton m_oButtonNotifications;
        private TextItemButton m_oButtonPending;
        /// <summary>
        /// Maps each option button in the title bar to the tab button it belongs to; Draw shows an
        /// option button only while its tab is checked.
        /// </summary>
        private IDictionary<ItemButton, TextItemButton> tabOptions;
        /// <summary>
        /// Record entries keyed by chat ID, with key 0 reserved for the "load more" entry; always
        /// accessed under m_oRecordItemLock when being changed.
        /// </summary>
        private Dictionary<int, ARecordItem> m_oRecordItemDictionary;
        /// <summary>
        /// Serializes reads and writes of StudioContainer.Instance.AddChat, so that chats queued
        /// from the chat event and from the message box form one ordered continuation chain.
        /// </summary>
        private object m_oSessionDownloadLock = new object();
        private readonly object m_oRecordItemLock = new object();
        /// <summary>
        /// While true, WriteToRecord adds entries to the dictionary without pushing them one by one
        /// to the record control, because a full Rebuild is pending.
        /// </summary>
        private bool m_bIsKeyIndexMode;
        private bool m_bIsFlashing;

        /// <summary>
        /// Returns entries sorted by key, so the key-0 "load more" entry comes first and then chats
        /// in ascending chat ID; each call copies and sorts the whole key set.
        /// </summary>
        public List<ARecordItem> Items
        {
            get
            {
                var keys = m_oRecordItemDictionary.Select(kv => kv.Key).ToList();
                keys.Sort();
                return keys.Select(k => m_oRecordItemDictionary[k]).ToList();
            }
        }
        /// <summary>
        /// Same ordered list as Items, filtered by the record panel's current type filters.
        /// </summary>
        public List<ARecordItem> VisibleItems { get { return Items.Where(ProcessShow).ToList(); } }

        /// <summary>
        /// Bottom edge of the panel; Draw overwrites it with the draw rectangle's height on every
        /// paint.
        /// </summary>
        public int AchorBottom
        {
            get { return m_nAnchorBottom; }
            set { m_nAnchorBottom = value; }
        }

        /// <summary>
        /// Panel height runs from the title's top to the anchor bottom, e.g. anchor 600 with the
        /// title at 200 gives 400.
        /// </summary>
        public override int Height
        {
            get { return m_nAnchorBottom - TitleRect.Top; }
        }
        //--Public-----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="pSession">Session owning this panel</param>
        public SessionHistory(IStudioSession pSession)
            : base(pSession)
        {
            // The chat event is hooked right away, but Client_ChatReceivedEvent ignores chats
            // until a history load has been started.
            m_oSession = pSession;
            StudioManager.Client.ChatReceivedEvent += Client_ChatReceivedEvent;
            // One token source for the panel's lifetime; CloseHistory cancels it, and it is not
            // recreated here.
            m_tokenSource = new CancellationTokenSource();

            // The record tab starts checked, which is the tab DisplayRecord shows first.
            m_oButtonRecord = new TextItemButton(Resources.chat, Resources.StrRecord, RecordButtonClickCallBack, Resources.StrRecord)
            {
                BackgroundFillEnabled = true,
                BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground,
                BorderEnabled = true,
                BorderBrush = ColorUtil.BB_COLOR_TABLE_TOOLBAR.BrushControlHighlight,
                Checked = true
            };
            m_oButtonNotifications = new TextItemButton(Resources.email, Resources.StrNotifications, NotificationButtonClickCallBack, Resources.StrNotifications)
            {
                BackgroundFillEnabled = true,
                BorderEnabled = true,
                BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground,
                BorderBrush = ColorUtil.BB_COLOR_TABLE_TOOLBAR.BrushControlHighlight
            };
            m_oButtonPending = new TextItemButton(Resources.email, Resources.StrPending, ActionButtonClickCallBack, Resources.StrPending)
            {
                BackgroundFillEnabled = true,
                BorderEnabled = true,
                BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground,
                BorderBrush = ColorUtil.BB_COLOR_TABLE_TOOLBAR.BrushControlHighlight
            };
            // Tab order here is the left-to-right drawing order in Draw and the hit-test order in
            // OnPanelMouseDown.
            m_oTabButtons = new List<ItemButton>
            {
                m_oButtonRecord,
                m_oButtonNotifications,
                m_oButtonPending
            };
            tabOptions = new Dictionary<ItemButton, TextItemButton>();   // Cross reference to switching target

            // Record Button Options Buttons
            var oButtonRecordOptions = new ItemButton(Resources.filter_16x16, Resources.StrFilter,
                                                        RecordFiltersButtonCallback);
            // The filter button is the first entry in m_oButtons; RecordFiltersButtonCallback
            // anchors its menu to m_oButtons[0].
            m_oButtons.Add(oButtonRecordOptions);

            // The filter button belongs to the record tab, so it is hidden while notifications or
            // pending are shown.
            tabOptions[oButtonRecordOptions] = m_oButtonRecord;

            m_oRecordItemDictionary = new Dictionary<int, ARecordItem>();

            // May append the report button after the filter button, so it draws to the left of it.
            UpdateFullControlButtons();

            #region Record Filter Menu
            // Build contect menu with constant color table
            m_menuRecordFilter = FormsUtil.BuildContextMenu();
            m_menuRecordFilterChat = new ToolStripMenuItem(Resources.StrChat, Resources.chat,
                                                            m_menuRecordFilter_Click);
            m_menuRecordFilterMarkup = new ToolStripMenuItem(Resources.StrMarkup, Resources.markups_list,
                                                            m_menuRecordFilter_Click);
            m_menuRecordFilterDocument = new ToolStripMenuItem(Resources.StrDocument, RecentItemFile.ICON_PDF,
                                                            m_menuRecordFilter_Click);
            m_menuRecordFilterAttendee = new ToolStripMenuItem(Resources.StrAttendee, StudioSessionAttendee.ICON_USER,
                                                            m_menuRecordFilter_Click);
            m_menuRecordFilterAlert = new ToolStripMenuItem(Resources.StrAlert, Resources.studio_notification,
                                                            m_menuRecordFilter_Click);
            m_menuRecordFilter.Items.AddRange(new ToolStripItem[] 
            {   m_menuRecordFilterChat,
                m_menuRecordFilterMarkup,
                m_menuRecordFilterDocument,
                m_menuRecordFilterAttendee,
                m_menuRecordFilterAlert } );
            // Applies the current theme to the new menu; UpdateColors repeats this whenever the
            // theme changes.
            ColorUtil.UpdateContextMenu(m_menuRecordFilter);
            #endregion

            // Update Colors
            Mirilix.Framework.Redline.Core.OnColorUpdate += UpdateColors;
        }

        /// <summary>
        /// Adds or removes the report button to match the user's rights and the client mode, and is
        /// safe to call repeatedly.
        /// </summary>
        public void UpdateFullControlButtons()
        {
            // The button is created once and then reused, so adding or removing it never leaves
            // duplicates.
            if (m_FullControlButton == null)
            {
                m_FullControlButton = new ItemButton(Resources.summary_16x16, Resources.StrReport, ButtonFullControlCallBack);
            }
            // Shown only outside Reader mode, for hosts or users with full control, while the
            // client is online, and only if it is not already present.
            if (!Revu.Application.Reader &&
                m_oSession.HostOrFullControl &&
                StudioManager.Client.Mode != StudioClientMode.OfflineMode &&
                !m_oButtons.Contains(m_FullControlButton))
            {
                m_oButtons.Add(m_FullControlButton);
            }
            else if (!Revu.Application.Reader)
            {
                // Outside Reader mode, losing host or full control, or going offline, removes the
                // button; in Reader mode the list is left as it is.
                if (!m_oSession.HostOrFullControl || StudioManager.Client.Mode == StudioClientMode.OfflineMode)
                {
                    if (m_oButtons.Contains(m_FullControlButton))
                    {
                        m_oButtons.Remove(m_FullControlButton);
                    }
                }
            }
            // Mapped to the record tab even when not in m_oButtons; Draw only walks m_oButtons for
            // drawing, so an unlisted button stays hidden.
            tabOptions[m_FullControlButton] = m_oButtonRecord;
        }

        /// <summary>
        /// Returns entries in dictionary enumeration order, not sorted; pass true to skip the type
        /// filters.
        /// </summary>
        public IEnumerable<ARecordItem> GetItems(bool pIncludeFiltered)
        {
            // Ensures a fetch is started
            if(!m_oRecordItemDictionary.Any() || m_oRecordItemDictionary.First().Value is RecordItemLoadMore)
            {
                // Runs synchronously on the calling thread: it re-queries history from the server
                // and rebuilds the record before the items are returned.
                LoadMoreHistoryThread();
            }
            return m_oRecordItemDictionary.Where(ari => pIncludeFiltered || ProcessShow(ari.Value)).Select(ari => ari.Value);
        }

        /// <summary>
        /// Decides visibility by the entry's concrete type against the record panel's filter flags;
        /// the "load more" entry is always shown and any other type is hidden.
        /// </summary>
        public bool ProcessShow(ARecordItem pRecordItem)
        {
            RecordControl recordPanel = m_tabSelector.recordPanel.RecordControl;
            if (recordPanel.ShowChat && pRecordItem is RecordItemChat)
            {
                return true;
            }
            else if (recordPanel.ShowMarkup && pRecordItem is RecordItemMarkups)
            {
                return true;
            }
            else if (recordPanel.ShowDocument && pRecordItem is RecordItemDocument)
            {
                return true;
            }
            else if (recordPanel.ShowAttendee && pRecordItem is RecordItemAttendee)
            {
                return true;
            }
            else if (recordPanel.ShowAlert && pRecordItem is RecordItemAlert)
            {
                return true;
            }
            else if (pRecordItem is RecordItemLoadMore)
            {
                return true;
            }
            return false;
        }

        private void UpdateColors()
        {
            // Update Colors
            ColorUtil.UpdateContextMenu(m_menuRecordFilter);

            // The tab selector exists only between DisplayRecord and CloseHistory, so it is
            // refreshed only when present.
            if (m_tabSelector != null)
            {
                m_tabSelector.UpdateColors();
            }
            // The tab buttons' background brushes were taken from the color table at construction,
            // so they are reassigned from the new table here.
            m_oButtonNotifications.BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground;
            m_oButtonRecord.BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground;
            m_oButtonPending.BackgroundBrush = ColorUtil.BB_COLOR_TABLE.BrushPanelBackground;
        }

        internal void DisplayRecord(RecordPanelTabSelector pSelector)
        {
            // Wires this panel to the record view; the source lambdas let the record control
            // re-read Items and VisibleItems live on each rebuild rather than take a snapshot.
            m_tabSelector = pSelector;
            m_tabSelector.recordPanel.MessageEnteredEvent += sessionHistory_MessageEnteredHandler;
            m_tabSelector.recordPanel.RecordControl.SetRecordSource(() => Items, () => VisibleItems);

            m_tabSelector.ShowRecord();

            // Clears any entries from an earlier display before loading.
            CreateRecordItemDictionary();

            // Reset the cursor so the first page requested is the newest one.
            m_nLastChatReceivedInHistory = null;

            //Load chat database
            LoadInitialHistoryChunk();
        }

        /// <summary>
        /// Stops loading and detaches this panel; the finally block unhooks events and clears the
        /// record even if cancelling or aborting throws.
        /// </summary>
        internal void CloseHistory()
        {
            try
            {
                if (m_tokenSource != null)
                {
                    // Loaders check this token after their network call, so a download that
                    // finishes after closing is discarded.
                    m_tokenSource.Cancel();
                }
                // Drops the pending chain of queued chats so no further chats are added through
                // it.
                StudioContainer.Instance.AddChat = null;
                AbortWebService();
            }
            finally
            {
                // Dispose of panel info
                StudioContainer.Instance.RefreshSessionHistory = null;
                StudioManager.Client.ChatReceivedEvent -= Client_ChatReceivedEvent;
                Mirilix.Framework.Redline.Core.OnColorUpdate -= UpdateColors;
                m_bChatEventRegistered = false;
                if (m_tabSelector != null)
                {
                    m_tabSelector.recordPanel.MessageEnteredEvent -= sessionHistory_MessageEnteredHandler;
                    // Empties the record while m_tabSelector is still set, since clearing needs
                    // the record panel.
                    CreateRecordItemDictionary();
                    m_tabSelector.Invalidate();
                    m_tabSelector = null;
                }
            }
        }

        private void LoadInitialHistoryChunk()
        {
            // Loads the first page without forcing the record tab's loading display, unlike
            // LoadHistoryChunk.
            GetChatHistoryChunk(false);
        }

        /// <summary>
        /// Manually request another chunk of history
        /// </summary>
        public void LoadHistoryChunk()
        {
            // Used as the "load more" entry's callback to fetch the next older page.
            GetChatHistoryChunk(true);
        }

        /// <summary>
        /// Kills the part of the webservice being used to load history
        /// </summary>
        private static void AbortWebService()
        {
            // Only the concrete StudioWebService type can be aborted; any other implementation is
            // left running.
            var webService = StudioManager.Client.StudioWebService as StudioWebService;
            if (webService != null)
            {
                webService.Abort();
            }
        }

        /// <summary>
        /// Starts a background page download unless one is already running; the result is chained
        /// with the attendee refresh so history is applied after both have finished.
        /// </summary>
        public void GetChatHistoryChunk(bool pShowRecord)
        {
            // Blocks the calling thread, polling every 100 ms, until the attendee refresh task
            // exists, because the continuation below needs it.
            while (StudioContainer.Instance.RefreshSessionAttendees == null)
            {
                Thread.Sleep(100);
            }
            // A running history load is not restarted; the request is dropped, not queued.
            if (StudioContainer.Instance.RefreshSessionHistory != null && !StudioContainer.Instance.RefreshSessionHistory.IsCompleted)
            {
                return;
            }
            // The stored continuation task is what incoming and typed chats wait on, so they
            // appear after the history in the record.
            StudioContainer.Instance.RefreshSessionHistory = Task.Factory.ContinueWhenAll(new[]
                                {
                                    Task.Factory.StartNew(                     // Caching Thread method
                                        () => DisplayHistoryThread(m_tokenSource.Token, pShowRecord)),

                                    StudioContainer.Instance.RefreshSessionAttendees
                                }, GetChatHistoryComplete);
        }

        /// <summary>
        /// Synchronously reloads the latest 1000 chats and replaces the whole record with them.
        /// </summary>
        public void UpdateHistoryToLatest()
        {
            DisplayHistoryThread(null, 1000, true);
        }

        /// <summary>
        /// Re-query the session history from the start and rebuild the record.
        /// </summary>
        private void LoadMoreHistoryThread()
        {
            // Null first index and null offset leave the page bounds to the server, and the record
            // is then replaced with the result.
            DisplayHistoryThread(null, null, false);
        }

        /// <summary>
        /// Synchronous reload: fetches a page, clears the record, inserts the page and rebuilds,
        /// all on the calling thread.
        /// </summary>
        private void DisplayHistoryThread(int? pFirstIndex, int? pOffset, bool pSetLastChat)
        {
            // Set visual
            m_tabSelector.recordPanel.SetLoading(false, true);

            // Call
            var sessionChatContent = StudioManager.Client.StudioWebService
                                                    .GetSessionChatHistoryPage(m_oSession.SessionID, pFirstIndex, pOffset, pSetLastChat);

            // Deserialize and record
            var newItems = ProcessHistoryChunk(sessionChatContent);

            // Don't block new chats from processing, but whenever
            // this finishes it will take higher priority
            m_bIsKeyIndexMode = true;

            // Clear out current record
            CreateRecordItemDictionary();

            // Insert newly downloaded items
            InsertAndBacksteppingCheckHistoryChunk(newItems);
            m_bIsKeyIndexMode = false;

            // Display
            m_tabSelector.recordPanel.RecordControl.Rebuild();
            m_tabSelector.recordPanel.SetLoading(true, false); 
        }

        /// <summary>
        /// Downloads the next page of history (or the full history on older servers) and inserts it into the record
        /// </summary>
        private void DisplayHistoryThread(CancellationToken pToken, bool pShowRecord)
        {
            // The first flag decides whether the loading state is shown on the record, based on
            // whether this load was requested by the user.
            m_tabSelector.recordPanel.SetLoading(pShowRecord, true);

            var client = StudioManager.Client;
            var sessionID = m_oSession.SessionID;
            // Page size for paged requests; on servers without paging the whole history comes in
            // one call.
            var pageSize = 1000;
            string sessionChatContent;
            var isPaged = true;
            try
            {
                // Requests the page before the cursor; a null cursor asks for the newest chats.
                sessionChatContent = client.StudioWebService.GetSessionChatHistoryPage(sessionID, m_nLastChatReceivedInHistory, pageSize, true);
            }
            catch (ActionNotSupportedException)
            {
                // Server doesn't support paging, fetch the whole history
                isPaged = false;
                // Older servers reject the paged action, so the full history is downloaded and the
                // cursor is not advanced.
                sessionChatContent = client.StudioWebService.GetSessionChatHistory(sessionID);
            }

            // Checked after the network call, so a panel closed meanwhile never touches the
            // record.
            if (pToken.IsCancellationRequested)
            {
                return;
            }

            var email = StudioManager.Credentials.Email;
            IEnumerable<Chat> chats;
            // Fresh server data overwrites the local cache for this user and session before use.
            if (sessionChatContent != null)
            {
                var response = Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(sessionChatContent);
                Session.SessionCacheService.SaveSessionChatHistory(email, sessionID, response.Chats);
                chats = response.Chats;
            }
            else
            {
                // Fall back to the cached history
                chats = Session.SessionCacheService.LoadSessionChatHistory(email, sessionID).ToList();
            }

            var newItems = BuildRecordItems(chats);
            // Empty results leave the record and the cursor unchanged.
            if (!newItems.Any())
            {
                return;
            }

            if (isPaged)
            {
                // Items are sorted by ascending chat ID, so the first item holds the lowest ID,
                // which becomes the cursor for the next older page.
                m_nLastChatReceivedInHistory = newItems.First().ChatID;
            }

            // Stays true until OnChatHistoryLoaded, so live chats written meanwhile are held for
            // the full rebuild instead of being added one by one.
            m_bIsKeyIndexMode = true;
            InsertAndBacksteppingCheckHistoryChunk(newItems);
        }

        /// <summary>
        /// Runs after both the download and the attendee refresh; faults are reported, not
        /// rethrown, and the record is finished either way.
        /// </summary>
        private void GetChatHistoryComplete(Task[] pTasks)
        {
            foreach (var task in pTasks.Where(t => t.IsFaulted))
            {
                PDFUtil.Report.Err(task.Exception);
            }
            // Goes on even if a task faulted, so the loading state and the key-index flag are
            // always reset.
            OnChatHistoryLoaded(m_tokenSource.Token);
        }

        /// <summary>
        /// Rebuilds the record on the UI thread and leaves key-index mode, unless the panel was
        /// closed while loading.
        /// </summary>
        private void OnChatHistoryLoaded(CancellationToken pToken)
        {
            if (pToken.IsCancellationRequested)
            {
                return;
            }
            m_bChatEventRegistered = true;
            m_bIsKeyIndexMode = false;
            // Invoke blocks until the rebuild has run on the UI thread, so RefreshPanels below
            // sees the rebuilt record.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new Action(RebuildRecord));
            }
            else
            {
                m_tabSelector.recordPanel.RecordControl.Rebuild();
            }
            RefreshPanels();
        }

        private void RebuildRecord()
        {
            m_tabSelector.recordPanel.RecordControl.Rebuild();
        }

        private void RefreshPanels()
        {
            // Re-enters itself on the UI thread, since loading ends on a background task.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new MethodInvoker(RefreshPanels));
                return;
            }
            if (m_tabSelector != null)
            {
                m_tabSelector.recordPanel.SetLoading(true, false);
                m_tabSelector.recordPanel.Refresh();
            }
            (Mirilix.Framework.Redline.Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.Refresh();
        }

        /// <summary>
        /// Deserializes a server response, caches its chats for this user and session, and converts
        /// them to record entries.
        /// </summary>
        private List<ARecordItem> ProcessHistoryChunk(string pContent)
        {
            var response = Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(pContent);
            Session.SessionCacheService.SaveSessionChatHistory(StudioManager.Credentials.Email, m_oSession.SessionID, response.Chats);
            return BuildRecordItems(response.Chats);
        }

        /// <summary>
        /// Converts server chats into record entries sorted by ascending chat ID; a chat that fails
        /// to convert is reported and skipped, so one bad row does not drop the page.
        /// </summary>
        private List<ARecordItem> BuildRecordItems(IEnumerable<Chat> pChats)
        {
            var items = new List<ARecordItem>();
            foreach (var chat in pChats)
            {
                try
                {
                    var chatType = (CCommands.ChatTypeEnum)chat.Type;
                    // Markup IDs arrive as one semicolon-separated string, e.g. "12;40" gives [12,
                    // 40]; an empty segment such as in "12;;40" throws, and that chat is skipped.
                    var markupIDs = chat.MarkupIDs != null
                                        ? chat.MarkupIDs.Split(';').Select(s => int.Parse(s)).ToArray()
                                        : null;
                    // The timestamp is used as DateTime ticks, and HistoryID goes into the slot
                    // that the live path fills with ChatID, so it becomes the entry's dictionary
                    // key.
                    items.Add(ARecordItem.BuildChatItem(m_oSession, chatType, new DateTime(chat.TimeStamp), chat.UserID, chat.HistoryID, chat.ChatText, chat.DocumentID.ToString(), chat.PagePosition, chat.ThreeDPosition, markupIDs, chat.SequenceID, chat.IconType));
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            // Ascending order lets callers treat the first item as the oldest and the last as the
            // newest.
            items.Sort((a, b) => a.ChatID.CompareTo(b.ChatID));
            return items;
        }

        /// <summary>
        /// Empties both the dictionary and the record controls, keeping the two in step.
        /// </summary>
        private void CreateRecordItemDictionary()
        {
            m_oRecordItemDictionary.Clear();
            m_tabSelector.recordPanel.Clear(); //Clear the record controls
        }

        /// <summary>
        /// Merges a downloaded page into the record; when older history remains on the server, it
        /// puts a "load more" entry at key 0.
        /// </summary>
        private void InsertAndBacksteppingCheckHistoryChunk(List<ARecordItem> chunk)
        {
            // Early termination condition, no items
            if (chunk.Count == 0)
            {
                return;
            }

            // Concurrency
            lock (m_oRecordItemLock)
            {
                // Remove load more button at chunk item 0
                if (m_oRecordItemDictionary.Any() && m_oRecordItemDictionary[0] is RecordItemLoadMore)
                {
                    // Keeps the view anchored where the "load more" entry was, then removes the
                    // entry, because the page replaces it.
                    m_tabSelector.recordPanel.RecordControl.SetScrollTo(m_oRecordItemDictionary[0]);
                    m_oRecordItemDictionary.Remove(0);

                    // Only insert the chunk if it is continuous with the first index of the already visible chat
                    if (chunk.Last().Index + 1 != m_oRecordItemDictionary.First().Value.Index)
                    {
                        return;
                    }
                }

                // We know the tailing chats are continuous, i.e. Index == key
                // So we can setup a single key index to match the Index property
                var kvUpdatedIndex = chunk.Select(ari => new KeyValuePair<int, ARecordItem>(ari.ChatID, ari))
                    .Concat(m_oRecordItemDictionary)
                    .ToDictionary(kv => kv.Key, kv => kv.Value);

                // Insert chunk
                m_oRecordItemDictionary = kvUpdatedIndex;

                // Insert new load more button as 0, if needed
                if (chunk.First().Index != 1)
                {
                    m_oRecordItemDictionary.Add(0, new RecordItemLoadMore(LoadHistoryChunk));
                }
            }
        }

        /// <summary>
        /// Queues each incoming chat behind the history load and any earlier queued chat, so the
        /// record keeps server order; chats that arrive before any history load has started are
        /// ignored.
        /// </summary>
        private void Client_ChatReceivedEvent(object sender, ChatReceivedEventArgs e)
        {
            // Order is important here, there is a small window on this line where the task could be complete in the if statement, 
            // but not complete on the actual wait, in this case a couple things should happen: 
            // 1) if we are processing the left over things in the add chat task we need to wait until the entire history
            // is processed so we get lines in the correct order
            // 2) if the history task is still going we want to just wait on it (same thing happens as above, the task is just
            // waiting to get cleaned up
            //
            // As long as everything goes through the Continue with it really only matters if there is a null object for either 
            // of the RefreshSessionHistory or AddChat variables.
            var lRefresh = StudioContainer.Instance.RefreshSessionHistory;
            if (lRefresh == null)
            {
                return;
            }
            lock (m_oSessionDownloadLock)
            {
                // Waits on the newest queued chat if there is one, otherwise on the history load
                // itself.
                Task lWaitOn = StudioContainer.Instance.AddChat ?? lRefresh;
                // Already finished: the chat is handled now, which keeps order because nothing is
                // waiting before it.
                if (lWaitOn.IsCompleted)
                {
                    client_ChatReceivedEvent(e);
                    return;
                }
                // Each new continuation replaces AddChat, so the next chat waits on this one,
                // forming a chain.
                StudioContainer.Instance.AddChat = lWaitOn.ContinueWith(t => client_ChatReceivedEvent(e));
            }
        }

        /// <summary>
        /// Builds a record entry from a live chat on the UI thread and alerts the user when someone
        /// else sent it.
        /// </summary>
        private void client_ChatReceivedEvent(ChatReceivedEventArgs pArgs)
        {
            // Ignored once CloseHistory has run, because queued continuations can still fire after
            // closing.
            if (m_tabSelector == null)
            {
                return;
            }
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // BeginInvoke posts the same call to the UI thread without blocking the
                // continuation thread.
                Revu.Application.GetInvoker().BeginInvoke(new MethodInvoker(() =>
                                                                                { client_ChatReceivedEvent(pArgs);
                                                                                }));
            }
            else
            {
                // Add chat text to record
                WriteToRecord(ARecordItem.BuildChatItem(m_oSession, pArgs.ChatType, pArgs.TimeStamp, pArgs.UserID, pArgs.ChatID, pArgs.Message, pArgs.DocumentID, pArgs.PagePosition, pArgs.Position3D, pArgs.MarkupIDs, -1, pArgs.IconType));

                //Check to see if updated has was us.
                if (pArgs.UserID != StudioManager.Client.UserID)
                {
                    // Play sound if enabled and chat
                    if (APreferences.Keg.SessionEnableSounds && pArgs.ChatType == CCommands.ChatTypeEnum.Chat)
                    {
                        CSounds.Play(CSounds.SoundEnum.Chat);
                    }

                    // Flash UI if available
                    StudioEventPublisher.Instance.PublishRecordFlashEvent();
                }
            }
        }

        /// <summary>
        /// Appends one chat to the record, giving it the next Index after the newest entry;
        /// duplicates are ignored.
        /// </summary>
        private void WriteToRecord(ARecordItem pItem)
        {
            lock (m_oRecordItemLock)
            {
                // Ensure backfilling only
                if (m_oRecordItemDictionary.ContainsKey(pItem.ChatID))
                {
                    return;
                }

                // This chat doesn't exist, and we are assuming all the previous exist (the check before this)
                // That means that we can just the last chat Id and we have the next index value.
                pItem.Index = m_oRecordItemDictionary.Any() ? Items.Last().Index + 1 : 1;
                m_oRecordItemDictionary.Add(pItem.ChatID, pItem);

                // Add single item rather than full dictionary each time
                if (!m_bIsKeyIndexMode)
                {
                    // The ProcessShow result lets the control add the entry hidden when its type
                    // is filtered out.
                    m_tabSelector.recordPanel.RecordControl.AddSingle(pItem, ProcessShow(pItem));
                }
            }
        }

        /// <summary>
        /// Draw the panel
        /// </summary>
        /// <param name="pGraphics">Graphics object to draw on</param>
        /// <param name="pParent">Studio container</param>
        /// <param name="pOffset">Scroll offset</param>
        /// <param name="pDrawRect">Current draw boundary rectangle</param>
        /// <returns>Panel height (so the def ListDraw can do it's thang)</returns>
        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect)
        {
            // Lays out the title bar with tabs on the left and option buttons on the right, then
            // lets the tab selector draw the body below it.
            try
            {
                var lTabHeight = FormsUtil.ScaleUIHiRes(28);
                var lTitleHeight = FormsUtil.ScaleUIHiRes(30);

                // Create rectangle object for the title rectangle
                TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, lTitleHeight);
                // Makes Height equal the draw rectangle's height minus the title's top offset.
                m_nAnchorBottom = pDrawRect.Height;

                if (m_tabSelector != null)
                {
                    // The body gets the space below the title bar: the panel height minus the
                    // title height, starting at the title's bottom edge.
                    m_tabSelector.Draw(pGraphics, pParent, pOffset, pDrawRect, Height - lTitleHeight,
                                        TitleRect.Bottom, m_bChatEventRegistered);
                }

                // Only draw if the title is visible
                if (pDrawRect.IntersectsWith(TitleRect))
                {
                    // Computes the room left for tabs after a left margin and a right reserve;
                    // when there is none, the tabs are skipped.
                    var width = TitleRect.X + DrawingUtil.BUTTON_SPACER + FormsUtil.ScaleUIHiRes(20);
                    var tabSpace = TitleRect.Width - width - FormsUtil.ScaleUIHiRes(24);
                    // A temporary orange brush is used while flashing and disposed after the fill;
                    // the shared theme brush is never disposed here.
                    var oFlashBrush = m_bIsFlashing ? new SolidBrush(Color.FromArgb(192, 115, 0)) : null;
                    var oBrushColor = oFlashBrush ?? (Brush)ColorUtil.BB_COLOR_TABLE.BrushInactiveBar;

                    pGraphics.FillRectangle(
                        oBrushColor,
                        TitleRect.X, TitleRect.Y,
                        TitleRect.Width, TitleRect.Height);
                    if (oFlashBrush != null)
                    {
                        oFlashBrush.Dispose();
                    }

                    // Bottom border Highlight
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlHighlight,
                        TitleRect.X, TitleRect.Y + TitleRect.Height - FormsUtil.ScaleUIHiRes(2),
                        TitleRect.Width, FormsUtil.ScaleUIHiRes(2));

                    // Draw actual buttons
                    var yPosition = pOffset + (lTitleHeight - lTabHeight);
                    var i = ItemButton.BUTTON_H_OFFSET;
                    if (tabSpace > 0)
                    {
                        // Each tab's Draw returns the width it used, so the running total is the x
                        // position of the next tab and, at the end, the tabs' right edge.
                        i = m_oTabButtons.Cast<TextItemButton>().Aggregate(i, (current, rib) => current +
                            rib.Draw(pGraphics, new Point(current, yPosition), pParent.FontBold, ColorUtil.BB_COLOR_TABLE.ForeColor, lTabHeight));
                    }

                    // Draw Top Highlight Bar
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider,
                        TitleRect.X, TitleRect.Y,
                        TitleRect.Width, FormsUtil.ScaleUIHiRes(2));

                    // Only draw option buttons if there is enough room
                    if (i < pDrawRect.Width - m_oButtons.Sum(b => b.Width))
                    {
                        foreach (var tabOption in tabOptions)
                        {
                            tabOption.Key.Visible = tabOption.Value.Checked;
                        }
                    }
                    else
                    {
                        m_oButtons.ForEach(a => a.Visible = false);
                    }
                    // Buttons are placed from the right edge leftward by a fixed step, so the
                    // first button in m_oButtons sits rightmost.
                    var x = 1;
                    foreach (var oButton in m_oButtons)
                    {
                        oButton.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * x++ - FormsUtil.ScaleUIHiRes(4), yPosition + (lTabHeight - oButton.Height) / 2));
                    }
                }
            }
            catch { /* Eat errors to protect against doc closure */ }

            // The same height is returned even when drawing threw, so the layout stays stable.
            return Height;          // Reported as bounds height
        }

        /// <summary>
        /// Sends a typed message now if no history load is in progress, otherwise queues it on the
        /// same chain as incoming chats, so it is sent only after the history has loaded.
        /// </summary>
        private void sessionHistory_MessageEnteredHandler(object sender, MessageEnteredEventArgs e)
        {
            // Important: if the chat is happening, but we are still downloading the history
            // we need to collect it in a local array of text and then process it at the end
            // With out this section of code this would otherwise be in an odd order in studio
            lock (m_oSessionDownloadLock)
            {
                var lRefresh = StudioContainer.Instance.RefreshSessionHistory;
                // TaskStatus values above Running are WaitingForChildrenToComplete,
                // RanToCompletion, Canceled and Faulted, so any of these sends the message at
                // once.
                if (lRefresh == null || lRefresh.Status > TaskStatus.Running)
                {
                    processChatUserMsg(e.Message);
                }
                else
                {
                    Task lWaitOn = StudioContainer.Instance.AddChat ?? lRefresh;
                    StudioContainer.Instance.AddChat = lWaitOn.ContinueWith(t => processChatUserMsg(e.Message));
                }
            }
        }

        private void processChatUserMsg(string pMessage)
        {
            // A message that is "follow me" in any letter case and surrounding whitespace runs the
            // follow command instead of being sent as chat.
            if (pMessage.ToLower().Trim() == "follow me")
            {
                StudioManager.Client.FollowMe();
            }
            else
            {
                StudioManager.Client.Chat(pMessage);
            }
        }

        /// <summary>
        /// Handles clicks only within the title bar section; a tab hit repaints and stops, and then
        /// at most one option button handles the click.
        /// </summary>
        internal void OnPanelMouseDown(StudioPanel pParent, MouseEventArgs e)
        {
            if (!OverMouseSection(e.Y))
            {
                return;
            }
            foreach (var oButton in m_oTabButtons)
            {
                if (oButton.CheckMouseDown(pParent, e))
                {
                    pParent.Invalidate();
                    return;
                }
            }

            foreach (var oButton in m_oButtons)
            {
                if (!oButton.CheckMouseDown(pParent, e))
                {
                    continue;
                }
                break;
            }
        }

        internal void OnPanelMouseMove(StudioPanel pParent, MouseEventArgs e)
        {
            var reInvoke = false;
            var pt = e.Location;
            if (!OverMouseSection(e.Y))
            {
                // A point far outside any button, so buttons hovered before the mouse left the
                // title bar lose their hover state.
                pt = new Point(-10, int.MinValue);
            }
            // Every button is checked, with no early exit, so each updates its hover state before
            // a single repaint.
            foreach (var oButton in m_oButtons.Union(m_oTabButtons))
            {
                if (oButton.CheckOverChanged(pParent, pt))
                {
                    reInvoke = true;
                }
            }
            if (reInvoke)
            {
                pParent.Invalidate();
            }
        }

        internal bool PointOnResizeBar(Point pPoint)
        {
            // The resize grip is a band within 4 scaled pixels above or below the title's top
            // edge.
            return (Math.Abs(pPoint.Y - TitleRect.Top) < FormsUtil.ScaleUIHiRes(4));
        }



        /// <summary>
        /// Lets each title bar button show its tooltip when the hover point falls within the title
        /// bar section.
        /// </summary>
        internal void OnPanelMouseHover(StudioPanel parent, System.EventArgs eventargs, Point e)
        {
            if (!OverMouseSection(e.Y))
                return;
            var pt = new Point(TitleRect.Width, TitleRect.Top);
            foreach (var btn in m_oButtons.Union(m_oTabButtons))
            {
                btn.ShowToolTip(parent, e, pt);
            }
        }

        #region Record Options

        /// <summary>
        /// Opens the filter menu under the filter button, with each item's check mark synced to the
        /// record panel's current filter state.
        /// </summary>
        private void RecordFiltersButtonCallback(object pSender, MouseEventArgs pArgs, int pLocation)
        {
            var parentControl = pSender as Control;
            var buttonRect = m_oButtons[0].Bounds;
            var menuPoint = new Point(buttonRect.X, buttonRect.Bottom);
            var recordControl = m_tabSelector.recordPanel;
            m_menuRecordFilterChat.Checked = recordControl.ShowChat;
            m_menuRecordFilterMarkup.Checked = recordControl.ShowMarkup;
            m_menuRecordFilterDocument.Checked = recordControl.ShowDocument;
            m_menuRecordFilterAttendee.Checked = recordControl.ShowAttendee;
            m_menuRecordFilterAlert.Checked = recordControl.ShowAlert;
            m_menuRecordFilter.Show(parentControl, menuPoint);
        }

        private void m_menuRecordFilter_Click(object pSender, EventArgs e)
        {
            // Each menu item flips one type filter on the record panel; VisibleItems and
            // ProcessShow read these same flags.
            var recordControl = m_tabSelector.recordPanel;
            if (pSender == m_menuRecordFilterChat)
            {
                recordControl.ShowChat = !recordControl.ShowChat;
            }
            else if (pSender == m_menuRecordFilterMarkup)
            {
                recordControl.ShowMarkup = !recordControl.ShowMarkup;
            }
            else if (pSender == m_menuRecordFilterDocument)
            {
                recordControl.ShowDocument = !recordControl.ShowDocument;
            }
            else if (pSender == m_menuRecordFilterAttendee)
            {
                recordControl.ShowAttendee = !recordControl.ShowAttendee;
            }
            else if (pSender == m_menuRecordFilterAlert)
            {
                recordControl.ShowAlert = !recordControl.ShowAlert;
            }
        }

        #endregion

        #region Session Control

        private void ButtonFullControlCallBack(object pSender, MouseEventArgs pArgs, int pLocation)
        {
            // The report needs every session document, so it is refused while the main download is
            // still running.
            if (!m_oSession.SessionDocuments.MainDownloadThreadFinished)
            {
                var msg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, Resources.StrPleaseWaitUntilAllFilesHaveFinishedDownloading);
                msg.ShowDialog();
                return;
            }

            DialogStudioReport.BuildReport(m_oSession);
        }

        #endregion


        #region Record/Notification Buttons

        /// <summary>
        /// Switches to the pending tab and hides all option buttons, which belong to the record
        /// tab.
        /// </summary>
        private void ActionButtonClickCallBack(object pSender, MouseEventArgs pArgs, int pLocation)
        {
            m_oButtonRecord.Checked = false;
            m_oButtonNotifications.Checked = false;
            m_oButtonPending.Checked = true;
            m_oButtons.ForEach(a => a.Visible = false);
            m_tabSelector.ShowPending();
        }

        /// <summary>
        /// Callback on button click
        /// </summary>
        private void NotificationButtonClickCallBack(object pSender, MouseEventArgs pArgs, int pLocation)
        {
            m_oButtonRecord.Checked = false;
            m_oButtonNotifications.Checked = true;
            // Viewing notifications clears their flash highlight.
            m_oButtonNotifications.Highlight = false;
            m_oButtonPending.Checked = false;
            m_oButtons.ForEach(b => b.Visible = false);
            m_tabSelector.ShowNotifications();
        }

        /// <summary>
        /// Callback on button click
        /// </summary>
        private void RecordButtonClickCallBack(object pSender = null, MouseEventArgs pArgs = null, int pLocation = 0)
        {
            
            m_oButtonRecord.Checked = true;
            m_oButtonRecord.Highlight = false;
            m_oButtonNotifications.Checked = false;
            m_oButtonPending.Checked = false;
            // Makes every option button visible; Draw then shows only those mapped to the checked
            // tab that fit.
            m_oButtons.ForEach(b => b.Visible = true);
            m_tabSelector.ShowRecord();
        }

        /// <summary>
        /// Read by Draw to fill the title bar orange while set.
        /// </summary>
        public bool Flash
        {
            get { return m_bIsFlashing; }
            set { m_bIsFlashing = value; }
        }
        
        /// <summary>
        /// Flash notification button on new message when not actively viewing Notification tab.
        /// </summary>
        public void FlashNotificationComplete()
        {
            // Highlights the notification tab only when the user is not already viewing it.
            if (!m_oButtonNotifications.Checked)
                m_oButtonNotifications.Highlight = true;
        }

        public void FlashRecordComplete()
        {
            // Highlights the record tab only when the user is not already viewing it.
            if (!m_oButtonRecord.Checked)
                m_oButtonRecord.Highlight = true;

        }
        #endregion

        /// <summary>
        /// Read-only holder for one chat's fields, all set once in its constructor.
        /// </summary>
        private class ChatItem
        {
            public CCommands.ChatTypeEnum ChatType { get; private set; }
            public DateTime DateTime { get; private set; }
            public int UserID { get; private set; }
            public int ChatID { get; private set; }
            public string Message { get; private set; }
            public string DocumentID { get; private set; }
            public string PagePosition { get; private set; }
            public string ThreeDPosition { get; private set; }
            public int[] MarkupIDs { get; private set; }

            public ChatItem(CCommands.ChatTypeEnum pChatType, DateTime pDateTime, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition, int[] pMarkupIDs)
            {
                ChatType = pChatType;
                DateTime = pDateTime;
                UserID = pUserID;
                ChatID = pChatID;
                Message = pMessage;
                DocumentID = pDocumentID;
                PagePosition = pPagePosition;
                ThreeDPosition = p3DPosition;
                MarkupIDs = pMarkupIDs;
            }
        }
    }
}
