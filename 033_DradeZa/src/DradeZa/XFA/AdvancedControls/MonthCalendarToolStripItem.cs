/*
 * Hosts a MonthCalendar in a tool strip item that allows one date at a time, and raises its
 * DateChanged and DateSelected events again with this item as the sender. The base class calls the
 * subscribe and unsubscribe overrides as the control attaches and detaches.
 */
using System.Windows.Forms;

namespace DradeZa.XFA.AdvancedControls
{
	public class MonthCalendarToolStripItem : ToolStripControlHost
	{	
		public event DateRangeEventHandler DateChanged;
		public event DateRangeEventHandler DateSelected;
		
		public MonthCalendarToolStripItem()
			: base(new MonthCalendar())
		{
			MonthCalendar m = (MonthCalendar)Control;
			// With MaxSelectionCount set to 1, each reported range starts and ends on the same
			// day.
			m.MaxSelectionCount = 1;
		}

		public MonthCalendar MonthCalendarControl
		{
			get { return Control as MonthCalendar; }
		}

		protected override void OnSubscribeControlEvents(Control c)
		{
			base.OnSubscribeControlEvents(c);
			MonthCalendar m = (MonthCalendar)c;			
			m.DateChanged += new DateRangeEventHandler(m_DateChanged);
			m.DateSelected += new DateRangeEventHandler(m_DateSelected);
		}

		protected override void OnUnsubscribeControlEvents(Control c)
		{
			base.OnUnsubscribeControlEvents(c);
			MonthCalendar m = (MonthCalendar)c;
			// This removal works because a new delegate for the same method and target is equal to
			// the one added.
			m.DateChanged -= new DateRangeEventHandler(m_DateChanged);
			m.DateSelected -= new DateRangeEventHandler(m_DateSelected);
		}

		void m_DateChanged(object sender, DateRangeEventArgs e)
		{
			if (DateChanged != null)
				DateChanged(this, e);
		}

		void m_DateSelected(object sender, DateRangeEventArgs e)
		{
			if (DateSelected != null)
				DateSelected(this, e);
		}
	}
}
