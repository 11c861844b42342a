/*
 * Represents one Studio session as a row in a recent-items list, filled either from a SessionNode
 * or from a string dictionary whose keys match those CreateCopy writes. Expiry state comes from
 * the stored expiration date: DaysLeft feeds the tooltip-style FullPath text, the icon choice in
 * GetIcon and the badge-free or badged row painted by Draw. Clicks and context-menu entries all go
 * through OpenOrJoinSession or the StudioPanel of the "Studio" dock tab, and state is read from
 * the shared StudioManager client. ShowContextMenu stores the menu in m_oContextMenu, and
 * ContextMenuClosedCB clears it again, so Draw's hover and button logic depends on that pairing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;
    using SessionStatus = Mirilix.Studio.Client.SDK.Sessions.StudioSessionInfo.SessionStatus;

    public class SessionItem : RecentItem
    {
        /// <summary>
        /// Shared row icons: the plain, orange and red set is used for open sessions and the
        /// inactive set for archived ones, chosen by GetIcon from how close the expiration date is.
        /// </summary>
        public static Image ICON_SESSION_Y = Resources.studio_sessions;
        public static Image ICON_SESSION_O = Resources.studio_session_orange;
        public static Image ICON_SESSION_R = Resources.studio_session_red;
        public static Image ICON_SESSION_YI = Resources.studio_session_inactive;
        public static Image ICON_SESSION_OI = Resources.studio_session_inactive_orange;
        public static Image ICON_SESSION_RI = Resources.studio_session_inactive_red;

        private string m_sSessionID;
        private string m_sSessionName;
        private string m_sAttendeeName;
        private bool m_bMySession;
        private DateTime m_tmLastConnected;
        private DateTime m_tmLastActivity;
        private DateTime m_tmExperationDate;
        /// <summary>
        /// Raw status value compared against SessionStatus members; Archived is the only status
        /// this class tests for.
        /// </summary>
        private int m_iStatus;

        /// <summary>
        /// Horizontal pixel shift applied to both the icon and the text rectangles in Draw.
        /// </summary>
        private int m_nIndentation;

        /// <summary>
        /// Number shown in the red badge over the icon; zero hides the badge.
        /// </summary>
        private int m_nUnreadAlertCount;

        public override string Name
        {
            // Name and Path return the same "name - id" text, so two sessions with the same name
            // still differ by ID.
            get { return m_sSessionName + " - " + m_sSessionID; }
        }

        public override string Path
        {
            get { return m_sSessionName + " - " + m_sSessionID; }
        }

        public SessionType SessionType
        {
            get
            {
                // Owned sessions are split into open and finalized by archive status; any session
                // not owned is grouped as a favorite, whatever its status.
                if (MySession)
                    return Archived ? SessionType.MyFinalizedSessions : SessionType.MyOpenSessions;
                else
                    return SessionType.Favorites;
            }
        }

        public override string FullPath
        {
            get
            {
                // DaysLeft is read once so every branch formats the same value even if the clock
                // crosses a day boundary mid-call.
                int daysleft = DaysLeft;
                if (Archived)
                {
                    string s = Path + "\r\n" + Resources.StrInactive;
                    // Only values above 1 take the plural word, so 1, 0 and negative counts all
                    // use the singular form.
                    if (daysleft > 1)
                    {
                        s = string.Format("{0}\r\n{1}", s,
                                          string.Format(Resources.StrSessionWillBeDeleteIn, daysleft, Resources.StrDays));
                    }
                    else
                    {
                        s = string.Format("{0}\r\n{1}", s,
                                          string.Format(Resources.StrSessionWillBeDeleteIn, daysleft, Resources.StrDay));
                    }
                    return s;
                }
                else if (daysleft <= 3)
                {
                    // Open sessions warn only in their last three days; with 5 days left FullPath
                    // is just Path.
                    if (daysleft > 1)
                    {
                        return string.Format("{0}\r\n{1}", Path,
                                             string.Format(Resources.StrSessionWillBeMarkedInactiveIn, daysleft, Resources.StrDays));
                    }
                    else
                    {
                        return string.Format("{0}\r\n{1}", Path,
                                             string.Format(Resources.StrSessionWillBeMarkedInactiveIn, daysleft, Resources.StrDay));
                    }
                }
                else
                {
                    return Path;
                }
            }
        }

        public int DaysLeft
        {
            get
            {
                // UtcNow is used, so the expiration ticks are treated as UTC; a default DateTime
                // (no expiration ever set) gives a large negative result.
                TimeSpan timeSpan = m_tmExperationDate - DateTime.UtcNow;
                // Rounds partial days up: 2.1 days left gives 3, 0.4 gives 1, and anything from
                // just past expiry down to -0.99 gives 0.
                int daysLeft = (int)Math.Ceiling(timeSpan.TotalDays);

                return daysLeft;
            }
        }

        public string SessionID
        {
            get { return m_sSessionID; }
        }

        public string UserName
        {
            get { return m_sAttendeeName; }
        }

        public bool MySession
        {
            get { return m_bMySession; }
        }

        public DateTime DateLastConnected
        {
            get { return m_tmLastConnected; }
        }

        public DateTime DateLastActivity
        {
            get { return m_tmLastActivity; }
        }

        public DateTime DateExperation
        {
            get { return m_tmExperationDate; }
        }

        public bool Archived
        {
            // Status values other than Archived all count as not archived.
            get { return m_iStatus == (int)SessionStatus.Archived; }
        }

        public bool IsActive
        {
            get
            {
                // True only while the client is in a session whose ID equals this row's ID, so a
                // freshly created copy of this item is active exactly when the original is.
                return StudioManager.Client.InSession && StudioManager.Client.ActiveSession.SessionID == this.SessionID;
            }
        }

        public static SessionItem CreateCopy(SessionItem pSessionItem)
        {
            // Copies by writing every field into the same dictionary format the dictionary
            // constructor reads, with dates as tick strings so they round-trip exactly.
            // UnreadAlertCount is not carried over and the copy's Indentation is set to 26 instead
            // of the source's value.
            return new SessionItem(
                new Dictionary<string, string>
                {
                    {"Name", pSessionItem.m_sSessionName},
                    {"PublicID", pSessionItem.m_sSessionID},
                    {"Owner", pSessionItem.m_bMySession ? "1":"0"},
                    {"LastConnected", pSessionItem.m_tmLastConnected.Ticks.ToString()},
                    {"AttendeeName", pSessionItem.m_sAttendeeName},
                    {"LastActivity", pSessionItem.m_tmLastActivity.Ticks.ToString()},
                    {"Status", pSessionItem.m_iStatus.ToString()},
                    {"ExpirationDate", pSessionItem.m_tmExperationDate.Ticks.ToString()},
                })
            {
                Indentation = 26
            };
        }
        public SessionItem(SessionNode pData)
            : base(null)
        {
            // Both constructors pass null to the base and rely entirely on UpdateFromData to fill
            // the fields.
            this.UpdateFromData(pData);
        }

        public SessionItem(Dictionary<string, string> pData)
            : base(null)
        {
            this.UpdateFromData(pData);
        }

        public void UpdateFromData(SessionNode pData)
        {
            m_sSessionID = pData.PublicID;
            m_sSessionName = pData.Name;
            // Only an Owner value of exactly 1 marks the session as owned.
            m_bMySession = pData.Owner == 1 ? true : false;
            m_sAttendeeName = pData.AttendeeName;
            m_tmLastConnected = new DateTime(pData.LastConnected);
            m_tmLastActivity = new DateTime(pData.LastActivity);
            // Without an expiration value the previous date is kept; on first construction that is
            // the default DateTime.
            if (pData.ExpirationDate.HasValue)
            {
                m_tmExperationDate = new DateTime(pData.ExpirationDate.Value);
            }
            m_iStatus = pData.Status;
        }

        public void UpdateFromData(Dictionary<string, string> pData)
        {
            // These four keys are read with the indexer, so a dictionary missing any of them
            // throws KeyNotFoundException.
            m_sSessionID = pData["PublicID"];
            m_sSessionName = pData["Name"];
            m_bMySession = pData["Owner"] == "1" ? true : false;
            m_sAttendeeName = pData["AttendeeName"];

            // Each date key is optional: a missing key or unparsable text leaves 0 ticks, which is
            // DateTime.MinValue.
            long value = 0L;
            string sValue;
            if (pData.TryGetValue("LastConnected", out sValue))
                long.TryParse(sValue, out value);
            m_tmLastConnected = new DateTime(value);

            // value is reset before each lookup so a missing key cannot inherit the previous
            // date's ticks.
            value = 0L;
            if (pData.TryGetValue("LastActivity", out sValue))
                long.TryParse(sValue, out value);
            m_tmLastActivity = new DateTime(value);

            value = 0L;
            if (pData.TryGetValue("ExpirationDate", out sValue))
                long.TryParse(sValue, out value);
            m_tmExperationDate = new DateTime(value);

            // A missing Status key falls back to Active, but a present value that fails to parse
            // makes int.TryParse write 0 into m_iStatus.
            m_iStatus = (int)SessionStatus.Active;
            if (pData.TryGetValue("Status", out sValue))
                int.TryParse(sValue, out m_iStatus);
        }

        private Image GetIcon()
        {
            int daysleft = DaysLeft;
            if (Archived)
            {
                // Thresholds use integer division of the limit; for a limit of 20, 5 or fewer days
                // gives red, 6 to 10 orange and more than 10 the default icon.
                if (daysleft <= StudioClientUtil.DELETE_SESSION_DAYS_LIMIT / 4)
                    return ICON_SESSION_RI;
                else if (daysleft <= StudioClientUtil.DELETE_SESSION_DAYS_LIMIT / 2)
                    return ICON_SESSION_OI;
                else
                    return ICON_SESSION_YI;
            }
            else
            {
                // Open sessions use the same quarter and half split, measured against the inactive
                // limit.
                if (daysleft <= StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT / 4)
                    return ICON_SESSION_R;
                else if (daysleft <= StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT / 2)
                    return ICON_SESSION_O;
                else
                    return ICON_SESSION_Y;
            }
        }

        public int Indentation
        {
            get
            {
                return m_nIndentation;
            }
            set
            {
                m_nIndentation = value;
            }
        }

        public int UnreadAlertCount
        {
            get
            {
                return m_nUnreadAlertCount;
            }
            set
            {
                m_nUnreadAlertCount = value;
            }
        }

        #region Helpers

        /// <summary>
        /// Fills a rounded rectangle path.
        /// </summary>
        /// <param name="pG">Graphics device.</param>
        /// <param name="pFillBrush">Fill brush.</param>
        /// <param name="pPen">Border pen.</param>
        /// <param name="fX">Left location.</param>
        /// <param name="fY">Top location.</param>
        /// <param name="fWidth">Width.</param>
        /// <param name="fHeight">Height.</param>
        /// <param name="fRadius">Radius of rounded corners.</param>
        internal void CreateRoundedRectPath(Graphics pG, Brush pFillBrush, Pen pPen, float fX, float fY, float fWidth, float fHeight, float fRadius)
        {
            // Traces the outline clockwise from the top edge, adding a quarter arc at each corner
            // (starting at 270, 0, 90 and 180 degrees) before closing the figure.
            GraphicsPath path = new GraphicsPath();
            path.AddLine(fX + fRadius, fY, fX + fWidth - fRadius * 2, fY);
            path.AddArc(fX + fWidth - fRadius * 2, fY, fRadius * 2, fRadius * 2, 270, 90);
            path.AddLine(fX + fWidth, fY + fRadius, fX + fWidth, fY + fHeight - fRadius * 2);
            path.AddArc(fX + fWidth - fRadius * 2, fY + fHeight - fRadius * 2, fRadius * 2, fRadius * 2, 0, 90);
            path.AddLine(fX + fWidth - fRadius * 2, fY + fHeight, fX + fRadius, fY + fHeight);
            path.AddArc(fX, fY + fHeight - fRadius * 2, fRadius * 2, fRadius * 2, 90, 90);
            path.AddLine(fX, fY + fHeight - fRadius * 2, fX, fY + fRadius);
            path.AddArc(fX, fY, fRadius * 2, fRadius * 2, 180, 90);
            path.CloseFigure();

            // Only the fill is drawn; the path is disposed right after so each badge call frees
            // its GDI+ resources.
            pG.FillPath(pFillBrush, path);

            path.Dispose();
        }

        #endregion
        
        /// <summary>
        /// Draw item row.
        /// </summary>
        /// <param name="pGraphics">Graphics device.</param>
        /// <param name="pFont">Font to display.</param>
        /// <param name="pBoldFont">Bold font to display.</param>
        /// <param name="pOffset">Vertical offset for drawing.</param>
        /// <param name="pRowHeight">Height of draw area.</param>
        /// <param name="pDrawRect">Dimensions of the visible area.</param>
        /// <returns>Returns the amount of height it used during drawing.</returns>
        public override int Draw(Graphics pGraphics, Font pFont, Font pBoldFont, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            // Bounds are stored even when the row is off screen, so hit testing and the
            // context-menu position in ShowContextMenu use the latest layout.
            m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
				Color clrText = ColorUtil.BB_COLOR_TABLE.ForeColor;
				// Hover or an open context menu takes priority over selection for the background
				// and text color.
				if (m_bMouseOver || ContextMenuVisible)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, m_rBounds);
					clrText = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				else if (m_bSelected)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, m_rBounds);
					clrText = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}

                int nIndentFix = 0;
                int nSpaceFix = 0;

                // calculate whith that dudes are taking 
                if (pDrawRect.Width < FormsUtil.ScaleUIHiRes(250))
                {
                    // Narrow views below the scaled 250 width give back up to a scaled 20 pixels:
                    // a 240-wide view gets 10, a 200-wide view is capped at 20.
                    nSpaceFix = FormsUtil.ScaleUIHiRes(250) - pDrawRect.Width;
                    if (nSpaceFix > FormsUtil.ScaleUIHiRes(20))
                    {
                        nSpaceFix = FormsUtil.ScaleUIHiRes(20);
                    }
                }

                // Above a scaled 180 width a scaled 90-pixel column on the right is reserved for
                // the session ID; below it that column has zero width.
                if (pDrawRect.Width > FormsUtil.ScaleUIHiRes(180))
                {
                    nIndentFix = FormsUtil.ScaleUIHiRes(90);
                }

                // Drawing the item
                Image pImage = GetIcon();
                Size sImageSize = FormsUtil.ImageScalingSize;
                
                // Text width subtracts the icon, the gaps, a scaled 24-pixel button margin and the
                // ID column, then adds back nSpaceFix. Example at a scale where ScaleUIHiRes
                // returns its input, for a 200-wide view: 200 - FILE_INDENT - 4 - icon width - 24
                // - 90 + 20.
                Rectangle rContentRect = new Rectangle(
                    FILE_INDENT + sImageSize.Width + FormsUtil.ScaleUIHiRes(4),
                    pOffset,
                    pDrawRect.Width - FILE_INDENT - FormsUtil.ScaleUIHiRes(4) - sImageSize.Width - FormsUtil.ScaleUIHiRes(24) - nIndentFix + nSpaceFix,
                    pRowHeight);
                
                rContentRect.Offset(m_nIndentation,0);

                Rectangle rImageRect = new Rectangle(
                    new Point(FILE_INDENT, pOffset + (pRowHeight - sImageSize.Height) / 2), sImageSize);

                rImageRect.Offset(m_nIndentation, 0);

                // Any nonzero alert count swaps in the plain session icon regardless of expiry
                // color and shifts it 2 pixels left to make room for the badge.
                if (m_nUnreadAlertCount != 0)
                {
                    pImage = Resources.studio_sessions;
                    rImageRect.Offset(-2, 0);
                }

                Font pItemFont = pFont;

                IDeviceContext pDeviceContext = pGraphics;
                if (IsActive)
                {
                    // The active session's row is drawn in bold; this font is created per draw and
                    // disposed after the text is drawn.
                    pItemFont = new Font(pItemFont, FontStyle.Bold);
                }

                pGraphics.DrawImage(pImage, rImageRect);

                if (m_nUnreadAlertCount > 0)
                {
                    // Counts of 100 or more are shown as "99+" to keep the badge short.
                    string sText = m_nUnreadAlertCount < 100 ? m_nUnreadAlertCount.ToString() : "99+";
                    var pFont2 = new Font(pItemFont.FontFamily, 6.5F, FontStyle.Bold);

                    // The badge sits 9 pixels right of the icon's left edge and 3 pixels below the
                    // vertical center, sized to the measured text.
                    Point pPoint = new Point(rImageRect.X + 9, pOffset + (pRowHeight - DrawingUtil.MeasureText(pFont2, sText).Height) / 2 + 3);
                    Rectangle pRect = new Rectangle(pPoint, DrawingUtil.MeasureText(pFont2, sText));

                    // Anti-aliasing is turned on only for the badge and the previous mode restored
                    // so the rest of the list keeps its smoothing setting.
                    var pSmoothingMode = pGraphics.SmoothingMode;
                    pGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                    CreateRoundedRectPath(pGraphics, Brushes.Red, ColorUtil.BB_COLOR_TABLE.PenForeColor, pRect.Left, pRect.Top, pRect.Width, pRect.Height, 2);
                    DrawingUtil.DrawText(pGraphics, pFont2, sText, pRect, Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                    pGraphics.SmoothingMode = pSmoothingMode;
                    pFont2.Dispose();
                }

                // Moves the name 11 pixels right of the computed content start without shrinking
                // the width.
                rContentRect.Location = new Point(
                    rContentRect.Location.X + 11,
                    rContentRect.Location.Y
                    );
                
                TextFormatFlags pFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(pDeviceContext, m_sSessionName, pItemFont, rContentRect, clrText, pFormat);

                // Same column reserved by nIndentFix: for the 200-wide example it starts at 200 -
                // 90 + 20 - 24 = 106 and is 90 wide, right-aligned.
                Rectangle rInfoRect = new Rectangle(pDrawRect.Width - nIndentFix + nSpaceFix - FormsUtil.ScaleUIHiRes(24), pOffset,
                    nIndentFix, pRowHeight);
                
                pFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(pGraphics, m_sSessionID, pItemFont, rInfoRect, clrText, pFormat);
                // Only a font created here for the bold case is disposed; the caller's pFont is
                // left alone.
                if (pItemFont != pFont)
                    pItemFont.Dispose();
                
                if (m_oButtons != null)
                {
                    // Buttons are laid out right to left from the row's right edge at
                    // BUTTON_H_OFFSET spacing, and only while hovered or while a context menu
                    // exists.
                    if (m_bMouseOver || m_oContextMenu != null)
                    {
                        for (int i = 0; i < m_oButtons.Count; i++)
                        {
                            m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET,
                                pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
                        }
                    }
                    else if (m_oButtons.Count > 0) // always unchecking the first button
                    {
                        m_oButtons[0].Checked = false;
                    }
                }
            }

            // Full row height is returned even for rows outside the visible area so the caller's
            // offset still advances past them.
            return pRowHeight;
        }

        internal void OpenOrJoinSession()
        {
            try
            {
                // Archived sessions need a Yes on the renewal question; any other answer returns
                // without opening or joining.
                if (m_iStatus == (int)SessionStatus.Archived)
                {
                    DialogQuestion pDlgQuestion = new DialogQuestion();
                    pDlgQuestion.SetupQuestion(Resources.StrInactiveSession, Resources.StrSessionIsInactiveRenewQuestion, DialogQuestion.DialogQuestionEnum.YesNo);
                    if (pDlgQuestion.ShowDialog(Mirilix.Framework.Redline.Core.DMSManager.ParentForm) != DialogResult.Yes)
                    {
                        return;
                    }
                }
                // An already active session only brings up its panel instead of joining again.
                if (IsActive)
                {
                    ((DockTabStudio)Mirilix.Framework.Redline.Core.DockTabs["Studio"]).StudioPanel.ShowSessionPanel();
                }
                else
                {
                    ((DockTabStudio)Mirilix.Framework.Redline.Core.DockTabs["Studio"]).StudioPanel.JoinSession(this);
                }
            }
            catch (Exception ex)
            {
                // Any failure while asking, showing or joining is reported as an error message
                // rather than propagating to the click handler.
                Mirilix.Framework.Redline.Core.DoErrorMessage(ex.Message);
            }
        }

        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            // A mouse select opens or joins the session directly, the same path as the menu's Open
            // entry.
            OpenOrJoinSession();
        }

        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            // Menu order: Open, then a copy entry chosen by ownership, then notifications, then a
            // separator and either Finalize or Remove, each added only when the mode checks allow
            // it.
            items.Add(new ToolStripMenuItem(Resources.StrOpenSession, GetIcon(), MenuItemOpenSession));

            // Owners copy a full invite message; others copy just the session ID.
            if (m_bMySession)
            {
                items.Add(new ToolStripMenuItem(Resources.StrCopySessionInvite, null, MenuItemCopySessionInvite));
            }
            else
            {
                items.Add(new ToolStripMenuItem(Resources.StrCopySessionID, null, menuItemCopySession));
            }

            // DO NOT ADD MENU ITEMS BELOW HERE IF RUNNING WITH REDLINE-SERVER
            if (StudioManager.Client.Mode != StudioClientMode.ServerEvaluation)
            {
                items.Add(new ToolStripMenuItem(Resources.StrManageNotifications, null, menuItemManageNotifications));

                // DO NOT ADD MENU ITEMS BELOW HERE IF RUNNING AS REVU READER
                if (!Revu.Application.Reader)
                {
                    // The separator is added only when one of the two entries below it will
                    // follow.
                    if (m_bMySession || StudioClientUtil.ForgettingEnabled)
                    {
                        items.Add(new ToolStripSeparator());
                    }
                    if (m_bMySession)
                    {
                        items.Add(new ToolStripMenuItem(Resources.StrFinalizeSession, null, MenuItemFinish));
                    }
                    else if (StudioClientUtil.ForgettingEnabled)
                    {
                        items.Add(new ToolStripMenuItem(Resources.StrRemoveFromList, null, MenuItemForget));
                    }
                }
            }
            m_oContextMenu = FormsUtil.BuildContextMenu();

            m_oContextMenu.Items.AddRange(items.ToArray());
            ColorUtil.UpdateContextMenu(m_oContextMenu);
            Control pControl = sender as Control;
            // Subscribed per menu and removed again in ContextMenuClosedCB, so handlers do not
            // pile up across repeated right-clicks.
            m_oContextMenu.Closed += ContextMenuClosedCB;
            // Positioned just under this row's bottom edge, corrected by the list's scroll offset.
            m_oContextMenu.Show(pControl, new Point(FILE_INDENT - 2, m_rBounds.Bottom - pScrollOffset));
        }

        protected void MenuItemOpenSession(object sender, EventArgs e)
        {
            OpenOrJoinSession();
        }

        void MenuItemCopySessionInvite(object sender, EventArgs e)
        {
            IStudioClient iClient = StudioManager.Client;
            // The email is included in parentheses only when the client allows showing it and it
            // is not empty; otherwise an empty string fills that slot.
            string sUserEmail = iClient.ShowEmail ? StudioManager.Credentials.Email : string.Empty;
            if (!string.IsNullOrEmpty(sUserEmail))
                sUserEmail = String.Concat(" (", sUserEmail, ")");
            
            string sBaseURL = StudioManager.HostnameProvider.RedirectHostname;
            // Invite link is the redirect hostname with the session ID appended as the ID query
            // value.
            string sInviteURL = sBaseURL + "?ID=" + m_sSessionID;

            // Format arguments, in order: attendee name, the optional email, session name, session
            // ID and invite link.
            string sMessage = string.Format(Resources.StrStudioSessionInviteMessage,
                m_sAttendeeName, sUserEmail, m_sSessionName, m_sSessionID, sInviteURL);

            Clipboard.SetText(sMessage);
        }

        void menuItemCopySession(object sender, EventArgs e)
        {
            Clipboard.SetText(m_sSessionID);
        }

        void menuItemManageNotifications(object sender, EventArgs e)
        {
            ((DockTabStudio)Mirilix.Framework.Redline.Core.DockTabs["Studio"]).StudioPanel.ManageSessionNotificaitons(SessionID);
        }

        void MenuItemForget(object sender, EventArgs e)
        {
            // Shown through the show-again manager under the "StudioRemoveFromList" key.
            DialogResult result = Mirilix.Framework.Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.YesNo,
                DialogMessage.DialogMessageEnum.Warning,
                string.Format(Resources.StrAreYouSureYouWantToRemoveX, m_sSessionName),
                "StudioRemoveFromList");

            // The session is removed from the list only when the dialog result equals OK.
            if (result == DialogResult.OK)
                ((DockTabStudio)Mirilix.Framework.Redline.Core.DockTabs["Studio"]).StudioPanel.ForgetSession(this);
        }

        void MenuItemFinish(object sender, EventArgs e)
        {
            // Opening or joining first makes this the active session; finalization is attempted
            // only if it is active afterwards, so a declined renewal or a failed join stops here.
            OpenOrJoinSession();
            if (!IsActive)
                return;
            ((DockTabStudio)Mirilix.Framework.Redline.Core.DockTabs["Studio"]).StudioPanel.TryToFinalizeSession();
        }

        private void ContextMenuClosedCB(object source, ToolStripDropDownClosedEventArgs e)
        {
            // Unsubscribes before clearing the field, so this menu's reference is still available
            // to unhook.
            if (m_oContextMenu != null)
                m_oContextMenu.Closed -= ContextMenuClosedCB;
            
            // Records when the menu closed on the base class's m_oContextMenuClosed field.
            m_oContextMenuClosed = DateTime.Now;
            
            // Clearing the menu ends the hover-style drawing that Draw keeps while a menu exists.
            m_oContextMenu = null;
            
            if (m_oButtons != null && m_oButtons.Count > 0)
            {
                // The first button is unchecked and its preview control cleared so no state from
                // the menu stays visible on the row.
                m_oButtons[0].Checked = false;
                m_oButtons[0].SetItemPreviewControl(null, Point.Empty);
            }
            
            ((Control)Mirilix.Framework.Redline.Core.DockTabs["File Manager"]).Refresh();
        }
    }
}
