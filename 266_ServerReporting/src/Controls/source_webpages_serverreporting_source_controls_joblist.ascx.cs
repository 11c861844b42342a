using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

namespace ServerReporting.Controls
{
    /// <summary>
    /// Filterable, sortable and pageable job list; the failed filter also lets jobs be resubmitted.
    /// </summary>
    public class JobList : System.Web.UI.UserControl
    {
        #region Private Members
        private string m_oSearchString = string.Empty;
        private string m_oQueueString = string.Empty;
        private DataTable m_oDataTable;
        #endregion

        protected DropDownList DropDownListJobStatus;
        protected InputTypes JobListInputTypes;
        protected DropDownList DropDownListRecordsPerPage;
        protected TimeFrameSelect JobListTimeFrame;
        protected Button ButtonResubmitJobs;
        protected Button ButtonGenerateList;
        protected GridView GridViewJobList;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A queue parameter on the first load lists that queue's working jobs straight
                // away.
                string queueParameter = Request.QueryString[Str.QUERY_QUEUE];
                if (queueParameter != null)
                {
                    this.m_oQueueString = queueParameter;
                    CreateJobList();
                }
            }
        }
        
        #region Public Methods
        /// <summary>
        /// Performs a job list search based on the search text.
        /// </summary>
        /// <param name="pSearchText">User's search text.</param>
        internal void PerformJobSearch(string pSearchText)
        {
            // Upper-cases the search and removes quotes. Wildcards * and ? become SQL LIKE % and
            // _.
            StringBuilder sb = new StringBuilder(pSearchText.ToUpper());
            
            sb.Replace("'", "");
            sb.Replace("\"", "");
            sb.Replace("*", "%");
            sb.Replace("?", "_");

            // A leading $ anchors the match after a backslash and a trailing $ anchors the end;
            // otherwise % is added. Example: "$A*$" becomes "%\A%".
            if (!sb.ToString().StartsWith("$"))
            {
                sb.Insert(0, "%");
            }
            else
            {
                sb.Insert(0, "%\\");
            }
            if (!sb.ToString().EndsWith("$"))
            {
                sb.Append("%");
            }

            // The $ anchors are removed only after they have been checked.
            sb.Replace("$", "");


            this.m_oSearchString = sb.ToString();
            CreateJobList();
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Creates the job list that shows the jobs and status of each.
        /// </summary>
        private void CreateJobList()
        {
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            
            
            
            // "all" turns paging off. A value that does not parse falls back to 25 rows per page.
            if(DropDownListRecordsPerPage.SelectedValue == "all")
            {
                this.GridViewJobList.AllowPaging = false;
            }
            else
            {
                this.GridViewJobList.AllowPaging = true;
                int recordsPerPage = 25;
                try
                {
                    recordsPerPage = int.Parse(DropDownListRecordsPerPage.SelectedValue);
                }
                catch
                {
                }
                this.GridViewJobList.PageSize = recordsPerPage;
            }

            // Get status.
            string status = DropDownListJobStatus.SelectedValue;
            // A queue request always lists working jobs, whatever status is picked in the
            // drop-down.
            if (this.m_oQueueString != string.Empty)
            {
                status = "working";
            }
            // Request the GridView be filled with Job Data.
            m_oDataTable = DataLayer.GetJobListData(connectionString, status,
                        this.JobListInputTypes.Selection, this.m_oSearchString, this.m_oQueueString, this.JobListTimeFrame.StartTime, this.JobListTimeFrame.EndTime);

            // The result is kept in session so that paging and sorting can rebind without querying
            // again.
            Session[Str.SESSION_JOBLIST] = m_oDataTable;
            GridViewJobList.DataSource = m_oDataTable.DefaultView;
            GridViewJobList.DataBind();

            // Change the displayed columns based on the filter and if working jobs are included.
            if (status == "failed")
            {
                this.GridViewJobList.Columns[0].Visible = true;
                this.ButtonResubmitJobs.Enabled = true;
                this.ButtonResubmitJobs.Visible = true;
            }
            else
            {
                this.GridViewJobList.Columns[0].Visible = false;
                this.ButtonResubmitJobs.Visible = false;
                this.ButtonResubmitJobs.Enabled = false;
            }
            // Column 1 of the select command is the job-id which is always hidden.
            // Find the index of the column and then add 1 since the first column is a checkbox.
            int conversionTimeColIndex = m_oDataTable.Columns.IndexOf(Str.COLUMN_CONVERSION_TIME) + 1;
            int stopTimeColIndex = m_oDataTable.Columns.IndexOf(Str.COLUMN_STOP_TIME) + 1;
            if (status == "working")
            {
                // If working jobs are included, don't show the column for conversion time.
                this.GridViewJobList.Columns[conversionTimeColIndex].Visible = false;
                this.GridViewJobList.Columns[stopTimeColIndex].Visible = false;
            }
            else
            {
                // Otherwise, jobs should only have a completed state, so show the column.
                this.GridViewJobList.Columns[conversionTimeColIndex].Visible = true;
                this.GridViewJobList.Columns[stopTimeColIndex].Visible = true;
            }

        }

        /// <summary>
        /// Interpret the file paths and show more descriptive shortened paths.
        /// </summary>
        private void PostProcessFilePaths()
        {
            // The offset accounts for the checkbox column that comes before the data columns.
            int first = 1; // first column index
            List<int> indexList = new List<int>();
            indexList.Add(first + m_oDataTable.Columns.IndexOf(Str.COLUMN_INPUT_PATH));
            indexList.Add(first + m_oDataTable.Columns.IndexOf(Str.COLUMN_OUTPUT_PATH));
            DataLayer.ShortenPathsAndMakeTooltips(GridViewJobList, indexList);
        }
        #endregion


        #region Event Handling
        /// <summary>
        /// Event handler for generate list button creates the jobs list.
        /// </summary>
        /// <param name="sender">System object sending event.</param>
        /// <param name="e">Event arguments.</param>
        protected void ButtonGenerateList_Click(object sender, EventArgs e)
        {
            this.JobListTimeFrame.SyncTextBoxEnableState();
            // Get the search string from the master page.
            string searchString = string.Empty;
            Mirilix bbPage = (Mirilix)Page.Master;
            searchString = bbPage.SearchText;
            // If the search string has text in it, perform a search.
            if (searchString != null && searchString != "" && searchString != string.Empty)
            {
                this.PerformJobSearch(searchString);
            }
            // Otherwise, create the full job list.
            else
            {
                CreateJobList();
            }
        }

        protected void ButtonResubmitJobs_Click(Object sender, EventArgs e)
        {
            this.JobListTimeFrame.SyncTextBoxEnableState();
            List<string> list = new List<string>();
            // Get the datagridview.
            for (int i = 0; i < GridViewJobList.Rows.Count; i++)
            {
                // Get the row.
                GridViewRow row = (GridViewRow)GridViewJobList.Rows[i];
                //get the first cell being a check box
                bool isChecked = ((CheckBox)row.FindControl("chkSelect")).Checked;
                //if its checked then read the columnindex by 2 (positions)
                if (isChecked)
                {
                    // Cell 2 holds the shortened input path; its tooltip carries the full path
                    // that the resubmit needs.
                    list.Add(GridViewJobList.Rows[i].Cells[2].ToolTip);
                }
            }

            // For each inputpath,
            foreach (string inputPath in list)
            {
                // Resubmitting writes an empty ".now" file next to each input that still exists,
                // and an existing marker is left as it is.
                if (File.Exists(inputPath))
                {
                    ProcessData.LogDebug(null, "Resubmitting failed job:  " + inputPath);
                    // Create a .now file for each one.
                    string noNowFile = inputPath + ".now";
                    if (!File.Exists(noNowFile))
                    {
                        FileStream s = File.Create(noNowFile);
                        s.Close();
                    }
                }
                else
                {
                    ProcessData.LogDebug(null, "Tried to resubmit job, but file is missing:  " + inputPath);
                }
            }
        }
        protected void GridViewJobList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            this.JobListTimeFrame.SyncTextBoxEnableState();
            // Paging rebinds the list kept in session; if the session has expired, the page change
            // is ignored.
            this.m_oDataTable = (DataTable)Session[Str.SESSION_JOBLIST];
            if (this.m_oDataTable != null)
            {
                this.GridViewJobList.DataSource = this.m_oDataTable.DefaultView;
                this.GridViewJobList.PageIndex = e.NewPageIndex;
                this.GridViewJobList.DataBind();
            }
        }

        protected void GridViewJobList_Sorting(Object sender, GridViewSortEventArgs e)
        {
            this.JobListTimeFrame.SyncTextBoxEnableState();
            this.m_oDataTable = (DataTable)Session[Str.SESSION_JOBLIST];
            if (this.m_oDataTable != null)
            {
                string sortingExpression = (string)Session[Str.SESSION_SORT_EXP];
                string sortingDirection = (string)Session[Str.SESSION_SORT_DIR];
                // A new column starts ascending, and clicking the same column again switches the
                // direction.
                if (sortingExpression != e.SortExpression)
                {
                    sortingExpression = e.SortExpression;
                    sortingDirection = Str.SORT_ASC;
                }
                else if (sortingDirection == Str.SORT_ASC)
                {
                    sortingDirection = Str.SORT_DESC;
                }
                else
                {
                    sortingDirection = Str.SORT_ASC;
                }
                Session[Str.SESSION_SORT_EXP] = sortingExpression;
                Session[Str.SESSION_SORT_DIR] = sortingDirection;
                DataView dataView = this.m_oDataTable.DefaultView;
                dataView.Sort = sortingExpression + " " + sortingDirection;
                this.GridViewJobList.DataSource = dataView;
                this.GridViewJobList.DataBind();
            }
        }

        /// <summary>
        /// The delete command is used as the "details" action. The empty catch ignores a bad id,
        /// and also the abort that Redirect throws.
        /// </summary>
        protected void GridViewJobList_RowDeleting(Object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // Use the JOBID to remember which job details to show.
                // The JOBID is stored in a hidden row (at the far right).
                int jobIdIndex = GridViewJobList.Columns.Count - 1;
                int jobId = Int32.Parse(GridViewJobList.Rows[e.RowIndex].Cells[jobIdIndex].Text);
                // Stash the job ID away so that the job details control can know which job to query for.
                Session[Str.SESSION_JOBID] = jobId;
                // Go to the job details page.
                Response.Redirect(Str.PAGE_DETAILS);
            }
            catch
            {
            }
        }

        protected void GridViewJobList_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Hide statis of certain columns.
                // Column 1 of the select command is the job-id which is always hidden.
                // Find the index of the column and then add 1 since the first column is a checkbox.
                int conversionTimeColIndex = m_oDataTable.Columns.IndexOf(Str.COLUMN_CONVERSION_TIME) + 1;
                // Turn failed, working, and canceled actions into red dots.
                if (DataLayer.StateToDot(e.Row, e.Row.Cells.Count - 2))
                {
                    // Change the converstion time into seconds instead of days.
                    try
                    {
                        // The stored time is in days; cells that fail to parse are left blank.
                        decimal seconds = Decimal.Parse(e.Row.Cells[conversionTimeColIndex].Text);
                        e.Row.Cells[conversionTimeColIndex].Text = DataLayer.ConvertDaysToSecondsString(seconds);
                    }
                    catch
                    {
                        e.Row.Cells[conversionTimeColIndex].Text = "";
                    }
                }
                else
                {
                    // If the status is invalid, conversion time and stop time will show incorrectly.
                    e.Row.Cells[conversionTimeColIndex].Text = "";
                    int stopTimeColIndex = m_oDataTable.Columns.IndexOf(Str.COLUMN_STOP_TIME) + 1;
                    e.Row.Cells[stopTimeColIndex].Text = "";
                }
            }
        }

        protected void GridViewJobList_DataBinding(Object sender, EventArgs e)
        {
            // The two trailing columns, state and job id, are visible during binding so their
            // cells get data, and they are hidden again afterwards.
            GridViewJobList.Columns[GridViewJobList.Columns.Count - 1].Visible = true;
            GridViewJobList.Columns[GridViewJobList.Columns.Count - 2].Visible = true;
        }

        protected void GridViewJobList_DataBound(Object sender, EventArgs e)
        {
            GridViewJobList.Columns[GridViewJobList.Columns.Count - 1].Visible = false;
            GridViewJobList.Columns[GridViewJobList.Columns.Count - 2].Visible = false;
            // Post-process the file paths to get small at a glance path.
            PostProcessFilePaths();
        }
        #endregion
    }
}
