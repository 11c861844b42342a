/*
 * Context menu whose only item is a hosted month calendar, without tooltips or image margin and
 * with a transparent background. It subscribes to the item's date events in its constructor and
 * re-raises them as its own events carrying just the range's start date.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.MonthCalendarContextMenu
{
	public class MonthCalendarContextMenuStrip : System.Windows.Forms.ContextMenuStrip
	{
		private MonthCalendarToolStripItem m_oMonthCalendarItem = new MonthCalendarToolStripItem();

		public event DateExactEventHandler DateChanged;
		public event DateExactEventHandler DateSelected;
		
		public MonthCalendarContextMenuStrip() : base()
		{
			ShowItemToolTips = false;
			ShowImageMargin = false;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = System.Drawing.Color.Transparent;
			AutoSize = true;
			// Subscribing before the item is added means no date event from the calendar is
			// missed.
			m_oMonthCalendarItem.DateChanged += new DateRangeEventHandler(OnHostDateChanged);
			m_oMonthCalendarItem.DateSelected += new DateRangeEventHandler(OnHostDateSelected);
			Items.Add(m_oMonthCalendarItem);
		}

		private void OnHostDateSelected(object pSender, DateRangeEventArgs pArgs)
		{
			if (DateSelected != null)
			{
				// The hosted calendar allows one selected day, so the range start is that day.
				DateSelected(this, pArgs.Start);
			}
		}

		private void OnHostDateChanged(object pSender, DateRangeEventArgs pArgs)
		{
			if (DateChanged != null)
			{
				DateChanged(this, pArgs.Start);
			}
		}
	}
}
