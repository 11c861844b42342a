/*
 * Event data naming the project file for which discarding changes was requested; the file is fixed
 * at construction and read-only afterwards.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class DiscardChangesRequestedEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public DiscardChangesRequestedEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
