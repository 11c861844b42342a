using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots.Interfaces;

namespace Mirilix.Core.XFA.DOMRoots
{
	/// <summary>
	/// A Collection of DOMNodes which passes both static and FormCalc length,
	/// item, and contains based method calls
	/// </summary>
	class XFAList : XFAObject
	{
		/// <summary>
		/// Script methods as (name, argument count). insertAfter is not in this list, so scripts
		/// cannot call it.
		/// </summary>
		private static List<Tuple<string, int>> _methods = new List<Tuple<string, int>>
		{
			Tuple.Create("append", 1),
			Tuple.Create("insert", 2),
			Tuple.Create("item", 1),
			Tuple.Create("remove", 1),
		};
		private static List<string> _properties = new List<string>()
		{
			"length"
		};

		/// <summary>
		/// Backing Store member
		/// </summary>
		protected XFATreeNode _owner;

		/// <summary>
		/// Notifies Listeners of changes to the XFAList
		/// </summary>
		public EventHandler ListChanged;

		/// <summary>
		/// Returns the class name of the object
		/// </summary>
		public override string className => "list";

		/// <summary>
		/// A list of all nodes in the list, in list order
		/// </summary>
		protected List<XFATreeNode> _nodes;

		/// <summary>
		/// A dictionary of lists arranged by object key code and index i.e. A_1, etc
		/// </summary>
		protected Dictionary<string, List<XFATreeNode>> _nodeDict;

		/// <summary>
		/// Initializes a new empty XFAList
		/// </summary>
		internal XFAList()
		{
			_nodes = new List<XFATreeNode>();
			_nodeDict = new Dictionary<string, List<XFATreeNode>>();
		}

		/// <summary>
		/// Initializes a new XFAList associated with the owner node
		/// </summary>
		/// <param name="pOwner">The Owner Node to associate the list with.  Must be a valid target</param>
		internal XFAList (XFATreeNode pOwner) : this()
		{
			_owner = pOwner;
		}

		/// <summary>
		/// Initializes a new XFAList Collection holding the given nodes
		/// </summary>
		public XFAList(IEnumerable<XFATreeNode> pNodes) : this()
		{
			foreach (XFATreeNode node in pNodes)
			{
				_nodes.Add(node);
			}
		}

		/// <summary>
		/// The number of nodes in the list
		/// </summary>
		public int length
		{
			get
			{
				return _nodes.Count;
			}
		}

		/// <summary>
		/// Appends a new node to the end of the list
		/// </summary>
		/// <param name="pNode">The Node to append</param>
		public void append(XFATreeNode pNode)
		{
			if (pNode == null)
			{
				throw new ArgumentNullException();
			}

			//validate node type
			if (!IsValidChildType(pNode.className))
			{
				throw new ArgumentException();
			}

			if (_nodeDict.ContainsKey(pNode.className))
			{
				_nodeDict[pNode.className].Add(pNode);
			}
			else
			{
				_nodeDict.Add(pNode.className, new List<XFATreeNode> { pNode });
			}

			_nodes.Add(pNode);
			pNode.SetParent(_owner);
			// ListChanged is called without a null check, so a list that changes must have a
			// listener attached.
			ListChanged(this, new NodeListChangedEventArgs(NodeListChangeType.append, pNode));
		}

		/// <summary>
		/// Inserts the given node before the given reference node.
		/// If the reference node is not in the list,
		/// the node is appended to the end of the list
		/// </summary>
		/// <param name="pToInsert">The Node to insert</param>
		/// <param name="pBefore">The Reference node to insert before</param>
		public void insert(XFATreeNode pToInsert, XFATreeNode pBefore)  //Inserts node before refNode within the node list. If refNode is not contained in DOMNList, node is appended to the end of the list.
		{
			if (pToInsert == null || pBefore == null)
			{
				throw new ArgumentNullException();
			}
			//validate node type
			if (!IsValidChildType(pToInsert.className))
			{
				throw new ArgumentException();
			}
			if (_nodes.Contains(pBefore))
			{
				// Inserts into _nodes first. The class position is then counted from the node's
				// new place, so _nodeDict keeps the same order as _nodes.
				_nodes.Insert(_nodes.IndexOf(pBefore), pToInsert);
				
				int positionInClass = 0;
				// Counts the same-class nodes that come before the inserted node. For example, in
				// [A, B, A, new A] the position is 2.
				for (int counter = 0; counter < _nodes.Count && _nodes[counter] != pToInsert; counter++)
				{
					if (_nodes[counter].className == pToInsert.className)
					{
						positionInClass++;
					}
				}

				if (_nodeDict.ContainsKey(pToInsert.className))
				{
					_nodeDict[pToInsert.className].Insert(positionInClass, pToInsert);
				}
				else
				{
					_nodeDict.Add(pToInsert.className, new List<XFATreeNode> { pToInsert });
				}
			}
			else
			{
				// append already raises an append event, so this path raises two events: append
				// followed by insert.
				append(pToInsert);
			}
			pToInsert.SetParent(_owner);
			ListChanged(this, new NodeListChangedEventArgs(NodeListChangeType.insert, pToInsert, pBefore));
		}

