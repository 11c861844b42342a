using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A joined project's folders and files listed from the client's cache (the project's items database),
    /// as the project explorer reads them when the server cannot be asked.
    /// </summary>
    public class ProjectHierarchyCacheTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "project-items-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> asked = new List<string>();
        private readonly IProjectCacheService projects;

        public ProjectHierarchyCacheTests()
        {
            Mirilix.Tests.StudioServices.NativeSqlite.Preload();
            string db = Path.Combine(dir, "ProjectItems.v2.db");
            var factory = new ProjectItemRepositoryFactory((email, project) => { asked.Add(email + " " + project); return db; }, null);
            var folders = factory.GetFolderRepo("ann@example.com", "123-456-789");
            var files = factory.GetFileRepo("ann@example.com", "123-456-789");
            // root ─┬─ Drawings ─┬─ Sections ── S-301.pdf
            //       │            └─ A-101.pdf
            //       └─ spec.pdf
            folders.CreateOrReplace(0, FolderRow(0, "Project", -1, new[] { 10 }, new[] { 1 }));
            folders.CreateOrReplace(1, FolderRow(1, "Drawings", 0, new[] { 11 }, new[] { 2 }));
            folders.CreateOrReplace(2, FolderRow(2, "Sections", 1, new[] { 12 }, new int[0]));
            files.CreateOrReplace(10, FileRow(10, "spec.pdf", 0));
            files.CreateOrReplace(11, FileRow(11, "A-101.pdf", 1));
            files.CreateOrReplace(12, FileRow(12, "S-301.pdf", 2));
            asked.Clear();
            var hostname = ServiceFake<IHostnameProvider>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>());
            projects = new ProjectCacheService(new ProjectHierarchyCacheService(hostname, factory));
        }

        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        private static ProjectFolderMetadata FolderRow(int id, string name, int parent, int[] files, int[] folders)
        {
            var metadata = new ProjectFolderMetadata();
            metadata.CopyFrom(new ProjectFolder { ID = id, Name = name, ParentFolderID = parent, Guid = Guid.NewGuid() });
            metadata.SetSubIDs(files, folders);
            return metadata;
        }

        private static ProjectFileMetadata FileRow(int id, string name, int parent)
        {
            var metadata = new ProjectFileMetadata();
            metadata.CopyFrom(new ProjectFile { ID = id, Name = name, ParentFolderID = parent, Guid = Guid.NewGuid() });
            return metadata;
        }

        [Fact]
        public void A_projects_whole_tree_is_listed_from_its_items_database_under_the_root_named_slash()
        {
            ProjectFolder root = projects.FindProjectFolderByID("ann@example.com", "123-456-789", 0, true);

            Assert.Equal("/", root.Name);
            Assert.Equal(new[] { "spec.pdf" }, root.ProjectFiles.Select(f => f.Name));
            ProjectFolder drawings = Assert.Single(root.ProjectFolders);
            Assert.Equal("Drawings", drawings.Name);
            Assert.Equal(new[] { "A-101.pdf" }, drawings.ProjectFiles.Select(f => f.Name));
            Assert.Equal(new[] { "S-301.pdf" }, Assert.Single(drawings.ProjectFolders).ProjectFiles.Select(f => f.Name));
            Assert.All(asked, a => Assert.Equal("ann@example.com 123-456-789", a));
        }

        [Fact]
        public void One_folder_is_listed_with_its_own_items_and_its_subfolders_come_without_theirs()
        {
            ProjectFolder drawings = projects.FindProjectFolderByID("ann@example.com", "123-456-789", 1, false);

            Assert.Equal("Drawings", drawings.Name);
            Assert.Equal(new[] { "A-101.pdf" }, drawings.ProjectFiles.Select(f => f.Name));
            ProjectFolder sections = Assert.Single(drawings.ProjectFolders);
            Assert.Equal("Sections", sections.Name);
            Assert.Empty(sections.ProjectFiles);
            Assert.Null(projects.FindProjectFolderByID("ann@example.com", "123-456-789", 7, true));
        }
    }
}
