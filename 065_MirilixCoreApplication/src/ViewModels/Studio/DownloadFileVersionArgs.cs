using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A revision of a project file to download: its version number, the checksum the server holds
    /// for it, and the local path it is written to.
    /// </summary>
    public class DownloadFileVersionArgs
    {
        public DownloadFileVersionArgs(int pRevisionId, StudioCRC pRevisionCRC, string pFilePath)
        {
            RevisionId = pRevisionId;
            RevisionCRC = pRevisionCRC;
            FilePath = pFilePath;
        }

        public int RevisionId { get; }

        public StudioCRC RevisionCRC { get; }

        public string FilePath { get; }
    }
}