		/// <summary>
		/// Inserts the given node after the given reference node.
		/// If the reference node is not in the list,
		/// the node is appended to the end of the list
		/// </summary>
		/// <param name="pToInsert">The Node to insert</param>
		/// <param name="pAfter">The Reference node to insert after</param>
		public void insertAfter(XFATreeNode pToInsert, XFATreeNode pAfter)  //Inserts node after refNode within the node list. If refNode is not contained in DOMNList, node is appended to the end of the list.
		{
			if (pToInsert == null || pAfter == null)
			{
				throw new ArgumentNullException();
			}
			//validate node type
			if (!IsValidChildType(pToInsert.className))
			{
				throw new ArgumentException();
			}
			if (_nodes.Contains(pAfter))
			{
				_nodes.Insert(_nodes.IndexOf(pAfter) + 1, pToInsert);

				int positionInClass = 0;
				for (int counter = 0; counter < _nodes.Count && _nodes[counter] != pToInsert; counter++)
				{
					if (_nodes[counter].className == pToInsert.className)
					{
						positionInClass++;
					}
				}

				if (_nodeDict.ContainsKey(pToInsert.className))
				{
					_nodeDict[pToInsert.className].Insert(positionInClass, pToInsert);
				}
				else
				{
					_nodeDict.Add(pToInsert.className, new List<XFATreeNode> { pToInsert });
				}

			}
			else
			{
				append(pToInsert);
			}
			pToInsert.SetParent(_owner);
			ListChanged(this, new NodeListChangedEventArgs(NodeListChangeType.insertAfter, pToInsert, pAfter));
		}

		/// <summary>
		/// Retrieves the item at the designated index. Null if index is out of bounds.
		/// </summary>
		/// <param name="pIndex">The specified index</param>
		/// <returns>The item at the given index</returns>
		public XFATreeNode item(int pIndex)
		{
			if (pIndex >= length || pIndex < 0)
			{
				return null;
			}
			return _nodes[pIndex];
		}

		/// <summary>
		/// Removes the node from the list
		/// </summary>
		/// <param name="pToRemove">The node to remove</param>
		public void remove(XFATreeNode pToRemove)
		{
			if (pToRemove == null)
			{
				throw new ArgumentNullException();
			}
			// A node whose class was never added is ignored without a message. SetParent(null)
			// runs even when the node is not in the list.
			if (_nodeDict.ContainsKey(pToRemove.className))
			{
				bool successDict = _nodeDict[pToRemove.className].Remove(pToRemove);
				bool successList = _nodes.Remove(pToRemove);
				pToRemove.SetParent(null);
				if (successDict && successList)
				{
					ListChanged(this, new NodeListChangedEventArgs(NodeListChangeType.remove, pToRemove));
				}
			}
		}

