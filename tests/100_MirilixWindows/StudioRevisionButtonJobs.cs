extern alias revu100;
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Tests.CollabClient;
using Xunit;
using OpenRevisionButtonPolicy = revu100::Mirilix.Windows.Tabs.Studio.Policies.OpenRevisionButtonPolicy;
using RestoreRevisionButtonPolicy = revu100::Mirilix.Windows.Tabs.Studio.Policies.RestoreRevisionButtonPolicy;
using ProjectItemHistory = Mirilix.Studio.Client.SDK.Data.ProjectItemHistory;
using ProjectFolderPermissionLevel = Mirilix.Studio.Client.SDK.Data.ProjectFolderPermissionLevel;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The version history's Open and Restore buttons, as the program's policies decide them for a
    /// revision the server listed (223's ProjectFileRevision over the server's history entry) in a
    /// project whose server keeps version history and whose configuration turned revisioning on.
    /// </summary>
    [Collection("Redline.Core")]
    public class StudioRevisionButtonJobs
    {
        [Fact]
        public void A_listed_revision_opens_and_is_restored_only_on_an_available_file_without_local_change_in_a_writable_folder()
        {
            var pending = new HashSet<string>();
            var calls = new List<object[]>();
            var context = ServiceFake<IProjectContext>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "IsFeatureSupported", args => (Feature)args[0] == Feature.ViewProjectFileVersionHistory },
                { "HasPendingChange", args => pending.Contains(((IStudioProjectFile)args[0]).Name) },
                { "get_PermissionVersion", args => (int?)2 },
            });
            var state = ProjectFileState.Available;
            int? folderLevel = (int)ProjectFolderPermissionLevel.ReadWrite;
            var file = ServiceFake<IStudioProjectFile>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_Name", args => "Plan.pdf" },
                { "get_State", args => state },
                { "get_Project", args => context },
                { "get_Permission", args => folderLevel },
            });
            var revision = new ProjectFileRevision(new ProjectItemHistory { RevisionNumber = 3, RevisionAvailable = true, RevisionRestorable = true }, file, false);
            var open = new OpenRevisionButtonPolicy(context);
            var restore = new RestoreRevisionButtonPolicy(context);

            var before = StudioClientUtil.RevisioningEnabled;
            try
            {
                StudioClientUtil.RevisioningEnabled = false;
                Assert.False(open.Visible());
                Assert.False(restore.Enabled(revision));

                StudioClientUtil.RevisioningEnabled = true;
                Assert.True(open.Visible() && restore.Visible());
                Assert.True(open.Enabled(revision));
                Assert.True(restore.Enabled(revision));

                // checked out, changed locally, or only readable: still opens, no longer restores
                state = ProjectFileState.CheckedOut;
                Assert.False(restore.Enabled(revision));
                state = ProjectFileState.Available;
                pending.Add("Plan.pdf");
                Assert.False(restore.Enabled(revision));
                pending.Clear();
                folderLevel = (int)ProjectFolderPermissionLevel.Read;
                Assert.False(restore.Enabled(revision));
                Assert.True(open.Enabled(revision));

                // a revision whose content the server no longer has neither opens nor restores
                var gone = new ProjectFileRevision(new ProjectItemHistory { RevisionNumber = 1, RevisionAvailable = false, RevisionRestorable = true }, file, false);
                folderLevel = (int)ProjectFolderPermissionLevel.ReadWriteDelete;
                Assert.False(open.Enabled(gone));
                Assert.False(restore.Enabled(gone));
                Assert.True(restore.Enabled(revision));
            }
            finally
            {
                StudioClientUtil.RevisioningEnabled = before;
            }
        }
    }
}
