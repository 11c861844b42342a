// The one body of the cache keys' named comparers (ProjectKeyEqualityComparer,
// ProjectItemKeyEqualityComparer, AccountKeyEqualityComparer, EmailKeyEqualityComparer), which the repository
// factories create by name: each key compares itself (IEquatable), so the comparer hands on to it.
namespace Mirilix.Studio.Client.Cache.Repositories
{
	using System;
	using System.Collections.Generic;

	public abstract class KeyEqualityComparer<TKey> : IEqualityComparer<TKey> where TKey : struct, IEquatable<TKey>
	{
		public bool Equals(TKey x, TKey y) => x.Equals(y);

		public int GetHashCode(TKey obj) => obj.GetHashCode();
	}
}
