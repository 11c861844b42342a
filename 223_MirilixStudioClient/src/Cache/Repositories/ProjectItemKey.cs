// The key of a cached project item: the project and the item's id, by which ProjectFilePathProvider and the
// project file/folder repository factories key the cached item metadata.
namespace Mirilix.Studio.Client.Cache.Repositories
{
	using System;

	/// <summary>
	/// Key of a project item's (file's or folder's) cached metadata: the server (by its display hostname, as the user codes are
	/// kept), the user's e-mail, the project's public id and the item's id. A struct, as ProjectKey.
	/// </summary>
	public struct ProjectItemKey : IEquatable<ProjectItemKey>
	{
		public ProjectItemKey(IHostnameProvider pHostnameProvider, string pUserEmail, string pPublicProjectID, int pItemID)
		{
			this.Hostname = pHostnameProvider?.DisplayHostname;
			this.UserEmail = pUserEmail;
			this.PublicProjectID = pPublicProjectID;
			this.ItemID = pItemID;
		}

		public string Hostname { get; }

		public string UserEmail { get; }

		public string PublicProjectID { get; }

		public int ItemID { get; }

		public bool Equals(ProjectItemKey other) =>
			string.Equals(this.Hostname, other.Hostname, StringComparison.InvariantCultureIgnoreCase) &&
			string.Equals(this.UserEmail, other.UserEmail, StringComparison.InvariantCultureIgnoreCase) &&
			string.Equals(this.PublicProjectID, other.PublicProjectID, StringComparison.OrdinalIgnoreCase) &&
			this.ItemID == other.ItemID;

		public override bool Equals(object obj) => obj is ProjectItemKey other && this.Equals(other);

		public override int GetHashCode() =>
			(this.Hostname?.ToLowerInvariant().GetHashCode() ?? 0) ^
			(this.UserEmail?.ToLowerInvariant().GetHashCode() ?? 0) ^
			(this.PublicProjectID?.ToLowerInvariant().GetHashCode() ?? 0) ^
			this.ItemID;
	}
	/// <summary>
	/// Compares ProjectItemKeys by their own equality (the repository factories name it).
	/// </summary>
	public class ProjectItemKeyEqualityComparer : KeyEqualityComparer<ProjectItemKey>
	{
	}
}
