/*
 * Shows a month calendar as a pop-up in a transparent, auto-sizing context menu. The hosted item's
 * DateChanged and DateSelected events are raised again with this strip as the sender.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DradeZa.XFA.AdvancedControls
{
	internal class MonthCalendarContextMenuStrip : ContextMenuStrip
	{		
		public event DateRangeEventHandler DateChanged;
		public event DateRangeEventHandler DateSelected;

		MonthCalendarToolStripItem m_calendar = new MonthCalendarToolStripItem();

		public MonthCalendarContextMenuStrip()
		{			 
			ShowItemToolTips = false;
			ShowImageMargin = false;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;
			this.AutoSize = true;

			// The handlers are attached before the item is added, so listeners on the strip get
			// both events from the calendar.
			m_calendar.DateChanged += new DateRangeEventHandler(m_calendar_DateChanged);
			m_calendar.DateSelected += new DateRangeEventHandler(m_calendar_DateSelected);

			this.Items.Add(m_calendar);
		}

		void m_calendar_DateSelected(object sender, DateRangeEventArgs e)
		{
			// The null check skips raising when nobody has subscribed, and e carries the
			// calendar's range unchanged.
			if (DateSelected != null)
				DateSelected(this, e);
		}

		void m_calendar_DateChanged(object sender, DateRangeEventArgs e)
		{
			if (DateChanged != null)
				DateChanged(this, e);
		}	
	}
}
