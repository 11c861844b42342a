/*
 * Event data carrying the project context of a project that was left, set once by the constructor
 * and exposed read-only.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ProjectLeftEventArgs : EventArgs
    {
        private readonly IProjectContext _projectContext;

        public ProjectLeftEventArgs(IProjectContext pProjectContext)
        {
            _projectContext = pProjectContext;
        }

        public IProjectContext ProjectContext => _projectContext;
    }
}
