/*
 * Turns a time-frame drop-down and two date text boxes into a StartTime and EndTime pair, which
 * the job list and graph read. Only the "custom" choice uses the text boxes: they are enabled only
 * then, and when their text fails to parse it falls back to fixed offsets from now. Each property
 * read recomputes its value from the current clock.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerReporting.Controls
{
    public class TimeFrameSelect : System.Web.UI.UserControl
    {
        protected DropDownList DropDownListTimeframe;
        protected TextBox TextBoxDateFrom;
        protected TextBox TextBoxDateTo;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region Public Methods

        internal void SyncTextBoxEnableState()
        {
            if (DropDownListTimeframe.SelectedValue == "custom")
            {
                TextBoxDateFrom.Enabled = true;
                TextBoxDateTo.Enabled = true;
            }
            else
            {
                TextBoxDateFrom.Enabled = false;
                TextBoxDateTo.Enabled = false;
            }
        }
        
        #endregion

        #region Public properties
        public DateTime StartTime
        {
            get
            {
                DateTime time;
                switch(DropDownListTimeframe.SelectedValue)
                {
                    case "custom":
                        try
                        {
                            time = DateTime.Parse(TextBoxDateFrom.Text);
                        }
                        catch
                        {
                            // An unparsable custom start falls back to six days before now,
                            // keeping the time of day, whereas lastweek starts at midnight.
                            time = (DateTime.Now).AddDays(-6);
                        }
                        return time;
                    case "today":
                        return DateTime.Today;
                    case "lastweek":
                        return DateTime.Today.AddDays(-6);
                    case "lastmonth":
                        return DateTime.Today.AddMonths(-1);
                    case "lastyear":
                        return DateTime.Today.AddYears(-1);
                    case "thisweek":
                        time = DateTime.Today;
                        // DayOfWeek's hash code is its integer value, with Sunday as 0, so this
                        // steps back to the most recent Sunday; on a Wednesday it subtracts 3
                        // days.
                        return time.AddDays(-1 * time.DayOfWeek.GetHashCode());
                    case "thismonth":
                        time = DateTime.Today;
                        // On the 15th, this subtracts 14 days to reach the first of the month.
                        return time.AddDays(-1 * (time.Day - 1));
                    case "thisyear":
                        time = DateTime.Today;
                        // At DayOfYear 32 (1 February), this subtracts 31 days to reach 1 January.
                        return time.AddDays(-1 * (time.DayOfYear - 1));
                    case "none":
                    default:
                        // "none" and any unknown value give a start one day after now, which is
                        // later than the default EndTime of now.
                        return (DateTime.Now).AddDays(1);
                }
            }
        }
        public DateTime EndTime
        {
            get
            {
                if (DropDownListTimeframe.SelectedValue == "custom")
                {
                    try
                    {
                        return DateTime.Parse(TextBoxDateTo.Text);
                    }
                    catch
                    {
                        return DateTime.Now;
                    }
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }
        #endregion
    }
}
