/*
 * Draws the job chart on demand: nothing happens on load, and only the generate button queries
 * data. The filters are the job-state checkboxes, the selected input-type index, the time frame
 * and the client/watched radio choice. Series 0, 1 and 2 are bound only when the all, finished and
 * failed boxes are checked, so an unchecked series is not rebound. The x-axis label interval and
 * the grid-line style are derived from the row count before the single redraw.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerReporting.Controls
{
    public class Graph : System.Web.UI.UserControl
    {
        #region Private Members
        /// <summary>
        /// Target number of x-axis labels; the label interval is the row count divided by this.
        /// </summary>
        const int MAX_X_AXIS_LEGEND_VALUES = 4;
        /// <summary>
        /// Row count above which horizontal grid lines are drawn.
        /// </summary>
        const int MAX_VERTICAL_GRIDLINES = 10;
        #endregion

        protected CheckBox CheckBoxJobsAll;
        protected CheckBox CheckBoxJobsFinished;
        protected CheckBox CheckBoxJobsFailed;
        protected InputTypes GraphInputTypes;
        protected TimeFrameSelect GraphTimeFrame;
        protected RadioButton RadioButtonWatched;
        protected RadioButton RadioButtonClient;
        protected Button ButtonGenerateGraph;
        protected WebChart.ChartControl ChartControlJobs;

        #region Control Events

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        private void CreateChart()
        {
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            DataTable dt = DataLayer.GetChartData(connectionString, CheckBoxJobsAll.Checked, CheckBoxJobsFinished.Checked, CheckBoxJobsFailed.Checked, GraphInputTypes.Selection, GraphTimeFrame.StartTime, GraphTimeFrame.EndTime, RadioButtonClient.Checked);
            
            if (CheckBoxJobsAll.Checked)
            {
                ChartControlJobs.Charts[0].DataSource = dt.DefaultView;
                ChartControlJobs.Charts[0].DataBind();
            }
            if (CheckBoxJobsFinished.Checked)
            {
                ChartControlJobs.Charts[1].DataSource = dt.DefaultView;
                ChartControlJobs.Charts[1].DataBind();
            }
            if (CheckBoxJobsFailed.Checked)
            {
                ChartControlJobs.Charts[2].DataSource = dt.DefaultView;
                ChartControlJobs.Charts[2].DataBind();
            }

            ChartControlJobs.Charts[0].LineMarker.Color = System.Drawing.Color.Black;
            ChartControlJobs.Charts[0].LineMarker.BorderColor = System.Drawing.Color.Black;

            //SET THE NUMBER OF VERTICAL GRID LINES
            ChartControlJobs.XValuesInterval = (dt.Rows.Count / MAX_X_AXIS_LEGEND_VALUES);

            // 11 or more rows use horizontal lines; 10 or fewer use none.
            if (dt.Rows.Count > MAX_VERTICAL_GRIDLINES)
            {
                ChartControlJobs.GridLines = WebChart.GridLines.Horizontal;
            }
            else
            {
                ChartControlJobs.GridLines = WebChart.GridLines.None;
            }
            ChartControlJobs.RedrawChart();
        }

        #endregion

        #region Control Events
        protected void ButtonGenerateGraph_Click(object sender, EventArgs e)
        {
            // Re-syncs the date boxes' enabled state with the time-frame choice before CreateChart
            // reads StartTime and EndTime.
            GraphTimeFrame.SyncTextBoxEnableState();
            CreateChart();
        }
        #endregion
    }
}
