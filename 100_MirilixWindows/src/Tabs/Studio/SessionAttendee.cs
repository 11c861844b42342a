/*
 * Represents one participant of a collaborative session as a row in the attendee list. It stores
 * the fields it receives as a string dictionary, draws the row with an icon, a name and location
 * text, and offers hover buttons and a context menu. These let the user follow the attendee, ask
 * others to follow, filter or select their markups, send an email, or, as host, allow or deny
 * access. The constructor sets "unknown" defaults and hands off to Update, which is called again
 * for later changes; SetPagePosition and SetFollowee feed live navigation state, and lookups of
 * other attendees, the session and its documents go through the owning SessionAttendees
 * collection. The static helpers keep a pipe-separated list of custom status messages in
 * preferences, leaving out the built-in statuses.
 */
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	public class SessionAttendee : BaseItem, ISessionAttendee
	{
		/// <summary>
		/// Key in the update dictionary that holds the numeric user ID; it is read only while the
		/// ID is still -1, so the first value that parses fixes the ID.
		/// </summary>
		public const String KEY_ID = "UserID";
		
		/// <summary>
		/// Shared row icons chosen in Draw: the filtered icon wins over the followed icon, which
		/// wins over the plain icon.
		/// </summary>
		public static Image ICON_USER = Resources.studio_attendee;
		public static Image ICON_USER_FOLLOWED = Resources.studio_attendee_follow;
		public static Image ICON_USER_FILTERED = Resources.studio_attendee_filter;

		/// <summary>
		/// -1 means no ID is known yet; Update keeps trying to parse one until it succeeds.
		/// </summary>
		private int m_nUserID;
		/// <summary>
		/// Set when the server marks this entry as the local user ("Self" = "1"); it switches which
		/// buttons and menu items are offered.
		/// </summary>
		private bool m_bMyAttendee;
		private RestrictedStatusEnum m_eRestrictedStatus;
		private string m_strName;
		private string m_strEmail;
		private DateTime m_dtTimestamp;
		private bool m_bOnLine;
		private bool m_bHost;
		private string m_strDocumentID;
		/// <summary>
		/// Raw page position string; SetPagePosition derives m_nPageIndex from it.
		/// </summary>
		private string m_strPagePosition;
		private string m_str3DPosition;
		/// <summary>
		/// Cursor position stored as "x|y" and parsed on demand by CursorPosition.
		/// </summary>
		private string m_strCursorPosition;
		private string m_strStatusMessage;
		/// <summary>
		/// Zero-based page index, -1 when unknown; the location texts show it one-based.
		/// </summary>
		private int m_nPageIndex;
		/// <summary>
		/// User ID of the attendee this one follows, or -1 when not following anyone.
		/// </summary>
		private int m_nFollowee;
		private SessionAttendees m_oSessionAttendees;

		/// <summary>
		/// True for null, empty or any of the three built-in statuses, compared case-insensitively;
		/// such statuses are never stored in the custom cache.
		/// </summary>
		public static bool IsSessionStatusDefault(String pStatus)
		{
			if (String.IsNullOrEmpty(pStatus) || String.Compare(pStatus, Resources.StrFinished, StringComparison.OrdinalIgnoreCase) == 0
				|| String.Compare(pStatus, Resources.StrWaiting, StringComparison.OrdinalIgnoreCase) == 0
				|| String.Compare(pStatus, Resources.StrReviewing, StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			return false;
		}

		public static void UpdateSessionStatusCache(String pStatus)
		{
			// '|' is the separator in the stored preference, so it becomes a space before
			// comparing and storing, e.g. "On|hold" is kept as "On hold".
			pStatus = pStatus.Replace('|', ' ');
			if (IsSessionStatusDefault(pStatus))
				return;

			// Only custom statuses are read, so the defaults are never written back to
			// preferences.
			List<String> statuses = SessionStatusesCache(false, false);
			if (!statuses.Contains(pStatus))
			{
				statuses.Add(pStatus);
				// Sorting gives the stored string a stable order.
				statuses.Sort();

				// Rebuilds the pipe-joined string and skips empty entries, e.g. ["Busy", "Lunch"]
				// becomes "Busy|Lunch".
				String joined = String.Empty;
				foreach (String status in statuses)
				{
					if (!String.IsNullOrEmpty(status))
					{
						if (String.IsNullOrEmpty(joined))
							joined = status;
						else
							joined = joined + "|" + status;
					}
				}

				// Preferences are written only when a new status was added; a status already
				// present leaves the stored value untouched.
				DradeZa.APreferences.Keg.SessionStatuses = joined;
			}
		}

		/// <summary>
		/// Returns a new list on each call: the custom statuses from preferences, optionally merged
		/// with the three defaults and sorted. Only when defaults are included can a "-" separator
		/// and a customize entry be appended after the sort, so pIncludeCustomize has no effect on
		/// its own.
		/// </summary>
		public static List<String> SessionStatusesCache(bool pIncludeDefaults, bool pIncludeCustomize)
		{
			String statuses = DradeZa.APreferences.Keg.SessionStatuses;

			List<String> result = new List<string>();
			if (!String.IsNullOrEmpty(statuses))
				result.AddRange(statuses.Split(new char[] { '|' }));

			if (pIncludeDefaults)
			{
				result.Add(Resources.StrFinished);
				result.Add(Resources.StrWaiting);
				result.Add(Resources.StrReviewing);
				result.Sort();

				if (pIncludeCustomize)
				{
					result.Add("-");
					result.Add(Resources.StrCustomize + "...");
				}
			}
			return result;
		}

		/// <summary>
		/// Counterpart of UpdateSessionStatusCache that applies the same '|' replacement so the
		/// same entry is matched; it returns false for defaults or unknown statuses and true after
		/// removing the entry and saving.
		/// </summary>
		public static bool RemoveStatusMessage(String pStatus)
		{
			pStatus = pStatus.Replace('|', ' ');
			if (IsSessionStatusDefault(pStatus))
				return false;

			List<String> statuses = SessionStatusesCache(false, false);
			if (statuses.Contains(pStatus))
			{
				statuses.Remove(pStatus);
				statuses.Sort();

				String joined = String.Empty;
				foreach (String status in statuses)
				{
					if (!String.IsNullOrEmpty(status))
					{
						if (String.IsNullOrEmpty(joined))
							joined = status;
						else
							joined = joined + "|" + status;
					}
				}

				DradeZa.APreferences.Keg.SessionStatuses = joined;
				return true;
			}

			return false;
		}

		public int UserID { get { return m_nUserID; } }
		public bool IsHost { get { return m_bHost; } }
		public String Email { get { return m_strEmail; } }
		public bool MyAttendee { get { return m_bMyAttendee; } }
		public String StatusMessage { get { return m_strStatusMessage; } }
		public String DocumentID { get { return m_strDocumentID; } }
		public String PagePosition { get { return m_strPagePosition; } }
		public String ThreeDPosition { get { return m_str3DPosition; } }
		/// <summary>
		/// Splits "x|y" into a Point, e.g. "120|45" gives (120, 45); null, empty or anything other
		/// than exactly two parts gives Point.Empty, and each part goes through int.Parse.
		/// </summary>
		public Point CursorPosition
		{
			get
			{
				if (String.IsNullOrEmpty(m_strCursorPosition))
					return Point.Empty;

				String[] parts = m_strCursorPosition.Split(new char[] { '|' });
				if (parts == null || parts.Length != 2)
					return Point.Empty;

				int x = int.Parse(parts[0]);
				int y = int.Parse(parts[1]);
				return new Point(x, y);
			}
		}
		public override String Name { get { return m_strName; } }
		public override String Path { get { return String.Empty; } }
		/// <summary>
		/// Builds the multiline tooltip: the name with the host suffix, then lines for email,
		/// status message and location, each added only when non-empty and each starting with "\r\n
		/// ".
		/// </summary>
		public override String FullPath
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(m_strName);
				if (m_bHost)
					builder.Append(Resources.StrHost);
				if (!String.IsNullOrEmpty(m_strEmail))
				{
					builder.Append("\r\n ");
					builder.Append(m_strEmail);
				}
				if (!String.IsNullOrEmpty(m_strStatusMessage))
				{
					builder.Append("\r\n ");
					builder.Append(Resources.StrStatus + ": " + m_strStatusMessage);
				}
				
				String location = GetToolTipLocation();
				if (!String.IsNullOrEmpty(location))
				{
					builder.Append("\r\n ");
					builder.Append(location);
				}

				return builder.ToString();
			}
		}
		/// <summary>
		/// Row label: the name, with " - " and the status message appended when one exists.
		/// </summary>
		private String GetDisplayName()
		{
			if (!String.IsNullOrEmpty(m_strStatusMessage))
				return m_strName + " - " + m_strStatusMessage;

			return m_strName;
		}

		public bool OnLine { get { return m_bOnLine; } }

		/// <summary>
		/// Short text for the location column. Online, it reads "Following" and the followee's
		/// name, or the document file name with the one-based page (index 2 gives "file.pdf, 3"),
		/// or empty. Offline, it starts from the offline text, which a host sees replaced by
		/// pending or denied for other non-host attendees.
		/// </summary>
		private String GetLocationText()
		{
			if (m_bOnLine)
			{
				// When following, the document branch is skipped; if the followee can't be found,
				// the result is the empty string.
				if (m_nFollowee >= 0)
				{
					ISessionAttendee followee = m_oSessionAttendees.FindSessionAttendee(m_nFollowee);
					if (followee != null)
						return Resources.StrFollowing + " " + followee.Name;
				}
				else if (!String.IsNullOrEmpty(m_strDocumentID))
				{	
					ISessionDocument document = m_oSessionAttendees.Session.FindDocument(m_strDocumentID);
					if (document != null)
					{
						String text;
						if (m_nPageIndex > -1)
							text = document.FileName + ", " + (m_nPageIndex + 1);
						else
							text = document.FileName;

						return text;
					}
				}
				return String.Empty;
			}

			String status = Resources.StrOffline;
			if (m_oSessionAttendees.Session.HostOfSession && !m_bMyAttendee && !m_bHost)
			{
				switch (m_eRestrictedStatus)
				{
					case RestrictedStatusEnum.Pending:
						status = Resources.StrPending;
						break;
					case RestrictedStatusEnum.Deny:
						status = Resources.StrDenied;
						break;
				}
			}
			switch (m_eRestrictedStatus)
			{
				case RestrictedStatusEnum.Pending:
					return status + " - " + Resources.StrPending;
			}

			return status;
		}

		private String GetToolTipLocation()
		{
			if (m_bOnLine)
			{
				if (m_nFollowee >= 0)
				{
					ISessionAttendee followee = m_oSessionAttendees.FindSessionAttendee(m_nFollowee);
					if (followee != null)
						return Resources.StrFollowing + " " + followee.Name;
				}
				else if (!String.IsNullOrEmpty(m_strDocumentID))
				{
					ISessionDocument document = m_oSessionAttendees.Session.FindDocument(m_strDocumentID);
					if (document != null)
					{
						if (m_nPageIndex > -1)
							return document.FileName + " " + Resources.StrPage + " " + (m_nPageIndex + 1);
						else
							return document.FileName;
					}
				}
				return String.Empty;
			}

			if (m_oSessionAttendees.Session.HostOfSession && !m_bMyAttendee && !m_bHost)
			{
				switch (m_eRestrictedStatus)
				{
					case RestrictedStatusEnum.Pending:
						return Resources.StrPending;
					case RestrictedStatusEnum.Deny:
						return Resources.StrDenied;
				}
			}

			return Resources.StrOffline;
		}
		public int Followee { get { return m_nFollowee; } }
		/// <summary>
		/// Following means m_nFollowee holds a non-negative user ID.
		/// </summary>
		private bool IsFollowing()
		{
			return m_nFollowee >= 0;
		}

		/// <summary>
		/// Scans every attendee in the owning collection and is true if any of them follows this
		/// user; Draw runs this scan for each row it paints.
		/// </summary>
		private bool IsFollowed()
		{
			foreach (ISessionAttendee attendee in m_oSessionAttendees)
			{
				if (attendee.Followee == m_nUserID)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Asks the Markups dock tab whether markups are filtered by this attendee's name; false
		/// when that tab is missing or of another type.
		/// </summary>
		private bool IsFilteredByAuthor()
		{
			DockTabMarkup markupTab = Core.DockTabs["Markups"] as DockTabMarkup;
			return markupTab != null && markupTab.IsFilteredByAuthor(m_strName);
		}

		/// <summary>
		/// Fields are reset to their "unknown" values (ID -1, page -1, no followee, offline) before
		/// Update, so its one-time ID parse and its online-change detection start from a known
		/// state.
		/// </summary>
		public SessionAttendee(SessionAttendees pSessionAttendees, Dictionary<String, String> pData, bool pAlert)
		{
			m_oSessionAttendees = pSessionAttendees;
			m_nUserID = -1;

			m_strName = null;
			m_dtTimestamp = DateTime.MinValue;
			m_strEmail = null;

			m_bOnLine = false;
			m_strDocumentID = null;
			m_strPagePosition = null;
			m_strCursorPosition = null;
			m_nPageIndex = -1;
			m_nFollowee = -1;

			Update(pData, pAlert);
		}

		public void Update(IDictionary<String, String> pData, bool pAlert)
		{
			// The ID is parsed only once, and later updates can't change it; a value that is
			// present but doesn't parse leaves -1.
			if (m_nUserID == -1)
			{
				if (pData.ContainsKey(KEY_ID) && !Int32.TryParse(pData[KEY_ID], out m_nUserID))
					m_nUserID = -1;
			}
			// DefaultName is read first and SessionName overrides it when present; a missing
			// DefaultName yields null, which becomes an empty string below.
			pData.TryGetValue("DefaultName", out m_strName);
			String sessionName;
			if (pData.TryGetValue("SessionName", out sessionName))
				m_strName = sessionName;
			if (m_strName == null)
				m_strName = String.Empty;

			// Email is overwritten on each update and is null when absent.
			pData.TryGetValue("Email", out m_strEmail);

			String statusText;
			// A missing or unparsable Status counts as 0, which means offline; any positive number
			// means online.
			Int32 status = 0;
			if (pData.TryGetValue("Status", out statusText))
				int.TryParse(statusText, out status);
			bool onLine = (status > 0);
			// The alert and sound fire only on a real online/offline change and only when pAlert
			// is set, so a caller can load attendees silently.
			if (onLine != m_bOnLine)
			{
				m_bOnLine = onLine;
				if (pAlert)
				{
					m_oSessionAttendees.Alert();
					if (DradeZa.APreferences.Keg.SessionEnableSounds)
					{
						if (m_bOnLine)
							CSounds.Play(CSounds.SoundEnum.Join);
						else
							CSounds.Play(CSounds.SoundEnum.Leave);
					}
				}
			}

			String host;
			// Host keeps its previous value when the key is absent; Self below works the same way.
			if (pData.TryGetValue("Host", out host))
				m_bHost = (host == "1");

			// Restricted status falls back to Allow on each update unless a value that parses is
			// present; that integer is cast straight to the enum.
			m_eRestrictedStatus = RestrictedStatusEnum.Allow;
			int restrictedStatus;
			String restrictedStatusText;
			if (pData.TryGetValue("RestrictedStatus", out restrictedStatusText) && Int32.TryParse(restrictedStatusText, out restrictedStatus))
				m_eRestrictedStatus = (RestrictedStatusEnum)restrictedStatus;

			String self;
			if (pData.TryGetValue("Self", out self))
				m_bMyAttendee = (self == "1");

			// The status message is overwritten (null when absent); for the local user the studio
			// panel's status box is refreshed through SafeUpdateStatusBox.
			if (pData.TryGetValue("StatusMessage", out m_strStatusMessage))
			{
				if (m_bMyAttendee)
				{
					DockTabStudio studioTab = Core.DockTabs["Studio"] as DockTabStudio;
					if (studioTab != null)
						studioTab.StudioPanel.SafeUpdateStatusBox(m_strStatusMessage);
				}
			}
		}

		/// <summary>
		/// Keeps at most one button matched to the current state. Other attendees get a Follow
		/// button while online, the local host gets a Follow-me button while at least one other
		/// attendee is online, and a local non-host gets none.
		/// </summary>
		public void UpdateButtons()
		{
			if (!m_bMyAttendee)
			{
				switch (ButtonCount)
				{
					case 0:
						if (m_bOnLine)
						{
							ItemButton followButton = new ItemButton(Resources.studio_follow, Resources.StrFollowUser, OnFollowButtonClick);
							AddButton(followButton);
						}
						break;
					case 1:
						if (!m_bOnLine)
							RemoveButtonAt(0);
						break;
				}
			}
			else
			{
				if (m_bHost)
				{
					int onLineCount = 0;
					foreach (ISessionAttendee attendee in m_oSessionAttendees)
					{
						if (attendee != this && attendee.OnLine)
							onLineCount++;
					}

					switch (ButtonCount)
					{
						case 0:
							if (onLineCount > 0)
							{
								ItemButton followMeButton = new ItemButton(Resources.studio_follow, Resources.StrRequestAttendeesFollowMe, OnFollowMeButtonClick);
								AddButton(followMeButton);
							}
							break;
						case 1:
							if (onLineCount == 0)
								RemoveButtonAt(0);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Document and page changes invalidate the session, while 3D and cursor positions are
		/// stored without a redraw, so cursor moves alone don't repaint here.
		/// </summary>
		public void SetPagePosition(String pDocumentID, String pPagePosition, String p3DPosition, String pCursorPosition)
		{
			bool changed = false;
			if (m_strDocumentID != pDocumentID)
			{
				m_strDocumentID = pDocumentID;
				changed = true;
			}
			if (m_strPagePosition != pPagePosition)
			{
				m_strPagePosition = pPagePosition;
				// The page index is recomputed only when the page string changes.
				m_nPageIndex = DocumentContext.PagePosition.GetPageIndex(pPagePosition);
				changed = true;
			}
			m_str3DPosition = p3DPosition;
			m_strCursorPosition = pCursorPosition;
			if (changed)
				m_oSessionAttendees.Session.Invalidate();
		}

		/// <summary>
		/// Clicking the row moves the local view to this attendee's stored document, page and 3D
		/// position.
		/// </summary>
		protected override void OnMouseSelect(object sender, MouseEventArgs e)
		{
			m_oSessionAttendees.Session.ProcessPagePosition(m_strDocumentID, m_strPagePosition, m_str3DPosition, false);
		}

		/// <summary>
		/// Orders the list with the host first, then online before offline attendees, then by name.
		/// </summary>
		public int CompareTo(Object obj)
		{
			if (m_bHost)
				return -1;
			if (obj is ISessionAttendee)
			{
				if ((obj as SessionAttendee).m_bHost)
					return 1;
				if (m_bOnLine == (obj as SessionAttendee).m_bOnLine)
					return m_strName.CompareTo((obj as SessionAttendee).m_strName);
				else if (m_bOnLine)
					return -1;
				else
					return 1;
			}
			return 1;
		}

		/// <summary>
		/// Following is delegated to the owning collection; the result is always true.
		/// </summary>
		private bool FollowUser()
		{
			m_oSessionAttendees.Follow(m_nUserID);
			return true;
		}

		private bool RequestFollowMe()
		{
			// If this attendee is following someone, following is ended on the attendee list before the
			// follow-me request is sent.
			if (IsFollowing())
				m_oSessionAttendees.DoFollowing();
			StudioManager.Client.FollowMe();
			return true;
		}

		/// <summary>
		/// Draws one row at vertical offset pOffset and returns pRowHeight even when the row lies
		/// outside pDrawRect and nothing is painted; m_rBounds is refreshed on each call and later
		/// positions the context menu.
		/// </summary>
		public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
		{
			int margin = FormsUtil.ScaleUIHiRes(4);

			m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
			if (pDrawRect.IntersectsWith(m_rBounds))
			{
				Color textColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				// Hover or an open context menu gives the highlight colour; otherwise the
				// selection colour is used when this row is selected or is the user the collection
				// follows.
				if (m_bMouseOver || m_oContextMenu != null)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, m_rBounds);
					textColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				else if (m_oSessionAttendees.Followee == m_nUserID || m_bSelected)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, m_rBounds);
					textColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}

				Image icon;
				if (IsFilteredByAuthor())
					icon = ICON_USER_FILTERED;
				else if (IsFollowed())
					icon = ICON_USER_FOLLOWED;
				else
					icon = ICON_USER;

				Size iconSize = FormsUtil.ImageScalingSize;

				int spacing = FormsUtil.ScaleUIHiRes(10);
				int minNameWidth = FormsUtil.ScaleUIHiRes(60);
				// Splits the row width between name and location. Taking each scaled value as its
				// unscaled number, a 400-wide row with a 16-wide icon gives available =
				// 400-10-4-16-4-20 = 346; less the 60 minimum leaves 286, so the name gets 60+85 =
				// 145 and the location (int)(286*0.7) = 200.
				int available = pDrawRect.Width - spacing - margin - iconSize.Width - FormsUtil.ScaleUIHiRes(4) - FormsUtil.ScaleUIHiRes(20);
				int nameWidth = 0;
				int locationWidth = 0;
				// Below the minimum name width the name takes all the space and the location
				// column gets zero width.
				if (available < minNameWidth)
				{
					nameWidth = available;
					locationWidth = 0;
				}
				else
				{
					available -= minNameWidth;
					nameWidth = minNameWidth + (int)(available * 0.3f);
					// The name is capped at 250 scaled, and the location then takes everything
					// that remains.
					if (nameWidth > FormsUtil.ScaleUIHiRes(250))
					{
						nameWidth = FormsUtil.ScaleUIHiRes(250);
						locationWidth = available + minNameWidth - nameWidth;
					}
					else
						locationWidth = (int)(available * 0.7f);
				}

				Rectangle textRect = new Rectangle(margin + iconSize.Width + FormsUtil.ScaleUIHiRes(4), pOffset, nameWidth, pRowHeight);
				pGraphics.DrawImage(icon, new Rectangle(new Point(margin, pOffset + (pRowHeight - iconSize.Height) / 2), iconSize));
				// NoPrefix keeps '&' in names from being drawn as a mnemonic underline; the
				// location flags below omit it.
				TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
								  | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform |
								  TextFormatFlags.NoPadding;
				// Offline attendees are drawn in gray text.
				TextRenderer.DrawText(pGraphics, GetDisplayName(), pFont, textRect, (m_bOnLine? textColor : SystemColors.GrayText), flags);

				textRect = new Rectangle(margin + iconSize.Width + FormsUtil.ScaleUIHiRes(4) + nameWidth + spacing, pOffset, locationWidth, pRowHeight);
				flags = TextFormatFlags.EndEllipsis
								  | TextFormatFlags.VerticalCenter
								  | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform |
								  TextFormatFlags.NoPadding;
				TextRenderer.DrawText(pGraphics, GetLocationText(), pFont, textRect, (m_bOnLine? textColor : SystemColors.GrayText), flags);

				// Buttons are drawn from the right edge leftward only while hovered or while the
				// menu is open; otherwise the first button's checked state is cleared.
				if (m_oButtons != null)
				{
					if (m_bMouseOver || m_oContextMenu != null)
					{
						for (int x = 0; x < m_oButtons.Count; x++)
							m_oButtons[x].Draw(pGraphics, new Point(pDrawRect.Width - ((x + 1) * ItemButton.BUTTON_H_OFFSET), pOffset + (pRowHeight - m_oButtons[x].Height) / 2));
					}
					else if (m_oButtons.Count > 0)
						m_oButtons[0].Checked = false;
				}
			}

			return pRowHeight;
		}

		private void OnFollowButtonClick(object sender, MouseEventArgs e, int pScrollOffset)
		{
			FollowUser();
		}

		private void OnFollowMeButtonClick(object sender, MouseEventArgs e, int pScrollOffset)
		{
			RequestFollowMe();
		}

		/// <summary>
		/// The menu is rebuilt from the current state on each call, so the items always match the
		/// online, email, document and access state at that moment.
		/// </summary>
		public override void ShowContextMenu(Object sender, MouseEventArgs e, int pScrollOffset)
		{
			List<ToolStripItem> items = new List<ToolStripItem>();
			DocumentContext context = Core.ActiveDocumentContext;

			if (!m_bMyAttendee)
			{
				if (m_bOnLine)
					items.Add(new ToolStripMenuItem(Resources.StrFollowUser, Resources.studio_follow, OnFollowMenuClick));
				if (!String.IsNullOrEmpty(m_strEmail))
					items.Add(new ToolStripMenuItem(Resources.StrEmail, null, OnEmailMenuClick));
			}

			if (context != null)
			{
				ToolStripMenuItem filterItem = new ToolStripMenuItem(Resources.StrFilterMarkups, null, OnFilterMarkupsClick);
				filterItem.Checked = IsFilteredByAuthor();
				items.Add(filterItem);
				items.Add(new ToolStripMenuItem(Resources.StrSelectMarkups, null, OnSelectMarkupsClick));
			}

			// Host-only access items: pending offers Allow and Deny, allowed offers Deny, denied
			// offers Allow; a separator goes before them only if other items exist.
			if (m_oSessionAttendees.Session.HostOfSession && !m_bMyAttendee && !m_bHost)
			{
				switch (m_eRestrictedStatus)
				{
					case RestrictedStatusEnum.Pending:
						if (items.Count > 0)
							items.Add(new ToolStripSeparator());
						items.Add(new ToolStripMenuItem(Resources.StrAllow, null, OnAllowClick));
						items.Add(new ToolStripMenuItem(Resources.StrDeny, null, OnDenyClick));
						break;
					case RestrictedStatusEnum.Allow:
						if (items.Count > 0)
							items.Add(new ToolStripSeparator());
						items.Add(new ToolStripMenuItem(Resources.StrDeny, null, OnDenyClick));
						break;
					case RestrictedStatusEnum.Deny:
						if (items.Count > 0)
							items.Add(new ToolStripSeparator());
						items.Add(new ToolStripMenuItem(Resources.StrAllow, null, OnAllowClick));
						break;
				}
			}

			// Kept in m_oContextMenu so Draw keeps the row highlighted while the menu is open; the
			// Closed handler clears it again.
			m_oContextMenu = FormsUtil.BuildContextMenu();
			m_oContextMenu.Items.AddRange(items.ToArray());
			ColorUtil.UpdateContextMenu(m_oContextMenu);
			Control control = sender as Control;
			m_oContextMenu.Closed += OnContextMenuClosed;
			// Shown just below the row, with the scroll offset subtracted to get control
			// coordinates.
			m_oContextMenu.Show(control, new Point(2, m_rBounds.Bottom - pScrollOffset));
		}

		private void OnFollowMenuClick(object sender, EventArgs e)
		{
			FollowUser();
		}

		private void OnEmailMenuClick(object sender, EventArgs e)
		{
			try
			{
				// Opens the default mail handler through a mailto: URI; any failure is reported
				// rather than thrown.
				if (!String.IsNullOrEmpty(m_strEmail))
					Process.Start("mailto:" + m_strEmail);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Toggles the author filter in the Markups tab, but only while a document is active.
		/// </summary>
		private void OnFilterMarkupsClick(object sender, EventArgs e)
		{
			if (Core.ActiveDocumentContext != null)
			{
				DockTabMarkup markupTab = Core.DockTabs["Markups"] as DockTabMarkup;
				if (markupTab != null)
					markupTab.FilterByAuthorToggle(m_strName);
			}
		}

		/// <summary>
		/// Selects this author's annotations in the active document and moves focus to its view.
		/// </summary>
		private void OnSelectMarkupsClick(object sender, EventArgs e)
		{
			if (Core.ActiveDocumentContext != null)
			{
				DocumentContext context = Core.ActiveDocumentContext;
				if (context != null)
				{
					context.SelectAnnotationsByAuthor(m_strName);
					context.DocumentView.Focus();
				}
			}
		}

		/// <summary>
		/// The local state changes at once, then the new access level goes to the server through
		/// the studio client; OnDenyClick does the same for Deny.
		/// </summary>
		private void OnAllowClick(object sender, EventArgs e)
		{
			m_eRestrictedStatus = RestrictedStatusEnum.Allow;
			StudioManager.Client.UpdateAttendeeAccess(m_nUserID, (int)RestrictedStatusEnum.Allow);
		}

		private void OnDenyClick(object sender, EventArgs e)
		{
			m_eRestrictedStatus = RestrictedStatusEnum.Deny;
			StudioManager.Client.UpdateAttendeeAccess(m_nUserID, (int)RestrictedStatusEnum.Deny);
		}

		private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// The close time is recorded, the menu reference is cleared so hovering can highlight
			// the row again, the closed menu is disposed once its click has run, and the first
			// button is reset before the redraw.
			m_oContextMenuClosed = DateTime.Now;
			m_oContextMenu = null;
			var closedMenu = sender as ToolStripDropDown;
			if (closedMenu != null && !closedMenu.IsDisposed)
				closedMenu.BeginInvoke(new MethodInvoker(closedMenu.Dispose));
			if (m_oButtons != null && m_oButtons.Count > 0)
			{
				m_oButtons[0].Checked = false;
				m_oButtons[0].CheckOverChanged(null, Point.Empty);
			}
			m_oSessionAttendees.Session.Invalidate();
		}

		/// <summary>
		/// Stores the followee ID with no redraw; -1 clears following.
		/// </summary>
		public void SetFollowee(int pFollowee)
		{
			m_nFollowee = pFollowee;
		}
	}
}
