using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Projects;
using Mirilix.Studio.Client.Projects.Services;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;
using StorageLocationType = Mirilix.Studio.Client.SDK.Projects.StorageLocationType;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A project file of the collaboration client: what it takes from the server's file record, its sync state kept
    /// in the project's cache, and the folder permission checks made on it.
    /// </summary>
    public class StudioProjectFileTests
    {
        [Fact]
        public void A_file_read_from_the_server_takes_its_lock_state_and_storage_location()
        {
            var file = new StudioProjectFile(Project(new List<object[]>(), 2));

            file.UpdatePropertiesFrom(new ProjectFile { ID = 12, ParentFolderID = 3, Name = "Plan.pdf", IsLocked = true, LockOwnerEmail = "Ann@x.com", ContentLocation = "S3", Permission = 3 }, "ann@x.com");
            Assert.Equal(12, file.ID);
            Assert.Equal(3, file.ParentFolderID);
            Assert.True(file.IsPDF);
            Assert.Equal(ProjectFileState.CheckedOutByMe, file.State);
            Assert.Equal("Ann@x.com", file.LockOwner);
            Assert.Equal(StorageLocationType.AmazonS3Cloud, file.StorageLocation);

            file.UpdatePropertiesFrom(new ProjectFile { ID = 12, Name = "Plan.bex", IsLocked = true, LockOwnerEmail = "bob@x.com", ContentLocation = "db" }, "ann@x.com");
            Assert.True(file.IsSet);
            Assert.Equal(ProjectFileState.CheckedOut, file.State);
            Assert.Equal(StorageLocationType.StudioServerDB, file.StorageLocation);
        }

        [Fact]
        public void The_sync_state_is_read_once_from_the_cache_toggled_there_and_cleared_to_passive_locally()
        {
            var calls = new List<object[]>();
            var file = new StudioProjectFile(Project(calls, 2)) { ID = 12 };
            var cleared = new List<object[]>();
            var parent = ServiceFake<IStudioProjectFolder>.Make(cleared, new Dictionary<string, Func<object[], object>>());
            var search = ServiceFake<IProjectItemRepository>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "ParentTraversal", args => new[] { parent, parent } },
            });

            Assert.Equal(SyncState.Exclude, file.SyncState);
            Assert.Equal(SyncState.Exclude, file.SyncState);
            Assert.Equal(new object[] { "ann@x.com", "P-1", 12, "GetState" }, CacheCalls(calls).Single());

            Assert.Equal(SyncState.Include, file.ToggleSyncState(search));
            Assert.Equal(SyncState.Include, file.SyncState);
            Assert.Equal(new object[] { "ann@x.com", "P-1", 12, "ToggleSyncState" }, CacheCalls(calls).Last());
            Assert.Equal(2, cleared.Count(c => (string)c.Last() == "ClearIncludedItemsCache"));

            Assert.Equal(SyncState.Passive, file.ClearSyncState(search));
            Assert.Equal(SyncState.Passive, file.SyncState);
            Assert.Equal(2, CacheCalls(calls).Count());
        }

        [Fact]
        public void Folder_permissions_are_checked_only_under_the_projects_permission_version_two()
        {
            var readOnly = new StudioProjectFile(Project(new List<object[]>(), 2)) { Permission = (int)ProjectFolderPermissionLevel.Read };
            var unset = new StudioProjectFile(Project(new List<object[]>(), 2));
            var olderProject = new StudioProjectFile(Project(new List<object[]>(), 1)) { Permission = (int)ProjectFolderPermissionLevel.Hidden };

            Assert.True(CheckFolderPermission.Check(readOnly, ProjectFolderPermissionLevel.Read));
            Assert.False(CheckFolderPermission.Check(readOnly, ProjectFolderPermissionLevel.ReadWrite));
            Assert.True(CheckFolderPermission.Check(unset, ProjectFolderPermissionLevel.ReadWriteDelete));
            Assert.True(CheckFolderPermission.Check(olderProject, ProjectFolderPermissionLevel.ReadWriteDelete));
            Assert.False(CheckFolderPermission.Check(new IStudioProjectItem[] { unset, readOnly }, ProjectFolderPermissionLevel.ReadWrite));
            Assert.True(CheckFolderPermission.Check(new IStudioProjectItem[] { unset, olderProject }, ProjectFolderPermissionLevel.ReadWrite));
        }

        // A folder's sync state worked out from its items is asked of the cache again once an item in it toggles.
        [Fact]
        public void A_folders_computed_sync_state_is_worked_out_again_after_an_item_in_it_toggles()
        {
            var calls = new List<object[]>();
            var folder = new StudioProjectFolder(Project(calls, 2), 3);
            var file = new StudioProjectFile(Project(new List<object[]>(), 2)) { ID = 12 };
            var search = ServiceFake<IProjectItemRepository>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "ParentTraversal", args => new IStudioProjectFolder[] { folder } },
            });

            folder.ComputeSyncState(search);
            file.ToggleSyncState(search);
            folder.ComputeSyncState(search);

            Assert.Equal(2, CacheCalls(calls).Count(c => (string)c.Last() == "ComputeSyncState"));
        }

        // A file renamed to the name it has: its project copy is kept.
        [Fact]
        public void A_project_copy_renamed_to_its_own_path_is_kept()
        {
            string copy = Path.Combine(Path.GetTempPath(), "plan-" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                File.WriteAllText(copy, "%PDF-1.4");
                new HierarchicalProjectFileSystem(null).RenameFile(copy, copy);
                new StudioProjectFileSystem(null).RenameFile(copy, copy);
                Assert.Equal("%PDF-1.4", File.ReadAllText(copy));
            }
            finally
            {
                File.Delete(copy);
            }
        }

        private static IEnumerable<object[]> CacheCalls(List<object[]> pCalls)
        {
            return pCalls.Where(c => c.Length == 4);
        }

        private static IProjectContext Project(List<object[]> pCacheCalls, int pPermissionVersion)
        {
            var cache = ServiceFake<IStudioCacheService>.Make(pCacheCalls, new Dictionary<string, Func<object[], object>>
            {
                { "GetState", args => SyncState.Exclude },
                { "ToggleSyncState", args => SyncState.Include },
            });
            return ServiceFake<IProjectContext>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_Email", args => "ann@x.com" },
                { "get_PublicID", args => "P-1" },
                { "get_CacheService", args => cache },
                { "get_PermissionVersion", args => (int?)pPermissionVersion },
                { "get_StorageLocation", args => StorageLocationType.StudioServerDB },
            });
        }
    }
}
