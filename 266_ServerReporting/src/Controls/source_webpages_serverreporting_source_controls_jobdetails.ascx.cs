using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ServerReporting.Controls
{
    /// <summary>
    /// Shows the details and history of the job whose id JobList put into session.
    /// </summary>
    public class JobDetails : System.Web.UI.UserControl
    {
        protected DetailsView DetailsViewJob;
        protected GridView GridViewJobHistory;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing or non-integer session id throws here; the catch then logs the error
                // and leaves both views unbound.
                int jobId = (int)Session[Str.SESSION_JOBID];
                CreateDetailsTable(jobId);
                CreateHistoryTable(jobId);
            }
            catch (Exception ex)
            {
                ProcessData.LogError("JobDetails.Page_Load", null, ex);
            }
        }
        
        /// <summary>
        /// Create the DetailsView table of the Job Details Page from the database.
        /// The JOBID selects which Job to get details for.
        /// </summary>
        /// <param name="pJobId">The JOBID of the job to get details for.</param>
        private void CreateDetailsTable(int pJobId)
        {
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            // CreateDetailsTable procedure in the database shows different output columns depending on if the job is unfinished.
            // The boolean will be set for whether or not the job has finished.
            bool jobIsFinished;
            DataTable dataTable = DataLayer.GetJobDetailsData(connectionString, pJobId, out jobIsFinished);
            this.DetailsViewJob.DataSource = dataTable;
            this.DetailsViewJob.DataBind();
            
            // Change output if the job is unfinished.
            if (jobIsFinished == false)
            {
                // Remove the last row, which will be the errormessage row since it comes
                // after 7 rows, which are jobID, status, percent complete, hostname, inputpath,
                // start date, and finish date. (File modified time is no longer displayed.)
                this.DetailsViewJob.Fields[this.DetailsViewJob.Fields.Count - 1].Visible = false;
            }
        }

        /// <summary>
        /// Changes the GridView of Job History based on queries to the database.
        /// </summary>
        /// <param name="pJobId">The JOBID that identifies the history for the job to be created.</param>
        private void CreateHistoryTable(int pJobId)
        {
            string connectionString = (string)Cache[Str.CACHE_CONNECTION_STRING];
            if (connectionString == null)
            {
                connectionString = DataLayer.BuildConnectionString();
                Cache[Str.CACHE_CONNECTION_STRING] = connectionString;
            }
            // Query the database.
            DataTable table = DataLayer.GetJobHistoryData(connectionString, pJobId);
            GridViewJobHistory.DataSource = table.DefaultView;
            GridViewJobHistory.DataBind();
        }

        protected void GridViewJobHistory_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cell 2 holds the state, and the text of cell 1 is cleared while the job is
                // unfinished.
                if (DataLayer.JobIsUnfinished(e.Row.Cells[2].Text))
                {
                    e.Row.Cells[1].Text = "";
                }
            }
        }

        protected void DetailsViewJob_DataBound(object sender, EventArgs e)
        {
            // Row 7 is read as the state; rows 5 and 6 are cleared for unfinished jobs. The
            // indexes follow the field order of the view.
            if (DataLayer.JobIsUnfinished(DetailsViewJob.Rows[7].Cells[1].Text))
            {
                DetailsViewJob.Rows[5].Cells[1].Text = "";
                DetailsViewJob.Rows[6].Cells[1].Text = "";
            }
        }
    }
}
