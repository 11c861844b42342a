namespace Mirilix.Studio.Client.Cache.Repositories
{
	using System;

	/// <summary>
	/// Key of a cached Sid-to-e-mail mapping: the Windows account's Sid. A struct, as
	/// IRepository&lt;TKey, TMetadata&gt; asks.
	/// </summary>
	public struct EmailKey : IEquatable<EmailKey>
	{
		public EmailKey(string pSid)
		{
			this.Sid = pSid;
		}

		public string Sid { get; }

		public bool Equals(EmailKey other) => string.Equals(this.Sid, other.Sid, StringComparison.OrdinalIgnoreCase);

		public override bool Equals(object obj) => obj is EmailKey other && this.Equals(other);

		public override int GetHashCode() => this.Sid?.ToUpperInvariant().GetHashCode() ?? 0;
	}
	/// <summary>
	/// Compares EmailKeys by their own equality (the repository factories name it).
	/// </summary>
	public class EmailKeyEqualityComparer : KeyEqualityComparer<EmailKey>
	{
	}
}
