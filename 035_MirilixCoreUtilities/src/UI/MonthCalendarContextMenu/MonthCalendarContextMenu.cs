using System.Windows.Forms;
using System.Drawing;
namespace Mirilix.Core.Utilities.UI.MonthCalendarContextMenu
{
    /// <summary>
    /// Context menu holding a single month calendar. It re-raises the calendar's range events as
    /// one date, with this strip as the sender.
    /// </summary>
    public class MonthCalendarContextMenuStrip : ContextMenuStrip
    {
        public event DateExactEventHandler DateChanged;
        public event DateExactEventHandler DateSelected;

        MonthCalendarToolStripItem monthCalendarStripItem = new MonthCalendarToolStripItem();
        public MonthCalendarContextMenuStrip()
        {
            this.ShowItemToolTips = false;
            this.ShowImageMargin = false;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Needs the SupportsTransparentBackColor style set just above, or a transparent
            // BackColor is not accepted.
            this.BackColor = Color.Transparent;
            this.AutoSize = true;
            monthCalendarStripItem.DateChanged += new DateRangeEventHandler(monthCalendarStripItem_DateChanged);
            monthCalendarStripItem.DateSelected += new DateRangeEventHandler(monthCalendarStripItem_DateSelected);
            this.Items.Add(monthCalendarStripItem);
        }

        void monthCalendarStripItem_DateSelected(object sender, DateRangeEventArgs e)
        {
            if (this.DateSelected != null)
                this.DateSelected(this, e.Start);
        }

        void monthCalendarStripItem_DateChanged(object sender, DateRangeEventArgs e)
        {
            if (this.DateChanged != null)
                this.DateChanged(this, e.Start);
        }
    }

    /// <summary>
    /// Hosts a MonthCalendar so it can be placed in a ToolStrip.
    /// </summary>
    public class MonthCalendarToolStripItem : ToolStripControlHost
    {
        /// <summary>
        /// A one-day limit makes the start of every reported range the whole selection.
        /// </summary>
        public MonthCalendarToolStripItem()
            : base(new MonthCalendar())
        {
            ((MonthCalendar)this.Control).MaxSelectionCount = 1;
        }

        // Expose the MonthCalendar Control as a property.
        public MonthCalendar MonthCalendarControl
        {
            get
            {
                // Return the underlying MonthCalendar control.
                return this.Control as MonthCalendar;
            }
        }

        /// <summary>
        /// ToolStripControlHost calls this for the hosted control, so the handlers follow that
        /// control rather than being wired in the constructor.
        /// </summary>
        protected override void OnSubscribeControlEvents(Control c)
        {
            // Call the base implementation.
            base.OnSubscribeControlEvents(c);

            // Cast c to the MonthCalendar type.
            var monthCalendar = (MonthCalendar)c;

            // Attach handlers to the DateChanged and DateSelected events.
            monthCalendar.DateChanged += new DateRangeEventHandler(OnDateChanged);
            monthCalendar.DateSelected += new DateRangeEventHandler(OnDateSelected);
        }

        /// <summary>
        /// Delegates for the same method on the same instance compare equal, so a new delegate
        /// removes the one added on subscribe.
        /// </summary>
        protected override void OnUnsubscribeControlEvents(Control c)
        {
            // Call the base method.
            base.OnUnsubscribeControlEvents(c);

            // Cast c to the MonthCalendar type.
            MonthCalendar monthCalendar = (MonthCalendar)c;

            // Detach the DateChanged and DateSelected event handlers.
            monthCalendar.DateChanged -= new DateRangeEventHandler(OnDateChanged);
            monthCalendar.DateSelected -= new DateRangeEventHandler(OnDateSelected);
        }
        // Raised when the calendar's date changes.
        public event DateRangeEventHandler DateChanged;
        // Raised when a date is selected in the calendar.
        public event DateRangeEventHandler DateSelected;

        // Forward the calendar's DateChanged event to the subscribers if set.
        private void OnDateChanged(object sender, DateRangeEventArgs e)
        {
            // Check the DateChanged event has subscribers.
            if (DateChanged != null)
            {
                // Raise the event.
                DateChanged(this, e);
            }
        }

        /// <summary>
        /// Re-raised with the item as sender instead of the calendar.
        /// </summary>
        private void OnDateSelected(object sender, DateRangeEventArgs e)
        {
            // Check the DateSelected event has subscribers.
            if (DateSelected != null)
            {
                // Raise the event.
                DateSelected(this, e);
            }
        }
    }
}
