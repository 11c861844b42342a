using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.Interop;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;


namespace Mirilix.Windows.Tabs.Studio
{
	using ChatEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ChatEventArgs;
	using User32 = Mirilix.Core.Utilities.Interop.User32;
	using static Mirilix.Framework.Redline;
	public class SessionHistory : ASessionPanel
	{
		#region constants

		public const string KEY_HNODE = "HN";
		public const string KEY_TYPE = "TP";
		public const string KEY_TEXT = "T";
		public const string KEY_USER_ID = "UID";
		public const string KEY_CHAT_ID = "CID";
		public const string KEY_DOCUMENT_ID = "DID";
		public const string KEY_PAGE_POSITION = "PP";
		public const string KEY_3D_POSITION = "TDP";
		public const string KEY_MARKUP_IDS = "MID";
		public const string KEY_TIME_STAMP = "TS";

		#endregion

		#region fields

		private int achorBottom = 160;
		RecordPanel m_oRecordPanel = null;
		private ContextMenuStrip m_ContextMenuStrip;
		private ToolStripMenuItem m_ContextMenuChat;
		private ToolStripMenuItem m_ContextMenuMarkup;
		private ToolStripMenuItem m_ContextMenuDocument;
		private ToolStripMenuItem m_ContextMenuAttendee;
		private Boolean m_bLoaded = false;
		private Boolean m_bLoading = false;
		private String m_sHistoryText;
		private CancellationTokenSource m_CancellationTokenSource;
		private Task m_LoadingTask;
		private object m_oLock;

		#endregion

		#region properties

		public int AchorBottom
		{
			get { return achorBottom; }
			set { achorBottom = value; }
		}

		/// <summary>
		/// override of height
		/// </summary>
		public override int Height
		{
			get
			{
				// The height runs from the title top down to AchorBottom, which Draw sets to the
				// height of the draw area.
				return achorBottom - TitleRect.Top;
			}
		}

		#endregion

		#region construction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pSession">Session</param>
		public SessionHistory(ISession pSession)
			: base( pSession )
		{
			m_oRecordPanel = null;
			m_oLock = new object();

			// register events
			achorBottom = 160;
			StudioManager.Client.ChatEvent += new Action<ChatEventArgs>(Client_ChatEvent);
			StudioManager.Client.OnAttendeeUpdate += new Handler(Client_OnAttendeeUpdate);

			// loading flag
			m_bLoaded = false;

			// buttons
			m_oButtons.Add(new ItemButton(Properties.Resources.filter_16x16, Resources.StrFilter, new MouseEventScorllHandler(OnButtonFilterFilt)));
			if (Revu.Application.Reader == false && m_oSession.HostOfSession == true)	//host only
				m_oButtons.Add(new ItemButton(Properties.Resources.summary_16x16, Resources.StrReport, new MouseEventScorllHandler(OnButtonReportClick)));									//buid sesseion report

			// context menu
			m_ContextMenuStrip = FormsUtil.BuildContextMenu();
			m_ContextMenuChat = new ToolStripMenuItem(Resources.StrChat, Resources.chat, new EventHandler(ContextMenu_Click));
			m_ContextMenuMarkup = new ToolStripMenuItem(Resources.StrMarkup, Resources.markups_list, new EventHandler(ContextMenu_Click));
			m_ContextMenuDocument = new ToolStripMenuItem(Resources.StrDocument, RecentItemFile.ICON_PDF, new EventHandler(ContextMenu_Click));
			m_ContextMenuAttendee = new ToolStripMenuItem(Resources.StrAttendee, SessionAttendee.ICON_USER, new EventHandler(ContextMenu_Click));
			m_ContextMenuStrip.Items.AddRange(new ToolStripMenuItem[]
			{
				m_ContextMenuChat, m_ContextMenuMarkup, m_ContextMenuDocument, m_ContextMenuAttendee
			});
			ColorUtil.UpdateContextMenu(m_ContextMenuStrip);

			// register event if ColorUpdated
			Core.OnColorUpdate += Core_OnColorUpdate;
		}

		void Core_OnColorUpdate()
		{
			ColorUtil.UpdateContextMenu(m_ContextMenuStrip);
		}

		public IEnumerable<ARecordItem> GetItems(Boolean pIncludeFiltered)
		{
			return m_oRecordPanel.RecordControl.GetItems(pIncludeFiltered);
		}

		#endregion

		#region methods

