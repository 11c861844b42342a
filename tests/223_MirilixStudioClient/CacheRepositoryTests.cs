using System;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Exceptions;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>A Studio server known by its display hostname only: the cache keys read no other.</summary>
    internal sealed class StudioHost : IHostnameProvider
    {
        public Uri DisplayUri => new Uri("studio://studio.example");
        public string DisplayHostname => "studio.example";
        public string WcfHostname => null;
        public string WinAuthWcfHostname => null;
        public string TcpHostname => null;
        public string UdpHostname => null;
        public string SignalRHostname => null;
        public string RedirectHostname => null;
        public string HyperlinkHostname => null;
        public string WebtabHostname => null;
        public string WebtabSessionNotificationsHostname => null;
        public string WebtabProjectNotificationsHostname => null;
        public string WebtabSharedLinksHostname => null;
        public string RestHostname => null;
    }

    public class CacheRepositoryTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "mirilix-cache-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        // the user's cache folder in a temp folder instead of the local application data
        private sealed class TempPaths : PathFactory
        {
            private readonly string root;
            public TempPaths(string root) { this.root = root; }

            private string Folder(int userCode, string projectID)
            {
                string folder = Path.Combine(root, userCode.ToString("00"), ".Metadata", projectID);
                Directory.CreateDirectory(folder);
                return folder;
            }

            public override string ProjectMetadata(int userCode, string projectID) => Path.Combine(Folder(userCode, projectID), "Project.xml");
            public override string PendingChangesMetadata(int userCode, string projectID) => Path.Combine(Folder(userCode, projectID), "PendingChanges.xml");
        }

        private sealed class Codes : IUserCodeProvider
        {
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail) => pUserEmail == "u@x.com" ? 7 : 8;
        }


        private ProjectInfoCacheService ProjectService(out XmlRepository<ProjectKey, ProjectMetadata> repository)
        {
            var paths = new ProjectPathProvider(new Codes()) { PathFactory = new TempPaths(root) };
            repository = new XmlRepository<ProjectKey, ProjectMetadata>(paths);
            return new ProjectInfoCacheService(new StudioHost(), repository, null, null, null, null);
        }

        [Fact]
        public void A_projects_metadata_is_stored_as_xml_under_its_key_and_a_new_repository_reads_it_back()
        {
            var created = new DateTime(2024, 3, 1, 10, 0, 0);
            ProjectService(out _).SaveProjectInfo("u@x.com", "P-1",
                new Project { Name = "Bridge", PublicID = "P-1", OwnerEmail = "o@x.com", Created = created, Version = 4, ContentHost = "cdn", FileCount = 12 });

            string file = Path.Combine(root, "07", ".Metadata", "P-1", "Project.xml");
            Assert.True(File.Exists(file));
            Assert.Contains("<Name>Bridge</Name>", File.ReadAllText(file));

            Project back = ProjectService(out _).LoadProjectInfo("u@x.com", "P-1");
            Assert.Equal(("Bridge", "o@x.com", created, 4, "cdn", (int?)12, (int?)null),
                (back.Name, back.OwnerEmail, back.Created, back.Version, back.ContentHost, back.FileCount, back.FolderCount));

            // another user's key is another file: nothing cached for it
            Assert.Throws<ProjectNotFoundException>(() => ProjectService(out _).LoadProjectInfo("v@x.com", "P-1"));
        }

        [Fact]
        public void Pending_changes_are_kept_once_per_file_id_and_survive_a_new_repository()
        {
            var factory = new PendingChangesRepositoryFactory(new Codes(), new TempPaths(root));
            var service = new PendingChangesCacheService(new StudioHost(), factory.CreateRepository());

            Assert.True(service.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 5, Name = "a.pdf", OriginalURI = "/a.pdf" }));
            Assert.False(service.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 5, Name = "other.pdf" }));
            service.UpdatePendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 5, Name = "b.pdf", OriginalURI = "/a.pdf", CurrentURI = "/b.pdf" });
            service.AddPendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 6, Name = "c.pdf" });

            var again = new PendingChangesCacheService(new StudioHost(), new PendingChangesRepositoryFactory(new Codes(), new TempPaths(root)).CreateRepository());
            var items = again.GetAllPendingChanges("u@x.com", "P-1").OrderBy(i => i.ID).ToList();
            Assert.Equal(new[] { "5 b.pdf /b.pdf", "6 c.pdf " }, items.Select(i => i.ID + " " + i.Name + " " + i.CurrentURI));

            again.RemovePendingChange("u@x.com", "P-1", new PendingChangeItemMetadata { ID = 5 });
            Assert.Equal(new[] { 6 }, factory.CreateRepository().Retrieve(new ProjectKey(new StudioHost(), "u@x.com", "P-1")).Select(i => i.ID));
            Assert.Empty(again.GetAllPendingChanges("u@x.com", "P-2"));
        }

        [Fact]
        public void The_memory_cache_writes_through_and_then_answers_from_memory()
        {
            var host = new StudioHost();
            var key = new ProjectKey(host, "u@x.com", "P-1");
            ProjectService(out var xml);
            var cache = new MemoryCacheRepository<ProjectKey, ProjectMetadata>(xml, new ProjectKeyEqualityComparer());

            cache.Create(key, new ProjectMetadata { Name = "Bridge" });
            string file = Path.Combine(root, "07", ".Metadata", "P-1", "Project.xml");
            Assert.True(File.Exists(file));

            // the file changes behind the cache's back: the cached copy still answers
            xml.Update(key, new ProjectMetadata { Name = "Tunnel" });
            Assert.Equal("Bridge", cache.Retrieve(key).Name);
            // a key that differs only in case is the same key
            Assert.Equal("Bridge", cache.Retrieve(new ProjectKey(host, "U@X.COM", "p-1")).Name);
            // a second Create of a cached key fails after the backing store took it
            Assert.Throws<ArgumentException>(() => cache.Create(key, new ProjectMetadata { Name = "Dam" }));
            Assert.Equal("Dam", xml.Retrieve(key).Name);

            cache.Delete(key);
            Assert.False(File.Exists(file));
            Assert.Null(cache.Retrieve(key));
        }

        [Fact]
        public void A_file_collection_rewritten_from_a_filtered_read_of_itself_keeps_what_the_filter_kept()
        {
            var items = new FileRepositoryRepository<int, int, PendingChangeItemMetadata>(
                new Named<int>(k => Path.Combine(root, k.ToString())), new Named<int>(id => id + ".spf"), i => i.ID, ".spf");
            items.Add(1, 5, new PendingChangeItemMetadata { ID = 5, Name = "a.pdf" });
            items.Add(1, 6, new PendingChangeItemMetadata { ID = 6, Name = "b.pdf" });

            items.Update(1, items.Retrieve(1).Where(i => i.ID == 6));

            Assert.Equal(new[] { "b.pdf" }, items.Retrieve(1).Select(i => i.Name));
        }

        private sealed class Named<T> : IPathProvider<T>
        {
            private readonly Func<T, string> path;
            public Named(Func<T, string> path) { this.path = path; }
            public string GetPath(T key) => path(key);
        }
    }
}
