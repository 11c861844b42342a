using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.DMS;


namespace Mirilix.Windows.Tabs.FileManager
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// A History Period is a collapsable list of History entries (usually of a single day)
	/// </summary>
	public class RecentItemHistoryPeriod : RecentItem
	{
		#region Fields and Properties
		/// <summary>
		/// Shared by every period header; it is read from the current theme on each access, not
		/// cached.
		/// </summary>
		public static Image ICON_HISTORY
		{
			get { return BBTheme.Theme.Images.SortHistory; }
		}

		private string m_sPeriodName;

		private DateTime m_dPeriodDate;

		private bool m_bOpen;

		/// <summary>
		/// Collects entries while the period is being filled, so adding the same entry twice keeps
		/// one copy. Sort moves the entries into m_oRecentItemList and then sets this to null.
		/// </summary>
		HashSet<RecentItemHistory> m_oRecentItemSet;

		/// <summary>
		/// The ordered list used for drawing, mouse handling and menus. It stays empty until Sort
		/// runs.
		/// </summary>
		List<RecentItemHistory> m_oRecentItemList;
		#endregion

		public RecentItemHistoryPeriod(IWinDMSManager dmsManager) : base(dmsManager)
		{
			m_sPeriodName = CoreLoc.Translated.StrAll;
			m_dPeriodDate = DateTime.MinValue;
			m_bOpen = true;
			m_oRecentItemList = new List<RecentItemHistory>();
			m_oRecentItemSet = new HashSet<RecentItemHistory>();
		}
		/// <summary>
		/// The first entry added fixes the period from its own date. Later entries are accepted
		/// when their date is on or after m_dPeriodDate, so an "Older" period (MinValue) accepts
		/// everything. A duplicate still returns true but is stored once. Sort sets the set to
		/// null, so Reset has to run before this is called again.
		/// </summary>
		public bool TryAdd(RecentItemHistory pRecentItemHistory)
		{ 
			if (m_oRecentItemSet.Count == 0)
			{
				BuildPeriod(pRecentItemHistory.LastAccessDate);
				m_oRecentItemSet.Add(pRecentItemHistory);
				return true;
			}
			else if (pRecentItemHistory.LastAccessDate >= m_dPeriodDate)
			{
				if (!m_oRecentItemSet.Contains(pRecentItemHistory))
				{
					m_oRecentItemSet.Add(pRecentItemHistory);
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// nDateDiff counts whole days back from today: positive is past, negative is future. Only
		/// today's period starts expanded; every other period starts collapsed.
		/// </summary>
		private void BuildPeriod(DateTime pDateTime)
		{
			m_bOpen = false;

			//Date to compare to date-time now
			DateTime dCompDate = pDateTime.Date;
			DateTime dNowDate = DateTime.Now.Date;

			int nDateDiff = (int)(dNowDate - dCompDate).TotalDays;

			switch (nDateDiff)
			{
				case -1: // if the comparison date is tomorrow
					// Single-day periods start at midnight of that day, so entries from that day
					// or any later day join them.
					m_dPeriodDate = dCompDate;
					m_sPeriodName = CoreLoc.Translated.StrTomorrow;
					break;
				case 0: // if the comparison date is today
					m_dPeriodDate = dCompDate;
					m_sPeriodName = CoreLoc.Translated.StrToday;
					m_bOpen = true;
					break;
				case 1: // if the comparison date is yesterday
					m_dPeriodDate = dCompDate;
					m_sPeriodName = CoreLoc.Translated.StrYesterday;
					break;
				// Past days within the current Sunday-based week get a weekday name. Future days
				// up to Saturday of this week also get one. Example: on a Saturday, nDateDiff 2 is
				// Thursday. On a Monday, nDateDiff -5 is the coming Saturday.
				default: // if the comparison date falls within the current calendar week
					switch (dNowDate.DayOfWeek)
					{
						case DayOfWeek.Saturday:
							if (nDateDiff == 2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrThursday;
								return;
							}
							if (nDateDiff == 3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrWednesday;
								return;
							}
							if (nDateDiff == 4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrTuesday;
								return;
							}
							if (nDateDiff == 5)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrMonday;
								return;
							}
							if (nDateDiff == 6)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSunday;
								return;
							}
							break;
						case DayOfWeek.Friday:
							if (nDateDiff == 2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrWednesday;
								return;
							}
							if (nDateDiff == 3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrTuesday;
								return;
							}
							if (nDateDiff == 4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrMonday;
								return;
							}
							if (nDateDiff == 5)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSunday;
								return;
							}
							break;
						case DayOfWeek.Thursday:
							if (nDateDiff == -2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSaturday;
								return;
							}
							if (nDateDiff == 2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrTuesday;
								return;
							}
							if (nDateDiff == 3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrMonday;
								return;
							}
							if (nDateDiff == 4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSunday;
								return;
							}
							break;
						case DayOfWeek.Wednesday:
							if (nDateDiff == -3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSaturday;
								return;
							}
							if (nDateDiff == -2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrFriday;
								return;
							}
							if (nDateDiff == 2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrMonday;
								return;
							}
							if (nDateDiff == 3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSunday;
								return;
							}
							break;
						case DayOfWeek.Tuesday:
							if (nDateDiff == -4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSaturday;
								return;
							}
							if (nDateDiff == -3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrFriday;
								return;
							}
							if (nDateDiff == -2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrThursday;
								return;
							}
							if (nDateDiff == 2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSunday;
								return;
							}
							break;
						case DayOfWeek.Monday:
							if (nDateDiff == -5)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSaturday;
								return;
							}
							if (nDateDiff == -4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrFriday;
								return;
							}
							if (nDateDiff == -3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrThursday;
								return;
							}
							if (nDateDiff == -2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrWednesday;
								return;
							}
							break;
						case DayOfWeek.Sunday:
							if (nDateDiff == -6)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrSaturday;
								return;
							}
							if (nDateDiff == -5)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrFriday;
								return;
							}
							if (nDateDiff == -4)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrThursday;
								return;
							}
							if (nDateDiff == -3)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrWednesday;
								return;
							}
							if (nDateDiff == -2)
							{
								m_dPeriodDate = dCompDate;
								m_sPeriodName = CoreLoc.Translated.StrTuesday;
								return;
							}
							break;
					}

					// This value is overwritten in every branch below before it is read, and it
					// later serves as a running total of month lengths.
					int nCompInDaysThisMonth = DateTime.DaysInMonth(dNowDate.Year, dNowDate.Month);

					// Days between the comparison date and the Sunday that starts this week, using
					// DayOfWeek with Sunday as 0. Example: on a Wednesday (3), nDateDiff 10 gives
					// 7. That is one week before this week's Sunday, so the date falls in "one
					// week ago".
					int nCompInDaysLastMonth = nDateDiff - (int)dNowDate.DayOfWeek;

					// The comparison date is more than three weeks back
					if (nCompInDaysLastMonth >= 21)
					{
						// Example if compDate = "Nov 6, 2021" and Today = Dec 7, 2021
						// The display name would be "November - 21"
						if (dNowDate.Day - (int)dNowDate.DayOfWeek > 21)
						{
							// This branch runs only when this week's Sunday falls after day 21. A
							// date still inside the current month then goes to "earlier this
							// month".
							if (nDateDiff < dNowDate.Day)
							{
								// The first day of the current month. Example: today the 28th
								// gives AddDays(-27), which is the 1st.
								m_dPeriodDate = dNowDate.AddDays(-dNowDate.Day + 1);
								m_sPeriodName = CoreLoc.Translated.StrEarlierThisMonth;
								break;
							}
							else
							{
								nCompInDaysThisMonth = 0;

								// Walks back one month at a time, adding each month's length to
								// the total. A date belongs to month i once nDateDiff is not over the
								// number of days back to that month's first day. Example: today
								// Dec 7 and November has 30 days, so the limit is 7 + 30 = 37.
								// Any nDateDiff below 37 falls in November.
								for (int i = -1; i >= -12; i--)
								{
									//first day of the month compare is in
									DateTime dLastMonth1ST_MCompare = dNowDate.AddDays(-dNowDate.Day + 1).AddMonths(i);

									// get the number of days in of the month we are evaluating
									nCompInDaysThisMonth += DateTime.DaysInMonth(dLastMonth1ST_MCompare.Year, dLastMonth1ST_MCompare.Month);

									if (nDateDiff < dNowDate.Day + nCompInDaysThisMonth)
									{
										// The first day of the matched month. The offset is the
										// same day total used in the test above.
										m_dPeriodDate = dNowDate.AddDays(-dNowDate.Day - nCompInDaysThisMonth + 1);
										// The name is the month spelled out with a two-digit year,
										// formatted for the current culture.
										m_sPeriodName = dLastMonth1ST_MCompare.ToString("MMMM - yy");
										return;
									}
								}
							}
						}
						else // Today's date is within the first 3 weeks of the month
						{
							// The first day of the previous month. Its length sets the limit for
							// "last month".
							DateTime dLastMonth1ST = dNowDate.AddMonths(-1).AddDays(-dNowDate.Day + 1);
							nCompInDaysThisMonth = DateTime.DaysInMonth(dLastMonth1ST.Year, dLastMonth1ST.Month);

							// if it is last month, set the prefix to the month name + year appended 
							if (nDateDiff < dNowDate.Day + nCompInDaysThisMonth)
							{
								m_dPeriodDate = dNowDate.AddDays(-dNowDate.Day - nCompInDaysThisMonth + 1);
								m_sPeriodName = CoreLoc.Translated.StrLastMonth;
								break;
							}
							else // Evaluate month two months before and beyond
							{
								// Starts at two months back because the previous month was already
								// tested above. The running total continues from the previous
								// month's length.
								for (int i = -2; i >= -12; i--)
								{
									//first day of the month compare is in
									DateTime dLastMonth1ST_MCompare = dNowDate.AddMonths(i).AddDays(-dNowDate.Day + 1);

									// get the number of days in of the month we are evaluating
									nCompInDaysThisMonth += DateTime.DaysInMonth(dLastMonth1ST_MCompare.Year, dLastMonth1ST_MCompare.Month);

									if (nDateDiff < dNowDate.Day + nCompInDaysThisMonth)
									{
										m_dPeriodDate = dNowDate.AddDays(-dNowDate.Day - nCompInDaysThisMonth + 1);
										m_sPeriodName = dLastMonth1ST_MCompare.ToString("MMMM - yy");
										return;
									}
								}
							}
						}

						// Beyond twelve months, or when no month matched, the period starts at
						// MinValue. TryAdd therefore accepts every remaining entry into "Older".
						m_dPeriodDate = DateTime.MinValue;
						m_sPeriodName = CoreLoc.Translated.StrOlder;
						break;
					}
					else // comparison date is within the previous three weeks or in the weeks ahead
					{
						//Determine how many weeks back or ahead and define the period DateTime
						nDateDiff = nCompInDaysLastMonth;		
						if (nDateDiff > 14)
						{
							// Period dates are Sundays: 21, 14 or 7 days before this week's
							// Sunday. The names follow those weeks, and the thresholds below are
							// "> 7" and "> 14", so each range ends on its period's Sunday.
							m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek - 21);
							m_sPeriodName = CoreLoc.Translated.StrThreeWeeksAgo;
						}
						else if (nDateDiff > 7)
						{
							m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek - 14);
							m_sPeriodName = CoreLoc.Translated.StrTwoWeeksAgo;
						}
						else if (nDateDiff > 0)
						{
							m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek - 7);
							m_sPeriodName = CoreLoc.Translated.StrOneWeeksAgo;
						}
						//If the date is in the future it will be a negative date diff
						else
						{
							// Future dates past this week's Saturday. The period date is the
							// Sunday 7, 14 or 21 days after this week's Sunday.
							if (nDateDiff > -14)//+ 2nd WeekDiff
							{
								m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek + 7);
								m_sPeriodName = CoreLoc.Translated.StrNextWeeks;
							}
							else if (nDateDiff > -21)//+ 3rd WeekDiff
							{
								m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek + 14);
								m_sPeriodName = CoreLoc.Translated.StrTwoWeeksAway;
							}
							else if (nDateDiff > -28)//+ 4th WeekDiff
							{
								m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek + 21);
								m_sPeriodName = CoreLoc.Translated.StrThreeWeeksAway;
							}
							else
							{
								// Dates further ahead get an empty name and a date 27 days after
								// this week's Sunday.
								m_dPeriodDate = dNowDate.AddDays(-(int)dNowDate.DayOfWeek + 27);
								m_sPeriodName = "";
							}
						}

						break;
					}
			}
		}

		#region Properties
		public override string Name
		{
			get { return m_sPeriodName; }
		}

		public override string Path
		{
			get { return ""; }
		}
		/// <summary>
		/// Returns a new array on each call, so callers cannot change the internal list through it.
		/// </summary>
		public RecentItem[] SubItems
		{
			get
			{
				RecentItem[] aItems = m_oRecentItemList.ToArray();
				return aItems;
			}
		}
		#endregion

		#region Methods
		#region Draw
		/// <summary>
		/// Returns the height this period takes up: the header row, plus one row per entry when the
		/// period is expanded. m_rBounds is in content coordinates, starting at pOffset, and mouse
		/// hit tests depend on it.
		/// </summary>
		public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
		{
			//First set the bounds for mouse click anywhere on the bar to expand
			m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
			// The header is drawn only when it is inside the visible area. Entries are still
			// offered a chance to draw because each one checks its own bounds.
			if (pDrawRect.IntersectsWith(m_rBounds))
			{
				//The thin gray ligne bar across the top of history 
				DrawBackgroundFill(pGraphics);

				//Draw expansion arrow (>)
				Size iconSize = ICON_HISTORY.Size;
				Rectangle collapseRect = ExtendedGraphics.DrawCollapseButton(pGraphics, m_rBounds, !m_bOpen, DrawingJustificationEnu.Left);

				int nExpandDrawX = collapseRect.X + collapseRect.Width + 5;
				pGraphics.DrawImage(ICON_HISTORY, new Rectangle(new Point(nExpandDrawX, pOffset + (pRowHeight - iconSize.Height) / 2), iconSize));

				int nStringDrawX = nExpandDrawX + iconSize.Width;
				int nStringDrawY = m_rBounds.Y;
				// Leaves 60 pixels free at the right edge. The name is skipped entirely when no
				// width remains.
				int nStringWidth = m_rBounds.Width - nStringDrawX- 60;
				int nStringHeight = m_rBounds.Height;
			
				if (nStringWidth > 0)
				{
					TextFormatFlags tffTextFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

					Rectangle truncateRect = new Rectangle(nStringDrawX, nStringDrawY, nStringWidth, nStringHeight);

					TextRenderer.DrawText(pGraphics, Name, pFont, truncateRect, Theme.PrimaryTextColor, tffTextFormat);
				}
			}

			//Draw Subitems
			if (m_bOpen)
			{
				int nOffset = pOffset + pRowHeight;
				foreach (RecentItemHistory pRecentItemHistory in m_oRecentItemList)
				{
					nOffset += pRecentItemHistory.Draw(pGraphics, pFont, pFontBold, nOffset, pRowHeight, pDrawRect);
				}
				// Assumes each entry reports exactly one row height. The sum gathered in nOffset
				// is not used for the returned value.
				return pRowHeight * (m_oRecentItemList.Count + 1);
			}

			return pRowHeight;
		}

		//End ovveride of period drawing
		#endregion

		#region Mouse
		/// <summary>
		/// Returns true if the highlight state changes for the entire list (this is extremely inefficient but works)
		/// </summary>
		/// <param name="pPanel"></param>
		/// <param name="pMousePosition"></param>
		/// <param name="pScrollOffset"></param>
		/// <returns></returns>
		public override bool CheckMouseOverChanged(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset)
		{
			bool bUpdate = false;

			//Mouse over subitems
			if (m_bOpen)
			{
				foreach (RecentItemFile item in m_oRecentItemList)
				{
					bUpdate |= item.CheckMouseOverChanged(pPanel, pMousePosition, pScrollOffset);
				}
			}

			// The base check runs even when an entry has already changed, so the header's own
			// highlight state stays up to date.
			return base.CheckMouseOverChanged(pPanel, pMousePosition, pScrollOffset) || bUpdate;
		}


		/// <summary>
		/// Passes the drag on to the sub-items; returns true if any of them started a drag
		/// </summary>
		/// <param name="pControl"></param>
		/// <param name="e"></param>
		/// <param name="pScrollOffset"></param>
		/// <returns></returns>
		public override bool MouseDrag(Control pControl, MouseEventArgs e, int pScrollOffset)
		{
			bool bStartDrag = false;

			if (m_bOpen)
			{
				foreach (RecentItemFile item in m_oRecentItemList)
				{
					bStartDrag |= item.MouseDrag(pControl, e, pScrollOffset);
				}
			}

			return bStartDrag;
		}

		/// <summary>
		/// Displays the popup window with a preview of the active item
		/// </summary>
		/// <param name="pPanel"></param>
		/// <param name="pMousePosition"></param>
		/// <param name="pScrollOffset"></param>
		/// <param name="pClearActivate"></param>
		public override void ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset, bool pClearActivate)
		{
			// This is run on paint - so due to the way the tooltip currently works, 

			// it will get hidden and flash whenever the mouse moves because it is constantly being ShowClear()'ed
			if (m_bOpen)
			{
				foreach (RecentItemHistory recentItemHistory in m_oRecentItemList)
				{
					recentItemHistory.ShowToolTip(pPanel, pMousePosition, pScrollOffset, pClearActivate);
				}
			}
		}

		/// <summary>
		/// The entire period is clickable to close/open the sub-items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="pScrollOffset"></param>
		/// <returns></returns>
		public override bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset)
		{
			bool result = false;
			// Adds the scroll offset to move the mouse point into the same coordinates as
			// m_rBounds.
			Point mousePt = new Point(e.X, e.Y + pScrollOffset);
			if (m_rBounds.Contains(mousePt))
			{
				switch (e.Button)
				{
					case MouseButtons.Left:
						m_bOpen = !m_bOpen;
						result = true;
						break;
					case MouseButtons.Right:
                        result = true;
                        ShowContextMenu(sender, e, pScrollOffset);
						break;
				}
			}
			else if (m_bOpen)
			{
				//Pass the click on to the sub-items
				foreach (RecentItemHistory recentItemHistory in m_oRecentItemList)
				{
					// Stops at the first entry that handles the click.
					if (recentItemHistory.CheckMouseUp(sender, e, pScrollOffset))
					{
						return true;
					}
				}
			}

			return result;
		}
		#endregion

		//CONTEXT MENUS----
		public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
		{
			//Build List of menuitems depending on open state
			List<ToolStripItem> menuItems = new List<ToolStripItem>();
			if (m_bOpen)
			{
				menuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCollapse, "Collapse", MenuItemCollapse));
			}
			else
			{
				menuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrExpand, "Expand", MenuItemExpand));
			}

			menuItems.Add(new NorraReltripSeparator());
			menuItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrClearHistory, "Delete", MenuItemRemove));

			//=================================================
			//Add menu items
			//=================================================
			m_oContextMenu = new BBContextMenuStrip();
			m_oContextMenu.Items.AddRange(menuItems.ToArray());

			Control pControl = sender as Control;
			m_oContextMenu.Closed += this.ContextMenu_Closed;
			// Subtracts the scroll offset again so the menu opens just below the header on screen.
			m_oContextMenu.Show(pControl, new Point(32, m_rBounds.Bottom - pScrollOffset));
		}

		/// <summary>
		/// Releasing the reference means CloseContextMenus has no menu left to close.
		/// </summary>
		private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			//Pressed item is now released
			m_oContextMenu = null;

			//Update highlights
			Redline.Core.DockTabs["File Manager"].Refresh();
		}

		// Context Menu Options---------
		//Closed/Open
		private void MenuItemCollapse(object sender, EventArgs e)
		{
			m_bOpen = false;
			Redline.Core.DockTabs["File Manager"].Refresh();
		}
		private void MenuItemExpand(object sender, EventArgs e)
		{
			m_bOpen = true;
			Redline.Core.DockTabs["File Manager"].Refresh();
		}

		private void MenuItemRemove(object sender, EventArgs e)
		{
			// Removes the whole period, with its entries, from the recent file manager.
			Revu.Application.RecentFileManager.RemoveItem(this);
		}

		//END CONTEXT MENUS-----------
		//End Mouse--------------------------

		internal void Sort()
		{
			// Using linq to sort the items by name.
			var sortedList = m_oRecentItemSet.OrderBy(ri => ri.Name);

			// Ordered by Name, so entries inside a period are listed alphabetically, not by date.
			m_oRecentItemList = sortedList.ToList<RecentItemHistory>();

			//When finished sorting 
			m_oRecentItemSet = null;
		}
		internal void Reset()
		{
			// Lets the period be filled again with TryAdd. The sorted list and the period date are
			// kept until the next Sort or first add.
			m_oRecentItemSet = new HashSet<RecentItemHistory>();
		}
		internal bool IsDate(DateTime pDate)
		{ 
			// Matches the exact period start; for single-day periods that is midnight of the day.
			return m_dPeriodDate == pDate;
		}

		public override void CloseContextMenus()
		{
			if (m_oContextMenu != null)
			{
				m_oContextMenu.Close();
			}

			if (m_bOpen)
			{
				//Close item menus if open
				foreach (RecentItem item in m_oRecentItemList)
				{
					item.CloseContextMenus();
				}
			}
		}
		#endregion
	}
}
