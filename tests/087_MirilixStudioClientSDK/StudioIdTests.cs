using System;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    public class StudioIdTests
    {
        [Fact]
        public void Folders_from_the_servers_reply_reach_the_cache_and_the_project_id_survives_serialization()
        {
            // the server as the settings keep it (a bare host), the project id as the user types it
            var projectId = new StudioProjectId(new StudioEndpoint("cloud.example"), "123 456 789");
            Assert.Equal("https://cloud.example/123-456-789/", projectId.ToString());

            var root = new StudioProjectFolderInfo(projectId, null,
                new ProjectFolderResponseDto { ID = 1, Name = "Root", Path = "/", Permission = 3, Guid = Guid.NewGuid() });
            var child = new StudioProjectFolderInfo(projectId, root,
                new ProjectFolderResponseDto { ID = 7, Name = "Drawings", Path = "/Drawings", Guid = Guid.NewGuid() });
            Assert.Equal(RESTProjectFolderPermissionLevel.ReadWrite, child.Permission); // no permission of its own: the parent's

            var meta = new ProjectFolderMetadata();
            meta.UpdateFrom(root);
            Assert.Equal(-1, meta.ParentFolderID); // a root folder
            meta.UpdateFrom(child);
            Assert.Equal(7, meta.ID);
            Assert.Equal(1, meta.ParentFolderID);
            Assert.Equal(child.Guid, meta.Translate().Guid);

            // read back from its serialized form it is the same id, and so are the items under it
            var back = JsonConvert.DeserializeObject<StudioProjectId>(JsonConvert.SerializeObject(projectId));
            Assert.Equal(projectId, back);
            Assert.Equal(child.Id, new StudioProjectItemId(back, 7));
            Assert.Equal(child.Id.GetHashCode(), new StudioProjectItemId(back, 7).GetHashCode());

            // the same server written in full, host in other case; another server is another project
            Assert.Equal(projectId, new StudioProjectId(new StudioEndpoint("https://CLOUD.example/"), "123-456-789"));
            Assert.NotEqual(projectId, new StudioProjectId(new StudioEndpoint("qa.cloud.example"), "123-456-789"));
        }

        [Fact]
        public void Uploads_go_to_the_s3_region_of_the_projects_server()
        {
            // as the S3 transfer operations pick it: from the project id's endpoint without its prefix
            BbRegionEndpoint RegionOf(string server) =>
                StudioCloudServers.GetRegionEndPoint(new StudioProjectId(new StudioEndpoint(server), "123-456-789").Endpoint.WithoutHttpPrefix);

            Assert.Equal(BbRegionEndpoint.EuWest2, RegionOf("uk1.cloud.example"));
            Assert.Equal(BbRegionEndpoint.EuWest2, RegionOf("https://de2.cloud.example/"));
            Assert.Equal(BbRegionEndpoint.UsWest1, RegionOf("dev.cloud.example"));
            Assert.Equal(BbRegionEndpoint.UsEast1, RegionOf("studio.customer.example")); // a server of one's own
        }
    }
}
