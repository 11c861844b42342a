namespace ServerReporting
{
	public partial class GraphPage
	{
		protected global::ServerReporting.Controls.Graph Graph;
	}
}
