/*
 * Fills the dashboard job grid from a cached job-list table, refreshed from the database at most
 * once a minute, then shortens the input-path cells to 32 characters with tooltips. The last grid
 * column is made visible only while binding and hidden again once binding finishes. Its cells are
 * therefore filled during binding, where RowDataBound hands that last cell's index to
 * DataLayer.StateToDot, yet the column is not rendered.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

namespace ServerReporting.Controls
{
    public class DashboardJobList : System.Web.UI.UserControl
    {
        protected GridView GridViewDashboardJobList;

        protected void Page_Load(object sender, EventArgs e)
        {
            CreateDefaultJobList();
        }

        private void CreateDefaultJobList()
        {
           

            DataTable dataTable = (DataTable)Cache[Str.CACHE_DEFAULT_JOBLIST_DATA];
            if (dataTable == null)
            {
                string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
                if (connectionString == null)
                {
                    connectionString = DataLayer.BuildConnectionString();
                    Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
                }
                dataTable = DataLayer.GetJobListData(connectionString);
                // The one-minute absolute expiry is shorter than the chart's five minutes;
                // NoSlidingExpiration means that reads do not extend it.
                Cache.Insert(Str.CACHE_DEFAULT_JOBLIST_DATA, dataTable, null, DateTime.Now.AddMinutes(1), System.Web.Caching.Cache.NoSlidingExpiration);
            }
            GridViewDashboardJobList.DataSource = dataTable;
            GridViewDashboardJobList.DataBind();

            List<int> pathCols = new List<int>();
            // IndexOf returns -1 if the table has no input-path column, and that value is passed
            // on unchanged.
            pathCols.Add(dataTable.Columns.IndexOf(Str.COLUMN_INPUT_PATH));
            DataLayer.ShortenPathsAndMakeTooltips(GridViewDashboardJobList, pathCols, 32);
        }

        protected void GridViewDashboardJobList_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            DataLayer.StateToDot(e.Row, e.Row.Cells.Count - 1);
        }

        protected void GridViewDashboardJobList_DataBinding(Object sender, EventArgs e)
        {
            this.GridViewDashboardJobList.Columns[this.GridViewDashboardJobList.Columns.Count - 1].Visible = true;
        }

        protected void GridViewDashboardJobList_DataBound(Object sender, EventArgs e)
        {
            this.GridViewDashboardJobList.Columns[this.GridViewDashboardJobList.Columns.Count - 1].Visible = false;
        }
    }
}
