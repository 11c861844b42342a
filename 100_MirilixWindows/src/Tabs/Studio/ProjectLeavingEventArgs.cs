using System;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// This carries the project context that is being left.
    /// </summary>
    public class ProjectLeavingEventArgs : EventArgs
    {
        public ProjectLeavingEventArgs(ProjectContext pProjectContext)
        {
            this.ProjectContext = pProjectContext;
        }
        public ProjectContext ProjectContext { get; private set; }
    }
}
