namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Type of reports for Batch Match
    /// </summary>
	public enum BatchMatchReportTypeEnu
	{
        /// <summary>
        /// Values are set explicitly, so reordering members does not change them.
        /// </summary>
        PDF = 0,
        CSV = 1
	}
}
