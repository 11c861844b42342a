using System;
using System.Collections;
using Mirilix.Hydra.Collections;

namespace Mirilix.Hydra.Collections
{
	/// <summary>
	/// This graph implementation allows weighted graphs to quickly find shortest paths
	/// Replace getLinkPath() with an alternative method of obtaining paths
	/// if desired. 
	/// </summary>
	class Graph
	{
		#region Public Member Functions

		/// <summary>
		/// Provide the object associated with a given link (link is assumed to exist)
		/// </summary>
		/// <param name="start">start of link</param>
		/// <param name="end">end of link</param>
		/// <returns>the object associated with the link</returns>
		public object getLinkObject(string start, string end)
		{
			return getEdge(start, end).Data;
		}

		#endregion

		#region Inner Types

		/// <summary>
		/// Queue entry ordered by distance only, so CompareTo ties between different names are
		/// equal.
		/// </summary>
		private class Node : IComparable
		{
			public Node(string name, int distance)
			{
				m_name = name;
				m_distance = distance;
			}

			private string m_name;
			public string Name
			{
				get
				{
					return m_name;
				}
			}

			private int m_distance;
			public int Distance
			{
				get
				{
					return m_distance;
				}
			}

			public int CompareTo(object obj)
			{
				Node a = (Node)obj;
				return m_distance.CompareTo(a.m_distance);
			}
		}

		internal class Edge
		{
			private object m_data;
			private int m_weight;

			public Edge(object data, int weight)
			{
				m_data = data;
				m_weight = weight;
			}

			public object Data
			{
				get
				{
					return m_data;
				}
			}

			public int Weight
			{
				get
				{
					return m_weight;
				}
			}
		}
		#endregion

		/// <summary>
		/// Collects every forward edge by walking each start node and then each end under it.
		/// </summary>
		internal System.Collections.ArrayList edges
		{
			get
			{
				System.Collections.ArrayList valueList = new System.Collections.ArrayList();
				string myKey;
				System.Collections.ICollection myKeys;
				foreach (string key1 in m_oForward.Keys)
				{
					myKey = key1;
					myKeys = m_oForward[myKey];
					foreach (string key2 in myKeys)
					{
						valueList.Add(m_oForward[myKey, key2]);
					}
				}
				return valueList;
			}
		}
		#region Private Member Functions

		/// <summary>
		/// Gets the edge for a given link
		/// </summary>
		/// <param name="start">start of link</param>
		/// <param name="end">end of link</param>
		/// <returns>edge</returns>
		private Edge getEdge(string start, string end)
		{
			return (Edge)m_oForward[start, end];
		}

		/// <summary>
		/// Gets the edge for a given link in a right-to-left 
		/// direction (bad action if graph is directed)
		/// </summary>
		/// <param name="end">end of link</param>
		/// <param name="start">start of link</param>
		/// <returns>edge</returns>
		private Edge getEdgeR(string end, string start)
		{
			return (Edge)m_oBackward[start, end];
		}
		#endregion

		public Graph()
		{

			m_oForward = new DualIndexedHashtable();
			m_oBackward = new DualIndexedHashtable();
		}

		#region Public Member Functions


		/// <summary>
		/// Weights must be at least 1, which keeps the shortest-path search valid; adding an
		/// existing link replaces it, and self loops are dropped.
		/// </summary>
		public void addLink(object link, string start, string end, int weight)
		{
			Exceptions.ThrowIfOutOfRange(weight, "weight", 1, Int32.MaxValue);

			//Blindly update a link if possble (assume graph is not meant to be used as a multigraph)
			if (start == end)
			{
				//We don't want any loops here
				return;
			}
			// The backward table mirrors the forward one keyed by end, so getLinkPath can test
			// whether anything leads into a node.
			m_oForward[start, end] = new Edge(link, weight);
			m_oBackward[end, start] = new Edge(link, weight);
		}

		public interface IVolatileEdge
		{
			int Weight
			{
				get;
			}
			bool IsStartNode(string name);
			bool IsEndNode(string name);
		}

		/// <summary>
		/// A volatile edge matches nodes by predicate instead of by name and is only ever appended,
		/// never removed.
		/// </summary>
		public void addVolatileEdge(IVolatileEdge edge)
		{
			m_oVolatileEdges.Add(edge);
		}

		public void delLink(string start, string end)
		{
			m_oForward.Remove(start, end);
			m_oBackward.Remove(end, start);
		}

