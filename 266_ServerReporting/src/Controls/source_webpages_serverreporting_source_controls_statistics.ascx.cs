/*
 * Binds two DetailsViews, job statistics and client print statistics, from tables kept in the
 * application cache. Each table is checked and refilled separately, so one can expire and be
 * recomputed while the other is still served from cache; both use a five-minute absolute expiry.
 * The connection string is resolved before either check, even when both tables are cached.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace ServerReporting.Controls
{
    public class Statistics : System.Web.UI.UserControl
    {
        protected DetailsView DetailsViewJobStatistics;
        protected DetailsView DetailsViewClientPrints;

        /// <summary>
        /// Load Page Data.
        /// </summary>
        /// <param name="sender">System object that triggered the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            GetStatsData();
        }

        /// <summary>
        /// Queries for the table data for the layout.
        /// </summary>
        private void GetStatsData()
        {
            // Both cache reads happen up front and keep references, so an entry that expires later
            // in the request is still used here.
            DataTable dataTable = (DataTable)Cache[Str.CACHE_STATISTICS];
            DataTable clientData = (DataTable)Cache[Str.CACHE_CLIENT_STATS];
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            // A null from the cache means the entry is absent or expired, and it triggers one
            // recomputation for that table.
            if (dataTable == null)
            {
                dataTable = DataLayer.CalculateJobStats(connectionString);
                Cache.Insert(Str.CACHE_STATISTICS, dataTable, null, DateTime.Now.AddMinutes(5), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            if (clientData == null)
            {
                clientData = DataLayer.CalculateClientPrintStats(connectionString);
                Cache.Insert(Str.CACHE_CLIENT_STATS, clientData, null, DateTime.Now.AddMinutes(5), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            
            DetailsViewJobStatistics.DataSource = dataTable;
            DetailsViewJobStatistics.DataBind();
            DetailsViewClientPrints.DataSource = clientData;
            DetailsViewClientPrints.DataBind();
        }
    }
}
