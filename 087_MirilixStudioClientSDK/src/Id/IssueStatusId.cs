/*
 * Pairs a user id with an integer issue status id; the user id must be non-blank, while any
 * integer is accepted for the status.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    
    /// <summary>
    /// An Id that uniquely identifies an IssueStatus.
    /// </summary>
    public class IssueStatusId : IIssueStatusId
    {
        public IssueStatusId(string studioUserId, int id) {
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));

            StudioUserId = studioUserId;
            Id = id;
        }
        public string StudioUserId { get; }
        public int Id { get; }
    }
}
