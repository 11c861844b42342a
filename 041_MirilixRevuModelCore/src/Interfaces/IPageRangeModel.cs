namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// High-level abstracted view of a PageRange control.
    /// </summary>
    public interface IPageRangeModel
    {
        /// <summary>
        /// The active filename, if applicable.
        /// </summary>
        string ActiveFile { get; }

        /// <summary>
        /// Number of pages in the active file
        /// </summary>
        int ActivePageCount { get; }

        /// <summary>
        /// The active page index, if applicable.
        /// </summary>
        int ActivePageIndex { get; }

        /// <summary>
        /// If an active file is set for this PageRange.
        /// </summary>
        bool HasActiveFile { get; }

        /// <summary>
        /// Sets the active filename.
        /// </summary>
        /// <param name="pFilePath">File path.</param>
        /// <param name="pActivePage">The active page index in the active file.</param>
        bool SetActiveFile(string pFilePath, int pActivePage = 0);
    }
}
