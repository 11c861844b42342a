/*
 * Hosts a MonthCalendar, limited to one selected day, as a tool strip item. The base class calls
 * OnSubscribeControlEvents and OnUnsubscribeControlEvents with the hosted control, and these wire
 * the calendar's DateChanged and DateSelected to handlers that re-raise each event with this item
 * as sender and the original range arguments. MonthCalendarContextMenuStrip listens to these
 * re-raised events.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.MonthCalendarContextMenu
{
	public class MonthCalendarToolStripItem : ToolStripControlHost
	{
		public System.Windows.Forms.MonthCalendar MonthCalendarControl
		{
			get
			{
				// Gives null instead of throwing if the hosted control is not a MonthCalendar.
				return Control as System.Windows.Forms.MonthCalendar;
			}
		}

		//----------------------------------------------------------------------
		public event DateRangeEventHandler DateChanged;
		public event DateRangeEventHandler DateSelected;
		//----------------------------------------------------------------------
		public MonthCalendarToolStripItem()
			: base(new System.Windows.Forms.MonthCalendar())
		{
			System.Windows.Forms.MonthCalendar lCalendar = (System.Windows.Forms.MonthCalendar) Control;
			lCalendar.MaxSelectionCount = 1;
		}
		//----------------------------------------------------------------------
		protected override void OnSubscribeControlEvents(Control c)
		{
			base.OnSubscribeControlEvents(c);
			// The direct cast throws if the hosted control is not a MonthCalendar.
			MonthCalendar lDateControl = (MonthCalendar) c;
			lDateControl.DateChanged += new DateRangeEventHandler(OnDateChanged);
			lDateControl.DateSelected += new DateRangeEventHandler(OnDateSelected);
		}
		//----------------------------------------------------------------------
		protected override void OnUnsubscribeControlEvents(Control c)
		{
			base.OnUnsubscribeControlEvents(c);
			MonthCalendar lDateControl = (MonthCalendar) c;
			
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			lDateControl.DateChanged -= new DateRangeEventHandler(OnDateChanged);
			lDateControl.DateSelected -= new DateRangeEventHandler(OnDateSelected);
		}
		//----------------------------------------------------------------------
		void OnDateChanged(object pSender, DateRangeEventArgs pArgs)
		{
			// Without subscribers the calendar's event is dropped.
			if (DateChanged != null)
			{
				DateChanged(this, pArgs);
			}
		}
		//----------------------------------------------------------------------
		void OnDateSelected(object pSender, DateRangeEventArgs pArgs)
		{
			if (DateSelected != null)
			{
				DateSelected(this, pArgs);
			}
		}
	}
}
