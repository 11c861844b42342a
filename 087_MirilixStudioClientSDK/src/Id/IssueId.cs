/*
 * Identifies an issue by user id, an integer studio project id, an issue-tracking project id
 * string and the issue's own id.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies an <see cref="Issue" />.
    /// </summary>
    public class IssueId : IIssueId
    {
        public IssueId(string studioUserId, int studioProjectId, string issueProjectId, string issueId)
        {
            // Only the user and issue-project strings are checked for blank; the integer project
            // id and issueId are stored as given, so issueId may be null.
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));
            if (string.IsNullOrWhiteSpace(issueProjectId))
                throw new ArgumentNullException(nameof(issueProjectId));

            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            IssueProjectId = issueProjectId;
            Id = issueId;
        }

        public string StudioUserId { get; }
        public int StudioProjectId { get; }
        /// <summary>
        /// IssueProjectId stays settable, but a HistoryId built earlier keeps the string it copied
        /// when it was created.
        /// </summary>
        public string IssueProjectId { get; set; }
        public string Id { get; }
    }
}