		/// <summary>
		/// Initialize the session history with a RecordPanel.
		/// </summary>
		/// <param name="pRecordPanel"></param>
		internal void Init(RecordPanel pRecordPanel)
		{
			m_oRecordPanel = pRecordPanel;
			m_oRecordPanel.SetLoading(false);
			m_oRecordPanel.OnMessageEntered += new HandlerString(OnMessageEntered);
		}

		/// <summary>
		/// Filter recods
		/// </summary>
		internal void OnButtonFilterFilt()
		{
			if( m_oRecordPanel != null)
                RefreshSessionHistory();
		}

		/// <summary>
		/// Repaints the record panel that shows the history.
		/// </summary>
		internal void InvalidateHistory()
		{
			if (m_oRecordPanel != null)
				m_oRecordPanel.Invalidate();
		}

		/// <summary>
		/// Dispose resources
		/// </summary>
		internal void Release()
		{
			try
			{
				// Cancel any running task, this is an immediate release so we need it to stop soon as possible.
				if(m_CancellationTokenSource != null )
					m_CancellationTokenSource.Cancel();
				// Waits until the running load finishes, so no continuation touches the record
				// panel after it is cleared and set to null below.
				while( m_LoadingTask != null && m_LoadingTask.Status == TaskStatus.Running )
					m_LoadingTask.Wait();

				// Loose ref to task.
				StudioContainer.Instance.AddChat = null;

				// Abort the webservice (if possible).
				// We need to do this as chat history download may take time
				// and user can close revu before it complete.
				AbortWebService();
			}
			finally
			{
				// Loose ref to task.
				StudioContainer.Instance.RefreshSessionHistory = null;

				// unregister events
				Core.OnColorUpdate -= Core_OnColorUpdate;
				StudioManager.Client.ChatEvent -= new Action<ChatEventArgs>(Client_ChatEvent);
				StudioManager.Client.OnAttendeeUpdate -= new Handler(Client_OnAttendeeUpdate);

				// reset flags
				m_bLoaded = false;

				// dispose parent form
				if (m_oRecordPanel != null)
				{
					m_oRecordPanel.OnMessageEntered -= new HandlerString(OnMessageEntered);
					m_oRecordPanel.Clear();
					m_oRecordPanel.Invalidate();
					m_oRecordPanel = null;
				}
			}
		}

		private static void AbortWebService()
		{
			StudioWebService webSvc = StudioManager.Client.StudioWebService as StudioWebService;
			if (webSvc != null)
				webSvc.Abort();
		}

		public void LoadHistoryStart()
		{
			// Guards against starting a second load while one is in progress; the flag is cleared
			// again only in UpdateUIPostAddHistoryOnBackground.
			if (m_bLoading == true)
				return;

			// The token source is created once and reused, so after Release has cancelled it,
			// every later load sees IsCancellationRequested and adds nothing.
			if (m_CancellationTokenSource == null)
				m_CancellationTokenSource = new CancellationTokenSource();
			CancellationToken cancellationToken = m_CancellationTokenSource.Token;

			// set loaded flag
			m_bLoading = true;

			// clear data
			m_oRecordPanel.Clear();

			// The cancellation token is passed to the Task too, so a download cancelled before it
			// starts never runs; the continuations still run and check the token themselves.
			Task download = new Task(() => DownloadHistoryOnBackground(cancellationToken), cancellationToken);
			TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			// This continuation runs whether the download succeeded, faulted or was cancelled, so
			// AddHistoryOnUIThread must cope with m_sHistoryText being null or stale.
			m_LoadingTask = download.ContinueWith((t) => AddHistoryOnUIThread(cancellationToken), uiScheduler);

			// The refresh task completes only after both the history load and the attendee refresh
			// finish; chat events and typed messages queue behind it, so it must be set before
			// download.Start().
			StudioContainer.Instance.RefreshSessionHistory = Task.Factory.ContinueWhenAll(new[] { m_LoadingTask, StudioContainer.Instance.RefreshSessionAttendees }, (t) => UpdateUIPostAddHistoryOnBackground(cancellationToken), CancellationToken.None, TaskContinuationOptions.None, uiScheduler);

			download.Start();
		}

		private void DownloadHistoryOnBackground(CancellationToken cancelToken)
		{
			if (cancelToken.IsCancellationRequested)
				return;

			// get data
			m_sHistoryText = StudioManager.Client.StudioWebService.GetSessionChatHistory(m_oSession.SessionID);
		}

