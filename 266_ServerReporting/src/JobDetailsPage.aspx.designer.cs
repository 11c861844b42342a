namespace ServerReporting
{
	public partial class JobDetailsPage
	{
		protected global::ServerReporting.Controls.JobDetails JobDetails;
	}
}
