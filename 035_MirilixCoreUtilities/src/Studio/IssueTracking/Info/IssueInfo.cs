/*
 * Carries one issue's fields as mutable properties, copied unchanged from the constructor with no
 * validation. StudioProjectId is an int here, while ProjectId, and the project ids in the comment
 * and history types, are strings.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.IssueTracking.Info
{
	public class IssueInfo
	{
		/// <summary>
		/// Arguments are positional and many share a type, so swapping two strings such as key and
		/// title still compiles; id comes after description in the list.
		/// </summary>
		public IssueInfo(
			string userId, 
			int studioProjectId, 
			string projectId, 
			string assignedTo, 
			DateTimeOffset? created, 
			string createdBy, 
			string description, 
			string id, 
			string key, 
			DateTimeOffset? modified, 
			string modifiedBy, 
			string title, 
			int? number,
			int priority, 
			int status, 
			DateTimeOffset? dueOn)
		{
			UserId = userId;
			StudioProjectId = studioProjectId;
			ProjectId = projectId;
			Id = id;
			AssignedTo = assignedTo;
			Created = created;
			CreatedBy = createdBy;
			Description = description;
			Key = key;
			Modified = modified;
			ModifiedBy = modifiedBy;
			Title = title;
			Number = number;
			Priority = priority;
			Status = status;
			DueOn = dueOn;
		}

		public string ProjectId { get; set; }
		public int StudioProjectId { get; set; }
		public string UserId { get; set; }
		public string AssignedTo { get; set; }
		public DateTimeOffset? Created { get; set; }
		public string CreatedBy { get; set; }
		public string Description { get; set; }
		public string Id { get; set; }
		public string Key { get; set; }
		public DateTimeOffset? Modified { get; set; }
		public string ModifiedBy { get; set; }
		public string Title { get; set; }
		/// <summary>
		/// Number is the only counter that may be null; Priority and Status always hold an int.
		/// </summary>
		public int? Number { get; set; }
		public int Priority { get; set; }
		public int Status {get; set; }
		public DateTimeOffset? DueOn { get; set; }
	}
}
