using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Newtonsoft.Json;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// A project file as the server lists it, read into the SDK's file info for one user.
    /// </summary>
    public class ProjectFileInfoTests
    {
        [Fact]
        public void A_listed_file_locked_by_the_reader_is_checked_out_to_them_and_a_session_file_carries_its_session()
        {
            var endpoint = new StudioEndpoint("http://127.0.0.1:1/");
            var project = new StudioProjectId(endpoint, "123-456-789");
            var me = new StudioUserId(endpoint, "me@example.test");

            var locked = JsonConvert.DeserializeObject<ProjectItemResponseDto>(JsonConvert.SerializeObject(new ProjectItemResponseDto
            {
                ID = 7, ParentFolderID = 2, Name = "A1.pdf", Path = "/Plans/A1.pdf", CRC = 42, IsLocked = true, LockOwnerEmail = "me@example.test", RevisionID = 3
            }));
            var info = new StudioProjectFileInfo(project, me, locked);
            Assert.Equal(ProjectFileState.CheckedOutByMe, info.Status);
            Assert.Equal(3, info.RevisionID);
            Assert.Null(info.SessionId);

            var inSession = new StudioProjectFileInfo(project, me, new ProjectItemResponseDto { ID = 8, InSession = true, SessionID = "444-555-666", IsLocked = true, LockOwnerEmail = "other@example.test" });
            Assert.Equal(ProjectFileState.InSession, inSession.Status);
            Assert.Equal("444-555-666", inSession.SessionId.Value);
            Assert.Equal(0, inSession.RevisionID);
        }
    }
}
