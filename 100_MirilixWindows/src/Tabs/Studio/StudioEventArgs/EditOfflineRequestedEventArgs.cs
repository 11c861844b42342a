/*
 * Event data naming the project file for which offline editing was requested, fixed at
 * construction and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class EditOfflineRequestedEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public EditOfflineRequestedEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
