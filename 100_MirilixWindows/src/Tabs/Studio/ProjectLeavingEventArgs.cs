/*
 * Event arguments raised while leaving a project, carrying the ProjectContext being left.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;

    public class ProjectLeavingEventArgs : EventArgs
    {
        public ProjectLeavingEventArgs(ProjectContext pProjectContext)
        {
            this.ProjectContext = pProjectContext;
        }
        public ProjectContext ProjectContext { get; private set; }
    }
}
