using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// One project file to download as a copy: the project copy to read, the path it is written to, the folder it
    /// was asked for, and the name the user gave it.
    /// </summary>
    public class DownloadFileCopyArgs
    {
        public DownloadFileCopyArgs(IStudioProjectFile pProjectFileToCopy, string pSourcePath, string pDestinationBasePath, string pGivenFileName)
        {
            ProjectFileToCopy = pProjectFileToCopy;
            SourcePath = pSourcePath;
            DestinationBasePath = pDestinationBasePath;
            GivenFileName = pGivenFileName;
        }

        public IStudioProjectFile ProjectFileToCopy { get; }

        /// <summary>
        /// The local path the copy is downloaded to.
        /// </summary>
        public string SourcePath { get; }

        public string DestinationBasePath { get; }

        public string GivenFileName { get; }
    }
}
