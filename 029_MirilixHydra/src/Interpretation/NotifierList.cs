using System;
using System.Collections;
using Mirilix.Hydra.Conversion;
using Mirilix.Converters; // the converter (181)
using Mirilix.Hydra.Notification;
using Demeanor;

namespace Mirilix.Hydra.Interpretation
{
	/// <summary>
	/// Represents a collection of INotifier objects.
	/// </summary>
	public class NotifierList
	{
		/// <summary>
		/// Backing list; every element is expected to be an INotifier, which the indexer getter
		/// relies on when it casts.
		/// </summary>
		ArrayList self;

		/// <summary>
		/// Initializes a new NotifierList instance.
		/// </summary>
		/// <param name="s">ArrayList object containing initial values.</param>
		internal NotifierList(ArrayList s)
		{
			for (int i=0; i<s.Count; i++)
			{
				if (!(s[i] is INotifier))
					throw new ArgumentException(StringEncryptor.Decrypt(@"Item__") + i + StringEncryptor.Decrypt(@"_is_not_an_instance_of_INotifier"));
			}
			this.self = s;
		}

		/// <summary>
		/// Initializes a new NotifierList instance.
		/// </summary>
		public NotifierList()
		{
			self = new ArrayList();
		}

		/// <summary>
		/// Returns true if the list is read-only, otherwise returns false.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return self.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets an INotifier element within the NotifierList.
		/// </summary>
		public INotifier this[int index] 
		{
			// The cast throws InvalidCastException if a non-INotifier reached the wrapped list
			// through the caller's reference.
			get { return (INotifier) self[index]; }
			set { self[index] = value; }
		}

		/// <summary>
		/// Removes an element at a specific index.
		/// </summary>
		/// <param name="index">Index of the element to be removed.</param>
		public void RemoveAt(int index)
		{
			self.RemoveAt(index);
		}

		/// <summary>
		/// Inserts an element at a specific index.
		/// </summary>
		/// <param name="index">Index at which to insert the element</param>
		/// <param name="value">Element to insert.</param>
		public void Insert(int index, INotifier value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element.
		/// </summary>
		/// <param name="value">Value of element to remove.</param>
		public void Remove(INotifier value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines if the list contains a specific value.
		/// </summary>
		/// <param name="value">Value to look for.</param>
		/// <returns>true if value is in the list, otherwise false.</returns>
		public bool Contains(INotifier value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			self.Clear();
		}

		/// <summary>
		/// Returns the index of a specified element within the collection.
		/// </summary>
		/// <param name="value">Element to look for.</param>
		/// <returns>Index of the element value, or -1 if value is not in the collection.</returns>
		public int IndexOf(INotifier value)
		{
			return self.IndexOf(value);
		}

		/// <summary>
		/// Adds an element to the collection.
		/// </summary>
		/// <param name="value">Item to add to the collection.</param>
		/// <returns>Index in the collection where the element was added.</returns>
		public int Add(INotifier value)
		{
			// Returns the zero-based index of the new element, one less than the new Count.
			return self.Add(value);
		}

		/// <summary>
		/// Returns true if the collection has a fixed length, otherwise returns false.
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return self.IsFixedSize;
			}
		}

		/// <summary>
		/// Returns true if the collection is synchronized, otherwise returns false.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return self.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return self.Count;
			}
		}

		/// <summary>
		/// Copies the elements to an Array starting at a specified index.
		/// </summary>
		/// <param name="array">Array to copy the collection to.</param>
		/// <param name="index">Index at which to begin copying.</param>
		public void CopyTo(INotifier[] array, int index)
		{
			self.CopyTo(array, index);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return self.SyncRoot;
			}
		}

	}

	/// <summary>
	/// Represents a collection of IConverter objects.
	/// </summary>
	public class ConverterList
	{
		/// <summary>
		/// Backing list; every element is expected to be an IConverter, which the indexer getter
		/// relies on when it casts.
		/// </summary>
		ArrayList self;

		/// <summary>
		/// Initializes a new ConverterList instance.
		/// </summary>
		/// <param name="s">ArrayList object containing initial values.</param>
		internal ConverterList(ArrayList s)
		{
			for (int i=0; i<s.Count; i++)
			{
				if (!(s[i] is IConverter))
					throw new ArgumentException(StringEncryptor.Decrypt(@"Item_") + i + StringEncryptor.Decrypt(@"_is_not_an_instance_of_IConverter"));
			}
			this.self = s;
		}

		/// <summary>
		/// Initializes a new ConverterList instance.
		/// </summary>
		public ConverterList()
		{
			self = new ArrayList();
		}

		/// <summary>
		/// Returns true if the list is read-only, otherwise returns false.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return self.IsReadOnly;
			}
		}

		/// <summary>
		/// Gets or sets an IConverter element within the ConverterList.
		/// </summary>
		public IConverter this[int index] 
		{
			// The cast throws InvalidCastException if a non-IConverter reached the wrapped list
			// through the caller's reference.
			get { return (IConverter) self[index]; }
			set { self[index] = value; }
		}

		/// <summary>
		/// Removes an element at a specific index.
		/// </summary>
		/// <param name="index">Index of the element to be removed.</param>
		public void RemoveAt(int index)
		{
			self.RemoveAt(index);
		}

		/// <summary>
		/// Inserts an element at a specific index.
		/// </summary>
		/// <param name="index">Index at which to insert the element</param>
		/// <param name="value">Element to insert.</param>
		public void Insert(int index, IConverter value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element.
		/// </summary>
		/// <param name="value">Value of element to remove.</param>
		public void Remove(IConverter value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines if the list contains a specific value.
		/// </summary>
		/// <param name="value">Value to look for.</param>
		/// <returns>true if value is in the list, otherwise false.</returns>
		public bool Contains(IConverter value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			self.Clear();
		}

		/// <summary>
		/// Returns the index of a specified element within the collection.
		/// </summary>
		/// <param name="value">Element to look for.</param>
		/// <returns>Index of the element value, or -1 if value is not in the collection.</returns>
		public int IndexOf(IConverter value)
		{
			return self.IndexOf(value);
		}

		/// <summary>
		/// Adds an element to the collection.
		/// </summary>
		/// <param name="value">Item to add to the collection.</param>
		/// <returns>Index in the collection where the element was added.</returns>
		public int Add(IConverter value)
		{
			return self.Add(value);
		}

		/// <summary>
		/// Returns true if the collection has a fixed length, otherwise returns false.
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return self.IsFixedSize;
			}
		}

		/// <summary>
		/// Returns true if the collection is synchronized, otherwise returns false.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return self.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets the number of elements in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return self.Count;
			}
		}

		/// <summary>
		/// Copies the elements to an Array starting at a specified index.
		/// </summary>
		/// <param name="array">Array to copy the collection to.</param>
		/// <param name="index">Index at which to begin copying.</param>
		public void CopyTo(IConverter[] array, int index)
		{
			self.CopyTo(array, index);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return self.SyncRoot;
			}
		}
	}
}
