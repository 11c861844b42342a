/*
 * Builds a new ProcessData on every load and binds its table to the grid, giving one row per
 * running server process with cpu, memory and owner.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mirilix.Utilities;

namespace ServerReporting.Controls
{
    public partial class DashboardProcessList : System.Web.UI.UserControl
    {
        internal ProcessData m_oProcessList;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A fresh instance has no stored cpu times, so every row's cpu shows 00 on this first
            // sample.
            m_oProcessList = new ProcessData();

            UpdateProcessList();
        }

        private void UpdateProcessList()
        {
            DataTable oData = m_oProcessList.GetProcessTableData();

            GridViewDashboardProcesses.DataSource = oData.DefaultView;
            GridViewDashboardProcesses.DataBind();
        }
    }
}
