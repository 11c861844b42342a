namespace Mirilix.Studio.Client.Cache.Repositories
{
	using System;

	/// <summary>
	/// Key of an account's cached metadata: the server (by its display hostname, as the user codes are kept)
	/// and the user's e-mail. A struct, so it is kept by value as the repositories' key.
	/// </summary>
	public struct AccountKey : IEquatable<AccountKey>
	{
		public AccountKey(IHostnameProvider pHostnameProvider, string pUserEmail)
		{
			this.Hostname = pHostnameProvider?.DisplayHostname;
			this.UserEmail = pUserEmail;
		}

		public string Hostname { get; }

		public string UserEmail { get; }

		public bool Equals(AccountKey other) =>
			string.Equals(this.Hostname, other.Hostname, StringComparison.InvariantCultureIgnoreCase) &&
			string.Equals(this.UserEmail, other.UserEmail, StringComparison.InvariantCultureIgnoreCase);

		public override bool Equals(object obj) => obj is AccountKey other && this.Equals(other);

		public override int GetHashCode() =>
			(this.Hostname?.ToLowerInvariant().GetHashCode() ?? 0) ^
			(this.UserEmail?.ToLowerInvariant().GetHashCode() ?? 0);
	}
	/// <summary>
	/// Compares AccountKeys by their own equality (the repository factories name it).
	/// </summary>
	public class AccountKeyEqualityComparer : KeyEqualityComparer<AccountKey>
	{
	}
}
