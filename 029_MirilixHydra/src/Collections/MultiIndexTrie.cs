/*
 * Stores values under paths of keys in a trie. Each node keeps its own key, an optional value and
 * a linked list of children, and the value for a path lives on the node reached by following one
 * child per key. The outer class wraps a head node that has no key and counts the non-null values,
 * adjusting that count in Add and Remove. A single key is used as a one-step path. Enumeration
 * first snapshots each node in post-order together with a copy of its path, so an enumerator does
 * not see later changes until Reset.
 */
using System;
using Mirilix.Hydra.Collections;
using System.Collections;
using System.Security;


namespace Mirilix.Hydra.Collections
{
	internal class MultiIndexTrie : IMultiIndexDictionary
	{
		/// <summary>
		/// Root of the trie; a value stored with an empty path lands on this node.
		/// </summary>
		private readonly TrieNode headNode;
		/// <summary>
		/// Number of paths holding a non-null value; only Add, Remove and Clear change it.
		/// </summary>
		private int count;

		private class TrieNode : IComparable
		{
			private DoubleLinkedList children;
			private object key;
			private object value;

			public object Key
			{
				get { return key; }
				set { key = value; }
			}

			public object Value
			{
				get { return value; }
				set { this.value = value; }
			}

			public IList Children
			{
				get { return children; }
			}

			public TrieNode() : this(null, null)
			{
			}

			public TrieNode(object key, object value)
			{
				children = new DoubleLinkedList();
				this.key = key;
				this.value = value;
			}
	
			/// <summary>
			/// Walks or creates one child per step, then stores data on the last node. An empty
			/// path stores data on this node itself, and a repeated path overwrites the earlier
			/// value, which is returned (null when there was none).
			/// </summary>
			public object Add(IList path, object data)
			{
				TrieNode tempNode = this;
				for(int i = 0; i < path.Count; i++)
				{
					object step = path[i];
					// An existing child with an equal key is reused, so paths with a common prefix
					// share nodes.
					int currentIndex = tempNode.IndexOf(step);
					if( currentIndex == -1 )
					{
						//We don't have that child, so create one.
						currentIndex = tempNode.children.Add(new TrieNode(step, null));
					}
					tempNode = (TrieNode)(tempNode.children[currentIndex]);
				}

				//One of the chld nodes of the current root matches this (or we
				//have none), so this is a good path.

				object previous = tempNode.value;
				tempNode.value = data;

				return previous;
			}

			public void Clear()
			{
				children.Clear();
				Key = null;
				Value = null;
			}
	
			/// <summary>
			/// Linear scan in list order using each child's key Equals; returns the first match's
			/// position, or -1 when none matches.
			/// </summary>
			private int IndexOf(object key)
			{
				int index = -1;	//Default to not found.

				for(int i = 0; i < children.Count; i++)
				{
					TrieNode current = ((TrieNode)(children[i]));
					if(current.key.Equals(key))
					{
						//We have a hit, so mark where it was at.
						index = i;
						break;
					}
				}

				return index;
			}

			/// <summary>
			/// Ordering is by Value only: 0 when the values are equal and 1 otherwise, never
			/// negative.
			/// </summary>
			public int CompareTo(object obj)
			{
				Exceptions.ThrowIfDifferentType(obj, "obj", typeof(TrieNode));
				TrieNode other = (TrieNode)obj;
				if(other.value.Equals(this.value))
					return 0;

				return 1;
			}
	
			/// <summary>
			/// A node with no children and no value carries nothing, which is the test Remove uses
			/// to detach it.
			/// </summary>
			public bool IsEmpty()
			{
				return (children.Count == 0) && (value == null);
			}

			public TrieNode FindNode(IList path)
			{
				IList foof;
				return FindNode(path, out foof);
			}
	
