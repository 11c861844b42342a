namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// ICompareReportSettings
    /// </summary>
    public interface ICompareReportSettings
    {
        /// <summary>
        /// Compare report page size
        /// </summary>
        int CompareReportPageSize { get; set; }

        /// <summary>
        /// Compare report orientation
        /// </summary>
        bool CompareReportOrientation { get; set; }

        /// <summary>
        /// Compare report create hyperlinks
        /// </summary>
        bool CompareReportCreateHyperlinks { get; set; }

        /// <summary>
        /// Compare report create timestamps
        /// </summary>
        bool CompareReportCreateTimestamps { get; set; }

        /// <summary>
        /// Compare report create datestamps
        /// </summary>
        bool CompareReportCreateDatestamps { get; set; }
    }
}
