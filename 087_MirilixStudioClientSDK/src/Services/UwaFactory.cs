using Mirilix.Core.Utilities.Common;
using Mirilix.Studio.Services.Interfaces;

namespace Mirilix.Studio.Client.SDK.Services
{
    /// <summary>
    ///     Unifying Web Application (UWA) Factory.
    ///     <para>
    ///         Creates urls for the UWA based on the specified features and options.
    ///     </para>
    /// </summary>
    public class UwaFactory : IUwaFactory
    {
        private const string Projects = "projects";
        private const string Issues = "issues";
        private const string CreateIssue = "createissue";

        private readonly string _host;

        /// <summary>
        /// The host is stored as given: it must not end with '/', or the links will contain "//".
        /// </summary>
        public UwaFactory(string host)
        {
            _host = host;
        }

        public string GetCreateIssueUrl(string projectId)
        {
            DebugCheck.NotEmpty(projectId);
            return $"{_host}/{Projects}/{projectId}/{Issues}/{CreateIssue}";
        }

        public string GetIssueDetailUrl(string projectId, string issueId)
        {
            DebugCheck.NotEmpty(projectId);
            DebugCheck.NotEmpty(issueId);
            return $"{_host}/{Projects}/{projectId}/{Issues}/{issueId}";
        }
    }
}
