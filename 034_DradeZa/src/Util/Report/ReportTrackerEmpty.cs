namespace DradeZa.Util.Report
{
    /// <summary>
    /// This is an empty implementation of IReportTracker. It does absolutely nothing.
    /// </summary>
    public class ReportTrackerEmpty : IReportTracker
    {
        public bool Canceled
        {
            get { return false; }
        }
        /// <summary>
        /// Canceled is always false and each progress call does nothing. This lets callers run a
        /// tracked operation without showing any progress.
        /// </summary>
        public void UpdateProgress() { }
        public void ResetProgress(float pFactor) { }
        public void SetProgressText(string pText) { }
    }
}
