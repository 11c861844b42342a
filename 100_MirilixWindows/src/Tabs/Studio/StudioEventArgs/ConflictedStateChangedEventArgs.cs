/*
 * Event data naming the project file whose conflicted state changed; it carries no old or new
 * state, only the file, set once in the constructor.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ConflictedStateChangedEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public ConflictedStateChangedEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
