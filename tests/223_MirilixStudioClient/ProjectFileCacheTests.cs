using System;
using System.IO;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    public class ProjectFileCacheTests
    {
        private sealed class Codes : IUserCodeProvider
        {
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail) => pUserEmail == "u@x.com" ? 96 : 95;
        }

        [Fact]
        public void A_project_files_metadata_is_kept_per_item_in_the_users_cache_and_read_back_by_a_new_repository()
        {
            string project = "T" + Guid.NewGuid().ToString("N");
            string mirilix = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix");
            string[] userDirs = { Path.Combine(mirilix, "96"), Path.Combine(mirilix, "95") };
            bool[] wasThere = Array.ConvertAll(userDirs, Directory.Exists);
            try
            {
                var host = new StudioHost();
                var key = new ProjectItemKey(host, "u@x.com", project, 41);
                IRepository<ProjectItemKey, ProjectFileMetadata> files = new ProjectFileRepositoryFactory(new Codes()).CreateRepository();
                files.Create(key, new ProjectFileMetadata { ID = 41, Name = "plan.pdf", CRC = 1234 });

                string file = Path.Combine(userDirs[0], ".Metadata", project, "ProjectFile.41.xml");
                Assert.True(File.Exists(file));

                // a new repository (a new session of the program) reads the item from disk
                var again = new ProjectFileRepositoryFactory(new Codes()).CreateRepository();
                ProjectFileMetadata back = again.Retrieve(new ProjectItemKey(host, "u@x.com", project, 41));
                Assert.Equal(("plan.pdf", 1234), (back.Name, back.CRC));

                // another item of the project, or the same item for another user, is not cached
                Assert.Null(again.Retrieve(new ProjectItemKey(host, "u@x.com", project, 42)));
                Assert.Null(again.Retrieve(new ProjectItemKey(host, "v@x.com", project, 41)));
            }
            finally
            {
                for (int i = 0; i < userDirs.Length; i++)
                {
                    string projectDir = Path.Combine(userDirs[i], ".Metadata", project);
                    if (Directory.Exists(projectDir)) Directory.Delete(projectDir, true);
                    if (!wasThere[i] && Directory.Exists(userDirs[i])) Directory.Delete(userDirs[i], true);
                }
            }
        }
    }
}