		/// <summary>
		/// Verifies object is a valid child for XFAList parent.  Determined by parties of same type having same parent
		/// </summary>
		/// <param name="pClassName">The Object</param>
		/// <returns>Valid Parent</returns>
		private bool IsValidChildType(string pClassName)
		{
			// Needs an owner. A list built without one throws NullReferenceException here on any
			// append or insert.
			if (_owner.ChildPropertyClassTypes.ContainsKey(pClassName) ||
				_owner.ChildrenClassTypes.ContainsKey(pClassName))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The list of all nodes in the collection
		/// </summary>
		/// <returns>The node list of all nodes in the collection</returns>
		public IReadOnlyList<XFATreeNode> OrderedNodes
		{
			get
			{
				return _nodes;
			}
		}

		/// <summary>
		/// The first node stored with the associated key i.e. "A"
		/// </summary>
		/// <param name="pKey">The node's key code</param>
		/// <returns>The node, or null if no node exists in the list</returns>
		public XFATreeNode GetNodeByKey(string pKey)
		{
			if (_nodeDict.ContainsKey(pKey))
			{
				return _nodeDict[pKey].FirstOrDefault<XFATreeNode>();
			}
			return null;
		}

		/// <summary>
		/// All nodes stored with the associated key i.e. "A"
		/// </summary>
		/// <param name="pKey">The node's key code</param>
		/// <returns>The list of nodes, or null if no nodes exist in the list</returns>
		public List<XFATreeNode> GetNodesByKey(string pKey)
		{
			if (_nodeDict.ContainsKey(pKey))
			{
				return _nodeDict[pKey];
			}
			return null;
		}

		/// <summary>
		/// The sanitized index of a node in the collection
		/// </summary>
		/// <param name="pTarget">The node</param>
		/// <returns>The index of the node.  -1 if the node is not found</returns>
		public int IndexOf(XFATreeNode pTarget)
		{
			return _nodes.IndexOf(pTarget);
		}	   		   

		#region Override Object

		/// <summary>
		/// The Methods available for this class and inherited class-types.
		/// </summary>
		/// <returns>The Dictionary Collection of methods in the form (methodName, parameterCount)</returns>
		public override List<Tuple<string, int>> GetMethods()
		{
			List<Tuple<string, int>> methods = new List<Tuple<string, int>>();
			methods.AddRange(_methods);
			methods.AddRange(base.GetMethods());
			return methods;
		}

		public override JSXFAVal ExecMethod(string pMethodName, List<object> pArgs)
		{
			try
			{
				switch (pMethodName)
				{
					case ("append"):
						{
							append(JSArgConvert.ToXFAObj(pArgs[0]));
							return new JSXFAVal(jsXFAType.JSVoid, null);
						}
					case ("insert"):
						{
							insert(JSArgConvert.ToXFAObj(pArgs[0]), JSArgConvert.ToXFAObj(pArgs[1]));
							return new JSXFAVal(jsXFAType.JSVoid, null);
						}
					case ("item"):
						{
							int index = JSArgConvert.ToInt32(pArgs[0]);
							// An index out of range breaks out to the void result instead of
							// returning null.
							if (index >= 0 && index < _nodes.Count)
							{
								return new JSXFAVal(jsXFAType.JSObject, item(index));
							}
							break;
						}
					case ("remove"):
						{
							remove(JSArgConvert.ToXFAObj(pArgs[0]));
							return new JSXFAVal(jsXFAType.JSVoid, null);
						}
					default:
						{
							return base.ExecMethod(pMethodName, pArgs);
						}
				}
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
			catch (Exception)
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		/// <summary>
		/// The Properties available for this class and inherited class-types.
		/// </summary>
		/// <returns>The Dictionary Collection of methods in the form (propertyName, parameterCount)</returns>
		public override List<string> GetProperties()
		{
			List<string> properties = new List<string>();
			properties.AddRange(_properties);
			properties.AddRange(base.GetProperties());
			return properties;
		}

		/// <summary>
		/// Determines if the object contains the given XFA Property.
		/// </summary>
		/// <param name="pPropertyName">The Property Name</param>
		/// <returns>If there is a match</returns>
		public override bool IsXFAProperty(string pPropertyName)
		{
			if (_properties.Contains(pPropertyName))
			{
				return true;
			}
			return base.IsXFAProperty(pPropertyName);
		}

		/// <summary>
		/// Gets a non-Method XFA Proeprty (e.g. "Ele0.Ele1")
		/// </summary>
		/// <param name="pPropertyName">An uncalled XFA non-method (The argument to this.get()) or the initial return value of this.call()</param>
		/// <returns>The JSXFAVal Object</returns>
		public override JSXFAVal GetXFAProperty(string pPropertyName)
		{
			try
			{
				if (pPropertyName == "length")
				{
					return new JSXFAVal(jsXFAType.JSInteger, _nodes.Count);
				}

				return base.GetXFAProperty(pPropertyName);
			}
			catch (Exception)
			{
				return new JSXFAVal(jsXFAType.JSVoid, null);
			}
		}

		#endregion
	}
}
