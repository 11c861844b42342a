/*
 * Describes one download: source URL, suggested name, full target path and MIME type. Each is set
 * once by the constructor, and null values are stored as given.
 */
namespace Mirilix.Core.Utilities.Web
{
    public class DownloadRequest
    {
        public DownloadRequest(string url, string suggestedName, string fullPath, string mimeType)
        {
            Url = url;
            SuggestedName = suggestedName;
            FullPath = fullPath;
            MimeType = mimeType;
        }

        public string Url { get; private set; }
        public string SuggestedName { get; private set; }
        public string FullPath { get; private set; }
        public string MimeType { get; private set; }
    }
}
