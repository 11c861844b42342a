// ReSharper disable once RedundantUsingDirective

namespace Mirilix.Windows.Web
{
    /// <summary>
    /// The result from DownloadFileAsync
    /// </summary>
    public class DownloadResult
    {        
        /// <summary>
        /// localFile is null when the download failed.
        /// </summary>
        public DownloadResult(DownloadResultType result, string localFile)
        {
            Result = result;
            LocalFile = localFile;
        }

        /// <summary>
        /// The DownloadResultType
        /// </summary>
        public DownloadResultType Result { get; private set; }

        /// <summary>
        /// The local filepath that the fille was saved to, or null if failed.
        /// </summary>
        public string LocalFile { get; private set; }
    }
}
