/*
 * Builds the key of an issue history entry from an issue id object plus the entry's own id,
 * copying the user and project parts from the issue.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies an <see cref="History" />.
    /// </summary>
    public class HistoryId : IHistoryId
    {
        public HistoryId(IssueId issueId, string historyId)
        {
            if (issueId == null)
                throw new ArgumentNullException(nameof(issueId));

            // StudioProjectId here is copied from the issue's IssueProjectId string, not from its
            // integer StudioProjectId; historyId is not checked and may be null.
            StudioUserId = issueId.StudioUserId;
            StudioProjectId = issueId.IssueProjectId;
            IssueId = issueId;
            Id = historyId;
        }

        public string StudioUserId { get; }
        public string StudioProjectId { get; }
        public IssueId IssueId { get; }
        public string Id { get; }
    }
}
