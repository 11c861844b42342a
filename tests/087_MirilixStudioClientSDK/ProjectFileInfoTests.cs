using System;
using System.Collections.Generic;
using Mirilix.FeatureFlags.Core;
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

        [Fact]
        public void The_servers_threat_scan_of_a_listed_file_is_kept_only_while_threat_management_is_on()
        {
            var endpoint = new StudioEndpoint("http://127.0.0.1:1/");
            var project = new StudioProjectId(endpoint, "123-456-789");
            var me = new StudioUserId(endpoint, "me@example.test");
            var scanned = new DateTime(2026, 3, 4, 5, 6, 0, DateTimeKind.Utc);
            var listed = JsonConvert.DeserializeObject<ProjectItemResponseDto>(JsonConvert.SerializeObject(new ProjectItemResponseDto
            {
                ID = 9, Name = "B2.pdf", Path = "/Plans/B2.pdf",
                ScanResult = new StudioThreatDetectionDto.ScanResult { IsThreatDetected = true, Timestamp = scanned }
            }));
            try
            {
                FeatureFlagsCollection.SetFeatureFlags(new Mirilix.FeatureFlags.Core.FeatureFlags(null, null,
                    new Dictionary<FeatureFlagDefinition, FeatureFlagData> { { FeatureFlagDefinition.ThreatManagement, new FeatureFlagData(true) } }));
                var kept = new StudioProjectFileInfo(project, me, listed);
                Assert.True(kept.ScanResult.IsThreatDetected);
                Assert.Equal(scanned, kept.ScanResult.Timestamp);
                Assert.Equal("/Plans/B2.pdf", kept.Path);

                FeatureFlagsCollection.SetFeatureFlags(new Mirilix.FeatureFlags.Core.FeatureFlags(null, null,
                    new Dictionary<FeatureFlagDefinition, FeatureFlagData> { { FeatureFlagDefinition.ThreatManagement, new FeatureFlagData(false) } }));
                var dropped = new StudioProjectFileInfo(project, me, listed);
                Assert.Null(dropped.ScanResult);
                Assert.Equal("B2.pdf", dropped.Name);
            }
            finally
            {
                FeatureFlagsCollection.SetFeatureFlags(null);
            }
        }
    }
}