		private void AddHistoryOnUIThread(CancellationToken cancelToken)
		{
			if (cancelToken.IsCancellationRequested)
				return;
			try
			{
				String sXml = m_sHistoryText;

				// load the data
				XmlDocument doc = new XmlDocument();

				XmlNode root = null;
				if (string.IsNullOrEmpty(sXml) == false)
				{
					doc.LoadXml(sXml);
					root = doc.FirstChild;
				}

				// Tell recordpanel we're now adding chat. Once in this mode it will collected changes before 
				// attempting to draw. This prevents repetitive computation.
				m_oRecordPanel.RecordControl.BeginAddChat();

				// add the history entries
				if (root != null)
				{
					XmlNodeList nodes = root.SelectNodes(KEY_HNODE);

					if (nodes != null && nodes.Count > 0)
					{
						// takes dictionary as node lookup table
						Dictionary<string, string> childNodes = new Dictionary<string,string>();

						// iterate nodes
						foreach (XmlNode node in nodes)
						{
							// A malformed entry is reported and skipped, so one bad node does not
							// stop the remaining history from loading.
							try
							{
								// reset childnodes and load it
								childNodes.Clear();
								// Only the first child of each element is read, so an element
								// without a text child is left out and the mandatory lookups below
								// throw KeyNotFoundException for it.
								foreach (XmlNode childNode in node.ChildNodes)
								{
									XmlNode vChildNode = childNode.FirstChild;
									if (vChildNode != null)
										childNodes[childNode.Name] = vChildNode.Value;
								}

								// get ChatType, mandatory
								CCommands.ChatTypeEnum type = (CCommands.ChatTypeEnum)int.Parse(childNodes[KEY_TYPE]);

								// get msg, mandatory
								String msg = childNodes["T"];

								// get UserID, mandatory
								int userid = int.Parse(childNodes[KEY_USER_ID]);
								// get ChatID, mandatory
								int chatid = int.Parse(childNodes[KEY_CHAT_ID]);

								// get document ID, mandatory
								String documentid = childNodes[KEY_DOCUMENT_ID];

								// get page position (optional)
								String pagePosition;
								if (!childNodes.TryGetValue(KEY_PAGE_POSITION, out pagePosition))
									pagePosition = String.Empty;

								// get 3D position (optional)
								String position3D;
								if (!childNodes.TryGetValue(KEY_3D_POSITION, out position3D))
									position3D = String.Empty;

								// get markup IDs (optional) and convert as int[]
								// please be reminded that values are separated by ';'
								int[] markupids = null; String markupidstr;
								if (childNodes.TryGetValue(KEY_MARKUP_IDS, out markupidstr))
								{
									// Example: "12;7" becomes { 12, 7 }. An empty value gives one
									// empty string, which makes int.Parse throw, so the whole
									// entry is dropped.
									String[] ids = markupidstr.Split(new char[]{';'});
									markupids = new int[ids.Length];
									for (int i = 0; i < ids.Length; ++i)
										markupids[i] = int.Parse(ids[i]);
								}

								// get time stamp
								DateTime timestamp = new DateTime(long.Parse(childNodes[KEY_TIME_STAMP]));

								// add the chat
								m_oRecordPanel.RecordControl.AddChat(m_oSession, type, timestamp, userid, chatid, msg, documentid,
									pagePosition, position3D, markupids);
							}
							catch (Exception e)
							{
								PDFUtil.Report.Err(e);
							}
						} // foreach(var node in nodes)
					} // if (nodes != null && nodes.Count > 0)
				} // if (root != null)
			}
			catch (Exception e1)
			{
				PDFUtil.Report.Err(e1);
			}
		}

		private void ScheduleRepaint()
		{
			if (m_oRecordPanel != null)
			{
				m_oRecordPanel.SetLoading(true);
				m_oRecordPanel.Refresh();
			}

			var StudioTab = Core.DockTabs["Studio"] as DockTabStudio;
			StudioTab.StudioPanel.Refresh();
		}

		private void UpdateUIPostAddHistoryOnBackground(CancellationToken cancelToken)
		{
			// The loading flag is cleared before the cancel check, so a cancelled load does not
			// block a later LoadHistoryStart.
			m_bLoading = false;

			if (cancelToken.IsCancellationRequested)
				return;

			m_bLoaded = true;
			// Ends the batch mode started by BeginAddChat, so the collected entries are laid out
			// in one pass.
			m_oRecordPanel.RecordControl.EndAddChat();
			ScheduleRepaint();
		}

