/*
 * Represents one Studio session as a row in a recent-items list: it loads its fields from a string
 * dictionary of server data, draws an icon, the name and the ID, and offers opening, copying,
 * finalizing or forgetting the session. Days until expiration drive the icon colour and the extra
 * line in FullPath. Opening goes through lme, which asks to renew an inactive session and then
 * shows or joins it through the Studio tab's panel. FinalizeSession calls lme first, so finalizing
 * needs the session to be active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio
{
	using SessionType = Mirilix.Studio.Client.SessionType;
	using static Mirilix.Framework.Redline;
	public class SessionItem : RecentItem
	{
		public static Image ICON_SESSION_Y;

		public static Image ICON_SESSION_O;

		public static Image ICON_SESSION_R;

		public static Image ICON_SESSION_YI;

		public static Image ICON_SESSION_OI;

		public static Image ICON_SESSION_RI;

		private string sessionId;

		private string sessionName;

		private string userName;

		private bool isOwner;

		private DateTime lastConnected;

		private DateTime lastActivity;

		private DateTime expirationDate;

		private int status;

		private int indentation;

		public override string Name => sessionName + " - " + sessionId;

		public override string Path => sessionName + " - " + sessionId;

		/// <summary>
		/// Only the owner's sessions can report Archived; a joined session stays Joined even when
		/// its status is 2.
		/// </summary>
		public SessionType SessionType
		{
			get
			{
				if (MySession)
				{
					if (Archived)
					{
						return SessionType.Archived;
					}
					return SessionType.Created;
				}
				return SessionType.Joined;
			}
		}

		/// <summary>
		/// A second line is added when the session is archived, or when it has 3 or fewer days
		/// left. For example, 2 days left gives the plural day word and 1 day gives the singular.
		/// Zero and negative counts also take the singular.
		/// </summary>
		public override string FullPath
		{
			get
			{
				int daysLeft = DaysLeft;
				if (Archived)
				{
					string inactiveText = Path + "\r\n" + Resources.StrInactive;
					if (daysLeft > 1)
					{
						return string.Format("{0}\r\n{1}", inactiveText, string.Format(Resources.StrSessionWillBeDeleteIn, daysLeft, Resources.StrDays));
					}
					return string.Format("{0}\r\n{1}", inactiveText, string.Format(Resources.StrSessionWillBeDeleteIn, daysLeft, Resources.StrDay));
				}
				if (daysLeft <= 3)
				{
					if (daysLeft > 1)
					{
						return string.Format("{0}\r\n{1}", Path, string.Format(Resources.StrSessionWillBeMarkedInactiveIn, daysLeft, Resources.StrDays));
					}
					return string.Format("{0}\r\n{1}", Path, string.Format(Resources.StrSessionWillBeMarkedInactiveIn, daysLeft, Resources.StrDay));
				}
				return Path;
			}
		}

		public int DaysLeft
		{
			get
			{
				// The expiration ticks carry no time zone but are compared against UtcNow. A
				// missing expiration parses to DateTime.MinValue, which gives a large negative
				// count.
				TimeSpan timeSpan = expirationDate - DateTime.UtcNow;
				// Ceiling rounds a partial day up: 2.1 days gives 3, and -0.5 gives 0.
				return (int)Math.Ceiling(timeSpan.TotalDays);
			}
		}

		public string SessionID => sessionId;

		public string UserName => userName;

		public bool MySession => isOwner;

		public DateTime DateLastConnected => lastConnected;

		public DateTime DateLastActivity => lastActivity;

		public DateTime DateExperation => expirationDate;

		/// <summary>
		/// Status 2 is the only value treated as archived or inactive; unparsed or missing status
		/// is 0.
		/// </summary>
		public bool Archived => status == 2;

		public bool IsActive
		{
			get
			{
				// Matches by ID against the client's current session, so a copy made by CreateCopy
				// also counts as active.
				if (StudioManager.Client.InSession)
				{
					return StudioManager.Client.ActiveSession.SessionID == SessionID;
				}
				return false;
			}
		}

		static SessionItem()
		{
			ICON_SESSION_Y = Resources.studio_session;
			ICON_SESSION_O = Resources.studio_session_orange;
			ICON_SESSION_R = Resources.studio_session_red;
			ICON_SESSION_YI = Resources.studio_session_inactive;
			ICON_SESSION_OI = Resources.studio_session_inactive_orange;
			ICON_SESSION_RI = Resources.studio_session_inactive_red;
		}

		/// <summary>
		/// Rebuilds the item through the same dictionary keys that UpdateFromData reads, with dates
		/// as raw tick strings so the values come back unchanged. The copy is indented by 26
		/// pixels.
		/// </summary>
		public static SessionItem CreateCopy(SessionItem pSessionItem)
		{
			Dictionary<string, string> pData = new Dictionary<string, string>
			{
				{ "Name", pSessionItem.sessionName },
				{ "PublicID", pSessionItem.sessionId },
				{
					"Owner",
					pSessionItem.isOwner ? "1" : "0"
				},
				{
					"LastConnected",
					pSessionItem.lastConnected.Ticks.ToString()
				},
				{ "AttendeeName", pSessionItem.userName },
				{
					"LastActivity",
					pSessionItem.lastActivity.Ticks.ToString()
				},
				{
					"Status",
					pSessionItem.status.ToString()
				},
				{
					"ExpirationDate",
					pSessionItem.expirationDate.Ticks.ToString()
				}
			};
			return new SessionItem(pData)
			{
				Indentation = 26
			};
		}

		/// <summary>
		/// The base receives null; all state comes from the dictionary.
		/// </summary>
		public SessionItem(Dictionary<string, string> pData)
			: base(null)
		{
			UpdateFromData(pData);
		}

		/// <summary>
		/// PublicID, Name, Owner and AttendeeName must be present, or the indexer throws
		/// KeyNotFoundException. Dates and status are optional, and missing or unparsable values
		/// become 0.
		/// </summary>
		public void UpdateFromData(Dictionary<string, string> pData)
		{
			long ticks = 0L;
			sessionId = pData["PublicID"];
			sessionName = pData["Name"];
			isOwner = pData["Owner"] == "1";
			userName = pData["AttendeeName"];
			if (pData.TryGetValue("LastConnected", out string value))
			{
				long.TryParse(value, out ticks);
			}
			lastConnected = new DateTime(ticks);
			// The reset is needed because a missing key would otherwise reuse the previous date's
			// ticks.
			ticks = 0L;
			if (pData.TryGetValue("LastActivity", out value))
			{
				long.TryParse(value, out ticks);
			}
			lastActivity = new DateTime(ticks);
			ticks = 0L;
			if (pData.TryGetValue("ExpirationDate", out value))
			{
				long.TryParse(value, out ticks);
			}
			expirationDate = new DateTime(ticks);
			status = 0;
			if (pData.TryGetValue("Status", out string value2))
			{
				int.TryParse(value2, out status);
			}
		}

		/// <summary>
		/// Thresholds use integer division of the limits: archived sessions measure against the
		/// delete limit, others against the inactive limit. If the limit were 30, 7 or fewer days
		/// gives red, 15 or fewer orange, and more stays the default colour.
		/// </summary>
		private Image GetSessionIcon()
		{
			int daysLeft = DaysLeft;
			if (Archived)
			{
				if (daysLeft <= StudioClientUtil.DELETE_SESSION_DAYS_LIMIT / 4)
				{
					return ICON_SESSION_RI;
				}
				if (daysLeft <= StudioClientUtil.DELETE_SESSION_DAYS_LIMIT / 2)
				{
					return ICON_SESSION_OI;
				}
				return ICON_SESSION_YI;
			}
			if (daysLeft <= StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT / 4)
			{
				return ICON_SESSION_R;
			}
			if (daysLeft <= StudioClientUtil.INACTIVE_SESSION_DAYS_LIMIT / 2)
			{
				return ICON_SESSION_O;
			}
			return ICON_SESSION_Y;
		}

		public int Indentation
		{
			get
			{
				return indentation;
			}
			set
			{
				indentation = value;
			}
		}

		public override int Draw(Graphics pGraphics, Font pFont, Font pBoldFont, int pOffset, int pRowHeight, Rectangle pDrawRect)
		{
			// The bounds are stored even for rows outside the draw rectangle, so hit testing and
			// the context menu position stay valid. The row height is returned either way, so the
			// caller can advance its offset.
			m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
			if (pDrawRect.IntersectsWith(m_rBounds))
			{
				Color foreColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				if (m_bMouseOver || ContextMenuVisible)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, m_rBounds);
					foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				else if (m_bSelected)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, m_rBounds);
					foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				// For example, at an unscaled width of 200, extraWidth is 50, capped to 20, and
				// the ID column is 90 wide. The ID box then starts at 200 - 90 + 20 - 24 = 106. At
				// widths of 180 or less, the ID column has zero width.
				int idColumnWidth = 0;
				int extraWidth = 0;
				if (pDrawRect.Width < FormsUtil.ScaleUIHiRes(250))
				{
					extraWidth = FormsUtil.ScaleUIHiRes(250) - pDrawRect.Width;
				}
				if (extraWidth > FormsUtil.ScaleUIHiRes(20))
				{
					extraWidth = FormsUtil.ScaleUIHiRes(20);
				}
				if (pDrawRect.Width > FormsUtil.ScaleUIHiRes(180))
				{
					idColumnWidth = FormsUtil.ScaleUIHiRes(90);
				}
				Image image = GetSessionIcon();
				Size imageScalingSize = FormsUtil.ImageScalingSize;
				Rectangle r = new Rectangle(FILE_INDENT + imageScalingSize.Width + FormsUtil.ScaleUIHiRes(4), pOffset, pDrawRect.Width - FILE_INDENT - FormsUtil.ScaleUIHiRes(4) - imageScalingSize.Width - FormsUtil.ScaleUIHiRes(24) - idColumnWidth + extraWidth, pRowHeight);
				// Indentation shifts both the text and the icon, which lets copied items appear
				// nested.
				r.Offset(Indentation, 0);
				Rectangle rectangle = new Rectangle(new Point(FILE_INDENT, pOffset + (pRowHeight - imageScalingSize.Height) / 2), imageScalingSize);
				rectangle.Offset(Indentation, 0);
				Font font = pFont;
				if (IsActive)
				{
					// The bold Font is created on every draw of the active item and disposed once
					// both texts are drawn.
					font = new Font(font, FontStyle.Bold);
				}
				pGraphics.DrawImage(image, rectangle);
				TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
				TextRenderer.DrawText(pGraphics, sessionName, font, r, foreColor, flags);
				r = new Rectangle(pDrawRect.Width - idColumnWidth + extraWidth - FormsUtil.ScaleUIHiRes(24), pOffset, idColumnWidth, pRowHeight);
				flags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
				TextRenderer.DrawText(pGraphics, sessionId, font, r, foreColor, flags);
				if (font != pFont)
				{
					font.Dispose();
				}
				if (m_oButtons != null)
				{
					// Buttons are laid out from the right edge, each one BUTTON_H_OFFSET further
					// left. When they are hidden, the first button is unchecked so it does not
					// stay pressed.
					if (m_bMouseOver || m_oContextMenu != null)
					{
						for (int i = 0; i < m_oButtons.Count; i++)
						{
							m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
						}
					}
					else if (m_oButtons.Count > 0)
					{
						m_oButtons[0].Checked = false;
					}
				}
			}
			return pRowHeight;
		}

		/// <summary>
		/// Any exception from the dialog, showing or joining is reported as an error message
		/// instead of propagating to the mouse or menu handler.
		/// </summary>
		internal void lme()
		{
			try
			{
				// Declining renewal of an inactive session aborts before any join is attempted.
				if (status == 2)
				{
					Mirilix.Framework.Dialogs.DialogQuestion dialogQuestion = new Mirilix.Framework.Dialogs.DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrInactiveSession, Resources.StrSessionIsInactiveRenewQuestion, Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
					if (dialogQuestion.ShowDialog(Core.ParentControl) != DialogResult.Yes)
					{
						return;
					}
				}
				if (IsActive)
				{
					(Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.ShowSessionPanel();
				}
				else
				{
					(Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.JoinSession(this);
				}
			}
			catch (Exception ex)
			{
				Core.DoErrorMessage(ex.Message);
			}
		}

		protected override void OnMouseSelect(object sender, MouseEventArgs e)
		{
			lme();
		}

		/// <summary>
		/// Owners get the invite text; others get the bare ID. Outside reader mode, a separator is
		/// added only when a finalize or remove item follows it. Finalize is for owners, and remove
		/// is for non-owners when forgetting is enabled.
		/// </summary>
		public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
		{
			List<ToolStripItem> list = new List<ToolStripItem>();
			list.Add(new ToolStripMenuItem(Resources.StrOpenSession, GetSessionIcon(), MenuItemOpenSession));
			if (isOwner)
			{
				list.Add(new ToolStripMenuItem(Resources.StrCopySessionInvite, null, CopySessionInvite));
			}
			else
			{
				list.Add(new ToolStripMenuItem(Resources.StrCopySessionID, null, CopySessionId));
			}
			if (!Revu.Application.Reader)
			{
				if (isOwner || StudioClientUtil.ForgettingEnabled)
				{
					list.Add(new ToolStripSeparator());
				}
				if (isOwner)
				{
					list.Add(new ToolStripMenuItem(Resources.StrFinalizeSession, null, FinalizeSession));
				}
				else if (StudioClientUtil.ForgettingEnabled)
				{
					list.Add(new ToolStripMenuItem(Resources.StrRemoveFromList, null, RemoveFromList));
				}
			}
			m_oContextMenu = FormsUtil.BuildContextMenu();
			m_oContextMenu.Items.AddRange(list.ToArray());
			ColorUtil.UpdateContextMenu(m_oContextMenu);
			Control control = sender as Control;
			m_oContextMenu.Closed += internal_ContextMenu_Closed;
			// The menu opens at the row's bottom edge, corrected by the scroll offset into control
			// coordinates.
			m_oContextMenu.Show(control, new Point(FILE_INDENT - 2, m_rBounds.Bottom - pScrollOffset));
		}

		protected void MenuItemOpenSession(object sender, EventArgs e)
		{
			lme();
		}

		private void CopySessionInvite(object a, EventArgs b)
		{
			IStudioClient studioClient = StudioManager.Client;
			// The email is appended in parentheses only when the client allows showing it and it
			// is non-empty.
			string emailSuffix = (studioClient.ShowEmail ? StudioManager.Credentials.Email : string.Empty);
			if (!string.IsNullOrEmpty(emailSuffix))
			{
				emailSuffix = " (" + emailSuffix + ")";
			}
			string joinUrl = "https://" + DradeZa.APreferences.Keg.StudioURL + "/join.html?ID=" + sessionId;
			string message = string.Format(Resources.StrStudioSessionInviteMessage, userName, emailSuffix, sessionName, sessionId, joinUrl);
			Clipboard.SetText(message);
		}

		private void CopySessionId(object a, EventArgs b)
		{
			Clipboard.SetText(sessionId);
		}

		private void RemoveFromList(object a, EventArgs b)
		{
			// The last argument keys the dialog so a "don't show again" choice is remembered. Only
			// OK removes the session.
			DialogResult dialogResult = Core.DialogShowAgainManager.ShowDialog(Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK_Cancel, Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn, string.Format(Resources.StrAreYouSureYouWantToRemoveX, sessionName), "StudioRemoveFromList");
			if (dialogResult == DialogResult.OK)
			{
				(Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.ForgetSession(this);
			}
		}

		private void FinalizeSession(object a, EventArgs b)
		{
			// The session is opened or joined first, and then finalized through the Studio panel.
			// When it did not become the active one (renewal declined or join failed), nothing is
			// finalized.
			lme();
			if (!IsActive)
			{
				return;
			}
			(Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.FinalizeSession();
		}

		/// <summary>
		/// The handler detaches itself, records the close time, clears the menu reference so Draw
		/// stops showing the buttons, and resets the first button. It then refreshes the File
		/// Manager tab to repaint the row.
		/// </summary>
		private void internal_ContextMenu_Closed(object a, ToolStripDropDownClosedEventArgs b)
		{
			if (m_oContextMenu != null)
			{
				m_oContextMenu.Closed -= internal_ContextMenu_Closed;
			}
			m_oContextMenuClosed = DateTime.Now;
			m_oContextMenu = null;
			if (m_oButtons != null && m_oButtons.Count > 0)
			{
				m_oButtons[0].Checked = false;
				m_oButtons[0].CheckOverChanged((IItemPreviewContainer)null, Point.Empty);
			}
			Core.DockTabs["File Manager"].Refresh();
		}
	}
}
