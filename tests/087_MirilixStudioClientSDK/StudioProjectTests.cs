using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Sessions;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The SDK's project (StudioProject over its cache and the SQLite folder/file repositories), its permission
    /// rules, the session privileges a cache holds and the attendee name the session login falls back on.
    /// </summary>
    public class StudioProjectTests : IDisposable
    {
        private sealed class CacheRoot : ICacheRootPathProvider
        {
            private readonly string path;
            public CacheRoot(string path) { this.path = path; }
            public string GetBasePath() => path;
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "sdk-project-" + Guid.NewGuid().ToString("N"));
        private readonly StudioEndpoint endpoint = new StudioEndpoint("http://localhost/");

        public StudioProjectTests() { Mirilix.Tests.StudioServices.NativeSqlite.Preload(); }
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        private StudioProject Project(string user, string owner = "bob@x", int? permissionVersion = null)
        {
            var behaviors = new DefaultStudioBehaviors
            {
                ProjectCacheRootPathProvider = new CacheRoot(Path.Combine(dir, "projects")),
                CacheRootPathProvider = new CacheRoot(Path.Combine(dir, "files")),
            };
            var info = new StudioProjectInfo(new StudioProjectId(endpoint, "123-456-789"), "Tower", owner, new DateTime(2026, 1, 5), Guid.NewGuid(), null, null,
                UserAccessControlModeEnum.OpenAccess, permissionVersion: permissionVersion);
            return new StudioProject(new StudioUserId(endpoint, user), info, null, new StudioLogger(m => { }), new StudioProjectItemFactory(), behaviors);
        }

        [Fact]
        public async Task A_project_left_and_opened_offline_keeps_its_folder_tree_and_pending_changes()
        {
            var project = Project("ann@x");
            var root = await project.GetRootFolder();
            var drawings = project.ProjectItemFactory.GetProjectFolder(project, null,
                new StudioProjectFolderInfo(new StudioProjectItemId(project.Id, 5), root.Info.Id, "Drawings", root.Info.Path + "/Drawings"));
            root.AddFolder(drawings);
            var sheet = await project.GetProjectCopy(new StudioProjectFileInfo
            {
                Id = new StudioProjectItemId(project.Id, 9), ParentFolderId = drawings.Info.Id, Name = "A-101.pdf",
                Path = "/Tower/Drawings/A-101.pdf", CRC = new StudioCRC(1234), Size = 2048
            });
            drawings.AddFile(sheet);
            project.CreatePendingChangeItem(sheet, PendingChangeState.CompliantEdit);
            await project.Leave();

            var reopened = Project("ann@x");
            await reopened.JoinOffline();

            Assert.False(reopened.Online());
            var reopenedRoot = await reopened.GetRootFolder();
            Assert.Equal("/Tower", reopenedRoot.Info.Path);
            var folder = Assert.Single(reopenedRoot.GetFolders());
            Assert.Equal("/Tower/Drawings", folder.Info.Path);
            reopened.FolderRepository.LoadContents(folder);
            var file = Assert.Single(folder.GetFiles());
            Assert.Equal("A-101.pdf", file.Info.Name);
            Assert.Equal(1234, file.Info.CRC.AsInt);
            Assert.Equal(PendingChangeState.CompliantEdit, reopened.PendingChanges.GetById(9).State);
            Assert.Equal(1234, reopened.PendingChanges.GetById(9).OriginalCRC);
        }

        [Fact]
        public void A_members_file_rights_follow_the_files_folder_level_and_the_owner_has_them_all()
        {
            var member = Project("ann@x", permissionVersion: 2);
            var owner = Project("bob@x", permissionVersion: 2);
            IStudioProjectFile File(StudioProject p, int? level) =>
                new StudioProjectFile(p, null, new StudioProjectFileInfo { Id = new StudioProjectItemId(p.Id, 3), Name = "a.pdf", Path = "/Tower/a.pdf", Permission = level });

            Assert.False(member.Permissions.CanWrite(File(member, (int)RESTProjectFolderPermissionLevel.Read)));
            Assert.True(member.Permissions.CanWrite(File(member, (int)RESTProjectFolderPermissionLevel.ReadWrite)));
            Assert.False(member.Permissions.CanDelete(File(member, (int)RESTProjectFolderPermissionLevel.ReadWrite)));
            Assert.True(member.Permissions.CanDelete(File(member, (int)RESTProjectFolderPermissionLevel.ReadWriteDelete)));
            Assert.True(member.Permissions.CanDelete(File(member, null)));
            Assert.True(owner.Permissions.CanDelete(File(owner, (int)RESTProjectFolderPermissionLevel.Read)));
        }

        [Fact]
        public void Cached_session_privileges_grant_by_the_session_permission_codes_and_full_control_grants_all()
        {
            var markupOnly = JsonConvert.DeserializeObject<V2SessionPrivileges>(
                "{\"Host\":false,\"permissions\":[{\"Type\":2,\"Allow\":true},{\"Type\":0,\"Allow\":false}]}");
            Assert.True(markupOnly.Markup);
            Assert.False(markupOnly.SaveAs);
            Assert.False(markupOnly.Print);

            var fullControl = JsonConvert.DeserializeObject<V2SessionPrivileges>("{\"Host\":false,\"b\":[{\"Type\":8,\"Allow\":true}]}");
            Assert.True(fullControl.SaveAs && fullControl.Print && fullControl.AddDocuments && fullControl.MarkupAlert);
        }

        [Fact]
        public void A_taken_attendee_name_gets_the_next_number_and_stays_within_fifty_characters()
        {
            var names = new SuffixAppendingSessionAttendeeAlternateNameProvider();

            Assert.Equal("Ann (2)", names.GetAlternateName("Ann"));
            Assert.Equal("Ann (3)", names.GetAlternateName("Ann (2)"));
            var taken = names.GetAlternateName(new string('x', 50));
            Assert.Equal(new string('x', 46) + " (2)", taken);
            Assert.Equal(new string('y', 50), names.GetAlternateName(new string('y', 60), false));
        }
    }
}
