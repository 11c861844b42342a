/*
 * Event data naming the project file removed from the hierarchy, set once in the constructor and
 * exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class RemovedFileFromHierarchyEventArgs: EventArgs
    {
        private readonly IProjectFile _projectFile;

        public RemovedFileFromHierarchyEventArgs(IProjectFile pProjectFile)
        {
            _projectFile = pProjectFile;
        }

        public IProjectFile ProjectFile => _projectFile;
    }
}
