/*
 * Event arguments raised while joining a project, carrying the ProjectContext being joined.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio
{
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;

    public class ProjectJoiningEventArgs : EventArgs
    {
        public ProjectJoiningEventArgs(ProjectContext pProjectContext)
        {
            this.ProjectContext = pProjectContext;
        }
        public ProjectContext ProjectContext { get; private set; }
    }
}
