/*
 * Event data naming the project file to finalize for the project session, set once by the
 * constructor and exposed through a read-only property.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class FinalizeProjectSessionFileEventArgs : EventArgs
    {
        private readonly IProjectFile _projectFile;

        public FinalizeProjectSessionFileEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
