using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.Discovery;
using Mirilix.Studio.Client.Iterators;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.UserAgents;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class StudioClientTests
    {
        [Fact]
        public void Discovery_client_reads_the_servers_api_list_and_fails_on_an_error_status()
        {
            using (var server = new LocalHttpServer(r => Tuple.Create(200, "[{\"Id\":\"studio\",\"Name\":\"Studio\",\"Version\":\"2\",\"RootUrl\":\"https://host/\",\"Protocol\":\"https\"}]")))
            {
                List<Api> apis = new DiscoveryClient(server.Url).GetApisAsync().Result;
                Assert.Equal("studio", apis.Single().Id);
                Assert.Equal("https://host/", apis[0].RootUrl);
                Assert.Equal("GET /discovery/api", server.Seen.Single());
            }
            using (var server = new LocalHttpServer(r => Tuple.Create(500, "{}")))
            {
                var e = Assert.Throws<AggregateException>(() => new DiscoveryClient(new Uri(server.Url)).GetApisAsync().Wait());
                Assert.IsType<WebException>(e.InnerException);
            }
        }

        private static ProjectFolder Folder(int id, string name, params object[] items)
        {
            return new ProjectFolder
            {
                ID = id, Name = name,
                ProjectFolders = items.OfType<ProjectFolder>().ToList(),
                ProjectFiles = items.OfType<ProjectFile>().ToList()
            };
        }

        private sealed class Hierarchy : IProjectHierarchyCacheService
        {
            public ProjectFolder Tree, Level;
            public ProjectFolder LoadTree(string userEmail, string publicProjectID, int projectFolderID) { return Tree; }
            public ProjectFolder LoadFolder(string userEmail, string publicProjectID, int projectFolderID) { return Level; }
        }

        [Fact]
        public void Project_tree_walks_and_the_cached_root_folder()
        {
            var f = new ProjectFile { ID = 10, Name = "f.pdf" };
            var a1f = new ProjectFile { ID = 11, Name = "a1.pdf" };
            var bf = new ProjectFile { ID = 12, Name = "b.pdf" };
            var root = Folder(0, "root", Folder(1, "A", Folder(2, "A1", a1f)), Folder(3, "B", bf), f);

            Assert.Equal(new[] { "A", "A1", "B" }, new ProjectFolderIterator(root).Select(x => x.Name));
            // files of subfolders come before the folder's own files
            Assert.Equal(new[] { "a1.pdf", "b.pdf", "f.pdf" }, new ProjectFileIterator(root).Select(x => x.Name));

            var hierarchy = new Hierarchy { Tree = root, Level = Folder(0, "root") };
            var service = new ProjectCacheService(hierarchy);
            Assert.Equal("/", service.FindProjectFolderByID("u@x", "P1", 0, true).Name);
            Assert.Equal("root", service.FindProjectFolderByID("u@x", "P1", 0, false).Name);
            hierarchy.Tree = null;
            Assert.Null(service.FindProjectFolderByID("u@x", "P1", 0, true));
        }

        [Fact]
        public void Working_copy_paths_stay_inside_the_project_folder()
        {
            string project = "T" + Guid.NewGuid().ToString("N");
            string projectDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix", "07", project);
            try
            {
                var factory = new Revu12PathFactory();
                string path = factory.GetWorkingCopyPathFor(7, project, new ProjectFile { ID = 5, Name = "a.pdf", Path = "Plans\\Level 1\\a.pdf" });
                Assert.Equal(Path.Combine(projectDir, "Plans", "Level 1", "a.pdf"), path);
                Assert.True(Directory.Exists(Path.Combine(projectDir, "Plans", "Level 1")));

                Assert.Throws<InvalidDataException>(() =>
                    factory.GetWorkingCopyPathFor(7, project, new ProjectFile { ID = 6, Name = "x.pdf", Path = "..\\..\\..\\x.pdf" }));
                Assert.Throws<InvalidDataException>(() =>
                    factory.GetBackupCopyPathFor(7, project, new ProjectFile { ID = 6, Name = "../../x.pdf" }));
            }
            finally
            {
                if (Directory.Exists(projectDir)) Directory.Delete(projectDir, true);
                // the user code and product folders too, when the test left them empty
                foreach (var dir in new[] { Path.GetDirectoryName(projectDir), Path.GetDirectoryName(Path.GetDirectoryName(projectDir)) })
                    if (Directory.Exists(dir) && !Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
            }
        }

        private sealed class Token : IProductToken
        {
            public string Name { get; set; }
            public string Version { get; set; }
            public IEnumerable<string> Details { get; set; }
        }

        [Fact]
        public void User_agent_joins_product_tokens_and_their_details()
        {
            var builder = new UserAgentBuilder();
            Assert.Equal("", builder.GetUserAgent());
            builder.AddProductToken(new Token { Name = "Revu", Version = "21", Details = new[] { "Windows", "x64" } });
            builder.AddProductToken(new Token { Name = "Studio", Version = "2", Details = new string[0] });
            Assert.Equal("Revu/21 (Windows; x64) Studio/2", builder.GetUserAgent());
        }
    }
}
