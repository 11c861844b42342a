/*
 * Binds the conversion-queue DetailsView on each page load from DataLayer.GetJobQueues, using the
 * application-cached connection string and creating it on first need. Unlike the chart and
 * job-list tables, the queue table itself is not cached, so every request queries the database.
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
    public class DashboardQueues : System.Web.UI.UserControl
    {
        protected DetailsView DetailsViewConversionQueues;

        protected void Page_Load(object sender, EventArgs e)
        {
            GetQueueData();
        }

        private void GetQueueData()
        {
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            DataTable dt = DataLayer.GetJobQueues(connectionString);
            this.DetailsViewConversionQueues.DataSource = dt;
            this.DetailsViewConversionQueues.DataBind();
        }

        /// <summary>
        /// Does nothing after binding.
        /// </summary>
        protected void DetailsViewConversionQueues_DataBound(object sender, EventArgs e)
        {
        }
    }
}
