/*
 * Event data naming the project file whose download completed, set once by the constructor and
 * exposed through a read-only property.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class DownloadCompleteEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public DownloadCompleteEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
