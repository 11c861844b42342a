/*
 * Shows the given projects in a checked list, all initially checked, and returns whichever are
 * still checked. Each item is a ProjectEntry, so the list displays that entry's ToString text.
 */
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    public partial class MigrationSummaryPage : UserControl
    {
        public MigrationSummaryPage()
        {
            InitializeComponent();
        }

        public void SetProjectsToMigrate(IEnumerable<Project> projectsToMigrate)
        {
            // Items are appended without clearing, and the loop below then checks every item,
            // including any added earlier.
            projectsToMigrate.ToList().ForEach(AddProjectToMigrateListBox);
            for (int i = 0; i < m_oProjectsToMigrateListBox.Items.Count; i++)
            {
                m_oProjectsToMigrateListBox.SetItemChecked(i, true);
            }
        }

        private void AddProjectToMigrateListBox(Project project)
        {
            m_oProjectsToMigrateListBox.Items.Add(new ProjectEntry(project));
        }

        internal IEnumerable<Project> GetSelectedProjects()
        {
            // CheckedItems is read lazily, when the caller enumerates, and in list order; items
            // that are not ProjectEntry are skipped.
            foreach (var obj in m_oProjectsToMigrateListBox.CheckedItems)
            {
                if (obj is ProjectEntry)
                {
                    yield return (obj as ProjectEntry).Project;
                }
            }
        }
    }

    class ProjectEntry
    {
        public ProjectEntry(Project p)
        {
            Project = p;
        }

        public override string ToString()
        {
            // Example: a project named Alpha with PublicID P1 displays as "Alpha (P1)".
            return string.Format("{0} ({1})", Project.Name, Project.PublicID);
        }

        public Project Project { get; private set; }
    }
}
