namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Call ProgressInitalize with the maximum before any updates, so later progress values are
    /// read against it; ProgressReset returns to the default.
    /// </summary>
    public interface IDocumentProgressUpdate
    {
        /// <summary>
        /// Initializes the progress update interface with the maximum operation size
        /// </summary>
        void ProgressInitalize(int pMaxProgressSize);

        /// <summary>
        /// Updates the runtime status of the draw operation at a given point in time
        /// </summary>
        void ProgressUpdateDraw(int pProgress, bool pForceUpdate);

        void ProgressUpdateLoad(int pProgress, bool pUpdateLoad);

        /// <summary>
        /// Resets the progress update interface to default
        /// </summary>
        void ProgressReset();
    }
}