			/// <summary>
			/// nodePath gathers every node walked, head first and the found node last, so a path of
			/// n keys yields n+1 entries; an empty path returns this node with only itself in
			/// nodePath, and a step with no matching child returns null.
			/// </summary>
			public TrieNode FindNode(IList path, out IList nodePath)
			{
				nodePath = new ArrayList();
				TrieNode tempNode = this;
				for(int i = 0; i < path.Count; i++)
				{
					object step = path[i];
					int currentIndex = tempNode.IndexOf(step);
					if( currentIndex == -1 )
					{
						//We don't have that child, return not found.
						return null;
					}
					nodePath.Add(tempNode);
					tempNode = (TrieNode)(tempNode.children[currentIndex]);
				}

				//One of the chld nodes of the current root matches this (or we
				//have none), so this is a good path.
				nodePath.Add(tempNode);
				return tempNode;
			}
		}

		public MultiIndexTrie()
		{
			headNode = new TrieNode();
		}

		public int Count
		{
			get { return count; }
		}

		public object SyncRoot
		{
			get { throw new NotImplementedException();}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public ICollection Keys
		{
			get { throw new NotImplementedException();}
		}


		public ICollection Values
		{
			get { throw new NotImplementedException(); }
		}

		public object this[IList index]
		{
			// A path that does not exist and a node that holds no value both read as null.
			get
			{ 
				TrieNode result = headNode.FindNode(index);
				if(result == null)	//Default with this key.
					return null;
				else
					return result.Value;
			}
			// Assignment only updates a path that already exists; a missing path is ignored rather
			// than created, and count is left unchanged either way.
			set
			{ 
				TrieNode result = headNode.FindNode(index);
				if(result == null)	//Default with this key.
					return;
				
				result.Value = value;
			}
		}

		public object this[params object[] indexer]
		{
			get
			{ 
				return this[(IList)indexer];
			}
			set
			{ 
				this[(IList)indexer] = value;
			}
		}


		/// <summary>
		/// The single key is wrapped as a one-step path.
		/// </summary>
		public object this[object key]
		{
			get
			{
				ArrayList indexer = new ArrayList();
				indexer.Add(key);
				return this[indexer];
			}
			set
			{
				ArrayList indexer = new ArrayList();
				indexer.Add(key);
				this[indexer] = value;
			}
		}

		public void Clear()
		{
			count = 0;
			headNode.Clear();
		}

		public bool Contains(object key)
		{
			ArrayList indexer = new ArrayList();
			indexer.Add(key);
			return Contains(indexer);
		}

		/// <summary>
		/// True for any path whose nodes exist, including intermediate nodes that hold no value,
		/// and for the empty path, which finds the head.
		/// </summary>
		public bool Contains(IList index)
		{
			return (headNode.FindNode(index) != null);
		}

		/// <summary>
		/// Net count change is minus one if the path already held a value and plus one if the new
		/// data is non-null; for example, Add([a,b], x) on an empty trie gives 1, Add([a,b], y)
		/// then gives 1-1+1 = 1, and Add([a,b], null) gives 0 while leaving the nodes in place.
		/// </summary>
		public void Add(IList index, object data)
		{
			if(headNode.Add(index, data) != null)
				count--;
			if(data != null)
				count++;
		}

		public void Add(object key, object value)
		{
			ArrayList indexer = new ArrayList();
			indexer.Add(key);
			Add(indexer, value);
		}

		public void Remove(object key)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Clears the value, then walks path from the found node back toward the head and detaches
		/// each empty node from its parent; going leaf first lets a parent emptied by its child's
		/// removal be pruned in the same pass, and i stops at 1, so the head is never detached. For
		/// example, removing [a,b] when a holds nothing else detaches b from a and then a from the
		/// head.
		/// </summary>
		public void Remove(IList index)
		{
			IList path;
			TrieNode result = headNode.FindNode(index, out path);
			if(result == null)
				return;

			if(result.Value != null)
				count--;
			result.Value = null;
			for(int i = path.Count - 1; i > 0; --i)
			{
				TrieNode current = ((TrieNode)(path[i]));
				if(current.IsEmpty())
				{
					((TrieNode)(path[i-1])).Children.Remove(current);
				}
			}
		}
		
		public void Remove(params object[] index)
		{
			Remove((IList)index);
		}

