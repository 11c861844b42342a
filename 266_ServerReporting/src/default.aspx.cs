/*
 * Makes sure the application cache holds a connection string whenever the overview page loads,
 * building it with DataLayer.BuildConnectionString on a miss. The page's Load runs before its
 * child controls' Load, so the dashboard controls normally find the key already set, though each
 * still checks it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerReporting
{
    public class _Default : System.Web.UI.Page
    {
        protected ServerReporting.Controls.DashboardGraph DashboardGraph;
        protected ServerReporting.Controls.DashboardJobList DashboardJobList;
        protected ServerReporting.Controls.DashboardQueues DashboardQueues;
        protected ServerReporting.Controls.DashboardProcessList DashboardProcessList;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Cache[Str.CACHE_CONNECTION_STRING] == null)
            {
                Cache[Str.CACHE_CONNECTION_STRING] = DataLayer.BuildConnectionString();
            }
        }
    }
}
