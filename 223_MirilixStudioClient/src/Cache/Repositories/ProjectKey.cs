namespace Mirilix.Studio.Client.Cache.Repositories
{
	using System;

	/// <summary>
	/// Key of a project's cached metadata: the server (by its display hostname, as the user codes are kept),
	/// the user's e-mail and the project's public id. A struct, so it is kept by value as the repositories' key.
	/// </summary>
	public struct ProjectKey : IEquatable<ProjectKey>
	{
		public ProjectKey(IHostnameProvider pHostnameProvider, string pUserEmail, string pPublicProjectID)
		{
			this.Hostname = pHostnameProvider?.DisplayHostname;
			this.UserEmail = pUserEmail;
			this.PublicProjectID = pPublicProjectID;
		}

		public string Hostname { get; }

		public string UserEmail { get; }

		public string PublicProjectID { get; }

		public bool Equals(ProjectKey other) =>
			string.Equals(this.Hostname, other.Hostname, StringComparison.InvariantCultureIgnoreCase) &&
			string.Equals(this.UserEmail, other.UserEmail, StringComparison.InvariantCultureIgnoreCase) &&
			string.Equals(this.PublicProjectID, other.PublicProjectID, StringComparison.OrdinalIgnoreCase);

		public override bool Equals(object obj) => obj is ProjectKey other && this.Equals(other);

		public override int GetHashCode() =>
			(this.Hostname?.ToLowerInvariant().GetHashCode() ?? 0) ^
			(this.UserEmail?.ToLowerInvariant().GetHashCode() ?? 0) ^
			(this.PublicProjectID?.ToLowerInvariant().GetHashCode() ?? 0);
	}
	/// <summary>
	/// Compares ProjectKeys by their own equality (the repository factories name it).
	/// </summary>
	public class ProjectKeyEqualityComparer : KeyEqualityComparer<ProjectKey>
	{
	}
}
