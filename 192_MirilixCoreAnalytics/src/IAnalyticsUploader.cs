namespace Mirilix.Core.Analytics
{
    public interface IAnalyticsUploader
    {
        /// <summary>
        /// Uploads files from collector path to splunk and performs desired operations.
        /// </summary>
        void TryUploadData(string activeLogFilename);
    }
}
