/*
 * Holds one project's identity and audit fields as mutable properties. The constructor copies each
 * argument as given, with no checks, so strings and timestamps may be null.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.IssueTracking.Info
{
	public class ProjectInfo
	{
		/// <summary>
		/// StudioProjectId is an int while Id and Key are strings. Type is nullable, so a missing
		/// type stays null rather than becoming zero.
		/// </summary>
		public ProjectInfo(string userId, int studioProjectId, string id, string key, string name, string description, int? type, string createdBy, DateTimeOffset? created, DateTimeOffset? modified, string modifiedBy)
		{
			UserId = userId;
			StudioProjectId = studioProjectId;
			Id = id;
			Key = key;
			Name = name;
			Description = description;
			Type = type;
			CreatedBy = createdBy;
			Created = created;
			Modified = modified;
			ModifiedBy = modifiedBy;
		}

		public int StudioProjectId { get; set; }

		public string UserId { get; set; }

		public string Id { get; set; }

		public string Key { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public int? Type { get; set; }

		public string CreatedBy { get; set; }

		public DateTimeOffset? Created { get; set; }

		public DateTimeOffset? Modified { get; set; }

		public string ModifiedBy { get; set; }
	}
}
