namespace ServerReporting
{
    public partial class StatsPage
    {
        protected global::ServerReporting.Controls.Statistics Stats;
    }
}
