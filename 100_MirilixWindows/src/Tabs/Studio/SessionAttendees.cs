/*
 * Holds the attendee list of one Studio session, draws it as a collapsible section of the Studio
 * panel, and runs the mode in which the local user follows another attendee's view. A refresh
 * fetches an XML string from the session's web service on a background task, then parses it on the
 * UI thread and adds or updates attendees by UserID. Client events report attendee changes,
 * position updates and follow changes. Document-context events end following when the user
 * navigates, and m_bSwitchingViews suppresses that while a jump started by Follow settles. The
 * constructor subscribes to client and Core events, and Dispose detaches handlers.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    using static Mirilix.Framework.Redline;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.View;
    using DradeZa;
    using DradeZa.Util;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Support;
    using Mirilix.Windows.Tabs.FileManager;
    using Mirilix.Windows.Tabs.Studio.Dialogs;
    using Mirilix.Windows.Tabs.Studio.Models;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using Mirilix.Windows.View.DocumentTab;

    public class SessionAttendees : ASessionPanel, IEnumerable<ISessionAttendee>
    {
        #region Member Variables

        /// <summary>
        /// The session attendees in this session
        /// </summary>
        private readonly List<ISessionAttendee> m_oSessionAttendees = new List<ISessionAttendee>();

        /// <summary>
        /// ID of attendee we are following
        /// </summary>
        private int m_iFollowee = -1;

        /// <summary>
        /// True if we are just switching views
        /// </summary>
        private bool m_bSwitchingViews;

        /// <summary>
        /// Most recent fetch stage of the refresh chain. Its status decides whether a new refresh
        /// is dropped, started fresh or chained after the previous one.
        /// </summary>
        private Task m_taskRefreshSessionAttendees;

        /// <summary>
        /// Raw XML from the last fetch. It is written on the task's thread and read later by
        /// FinishRefreshSessionAttendeeList.
        /// </summary>
        private string m_strAttendees;

        #endregion // Member Variables

        #region Properties //////////////////////////////////////////////////

        public int Count
        {
            get { return m_oSessionAttendees.Count; }
        }

        public int HeightOfItems
        {
            get
            {
                // Height of the list when fully shown, one row per attendee. For example, 5
                // attendees with a row height of 20 give 100.
                return m_oSessionAttendees.Count * StudioClientUtil.ROW_HEIGHT;
            }
        }

        public int Followee
        {
            get { return m_iFollowee; }
        }

        public bool BeingFollowed
        {
            // True when any attendee reports the local user's ID as its followee.
            get { return m_oSessionAttendees.Any(a => a.Followee == StudioManager.Client.UserID); }
        }

        #endregion // Properties

        #region Constructors ////////////////////////////////////////////////

        public SessionAttendees(ISession pSession)
            : base(pSession)
        {
            // Only the host gets the invite button. The access-control button is added only when
            // the application is not in Reader mode.
            if (m_oSession.HostOfSession)
            {
                this.m_oButtons.Add(new ItemButton(Resources.email, Resources.StrInvite, this.OpenInviteDialog));

                if (!Revu.Application.Reader)
                {
                    this.m_oButtons.Add(new ItemButton(Resources.lock_red_16x16, Resources.StrAttendeeAccess, this.OpenSessionAccessControlDialog));
                }
            }

            StudioManager.Client.OnAttendeeUpdate += this.OnAttendeeUpdate;
            StudioManager.Client.OnAttendeePending += this.OpenSessionAccessControlDialog;
            StudioManager.Client.AttendeePositionUpdateEvent += this.AttendeeUpdatePosition;

            StudioManager.Client.OnFolloweeUpdate += this.OnFolloweeUpdate;
            StudioManager.Client.OnFollowRequest += this.OnFollowRequested;

            Core.OnDocumentContextUpdate += this.ViewOnDocumentContextUpdate;
            Core.OnDocumentContextSwitch += this.ViewOnDocumentContextSwitch;
            Core.OnDocumentContextSettled += this.ViewOnDocumentContextSettled;
        }

        /// <summary>
        /// Detaches the client handlers and the context update and switch handlers added in the
        /// constructor.
        /// </summary>
        internal void Dispose()
        {
            StudioManager.Client.OnAttendeeUpdate -= this.OnAttendeeUpdate;
            StudioManager.Client.OnAttendeePending -= this.OpenSessionAccessControlDialog;
            StudioManager.Client.AttendeePositionUpdateEvent -= this.AttendeeUpdatePosition;

            StudioManager.Client.OnFolloweeUpdate -= this.OnFolloweeUpdate;
            StudioManager.Client.OnFollowRequest -= this.OnFollowRequested;

            Core.OnDocumentContextUpdate -= this.ViewOnDocumentContextUpdate;
            Core.OnDocumentContextSwitch -= this.ViewOnDocumentContextSwitch;
        }

        #endregion // Constructors

        #region Event Handlers ///////////////////////////////////////////////

        private void OpenSessionAccessControlDialog()
        {
            DialogAttendeeAccess.CheckPending(m_oSession);
        }

        private void OnAttendeeUpdate()
        {
            // pAlert is true only once the list already holds attendees, so the first fill is
            // loaded without it.
            this.RefreshSessionAttendeeList(m_oSessionAttendees.Count > 0);
        }

        /// <summary>
        /// Attendee update of its position
        /// </summary>
        public void AttendeeUpdatePosition(AttendeePositionUpdateEventArgs pArgs)
        {
            bool bChanged = false;
            Point ptCursorPosition = Point.Empty;

            ISessionAttendee sa = this.FindSessionAttendee(pArgs.UserID);
            if (sa != null)
            {
                // Values are compared before they are stored, so bChanged means the page position,
                // 3D position or document moved. The old cursor position is kept so its area can
                // be repainted.
                bChanged = sa.PagePosition != pArgs.PagePosition || sa.ThreeDPosition != pArgs.Position3D || sa.DocumentID != pArgs.DocumentID;
                ptCursorPosition = sa.CursorPosition;
                sa.SetPagePosition(pArgs.DocumentID, pArgs.PagePosition, pArgs.Position3D, pArgs.CursorPosition);
            }

            // Only updates from the followed attendee affect this view. A real move re-positions
            // the view; a cursor-only change repaints two 40x40 squares centred on the old and new
            // cursor points.
            if (pArgs.UserID == m_iFollowee)
            {
                // apply changes to view
                if (bChanged)
                {
                    m_oSession.ProcessPagePosition(pArgs.DocumentID, pArgs.PagePosition, pArgs.Position3D, true);
                }
                else
                {
                    Point pt = sa.CursorPosition;

                    DocumentCanvas dc = Core.ActiveDocumentCanvas;

                    // Cursor points are stored in page coordinates and are converted to screen
                    // coordinates on the active canvas before the regions are built.
                    Point sPT = dc.PDFToScreen(ptCursorPosition.ToBB()).ToGDI();
                    Rectangle rectOffset = new Rectangle(sPT.X - 20, sPT.Y - 20, 40, 40);
                    Region rgn = new Region(rectOffset);
                    sPT = dc.PDFToScreen(pt.ToBB()).ToGDI();
                    rectOffset = new Rectangle(sPT.X - 20, sPT.Y - 20, 40, 40);
                    rgn.Union(rectOffset);
                    dc.Invalidate(rgn);
                    rgn.Dispose();
                }
            }
        }

        /// <summary>
        /// Followee has changed
        /// </summary>
        /// <param name="pAttendeeID">Attendee</param>
        /// <param name="pFolloweeID">Followee</param>
        private void OnFolloweeUpdate(int pAttendeeID, int pFolloweeID)
        {
            ISessionAttendee sa = this.FindSessionAttendee(pAttendeeID);
            if (sa != null)
            {
                sa.SetFollowee(pFolloweeID);
            }

            // Only a change to the local user's own followee updates m_iFollowee. A negative ID
            // means no followee, so the default interaction is restored.
            if (StudioManager.Client.UserID == pAttendeeID)
            {
                if (m_iFollowee != pFolloweeID)
                {
                    m_iFollowee = pFolloweeID;

                    if (m_iFollowee < 0)
                    {
                        Core.InputManager.SetDefaultInteraction();
                    }
                }
            }

            this.m_oSession.Invalidate();
        }

        private void OnFollowRequested(int pAttendeeID)
        {
            ISessionAttendee sa = this.FindSessionAttendee(pAttendeeID);
            if (sa != null)
            {
                string strQ = string.Format(Resources.StrFollowRequestQuestion, sa.Name);
                var dialog = new Mirilix.Framework.Dialogs.DialogQuestion();
                dialog.SetupQuestion(Resources.StrFollowUser, strQ, Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);

                // The question is shown only when the requester is not already being followed.
                if (m_iFollowee != pAttendeeID && dialog.ShowDialog(Revu.Application) == DialogResult.Yes)
                {
                    this.Follow(pAttendeeID);
                }
            }
        }

        private void ViewOnDocumentContextUpdate(DocumentContext pContext, bool pResetScroll)
        {
            // Navigation while following calls DoFollowing, except during tab switches, scroll
            // resets, or the jump Follow itself started (m_bSwitchingViews).
            if (m_iFollowee >= 0 && !Revu.Application.MainWorkspaceContainerControl.IsSwitchingTabs && !pResetScroll && !m_bSwitchingViews)
            {
                this.DoFollowing();
            }
        }

        private void ViewOnDocumentContextSwitch(DocumentContext pContext)
        {
            if (m_iFollowee >= 0 && !Revu.Application.MainWorkspaceContainerControl.IsSwitchingTabs && !m_bSwitchingViews)
            {
                this.DoFollowing();
            }
        }

        private void ViewOnDocumentContextSettled(DocumentContext pContext)
        {
            // Clears the flag set by Follow, so later navigation is again treated as the user's
            // own.
            m_bSwitchingViews = false;
        }
        #endregion // Event Handlers

        /// <summary>
        /// Do the following for the current followee
        /// </summary>
        internal void DoFollowing()
        {
            // When the StudioFollow interaction is current, it is replaced by the default
            // interaction and nothing else happens. Otherwise Follow(-1) is sent to the client, -1
            // being the "no followee" value used by m_iFollowee.
            if (Core.InputManager.CurrentInteraction.Key == "StudioFollow")
            {
                Core.InputManager.SetDefaultInteraction();
                return;
            }

            this.Follow(-1);
        }

        /// <summary>
        /// Start Following User
        /// </summary>
        /// <param name="pFolloweeID">Followee ID</param>
        public void Follow(int pFolloweeID)
        {
            // Set first so the context updates caused by jumping to the followee's position are
            // ignored by the context handlers until the view settles.
            m_bSwitchingViews = true;

            int iNewFolloweeID = 0;
            // The client returns 0 on success and reports the followee it actually accepted. That
            // ID is stored instead of the requested one.
            int iResult = StudioManager.Client.SetFollowee(pFolloweeID, out iNewFolloweeID);

            if (iResult == 0)
            {
                if (m_iFollowee != iNewFolloweeID)
                {
                    m_iFollowee = iNewFolloweeID;

                    // For a non-negative followee, the view jumps to that attendee's last known
                    // document, page and 3D position, and StudioFollow becomes the current
                    // interaction.
                    if (m_iFollowee >= 0)
                    {
                        ISessionAttendee sa = this.FindSessionAttendee(m_iFollowee);
                        if (sa != null)
                        {
                            m_oSession.ProcessPagePosition(sa.DocumentID, sa.PagePosition, sa.ThreeDPosition, true);
                        }

                        Core.InputManager.SetCurrentInteraction("StudioFollow");
                    }
                }
            }
            else
            {
                Core.DoErrorMessage(StudioManager.Client.LastError);
            }

            // The view and the session panel are refreshed whether or not the request succeeded.
            Core.DoViewRefresh();
            m_oSession.Invalidate();
        }

        #region New

        public void RefreshSessionAttendeeList(bool pAlert)
        {
            RefreshSessionAttendeeList(pAlert, null);
        }

        public void RefreshSessionAttendeeList(bool pAlert, Action pCallback)
        {
            // A fetch task that has not started running yet (Created, WaitingForActivation or
            // WaitingToRun) will already pick up the latest state, so this request is dropped.
            if (m_taskRefreshSessionAttendees != null && m_taskRefreshSessionAttendees.Status <= TaskStatus.WaitingToRun)
            {
                return;
            }

            bool bStart = false;

            // The first refresh creates a cold fetch task and starts it only after its
            // continuations are attached. Later refreshes chain a new fetch after the shared
            // StudioContainer chain, so fetches never overlap.
            if (m_taskRefreshSessionAttendees == null)
            {
                m_taskRefreshSessionAttendees = new Task(this.GetSessionAttendees);
                bStart = true;
            }
            else
            {
                m_taskRefreshSessionAttendees = StudioContainer.Instance.RefreshSessionAttendees.ContinueWith(this.ContinueRefreshSessionAttendeeList);
            }

            // The stored chain ends with the parse step and then the optional callback, so the
            // next refresh waits for both to finish.
            StudioContainer.Instance.RefreshSessionAttendees = m_taskRefreshSessionAttendees.ContinueWith(t => this.FinishRefreshSessionAttendeeList(pAlert)).ContinueWith(t =>
            {
                if (pCallback != null)
                {
                    pCallback();
                }
            });

            if (bStart)
            {
                m_taskRefreshSessionAttendees.Start();
            }
        }

        public void GetSessionAttendees()
        {
            m_strAttendees = m_oSession.StudioWebService.GetSessionAttendees(this.m_oSession.SessionID);
        }

        public void FinishRefreshSessionAttendeeList(bool pAlert)
        {
            // Continuations run off the UI thread, so the method re-enters itself through Invoke
            // before touching the list or repainting.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<bool>(FinishRefreshSessionAttendeeList), new object[] { pAlert });
                return;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                doc.XmlResolver = null;
                XmlNode attendees = null;
                // A null or empty result leaves the current list untouched.
                if (!string.IsNullOrEmpty(m_strAttendees))
                {
                    doc.LoadXml(m_strAttendees);
                    attendees = doc.FirstChild;
                }

                if (attendees != null)
                {
                    XmlNodeList nodeList = attendees.SelectNodes("AttendeeNode");

                    if (nodeList != null && nodeList.Count > 0)
                    {
                        // One dictionary is reused for each AttendeeNode. Each child element's
                        // first-child value is stored under the element's name, so
                        // <UserID>42</UserID> gives node["UserID"] = "42". Children with no inner
                        // node are skipped.
                        Dictionary<string, string> node = new Dictionary<string, string>();

                        foreach (XmlNode attendeeNode in nodeList)
                        { // foreach AttendeeNode
                            // A node that fails, including one without UserID, which throws at the
                            // lookup, is reported and skipped so the rest still load.
                            try
                            {
                                node.Clear();
                                foreach (XmlNode node2 in attendeeNode.ChildNodes)
                                {
                                    XmlNode node3 = node2.FirstChild;

                                    if (node3 != null)
                                    {
                                        node[node2.Name] = node3.Value;
                                    }
                                }

                                // Known UserIDs are updated in place and unknown ones are
                                // appended. Attendees absent from the response stay in the list.
                                ISessionAttendee sAttendee = this.FindSessionAttendee(node["UserID"]);

                                if (sAttendee == null)
                                {
                                    sAttendee = new SessionAttendee(this, node, pAlert);
                                    m_oSessionAttendees.Add(sAttendee);
                                }
                                else
                                {
                                    sAttendee.Update(node, pAlert);
                                }

                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex);
                            }
                        }

                        foreach (ISessionAttendee sAttendee in m_oSessionAttendees)
                        {
                            sAttendee.UpdateButtons();
                        }

                        // Sorting uses the attendees' own comparison, and drawing and enumeration
                        // follow the resulting order.
                        m_oSessionAttendees.Sort();
                        m_oSession.Invalidate();
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        #endregion // New

        #region Attendee Handling ////////////////////////////////////////////

        /// <summary>
        /// Finds a session attendee
        /// </summary>
        /// <param name="pID"></param>
        /// <returns></returns>
        public ISessionAttendee FindSessionAttendee(string pID)
        {
            int id;
            // Text that is not an integer returns null instead of throwing.
            if (int.TryParse(pID, out id))
            {
                return this.FindSessionAttendee(id);
            }
            return null;
        }

        /// <summary>
        /// Find an Attendee by the ID
        /// </summary>
        /// <param name="pID">ID</param>
        /// <returns>if found the SessionAttendee object.  Else null.</returns>
        public ISessionAttendee FindSessionAttendee(int pID)
        {
            // Linear scan; the first attendee with the ID is returned.
            foreach (ISessionAttendee sa in m_oSessionAttendees)
            {
                if (sa.UserID == pID)
                {
                    return sa;
                }
            }
            return null;
        }

        /// <summary>
        /// Find an Attendee by the Name
        /// </summary>
        /// <param name="pName">Name</param>
        /// <returns>if found the SessionAttendee object.  Else null.</returns>
        public ISessionAttendee FindSessionAttendeeByName(string pName)
        {
            foreach (ISessionAttendee sa in m_oSessionAttendees)
            {
                // Exact, case-sensitive comparison; the first match wins.
                if (sa.Name == pName)
                {
                    return sa;
                }
            }

            return null;
        }
        #endregion // Attendee Handling

        #region Session Panel Overrides

        public int Draw(Graphics pGraphics, StudioPanel pParent, int pOffset, Rectangle pDrawRect, int pAttendeesScrollOffset, int pAttendeeScrollBarWidth)
        {
            // The caller's transform is saved and restored in finally, together with the clip,
            // because the open list is drawn translated and clipped.
            var transformationMatrix = pGraphics.Transform;
            try
            {
                // work out height
                m_iHeight = m_bOpen ? m_iOpenHeight : StudioClientUtil.TITLE_HEIGHT;

                // title rect
                this.TitleRect = new Rectangle(0, pOffset, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);
                // Title text width leaves room for all but one button. For example, width 300 with
                // 2 buttons and an offset of 24 gives 276.
                int iButtonWidth = pDrawRect.Width - (Math.Max(0, m_oButtons.Count - 1) * ItemButton.BUTTON_H_OFFSET);
                Rectangle rectTitle = new Rectangle(0, pOffset, iButtonWidth, StudioClientUtil.TITLE_HEIGHT);

                // do we need to draw the title
                if (pDrawRect.IntersectsWith(this.TitleRect))
                {
                    DrawingUtil.DrawCollapsibleHeader(pGraphics, pParent.FontBold, Resources.StrAttendees, this.TitleRect, rectTitle, false, !m_bOpen, Alerted && m_oSession.Flash);

                    // Buttons are placed from the right edge leftwards, one BUTTON_H_OFFSET apart
                    // with a scaled 4-pixel margin, and vertically centred in the title.
                    int iHighlightedButtonCount = 1;
                    foreach (var button in m_oButtons)
                    {
                        // Draw button
                        button.Draw(pGraphics, new Point(pDrawRect.Width - (ItemButton.BUTTON_H_OFFSET * iHighlightedButtonCount++) - FormsUtil.ScaleUIHiRes(4), pOffset + ((StudioClientUtil.TITLE_HEIGHT - button.Height) / 2)));
                    }
                }

                if (m_bOpen)
                {
                    // Clips to the area below the title so scrolled rows cannot paint over it.
                    pGraphics.SetClip(new Rectangle(0, TitleRect.Bottom, TitleRect.Width, m_iHeight - TitleRect.Height));

                    // move attendee drawing according to scroll position
                    pGraphics.TranslateTransform(0, -pAttendeesScrollOffset);
                    // The visible rectangle is moved into the translated coordinates and narrowed
                    // by the scroll bar width. Each attendee returns the height it used, which
                    // advances iY.
                    pDrawRect = new Rectangle(pDrawRect.X, pOffset + pAttendeesScrollOffset, pDrawRect.Width - pAttendeeScrollBarWidth, m_iOpenHeight);

                    // Draw the users list
                    int iY = pOffset + StudioClientUtil.TITLE_HEIGHT;
                    foreach (ISessionAttendee attendee in m_oSessionAttendees)
                    {
                        iY += attendee.Draw(pGraphics, pParent.Font, pParent.FontBold, iY, StudioClientUtil.ROW_HEIGHT, pDrawRect);
                    }
                }
                else
                {
                    foreach (ISessionAttendee attendee in m_oSessionAttendees)
                    {
                        // A closed section still tells each attendee that it was not drawn.
                        attendee.NoDraw();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                pGraphics.ResetClip();
                pGraphics.Transform = transformationMatrix;
            }

            // Any exception while painting is swallowed above; the section's height is returned so
            // the caller can place the next section.
            return this.Height;
        }

        /// <summary>
        /// Mouse Down handling
        /// </summary>
        /// <param name="pParent">Parent Panel</param>
        /// <param name="pEventArgs">Mouse eventargs</param>
        /// <param name="pHScrollOffset">Horizontal scroll offset</param>
        internal void SessionPanelOnMouseDown(StudioPanel pParent, MouseEventArgs pEventArgs, int pHScrollOffset)
        {
            // Clicks outside this section's vertical range are ignored. A button that handles the
            // click ends processing before the title or rows are tested.
            if (!this.OverMouseSection(pEventArgs.Y))
                return;

            // Check Buttons first
            for (int i = 0; i < m_oButtons.Count; i++)
            {
                if (m_oButtons[i].Click(pParent, pEventArgs, 0))
                {
                    return;
                }
            }

            Point pt = pEventArgs.Location;

            if (this.TitleRect.Contains(pt))
            {
                switch (pEventArgs.Button)
                {
                    case MouseButtons.Left:
                        {
                            // A left click on the title toggles the section; a right click on the
                            // title is consumed without action.
                            m_bOpen = !m_bOpen;
                            pParent.Invalidate();
                            return;
                        }
                    case MouseButtons.Right:
                        return;
                }
            }

            // Rows receive the click only while the section is open, and the first row that
            // handles it stops the loop.
            if (m_oSessionAttendees != null && m_bOpen == true)
            {
                foreach (ISessionAttendee sAttendee in m_oSessionAttendees)
                {
                    // check on the mouse up, so if the context menu is up.
                    if (sAttendee.CheckMouseUp(pParent, pEventArgs, pHScrollOffset))
                    {
                        pParent.Invalidate();
                        return;
                    }
                }
            }
        }

        internal bool MouseOnSizer(Point pMousePosition)
        {
            // The attendees come first and are never resized by dragging their title.
            return false;
        }

        internal void SessionPanelOnMouseMove(StudioPanel pParent, MouseEventArgs pEventArgs, int pHScrollOffset)
        {
            // do not pass move checks if the context menu is up
            if (m_oContextMenu != null)
                return;

            bool invalidate = false;

            // Only work over the visual part of the panel.
            Point pt = pEventArgs.Location;

            // Outside the section, a point that can hit nothing is used, so title and button hover
            // states are still cleared.
            if (!this.OverMouseSection(pEventArgs.Y))
                pt = new Point(-10, int.MinValue);

            bool overTitle = this.TitleRect.Contains(pt);
            // The parent is told about selection only when the title hover state changes.
            if (overTitle != m_bSelected)
            {
                m_bSelected = overTitle;
                invalidate = true;

                ((IItemPreviewContainer)pParent).SelectionChanged(this, m_bSelected);
            }

            foreach (ItemButton button in this.m_oButtons)
            {
                if (button.CheckOverChanged(pParent, pt))
                    invalidate = true;
            }

            if (m_oSessionAttendees != null && m_bOpen == true)
            {
                foreach (ISessionAttendee sAttendee in m_oSessionAttendees)
                {
                    if (sAttendee.CheckMouseOverChanged(pParent, pEventArgs.Location, pHScrollOffset))
                        invalidate = true;
                }
            }

            // Repaints once, after all hover checks, if any state changed.
            if (invalidate)
                pParent.Invalidate();

        }

        internal bool SessionPanelOverMouse(Point pPoint)
        {
            return false;
        }

        internal void SessionPanelOnMouseHover(StudioPanel pParent, System.EventArgs pEventArgs, Point pPoint, int pHScrollOffset)
        {
            if (!this.OverMouseSection(pPoint.Y))
                return;

            Point pt;
            bool entered = false;

            {
                Rectangle rectTitle = this.TitleRect;
                pt = new Point(rectTitle.Width, TitleRect.Top);

                entered = false;
                foreach (ItemButton button in this.m_oButtons)
                {
                    // entered records whether any button showed a tooltip and is passed to the
                    // rows.
                    entered |= button.ShowToolTip(pParent, pPoint, pt);
                }
            }

            if (m_bOpen && m_oSessionAttendees != null)
            {
                foreach (ISessionAttendee sAttendee in m_oSessionAttendees)
                {
                    sAttendee.ShowToolTip(pParent, pPoint, pHScrollOffset, entered);
                }
            }
        }
        #endregion // Session Panel Overrides

        #region Session Attendees
        private void OpenInviteDialog(object pSender, MouseEventArgs pEventArgs, int pHScrollOffset)
        {
            DialogInvite dialogInvite = new DialogInvite();
            // The success message appears only when the dialog initialises, is confirmed with OK
            // and reports that e-mails were sent.
            if(dialogInvite.InitializeLocal() && dialogInvite.ShowDialog(Revu.Application) == DialogResult.OK && dialogInvite.EmailsSent)
                Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg, Resources.StrStudioInvitationSucessesMessage, "SessionInviteSuccess");
        }


        private void OpenSessionAccessControlDialog(object pSender, MouseEventArgs pEventArgs, int pHScrollOffset)
        {
            DialogAttendeeAccess.ShowAttendeeAccess(m_oSession);
            // The list is refreshed without alert after the access dialog closes.
            this.RefreshSessionAttendeeList(false);
        }
        #endregion

        #region IEnumerable Members
        public IEnumerator<ISessionAttendee> GetEnumerator()
        {
            // Yields attendees in the current list order, which is the sorted order after each
            // refresh.
            for (int i = 0; i < this.m_oSessionAttendees.Count; i++)
            {
                yield return this.m_oSessionAttendees[i];
            }
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < this.m_oSessionAttendees.Count; i++)
            {
                yield return this.m_oSessionAttendees[i];
            }
        }

        #endregion

        /// <summary>
        /// Continuation body for chained refreshes: fetches again once the previous chain has
        /// completed, whatever its outcome.
        /// </summary>
        private void ContinueRefreshSessionAttendeeList(Task t)
        {
            this.GetSessionAttendees();
        }
    }
}
