using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client.Cache
{
	/// <summary>
	/// A two-level cache: each collection key holds its own repository of elements keyed by element
	/// key.
	/// </summary>
	public interface IRepositoryOfRepositories<TCollectionKey, TElementKey, TMetadata> : IRepository<TCollectionKey, IEnumerableRepository<TElementKey, TMetadata>>
		where TCollectionKey : struct
		where TElementKey : struct
	{
		/// <summary>
		/// Add a <typeparamref name="TMetadata"/> to an existing collection at <paramref name="collectionKey"/>.
		/// If no collection is available one will be created.
		/// </summary>
		/// <param name="collectionKey">
		/// An identifier for the repository that <paramref name="metadata"/> should be added.
		/// </param>
		/// <param name="elementKey">An identifier for the element for adding to the collection of TMetadata.</param>
		/// <param name="metadata">
		/// Represents the actual metadata to be added to the existing metadata in <paramref name="collectionKey"/>.
		/// Cannot be null.
		/// </param>
		/// <exception cref="ArgumentNullException">If <paramref name="metadata"/> is null.</exception>
		void Add(TCollectionKey collectionKey, TElementKey elementKey, TMetadata metadata);

		/// <summary>
		/// Remove a <typeparamref name="TMetadata"/> from an existing collection at <paramref name="collectionKey"/>.
		/// If no collection is available or metadata is not added to the collection no action will result.
		/// </summary>
		/// <param name="collectionKey">An identifier of the collection to remove <paramref name="elementKey"/> from.</param>
		/// <param name="elementKey">An identifier for the element to be removed from the collection of TMetadata.</param>
		void Remove(TCollectionKey collectionKey, TElementKey elementKey);

		/// <summary>
		/// Retrieves a single element of the repository as <typeparamref name="TMetadata"/> by its <paramref name="elementKey"/>.
		/// </summary>
		/// <param name="collectionKey">An identifier of the collection to retrieve <paramref name="elementKey"/> from.</param>
		/// <param name="elementKey">An identifier for the element to retrieve as <typeparamref name="TMetadata"/>.</param>
		/// <returns>The element stored as <typeparamref name="TMetadata"/> at <paramref name="elementKey"/> element of the repository at <paramref name="collectionKey"/>.</returns>
		/// <exception cref="KeyNotFoundException">No repository or element at the provided <paramref name="collectionKey"/> and <paramref name="elementKey"/> exists.</exception>
		TMetadata Retrieve(TCollectionKey collectionKey, TElementKey elementKey);

		/// <summary>
		/// Updates (i.e. adds or removes) entries from the collection at <paramref name="key" />.
		/// </summary>
		/// <param name="key">An identifier of the collection to update entries.</param>
		/// <param name="metadata">
		/// The list of entries to use to update the collection.
		/// </param>
		void Update(TCollectionKey key, IEnumerable<TMetadata> metadata);
		/// <summary>
		/// Moves a whole collection to a new key, such as when a pending ID is replaced by one the
		/// server assigned.
		/// </summary>
		void MoveCollection(TCollectionKey oldKey, TCollectionKey newKey);
	}
}
