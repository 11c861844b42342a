/*
 * Binds the dashboard's recent-jobs chart on every page load from a chart data table shared
 * through the application cache. The connection string is also cached, built on first need and
 * then reused. The table is refetched at most once per five-minute absolute expiry, so everyone
 * who loads the dashboard in that window sees the same data. Both chart series read the same
 * DefaultView, and the chart is redrawn only after both are bound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;

namespace ServerReporting.Controls
{
    public class DashboardGraph : System.Web.UI.UserControl
    {
        protected WebChart.ChartControl ChartControlRecentJobs;

        protected void Page_Load(object sender, EventArgs e)
        {
            CreateDefaultChart();
        }

        /// <summary>
        /// Create the default graph to show when first arriving to the overview page.
        /// </summary>
        private void CreateDefaultChart()
        {
            DataTable dt = (DataTable)Cache[Str.CACHE_DEFAULT_CHART_DATA];
            if (dt == null)
            {
                string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
                if (connectionString == null)
                {
                    connectionString = DataLayer.BuildConnectionString();
                    Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
                }
                dt = DataLayer.GetChartData(connectionString);
                Cache.Insert(Str.CACHE_DEFAULT_CHART_DATA, dt, null, DateTime.Now.AddMinutes(5), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            ChartControlRecentJobs.Charts[0].DataSource = dt.DefaultView;
            ChartControlRecentJobs.Charts[1].DataSource = dt.DefaultView;
            ChartControlRecentJobs.Charts[0].DataBind();
            ChartControlRecentJobs.Charts[1].DataBind();
            // Marker colours are set after binding and before RedrawChart so that the redraw uses
            // them.
            ChartControlRecentJobs.Charts[1].LineMarker.Color = Color.Black;
            ChartControlRecentJobs.Charts[1].LineMarker.BorderColor = Color.Black;

            ChartControlRecentJobs.RedrawChart();
        }
    }
}