		/// <summary>
		/// Dijkstra search over fixed and volatile edges. Returns an empty list when start equals
		/// end, null when no route exists, and otherwise the edge data, or IVolatileEdge objects,
		/// in order from start to end.
		/// </summary>
		public ArrayList getLinkPath(string start, string end)
		{
			Hashtable dist = new Hashtable();
			Hashtable visited = new Hashtable();
			PriorityQueue<Node> pq = new PriorityQueue<Node>();
			if (start == end)
			{
				return new ArrayList();
			}

			bool v_startNode = false;
			bool v_endNode = false;

			// 1) Find a start node
			if (m_oForward[start].Count == 0)
			{
				// Only runs when start has no fixed outgoing edge; an end match found while
				// scanning lets step 2 be skipped.
				foreach (IVolatileEdge v in this.m_oVolatileEdges)
				{
					if (v.IsEndNode(end))
						v_endNode = true;
					if (v.IsStartNode(start))
					{
						v_startNode = true;
						break;
					}
				}
				// Can't get anywhere from here
				if (!v_startNode)
					return null;
			}

			// 2) Find an ending node
			if (!v_endNode && m_oBackward[end].Count == 0)
			{
				foreach (IVolatileEdge v in this.m_oVolatileEdges)
				{
					if (v.IsEndNode(end))
					{
						v_endNode = true;
						break;
					}
				}
				// Nobody knows about my internetz!
				if (!v_endNode)
					return null;
			}

			// A volatile edge can only lead to the target or to names that are already keys of the
			// forward table, meaning nodes with some fixed outgoing edge.
			ArrayList targets = new ArrayList(this.m_oForward.Keys);
			if (!targets.Contains(end))
				targets.Add(end);

			// 3) Find the shortest path from one node to another
			pq.Push(new Node(start, 0));
			while (pq.Count > 0)
			{
				Node top = pq.Pop();
				string current = top.Name;
				int currentDist = top.Distance;
				// A node can sit in the queue several times; only its first, cheapest pop is
				// expanded.
				if (visited[top.Name] == null)
				{
					visited.Add(top.Name, top);

					if (current == end)
					{
						break;
					}
					foreach (string neighbor in m_oForward[current])
					{
						//Add the edge for a start to end path
						int weight = ((Edge)m_oForward[current, neighbor]).Weight;
						int tempDist = weight + currentDist;
						if ((dist[neighbor] == null) || ((Node)dist[neighbor]).Distance > tempDist)
						{
							if (dist[neighbor] != null)
							{
								dist.Remove(neighbor);
							}
							// dist maps a node to its predecessor and best cost, so a Node here
							// holds the previous node's name, not its own.
							dist.Add(neighbor, new Node(current, tempDist));
							pq.Push(new Node(neighbor, tempDist));
						}
					}
					foreach (IVolatileEdge v in this.m_oVolatileEdges)
					{
						if (v.IsStartNode(current))
						{
							foreach (string neighbor in targets)
							{
								if (v.IsEndNode(neighbor))
								{
									int weight = v.Weight;
									// For example, current cost 2 plus a volatile weight of 3
									// gives 5, which replaces only a larger stored cost.
									int tempDist = weight + currentDist;
									if ((dist[neighbor] == null) || ((Node)dist[neighbor]).Distance > tempDist)
									{
										if (dist[neighbor] != null)
										{
											dist.Remove(neighbor);
										}
										dist.Add(neighbor, new Node(current, tempDist));
										pq.Push(new Node(neighbor, tempDist));
									}
								}
							}
						}

					}
				}
			}

			// 4) Construct the path backwards into an array of links
			if (dist[end] == null)
			{
				return null;
			}
			string prev = ((Node)dist[end]).Name;
			if (prev == null)
				return null;

			ArrayList path = new ArrayList();
			string temp = end;
			while (temp != start)
			{
				// A fixed edge is preferred; the volatile fallback is used only when no fixed link
				// joins the two nodes.
				Edge normalEdge = (Edge)(m_oForward[prev, temp]);
				if (normalEdge != null)
					path.Insert(0, normalEdge.Data);
				else
				{
					foreach (IVolatileEdge e in this.m_oVolatileEdges)
					{
						if (e.IsStartNode(prev) && e.IsEndNode(temp))
						{
							path.Insert(0, e);
							break;
						}
					}
				}
				temp = prev;
				// note that dist[temp] does not exist if graph is disjoint
				Node distNode = (Node)dist[temp];
				if (distNode == null)
				{
					prev = null;
				}
				else
				{
					prev = distNode.Name;
				}

			}
			return path;
		}


		#endregion

		#region Private Member Data

		private DualIndexedHashtable m_oForward;
		private DualIndexedHashtable m_oBackward;

		#endregion

		private System.Collections.IList m_oVolatileEdges = new ArrayList();
	}
}
