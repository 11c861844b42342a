/*
 * Record of a download's URL, suggested name, full path and MIME type. Each value is stored as
 * given, with no null checks, and is read-only afterwards.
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
