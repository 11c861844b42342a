/*
 * Provides a context menu whose only item is a hosted month calendar, passing the calendar's date
 * events on to its own subscribers as a single date with the strip as sender.
 */
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.MonthCalendarContextMenu
{
    public class MonthCalendarContextMenuStrip : ContextMenuStrip
    {
        public MonthCalendarContextMenuStrip()
        {
            monthCalendarStripItem = new MonthCalendarToolStripItem();

            ShowItemToolTips = false;
            ShowImageMargin = false;

            // The transparent-background style has to be on before BackColor is set to
            // Transparent, since a control without it rejects that color.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            BackColor = System.Drawing.Color.Transparent;

            AutoSize = true;

            monthCalendarStripItem.DateChanged += monthCalendarStripItem_DateChanged;
            monthCalendarStripItem.DateSelected += monthCalendarStripItem_DateSelected;

            //  Now add MonthCalendarToolStripItem
            Items.Add(monthCalendarStripItem);
        }

        MonthCalendarToolStripItem monthCalendarStripItem;

        void monthCalendarStripItem_DateSelected(object sender, DateRangeEventArgs e)
        {
            // Bubble event
            if (DateSelected != null)
            {
                // Only e.Start is passed on; the hosted item limits selection to one day, so Start
                // is the whole selection.
                DateSelected(this, e.Start);
            }
        }

        void monthCalendarStripItem_DateChanged(object sender, DateRangeEventArgs e)
        {
            // Bubble event
            if (DateChanged != null)
            {
                DateChanged(this, e.Start);
            }
        }

        public event DateExactEventHandler DateChanged;
        public event DateExactEventHandler DateSelected;
    }
}
