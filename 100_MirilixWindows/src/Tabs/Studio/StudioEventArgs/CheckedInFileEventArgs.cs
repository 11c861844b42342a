/*
 * Event data naming the project file that was checked in; the file is set once by the constructor
 * and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class CheckedInFileEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public CheckedInFileEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
