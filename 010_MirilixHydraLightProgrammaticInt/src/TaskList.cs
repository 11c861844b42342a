using System;
using System.Collections;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A list of Task objects.
	/// </summary>
	public class TaskList
	{
		private ArrayList self;
		
		/// <summary>
		/// TaskList constructor.
		/// </summary>
		public TaskList ()
		{
			self = new ArrayList ();
		}

		/// <summary>
		/// If true, the TaskList is read-only.
		/// </summary>
		/// <value>
		/// If true, the TaskList is read-only.
		/// 
		/// </value>
		public bool IsReadOnly
		{
			get { return self.IsReadOnly; }
		}

		/// <summary>
		/// Gets or sets the element at the specifed index.
		/// </summary>
		public ITask this[int index]
		{
			get
			{
				return (ITask)self[index];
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
		/// Inserts an element into the TaskList at the specified index.
		/// </summary>
		/// <param name="index">
		/// The index at which the Task is inserted.
		/// </param>
		/// <param name="value">
		/// The Task to insert.
		/// </param>
		public void Insert(int index, ITask value)
		{
			self.Insert(index, value);
		}

		/// <summary>
		/// Removes an element from the TaskList.
		/// </summary>
		/// <param name="value">
		/// The Task to remove.
		/// </param>
		public void Remove(ITask value)
		{
			self.Remove(value);
		}

		/// <summary>
		/// Determines whether a specified Task is the collection.
		/// </summary>
		/// <param name="value">
		/// The Task to check.
		/// </param>
		/// <returns>
		/// true, if value is found in the TaskList; otherwise, false.
		/// </returns>
		public bool Contains(ITask value)
		{
			return self.Contains(value);
		}

		/// <summary>
		/// Removes all elements from the TaskList.
		/// </summary>
		public void Clear()
		{
			self.Clear ();
		}

		/// <summary>
		/// Locates a specified Task within the TaskList.
		/// </summary>
		/// <param name="value">
		/// The Task to locate.
		/// </param>
		/// <returns>
		/// The index of the Task parameter, if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(ITask value)
		{
			return self.IndexOf(value);
		}

		/// <summary>
		/// Adds a Task object to the end of the TaskList.
		/// </summary>
		/// <param name="value">
		/// The Task object to be added to the end of the TaskList.
		/// The value can be null.
		/// </param>
		public int Add(ITask value)
		{
			return self.Add(value);
		}

		/// <summary>
		/// Gets a value indicating whether the TaskList has a fixed size.
		/// </summary>
		/// <value>
		/// true if the TaskList has a fixed size; otherwise, false.
		/// 
		/// </value>
		public bool IsFixedSize
		{
			get { return self.IsFixedSize; }
		}

		public bool IsSynchronized
		{
			get { return self.IsSynchronized; }
		}

		public int Count
		{
			get { return self.Count; }
		}

		public void CopyTo(ITask[] array, int index)
		{
			self.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return self.SyncRoot; }
		}
	}
}
