using System;
using System.Collections;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A list of System.String objects.
	/// </summary>
	[Serializable()]
	public class StringList
	{
		private ArrayList self;
		
		/// <summary>
		/// StringList constructor.
		/// </summary>
		public StringList ()
		{
			self = new ArrayList ();
		}
		
		/// <summary>
		/// Gets or sets the element at the specifed index.
		/// </summary>
		public string this[int index]
		{
			get
			{
				return (string)self[index];
			}
			set
			{
				self[index] = value;
			}
		}

		/// <summary>
		/// Removes the element at the specifed index.
		/// </summary>
		/// <param name="index">
		/// The index of the element to remove.
		/// </param>
		public void RemoveAt(int index)
		{
			self.RemoveAt (index);
		}

		/// <summary>
		/// Inserts an element into the StringList at the specified index.
		/// </summary>
		/// <param name="index">
		/// The index at which the string is inserted.
		/// </param>
		/// <param name="value">
		/// The string to insert.
		/// </param>
		public void Insert(int index, string value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element from the StringList.
		/// </summary>
		/// <param name="value">
		/// The string to remove.
		/// </param>
		public void Remove(string value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines whether a specified string is the collection.
		/// </summary>
		/// <param name="value">
		/// The string to check.
		/// </param>
		/// <returns>
		/// true, if value is found in the StringList; otherwise, false.
		/// </returns>
		public bool Contains(string value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Removes all elements from the StringList.
		/// </summary>
		public void Clear()
		{
			self.Clear ();
		}

		/// <summary>
		/// Locates a specified string within the StringList.
		/// </summary>
		/// <param name="value">
		/// The string to locate.
		/// </param>
		/// <returns>
		/// The index of the string parameter, if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(string value)
		{
			return self.IndexOf(value);
		}

		public string Add(string s)
		{
			self.Add(s);
			return s;
		}

		/// <summary>
		/// Appends a collection of string objects to the end of the StringList.
		/// </summary>
		/// <param name="range">
		/// The collection of string objects to append.
		/// </param>
		public void AddRange (ICollection range)
		{
			self.AddRange (range);
		}

		/// <summary>
		/// Gets the number of elements in the StringList.
		/// </summary>
		/// <value>
		/// The number of elements in the StringList.
		/// 
		/// </value>
		public int Count
		{
			get { return self.Count; }
		}

		/// <summary>
		/// Copies the StringList or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The destination one-demensional array to which the StringList contents are copied.
		/// </param>
		/// <param name="index">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(string[] array, int index)
		{
			self.CopyTo(array, index);
		}
	}
}
