using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// Defines operations supported by a data repository using keys.
	/// </summary>
	/// <typeparam name="TKey">Type used as a key.</typeparam>
	/// <typeparam name="TMetadata">Type used to represent a relationship with the data.</typeparam>
	public interface IRepository<TKey, TMetadata> : IRepository
	{
		/// <summary>
		/// Adds <paramref name="metadata"/> to the repository at <paramref name="key"/>.
		/// If <paramref name="metadata"/> already exists it will be replaced.
		/// </summary>
		/// <param name="key">An identifier.</param>
		/// <param name="metadata">A representation of the data.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="metadata"/> is null.</exception>
		void Create(TKey key, TMetadata metadata);
		/// <summary>
		/// Retrieves the data matching the datagram at <paramref name="key"/>.
		/// </summary>
		/// <returns>
		/// A representation of the data at <paramref name="key"/>.
		/// </returns>
		/// <exception cref="KeyNotFoundException">No data at <paramref name="key"/> was found.</exception>
		/// <exception cref="KeyNotFoundException">No <paramref name="key"/> was found.</exception>
		TMetadata Retrieve(TKey key);
		/// <summary>
		/// Replaces existing metadata to the repository at <paramref name="key"/>.
		/// If <paramref name="metadata"/> does not exist an overwrite operation is not permitted.
		/// </summary>
		/// <param name="key">An identifier.</param>
		/// <param name="metadata">A representation of the data.</param>
		/// <exception cref="ArgumentNullException"><paramref name="key"/> was null.</exception>
		/// <exception cref="KeyNotFoundException">No data was saved at <paramref name="key"/>.</exception>
		void Update(TKey key, TMetadata metadata);
		/// <summary>
		/// Deletes existing metadata at <paramref name="key"/> from the repository.
		/// </summary>
		/// <param name="key">An identifier.</param>
		/// <exception cref="KeyNotFoundException">No data at <paramref name="key"/> was found.</exception>
		void Delete(TKey key);
	}
}
