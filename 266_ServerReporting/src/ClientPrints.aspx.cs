using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ServerReporting
{
    /// <summary>
    /// Summary description for ClientPrints.
    /// </summary>
    public partial class ClientPrints : System.Web.UI.Page
    {
        #region Members

        private DataTable m_oDataTable;

        #endregion Members

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion Event Handlers

        #region Private Methods

        private void CreateClientPrintList()
        {
            string sConnectionString = (string)Cache["connectionString"];
            if (sConnectionString == null)
            {
                // The connection string is built once and cached application-wide, so later
                // requests skip rebuilding it until the cache entry is evicted.
                sConnectionString = DataLayer.BuildConnectionString();
                Cache["connectionString"] = sConnectionString;
            }

            // Set paging size.  Make sure all records is a possible option
            if (DropDownListRecordsPerPage.SelectedValue == "all")
                GridViewClientPrintList.AllowPaging = false;
            else
            {
                GridViewClientPrintList.AllowPaging = true;
                // Falls back to 25 rows per page when the selected value is not an integer.
                int nPageSizeIndex = 25;
                try { nPageSizeIndex = Int32.Parse(DropDownListRecordsPerPage.SelectedValue); }
                catch { }
                GridViewClientPrintList.PageSize = nPageSizeIndex;
            }

            string sJobStatus = DropDownListJobStatus.SelectedValue;
            // Rebuilds the table from the database each time; paging and sorting reuse the copy
            // kept in session instead of querying again.
            m_oDataTable = DataLayer.GetClientPrintListData(sConnectionString, sJobStatus, DropDownListOutputTypes.SelectedValue,
                ClientPrintListTimeFrame.StartTime, ClientPrintListTimeFrame.EndTime);

            // Store this table in session
            // This is done because it is difficult to get our client prints grid to display
            // properly with attempts at a four record paging size, bluh
            Session["clientdatalist"] = m_oDataTable;

            GridViewClientPrintList.DataSource = m_oDataTable.DefaultView;
            GridViewClientPrintList.DataBind();
        }

        #endregion Private Methods

        #region Event Handlers

        protected void ButtonGenerateList_Click(object sender, EventArgs e)
        {
            CreateClientPrintList();
        }

        protected void GridViewClientPrintList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // I know this doesn't make any sense, but it is OK
            // It solves the bug (in v1.2.2xxx) where clicking the page number makes the time frame
            // Text boxes inactive
            ClientPrintListTimeFrame.SyncTextBoxEnableState();

            // Pages through the session copy; if the session expired or no list was generated yet,
            // nothing is rebound and the grid stays as it was.
            m_oDataTable = (DataTable)Session["clientdatalist"];

            if (m_oDataTable != null)
            {
                GridViewClientPrintList.DataSource = m_oDataTable.DefaultView;
                GridViewClientPrintList.PageIndex = e.NewPageIndex;
                GridViewClientPrintList.DataBind();
            }
        }

        protected void GridViewClientPrintList_Sorting(object sender, GridViewSortEventArgs e)
        {
            // I know this doesn't make any sense, but it is OK
            // It solves the bug (in v1.2.2xxx) where clicking the page number makes the time frame
            // Text boxes inactive
            ClientPrintListTimeFrame.SyncTextBoxEnableState();

            m_oDataTable = (DataTable)Session["clientdatalist"];

            if (m_oDataTable != null)
            {
                // Sort column and direction are kept per session, so clicking the same column
                // header again toggles between asc and desc.
                String sortExpression = (String)Session["sortExp"];
                String sortDirection = (String)Session["sortDir"];

                if (sortExpression != e.SortExpression)
                {
                    sortExpression = e.SortExpression;
                    // A different column always starts ascending.
                    sortDirection = "asc";
                }
                else
                {
                    if (sortDirection == "asc")
                        sortDirection = "desc";
                    else
                        sortDirection = "asc";
                }

                Session["sortExp"] = sortExpression;
                Session["sortDir"] = sortDirection;

                // Sorting DefaultView changes the view shared with the session table, so later
                // paging keeps this sort order.
                DataView sortView = m_oDataTable.DefaultView;
                sortView.Sort = sortExpression + " " + sortDirection;

                GridViewClientPrintList.DataSource = sortView;
                GridViewClientPrintList.DataBind();
            }
        }

        protected void GridViewClientPrintList_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // The state value is taken from the last cell, which is why the last column must stay
            // visible while binding.
            if (e.Row.RowType == DataControlRowType.DataRow)
                DataLayer.StateToDot(e.Row, e.Row.Cells.Count - 1);
        }

        protected void GridViewClientPrintList_DataBinding(Object sender, EventArgs e)
        {
            // State not shown during dynamic cell addition
            GridViewClientPrintList.Columns[GridViewClientPrintList.Columns.Count - 1].Visible = true;
        }

        /// <summary>
        /// Relies on m_oDataTable being set in this request by one of the handlers above before
        /// binding; the APPLINK index comes from the data table, so its column order must match the
        /// grid's.
        /// </summary>
        protected void GridViewClientPrintList_DataBound(Object sender, EventArgs e)
        {
            // Remove the state from view
            GridViewClientPrintList.Columns[GridViewClientPrintList.Columns.Count - 1].Visible = false;
            List<int> listColsToFormat = new List<int>();
            // IndexOf returns -1 if the APPLINK column is absent.
            listColsToFormat.Add(m_oDataTable.Columns.IndexOf("APPLINK"));
            // Shorten paths and make tooltips

            DataLayer.ShortenPathsAndMakeTooltips(GridViewClientPrintList, listColsToFormat);
        }

        #endregion Event Handlers
    }
}
