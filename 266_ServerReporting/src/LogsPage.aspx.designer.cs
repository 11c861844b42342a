namespace ServerReporting
{
	public partial class LogsPage
	{
		protected global::System.Web.UI.WebControls.DropDownList DropDownListLogFiles;

		protected global::System.Web.UI.WebControls.Button ButtonLoadLog;

		protected global::System.Web.UI.WebControls.TextBox TextBoxLog;
	}
}