		void RefreshSessionHistory()
		{
			LoadHistoryStart();
		}

		void Client_OnAttendeeUpdate()
		{
			// Only the first attendee update after construction or Release triggers a history
			// load; once loaded, later updates are ignored.
			if (m_bLoaded == true)
				return;
			if (m_oRecordPanel == null)
				return;

			// BeginInvoke marshals the load onto the UI thread, because LoadHistoryStart clears
			// the record panel.
			Revu.Application.BeginInvoke((Handler)LoadHistoryStart);
		}

		void Client_ChatEvent(ChatEventArgs pArgs)
		{
			// Ensure this happens only after we've finished downloading history.
			lock (m_oLock)
			{
				// Live chats arriving while history is still loading, or while earlier queued chats
				// are still pending, are chained after the refresh task and after any chat already
				// queued, so they appear after the downloaded history and in arrival order.
				Task prevAddChat = StudioContainer.Instance.AddChat ?? StudioContainer.Instance.RefreshSessionHistory;
				if (prevAddChat == null || prevAddChat.IsCompleted)
					AddChatOnUIThread(pArgs);
				else
					StudioContainer.Instance.AddChat = prevAddChat.ContinueWith(t => AddChatOnUIThread(pArgs));
			}
		}

        private void AddChatOnUIThread(ChatEventArgs pArgs)
		{
			if (m_oRecordPanel == null)
				return;

			// Background continuations post back to the UI thread asynchronously, and the null
			// check runs again when the posted call executes.
			if (Revu.Application.InvokeRequired)
			{
                Revu.Application.BeginInvoke( new MethodInvoker( () => AddChatOnUIThread(pArgs) ) );
				return;
			}

			m_oRecordPanel.RecordControl.AddChat(m_oSession, pArgs.ChatType, pArgs.TimeStamp, pArgs.UserID, pArgs.ChatID, pArgs.Message, pArgs.DocumentID,
				pArgs.PagePosition, pArgs.Position3D, pArgs.MarkupIDs);

			// The sound, alert and flash are only for entries from other users, never for your own
			// echoed messages.
			if (pArgs.UserID != StudioManager.Client.UserID)
			{
				// The sound plays only for chat entries; the alert and flash happen for every
				// entry type from others.
				if (DradeZa.APreferences.Keg.SessionEnableSounds && pArgs.ChatType == CCommands.ChatTypeEnum.Chat)
					CSounds.Play(CSounds.SoundEnum.Chat);
				Alert();

				if (DradeZa.APreferences.Keg.SessionEnableFlash)
				{
					Form form = Revu.Application.FindForm();
					if (form != null)
						User32.FlashWindowUntilFocus(form);
				}
			}
		}

