/*
 * Migrates project files on a background task while reporting progress into this page's controls
 * through synchronous Invoke calls. Migrate sizes the progress bar from the total file count. The
 * task then calls Migrator.MigrateFile for each file, tallies successes and failures, and builds a
 * Migration record that the finally block passes to Migrator.LogMigration. A continuation shows
 * either completion or the fault message and notifies the parent wizard dialog. Migration and
 * MigratedProject are the serializable shape of that record.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Data.ResponseObjects;


namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    [Serializable()]
    public class Migration
    {
        public DateTime MigrationDate { get; set; }
        public List<MigratedProject> MigratedProjects { get; set; }
    }

    [Serializable()]    
    public class MigratedProject
    {
        public string ProjectID { get; set; }
        public string ProjectName { get; set; }
        public List<MigratedProjectFile> MigratedProjectFiles { get; set; }
    }

    public partial class MigrationStatusPage : UserControl
    {
        /// <summary>
        /// Total files queued for migration, used as the progress bar maximum; each Migrate call
        /// adds to it.
        /// </summary>
        private int m_count;

        public MigrationStatusPage()
        {
            InitializeComponent();
            m_count = 0;
        }

        internal void Migrate(string hostName, string userEmail, Dictionary<Project, List<ProjectFile>> projectsToMigrate)
        {
            foreach (var kvp in projectsToMigrate)
            {
                m_count += kvp.Value.Count;
            }
            // Example: projects with 3 and 2 files give a Maximum of 5. With Step 1, each
            // processed file calls PerformStep once, so the bar fills after the fifth file,
            // including files whose result is null.
            progressBar1.Maximum = m_count;
            progressBar1.Step = 1;
            var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(hostName, userEmail);

            Task.Factory.StartNew(() =>
            {
                var migrationLog = new Migration();
                migrationLog.MigrationDate = DateTime.UtcNow;
                migrationLog.MigratedProjects = new List<MigratedProject>();
                try
                {
                    int successCount = 0, failureCount = 0;
                    foreach (var kvp in projectsToMigrate)
                    {
                        MigratedProject migratedProject = new MigratedProject();
                        migratedProject.ProjectID = kvp.Key.PublicID;
                        migratedProject.ProjectName = kvp.Key.Name;
                        migratedProject.MigratedProjectFiles = new List<MigratedProjectFile>();

                        foreach (var pf in kvp.Value)
                        {
                            var uri = string.Format("studio://{0}/{1}{2}", hostName, kvp.Key.PublicID, pf.Path);
                            Invoke(new Action(() => currentStepStatusLabel.Text = string.Format("{0} {1}", Windows.Properties.Resources.StrMigrating, uri)));

                            var migratedFile = Migrator.MigrateFile(kvp.Key.PublicID, pf, hostName, userEmail, StudioManager.UserCodeProvider);
                            // A null result is neither counted nor added to the project's list,
                            // but the UI update below still advances the progress bar.
                            if (migratedFile != null)
                            {
                                migratedProject.MigratedProjectFiles.Add(migratedFile);
                                if (migratedFile.Success) successCount++; else failureCount++;
                            }

                            // Invoke blocks until the UI thread runs the delegate, so the captured
                            // counters and migratedFile are read at their current values before
                            // the loop moves on.
                            Invoke(new Action(() =>
                                                  {
                                                      processOverviewStatus.Text = string.Format(Windows.Properties.Resources.StrMigrationStatusFormatted, successCount, failureCount);

                                                      if (migratedFile != null)
                                                      {
                                                          logTextBox.Text += string.Format("{0}:  {1} {2}\r\n", migratedFile.Success ? Windows.Properties.Resources.StrSuccessCaps : Windows.Properties.Resources.StrFAILURE, Windows.Properties.Resources.StrMigrated, uri);
                                                      }                                                      
                                                      progressBar1.PerformStep();
                                                  }));
                        }

                        // A project is recorded only after all its files finish. If MigrateFile
                        // throws, that project is left out, but earlier projects are still logged
                        // by the finally block and the exception faults the task.
                        migrationLog.MigratedProjects.Add(migratedProject);
                    }
                }
                finally
                {
                    Migrator.LogMigration(migrationLog, userCode);
                }
            }).ContinueWith(task =>
            {
                // The continuation runs whether the task faulted or not; a fault is shown in the
                // status label instead of the completion text, and Cancel is re-enabled either way.
                if (task.IsFaulted)
                {
                    var message = task.Exception.GetBaseException().Message;
                    Invoke(new Action(() => currentStepStatusLabel.Text = message));
                }
                else if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        currentStepStatusLabel.Text = Windows.Properties.Resources.StrMigrationComplete;
                    }));
                }

                (Parent as MigrationWizardDialog).OnMigrationComplete();
            });
        }
    }
}
