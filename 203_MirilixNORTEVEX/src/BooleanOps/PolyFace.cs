/*
 * Defines the states a face can be classified into, the shared counter that numbers faces, and a
 * cursor that walks one loop of co-edges as a ring. The cursor starts at a node and treats it as
 * the stopping mark. It follows the list's links, wrapping from last to first, until the next step
 * would reach the mark again. Inserting through the cursor registers the co-edge with the owning
 * face. Removing can release the edge's and vertices' adjacency to that face, so those records
 * stay in step with the loop.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public partial class PolyFace
    {
        /// <summary>
        /// Unknown means not yet decided; PolyFace.Classify only accepts a new state while the face
        /// is still Unknown.
        /// </summary>
        public enum Classification
        {
            Unknown,
            Interior,
            Exterior
        }

        /// <summary>
        /// Shared by every face; the PolyFace constructor reads and increments it, so each new face
        /// gets the next ID.
        /// </summary>
        private static int s_nID;

        /// <summary>
        /// The stopping mark m_oListEnd makes a walk visit each node of the loop once, starting at
        /// the node given to the constructor.
        /// </summary>
        public class EdgeIterator
        {
            private LinkedListNode<CoEdge> m_oCurrent = null;
            private LinkedList<CoEdge> m_oList;
            private LinkedListNode<CoEdge> m_oListEnd;
            private PolyFace m_oFace;

            public CoEdge Current
            {
                get
                {
                    if (m_oCurrent == null)
                    {
                        return null;
                    }
                    return m_oCurrent.Value;
                }
            }

            public LinkedListNode<CoEdge> CurrentNode
            {
                get { return m_oCurrent; }
            }

            public LinkedList<CoEdge> List
            {
                get { return m_oList; }
            }

            public PolyFace Face
            {
                get { return m_oFace; }
            }

            /// <summary>
            /// A null first node leaves both the list and Current null, so every navigation
            /// property then returns null.
            /// </summary>
            public EdgeIterator(LinkedListNode<CoEdge> pFirstNode, PolyFace pFace)
            {
                if (pFirstNode != null)
                {
                    m_oList = pFirstNode.List;
                }
                m_oCurrent = pFirstNode;
                m_oListEnd = m_oCurrent;
                m_oFace = pFace;
            }

            /// <summary>
            /// Example: in a loop A, B, C started at B, the walk gives B, C, A, and Next returns
            /// null at A, because A's circular successor is the mark B.
            /// </summary>
            public LinkedListNode<CoEdge> Next
            {
                get
                {
                    LinkedListNode<CoEdge> oNext = CircularNext;
                    if (oNext == m_oListEnd)
                    {
                        oNext = null;
                    }
                    return oNext;
                }
            }
            
            /// <summary>
            /// Returns null while standing on the mark, so a backward walk also stops after one
            /// round.
            /// </summary>
            public LinkedListNode<CoEdge> Previous
            {
                get
                {
                    if (m_oCurrent == m_oListEnd)
                    {
                        return null;
                    }
                    return CircularPrevious;
                }
            }

            /// <summary>
            /// Wraps from the list's last node to its first, ignoring the mark; Next and
            /// RemoveCurrent build on this.
            /// </summary>
            public LinkedListNode<CoEdge> CircularNext
            {
                get
                {
                    if (Current == null)
                    {
                        return null;
                    }
                    LinkedListNode<CoEdge> oNext = m_oCurrent.Next;
                    if (oNext == null)
                    {
                        oNext = m_oList.First;
                    }
                    return oNext;
                }
            }
            
            public LinkedListNode<CoEdge> CircularPrevious
            {
                get
                {
                    if (Current == null)
                    {
                        return null;
                    }
                    LinkedListNode<CoEdge> oPrevious = m_oCurrent.Previous;
                    if (oPrevious == null)
                    {
                        oPrevious = m_oList.Last;
                    }
                    return oPrevious;
                }
            }
            
            public void MoveNext()
            {
                m_oCurrent = Next;
            }

            internal void MovePrevious()
            {
                m_oCurrent = Previous;
            }

            /// <summary>
            /// When standing on the mark, the new node becomes the mark: it sits just before the
            /// current node in the ring, so the walk ends before reaching it instead of visiting it
            /// at the end of the round.
            /// </summary>
            public void AddBeforeCurrent(CoEdge pCoEdge)
            {
                m_oFace.DoAddCoedgeFromLoop(pCoEdge);
                LinkedListNode<CoEdge> oNode = m_oList.AddBefore(m_oCurrent, pCoEdge);
                if (m_oCurrent == m_oListEnd)
                {
                    m_oListEnd = oNode;
                }
            }

            internal void RemoveCurrent(bool pAlsoRemoveAdjacency = true)
            {
                // The neighbours are read before the node leaves the list, because afterwards its
                // links no longer reach them.
                LinkedListNode<CoEdge> oCurrent = m_oCurrent;
                LinkedListNode<CoEdge> oPrevNode = CircularPrevious;
                LinkedListNode<CoEdge> oNextNode = CircularNext;
                MoveNext();
                // If the removed node was the mark, the mark moves to the new current node so it
                // never refers to a node outside the list.
                if (oCurrent == m_oListEnd)
                {
                    m_oListEnd = m_oCurrent;
                }

                // Edge adjacency is dropped before the list removal; with pAlsoRemoveAdjacency
                // false, only the list changes.
                if (pAlsoRemoveAdjacency)
                {
                    oCurrent.Value.Edge.RemoveAdjacentFace(m_oFace, oCurrent.Value);
                }

                m_oList.Remove(oCurrent);

                if (pAlsoRemoveAdjacency)
                {
                    // A vertex stays adjacent to this face if the neighbouring co-edge still meets
                    // it. With an empty list both ends are released. The neighbouring nodes are
                    // read only when the list is not empty.
                    if (m_oList.Count == 0 || oPrevNode.Value.End != oCurrent.Value.Start)
                    {
                        oCurrent.Value.Start.RemoveAdjacentFace(m_oFace.Polyhedron, m_oFace);
                    }
                    if (m_oList.Count == 0 || oNextNode.Value.Start != oCurrent.Value.End)
                    {
                        oCurrent.Value.End.RemoveAdjacentFace(m_oFace.Polyhedron, m_oFace);
                    }
                }
            }

            /// <summary>
            /// Resetting the mark, here or with MoveListEndToCurrent, restarts a full round from
            /// the chosen node; StitchAdjacentLoops does this after each change to the loop.
            /// </summary>
            internal void SetListEnd(LinkedListNode<CoEdge> pNode)
            {
                m_oListEnd = pNode;
            }

            public override string ToString()
            {
                return "Current: " + Current;
            }

            internal void MoveListEndToCurrent()
            {
                m_oListEnd = m_oCurrent;
            }
        }
    }
}
