using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Studio.Client.SDK.Data;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The client's web service as the container joins it: online the server's answers are kept in the
    /// account's cache by the cache writer, offline the cache reader answers the same from there.
    /// </summary>
    public class OfflineProjectCacheTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "mirilix-offline-" + Guid.NewGuid().ToString("N"));
        private readonly List<object[]> serverCalls = new List<object[]>();
        private readonly IStudioWebService service;

        // the user's cache folder in a temp folder instead of the local application data
        private sealed class TempPaths : PathFactory
        {
            private readonly string root;
            public TempPaths(string root) { this.root = root; }

            private string File(int userCode, string projectID, string name)
            {
                string folder = Path.Combine(root, userCode.ToString("00"), ".Metadata", projectID ?? "");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, name);
            }

            public override string ProjectSetMetadata(int userCode) => File(userCode, null, "ProjectSet.xml");
            public override string ProjectMetadata(int userCode, string projectID) => File(userCode, projectID, "Project.xml");
            public override string ProjectMemberMetadata(int userCode, string projectID) => File(userCode, projectID, "ProjectMembers.xml");
            public override string ProjectPrivilegesMetadata(int userCode, string projectID) => File(userCode, projectID, "ProjectPrivileges.xml");
            public override string ProjectSessionMetadata(int userCode, string projectID) => File(userCode, projectID, "ProjectSessions.xml");
            public override string ProjectRestrictedUsersMetadata(int userCode, string projectID) => File(userCode, projectID, "ProjectRestrictedUsers.xml");
        }

        private sealed class Codes : IUserCodeProvider
        {
            public bool HasUserCodeFor(string pServerHostname, string pUserEmail) => true;
            public int GetUserCodeFor(string pServerHostname, string pUserEmail) => 7;
        }

        public OfflineProjectCacheTests()
        {
            var paths = new TempPaths(root);
            var codes = new Codes();
            var host = new StudioHost();
            var accounts = new AccountCacheService(host, null, null, null,
                new XmlRepository<AccountKey, ProjectSetMetadata>(new ProjectSetPathProvider(codes) { PathFactory = paths }), null);
            var projects = new ProjectInfoCacheService(host,
                new XmlRepository<ProjectKey, ProjectMetadata>(new ProjectPathProvider(codes) { PathFactory = paths }),
                new XmlRepository<ProjectKey, ProjectMemberMetadata>(new ProjectMemberPathProvider(codes) { PathFactory = paths }),
                new XmlRepository<ProjectKey, ProjectPrivilegesMetadata>(new ProjectPrivilegesPathProvider(codes) { PathFactory = paths }),
                new XmlRepository<ProjectKey, ProjectRestrictedUsersMetadata>(new ProjectRestrictedUsersPathProvider(codes) { PathFactory = paths }),
                new XmlRepository<ProjectKey, ProjectSessionsMetadata>(new ProjectSessionPathProvider(codes) { PathFactory = paths }));
            IStudioCacheService cache = new StudioCacheService(accounts, new ProjectCacheService(null, projects));

            var bridge = new Project { PublicID = "123-456-789", Name = "Bridge", OwnerEmail = "bob@example.com", Created = new DateTime(2024, 3, 1), Version = 4 };
            var tower = new Project { PublicID = "987-654-321", Name = "Tower", OwnerEmail = "ann@example.com", Created = new DateTime(2024, 5, 2), Version = 4 };
            var server = ServiceFake<IStudioWebService>.Make(serverCalls, new Dictionary<string, Func<object[], object>>
            {
                { "GetProjectsJoined", args => new MirilixCollaborationResponse { Projects = new List<Project> { bridge, tower } } },
            });

            var credentials = new DefaultCredentialsProvider("ann@example.com", "secret");
            var emailMap = ServiceFake<ISidToEmailMappingService>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>());
            service = new StudioWebServiceCache(new StudioWebServiceCacheReader(cache, credentials, emailMap),
                                                new StudioWebServiceCacheWriter(server, cache, credentials, emailMap));
        }

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void The_projects_joined_online_are_listed_offline_from_the_cache_with_their_information()
        {
            service.GetProjectsJoined();
            service.GoOffline();
            serverCalls.Clear();

            var joined = service.GetProjectsJoined().Projects.OrderBy(p => p.Name).ToList();
            Assert.Equal(new[] { "Bridge", "Tower" }, joined.Select(p => p.Name));
            Assert.Equal(new[] { "123-456-789", "987-654-321" }, joined.Select(p => p.PublicID));
            Assert.Equal("bob@example.com", joined[0].OwnerEmail);

            Project bridge = Assert.Single(service.GetProjectInfo("123-456-789").Projects);
            Assert.Equal("Bridge", bridge.Name);
            Assert.Equal(new DateTime(2024, 3, 1), bridge.Created);
            Assert.True(service.IsProject("987-654-321"));
            Assert.False(service.IsProject("555-555-555"));
            Assert.Empty(serverCalls);
        }

        [Fact]
        public void A_project_forgotten_online_is_no_longer_answered_offline()
        {
            service.GetProjectsJoined();
            service.ForgetProject("987-654-321");
            service.GoOffline();

            Assert.Equal(new[] { "Bridge" }, service.GetProjectsJoined().Projects.Select(p => p.Name));
            Assert.False(service.IsProject("987-654-321"));
            var error = Assert.Throws<LegacyStudioException>(() => service.GetProjectInfo("987-654-321"));
            Assert.Equal((int)LegacyError.InvalidProject, error.ErrorCode);
            Assert.Contains(serverCalls, c => (string)c[c.Length - 1] == "ForgetProject" && (string)c[0] == "987-654-321");
        }
    }
}
