using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.MonthCalendarContextMenu
{
    /// <summary>
    /// Hosts a MonthCalendar in a tool strip and re-raises its date events with this item as the
    /// sender.
    /// </summary>
    public class MonthCalendarToolStripItem : ToolStripControlHost
    {
        /// <summary>
        /// The base class keeps the new calendar as Control, and every cast in this class relies on
        /// that.
        /// </summary>
        public MonthCalendarToolStripItem() : base(new MonthCalendar())
        {
            //  This will prevent end-use from selecting multiple dates, as in 6/24/2015-6-26/2015
            (Control as MonthCalendar).MaxSelectionCount = 1;

        }

        /// <summary>
        ///     Return MonthCalendar control
        /// </summary>
        public MonthCalendar MonthCalendarControl
        {
            get { return Control as MonthCalendar; }
        }

        /// <summary>
        ///     Overriden. Use it to subscribe to internal control events
        /// </summary>
        protected override void OnSubscribeControlEvents(Control c)
        {
            // The host calls this when it takes the control. The cast throws if the hosted control
            // is not a MonthCalendar.
            base.OnSubscribeControlEvents(c);

            var ctrl = (MonthCalendar) c;
            ctrl.DateChanged += OnDateChanged;
            ctrl.DateSelected += OnDateSelected;
        }

        /// <summary>
        ///     Overriden. Use it to unsubscribe from internal control events
        /// </summary>
        protected override void OnUnsubscribeControlEvents(Control c)
        {
            // Mirrors the subscribe override so that no handlers stay attached to a control the
            // host has released.
            base.OnUnsubscribeControlEvents(c);

            var ctrl = (MonthCalendar) c;
            ctrl.DateChanged -= OnDateChanged;
            ctrl.DateSelected -= OnDateSelected;
        }

        /// <summary>
        ///     Occurs when the selected date range changes by means of user input or programmatically.
        /// </summary>
        public event DateRangeEventHandler DateChanged;

        /// <summary>
        ///     Occurs after the selected date range changes by means of user input or programmatically.
        /// </summary>
        public event DateRangeEventHandler DateSelected;

        private void OnDateChanged(object sender, DateRangeEventArgs e)
        {
            if (DateChanged != null)
            {
                // The sender becomes this item rather than the calendar.
                DateChanged(this, e);
            }
        }

        private void OnDateSelected(object sender, DateRangeEventArgs e)
        {
            if (DateSelected != null)
            {
                DateSelected(this, e);
            }
        }
    }
}
