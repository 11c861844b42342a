/*
 * Keeps the attendee list of one collaboration session up to date, handles "follow" mode and
 * paints and routes mouse input for the attendees panel. Client events start a refresh:
 * StartRefreshSessionAttendees runs GetSessionAttendees on a worker task, which fills
 * _mSessionAttendeesData from the web service or the cache. FinishRefreshSessionAttendeeList then
 * merges that data into _mSessionAttendees on the UI thread. Follow state lives in _followee,
 * which Follow(int) sets through the client. The document context handlers call Follow() to leave
 * follow mode when the user navigates, except while ignoreDocChange is set. The constructor
 * subscribes the handlers and CloseAttendees detaches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Views
{
	using Redline = Mirilix.Framework.Redline;
	using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
	using SessionAttendee = Mirilix.Studio.Data.ResponseObjects.SessionAttendee;
	/// <summary>
	/// Enumerating the panel yields the attendee objects in their current sorted order.
	/// </summary>
	public class SessionAttendees : ASessionPanel, IEnumerable<IStudioSessionAttendee>, IEnumerable
	{
		public int Count
		{
			get
			{
				return _mSessionAttendees.Count;
			}
		}

		/// <summary>
		/// Total height of the attendee rows, so three attendees take three times
		/// StudioClientUtil.ROW_HEIGHT.
		/// </summary>
		public int HeightOfItems
		{
			get
			{
				return _mSessionAttendees.Count * StudioClientUtil.ROW_HEIGHT;
			}
		}


		/// <summary>
		/// User ID that the local user is following, or -1 when not following anyone.
		/// </summary>
		public int Followee
		{
			get
			{
				return _followee;
			}

		}
        /// <summary>
        /// True when any attendee's followee is the local user's ID.
        /// </summary>
        public bool BeingFollowed
		{
			get
			{
				return Enumerable.Any(_mSessionAttendees, delegate(IStudioSessionAttendee a)
				{
					return a.Followee == StudioManager.Client.UserID;
				});
			}
		}
		/// <summary>
		/// Hides the base field with the same session passed to the base constructor, typed as
		/// IStudioSession.
		/// </summary>
		private new readonly IStudioSession m_oSession;
		public new IStudioSession Session { get { return m_oSession; } }
		private bool _mFlash;

		private readonly List<IStudioSessionAttendee> _mSessionAttendees;

		private int _followee;

		private ItemButton _mSessionAttendeesInviteButton;
		
        private ItemButton _buttonAccessRequestButton;

		/// <summary>
		/// Raw attendee data from the last fetch; written on the worker task and read on the UI
		/// thread.
		/// </summary>
		private IEnumerable<SessionAttendee> _mSessionAttendeesData;

        /// <summary>
        /// Set by Follow(int) so the document switches it causes do not count as the user
        /// navigating away; cleared when the document context settles.
        /// </summary>
        private bool ignoreDocChange;
		public SessionAttendees(IStudioSession pSession) : base(pSession)
		{
			m_oSession = pSession;
			this._mSessionAttendees = new List<IStudioSessionAttendee>();
			this._followee = -1;
			// Must run after m_oSession is assigned, because it reads HostOrFullControl.
			this.UpdateFullControlButtons();

			StudioManager.Client.AttendeeUpdatedEvent += new System.EventHandler<System.EventArgs>(Client_AttendeeUpdatedEvent);
			StudioManager.Client.PendingCheckRequestedEvent += new System.EventHandler<System.EventArgs>(Client_CheckPendingRequestedEvent);
			StudioManager.Client.PositionUpdatedEvent += new System.EventHandler<PositionUpdatedEventArgs>(StudioClient_PositionUpdatedEvent);
			StudioManager.Client.FolloweeUpdatedEvent += new System.EventHandler<FolloweeUpdatedEventArgs>(Client_FolloweeUpdatedEvent);
			StudioManager.Client.FollowRequestedEvent += new System.EventHandler<FollowRequestedEventArgs>(Client_FollowRequestedEvent);
			Redline.Core.OnDocumentContextUpdate += new HandlerDocumentContextBool(this.CurrentDocumentContextUpdate);
			Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(this.CurrentDocumentContextSwitch);
            Redline.Core.OnDocumentContextSettled += new HandlerDocumentContext(CurrentDocumentContextSettled);
		}

		/// <summary>
		/// Adds the invite and access buttons when online with host or full control, and removes
		/// them when offline or control is lost. Whether they are present is judged only by the
		/// invite button.
		/// </summary>
		public void UpdateFullControlButtons()
		{
			if (StudioManager.Client.Mode != StudioClientMode.OfflineMode && m_oSession.HostOrFullControl && (_mSessionAttendeesInviteButton == null || !m_oButtons.Contains(_mSessionAttendeesInviteButton)))
			{
				this.AddFullControlButtons();
				return;
			}
			if (StudioManager.Client.Mode == StudioClientMode.OfflineMode || !m_oSession.HostOrFullControl)
			{
				if (_mSessionAttendeesInviteButton != null && m_oButtons.Contains(_mSessionAttendeesInviteButton))
				{
					this.RemoveFullControlButtons();
				}
			}
		}

		/// <summary>
		/// Both buttons are created once and reused on later adds; the access button is left out
		/// when Revu.Application.Reader is true.
		/// </summary>
		private void AddFullControlButtons()
		{
			if (_mSessionAttendeesInviteButton == null)
			{
				_mSessionAttendeesInviteButton = new ItemButton(Resources.email, Resources.StrInvite, new MouseEventScorllHandler(this.SessionAttendeesInviteButton_MouseUp));
			}
			if (_buttonAccessRequestButton == null)
			{
				_buttonAccessRequestButton = new ItemButton(Resources.lock_red_16x16, Resources.StrAttendeeAccess, new MouseEventScorllHandler(this.AttendeeAccessSettingsButton_MouseUp));
			}
			m_oButtons.Add(_mSessionAttendeesInviteButton);
			if (!Revu.Application.Reader)
			{
				m_oButtons.Add(_buttonAccessRequestButton);
			}
		}

		private void RemoveFullControlButtons()
		{
			m_oButtons.Remove(_mSessionAttendeesInviteButton);
			m_oButtons.Remove(_buttonAccessRequestButton);
		}

		/// <summary>
		/// Each newly built delegate equals the one subscribed earlier, because delegate equality
		/// compares target and method, so these lines detach the constructor's handlers.
		/// </summary>
		internal void CloseAttendees()
		{
			StudioManager.Client.AttendeeUpdatedEvent -= new System.EventHandler<System.EventArgs>(Client_AttendeeUpdatedEvent);
			StudioManager.Client.PendingCheckRequestedEvent -= new System.EventHandler<System.EventArgs>(Client_CheckPendingRequestedEvent);
			StudioManager.Client.PositionUpdatedEvent -= new System.EventHandler<PositionUpdatedEventArgs>(StudioClient_PositionUpdatedEvent);
			StudioManager.Client.FolloweeUpdatedEvent -= new System.EventHandler<FolloweeUpdatedEventArgs>(Client_FolloweeUpdatedEvent);
			StudioManager.Client.FollowRequestedEvent -= new System.EventHandler<FollowRequestedEventArgs>(Client_FollowRequestedEvent);
			Redline.Core.OnDocumentContextUpdate -= new HandlerDocumentContextBool(this.CurrentDocumentContextUpdate);
			Redline.Core.OnDocumentContextSwitch -= new HandlerDocumentContext(this.CurrentDocumentContextSwitch);
		}


		private void Client_CheckPendingRequestedEvent(object sender, System.EventArgs e)
		{
			DialogAttendeeAccess.CheckPending(this.m_oSession);
		}

		private void Client_AttendeeUpdatedEvent(object sender, System.EventArgs e)
		{
            // Alerts are raised only when the list already had entries, so the first load does not
            // announce everyone who is already present.
            RefreshSessionAttendeeList(_mSessionAttendees.Count > 0);
		}

		public void StudioClient_PositionUpdatedEvent(object sender, PositionUpdatedEventArgs e)
		{
			// flag turns true when the attendee's page, 3D position or document changed. In that
			// case the followed view reopens the document; otherwise only the cursor moved and
			// just its old and new spots are repainted.
			bool flag = false;
			BBPoint bbpoint = BBPoint.Empty;
			IStudioSessionAttendee studioSessionAttendee = this.FindSessionAttendee(e.UserID);
			if (studioSessionAttendee != null)
			{
				flag = (studioSessionAttendee.PagePosition != e.PagePosition || studioSessionAttendee.ThreeDPosition != e.Position3D || studioSessionAttendee.DocumentID != e.DocumentID);
				bbpoint = studioSessionAttendee.CursorPosition.ToBB();
				studioSessionAttendee.SetPagePosition(e.DocumentID, e.PagePosition, e.Position3D, e.CursorPosition);
			}
			if (e.UserID == this._followee)
			{
				if (!flag)
				{
					BBPoint bbpoint2 = studioSessionAttendee.CursorPosition.ToBB();
					DocumentCanvas activeDocumentCanvas = Redline.Core.ActiveDocumentCanvas;
					BBPoint bbpoint3 = activeDocumentCanvas.PDFToScreen(bbpoint);
					// A square of 40 scaled pixels centred on the old cursor point; at scale 1 a
					// screen point of (100, 200) gives the box from (80, 180) to (120, 220).
					Rectangle rectangle = new Rectangle(bbpoint3.X - FormsUtil.ScaleUIHiRes(20), bbpoint3.Y - FormsUtil.ScaleUIHiRes(20), FormsUtil.ScaleUIHiRes(40), FormsUtil.ScaleUIHiRes(40));
					Region region = new Region(rectangle);
					bbpoint3 = activeDocumentCanvas.PDFToScreen(bbpoint2);
					rectangle = new Rectangle(bbpoint3.X - FormsUtil.ScaleUIHiRes(20), bbpoint3.Y - FormsUtil.ScaleUIHiRes(20), FormsUtil.ScaleUIHiRes(40), FormsUtil.ScaleUIHiRes(40));
					region.Union(rectangle);
					activeDocumentCanvas.Invalidate(region);
					// The Region wraps a GDI object, so it is disposed right after use.
					region.Dispose();
					return;
				}
				this.m_oSession.SessionDocuments.OpenDocument(e.DocumentID, e.PagePosition, e.Position3D, true);
			}
		}

		private void Client_FolloweeUpdatedEvent(object sender, FolloweeUpdatedEventArgs e)
		{
			// Stores who this attendee now follows; the session view is invalidated at the end so
			// follow indicators repaint.
			IStudioSessionAttendee studioSessionAttendee = this.FindSessionAttendee(e.UserID);
			if (studioSessionAttendee != null)
			{
				studioSessionAttendee.SetFollowee(e.FolloweeID);
			}
			// Only an update about the local user changes _followee; a negative followee means
			// following stopped, so the normal input interaction is restored.
			if (StudioManager.Client.UserID == e.UserID && this._followee != e.FolloweeID)
			{
				this._followee = e.FolloweeID;
				if (this._followee < 0)
				{
					Redline.Core.InputManager.SetDefaultInteraction();
				}
			}
			this.m_oSession.SessionView.Invalidate();
		}
		private void Client_FollowRequestedEvent(object sender, FollowRequestedEventArgs e)
		{
			IStudioSessionAttendee studioSessionAttendee = this.FindSessionAttendee(e.UserID);
			if (studioSessionAttendee != null)
			{
				string pText = string.Format(Resources.StrFollowRequestQuestion, studioSessionAttendee.Name);
				DialogQuestion dialogQuestion = new DialogQuestion();
				dialogQuestion.SetupQuestion(Resources.StrFollowUser, pText, DialogQuestion.DialogQuestionEnum.Yes_No);
				// The && short-circuits, so no dialog appears when the local user already follows
				// the requesting user.
				if (this._followee != e.UserID && dialogQuestion.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.Yes)
				{
					this.Follow(e.UserID);
				}
			}
		}
       

		/// <summary>
		/// While following, a context change with pValue false that is not a page or tool change
		/// made by the active view, and not caused by Follow(int) itself, leaves follow mode.
		/// </summary>
		private void CurrentDocumentContextUpdate(DocumentContext pDocumentContext, bool pValue)
		{
			if (this._followee >= 0 && !Revu.Application.DockContainer.DocumentViewManager.ActiveDocumentViewHasChangedPageOrTool && !pValue && !this.ignoreDocChange)
			{
				this.Follow();
			}
		}
		private void CurrentDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			if (this._followee >= 0 && !Revu.Application.DockContainer.DocumentViewManager.ActiveDocumentViewHasChangedPageOrTool && !this.ignoreDocChange)
			{
				this.Follow();
			}
		}

        private void CurrentDocumentContextSettled(DocumentContext pDocumentContext)
        {
            ignoreDocChange = false;
        }

		/// <summary>
		/// First call leaves the "StudioFollow" interaction but keeps _followee; when that
		/// interaction is no longer current, the call asks the client to clear the followee with
		/// -1.
		/// </summary>
		internal void Follow()
		{
            if (Redline.Core.InputManager.CurrentInteraction.Key == "StudioFollow")
			{
				Redline.Core.InputManager.SetDefaultInteraction();
				return;
			}
			this.Follow(-1);
		}
		/// <summary>
		/// SetFollowee returns 0 on success and gives back the followee it accepted. On a change to
		/// a real user, the view jumps to that attendee's document, page and 3D position and enters
		/// the "StudioFollow" interaction. Any other return shows the client's last error. The view
		/// is refreshed in either case.
		/// </summary>
		public void Follow(int pFolloweeID)
		{
			// Set before the document is opened, so the context events that opening raises do not
			// call Follow() and undo the follow.
			this.ignoreDocChange = true;
			int num;
			if (StudioManager.Client.SetFollowee(pFolloweeID, out num) == 0)
			{
				if (this._followee != num)
				{
					this._followee = num;
					if (this._followee >= 0)
					{
						IStudioSessionAttendee pAttendee = this.FindSessionAttendee(this._followee);
						if (pAttendee != null)
						{
							this.m_oSession.SessionDocuments.OpenDocument(pAttendee.DocumentID, pAttendee.PagePosition, pAttendee.ThreeDPosition, true);
						}
						Redline.Core.InputManager.SetCurrentInteraction("StudioFollow");
					}
				}
			}
			else
			{
				Redline.Core.DoErrorMessage(StudioManager.Client.LastError);
			}
			Redline.Core.DoViewRefresh();
			this.m_oSession.SessionView.Invalidate();
		}


		/// <summary>
		/// The task lives on the StudioContainer singleton, so all panels share one fetch that is
		/// in flight.
		/// </summary>
		private Task RefreshSessionAttendees
		{
			get
			{
				return StudioContainer.Instance.RefreshSessionAttendees;
			}
			set
			{
				StudioContainer.Instance.RefreshSessionAttendees = value;
			}
		}

		public void RefreshSessionAttendeeList(bool pAlert)
		{
			// Blocks the caller until the fetch finishes, then merges the result.
			this.StartRefreshSessionAttendees().Wait();
			this.FinishRefreshSessionAttendeeList(pAlert);
		}

        public void RefreshSessionAttendeeList(bool pAlert, Action pCallback)
        {
            this.StartRefreshSessionAttendees().Wait();
            this.FinishRefreshSessionAttendeeList(pAlert);
            if (pCallback != null)
            {
                pCallback();
            }
        }

        private Task StartRefreshSessionAttendees()
        {
            // TaskStatus values after Running are WaitingForChildrenToComplete, RanToCompletion,
            // Canceled and Faulted. So a new fetch starts only when none exists or the last one
            // has ended; otherwise callers wait on the pending task.
            if (this.RefreshSessionAttendees == null || this.RefreshSessionAttendees.Status > TaskStatus.Running)
            {
                this.RefreshSessionAttendees = Task.Run(new Action(this.GetSessionAttendees));
            }
            return this.RefreshSessionAttendees;
        }

        /// <summary>
        /// On a parsed response, the attendees are saved to the cache under the user's email and
        /// the active session ID. When the service returns null, the cached list for that key is
        /// used instead.
        /// </summary>
        public void GetSessionAttendees()
        {
            var content = m_oSession.StudioWebService.GetSessionAttendees(m_oSession.SessionID);
            var response = content != null ? Serialization.DeserializeObjectFromXML<MirilixCollaborationResponse>(content) : null;
            var user = StudioContainer.Instance.ResolveCredentialsProvider().Email;
            var sessionId = StudioManager.Client.ActiveSession.SessionID;
            if (response != null)
            {
                _mSessionAttendeesData = response.SessionAttendees;
                Session.SessionCacheService.SaveAttendees(user, sessionId, _mSessionAttendeesData);
            }
            else
            {
                _mSessionAttendeesData = Session.SessionCacheService.LoadAttendees(user, sessionId);
            }
        }

		/// <summary>
		/// Invoke is synchronous, so the worker or caller thread waits until the UI thread has
		/// merged the data.
		/// </summary>
		public void FinishRefreshSessionAttendeeList(bool pAlert)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new Action<bool>(this.FinishRefreshSessionAttendeeList), new object[]
				{
					pAlert
				});
				return;
			}
			try
			{
				if(_mSessionAttendeesData == null)
				{
					return;
				}
				// Entries are matched by UserID: unknown users are added and known ones updated.
				// Attendees missing from the new data stay in the list.
				foreach (SessionAttendee current in _mSessionAttendeesData)
				{
					IStudioSessionAttendee studioSessionAttendee = this.FindSessionAttendee(current.UserID);
					if (studioSessionAttendee == null)
					{
						studioSessionAttendee = new StudioSessionAttendee(this, current, pAlert);
						this._mSessionAttendees.Add(studioSessionAttendee);
					}
					else
					{
						studioSessionAttendee.Update(current, pAlert);
					}
				}
				foreach (IStudioSessionAttendee current2 in this._mSessionAttendees)
				{
					current2.UpdateButtons();
				}
				// Order comes from the attendees' own comparison; Sort runs after all updates so
				// changed fields count.
				this._mSessionAttendees.Sort();
				this.m_oSession.SessionView.Invalidate();
			}
			catch (Exception pException)
			{
				PDFUtil.Report.Err(pException);
			}
			finally
			{
				// Runs even after the early return on null data, so in offline mode every attendee
				// is shown as offline.
				if (StudioManager.Client.Mode == StudioClientMode.OfflineMode)
				{
					this._mSessionAttendees.ForEach(delegate(IStudioSessionAttendee a)
					{
						a.OnLine = false;
					});
				}
			}
		}

        /// <summary>
        /// A non-numeric ID returns null instead of throwing.
        /// </summary>
        public IStudioSessionAttendee FindSessionAttendee(string pID)
        {
            int result;
            if (int.TryParse(pID, out result))
            {
                return this.FindSessionAttendee(result);
            }
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first attendee with that ID.
        /// </summary>
        public IStudioSessionAttendee FindSessionAttendee(int pID)
		{
			foreach (IStudioSessionAttendee current in this._mSessionAttendees)
			{
				if (current.UserID == pID)
				{
					return current;
				}
			}
			return null;
		}

        public IStudioSessionAttendee FindSessionAttendeeByName(string pName)
        {
            foreach (IStudioSessionAttendee current in this._mSessionAttendees)
            {
                if (current.Name == pName)
                {
                    return current;
                }
            }
            return null;
        }

		/// <summary>
		/// Paints the header and, when open, the rows below it, and returns this.Height for the
		/// caller's layout. The clip and transform are always restored in finally, and drawing
		/// errors are swallowed.
		/// </summary>
		public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect, int pAttendeesScrollOffset, int pAttendeeScrollBarWidth)
		{
			Matrix transform = pGraphics.Transform;
			try
			{
                this.TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);
				// The header text area is narrowed by one BUTTON_H_OFFSET for each button beyond
				// the first; two buttons remove one offset.
				int width = pDrawRect.Width - Math.Max(0, this.m_oButtons.Count - 1) * ItemButton.BUTTON_H_OFFSET;
				Rectangle rectangle = new Rectangle(0, pOffset, width, StudioClientUtil.TITLE_HEIGHT);
				if (pDrawRect.IntersectsWith(this.TitleRect))
				{
					DrawingUtil.DrawCollapsibleHeader(pGraphics, pParent.FontBold, Resources.StrAttendees, this.TitleRect, rectangle, false, !this.m_bOpen, this._mFlash);

					int num = 1;
					foreach (ItemButton current in this.m_oButtons)
					{
						// Buttons are laid out right to left: the first sits one BUTTON_H_OFFSET
						// plus 4 scaled pixels from the right edge, the second two offsets. Each
						// is centred vertically in the title.
						current.Draw(pGraphics, new Point(pDrawRect.Width - ItemButton.BUTTON_H_OFFSET * num++ - FormsUtil.ScaleUIHiRes(4), pOffset + (StudioClientUtil.TITLE_HEIGHT - current.Height) / 2));
					}
				}
				if (this.m_bOpen)
				{
					pGraphics.Clip = new Region(new Rectangle(0, this.TitleRect.Bottom, this.TitleRect.Width, this.Height - this.TitleRect.Height));
					// Rows are shifted up by the scroll offset and clipped to the area under the
					// title, so scrolled rows cannot paint over the header.
					pGraphics.TranslateTransform(0f, (float)(-(float)pAttendeesScrollOffset));
					// The draw rectangle moves down by the same offset so row visibility checks
					// match the translated coordinates; its width leaves room for the scrollbar.
					pDrawRect = new Rectangle(pDrawRect.X, pOffset + pAttendeesScrollOffset, pDrawRect.Width - pAttendeeScrollBarWidth, this.m_iOpenHeight);
					int num2 = pOffset + StudioClientUtil.TITLE_HEIGHT;
					foreach (IStudioSessionAttendee current2 in this._mSessionAttendees)
					{
						// Each row returns the height it used, which sets the top of the next row.
						num2 += current2.Draw(pGraphics, pParent.Font, pParent.FontBold, num2, StudioClientUtil.ROW_HEIGHT, pDrawRect);
					}
				}
				else
				{
					foreach (IStudioSessionAttendee current3 in this._mSessionAttendees)
					{
						// Collapsed rows are told they were not drawn.
						current3.NoDraw();
					}
				}
			}
			catch
			{
			}
			finally
			{
				pGraphics.ResetClip();
				pGraphics.Transform = transform;
			}
			return this.Height;
		}
        
		/// <summary>
		/// Header buttons get the click first. Then a left click on the title toggles the panel,
		/// and a right click there is ignored. Otherwise the first open row that handles the click
		/// wins and the panel repaints.
		/// </summary>
		internal void InternalMouseUp(StudioPanel pParent, MouseEventArgs pEvent, int pAttendeesScrollOffset)
		{
			if (!this.OverMouseSection(pEvent.Y))
			{
				return;
			}
			int i = 0;
			while (i < this.m_oButtons.Count)
			{
				if (this.m_oButtons[i].CheckMouseUp(pParent, pEvent, 0))
				{
					return;
				}
				i++;
			}
			Point location = pEvent.Location;
			if (this.TitleRect.Contains(location))
			{
				switch (pEvent.Button)
				{
				case MouseButtons.Left:
					this.m_bOpen = !this.m_bOpen;
					pParent.Invalidate();
					return;
				case MouseButtons.Right:
					return;
				}
			}
			if (this._mSessionAttendees != null)
			{
				if (this.m_bOpen)
				{
					foreach (IStudioSessionAttendee current in this._mSessionAttendees)
					{
						if (current.CheckMouseUp(pParent, pEvent, pAttendeesScrollOffset))
						{
							pParent.Invalidate();
							return;
						}
					}
				}
			}
		}

		internal void InternalMouseMove(StudioPanel pParent, MouseEventArgs pEvent, int pAttendeesScrollOffset)
		{
			// Hover tracking pauses while a context menu is open.
			if (this.m_oContextMenu != null)
			{
				return;
			}
			bool flag = false;
			Point location = pEvent.Location;
			if (!this.OverMouseSection(pEvent.Y))
			{
				// Outside this section, a far-off point makes the title and buttons report not
				// hovered, which clears their highlight. Rows still receive the real location.
				location = new Point(-10, -2147483648);
			}
			bool flag2 = this.TitleRect.Contains(location);
			if (flag2 != this.m_bSelected)
			{
				this.m_bSelected = flag2;
				flag = true;
				((IItemPreviewContainer)pParent).SelectionChanged(this, this.m_bSelected);
			}
			foreach (ItemButton current in this.m_oButtons)
			{
				if (current.CheckOverChanged(pParent, location))
				{
					flag = true;
				}
			}
			if (this._mSessionAttendees != null && this.m_bOpen)
			{
				foreach (IStudioSessionAttendee current2 in this._mSessionAttendees)
				{
					if (current2.CheckMouseOverChanged(pParent, pEvent.Location, pAttendeesScrollOffset))
					{
						flag = true;
					}
				}
			}
			if (flag)
			{
				pParent.Invalidate();
			}
		}

		/// <summary>
		/// Dragging never starts from this panel.
		/// </summary>
		internal bool InternalMouseBeginDrag(Point pTouchPoint)
		{
			return false;
		}

		internal void ShowToolTip(StudioPanel pParent, EventArgs pEvent, Point pMouseLocation, int pAttendeesScrollOffset)
		{
			if (!this.OverMouseSection(pMouseLocation.Y))
			{
				return;
			}
			Point location = new Point(this.TitleRect.Width, this.TitleRect.Top);
			bool flag = false;
			foreach (ItemButton current in this.m_oButtons)
			{
				// Records whether any button showed a tooltip, so rows can take that into account.
				flag |= current.ShowToolTip(pParent, pMouseLocation, location);
			}
			if (this.m_bOpen && this._mSessionAttendees != null)
			{
				foreach (IStudioSessionAttendee current2 in this._mSessionAttendees)
				{
					current2.ShowToolTip(pParent, pMouseLocation, pAttendeesScrollOffset, flag);
				}
			}
		}


		private void SessionAttendeesInviteButton_MouseUp(object pObj, MouseEventArgs pEvent, int pOffset)
		{
			DialogInvite dialogInvite = new DialogInvite();
			// The dialog opens only when ShowControlAccess allows it. The success note appears
			// only after OK with emails sent, under the "SessionInviteSuccess" show-again key.
			if (dialogInvite.ShowControlAccess() && dialogInvite.ShowDialog(Redline.Core.DMSManager.ParentForm) == DialogResult.OK && dialogInvite.EmailsSent)
			{
				Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Msg, Resources.StrStudioInvitationSucessesMessage, "SessionInviteSuccess");
			}
		}

		private void AttendeeAccessSettingsButton_MouseUp(object pObj, MouseEventArgs pEvent, int pOffset)
		{
			DialogAttendeeAccess.ShowAttendeeAccess(this.m_oSession);
            // Reloads the attendees without alerts so access changes made in the dialog show up.
            this.RefreshSessionAttendeeList(false);
		}

		/// <summary>
		/// Indexes by position and rereads Count on each step, so items added during enumeration
		/// are reached instead of breaking a List enumerator.
		/// </summary>
		public IEnumerator<IStudioSessionAttendee> GetEnumerator()
		{
			for (int i = 0; i < this._mSessionAttendees.Count; i++)
			{
				yield return this._mSessionAttendees[i];
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i = 0; i < this._mSessionAttendees.Count; i++)
			{
				yield return this._mSessionAttendees[i];
			}
			yield break;
		}

		/// <summary>
		/// Button visibility is then recomputed, which removes the full-control buttons when the
		/// client is offline.
		/// </summary>
		public void GoOffline()
		{
			foreach (IStudioSessionAttendee current in this)
			{
				current.OnLine = false;
			}
			this.UpdateFullControlButtons();
		}


		/// <summary>
		/// Passed to the header drawing to highlight the title.
		/// </summary>
		public bool Flash
		{
			get
			{
				return this._mFlash;
			}
			set
			{
				this._mFlash = value;
			}
		}
	}
}
