/*
 * Keeps a directed, weighted graph of named nodes whose edges carry a payload of type Type, and
 * finds the cheapest chain of payloads from one node to another. Each stored edge is recorded
 * twice: once in a forward table keyed (start, end) and once in a backward table keyed (end,
 * start), so both the outgoing and the incoming edges of a node can be listed. The two tables
 * share the same Edge instance and must be added to and removed from together. Volatile edges are
 * objects that decide for themselves which node names they leave from and arrive at. They are kept
 * in a separate list and tried alongside the stored edges during the search. getLinkPath runs a
 * Dijkstra-style search over both kinds of edge and returns the payloads in order, together with
 * the node names on the path.
 */
using System;
using System.Collections.Generic;


namespace Mirilix.Hydra.Collections
{
    class Graph<Type>
    {
        /// <summary>
        /// Builds a new list on every read by walking each first key of the forward table and each
        /// second key under it, so every stored edge appears once.
        /// </summary>
        internal List<Edge> edges
        {
            get
            {
                List<Edge> ole = new List<Edge>();
                ICollection<string> oic;
                foreach (string s in m_oForward.Keys)
                {
                    oic = m_oForward[s];
                    foreach (string start in oic)
                    {
                        ole.Add(m_oForward[s, start]);
                    }
                }

                return ole;
            }
        }

        /// <summary>
        /// The pair must be linked: for a missing pair getEdge returns null, and reading Data from
        /// null throws NullReferenceException.
        /// </summary>
        public object getLinkObject(string start, string end)
        {
            return getEdge(start, end).Data;
        }

        private Edge getEdge(string start, string end)
        {
            return m_oForward[start, end];
        }



        // Essentially the same as getEdge except that we assume the user knows the arguments are backwards.
        private Edge getEdgeR(string end, string start)
        {
            return m_oBackward[start, end];
        }

        /// <summary>
        /// Search record: in the queue, Name is the node reached, while in the visited map Name is
        /// the predecessor it was reached from; Distance is the total weight from the start, and
        /// nodes compare by Distance alone.
        /// </summary>
        private class Node : IComparable
        {
            private string m_name;
            private int m_distance;

            public Node(string name, int distance)
            {
                m_name = name;
                m_distance = distance;
            }

            public string Name
            {
                get { return m_name; }
            }

            public int Distance
            {
                get { return m_distance; }
            }

            public int CompareTo(object obj)
            {
                Node onObj = (Node)obj;
                return m_distance.CompareTo(onObj.m_distance);
            }
        }

        /// <summary>
        /// Holds a payload and a fixed weight; addLink stores the same instance in both the forward
        /// and the backward table.
        /// </summary>
        internal class Edge
        {
            private Type m_oData;
            private int m_weight;

            public Edge(Type data, int weight)
            {
                m_oData = data;
                m_weight = weight;
            }

