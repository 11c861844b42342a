using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// Defines repository operations on a collection of <typeparamref name="TMetadata"/>.
	/// </summary>
	/// <typeparam name="TKey">The type to be used for a unique identifier per collection.</typeparam>
	/// <typeparam name="TMetadata">The type of each element to store in the collection.</typeparam>
	public interface ICollectionRepository<TKey, TMetadata> : IRepository<TKey, IEnumerable<TMetadata>>
	{
		/// <summary>
		/// Add a <typeparamref name="TMetadata"/> to an existing collection at <paramref name="key"/>.
		/// If no collection is available one will be created.
		/// </summary>
		/// <param name="key">
		/// An identifier for the collection that <paramref name="metadata"/> should be added.
		/// </param>
		/// <param name="metadata">
		/// Represents the actual metadata to be added to the existing metadata in <paramref name="key"/>.
		/// Cannot be null.
		/// </param>
		/// <exception cref="ArgumentNullException">If <paramref name="metadata"/> is null.</exception>
		void Add(TKey key, TMetadata metadata);

		/// <summary>
		/// Remove a <typeparamref name="TMetadata"/> from an existing collection at <paramref name="key"/>.
		/// If no collection is available or metadata is not added to the collection no action will result.
		/// </summary>
		/// <param name="key">An identifier of the collection to remove <paramref name="metadata"/> from.</param>
		/// <param name="metadata">Represents the actual metadata to be removed from the existing metadata in <paramref name="key"/>.</param>
		void Remove(TKey key, TMetadata metadata);

		/// <summary>
		/// Removes the entry selected by <paramref name="metadata" /> from the collection at <paramref name="key" />.
		/// </summary>
		/// <param name="key">An identifier of the collection to remove an entry from.</param>
		/// <param name="metadata">
		/// The function used to select the <typeparamref name="TMetadata" /> in the collection to remove.
		/// </param>
		void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, TMetadata> metadata);

		/// <summary>
		/// Removes the entries selected by <paramref name="metadata" /> from the collection at
		/// <paramref name="key" />.
		/// </summary>
		/// <param name="key">An identifier of the collection to remove entries from.</param>
		/// <param name="metadata">
		/// The function used to select entries of the collection to remove.
		/// </param>
		void RemoveWhere(TKey key, Func<IEnumerable<TMetadata>, IEnumerable<TMetadata>> metadata);
	}
}
