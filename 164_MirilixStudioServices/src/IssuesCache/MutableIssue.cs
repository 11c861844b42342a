/*
 * Settable IIssue that IssueDtoConverter fills from a cached row, with dates as UTC DateTimeOffset
 * values and tags as a parsed list. Status, Priority and Assignee start unset, and
 * IssueCache.GetIssues assigns them from their own tables; AssignedTo keeps the raw key used for
 * that lookup.
 */
using Mirilix.Studio.Services.Issues.IssuesCache;
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.IssuesCache
{
	public class MutableIssue : IIssue
	{
		public string Id { get; set; }
		public DateTimeOffset? Created { get; set; }
		public string CreatedBy { get; set; }
		public string Description { get; set; }
		public DateTimeOffset? Modified { get; set; }
		public string ModifiedBy { get; set; }
		public string Title { get; set; }
		public string Number { get; set; }
		public int NumberInt { get; set; }
		public DateTimeOffset? DueOn { get; set; }
		public string User { get; set; }
		public string AssignedTo { get; set; }
		public IAssignee Assignee { get; set; }
		public string Location { get; set; }
		public string Checkpoint { get; set; }
		public IEnumerable<string> Tags { get; set; }

		public IStatus Status { get; set; }

		public IPriority Priority { get; set; }
	}
}
