extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Migration;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;
using AbstractLoggableTask = revu100::Mirilix.Windows.Tabs.Studio.Models.AbstractLoggableTask;
using MigrationOptionsModel = revu100::Mirilix.Windows.Tabs.Studio.Models.MigrationOptionsModel;
using RevuStudioContainer = revu100::Mirilix.Windows.Tabs.Studio.RevuStudioContainer;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The cache migration that the program's container runs (RevuStudioContainer.DoMigrationWorkflow
    /// makes a MigrationWorkflow): with an older (Revu 11) cache found, the workflow's migrator and
    /// migration model move the projects the user keeps checked into the current cache.
    /// </summary>
    public class StudioMigrationWorkflowJobs
    {
        private sealed class Codes : IUserCodeProvider
        {
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail) => 73;
        }

        [Fact]
        public void An_older_cache_is_moved_into_the_current_cache_and_the_migration_is_logged()
        {
            string project = "M" + Guid.NewGuid().ToString("N");
            string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix", "73");
            bool wasThere = Directory.Exists(userDir);
            var plan = new ProjectFile { ID = 41, Name = "plan.pdf", Path = "Drawings/plan.pdf", Guid = Guid.NewGuid() };
            var source = new Revu11PathFactory();
            var destination = new Revu12PathFactory();
            try
            {
                // the older cache: the file's record, its working copy with pending edits and its backup copy
                var record = new ProjectFileMetadata();
                record.CopyFrom(plan);
                using (var stream = File.Create(source.ProjectFileMetadata(73, project, 41)))
                    new XmlSerializer(typeof(ProjectFileMetadata)).Serialize(stream, record);
                File.WriteAllText(source.GetWorkingCopyPathFor(73, project, plan), "edited");
                File.WriteAllText(source.GetBackupCopyPathFor(73, project, plan), "original");
                var config = new CacheUpgradeConfig(new Codes(), "studio.example.com", "u@x.com", source, 73, destination, 73, null);

                // the workflow the container makes, past its options page: the user keeps the project checked
                Type workflowType = typeof(RevuStudioContainer).Assembly.GetType("Mirilix.Windows.Tabs.Studio.Workflows.MigrationWorkflow");
                object workflow = FormatterServices.GetUninitializedObject(workflowType);
                var migrator = (IMigrator)workflowType.GetMethod("CreateMigrator").Invoke(workflow, new object[] { config, null });
                var options = new MigrationOptionsModel(null, null, migrator);
                options.ScheduleItem(new Mirilix.Studio.Data.ResponseObjects.Project { PublicID = project, Name = "Tower" });
                var migration = (AbstractLoggableTask)workflowType.GetMethod("CreateMigrationModel").Invoke(workflow, new object[] { migrator, options });
                migration.Execute(CancellationToken.None);
                migration.ThrowIfFailed();

                // the current cache holds both copies in its own layout, and the log tells the next start not to offer it again
                Assert.Equal("edited", File.ReadAllText(destination.GetWorkingCopyPathFor(73, project, plan)));
                Assert.Equal("original", File.ReadAllText(destination.GetBackupCopyPathFor(73, project, plan)));
                Assert.Equal(destination.MigrationLogPath(73), migrator.MigrationLogPath);
                Assert.True(File.Exists(migrator.MigrationLogPath));
            }
            finally
            {
                if (!wasThere && Directory.Exists(userDir))
                {
                    Directory.Delete(userDir, true);
                }
                else
                {
                    foreach (string dir in new[] { Path.Combine(userDir, project), Path.Combine(userDir, "41") }.Where(Directory.Exists))
                        Directory.Delete(dir, true);
                    File.Delete(destination.MigrationLogPath(73));
                }
            }
        }
    }
}
