using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ServerReporting.Controls
{
    public class ProcessList : System.Web.UI.UserControl
    {
        internal ProcessData m_oProcessList;
        string m_sUsername;

        protected Button ButtonRestartServer;
        protected Button ButtonStopServer;
        protected GridView GridViewProcesses;

        /// <summary>
        /// Loading the data table adapter and finding the processes from the database
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound only on the first request, so on postbacks the row indexes still
            // match the rendered rows; the handlers still get the process data and the username.
            if (!IsPostBack)
            {
                UpdateProcessList();
            }
            else
            {
                m_oProcessList = new ProcessData();
                // A session that expired since the page was shown no longer holds the username.
                LoadUsername();
            }
        }

        /// <summary>
        /// The username is cached in the session so the lookup runs at most once per session.
        /// </summary>
        void LoadUsername()
        {
            m_sUsername = (string)Session["bbserveruser"];

            // Get the username when we really need it
            if (m_sUsername == null)
            {
                m_sUsername = ProcessData.GetServerUsername();
                Session["bbserveruser"] = m_sUsername;
            }
        }

        /// <summary>
        /// Update the table of process data from the database
        /// </summary>
        void UpdateProcessList()
        {
            m_oProcessList = new ProcessData();
            DataTable table = m_oProcessList.GetProcessTableData();
            DataView tableView = table.DefaultView;
            tableView.Sort = "procName";
            GridViewProcesses.DataSource = tableView;
            GridViewProcesses.DataBind();

            // Check whether to enable the server restart controls
            bool bEnableControls = false;
            foreach (GridViewRow row in GridViewProcesses.Rows)
            {
                // Cell 0 holds the process name, so the controls are offered only while the
                // monitoring process appears in the list, compared case-insensitively.
                if (row.Cells[0].Text.ToLower() == "portmonitor")
                {
                    bEnableControls = true;
                    break;
                }
            }

            // If it looks like we should be able to control the processes then we also need to
            // check that the user has the rights to do so.
            if (bEnableControls)
            {
                // The username is looked up only when the monitor is running.
                LoadUsername();

                if (!m_oProcessList.testProcessControl(m_sUsername))
                {
                    bEnableControls = false;
                }
            }

            if (bEnableControls)
            {
                ButtonRestartServer.Enabled = true;
                ButtonStopServer.Enabled = true;
            }
            else
            {
                ButtonRestartServer.Enabled = false;
                ButtonStopServer.Enabled = false;

                // If we are not allowing stop/start of the server, don't display the Stop button
                GridViewProcesses.Columns[GridViewProcesses.Columns.Count - 1].Visible = false;
            }
        }

        /// <summary>
        /// Stopping a process that is running
        /// </summary>
        protected void GridViewProcesses_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                // Cell 1 holds the process id and cell 0 the name, matching the bound column
                // order.
                string id = GridViewProcesses.Rows[e.RowIndex].Cells[1].Text;
                string procname = GridViewProcesses.Rows[e.RowIndex].Cells[0].Text;

                // refresh the page once the process is stopped, there is a delay of 2 seconds to allow the process to stop. if its not called its will refresh to early an return the same data
                if (m_oProcessList.stopProcess(m_sUsername, procname, id) == true)
                {
                    Response.AddHeader("Refresh", "2");
                }
            }
            catch (Exception)
            {
            }
            // Cancelling the delete keeps the grid from trying to delete through a data source;
            // the row disappears only when the delayed refresh reloads the list.
            e.Cancel = true;
        }

        protected void ButtonStopServer_Click(object sender, EventArgs e)
        {
            // A four-second refresh gives the whole server longer to stop than a single process
            // gets.
            if (m_oProcessList.stopRestartServer(m_sUsername, false))
                Response.AddHeader("Refresh", "4");
        }

        protected void ButtonRestartServer_Click(object sender, EventArgs e)
        {
            if (m_oProcessList.stopRestartServer(m_sUsername, true))
                Response.AddHeader("Refresh", "4");
        }
    }
}
