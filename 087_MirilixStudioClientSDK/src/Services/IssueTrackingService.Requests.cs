using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.IssueTracking.Info;
using Mirilix.Studio.Services.Extensions;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    /// The requests of the issue tracking service: its projects, their issues and the issues' history
    /// are read, and issues patched, as JSON. Every record read is stamped with the studio user and
    /// project that asked for it.
    /// </summary>
    public partial class IssueTrackingService
    {
        private readonly HttpClient _client;

        /// <summary>
        /// The address of the issue tracking service, set by the host from its settings; a service
        /// created without a client sends its requests there.
        /// </summary>
        public static Uri ServiceAddress { get; set; }

        public IssueTrackingService()
            : this(new HttpClient { BaseAddress = ServiceAddress })
        {
        }

        /// <summary>
        /// The client's BaseAddress must be set: every request path here is relative.
        /// </summary>
        public IssueTrackingService(HttpClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        /// <summary>
        /// The issue tracking project that the studio project is linked to, or null when it has none.
        /// </summary>
        public async Task<ProjectInfo> GetProject(string userId, int studioProjectId)
        {
            AssertInitialized();
            var projects = await _client.GetAsync<List<ProjectInfo>>($"projects?studioProjectId={studioProjectId}").ConfigureAwait(false);
            return Stamp(projects?.FirstOrDefault(), userId, studioProjectId);
        }

        public async Task<ProjectInfo> GetProject(string userId, int studioProjectId, string issueTrackingProjectId)
        {
            AssertInitialized();
            var project = await _client.GetAsync<ProjectInfo>($"projects/{Uri.EscapeDataString(issueTrackingProjectId)}").ConfigureAwait(false);
            return Stamp(project, userId, studioProjectId);
        }

        public async Task<List<IssueInfo>> GetIssues(string userId, int studioProjectId, string issueTrackingProjectId)
        {
            AssertInitialized();
            var issues = await _client.GetAsync<List<IssueInfo>>($"projects/{Uri.EscapeDataString(issueTrackingProjectId)}/issues").ConfigureAwait(false)
                ?? new List<IssueInfo>();
            issues.ForEach(issue => Stamp(issue, userId, studioProjectId, issueTrackingProjectId));
            return issues;
        }

        public async Task<List<HistoryInfo>> GetIssueHistory(string userId, int studioProjectId, string issueTrackingProjectId, string issueId)
        {
            AssertInitialized();
            var history = await _client.GetAsync<List<HistoryInfo>>(IssuePath(issueTrackingProjectId, issueId) + "/history").ConfigureAwait(false)
                ?? new List<HistoryInfo>();
            foreach (var entry in history)
            {
                entry.StudioUserId = userId;
                entry.StudioProjectId = studioProjectId.ToString();
                entry.IssueId = issueId;
            }
            return history;
        }

        /// <summary>
        /// Sends the patch (an object whose properties are the issue's fields to change) and reads back
        /// the issue as changed.
        /// </summary>
        public async Task<IssueInfo> UpdateIssue(string userId, int studioProjectId, string issueTrackingProjectId, string issueId, object patch)
        {
            AssertInitialized();
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), IssuePath(issueTrackingProjectId, issueId))
            {
                Content = new ObjectContent<object>(patch, new System.Net.Http.Formatting.JsonMediaTypeFormatter())
            };
            using (var response = await _client.SendAsync(request).ConfigureAwait(false))
            {
                response.ThrowOnNonSuccessCode();
                var issue = await response.Content.ReadAsAsync<IssueInfo>().ConfigureAwait(false);
                return Stamp(issue, userId, studioProjectId, issueTrackingProjectId);
            }
        }

        private static string IssuePath(string issueTrackingProjectId, string issueId)
        {
            return $"projects/{Uri.EscapeDataString(issueTrackingProjectId)}/issues/{Uri.EscapeDataString(issueId)}";
        }

        private static ProjectInfo Stamp(ProjectInfo project, string userId, int studioProjectId)
        {
            if (project != null)
            {
                project.UserId = userId;
                project.StudioProjectId = studioProjectId;
            }
            return project;
        }

        private static IssueInfo Stamp(IssueInfo issue, string userId, int studioProjectId, string issueTrackingProjectId)
        {
            if (issue != null)
            {
                issue.UserId = userId;
                issue.StudioProjectId = studioProjectId;
                issue.ProjectId = issueTrackingProjectId;
            }
            return issue;
        }
    }
}
