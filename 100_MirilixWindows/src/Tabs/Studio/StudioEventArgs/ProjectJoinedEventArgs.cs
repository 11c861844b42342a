/*
 * Event data carrying the project context of a project that was joined, set once by the
 * constructor and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ProjectJoinedEventArgs : EventArgs
    {
        private readonly IProjectContext _projectContext;

        public ProjectJoinedEventArgs(IProjectContext pProjectContext)
        {
            _projectContext = pProjectContext;
        }

        public IProjectContext ProjectContext => _projectContext;
    }
}
