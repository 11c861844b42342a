using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirilix.Hydra.Collections
{
    /// <summary>
    /// A priority queue is like a normal queue, where you enqueue items and then remove
	/// them in the order they were added.  The difference here is that items can have an
    /// arbitrary order defined upon them by providing an IComparator interface instance
    /// that knows how to compare to Item Type object instances.
    /// </summary>
    public interface IPriorityQueue<ValueType> : ICloneable, IList<ValueType>
    {
        /// <summary>
        /// Adds an item to the Priority Queue
        /// </summary>
        /// <param name="O">Item to add to the Priority Queue.</param>
        /// <returns>Index the item is at in the priority queue.</returns>
        int Push(ValueType O);
        /// <summary>
        /// Removes and returns the Object at the top of the Queue based on the Priority Queue's IComparator
        /// Will throw a PriorityQueueException if an object that is not a child of IComparator
        /// IComparable.CompareTo() is less than 0, we sort highest first i.e. x.CompareTo(y)>0 -> x later than y
        /// </summary>
        ValueType Pop();
        /// <summary>
        /// Returns the Object at the top of the Queue based on the Priority Queue's IComparator
        /// Will throw a PriorityQueueException if an object that is not a child of IComparator
        /// is added to the Queue.
        /// </summary>
        ValueType Peek();
		/// <summary>
		/// This function tells the collection that the object i has been changed and that it needs to 
		/// reorder the structure accordingly
		/// </summary>
		/// <param name="i">The item that has changed.</param>
		void Update(int i);
	}
}
