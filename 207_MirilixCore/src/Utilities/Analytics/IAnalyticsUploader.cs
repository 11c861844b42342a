namespace Mirilix.Core.Utilities.Analytics
{
    /// <summary>
    /// Monitors filesystem for other logs and uploads their contents to analytics provider.
    /// This allows logs to be uploaded after a crash - when we don't have a chance to cleanup stale logs.
    /// </summary>
    public interface IAnalyticsUploader
    {
        /// <summary>
        /// This is called when we have the opportunity to cleanup old logs and upload any data.
        /// </summary>
        /// <param name="activeLogFilename">The log that is currently being written to, if any.</param>
        void TryUploadData(string activeLogFilename);
    }
}
