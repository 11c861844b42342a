using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// Provides an interface simliar to a 2-dimensional, indexed collection.  It allows
	/// users to specify a key1 followed by a key2 to access the data.  If key1 exists, but
	/// key2 does not, an empty collection is returned.
	/// </summary>
	/// <typeparam name="Key1">The first index to use.</typeparam>
	/// <typeparam name="Key2">The second index to use.</typeparam>
	/// <typeparam name="Value">The Value type to return.</typeparam>
	public interface IDualIndexedHashtable<Key1, Key2, Value>
	{
		/// <summary>
		/// Gets the collection of values that are associated with the first key.
		/// </summary>
		/// <param name="key1">The key1 to reference.</param>
		/// <returns>The collection of values those results from using key1 to reference key 2.</returns>
		ICollection<Key2> this[Key1 key1]
		{
			// The returned collection holds key2 values, not stored Values. Reading a stored value
			// needs both keys.
			get;
		}
		/// <summary>
		/// This is the main set/get function of the data structure
		/// 
		/// It supports
		///     key1, key2 are already contained in the structure
		///         *in this case data is set with the data provided
		///     key1 exists, key2 doesn't
		///         *in this case data is set for key2=data
		///     key1 and key2 are not found in the structure
		///         *in this case data is set for key1 key2=data
		///         
		/// It Fails with
		///     key1 is not found to access in a "get" context
		///     key2 is not found to access in a "get" context
		///     
		///     both cases will result in exceptions being thrown
		/// </summary>
		Value this[Key1 key1, Key2 key2]
		{
			get;
			set;
		}
		/// <summary>
		/// The remove operation takes both keys, so it targets one key1/key2 pair; no member
		/// removes a whole key1 entry.
		/// </summary>
		void Remove(Key1 key1, Key2 key2);
		ICollection<Key1> Keys
		{
			get;
		}
	}
}
