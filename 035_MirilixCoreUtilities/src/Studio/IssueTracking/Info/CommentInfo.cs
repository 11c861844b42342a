/*
 * Holds one comment on an issue as plain mutable values. The constructor copies each argument into
 * its property unchanged, with no null or format checks, so any property may end up null.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.IssueTracking.Info
{
	public class CommentInfo
	{
		public CommentInfo(string studioUserId, string studioProjectId, string issueId, string id, string text, DateTimeOffset? created, string createdBy, DateTimeOffset? modified, string modifiedBy)
		{
			this.StudioUserId = studioUserId;
			this.StudioProjectId = studioProjectId;
			this.IssueId = issueId;
			this.Id = id;
			this.Text = text;
			this.Created = created;
			this.CreatedBy = createdBy;
			this.Modified = modified;
			this.ModifiedBy = modifiedBy;
		}

		public string IssueId { get; set; }

		public string StudioProjectId { get; set; }

		public string StudioUserId { get; set; }

		public string Id { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// Null when no timestamp is supplied; Modified follows the same rule.
		/// </summary>
		public DateTimeOffset? Created { get; set; }

		public string CreatedBy { get; set; }

		public DateTimeOffset? Modified { get; set; }

		public string ModifiedBy { get; set; }
	}
}