            public Type Data
            {
                get
                {
                    return m_oData;
                }
                set
                {
                    m_oData = value;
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

        DualIndexedHashtable<string, string, Edge> m_oForward;
        DualIndexedHashtable<string, string, Edge> m_oBackward;

        /// <summary>
        /// Volatile edges live only in this list and never in the forward or backward tables, so
        /// they do not appear in edges and delLink does not affect them.
        /// </summary>
        List<Mirilix.Converters.IVolatileEdge> m_oVolatileEdges = new List<Mirilix.Converters.IVolatileEdge>();

        public Graph()
        {
            m_oForward = new DualIndexedHashtable<string, string, Edge>();
            m_oBackward = new DualIndexedHashtable<string, string, Edge>();
        }

        public void addLink(Type link, string start, string end, int weight)
        {
            // Weights must lie between 1 and Int32.MaxValue; the check runs before anything is
            // stored.
            Exceptions.ThrowIfOutOfRange(weight, Demeanor.StringEncryptor.Decrypt("ᓠᓎᓒᓐᓑᓝ"), 1, Int32.MaxValue);

            // Self-loops are dropped without any error.
            if (start == end) return;

            // The chained assignment stores one Edge in both tables; adding the same pair again
            // replaces the earlier edge in both.
            m_oBackward[end, start] = m_oForward[start, end] = new Edge(link, weight);
        }

        /// this function causes bad memory leaks if you don't connect and remove the edge ASAP
        public void addVolatileEdge(Mirilix.Converters.IVolatileEdge edge)
        {
            m_oVolatileEdges.Add(edge);
        }

        /// <summary>
        /// Each direction is checked on its own before it is removed, so a pair that was never
        /// added leaves both tables unchanged.
        /// </summary>
        public void RemLink(Type link, string start, string end)
        {
            if (m_oForward[start, end] != null)
            {
                m_oForward.Remove(start, end);
            }
            if (m_oBackward[end, start] != null)
            {
                m_oBackward.Remove(end, start);
            }
        }

        public void RemVolatileEdge(Mirilix.Converters.IVolatileEdge edge)
        {
            m_oVolatileEdges.Remove(edge);
        }

        /// <summary>
        /// Removes the pair from both tables without checking first; a missing pair changes
        /// nothing, because the table's Remove ignores unknown keys.
        /// </summary>
        public void delLink(string start, string end)
        {
            m_oForward.Remove(start, end);
            m_oBackward.Remove(end, start);
        }

        // Note that the algorithm Dijkstra's is actually finding the shortest path between 2 vertices in a weighted graph
        // from a source node to a destination node
        // http://www.algolist.net/Algorithms/Graph_algorithms/Undirected/Dijkstra's_algorithm
        // http://www.algolist.net/Data_structures/Priority_queue/Simple_implementation
        public List<Type> getLinkPath(string start, string end, out List<string> types)
        {
            // visited maps each reached node to its best known predecessor and distance;
            // visitedMore records nodes already popped and settled, so later queue entries for
            // them are skipped.
            Dictionary<string, Node> visited = new Dictionary<string, Node>();
            Dictionary<string, Node> visitedMore = new Dictionary<string, Node>();
            PriorityQueue<Node> queue = new PriorityQueue<Node>();

            // When start and end are the same, the result is an empty payload list and a two-entry
            // name list that holds the node twice.
            if (start == end)
            {
                types = new List<string>(2);
                types.Add(start);
                types.Add(end);
                return new List<Type>();
            }

            bool found = false;
            bool foundIEnd = false;
            // When start has no stored outgoing edges, only a volatile edge can leave it, so the
            // volatile list is scanned first; an edge that leaves start and arrives at end is
            // returned at once as a one-element path holding the edge object itself.
            if (m_oForward[start].Count == 0)
            {
                foreach (Mirilix.Converters.IVolatileEdge ive in m_oVolatileEdges)
                {
                    bool IEnd = ive.IsEndNode(end);
                    bool IStart = ive.IsStartNode(start);

                    if (IEnd)
                    {
                        if (IStart)
                        {
                            List<Type> we = new List<Type>();
                            we.Add((Type)ive);
                            types = new List<string>(2);
                            types.Add(start);
                            types.Add(end);
                            return we;
                        }
                    }

                    if (IEnd)
                    {
                        foundIEnd = true;
                    }

                    if (IStart)
                    {
                        found = true;
                        // The scan stops at the first volatile edge that can leave start, so
                        // foundIEnd reflects only the edges seen up to that point; the next block
                        // rescans when that matters.
                        break;
                    }
                }

                if (!found)
                {
                    types = null;
                    return null;
                }
            }
            // When end has no stored incoming edges and no volatile edge seen so far arrives
            // there, every volatile edge is checked; if none arrives at end there is no path, and
            // both outputs are null.
            if (!foundIEnd && m_oBackward[end].Count == 0)
            {
                foreach (Mirilix.Converters.IVolatileEdge ive in m_oVolatileEdges)
                {
                    if (ive.IsEndNode(end))
                    {
                        foundIEnd = true;
                        break;
                    }
                }

                if (!foundIEnd)
                {
                    types = null;
                    return null;
                }
            }

            // A volatile edge can reach only nodes that have stored outgoing edges, or end itself;
            // other names are never passed to IsEndNode.
            List<string> volatileTargets = new List<string>(m_oForward.Keys);
            if (!volatileTargets.Contains(end))
            {
                volatileTargets.Add(end);
            }

            queue.Push(new Node(start, 0));

            while (queue.Count > 0)
            {
                Node n = queue.Pop();
                string name = n.Name;
                int distance = n.Distance;
                // An entry for an already settled node is stale, left over from before a shorter
                // distance was found, and is dropped.
                if (visitedMore.ContainsKey(n.Name))
                {
                    // We've seen this one. Forget about it. 
                }
                else
                {
                    visitedMore.Add(n.Name, n);
                    if (name == end)
                    {
                        // Stopping when end is popped leaves its visited entry holding the final
                        // predecessor.
                        break;
                    }

                    // Carriers
                    foreach (string child in m_oForward[name])
                    {
                        int weight = m_oForward[name, child].Weight;
                        int totalDistance = weight + distance;

                        // A child's record is replaced only by a strictly shorter distance; with
                        // A→B weight 2, A→C weight 10 and B→C weight 3, settling A sets C to (A,
                        // 10), and settling B before C then replaces it with (B, 5).
                        if (!visited.ContainsKey(child) || visited[child].Distance > totalDistance)
                        {
                            if (visited.ContainsKey(child))
                            {
                                visited.Remove(child);
                            }
                            visited.Add(child, new Node(name, totalDistance));
                            queue.Push(new Node(child, totalDistance));
                        }
                    }

                    // Matchmakers and their middlemen
                    foreach (Mirilix.Converters.IVolatileEdge ive in m_oVolatileEdges)
                    {
                        if (ive.IsStartNode(name))
                        {
                            // Volatile targets are taken from nodes that have outgoing stored
                            // edges, and from end.
                            foreach (string child in volatileTargets)
                            {
                                if (ive.IsEndNode(child))
                                {
                                    int weight = ive.Weight;
                                    int totalDistance = weight + distance;

                                    // Follows the same rule as for stored edges, but uses the
                                    // volatile edge's own Weight.
                                    if (!visited.ContainsKey(child) || visited[child].Distance > totalDistance)
                                    {
                                        if (visited.ContainsKey(child))
                                        {
                                            visited.Remove(child);
                                        }
                                        visited.Add(child, new Node(name, totalDistance));
                                        queue.Push(new Node(child, totalDistance));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // If this node was never visited, there is no path.
            if (!visited.ContainsKey(end))
            {
                types = null;
                return null;
            }

            // Trace backwards to the start node, building up a list.
            string pathNode = visited[end].Name;
            // A null predecessor name for end is treated as no path.
            if (pathNode == null)
            {
                types = null;
                return null;
            }

            List<Type> path = new List<Type>();
            types = new List<string>();

            // The path is rebuilt backwards from end by following predecessors and inserting at
            // the front, so both lists end up in start-to-end order; in the example above, types
            // becomes A, B, C and the payloads are those of A→B and B→C.
            types.Add(end);
            string that = end;
            while (that != start)
            {
                // A stored edge is used for a hop when one joins the two nodes; only otherwise is
                // a matching volatile edge looked up.
                Edge e = m_oForward[pathNode, that];
                if (e != null)
                {
                    types.Insert(0, pathNode);
                    path.Insert(0, e.Data);
                }
                else
                {
                    foreach (Mirilix.Converters.IVolatileEdge ive in m_oVolatileEdges)
                    {
                        if (ive.IsStartNode(pathNode) && ive.IsEndNode(that))
                        {
                            types.Insert(0, pathNode);
                            // For a volatile hop, the payload inserted is the edge's Name, read
                            // through IConverterFactory and cast to Type, not the edge object; if
                            // no volatile edge matches, the hop adds nothing to either list.
                            path.Insert(0, (Type)(object)((object)ive as Mirilix.Converters.IConverterFactory).Name);
                            break;
                        }
                    }
                }
                that = pathNode;
                if (visited.ContainsKey(that))
                {
                    pathNode = visited[that].Name;
                }
                else
                {
                    // A node without a predecessor record ends the chain, and the loop itself
                    // stops as soon as that reaches start.
                    pathNode = null;
                }
            }

            return path;
        }
    }
}
