/*
 * Two-page migration dialog that first shows a checklist of the projects it was given, then on
 * Migrate swaps to a progress page and migrates only the checked projects. The constructor stores
 * the host, the email and the project-to-files map, and OnLoad docks the summary page.
 * MigrateButton_Click filters the map by the selection and starts the run. The status page calls
 * OnMigrationComplete from its background continuation to re-enable Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Tabs.Studio.Dialogs.Pages;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public partial class MigrationWizardDialog : Form
    {
        private readonly MigrationStatusPage m_oMigrationStatusPage;
        private readonly MigrationSummaryPage m_oMigrationSummaryPage;

        /// <summary>
        /// Keys fill the summary checklist and must be the same Project instances that
        /// GetSelectedProjects later returns, since the filtering relies on matching them.
        /// </summary>
        private Dictionary<Project, List<ProjectFile>> m_oProjectsToMigrate;

        private string m_oHostName;
        private string m_oUserEmail;

        public MigrationWizardDialog(string hostName, string userEmail, string authToken, Dictionary<Project, List<ProjectFile>> projectsToMigrate)
        {
            InitializeComponent();

            m_oMigrationStatusPage = new MigrationStatusPage();
            m_oMigrationSummaryPage = new MigrationSummaryPage();

            AcceptButton = migrateButton;

            m_oHostName = hostName;
            m_oUserEmail = userEmail;
            m_oProjectsToMigrate = projectsToMigrate;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SuspendLayout();
            // The status page has not been added yet, so this Remove has no effect on first load.
            Controls.Remove(m_oMigrationStatusPage);
            Controls.Add(m_oMigrationSummaryPage);

            m_oMigrationSummaryPage.BringToFront();
            m_oMigrationSummaryPage.Dock = DockStyle.Fill;
            m_oMigrationSummaryPage.SetProjectsToMigrate(m_oProjectsToMigrate.Keys);

            ResumeLayout();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MigrateButton_Click(object sender, EventArgs e)
        {
            SuspendLayout();

            Controls.Remove(m_oMigrationSummaryPage);
            Controls.Add(m_oMigrationStatusPage);
            m_oMigrationStatusPage.BringToFront();
            m_oMigrationStatusPage.Dock = DockStyle.Fill;

            ResumeLayout();

            // ToList runs the lazy iterator once, so Contains below does not re-enumerate the
            // checked items for each project; Contains compares with Project's Equals.
            var selectedProjectsToMigrate = m_oMigrationSummaryPage.GetSelectedProjects().ToList();
            var projectsToMigrate = new Dictionary<Project, List<ProjectFile>>();

            foreach (var kvp in m_oProjectsToMigrate)
            {
                if (selectedProjectsToMigrate.Contains(kvp.Key))
                {
                    projectsToMigrate[kvp.Key] = kvp.Value;
                }
            }

            // Hiding Migrate and disabling Cancel keeps the user from starting a second run or
            // pressing Cancel while the background task writes to the page's controls. Only Cancel
            // is restored on completion.
            migrateButton.Visible = false;
            cancelButton.Enabled = false;
            m_oMigrationStatusPage.Migrate(m_oHostName, m_oUserEmail, projectsToMigrate);
        }

        /// <summary>
        /// Marshals to the UI thread only when called off it. A call already on the UI thread does
        /// nothing, so Cancel stays disabled in that case.
        /// </summary>
        public void OnMigrationComplete()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(DoOnMigrationComplete));
            }
        }

        private void DoOnMigrationComplete()
        {
            cancelButton.Enabled = true;
        }
    }
}
