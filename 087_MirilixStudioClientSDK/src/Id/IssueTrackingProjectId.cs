/*
 * Identifies an issue-tracking project by user id, integer studio project id and the tracking
 * project's string id.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    public class IssueTrackingProjectId : IIssueTrackingProjectId
    {
        public IssueTrackingProjectId(string studioUserId, int studioProjectId, string projectId)
        {
            // Only the user id is validated; projectId may be null or blank.
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));

            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            Id = projectId;
        }

        public string StudioUserId { get; }
        public int StudioProjectId { get; }
        public string Id { get; }
    }
}
