using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.Projects.PendingChanges;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The project's pending-changes tracker (APendingChangesService) over the client's pending-changes cache
    /// in a temp folder: the files a user edits in a project, kept per user and project until they sync.
    /// </summary>
    public class PendingChangesServiceTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "mirilix-pending-" + Guid.NewGuid().ToString("N"));
        private readonly List<PendingChangeItem> created = new List<PendingChangeItem>();
        private readonly List<PendingChangeItem> updated = new List<PendingChangeItem>();
        private EventHandler<RenamedFolderEventArgs> renamedFolder;

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void An_edited_files_pending_change_keeps_the_crc_of_its_project_copy_and_is_announced_once()
        {
            var copy = Path.Combine(Directory.CreateDirectory(root).FullName, "a.pdf");
            File.WriteAllText(copy, "%PDF-1.4 edited copy");
            var cache = Cache();
            var service = Service(cache, copy);

            service.CreatePendingChange(ProjectFile(5, "a.pdf", "/Plans/a.pdf"), PendingChangeState.CompliantEdit);
            service.CreatePendingChange(ProjectFile(5, "a.pdf", "/Plans/a.pdf"), PendingChangeState.CompliantEdit);

            var item = Assert.Single(created);
            Assert.Equal(CRC32.CalculateCRC(copy), item.OriginalCRC);
            var kept = Assert.Single(cache.GetAllPendingChanges("u@x.com", "P-1"));
            Assert.Equal(("a.pdf", "/Plans/a.pdf", PendingChangeState.CompliantEdit, CRC32.CalculateCRC(copy)),
                (kept.Name, kept.CurrentURI, kept.State, kept.OriginalCRC));
        }

        [Fact]
        public void A_renamed_folder_moves_the_pending_changes_under_it_and_leaves_the_others()
        {
            var cache = Cache();
            Service(cache, null);
            cache.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 5, Name = "a.pdf", OriginalURI = "/Plans/a.pdf", CurrentURI = "/Plans/a.pdf" });
            cache.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 6, Name = "b.pdf", OriginalURI = "/Specs/b.pdf", CurrentURI = "/Specs/b.pdf" });
            cache.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 7, Name = "c.pdf", OriginalURI = "/Plans2/c.pdf", CurrentURI = "/Plans2/c.pdf" });

            renamedFolder(null, new RenamedFolderEventArgs("/Plans", "/Drawings", null));

            Assert.Equal(new[] { "/Drawings/a.pdf", "/Specs/b.pdf", "/Plans2/c.pdf" },
                cache.GetAllPendingChanges("u@x.com", "P-1").OrderBy(i => i.ID).Select(i => i.CurrentURI));
            Assert.Equal(new[] { 5 }, updated.Select(i => i.ID));
        }

        private IPendingChangesCacheService Cache()
        {
            var codes = ServiceFake<IUserCodeProvider>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "GetUserCodeFor", args => 7 },
            });
            return new PendingChangesCacheService(new StudioHost(), new PendingChangesRepositoryFactory(codes, new TempPaths(root)).CreateRepository());
        }

        private ProjectPendingChanges Service(IPendingChangesCacheService pCache, string pProjectCopyPath)
        {
            var fileSystem = ServiceFake<IStudioProjectFileSystem>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectCopyPathFor", args => pProjectCopyPath },
            });
            var project = ServiceFake<IProjectContext>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_Email", args => "u@x.com" },
                { "get_PublicID", args => "P-1" },
                { "GetFileSystem", args => fileSystem },
                { "GetURIFor", args => ((IStudioProjectItem)args[0]).Path },
                { "add_RenamedFolderEvent", args => { renamedFolder = (EventHandler<RenamedFolderEventArgs>)args[0]; return null; } },
            });
            var service = new ProjectPendingChanges(pCache, project);
            service.PendingChangeCreatedEvent += (s, e) => created.Add(e.PendingChangeItem);
            service.PendingChangeUpdatedEvent += (s, e) => updated.Add(e.PendingChangeItem);
            return service;
        }

        private static IStudioProjectFile ProjectFile(int pID, string pName, string pPath)
        {
            return ServiceFake<IStudioProjectFile>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "get_ID", args => pID },
                { "get_Name", args => pName },
                { "get_Path", args => pPath },
                { "get_GUID", args => Guid.Empty },
            });
        }

        // the tracker as a project opens it, without the document-management status it updates in the program
        private sealed class ProjectPendingChanges : APendingChangesService
        {
            public ProjectPendingChanges(IPendingChangesCacheService pCache, IProjectContext pProjectContext)
                : base(pCache, pProjectContext, null)
            {
            }

            protected override void UpdateDocumentDMSStatus(IStudioProjectFile projectFile)
            {
            }

            protected override IConflictDetector CreateConflictDetector(PendingChangeItemMetadata pendingChangeItem)
            {
                return null;
            }
        }

        // the user's cache folder in a temp folder instead of the local application data
        private sealed class TempPaths : PathFactory
        {
            private readonly string root;
            public TempPaths(string root) { this.root = root; }

            public override string PendingChangesMetadata(int userCode, string projectID)
            {
                string folder = Path.Combine(root, userCode.ToString("00"), ".Metadata", projectID);
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "PendingChanges.xml");
            }
        }
    }
}
