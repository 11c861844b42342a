using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;
using Mirilix.Studio.Client.SDK.Connections;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    // The issue tracking connection: a project's issues are read and an issue is patched through the issue
    // tracking service, each record stamped with the studio user and project that asked for it.
    public class IssueTrackingConnectionTests
    {
        [Fact]
        public void A_projects_issues_are_listed_and_a_patched_issue_is_read_back()
        {
            var issue = new IssueInfo(null, 0, null, "ann", null, "bob", "Door swings into corridor", "I-7", "DOOR-7", null, null,
                "Door swing", 7, 2, 1, new DateTimeOffset(2026, 3, 1, 0, 0, 0, TimeSpan.Zero));
            string patchSeen = null;
            using (var server = new LocalHttpServer(r =>
            {
                if (r.HttpMethod == "PATCH")
                {
                    patchSeen = new StreamReader(r.InputStream).ReadToEnd();
                    issue.Title = (string)JObject.Parse(patchSeen)["title"];
                    return Tuple.Create(200, JsonConvert.SerializeObject(issue));
                }
                return Tuple.Create(200, JsonConvert.SerializeObject(new List<IssueInfo> { issue }));
            }))
            using (var http = new HttpClient { BaseAddress = new Uri(server.Url) })
            {
                var connection = new IssueTrackingServiceConnection(null, new IssueTrackingService(http));

                List<IssueInfo> issues = connection.FetchIssuesForTheProject(new IssueTrackingProjectId("user-1", 12, "P1")).Result;
                IssueInfo read = Assert.Single(issues);
                Assert.Equal(("I-7", "Door swing", 7, "ann"), (read.Id, read.Title, read.Number, read.AssignedTo));
                Assert.Equal(("user-1", 12, "P1"), (read.UserId, read.StudioProjectId, read.ProjectId));

                IssueInfo patched = connection.UpdateIssue(new IssueId("user-1", 12, "P1", "I-7"), new { title = "Door swing reversed" }).Result;

                Assert.Equal("Door swing reversed", patched.Title);
                Assert.Equal("P1", patched.ProjectId);
                Assert.Equal(new[] { "GET /projects/P1/issues", "PATCH /projects/P1/issues/I-7" }, server.Seen.ToArray());
                Assert.Equal("{\"title\":\"Door swing reversed\"}", patchSeen);
            }
        }
    }
}
