using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Mirilix.Core.Utilities.Collections
{
    /// <summary>
    /// Locks a given list when performing an action on the list, to prevent enumeration being modified while enumerating the list.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ListThreadSafe<T>
    {
        #region Fields (2)

        private readonly List<T> _list;

        private readonly SemaphoreSlim _semaphore;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the ListThreadSafe class.
        /// </summary>
        public ListThreadSafe()
        {
            _list = new List<T>();
            _semaphore = new SemaphoreSlim(1);
        }

        #endregion Constructors

        #region Public Indexers (1)

        public T this[int index]
        {
            get
            {
                try
                {
                    _semaphore.Wait();
                    return _list[index];
                }
                finally
                {
                    _semaphore.Release();
                }
            }

            set
            {
                try
                {
                    _semaphore.Wait();
                    _list[index] = value;
                }
                finally
                {
                    _semaphore.Release();
                }
            }
        }

        public int Count
        {
            get
            {
                try
                {
                    _semaphore.Wait();
                    return _list.Count;
                }
                finally
                {
                    _semaphore.Release();
                }
            }
        }

        public bool IsReadOnly => false;

        /// <summary>
        /// Adds an item to a given list, and locks the list to prevent it being modified while adding.
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            try
            {
                _semaphore.Wait();
                _list.Add(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }


        public void AddRange(IEnumerable<T> item)
        {
            try
            {
                _semaphore.Wait();
                _list.AddRange(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Clears the list, and locks the list to prevent it being modified while clearing.
        /// </summary>
        public void Clear()
        {
            try
            {
                _semaphore.Wait();
                _list.Clear();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Attempts to find an item within the list, and locks the list to prevent it being modified while attempting the search.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the list contains the item</returns>
        public bool Contains(T item)
        {
            try
            {
                _semaphore.Wait();
                return _list.Contains(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Copies the items within a given list to an array, and locks the list to prevent it being modified while copying.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            try
            {
                _semaphore.Wait();
                _list.CopyTo(array, arrayIndex);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public List<T> ToList()
        {
            try
            {
                _semaphore.Wait();
                return _list.ToList();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public T[] ToArray()
        {
            try
            {
                _semaphore.Wait();
                return _list.ToArray();
            }
            finally
            {
                _semaphore.Release();
            }
        }
        /// <summary>
        /// Gets the index of a given item within the list, and locks the list to prevent it being modified while getting the index.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>The index of the given item</returns>
        public int IndexOf(T item)
        {
            try
            {
                _semaphore.Wait();
                return _list.IndexOf(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Inserts a given item at a particular index, and locks the list to prevent it being modified while inserting.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, T item)
        {
            try
            {
                _semaphore.Wait();
                _list.Insert(index, item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Removes a given item from the list, and locks the list to prevent it being modified while attempting to remove
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True if the given item was found and removed</returns>
        public bool Remove(T item)
        {
            try
            {
                _semaphore.Wait();
                return _list.Remove(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Removes an item at a given index, and locks the list to prevent it being modified while removing.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            try
            {
                _semaphore.Wait();
                _list.RemoveAt(index);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public T FirstOrDefault(System.Func<T, bool> pFilter)
        {
            try
            {
                _semaphore.Wait();
                return _list.FirstOrDefault(pFilter);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Applies a given action to the list, and locks the list to prevent it being modified while applying the given action.
        /// </summary>
        /// <param name="action"></param>
        public void Apply(System.Action<T> action)
        {
            try
            {
                _semaphore.Wait();
                foreach (T item in _list)
                    action(item);
            }
            finally
            {
                _semaphore.Release();
            }

        }
        #endregion Methods

    }
}
