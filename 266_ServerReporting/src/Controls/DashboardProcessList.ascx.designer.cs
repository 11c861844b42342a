namespace ServerReporting.Controls
{
    public partial class DashboardProcessList
    {
        protected global::System.Web.UI.WebControls.GridView GridViewDashboardProcesses;
    }
}
