using System;
using System.Collections;
namespace Mirilix.Hydra.Collections
{
    /// <summary>
    /// Circular list around a sentinel node; a cursor (currentNode, currentNodeIndex) is kept so
    /// sequential index access walks from the last position instead of from the head.
    /// </summary>
    class DoubleLinkedList : IList
    {
        #region data members
        private int count;
        private int currentNodeIndex;
        private DoubleLinkedListNode currentNode;
        /// <summary>
        /// The sentinel sits at index -1 and holds null, so Current reads null on an empty list or
        /// when the cursor rests there.
        /// </summary>
        private readonly DoubleLinkedListNode controlNode = new DoubleLinkedListNode();

        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the DoubleLinkedList class that is empty.
        /// </summary>
        public DoubleLinkedList()
        {
            controlNode.prev = controlNode;
            controlNode.next = controlNode;
            controlNode.value = null;
            currentNode = controlNode;
            count = 0;
            currentNodeIndex = -1;
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Gets the number of elements contained in the IList.
        /// </summary>
        /// <returns>The number of elements contained in the IList. </returns>
        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the IList.
        /// </summary>
        /// <returns>An object that can be used to synchronize access to the IList. </returns>
        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether the IList is read-only.
        /// </summary>
        /// <returns>true if the IList is read-only; otherwise, false. </returns>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the IList has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <returns>The element at the specified index.</returns>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the IList.</exception>
        /// <exception cref="NotSupportedException">The property is set and the IList is read-only.</exception>
        public object this[int index]
        {
            get
            {
                Exceptions.ThrowIfOutOfRangeIncludeMin(index, "index", 0, Count);
                moveToLocation(index);
                return Current;
            }
            set
            {
                Exceptions.ThrowIfOutOfRangeIncludeMin(index, "index", 0, Count);
                moveToLocation(index);
                Current = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the IList is synchronized (thread-safe).
        /// </summary>
        /// <returns>true if access to the IList is synchronized (thread-safe); otherwise, false.</returns>
        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Adds an item to the IList.
        /// </summary>
        /// <param name="value">The Object to add to the IList.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        /// <exception cref="NotSupportedException">The IList is read-only.-or- The IList has a fixed size. </exception>
        /// <remarks>An async-friendly, thread safe implementation would return the next available index, with
        /// no promise that the index returned would be the actual index of the inserted item.
        /// </remarks>
        public int Add(object value)
        {
            AddTail(value);
            // AddTail leaves the cursor on the node before the new one, so the new item's index is
            // cursor index plus one.
            return currentNodeIndex + 1;
		}
        
        /// <summary>
        /// Adds a node to the head of the list.
        /// </summary>
        /// <param name="value">The node to add.</param>

        public void AddHead(object value)
        {
            Insert(0, value);
        }

        /// <summary>
        /// Adds a node to the tail of the list.
        /// </summary>
        /// <param name="value">The node to add.</param>

        public void AddTail(object value)
        {
            Insert(Count, value);
        }

        /// <summary>
        /// Inserts an item to the IList at the specified index.
        /// </summary>
        /// <param name="location">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The Object to insert into the IList.</param>
        /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the IList.</exception>
        /// <exception cref="NotSupportedException">The IList is read-only.-or-The IList has a fixed size.</exception>
        /// <exception cref="NullReferenceException">value is null reference in the IList.</exception>

        public void Insert(int location, object value)
        {
            // Positions on the node before location (the sentinel for 0) so the new node lands at
            // exactly that index; the cursor stays on the predecessor.
            moveToLocation(location - 1);
            insertAfterCurrentNode(value);
        }

        /// <summary>
        /// Accesses the current node.
        /// </summary>
        public object Current
        {
            get { return currentNode.value; }
            set { currentNode.value = value; }
        }

        /// <summary>
        /// Determines whether the IList contains a specific value.
        /// </summary>
        /// <param name="value">The Object to locate in the IList.</param>
        /// <returns>true if the IList contains a node matching the desired node; otherwise, false.</returns>
        /// <exception cref="NullReferenceException">value is null reference in the IList.</exception>

        public bool Contains(object value)
        {
            return (IndexOf(value) != -1);
        }

        /// <summary>
        /// Copies the elements of the list to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">array is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">index is less than zero.</exception>
        /// <exception cref="ArgumentException">count is greater than the number of elements that the destination array can contain.</exception>

        public void CopyTo(Array array, int index)
        {
            // Requires room for Count items after index; copying moves the shared cursor, so it
            // ends back at the head.
            Exceptions.ThrowIfOutOfRange(array.Length - index, Count, Int32.MaxValue);
            head();
            for (int i = index; i < Count + index; ++i)
            {
                array.SetValue(Current, i);
                next();
            }
        }

        /// <summary>
        /// Removes all items from the IList.
        /// </summary>
        /// <exception cref="NotSupportedException">The IList is read-only.</exception>
        /// <remarks>We are taking a gamble here by assuming we can just start building the list over.
        /// An immutable, thread-safe implementation would mark the list as empty, which means any
        /// store iterators would still be ok.</remarks>
        public void Clear()
        {
            controlNode.prev = controlNode;
            controlNode.next = controlNode;
            currentNode = controlNode;
            currentNodeIndex = -1;
            count = 0;
        }

        /// <summary>
        /// Determines the index of a specific item in the IList.
        /// </summary>
        /// <param name="value">The Object to locate in the IList.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        public int IndexOf(object value)
        {
            if (Count == 0) { return -1; }
            head();
            do
            {
                // A null stored value throws here, since Equals is called on the stored item.
                if (Current.Equals(value)) { return currentNodeIndex; }
                next();
            } while (currentNodeIndex != 0);
            return -1;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the IList.
        /// </summary>
        /// <param name="value">The Object to remove from the IList.</param>
        /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the IList.</exception>
        public void Remove(object value)
        {
            int index = IndexOf(value);
            if (index == -1) { return; }
            RemoveAt(index);
        }

        /// <summary>
        /// Removes the IList item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">index is not a valid index in the IList.</exception>
        /// <exception cref="NotSupportedException">The IList is read-only. -or-The IList has a fixed size.</exception>

        public void RemoveAt(int index)
        {
            Exceptions.ThrowIfOutOfRange(index, "index", 0, Count - 1);
            moveToLocation(index);
            removeCurrentNode();
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An IEnumerator for the entire collection.</returns>
        public IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Resets the current node to the head.  Returns the first item in the list or null if none exists.
        /// </summary>
        public object Head()
        {
            head();
            return Current;
        }

        /// <summary>
        /// Resets the current node to the tail.  Returns the last item in the list or null if none exists.
        /// </summary>
        public object Tail()
        {
            tail();
            return Current;
        }

        /// <summary>
        /// Sets the current node to the next node.  Returns the element of the next node or null
        /// if there is no node.
        /// </summary>
        public object Next()
        {
            next();
            return Current;
        }

        /// <summary>
        /// Sets the current node to the previous node.  Returns the element of the previous node or null
        /// if there is no node.
        /// </summary>
        public object Prev()
        {
            prev();
            return Current;
        }

        /// <summary>
        /// Moves the current node to the true head.
        /// </summary>
        private void head()
        {
            currentNode = controlNode.next;
            currentNodeIndex = 0;
        }

        /// <summary>
        /// Moves the current node to the true tail.
        /// </summary>
        private void tail()
        {
            currentNode = controlNode.prev;
            currentNodeIndex = Count - 1;
        }

        /// <summary>
        /// Moves the current node to the one following the current node.
        /// </summary>
        private void next()
        {
            currentNode = currentNode.next;
            ++currentNodeIndex;
            // Stepping past the last node skips the sentinel and wraps to the head at index 0.
            if (currentNodeIndex == Count) { head(); }
        }

        /// <summary>
        /// Moves the current node to the one preceeding the current node.
        /// </summary>
        private void prev()
        {
            currentNode = currentNode.prev;
            --currentNodeIndex;
            // Index -2 means the cursor stepped back from the sentinel, so it wraps to the tail.
            if (currentNodeIndex == -2) { tail(); }
        }

        /// <summary>
        /// Moves the current node to a desired location.
        /// </summary>
        /// <param name="location">The desired move location.</param>
        private void moveToLocation(int location)
        {
            if (currentNodeIndex == location) { return; }
            // Picks the nearest starting point among head, cursor and tail; for example with 100
            // items and cursor at 40, location 10 starts from the head, 50 walks from the cursor,
            // 90 starts from the tail.
            if (location < currentNodeIndex / 2) //complexity 2
            {
                head();
                // From the head, one step back reaches the sentinel at index -1, which Insert uses
                // for position 0.
                if (location < 0) { prev(); return; }
                while (location > currentNodeIndex) { next(); } //complexity n
                return;
            }
            if (location < currentNodeIndex + ((count - currentNodeIndex) / 2))
            {
                if (location < currentNodeIndex)
                {
                    while (location < currentNodeIndex) { prev(); } //complexity n
                    return;
                }
                if (location >= currentNodeIndex)
                {
                    while (location > currentNodeIndex) { next(); } //complexity n
                    return;
                }
            }
            else
            {
                tail();
                while (location < currentNodeIndex) { prev(); }
            }
        }

        /// <summary>
        /// Inserts a new Double Linked List Node after the current node.
        /// </summary>
        /// <param name="o">The value to be inserted.</param>
        private void insertAfterCurrentNode(object o)
        {
            DoubleLinkedListNode tempNode = new DoubleLinkedListNode();
            tempNode.value = o;

            //current <-> next
            //current <-> temp <-> next
            tempNode.next = currentNode.next;
            tempNode.prev = currentNode;
            currentNode.next.prev = tempNode;
            currentNode.next = tempNode;
            ++count;
        }

        /// <summary>
        /// Removes the double linked list node that the current node points to.
        /// </summary>
        private void removeCurrentNode()
        {
            //current <-> next
            //current <-> temp(next) <-> next(next)
            currentNode.next.prev = currentNode.prev;
            currentNode.prev.next = currentNode.next;
            // The cursor falls back to the predecessor so its index stays valid after the node is
            // unlinked.
            currentNode = currentNode.prev;
            --currentNodeIndex;
            --count;
        }

        /// <summary>
        /// The nodes are the glue that connect the values in a double linked list together.
        /// The class operates on a 'value' that other objects can give to it.
        /// </summary>
        private class DoubleLinkedListNode
        {
            public DoubleLinkedListNode prev;
            public DoubleLinkedListNode next;
            public object value;
		}
    }
}