		public object Clone()
		{
			throw new NotImplementedException();
		}

		private class MultiIndexTrieEnumerator : IDictionaryEnumerator
		{
			private MultiIndexTrie self;
			private ArrayList iterationList;
			private ArrayList paths;
			private int index;

			public MultiIndexTrieEnumerator(MultiIndexTrie mit)
			{
				self = mit;
				Reset();
			}
			
			/// <summary>
			/// Rebuilds the snapshot from the current trie; index -1 places the enumerator before
			/// the first entry.
			/// </summary>
			public void Reset()
			{
				iterationList = new ArrayList();
				this.paths = new ArrayList();
				IList iList = iterationList;
				IList paths = this.paths;
				storeTrie(ref iList, ref paths);
				index = -1;
			}

			/// <summary>
			/// The post-order walk stores the head node last, so stopping before Count-1 leaves the
			/// head, and any value on the empty path, out of the enumeration; with only path [a]
			/// stored, the list is [a-node, head], so the first call returns true at index 0 and
			/// the second returns false at index 1.
			/// </summary>
			public bool MoveNext()
			{
				index++;
				return (index < (iterationList.Count-1));
			}

			public object Key
			{
				// Key is the copied path list for the node, not a single key object.
				get { return paths[index]; }
			}

			public object Value 
			{
				get { return ((TrieNode)iterationList[index]).Value; }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value);}
			}

			public object Current
			{
				get { return Entry; }
			}

			private void storeTrie(ref IList itList, ref IList paths)
			{
				IList currentPath = new ArrayList();
				
				recurseStoreTrie(ref itList, ref paths, self.headNode, ref currentPath);
			}

			/// <summary>
			/// Depth-first walk that pushes each child's key, recurses and then pops it, and adds a
			/// node only after all of its children, together with a copy of currentPath; every
			/// node, valued or not, gets an entry, and the copy keeps later pops from changing
			/// stored paths.
			/// </summary>
			private void recurseStoreTrie(ref IList itList, ref IList paths, TrieNode node, ref IList currentPath)
			{
				Exceptions.ThrowIfNull(node, "node");
				for(int i = 0; i < node.Children.Count; ++i)
				{
					TrieNode childNode = ((TrieNode)(node.Children[i]));
					currentPath.Add(childNode.Key);
					if(childNode != null)
						recurseStoreTrie(ref itList, ref paths, childNode, ref currentPath);
					currentPath.RemoveAt(currentPath.Count - 1);		
				}
			
				itList.Add(node);
				ArrayList tempPath = new ArrayList(currentPath);
				paths.Add(tempPath);
			}
		}

		/// <summary>
		/// Yields only the path lists from the dictionary enumerator, which is what foreach over
		/// the trie receives.
		/// </summary>
		private class MultiIndexTrieKeyEnumerator : IEnumerator
		{
			private MultiIndexTrieEnumerator self;

			public MultiIndexTrieKeyEnumerator(MultiIndexTrie mit)
			{
				self = new MultiIndexTrieEnumerator(mit);
			}
			#region IEnumerator Members

			public void Reset()
			{
				self.Reset();
			}

			public object Current
			{
				get { return (self.Key);}
			}

			public bool MoveNext()
			{
				return self.MoveNext();
			}

			#endregion
		}
		#region IDictionary Members

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new MultiIndexTrieEnumerator(this);
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new MultiIndexTrieKeyEnumerator(this);
		}
		#endregion

		/// <summary>
		/// Collects, in enumeration order, the paths of this trie that the other dictionary's
		/// IDictionary.Contains accepts.
		/// </summary>
		public IEnumerable GetMatchingPairs(IMultiIndexDictionary other)
		{
			ArrayList matchedKeys = new ArrayList();
			foreach(IList key in this)
			{
				if(((IDictionary)other).Contains(key))
					matchedKeys.Add(key);
			}
			return matchedKeys;
		}

		public void CopyTo(Array array, int index)
		{
			throw new NotImplementedException();
		}
	}
}