		/// <summary>
		/// Draw history and record region
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <param name="pParent"></param>
		/// <param name="pOffset"></param>
		/// <param name="pDrawRect"></param>
		/// <returns></returns>
		public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect)
		{
			try
			{
				// calc bound
				TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);
				AchorBottom = pDrawRect.Height;

				bool bScrollToBottom;

				// adjust m_oRecordControl
				if (m_oRecordPanel != null)
				{
					// determine whether the history shows to the bottom before re-layouting
					bScrollToBottom = m_oRecordPanel.RecordControl.AtBottom;

					// begin layout
					m_oRecordPanel.SuspendLayout();
					m_oRecordPanel.Location = new Point(0, TitleRect.Bottom);
					m_oRecordPanel.Height = Height - StudioClientUtil.TITLE_HEIGHT;
                    if( bScrollToBottom )
                        m_oRecordPanel.RecordControl.ForceBottomVisible();

					// adjust overlay
					if (m_oRecordPanel.Spinner != null)
					{
						m_oRecordPanel.Spinner.SuspendLayout();

						// The spinner ends up a fifth of the smaller side of the draw area,
						// centred in the panel; for example, a 300x500 area gives a 60x60 spinner.
						m_oRecordPanel.Spinner.Height = Math.Min(pDrawRect.Width, pDrawRect.Height);
						m_oRecordPanel.Spinner.Width = m_oRecordPanel.Spinner.Height;
						m_oRecordPanel.Spinner.BackColor = ColorUtil.BB_COLOR_TABLE.GradientEnd;
						m_oRecordPanel.Spinner.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
						m_oRecordPanel.Spinner.Size = new Size((int)(m_oRecordPanel.Spinner.Width * .2f), (int)(m_oRecordPanel.Spinner.Height * .2f));

						int vY = m_oRecordPanel.Height - m_oRecordPanel.Spinner.Height;
						int vX = pDrawRect.Width - m_oRecordPanel.Spinner.Width;
						m_oRecordPanel.Spinner.Location = new Point(vX / 2, vY / 2);
						m_oRecordPanel.Spinner.Visible = true;
						m_oRecordPanel.Spinner.ResumeLayout();
					}

					// end layout
					m_oRecordPanel.ResumeLayout();
				}

                // draw only on view
                if (pDrawRect.IntersectsWith(TitleRect) == true)
                {
                    // determine background color
					bool bAlink = Alerted && this.m_oSession.Flash;

					// header
					if (bAlink)
						DrawingUtil.DrawHeader(pGraphics, TitleRect, true);

                    // header text
					int vX = TitleRect.X + DrawingUtil.BUTTON_SPACER + FormsUtil.ScaleUIHiRes(20);
					int vY = TitleRect.Y;
					int vWidth = TitleRect.Width - vX - FormsUtil.ScaleUIHiRes(24);
					int vHeight = TitleRect.Height;
					if (vWidth > 0)
					{
						Rectangle vRect = new Rectangle(vX, vY, vWidth, vHeight);
						DrawingUtil.DrawText(pGraphics, pParent.FontBold, this.m_bLoaded ? Resources.StrRecord : Resources.StrLoadingRecordDot3X, vRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
					}

					// draw shadow
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, TitleRect.X, TitleRect.Y, TitleRect.Width, 2);

					// draw buttons
					int i = 1;
					foreach (ItemButton oButton in m_oButtons)
						oButton.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * i++ - FormsUtil.ScaleUIHiRes(4), pOffset + (StudioClientUtil.TITLE_HEIGHT - oButton.Height) / 2));
				} // if (pDrawRect.IntersectsWith(TitleRect) == true)
			}
			catch { }

			// return SessionHistory height
			return this.Height;
		}

		/// <summary>
		/// On Message Entered
		/// </summary>
		/// <param name="pMessage"></param>
		private void OnMessageEntered(string pMessage)
		{
			lock (m_oLock)
			{
				// Status values above Running are RanToCompletion, Canceled and Faulted, so with no
				// refresh yet or a finished one the message is sent at once; otherwise the send
				// waits behind the history load and earlier queued chats.
				if (StudioContainer.Instance.RefreshSessionHistory == null || StudioContainer.Instance.RefreshSessionHistory.Status > TaskStatus.Running)
					InstantMessageOnUIThread(pMessage);
				else
					StudioContainer.Instance.AddChat = (StudioContainer.Instance.AddChat ?? StudioContainer.Instance.RefreshSessionHistory)
						.ContinueWith(t1 => InstantMessageOnUIThread(pMessage));
			}
		}

		private void InstantMessageOnUIThread(string pMessage)
		{
			// The text "follow me", in any case and with surrounding spaces, is a command rather
			// than a chat message.
			if (pMessage.ToLower().Trim() == "follow me")
			{
				StudioManager.Client.FollowMe();
			}
			else
			{
				// send as IM
				StudioManager.Client.Chat(pMessage);
			}
		}
        
		internal void OnMouseDown(StudioPanel pParent, MouseEventArgs pArgs)
		{
            if (!this.OverMouseSection(pArgs.Y))
				return;

			for (int i = 0; i < m_oButtons.Count; ++i)
				if (m_oButtons[i].Click(pParent, pArgs, 0/* offset */ ) == true)
					break;
		}

		/// <summary>
		/// The sizer is a band within 4 scaled pixels of the title's top edge.
		/// </summary>
		internal bool MouseOnSizer(Point pMousePosition)
		{
			return Math.Abs(pMousePosition.Y - TitleRect.Top) < FormsUtil.ScaleUIHiRes(4);
		}

		internal void OnMouseMove(StudioPanel pParent, MouseEventArgs pArgs)
		{
			// No invalidation if already outside
			bool hover = false;
			Point mouseloc = pArgs.Location;
			if (!this.OverMouseSection(pArgs.Y))
				mouseloc = new Point(-10, int.MinValue);

			foreach( ItemButton button in m_oButtons )
				if (button.CheckOverChanged(pParent, mouseloc))
					hover = true;

			// invalidate parent
			if (hover == true)
				pParent.Invalidate();
		}

		internal bool HitTest(Point pPoint)
		{
			// The hit zone is a 7-pixel band centred on the top edge of the title.
			return (Math.Abs(pPoint.Y - this.TitleRect.Top) < 4);
		}

		internal void OnMouseHover(StudioPanel pParent, EventArgs pArgs, Point pPoint)
		{
			if (!this.OverMouseSection(pPoint.Y))
				return;

			Point pointRightTop = new Point(TitleRect.Width, TitleRect.Top);
			foreach (ItemButton button in m_oButtons)
				button.ShowToolTip(pParent, pPoint, pointRightTop);
		}

		#endregion

		#region ItemButton Events

		/// <summary>
		/// Build report
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pArgs"></param>
		/// <param name="pOffset"></param>
		private void OnButtonReportClick(Object pSender, MouseEventArgs pArgs, int pOffset)
		{
			m_oSession.BuildReport();
		}

		/// <summary>
		/// prepare and show context menu
		/// </summary>
		/// <param name="pSender"></param>
		/// <param name="pArgs"></param>
		/// <param name="pOffset"></param>
		private void OnButtonFilterFilt(Object pSender, MouseEventArgs pArgs, int pOffset)
		{
			Control control = pSender as Control;
			// The menu opens below the first button, which is the filter button, since it is added
			// first in the constructor.
			Rectangle firstbounds = m_oButtons[0].Bounds;
			Point shift = new Point(firstbounds.X, firstbounds.Bottom);
			RecordControl rc = m_oRecordPanel.RecordControl;

			// prepare menu item states
			m_ContextMenuChat.Checked = rc.ShowChat;
			m_ContextMenuMarkup.Checked = rc.ShowMarkup;
			m_ContextMenuDocument.Checked = rc.ShowDocument;
			m_ContextMenuAttendee.Checked = rc.ShowAttendee;

			// show context menu
			m_ContextMenuStrip.Show(control, shift);
		}

		/// <summary>
		/// menu item off/on
		/// </summary>
		/// <param name="pSender">One of the menu items</param>
		/// <param name="pArgs"></param>
		private void ContextMenu_Click(Object pSender, EventArgs pArgs)
		{
			RecordControl rc = m_oRecordPanel.RecordControl;

			// determine which item is clicked
			if (pSender == m_ContextMenuChat)
				rc.ShowChat = !rc.ShowChat;
			else if (pSender == m_ContextMenuMarkup)
				rc.ShowMarkup = !rc.ShowMarkup;
			else if (pSender == m_ContextMenuDocument)
				rc.ShowDocument = !rc.ShowDocument;
			else if (pSender == m_ContextMenuAttendee)
				rc.ShowAttendee = !rc.ShowAttendee;
		}

		#endregion

		#region class ChatItem

		private class ChatItem
		{
			#region fields

			private CCommands.ChatTypeEnum m_type;
			private DateTime m_dt;
			private int m_userid;
			private int m_chatid;
			private string m_msg;
			private string m_documentid;
			private string m_pagePosition;
			private string m_threeDPosition;
			private int[] m_markupIDs;

			#endregion

			#region properties

			public CCommands.ChatTypeEnum ChatType
			{
				get { return m_type; }
				private set { m_type = value; }
			}

			public DateTime DateTime
			{
				get { return m_dt; }
				private set { m_dt = value; }
			}

			public int UserID
			{
				get { return m_userid; }
				private set { m_userid = value; }
			}

			public int ChatID
			{
				get { return m_chatid; }
				private set { m_chatid = value; }
			}

			public string Message
			{
				get { return m_msg; }
				private set { m_msg = value; }
			}

			public string DocumentID
			{
				get { return m_documentid; }
				private set { m_documentid = value; }
			}

			public string PagePosition
			{
				get { return m_pagePosition; }
				private set { m_pagePosition = value; }
			}

			public string ThreeDPosition
			{
				get { return m_threeDPosition; }
				private set { m_threeDPosition = value; }
			}

			public int[] MarkupIDs
			{
				get { return m_markupIDs; }
				private set { m_markupIDs = value; }
			}

			#endregion

			#region constructions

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
			#endregion
		}

		#endregion
	}
}
