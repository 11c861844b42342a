/*
 * Event data for a project file added to the hierarchy, carrying that file and a ShowByForce flag;
 * both are set once in the constructor and exposed through read-only properties.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AddedFileToHierarchyEventArgs : EventArgs
    {
        private readonly IStudioProjectFile m_ProjectFile;
		private readonly bool m_ShowByForce;

		public AddedFileToHierarchyEventArgs(IStudioProjectFile pProjectFile, bool pShowByForce)
		{
			m_ProjectFile = pProjectFile;
			m_ShowByForce = pShowByForce;
		}

		public IStudioProjectFile ProjectFile
        {
            get { return m_ProjectFile; }
        }

		public bool ShowByForce
        {
            get { return m_ShowByForce; }
        }
    }
}
