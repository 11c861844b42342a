using System;
using System.Collections;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A list of InputFile objects.
	/// </summary>
	[Serializable()]
	public class InputFileList
	{
		private ArrayList self;
		
		/// <summary>
		/// InputFileList constructor.
		/// </summary>
		public InputFileList ()
		{
			self = new ArrayList ();
		}
		
		/// <summary>
		/// Gets or sets the element at the specifed index.
		/// </summary>
		public IInputFile this[int index]
		{
			get
			{
				return (IInputFile)self[index];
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
		/// Inserts an element into the InputFileList at the specified index.
		/// </summary>
		/// <param name="index">
		/// The index at which the InputFile is inserted.
		/// </param>
		/// <param name="value">
		/// The InputFile to insert.
		/// </param>
		public void Insert(int index, IInputFile value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element from the InputFileList.
		/// </summary>
		/// <param name="value">
		/// The InputFile to remove.
		/// </param>
		public void Remove(IInputFile value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines whether a specified InputFile is the collection.
		/// </summary>
		/// <param name="value">
		/// The InputFile to check.
		/// </param>
		/// <returns>
		/// true, if value is found in the InputFileList; otherwise, false.
		/// </returns>
		public bool Contains(IInputFile value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Removes all elements from the InputFileList.
		/// </summary>
		public void Clear()
		{
			self.Clear ();
		}

		/// <summary>
		/// Locates a specified InputFile within the InputFileList.
		/// </summary>
		/// <param name="value">
		/// The InputFile to locate.
		/// </param>
		/// <returns>
		/// The index of the InputFile parameter, if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(IInputFile value)
		{
			return self.IndexOf(value);
		}

		/// <summary>
		/// Creates an IInputFile object for the file specified.
		/// </summary>
		public IInputFile Add(string filename)
		{
			IInputFile inputFile = new InputFile();
			inputFile.Path = filename;
			self.Add(inputFile);
			return inputFile;
		}

		/// <summary>
		/// Appends a collection of InputFile objects to the end of the InputFileList.
		/// </summary>
		/// <param name="range">
		/// The collection of InputFile objects to append.
		/// </param>
		public void AddRange (ICollection range)
		{
			self.AddRange (range);
		}

		/// <summary>
		/// Gets the number of elements in the InputFileList.
		/// </summary>
		/// <value>
		/// The number of elements in the InputFileList.
		/// 
		/// </value>
		public int Count
		{
			get { return self.Count; }
		}

		/// <summary>
		/// Copies the InputFileList or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The destination one-demensional array to which the InputFileList contents are copied.
		/// </param>
		/// <param name="index">
		/// The zero-based index in array at which copying begins.
		/// </param>
		public void CopyTo(IInputFile[] array, int index)
		{
			self.CopyTo(array, index);
		}
	}
}
