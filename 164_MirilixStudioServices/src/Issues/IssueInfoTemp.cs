/*
 * Immutable issue summary that keeps every field as text and is keyed by Id for SQLite; DueDateUtc
 * parses DueDate on each read and is kept out of storage.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using System;
using System.Globalization;

namespace Mirilix.Studio.Services.Issues
{
	public class IssueInfoTemp
	{
		public IssueInfoTemp()
		{

		}

		public IssueInfoTemp(
			string id = null,
			string title = null,
			string assignee = null,
			string status = null,
			string priority = null,
			string dueDate = null)
		{
			Id = id;
			Title = title;
			Assignee = assignee;
			Status = status;
			Priority = priority;
			DueDate = dueDate;
		}

		[PrimaryKey]
		public string Id { get; }
		public string Title { get; }
		public string Assignee { get; }
		public string Status { get; }
		public string Priority { get; }
		public string DueDate { get; }

		[Ignore]
		public DateTime? DueDateUtc => ParseToUniversal(DueDate);

		private DateTime? ParseToUniversal(string date)
		{
			// AssumeUniversal reads a date without an offset as UTC, and AdjustToUniversal
			// converts one that has an offset, so 10:00+02:00 gives 08:00 UTC; null or unparsable
			// text gives null.
			if (DateTime.TryParse(date, null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var result))
			{
				return result;
			}
			else
				return null;
		}
	}
}
