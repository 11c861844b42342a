/*
 * Event data naming the project file that was opened, set once in the constructor and exposed
 * through a read-only property.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ProjectFileOpenedEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public ProjectFileOpenedEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
