/*
 * Records one change to an issue: which column changed, its old and new values as strings, and who
 * made the change and when. Values are copied as given, with no checks.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.IssueTracking.Info
{
	public class HistoryInfo
	{
		/// <summary>
		/// Leaves every property at its default (null for each string and for Modified), so callers
		/// set them afterwards.
		/// </summary>
		public HistoryInfo()
		{
		}
		public HistoryInfo(
			string studioUserId, 
			string studioProjectId, 
			string issueId, 
			string id, 
			DateTimeOffset? modified, 
			string modifiedBy, 
			string columnName, 
			string oldValue, 
			string newValue)
		{
			this.StudioUserId = studioUserId;
			this.StudioProjectId = studioProjectId;
			this.IssueId = issueId;
			this.Id = id;
			this.Modified = modified;
			this.ModifiedBy = modifiedBy;
			this.ColumnName = columnName;
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}

		public string IssueId { get; set; }
		public string StudioProjectId { get; set; }
		public string StudioUserId { get; set; }
		public string Id { get; set; }

		public DateTimeOffset? Modified { get; set; }

		public string ModifiedBy { get; set; }
		public string ColumnName { get; set; }

		public string OldValue { get; set; }

		public string NewValue { get; set; }
	}
}
