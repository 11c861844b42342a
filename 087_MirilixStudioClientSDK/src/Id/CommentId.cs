/*
 * Holds the read-only key of a comment: the user and project ids, the owning issue's id object and
 * the comment's own id, all fixed at construction.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies an <see cref="Comment" />.
    /// </summary>
    public class CommentId : ICommentId
    {
        public CommentId(string studioUserId, string studioProjectId, IssueId issueId, string id)
        {
            // The user and project ids must be non-blank and the issue id non-null, or
            // ArgumentNullException is thrown; the comment id itself is not checked and may be
            // null or empty.
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));
            if (string.IsNullOrWhiteSpace(studioProjectId))
                throw new ArgumentNullException(nameof(studioProjectId));
            if (issueId == null)
                throw new ArgumentNullException(nameof(issueId));

            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            IssueId = issueId;
            Id = id;
        }

        public string StudioUserId { get; }
        public string StudioProjectId { get; }
        public IssueId IssueId { get; }
        public string Id { get; }
    }
}
