using System.Collections.Generic;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The files of a download copy, each with the local path it is written to, and whether the
    /// progress dialog shows each file's progress.
    /// </summary>
    public class DownloadCopyArgs
    {
        public DownloadCopyArgs(bool updatedProgressBar, Dictionary<IStudioProjectFile, string> downloadFilesPathDict, bool applyArchive)
        {
            UpdateProgressBar = updatedProgressBar;
            DownloadFilesPathDict = downloadFilesPathDict;
            ApplyArchive = applyArchive;
            Messages = new Dictionary<IStudioProjectFile, string>();
            foreach (IStudioProjectFile file in downloadFilesPathDict.Keys)
            {
                Messages[file] = file.Info.Path;
            }
        }

        public bool UpdateProgressBar { get; }

        public Dictionary<IStudioProjectFile, string> DownloadFilesPathDict { get; }

        public bool ApplyArchive { get; }

        /// <summary>
        /// The second progress line of each file while it downloads: its path in the project.
        /// </summary>
        public Dictionary<IStudioProjectFile, string> Messages { get; }

        /// <summary>
        /// The progress message shown while the file downloads.
        /// </summary>
        public string GetMessage(IStudioProjectFile pFile)
        {
            return StudioProgressViewModel.GetDownloadTitle(pFile.Info.Name);
        }
    }
}
