/*
 * Keeps one planar face of a polyhedron for boolean operations as a list of co-edge loops on a
 * BBPlane, and updates vertex and edge adjacency whenever co-edges are added or removed.
 * Intersection segments recorded with AddIntersectionSegment are consumed by
 * SplitAcrossIntersections. That method cuts or bridges loops along the segments and moves the
 * cut-off area into a companion face made by InitFriend. It then classifies this face Exterior and
 * the companion Interior. A classification is set once, reverses the face when Interior and can
 * spread across shared edges. Test-edge intersections drive the point and loop containment checks
 * that SplitToContinuousAreas uses to regroup loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Most walks here assume each loop is a closed chain in which every co-edge's End is the next
    /// co-edge's Start; SplitOrCombineLoops regroups loops into such chains and ClearEmptyLoops
    /// drops loops with fewer than three co-edges.
    /// </summary>
    public class PolyFace
    {
        /// <summary>
        /// Unknown is the default and marks an unset value; Classify accepts a value only while the
        /// face is still Unknown.
        /// </summary>
        public enum Classification { Unknown = 0, Interior = 1, Exterior = 2 }

        #region Inner Classes
        /// <summary>
        /// Walks the co-edges of one loop as a ring: movement wraps from the last node to the
        /// first, and m_oFirstNode acts as a terminator so a forward pass stops after visiting each
        /// node once. Current becoming null marks the end of a pass, which is how the while loops
        /// in this class finish.
        /// </summary>
        public class EdgeIterator
        {
            private LinkedListNode<CoEdge> m_oCurrentNode;
            /// <summary>
            /// Taken from the starting node, so it is null only when the iterator was built from a
            /// null node; the members that read it check Current first or assume a non-null start.
            /// </summary>
            private LinkedList<CoEdge> m_oEdgeList;
            private PolyFace m_oFace;
            /// <summary>
            /// End-of-pass marker; it starts at the first node and is moved by AddBeforeCurrent,
            /// RemoveCurrentAndMoveNext and the SetTerminator methods.
            /// </summary>
            private LinkedListNode<CoEdge> m_oFirstNode;

            public CoEdge Current
            {
                get { return m_oCurrentNode == null ? null : m_oCurrentNode.Value; }
            }

            public LinkedListNode<CoEdge> CurrentNode
            {
                get { return m_oCurrentNode; }
            }

            public LinkedList<CoEdge> List
            {
                get { return m_oEdgeList; }
            }

            public PolyFace Face
            {
                get { return m_oFace; }
            }

            public EdgeIterator(LinkedListNode<CoEdge> pFirstNode, PolyFace pFace)
            {
                if (pFirstNode != null) this.m_oEdgeList = pFirstNode.List;
                this.m_oCurrentNode = pFirstNode;
                this.m_oFirstNode = m_oCurrentNode;

                this.m_oFace = pFace;
            }


            /// <summary>
            /// Wraps through CircularNext but reports null once the wrap lands back on the
            /// terminator. For a loop A, B, C started at A, the wrap from C gives A, which is the
            /// terminator, so this returns null and MoveNext ends the pass.
            /// </summary>
            public LinkedListNode<CoEdge> Next
            {
                get
                {
                    LinkedListNode<CoEdge> retVal = CircularNext;
                    if (retVal == m_oFirstNode) retVal = null;
                    return retVal;
                }
            }

            /// <summary>
            /// From the terminator it returns null without wrapping; from any other node it returns
            /// the circular predecessor, so a backward walk ends once it reaches the terminator.
            /// </summary>
            public LinkedListNode<CoEdge> Previous
            {
                get
                {
                    if (m_oCurrentNode == m_oFirstNode) return null;
                    return CircularPrevious;
                }
            }

            public LinkedListNode<CoEdge> CircularNext
            {
                get
                {
                    // A null Current also guards m_oEdgeList, which is null for an iterator built
                    // from a null node.
                    if (Current == null) return null;

                    LinkedListNode<CoEdge> retVal = m_oCurrentNode.Next;
                    // The linked list itself is not circular, so stepping past its last node wraps
                    // to its first.
                    if (retVal == null) retVal = m_oEdgeList.First;
                    return retVal;
                }
            }

            public LinkedListNode<CoEdge> CircularPrevious
            {
                get
                {
                    if (Current == null) return null;

                    LinkedListNode<CoEdge> retVal = m_oCurrentNode.Previous;
                    // Stepping before the first node wraps to the last.
                    if (retVal == null) retVal = m_oEdgeList.Last;
                    return retVal;
                }
            }

            public void MoveNext()
            {
                // After the last node of a pass Current becomes null; calling again keeps it null
                // because CircularNext returns null for a null Current.
                m_oCurrentNode = Next;
            }

            internal void MovePrevious()
            {
                m_oCurrentNode = Previous;
            }
            /// <summary>
            /// Does not perform any checks for duplicate edges.
            /// </summary>
            /// <param name="pCoEdge"></param>
            public void AddBeforeCurrent(CoEdge pCoEdge)
            {
                // Adjacency is registered before insertion through the overridable
                // DoAddCoedgeFromLoop, so a co-edge moved in from another loop is tied to this
                // iterator's face. The current node must be non-null, since LinkedList.AddBefore
                // throws for a null node. Current does not move, so repeated calls insert co-edges
                // in call order just before it.
                m_oFace.DoAddCoedgeFromLoop(pCoEdge);
                LinkedListNode<CoEdge> ln = m_oEdgeList.AddBefore(m_oCurrentNode, pCoEdge);
                // When the current node is the terminator, the inserted node takes over that role,
                // so a forward pass from here stops before reaching the inserted co-edges instead
                // of visiting them at the end.
                if (m_oCurrentNode == m_oFirstNode)
                {
                    m_oFirstNode = ln;
                }
            }

            internal void RemoveCurrentAndMoveNext(bool pRemoveAdjacencies = true)
            {
                // Both neighbours are captured before the node is unlinked, because the adjacency
                // checks below compare against them.
                LinkedListNode<CoEdge> lnTemp = m_oCurrentNode;
                LinkedListNode<CoEdge> lnPrevious = CircularPrevious;
                LinkedListNode<CoEdge> lnNext = CircularNext;
                // Advancing first lets Next still see the old terminator; if the removed node was
                // the terminator, the new current takes over so the pass still ends after one lap.
                // For a single-node loop the new current is null.
                MoveNext();
                if (lnTemp == m_oFirstNode)
                {
                    m_oFirstNode = m_oCurrentNode;
                }
                // With pRemoveAdjacencies false the co-edge only leaves this list and keeps its
                // face adjacency, which SplitOrCombineLoops uses when it regroups co-edges within
                // the same face.
                if (pRemoveAdjacencies)
                {
                    lnTemp.Value.Edge.RemoveAdjacentFace(m_oFace, lnTemp.Value);
                }
                m_oEdgeList.Remove(lnTemp);
                if (pRemoveAdjacencies)
                {
                    // A vertex adjacency is dropped only when no neighbouring co-edge still meets
                    // there: the start vertex stays registered if the previous co-edge ends at it,
                    // and the end vertex if the next co-edge starts at it. When the list is now
                    // empty, both neighbours were the removed node itself, so both vertices are
                    // dropped.
                    bool bRemoveStart = m_oEdgeList.Count == 0 || lnPrevious.Value.End != lnTemp.Value.Start;
                    if (bRemoveStart) lnTemp.Value.Start.RemoveAdjacentFace(m_oFace.Polyhedron, m_oFace);
                    bool bRemoveEnd = m_oEdgeList.Count == 0 || lnNext.Value.Start != lnTemp.Value.End;
                    if (bRemoveEnd) lnTemp.Value.End.RemoveAdjacentFace(m_oFace.Polyhedron, m_oFace);
                }
            }

            /// <summary>
            /// Makes the given node the end-of-pass marker; the next forward pass stops when the
            /// wrap reaches it.
            /// </summary>
            internal void SetTerminator(LinkedListNode<CoEdge> pNode)
            {
                m_oFirstNode = pNode;
            }

            public override string ToString()
            {
                return "Current: " + Current;
            }

            internal void SetTerminatorToCurrent()
            {
                // Restarts the lap at the current node, so a following forward walk covers the
                // whole remaining ring once from here.
                m_oFirstNode = m_oCurrentNode;
            }
        }

        /// <summary>
        /// Groups a loop with nested loops so that a whole tree can be detached from or attached to
        /// a face in one call, parent first.
        /// </summary>
        private class LoopTreeNode
        {
            public LinkedList<CoEdge> Loop { get; private set; }
            public HashSet<LoopTreeNode> Children { get; private set; }

            public LoopTreeNode(LinkedList<CoEdge> pLoop)
            {
                this.Loop = pLoop;
                Children = new HashSet<LoopTreeNode>();
            }

            internal void RemoveLoopsFrom(PolyFace pFace)
            {
                pFace.RemoveLoop(Loop);
                foreach(var child in Children)
                {
                    child.RemoveLoopsFrom(pFace);
                }
            }

            internal void AddLoopsTo(PolyFace pFace)
            {
                // Attached without cloning, so the same list objects move between faces.
                pFace.AddLoop(Loop, false);
                foreach (var child in Children)
                {
                    child.AddLoopsTo(pFace);
                }
            }
        }
        #endregion

        /// <summary>
        /// Pending intersection segments as directed pairs: each key is a start vertex and its set
        /// holds end vertices still to be cut into the face. Entries are consumed by
        /// SplitAcrossIntersections or moved by TransferIntersectionsOnLoopAsNecessaryTo, and a key
        /// is removed as soon as its set empties, so Count &gt; 0 means work remains.
        /// </summary>
        protected Dictionary<Vertex, HashSet<Vertex>> m_oIntersectionAdjacencyDict;
        /// <summary>
        /// Faces that may intersect this one; copied to faces split off from it and emitted as
        /// pairs by AddPossibleIntersectingFacesToList.
        /// </summary>
        protected HashSet<PolyFace> m_oPossibleIntersections;
        protected Classification m_eClassification;
        /// <summary>
        /// Held apart from the committed classification until ApplyTentativeClassification applies
        /// it.
        /// </summary>
        protected Classification m_eTentativeClassification;

        #region Properties
        /// <summary>
        /// Taken from a static counter in the constructor, so IDs rise in creation order and clones
        /// and companion faces get new ones.
        /// </summary>
        public int ID { get; private set; }
        public Polyhedron Polyhedron { get; private set; }
        /// <summary>
        /// Replaced by Reverse, ReversePlane and SetToAveragePlane. The corner and cross-product
        /// tests below measure co-edge turning against Normal, so Reverse changes plane and loops
        /// together.
        /// </summary>
        public BBPlane Plane { get; private set; }

        /// <summary>
        /// A default box until ComputeBoundingBox runs; PointIsInFace rejects points outside it.
        /// </summary>
        public BBBoundingBox BoundingBox { get; private set; }

        /// <summary>
        /// One entry per loop. RemoveLoop, GetEdgeIteratorFromOnLoop and the splitting code
        /// identify loops by list reference, not by contents.
        /// </summary>
        public LinkedList<LinkedList<CoEdge>> CoEdges { get; private set; }

        public bool IsClassified
        {
            get { return m_eClassification != Classification.Unknown; }
        }

        public bool IsExterior
        {
            get { return m_eClassification == Classification.Exterior; }
        }

        public bool IsInterior
        {
            get { return m_eClassification == Classification.Interior; }
        }

        public bool Ignore { get; set; }
        #endregion

        /// <summary>
        /// Shared by all faces and incremented once per constructed face.
        /// </summary>
        private static int IDCOUNTER;

        #region Constructor
        /// <summary>
        /// Creates an empty face: no loops, no pending segments, both classifications Unknown and a
        /// default bounding box.
        /// </summary>
        public PolyFace(Polyhedron pPolyhedron, BBPlane pPlane)
        {
            this.Ignore = false;
            this.Polyhedron = pPolyhedron;

            this.ID = IDCOUNTER++;
            this.Plane = pPlane;
            this.BoundingBox = new BBBoundingBox();

            this.CoEdges = new LinkedList<LinkedList<CoEdge>>();
            m_oIntersectionAdjacencyDict = new Dictionary<Vertex, HashSet<Vertex>>();
            m_oPossibleIntersections = new HashSet<PolyFace>();

            m_eClassification = Classification.Unknown;
            m_eTentativeClassification = Classification.Unknown;
        }

        /// <summary>
        /// Creates an empty face on the same plane carrying both classification values; it serves
        /// as the companion in splitting and as the base of Clone. Subclasses override it to return
        /// their own face type. Nothing else carries over from this method, neither loops, segments
        /// nor Ignore.
        /// </summary>
        protected virtual PolyFace InitFriend(Polyhedron pPolyhedron)
        {
            return new PolyFace(pPolyhedron, Plane) { m_eClassification = m_eClassification, m_eTentativeClassification = m_eTentativeClassification };
        }

        /// <summary>
        /// Builds the copy inside pPolyhedron by cloning each co-edge loop by loop, keeping loop
        /// and co-edge order. Each clone's end vertex and edge are registered with the new face,
        /// and its start vertex is added to the polyhedron. Pending intersection segments are not
        /// copied, so the clone keeps the empty dictionary from its constructor.
        /// </summary>
        public virtual PolyFace Clone(Polyhedron pPolyhedron)
        {
            PolyFace retVal = this.InitFriend(pPolyhedron);
            retVal.Ignore = this.Ignore;
            retVal.m_eClassification = this.m_eClassification;
            retVal.m_oPossibleIntersections = new HashSet<PolyFace>(this.m_oPossibleIntersections);
            foreach (LinkedList<CoEdge> loopCE in this.CoEdges)
            {
                LinkedList<CoEdge> loop = new LinkedList<CoEdge>();
                foreach (CoEdge ce in loopCE)
                {
                    CoEdge newCE = ce.Clone(pPolyhedron);
                    newCE.End.AddAdjacentFace(pPolyhedron, retVal);
                    newCE.Edge.AddAdjacentFace(newCE, retVal);
                    loop.AddLast(newCE);
                    pPolyhedron.AddVertex(newCE.Start);
                }
                retVal.CoEdges.AddLast(loop);
            }
            return retVal;
        }

        #endregion


        /// <summary>
        /// Copies the list of possible intersecting faces.
        /// </summary>
        /// <param name="pFace"></param>
        public void CopyPossibleIntersectingFaces(PolyFace pFace)
        {
            // Merges rather than replaces: existing entries stay and duplicates collapse in the
            // set.
            foreach (var onblink in pFace.m_oPossibleIntersections)
            {
                m_oPossibleIntersections.Add(onblink);
            }
        }




        /// <summary>
        /// Clears the classification of a face.
        /// </summary>
        public void ClearClassification()
        {
            // Only the flags are reset; a face reversed by an earlier Interior classification
            // keeps its reversed plane and loops.
            this.m_eClassification = Classification.Unknown;
            this.m_eTentativeClassification = Classification.Unknown;
        }


        /// <summary>
        /// Classifies a face using the supplied PolyFace Classification.
        /// Automatically reverses the face if the classification is set to interior.
        /// </summary>
        /// <param name="pClassification"></param>
        public void Classify(PolyFace.Classification pClassification)
        {
            // The first real classification wins, and later calls are ignored until
            // ClearClassification. Interior flips the plane and every loop, so calling this twice
            // with Interior still reverses only once.
            if (this.m_eClassification != PolyFace.Classification.Unknown) return;
            this.m_eClassification = pClassification;
            if (this.m_eClassification == Classification.Interior) this.Reverse();
        }


        public void TentativeClassify(Classification pClassification)
        {
            // Overwrites any earlier tentative value and leaves the committed classification
            // alone.
            this.m_eTentativeClassification = pClassification;
        }

        public void ClearTentativeClassification()
        {
            this.m_eTentativeClassification = Classification.Unknown;
        }

        public void ApplyTentativeClassification()
        {
            // Commits the tentative value only while the face is unclassified and a tentative
            // value exists; Classify then applies the Interior reversal.
            if (!this.IsClassified && this.m_eTentativeClassification != Classification.Unknown) Classify(m_eTentativeClassification);
        }

        /// <summary>
        /// Reverses the edges and the plane normal, reversing the classification of the face.
        /// </summary>
        public void Reverse()
        {
            // Both halves are needed together: reversing only one would invert the relation
            // between loop winding and normal that the containment tests rely on.
            this.ReversePlane();
            this.ReverseLoops();
        }


        /// <summary>
        /// Flips only the plane and leaves the loop winding as it is; Reverse is the call that
        /// keeps the two in step.
        /// </summary>
        internal void ReversePlane()
        {
            this.Plane = -this.Plane;
        }

        /// <summary>
        /// Adds a coedge to this face.
        /// </summary>
        /// <param name="pEdge">Co-Edge to be added.</param>
        internal void AddAdjacentEdge(CoEdge pEdge)
        {
            // Appends to the last loop, creating the first loop if none exists. Unlike AddLoop, no
            // vertex or edge adjacency is registered here.
            if (CoEdges.Count == 0) CoEdges.AddLast(new LinkedList<CoEdge>());
            CoEdges.Last.Value.AddLast(pEdge);
        }



        #region Utility Methods
        public override string ToString()
        {
            // Produces text such as 5[E]: <plane> #E:3{0,1,2,} with one count and brace group of
            // start-vertex indices per loop. An unclassified face shows the first letter of its
            // tentative value followed by ?, for example U? or I?.
            string retVal = ID + "[";
            if (IsClassified)
            {
                retVal += m_eClassification.ToString().Substring(0, 1);
            }
            else
            {
                retVal += m_eTentativeClassification.ToString().Substring(0, 1) + "?";
            }
            retVal += "]: " + Plane.ToString() + " #E:";
            foreach (LinkedList<CoEdge> loop in CoEdges)
            {
                retVal += loop.Count + "{";
                foreach (CoEdge ce in loop)
                {
                    retVal += ce.Start.Index + ",";
                }
                retVal = retVal + "} ";
            }
            return retVal;
        }

        /// <summary>
        /// Only the first co-edge starting at pStart, in loop order, is compared against pEnd; the
        /// result is that co-edge or null.
        /// </summary>
        public CoEdge FindCoEdge(Vertex pStart, Vertex pEnd)
        {
            PolyFace.EdgeIterator ei = this.GetEdgeIteratorFrom(pStart);
            if (ei == null) return null;
            if (ei.Current.End == pEnd) return ei.Current;
            return null;
        }

        /// <summary>
        /// Scans loops in order and returns an iterator on the first co-edge whose edge is pEdge,
        /// with that node as terminator; null if none matches.
        /// </summary>
        public EdgeIterator GetEdgeIteratorFrom(Edge pEdge)
        {
            for(LinkedListNode<LinkedList<CoEdge>> loopNode = CoEdges.First; loopNode != null; loopNode = loopNode.Next)
            {
                for(LinkedListNode<CoEdge> ceNode = loopNode.Value.First; ceNode != null; ceNode = ceNode.Next)
                {
                    if(ceNode.Value.Edge == pEdge)
                    {
                        return new EdgeIterator(ceNode, this);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan, keyed on the co-edge's start vertex.
        /// </summary>
        public EdgeIterator GetEdgeIteratorFrom(Vertex pStartVertex)
        {
            for (LinkedListNode<LinkedList<CoEdge>> loopNode = CoEdges.First; loopNode != null; loopNode = loopNode.Next)
            {
                for (LinkedListNode<CoEdge> ceNode = loopNode.Value.First; ceNode != null; ceNode = ceNode.Next)
                {
                    if (ceNode.Value.Start == pStartVertex)
                    {
                        return new EdgeIterator(ceNode, this);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Restricts the start-vertex scan to the loop that is pLoop by reference; null if pLoop is
        /// not one of this face's loops or has no co-edge starting at the vertex.
        /// </summary>
        public EdgeIterator GetEdgeIteratorFromOnLoop(Vertex pStartVertex, LinkedList<CoEdge> pLoop)
        {
            for (LinkedListNode<LinkedList<CoEdge>> loopNode = CoEdges.First; loopNode != null; loopNode = loopNode.Next)
            {
                LinkedList<CoEdge> loop = loopNode.Value;
                if (loop == pLoop)
                {
                    for (LinkedListNode<CoEdge> ceNode = loop.First; ceNode != null; ceNode = ceNode.Next)
                    {
                        if (ceNode.Value.Start == pStartVertex)
                        {
                            return new EdgeIterator(ceNode, this);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first co-edge ending at the vertex, that is, the co-edge that leads into it.
        /// </summary>
        public EdgeIterator GetEdgeIteratorBefore(Vertex pStartVertex)
        {
            for (LinkedListNode<LinkedList<CoEdge>> loopNode = CoEdges.First; loopNode != null; loopNode = loopNode.Next)
            {
                for (LinkedListNode<CoEdge> ceNode = loopNode.Value.First; ceNode != null; ceNode = ceNode.Next)
                {
                    if (ceNode.Value.End == pStartVertex)
                    {
                        return new EdgeIterator(ceNode, this);
                    }
                }
            }
            return null;
        }

        public BBVector3 GetCenter()
        {
            // Plain average of every loop's start vertices, holes included, not an area centroid;
            // a vertex used in two loops counts twice. For a square with corners (0,0), (1,0),
            // (1,1) and (0,1) the result is (0.5,0.5).
            BBVector3 retSum = BBVector3.Zero;
            int count = 0;
            foreach(LinkedList<CoEdge> loop in CoEdges)
            {
                foreach(CoEdge ce in loop)
                {
                    retSum += ce.Start.Position;
                    count++;
                }
            }
            return retSum / count;
        }


        /// <summary>
        /// Matches by vertex Index rather than by reference, across all loops.
        /// </summary>
        internal bool ContainsVertex(int pIndex)
        {
            foreach (LinkedList<CoEdge> loop in CoEdges)
            {
                foreach (CoEdge ce in loop)
                {
                    if (ce.Start.Index == pIndex) return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The box spans each start vertex both after MoveVerticesIntoPlane and after
        /// ResetPosition, so it encloses both positions, and it then grows by pEpsilon on every
        /// axis. For a vertex projected to z = 0.01 and reset to z = 0 with pEpsilon 0.001, the z
        /// range becomes -0.001 to 0.011.
        /// </summary>
        internal void ComputeBoundingBox(double pEpsilon)
        {
            BBVector3 min = BBVector3.MaxValue;
            BBVector3 max = BBVector3.MinValue;

            // Every vertex is projected before any is measured, and each is reset right after
            // being measured, so the face's vertices end in their reset positions.
            MoveVerticesIntoPlane();

            foreach (LinkedList<CoEdge> loop in CoEdges)
            {
                foreach (CoEdge ce in loop)
                {
                    min = BBVector3.Minimize(min, ce.Start.Position);
                    max = BBVector3.Maximize(max, ce.Start.Position);
                    ce.Start.ResetPosition();
                    min = BBVector3.Minimize(min, ce.Start.Position);
                    max = BBVector3.Maximize(max, ce.Start.Position);
                }
            }

            var Epsilon = new BBVector3(pEpsilon, pEpsilon, pEpsilon);
            BoundingBox = new BBBoundingBox(min - Epsilon, max + Epsilon);

        }

        #endregion



        /// <summary>
        /// True if the direction pVector from pRootVertex lies inside the corner of any loop at
        /// that vertex.
        /// </summary>
        internal bool SplitsAreaEnclosingEdgePair(Vertex pRootVertex, BBVector3 pVector)
        {
            foreach(var loop in CoEdges)
            {
                if (SplitsAreaEnclosingEdgePair(pRootVertex, pVector, loop)) return true;
            }
            return false;
        }

        /// <summary>
        /// For each co-edge starting at pRootVertex, tests with BBVector3.VectorIsBetween whether
        /// pVector lies between the outgoing co-edge vector and the reversed incoming one, turning
        /// around Plane.Normal. pIncludeBoundaries decides whether lying exactly along either side
        /// counts. A vertex the loop passes twice has each of its corners tested.
        /// </summary>
        internal bool SplitsAreaEnclosingEdgePair(Vertex pRootVertex, BBVector3 pVector, LinkedList<CoEdge> pLoop, bool pIncludeBoundaries = false)
        {
            // Seeded with the last co-edge so the first co-edge's incoming neighbour is the one
            // that closes the loop; the loop must be non-empty.
            CoEdge prevCE = pLoop.Last.Value;
            foreach (CoEdge ce in pLoop)
            {
                if (ce.Start == pRootVertex)
                {
                    // Zero-length co-edges are skipped because their direction defines no corner
                    // side.
                    if (ce.Vector.Length() > 0 && BBVector3.VectorIsBetween(pVector, ce.Vector, -prevCE.Vector, this.Plane.Normal, pIncludeBoundaries))
                    {
                        return true;
                    }
                }
                prevCE = ce;
            }
            return false;
        }


        

        /// <summary>
        /// Add an intersection segment to this face, representing an edge
        /// outside the face to attempt to connect.
        /// </summary>
        /// <param name="pStart">Start of the edge outside the face.</param>
        /// <param name="pEnd">End of the edge outside the face.</param>
        internal void AddIntersectionSegment(Vertex pStart, Vertex pEnd)
        {
            // Degenerate segments are ignored, and so are segments that already are an edge of
            // this face, since cutting along an existing boundary splits nothing. Only the pStart
            // to pEnd direction is stored, and repeated segments collapse in the end-vertex set.
            if (pStart == pEnd) return;
            if (ContainsEdges(this.Polyhedron.GetEdge(pStart, pEnd))) return;
            HashSet<Vertex> endSet;
            if (!m_oIntersectionAdjacencyDict.TryGetValue(pStart, out endSet))
            {
                endSet = new HashSet<Vertex>();
                m_oIntersectionAdjacencyDict.Add(pStart, endSet);
            }
            endSet.Add(pEnd);
        }

        /// <summary>
        /// Edges are compared by reference across all loops.
        /// </summary>
        private bool ContainsEdges(Edge pEdge)
        {
            foreach(LinkedList<CoEdge> loop in CoEdges)
            {
                foreach(CoEdge ce in loop)
                {
                    if (ce.Edge == pEdge) return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Computes the re-orientation of a set of coplanar faces using their summed plane normals and distances.
        /// Re-orients each face's plane normal to ensure that each face has an angle of less than pi/2 with the summed plane normal.
        /// </summary>
        /// <param name="pFaceCluster">Set of faces to be re-oriented.</param>
        internal static void SetToAveragePlane(HashSet<PolyFace> pFaceCluster)
        {
            // Each normal is added or subtracted by its sign against the running sum, so
            // opposite-facing faces reinforce instead of cancelling, and the distance takes the
            // same sign. Normals (0,0,1) d 2 and (0,0,-1) d -2 sum to (0,0,2) d 4 and average to
            // (0,0,1) d 2; the second face then receives (0,0,-1) d -2. The average is not
            // renormalised, so its length falls below one when the normals differ in direction.
            BBVector3 finalNormal = BBVector3.Zero;
            double finalDistance = 0;
            foreach (var face in pFaceCluster)
            {
                // The first face is compared with a zero sum, gives a dot of 0 and is added as it
                // is.
                if (BBVector3.Dot(finalNormal, face.Plane.Normal) >= 0)
                {
                    finalNormal += face.Plane.Normal;
                    finalDistance += face.Plane.Distance;
                }
                else
                {
                    finalNormal -= face.Plane.Normal;
                    finalDistance -= face.Plane.Distance;
                }
            }
            finalNormal /= pFaceCluster.Count;
            finalDistance /= pFaceCluster.Count;
            foreach (var face in pFaceCluster)
            {
                if (BBVector3.Dot(finalNormal, face.Plane.Normal) >= 0)
                {
                    face.Plane = new BBPlane(finalNormal, finalDistance);
                }
                else
                {
                    face.Plane = new BBPlane(-finalNormal, -finalDistance);
                }
            }
        }

        /// <summary>
        /// Gets the co-edge for this directed vertex pair from the polyhedron and marks this face
        /// as its parent.
        /// </summary>
        private CoEdge GetChildCoEdge(Vertex pStart, Vertex pEnd)
        {
            CoEdge retVal = this.Polyhedron.GetCoEdge(pStart, pEnd);
            retVal.SetParentFace(this);
            return retVal;
        }

        /// <summary>
        /// Hook run before splitting starts; empty here so subclasses can override it.
        /// </summary>
        protected virtual void BeginSplitAcrossIntersections()
        {
        }

        /// <summary>
        /// Hook run after splitting; it receives the companion face even when that face got no
        /// loops.
        /// </summary>
        protected virtual void EndSplitAcrossIntersections(PolyFace pInteriorFace)
        {
        }


        /// <summary>
        /// Splits a face across all recorded intersection segments.
        /// </summary>
        /// <param name="pSplitFaces">An accumulated list of faces split.</param>
        internal void SplitAcrossIntersections(HashSet<PolyFace> pSplitFaces)
        {
            // With no segments there is nothing to cut, and a classified face is final, so both
            // cases return unchanged.
            if (m_oIntersectionAdjacencyDict.Count == 0 || IsClassified) return;
            BeginSplitAcrossIntersections();

            //For each direction, look for possible splitting
            PolyFace newFace = InitFriend(this.Polyhedron);
            // Advancement is manual: loopNode moves on only when a loop yields no split, so a loop
            // that was just cut or bridged is scanned again for further segments.
            for (var loopNode = this.CoEdges.First; loopNode != null && m_oIntersectionAdjacencyDict.Count > 0;)
            {
                var splitSucceed = false;
                LinkedList<CoEdge> baseLoop = loopNode.Value;
                for (var baseNode = baseLoop.First; baseNode != null;)
                {
                    //Check if it's a possible intersection
                    var baseEdge = baseNode.Value;
                    var intersectionStart = baseEdge.Start;

                    Vertex currentEnd = null;
                    var terminating = false;
                    var terminatingOnSameBase = false;
                    // Inserting before this iterator places the chain just before baseNode, so the
                    // loop reads incoming co-edge, chain, then baseNode onward.
                    EdgeIterator cutOffLoopIter = new EdgeIterator(baseNode, this);
                    EdgeIterator terminatingEdgeIter = null;
                    HashSet<Vertex> intersectionEnds;

                    if (m_oIntersectionAdjacencyDict.TryGetValue(intersectionStart, out intersectionEnds))
                    {
                        splitSucceed = true;
                        LinkedList<CoEdge> loop = new LinkedList<CoEdge>();
                        bool isFirstTime = true;

                        //Find the next terminating end.
                        while (true)
                        {
                            // Ends are ordered by turning direction around Plane.Normal: b sorts
                            // before a when (a - s) x (b - s) points along the normal. With s at
                            // the origin, normal +Z, a = (1,0,0) and b = (0,1,0), the cross
                            // product is +Z, so b, the counter-clockwise end, is taken first.
                            var sortedIntersectionEnds = new List<Vertex>(intersectionEnds);
                            sortedIntersectionEnds.Sort((a, b) =>
                            {
                                return Math.Sign(BBVector3.Dot(Plane.Normal, BBVector3.Cross(a.Position - intersectionStart.Position, b.Position - intersectionStart.Position)));
                            });
                            currentEnd = sortedIntersectionEnds[0];
                            // A segment that is now a face edge is dropped; splitSucceed becomes
                            // false and baseNode is not advanced, so the same co-edge is tried
                            // again with the remaining ends.
                            if (ContainsEdges(this.Polyhedron.GetEdge(intersectionStart, currentEnd)))
                            {
                                intersectionEnds.Remove(currentEnd);
                                if (intersectionEnds.Count == 0)
                                {
                                    m_oIntersectionAdjacencyDict.Remove(intersectionStart);
                                }

                                splitSucceed = false;
                                break;
                            }
                            
                            // Only the first segment of a chain must point into the face at its
                            // start corner; otherwise the next base co-edge is tried.
                            if (isFirstTime)
                            {
                                if (!SplitsAreaEnclosingEdgePair(intersectionStart, currentEnd.Position - intersectionStart.Position, baseLoop))
                                {
                                    splitSucceed = false;
                                    baseNode = baseNode.Next;
                                    break;
                                }
                                isFirstTime = false;
                            }
                            

                            // The chain ends at a vertex where some co-edge starts, looked up on
                            // the base loop first; terminatingOnSameBase records which case
                            // applies.
                            terminatingEdgeIter = this.GetEdgeIteratorFromOnLoop(currentEnd, baseLoop);
                            terminatingOnSameBase = terminatingEdgeIter != null;
                            if (!terminatingOnSameBase) terminatingEdgeIter = this.GetEdgeIteratorFrom(currentEnd);
                            terminating = terminatingEdgeIter != null;

                            // The forward co-edge goes into the base loop and the reverse one to
                            // the front of loop, so loop holds the chain in reverse order, from
                            // the latest end back to the chain's start.
                            cutOffLoopIter.AddBeforeCurrent(this.GetChildCoEdge(intersectionStart, currentEnd));
                            loop.AddFirst(this.GetChildCoEdge(currentEnd, intersectionStart));
                            intersectionEnds.Remove(currentEnd);

                            // Consumed segments are removed at once, so no later step walks them
                            // again.
                            if (intersectionEnds.Count == 0) m_oIntersectionAdjacencyDict.Remove(intersectionStart);

                            intersectionStart = currentEnd;

                            // Stops when the end lies on a loop or when no segment starts there.
                            if (terminating || !m_oIntersectionAdjacencyDict.TryGetValue(intersectionStart, out intersectionEnds)) break;
                        }

                        //If the intersection section failed prematurely, try another direction
                        if (!splitSucceed) continue;

                        // The co-edges from the original baseNode up to the one starting at the
                        // chain's end move into loop, which closes as reversed chain plus that
                        // stretch of boundary. The rest of the base list, now holding the forward
                        // chain, is attached to this face again as a loop.
                        if (terminatingOnSameBase) //Terminating on the same loop, split existing loop.
                        {
                            // Read before RemoveLoop unlinks the base loop's node, whose Next
                            // would then be null.
                            loopNode = loopNode.Next;
                            this.RemoveLoop(baseLoop);
                            while (cutOffLoopIter.Current.Start != terminatingEdgeIter.Current.Start)
                            {
                                loop.AddLast(cutOffLoopIter.Current);
                                // Adjacency is removed for each moved co-edge; the co-edges left
                                // in the base list are registered again when it is reattached.
                                cutOffLoopIter.RemoveCurrentAndMoveNext(true);
                            }
                            var terminatingNode = this.AddLoop(cutOffLoopIter.List, false);
                            // If the base loop was the last one, the reattached loop is scanned
                            // next.
                            if (loopNode == null) loopNode = terminatingNode;
                            // The cut-off loop also stays on this face only while it still has
                            // segments that are not its own edges, so a later pass can keep
                            // cutting it.
                            if (this.ContainsIntersection(loop, m_oIntersectionAdjacencyDict)) this.AddLoop(loop, false);
                            newFace.AddLoop(loop, false); //Add to clone as well.
                            if (newFace.CoEdges.Contains(cutOffLoopIter.List))
                            {
                                //Remove Loops that are no longer necessary.
                                newFace.RemoveLoop(cutOffLoopIter.List);
                            }
                            // Leaves the co-edge scan; splitSucceed is true, so the outer loop
                            // continues from loopNode without advancing it again.
                            break;
                        }
                        else //Not terminating on the same loop, join intersection to a different loop. 
                        {
                            // Splices the other loop in: its co-edges from the terminating one
                            // around the ring, then the reversed chain back to the start, giving
                            // chain out, other loop, chain back. The other loop's list then leaves
                            // CoEdges; its co-edges were registered with this face as they were
                            // inserted.
                            while (terminatingEdgeIter.Current != null)
                            {
                                cutOffLoopIter.AddBeforeCurrent(terminatingEdgeIter.Current);
                                terminatingEdgeIter.MoveNext();
                            }

                            foreach (CoEdge ce in loop)
                            {
                                cutOffLoopIter.AddBeforeCurrent(ce);
                            }

                            this.CoEdges.Remove(terminatingEdgeIter.List);
                        }
                        break;
                    }
                    baseNode = baseNode.Next;
                }
                // A loop that produced no split is finished; a loop that did is scanned again.
                if (!splitSucceed) loopNode = loopNode.Next;
            }

            //For any edges not connected into the main loop, form a new loop as necessary
            while (m_oIntersectionAdjacencyDict.Count > 0)
            {
                var newLoop = new LinkedList<CoEdge>();
                var newResidualLoop = new LinkedList<CoEdge>();

                KeyValuePair<Vertex, HashSet<Vertex>> kvp = m_oIntersectionAdjacencyDict.First();
                HashSet<Vertex> adjacentVertices = kvp.Value;
                var previousVertex = kvp.Key;

                do
                {
                    var currentVertex = adjacentVertices.First();
                    newLoop.AddLast(GetChildCoEdge(previousVertex, currentVertex));
                    newResidualLoop.AddFirst(GetChildCoEdge(currentVertex, previousVertex));
                    adjacentVertices.Remove(currentVertex);
                    if (adjacentVertices.Count == 0)
                    {
                        m_oIntersectionAdjacencyDict.Remove(previousVertex);
                    }
                    previousVertex = currentVertex;
                } while (previousVertex != kvp.Key && m_oIntersectionAdjacencyDict.TryGetValue(previousVertex, out adjacentVertices));
                if (newLoop.Count >= 3)
                {
                    this.AddLoop(newLoop, true);
                    newFace.AddLoop(newResidualLoop, true);
                }
            }
            // Classification happens only when the companion received loops; Classify with
            // Interior reverses the companion's plane and loops.
            if (newFace.CoEdges.Count > 0)
            {
                this.Classify(Classification.Exterior);
                newFace.Classify(Classification.Interior);

                // The companion's box is built here and the face is handed back through
                // pSplitFaces; this method does not add it to the polyhedron.
                newFace.ComputeBoundingBox(this.Polyhedron.Context.Epsilon);

                pSplitFaces.Add(newFace);
            }

            EndSplitAcrossIntersections(newFace);
            
        }

        /// <summary>
        /// Finds a loop with the same sequence of start and end vertices, in the same order and
        /// starting at the same co-edge; a rotated copy of a loop does not match.
        /// </summary>
        private LinkedList<CoEdge> GetEquivalentList(LinkedList<CoEdge> pList)
        {
            foreach(var loop in CoEdges)
            {
                if (loop.SequenceEqual(pList, new EquivalenceComparer())) return loop;
            }
            return null;
        }

        /// <summary>
        /// Treats co-edges as equal when they join the same start and end vertices in the same
        /// direction.
        /// </summary>
        private class EquivalenceComparer : IEqualityComparer<CoEdge>
        {
            public bool Equals(CoEdge x, CoEdge y)
            {
                return x.Start == y.Start && x.End == y.End;
            }

            public int GetHashCode(CoEdge c)
            {
                // Combines the two vertex indices, so co-edges equal under Equals get equal
                // hashes.
                return c.Start.Index * 22734 + c.End.Index;
            }
        }

        /// <summary>
        /// True when a pending segment starts at one of the loop's start vertices and its edge is
        /// not already part of this loop, meaning the loop still has cutting to do; an empty
        /// dictionary gives false at once.
        /// </summary>
        private bool ContainsIntersection(LinkedList<CoEdge> pLoop, Dictionary<Vertex, HashSet<Vertex>> pIntersectionDict)
        {
            if (pIntersectionDict.Count == 0) return false;
            //If any of the CoEdges contain an intersection return true.
            foreach(CoEdge ce in pLoop)
            {
                HashSet<Vertex> endVertices;
                if (pIntersectionDict.TryGetValue(ce.Start, out endVertices))
                {
                    foreach(Vertex v in endVertices)
                    {
                        Edge whichEdgeIsIt = Polyhedron.GetEdge(ce.Start, v);
                        if (!pLoop.Any(ce2 => ce2.Edge == whichEdgeIsIt))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clones the co-edge into this face's polyhedron, registers the clone's start vertex and
        /// edge with this face, sets this face as parent and appends the clone to pNewLoop.
        /// Subclasses can override it to hook loop construction.
        /// </summary>
        protected virtual CoEdge DoAddCoedgeFromLoopClone(CoEdge pCE, LinkedList<CoEdge> pNewLoop)
        {
            //Clone the CoEdge from the loop and add it to the new loop as we go.
            var newCE = pCE.Clone(this.Polyhedron);
            newCE.Start.AddAdjacentFace(this.Polyhedron, this);
            newCE.Edge.AddAdjacentFace(newCE, this);
            newCE.SetParentFace(this);
            pNewLoop.AddLast(newCE);
            return newCE;
        }

        /// <summary>
        /// Registers the given co-edge itself, not a copy, so the object is shared with whatever
        /// list it came from.
        /// </summary>
        protected virtual void DoAddCoedgeFromLoop(CoEdge pCE)
        {
            //Add the CoEdge to the face.
            pCE.Start.AddAdjacentFace(this.Polyhedron, this);
            pCE.Edge.AddAdjacentFace(pCE, this);
            pCE.SetParentFace(this);
        }

        /// <summary>
        /// With pDoClone a new list of clones is attached and pLoop is left as it is. Without it,
        /// pLoop itself becomes the loop, so later edits through either reference affect this face.
        /// Returns the new node in CoEdges.
        /// </summary>
        public LinkedListNode<LinkedList<CoEdge>> AddLoop(LinkedList<CoEdge> pLoop, bool pDoClone = true)
        {
            if (pDoClone)
            {
                LinkedList<CoEdge> loop = new LinkedList<CoEdge>();
                foreach (CoEdge ce in pLoop)
                {
                    //Clone the CoEdge from the loop and add it to the new loop as we go.
                    var newCE = DoAddCoedgeFromLoopClone(ce, loop);
                }
                return this.CoEdges.AddLast(loop);

            }

            foreach (CoEdge ce in pLoop)
            {
                DoAddCoedgeFromLoop(ce);
            }

            return this.CoEdges.AddLast(pLoop);
        }


        /// <summary>
        /// Each co-edge is cloned and reversed, and AddFirst reverses the order, so A→B, B→C, C→A
        /// becomes A→C, C→B, B→A, the same boundary walked the other way.
        /// </summary>
        public LinkedListNode<LinkedList<CoEdge>> AddLoopReversedCloned(LinkedList<CoEdge> pLoop)
        {
            LinkedList<CoEdge> loop = new LinkedList<CoEdge>();
            foreach (CoEdge ce in pLoop)
            {
                //Clone the CoEdge from the loop and add it to the new loop as we go.
                var newCE = ce.Clone(this.Polyhedron);
                newCE.Reverse();
                newCE.Start.AddAdjacentFace(this.Polyhedron, this);
                newCE.Edge.AddAdjacentFace(newCE, this);
                newCE.SetParentFace(this);
                loop.AddFirst(newCE);
            }
            return this.CoEdges.AddLast(loop);
        }


        /// <summary>
        /// Counterpart of DoAddCoedgeFromLoop: unregisters the start vertex and the edge, then
        /// clears the parent face.
        /// </summary>
        protected virtual void DoRemoveCoedgeFromLoop(CoEdge pCE)
        {
            pCE.Start.RemoveAdjacentFace(this.Polyhedron, this);
            pCE.Edge.RemoveAdjacentFace(this, pCE);
            pCE.ClearParentFace();
        }

        /// <summary>
        /// Adjacency is removed for every co-edge before the list leaves CoEdges. The list is
        /// matched by reference and left intact, so it can be reattached elsewhere.
        /// </summary>
        public void RemoveLoop(LinkedList<CoEdge> pLoop)
        {
            foreach (CoEdge ce in pLoop)
            {
                DoRemoveCoedgeFromLoop(ce);
            }
            this.CoEdges.Remove(pLoop);
        }

        /// <summary>
        /// Rebuilds CoEdges with new list objects: each loop is walked backwards and each co-edge
        /// reversed, keeping loop order. Every FaceAdjacency on a co-edge's edge that points at
        /// this face is reinitialised with the reversed co-edge, so edge adjacency follows the new
        /// orientation. Lists held elsewhere under the old loop references are no longer part of
        /// CoEdges.
        /// </summary>
        public void ReverseLoops()
        {
            LinkedList<LinkedList<CoEdge>> oldLoops = this.CoEdges;
            this.CoEdges = new LinkedList<LinkedList<CoEdge>>();
            foreach (LinkedList<CoEdge> oldLoop in oldLoops)
            {
                LinkedList<CoEdge> newLoop = new LinkedList<CoEdge>();
                foreach (CoEdge ce in oldLoop.Reverse())
                {
                    newLoop.AddLast(ce.Reverse());
                    foreach (FaceAdjacency fa in ce.Edge.AdjacentFaces)
                    {
                        if (fa.AdjacentFace == this)
                        {
                            fa.ReInitialize(this, newLoop.Last.Value, newLoop.Last.Value.Edge);
                        }
                    }
                }

                this.CoEdges.AddLast(newLoop);
            }
        }


        /// <summary>
        /// Depth-first through shared edges: each unclassified neighbour in the same polyhedron
        /// takes this face's classification and spreads it in turn. Propagation stops at classified
        /// faces and at faces of other polyhedra, and recursion depth grows with the length of the
        /// chain reached.
        /// </summary>
        internal void SpreadClassification()
        {
            if (!IsClassified) return;
            foreach (var loop in CoEdges)
            {
                foreach (var ce in loop)
                {
                    foreach (var fa in ce.Edge.AdjacentFaces)
                    {
                        var adjacentFace = fa.AdjacentFace;
                        if (adjacentFace != this && !adjacentFace.IsClassified && adjacentFace.Polyhedron == this.Polyhedron)
                        {
                            adjacentFace.Classify(m_eClassification);
                            adjacentFace.SpreadClassification();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Empty loops are unlinked directly. Loops of one or two co-edges enclose no area and go
        /// through RemoveLoop so their adjacency is removed. nextNode is read first because removal
        /// clears the node's links.
        /// </summary>
        internal void ClearEmptyLoops()
        {
            if (CoEdges.Count == 0) return;
            for (var loopNode = CoEdges.First; loopNode != null;)
            {
                var nextNode = loopNode.Next;
                if (loopNode.Value.Count == 0)
                {
                    CoEdges.Remove(loopNode);
                }
                else if (loopNode.Value.Count < 3)
                {
                    this.RemoveLoop(loopNode.Value);
                }
                loopNode = nextNode;
            }
        }

        /// <summary>
        /// Split or combines any loops as necessary. Two coincident vertices indicate a face is necessary.
        /// </summary>
        internal void SplitOrCombineLoops()
        {
            // Each loop is walked once with an iterator. A gap, where the previous co-edge's end
            // is not the current start, is closed by splicing in a detached chain that starts at
            // that end, or by moving co-edges out until one starts there. A repeated start vertex
            // marks a closed sub-loop, which moves into its own loop. Loops appended to CoEdges
            // during the walk are visited later by the same outer loop.
            if (CoEdges.Count == 0) return;
            var detachedLoops = new HashSet<LinkedList<CoEdge>>();
            for (var loopNode = CoEdges.First; loopNode != null; loopNode = loopNode.Next)
            {
                var iter = new EdgeIterator(loopNode.Value.First, this);
                var vertexEdgeDict = new Dictionary<Vertex, LinkedListNode<CoEdge>>();
                while (iter.Current != null)
                {
                    if (iter.CircularPrevious.Value.End != iter.Current.Start) //if not a new connection
                    {
                        var v = iter.CircularPrevious.Value.End;

                        //Join it to a detached loop.
                        var isAjoin = false;
                        foreach (var dLoop in detachedLoops)
                        {
                            // A detached chain beginning at the gap's vertex is inserted before
                            // the current co-edge to close the gap; continue then checks the same
                            // co-edge against its new predecessor.
                            if (dLoop.First.Value.Start == v) //Join together
                            {
                                foreach (var edge in dLoop)
                                {
                                    iter.AddBeforeCurrent(edge);
                                }
                                detachedLoops.Remove(dLoop);
                                isAjoin = true;
                                break;
                            }
                        }
                        if (isAjoin) continue;

                        //Otherwise, detach the loop.
                        var loopA = new LinkedList<CoEdge>();
                        // Co-edges are taken from the front until one starts at the gap's vertex.
                        // The terminator follows the current node because the old one may be
                        // removed, and the vertex map is cleared because its nodes may be gone.
                        // Whenever the collected co-edges close on themselves they become a loop
                        // of their own.
                        while (iter.Current != null)
                        {
                            iter.SetTerminatorToCurrent();
                            vertexEdgeDict.Clear();
                            if (iter.Current.Start == v) break;
                            loopA.AddLast(iter.Current);
                            // Adjacency is kept because the co-edges stay within this face.
                            iter.RemoveCurrentAndMoveNext(false);
                            if (loopA.First.Value.Start == loopA.Last.Value.End)
                            {
                                CoEdges.AddLast(loopA);
                                loopA = new LinkedList<CoEdge>();
                            }
                        }
                        // Leftover co-edges become a loop if the base list still has co-edges. If
                        // the base list was emptied, the leftover is an open chain kept aside to
                        // close a later gap.
                        if (loopA.Count > 0)
                        {
                            if (iter.List.Count != 0)
                            {
                                this.CoEdges.AddLast(loopA);
                            }
                            else
                            {
                                detachedLoops.Add(loopA);
                            }
                        }
                    }
                    else
                    {
                        LinkedListNode<CoEdge> vertexCoEdge;
                        // With no gap, the map records where each start vertex first appears; when
                        // one repeats, the co-edges from its first appearance up to the current
                        // one form a closed sub-loop. For A→B, B→C, C→B, B→D, D→A, B repeats at
                        // B→D, so B→C, C→B moves out and A→B, B→D, D→A remains.
                        if (vertexEdgeDict.TryGetValue(iter.Current.Start, out vertexCoEdge))
                        {
                            //Detach the loop
                            var loopA = new LinkedList<CoEdge>();
                            while (vertexCoEdge.Value != iter.Current)
                            {
                                loopA.AddLast(vertexCoEdge.Value);
                                var toRemove = vertexCoEdge.Next;
                                // Removed straight from the list, bypassing the iterator; the
                                // current node is never among them, and the terminator is reset to
                                // it afterwards because it may have been.
                                vertexCoEdge.List.Remove(vertexCoEdge);
                                vertexCoEdge = toRemove;
                            }
                            this.CoEdges.AddLast(loopA);
                            iter.SetTerminatorToCurrent();
                            vertexEdgeDict.Clear();
                        }
                        else
                        {
                            vertexEdgeDict.Add(iter.Current.Start, iter.CurrentNode);
                            iter.MoveNext();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Appends to pIntersections where the segment from pStart to pEnd meets each loop of the
        /// face.
        /// </summary>
        internal void IntersectWithTestEdge(Vertex pStart, Vertex pEnd, ref List<Polyhedron.CoEdgePlaneIntersection> pIntersections)
        {
            foreach(var loop in CoEdges)
            {
                IntersectLoopWithTestEdge(loop, pStart, pEnd, ref pIntersections);
            }
        }

        /// <summary>
        /// Endpoint vertices on the loop are recorded once per corner: a co-edge starting at pStart
        /// or pEnd adds a vertex hit, and the co-edge ending there is skipped so the corner is not
        /// counted twice. Other co-edges are intersected within epsilon; a hit within epsilon of a
        /// co-edge end snaps to that vertex, and otherwise the point itself is stored.
        /// </summary>
        private void IntersectLoopWithTestEdge(LinkedList<CoEdge> pLoop, Vertex pStart, Vertex pEnd, ref List<Polyhedron.CoEdgePlaneIntersection> pIntersections)
        {
            PolyFace f = this;
            BBVector3 splittingPoint;

            foreach(var ce in pLoop)
            {
                //Confim that coedge intersections are done but only once.
                if (ce.Start == pStart) //When the TestEdge and Loop intersect at a point along the coedge.
                {
                    pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(pStart, ce, f, pLoop));
                }
                else if (ce.End == pStart)//when the coedge is moving through the TestEdge
                {
                    continue;
                }
                else if (ce.Start == pEnd)
                {
                    pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(pEnd, ce, f, pLoop));
                }
                else if (ce.End == pEnd) //To avoid a double up when the CE starts on pEnd.
                {
                    continue;
                }
                else if (ce.Edge.Intersect(pStart.Position, pEnd.Position, this.Polyhedron.Context.Epsilon, out splittingPoint)) //More general case.
                {
                    if ((splittingPoint - ce.Start.Position).Length() < this.Polyhedron.Context.Epsilon)
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(ce.Start, ce, f, pLoop));
                    }
                    else if ((splittingPoint - ce.End.Position).Length() < this.Polyhedron.Context.Epsilon)
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(ce.End, ce, f, pLoop));
                    }
                    else
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(splittingPoint, ce, f, pLoop));
                    }
                }
            }
        }



        /// <summary>
        /// For a segment ending at a free position. A final entry at pEnd with no co-edge, face or
        /// loop is always appended, so the collected list always contains the endpoint.
        /// </summary>
        internal void IntersectWithTestEdge(Vertex pStart, BBVector3 pEnd, ref List<Polyhedron.CoEdgePlaneIntersection> pIntersections)
        {
            foreach (var loop in CoEdges)
            {
                IntersectLoopWithTestEdge(loop, pStart, pEnd, ref pIntersections);
            }
            pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(pEnd, null, null, null)); //Terminate the line with the end point always.
        }

        /// <summary>
        /// Like the vertex overload, except that only pStart can coincide with a loop vertex, since
        /// pEnd is a position.
        /// </summary>
        private void IntersectLoopWithTestEdge(LinkedList<CoEdge> pLoop, Vertex pStart, BBVector3 pEnd, ref List<Polyhedron.CoEdgePlaneIntersection> pIntersections)
        {
            PolyFace f = this;
            BBVector3 splittingPoint;

            foreach (var ce in pLoop)
            {
                //Confim that coedge intersections are done but only once.
                if (ce.Start == pStart) //When the TestEdge and Loop intersect at a point along the coedge.
                {
                    pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(pStart, ce, f, pLoop));
                }
                else if (ce.End == pStart)//when the coedge is moving through the TestEdge
                {
                    continue;
                }
                else if (ce.Edge.Intersect(pStart.Position, pEnd, this.Polyhedron.Context.Epsilon, out splittingPoint)) //More general case.
                {
                    if ((splittingPoint - ce.Start.Position).Length() < this.Polyhedron.Context.Epsilon)
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(ce.Start, ce, f, pLoop));
                    }
                    else if ((splittingPoint - ce.End.Position).Length() < this.Polyhedron.Context.Epsilon)
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(ce.End, ce, f, pLoop));
                    }
                    else
                    {
                        pIntersections.Add(new Polyhedron.CoEdgePlaneIntersection(splittingPoint, ce, f, pLoop));
                    }
                }
            }
        }

        internal void SplitToContinuousAreas(List<PolyFace> pFacePairs, HashSet<PolyFace> pFaceSet)
        {
            // Groups the loops with EvaluateContainment and moves every group except the one at
            // the head of containmentList into a new face. Each loop is grouped with every earlier
            // loop for which the pair gives DoNotIntersectInIn, pulling those loops out of their
            // old groups. A face with fewer than two loops is left alone.
            if (CoEdges.Count < 2) return; //If we only have one loop, don't split it.
            var loopNode = CoEdges.First;
            var nextNode = CoEdges.First.Next;
            var containmentList = new LinkedList<HashSet<LinkedList<CoEdge>>>();
            if (EvaluateContainment(loopNode.Value, nextNode.Value) == Polyhedron.FaceContainment.DoNotIntersectInIn)
            {
                var hashSet = new HashSet<LinkedList<CoEdge>>();
                hashSet.Add(loopNode.Value);
                hashSet.Add(nextNode.Value);
                containmentList.AddLast(hashSet);
            }
            else
            {
                var hashSet = new HashSet<LinkedList<CoEdge>>();
                hashSet.Add(loopNode.Value);
                containmentList.AddLast(hashSet);
                hashSet = new HashSet<LinkedList<CoEdge>>();
                hashSet.Add(nextNode.Value);
                containmentList.AddLast(hashSet);
            }



            // Each old group splits into loops joining the new group and loops that remain.
            // Remaining ones are pushed to the front, and contNodeTemp was read beforehand, so the
            // re-added groups are not visited again in this pass.
            for (loopNode = nextNode.Next; loopNode != null; loopNode = loopNode.Next)
            {
                var separatedLoops = new HashSet<LinkedList<CoEdge>>() { loopNode.Value };
                for (var containNode = containmentList.First; containNode != null;)
                {

                    var contNodeTemp = containNode.Next;
                    var loopSet = containNode.Value;
                    var remainingLoops = new HashSet<LinkedList<CoEdge>>();
                    foreach (var loop in loopSet)
                    {
                        if (EvaluateContainment(loop, loopNode.Value) == Polyhedron.FaceContainment.DoNotIntersectInIn)
                        {
                            separatedLoops.Add(loop);
                        }
                        else
                        {
                            remainingLoops.Add(loop);
                        }
                    }
                    containmentList.Remove(containNode);
                    if (remainingLoops.Count > 0) containmentList.AddFirst(remainingLoops);
                    containNode = contNodeTemp;
                }
                containmentList.AddLast(separatedLoops);
            }

            if (containmentList.Count > 1)
            {
                for (var containNode = containmentList.First.Next; containNode != null; containNode = containNode.Next)
                {
                    // Each non-empty group gets a face with the same possible intersections; its
                    // loops leave this face, are cloned into the new one, and pending segments
                    // that point into the new face move with them. The new face is added to the
                    // polyhedron and its intersection pairs are appended to pFacePairs.
                    if (containNode.Value.Count > 0)
                    {
                        PolyFace newFace = this.InitFriend(this.Polyhedron);
                        pFaceSet.Add(newFace);
                        newFace.CopyPossibleIntersectingFaces(this);
                        foreach (var loop in containNode.Value)
                        {
                            this.RemoveLoop(loop);
                            newFace.AddLoop(loop);
                            TransferIntersectionsOnLoopAsNecessaryTo(loop, newFace);
                        }
                        newFace.ComputeBoundingBox(this.Polyhedron.Context.Epsilon);
                        this.Polyhedron.AddFace(newFace, false);
                        newFace.AddPossibleIntersectingFacesToList(pFacePairs);
                    }
                }
            }
            
        }

        /// <summary>
        /// Moves segments that start on a vertex of pLoop and point into pNewFace's area, tested
        /// against pNewFace's loops; other segments stay. Empty keys are removed after the
        /// enumeration, since the dictionary cannot change while it is enumerated; editing the
        /// value sets is allowed.
        /// </summary>
        private void TransferIntersectionsOnLoopAsNecessaryTo(LinkedList<CoEdge> pLoop, PolyFace pNewFace)
        {
            var removeKeys = new HashSet<Vertex>();
            foreach (var intersection in m_oIntersectionAdjacencyDict)
            {
                if (LoopContainsVertex(pLoop, intersection.Key))
                {
                    var removeList = new HashSet<Vertex>();
                    foreach (var targetVertex in intersection.Value)
                    {
                        if (pNewFace.SplitsAreaEnclosingEdgePair(intersection.Key, targetVertex.Position - intersection.Key.Position))
                        {
                            removeList.Add(targetVertex);
                            pNewFace.AddIntersectionSegment(intersection.Key, targetVertex);
                        }
                    }
                    foreach (var targetVertex in removeList)
                    {
                        intersection.Value.Remove(targetVertex);
                    }
                    if (intersection.Value.Count == 0)
                    {
                        removeKeys.Add(intersection.Key);
                    }
                }
            }
            foreach (var key in removeKeys)
            {
                m_oIntersectionAdjacencyDict.Remove(key);
            }
        }

        /// <summary>
        /// Checks start vertices by reference; in a closed loop every vertex is some co-edge's
        /// start.
        /// </summary>
        private bool LoopContainsVertex(LinkedList<CoEdge> pLoop, Vertex pVertex)
        {
            foreach(CoEdge ce in pLoop)
            {
                if (ce.Start == pVertex) return true;
            }
            return false;
        }

        /// <summary>
        /// Casts a test edge from the first vertex of the first loop to pPosition and examines the
        /// last boundary hit before the point. A point outside the bounding box is out, and a point
        /// within epsilon of that vertex or of the last hit counts as inside. Otherwise the point
        /// is inside when the test direction enters the face at that hit.
        /// </summary>
        internal bool PointIsInFace(BBVector3 pPosition)
        {
            if (!BoundingBox.Contains(pPosition)) return false;
            var vertex = CoEdges.First.Value.First.Value.Start;
            if ((pPosition - vertex.Position).Length() < this.Polyhedron.Context.Epsilon) return true;
            var intersections = new List<Polyhedron.CoEdgePlaneIntersection>();
            // The co-edge starting at the test vertex adds an entry at the start, and this
            // overload appends pPosition last, so the list has at least two entries.
            this.IntersectWithTestEdge(vertex, pPosition, ref intersections);
            var testVector = pPosition - vertex.Position;
            Polyhedron.Sort(ref intersections, testVector);

            // After Polyhedron.Sort along testVector, the code takes the final entry as the
            // pPosition marker and the one before it as the nearest boundary hit.
            var lastInt = intersections[intersections.Count - 2];
            var finalInt = intersections[intersections.Count - 1];

            if ((lastInt.Point - finalInt.Point).Length() < this.Polyhedron.Context.Epsilon) return true;

            // The marker has no face, so this holds whenever lastInt came from a loop.
            if (lastInt.IntersectingFace != finalInt.IntersectingFace)
            {
                var dotSign = false;
                if (lastInt.IsVertexIntersection)
                {
                    dotSign = SplitsAreaEnclosingEdgePair(lastInt.Vertex, testVector);
                }
                else
                {
                    // For an edge hit, inside means the test direction lies to the left of the
                    // co-edge about the normal: co-edge +X, normal +Z and test direction +Y give a
                    // cross product of +Z, a positive dot and true.
                    dotSign = BBVector3.Dot(BBVector3.Cross(lastInt.CoEdge.Vector, testVector), this.Plane.Normal) > 0;
                }
                return dotSign;
            }
            return false;
        }

        /// <summary>
        /// Picks a start vertex on the first loop that is not on the second. It then picks an end
        /// vertex on the second loop that is not on the first and not collinear with either
        /// neighbour as seen from the start. When the second loop runs out, the start advances and
        /// the end scan restarts. Running past the end of the first loop dereferences a null node,
        /// and EvaluateContainment catches that exception.
        /// </summary>
        private void InitializeTestEdge(LinkedList<CoEdge> pFirstLoop, LinkedList<CoEdge> pSecondLoop, out Vertex pTestStart, out Vertex pTestEnd)
        {
            LinkedListNode<CoEdge> startNode = pFirstLoop.First;
            pTestStart = startNode.Value.Start;
            while (LoopContainsVertex(pSecondLoop, pTestStart))
            {
                startNode = startNode.Next;
                pTestStart = startNode.Value.Start;
            }

            LinkedListNode<CoEdge> endNode = pSecondLoop.First;
            pTestEnd = endNode.Value.Start;
            while(LoopContainsVertex(pFirstLoop, pTestEnd) || VertexHasColinearAdjacent(endNode, pTestStart))
            {
                endNode = endNode.Next;
                if (endNode == null)
                {
                    startNode = startNode.Next;
                    pTestStart = startNode.Value.Start;
                    while (LoopContainsVertex(pSecondLoop, pTestStart))
                    {
                        startNode = startNode.Next;
                        pTestStart = startNode.Value.Start;
                    }
                    endNode = pSecondLoop.First;

                }
                pTestEnd = endNode.Value.Start;
            }
        }

        /// <summary>
        /// Normalises the directions from the candidate vertex to pOtherVertex, to its next vertex
        /// and to its previous vertex, wrapping to the loop's last co-edge. An absolute dot above
        /// 0.99999, about a quarter of a degree from parallel either way, counts as collinear.
        /// </summary>
        private bool VertexHasColinearAdjacent(LinkedListNode<CoEdge> pTestVertexNode, Vertex pOtherVertex)
        {
            var v = pTestVertexNode.Value.Start;
            var ovec = BBVector3.Normalize(v.Position - pOtherVertex.Position);
            var evec = BBVector3.Normalize(v.Position - pTestVertexNode.Value.End.Position);
            var svec = BBVector3.Normalize(v.Position - (pTestVertexNode.Previous ?? pTestVertexNode.List.Last).Value.Start.Position);
            if (Math.Abs(BBVector3.Dot(ovec, evec)) > 0.99999)
            {
                return true;
            }
            return Math.Abs(BBVector3.Dot(ovec, svec)) > 0.99999;
        }

        /// <summary>
        /// Casts a test edge from the first loop to the second, intersects it with both loops and
        /// sorts the hits along it. At the first consecutive pair of hits from different loops,
        /// dotSignBefore tells whether the test direction enters the face at the earlier hit, and
        /// dotSignAfter whether the reversed direction does at the later one. Both give
        /// DoNotIntersectInIn, only the first SecondInFirst, only the second FirstInSecond.
        /// Neither, or no change of loop at all, gives DoNotIntersect.
        /// </summary>
        private Polyhedron.FaceContainment EvaluateContainment(LinkedList<CoEdge> pFirstLoop, LinkedList<CoEdge> pSecondLoop)
        {
            var intersections = new List<Polyhedron.CoEdgePlaneIntersection>();

            Vertex startTestEdge, endTestEdge;
            try
            {
                InitializeTestEdge(pFirstLoop, pSecondLoop, out startTestEdge, out endTestEdge);
            }
            catch (NullReferenceException) //Orientation of the test edge is failing. Instead just use bounding box comparison.
            {
                // Without a usable test edge, boxes around the loops' start vertices decide.
                // Contains maps to FirstInSecond. Intersects is retested the other way round and
                // maps to SecondInFirst on Contains, and every other result maps to
                // DoNotIntersect.
                BBBoundingBox firstBB = BBBoundingBox.FromPoints(pFirstLoop.Select(x => x.Start.Position));
                BBBoundingBox secondBB = BBBoundingBox.FromPoints(pSecondLoop.Select(x => x.Start.Position));
                ContainmentType contain = BBBoundingBox.Contains(firstBB, secondBB);
                switch (contain)
                {
                    case ContainmentType.Contains:
                        return Polyhedron.FaceContainment.FirstInSecond;
                    case ContainmentType.Intersects:
                        contain = BBBoundingBox.Contains(secondBB, firstBB);
                        if (contain == ContainmentType.Contains)
                        {
                            return Polyhedron.FaceContainment.SecondInFirst;
                        }
                        else
                        {
                            return Polyhedron.FaceContainment.DoNotIntersect;
                        }
                    default: //Actually, CD for either is fine, although an argument can be made for using DoNotIntersect
                        return Polyhedron.FaceContainment.DoNotIntersect;
                }
            }
            
            this.IntersectLoopWithTestEdge(pFirstLoop, startTestEdge, endTestEdge, ref intersections);
            this.IntersectLoopWithTestEdge(pSecondLoop, startTestEdge, endTestEdge, ref intersections);

            var testVector = endTestEdge.Position - startTestEdge.Position;
            Polyhedron.Sort(ref intersections, testVector);

            for (int i = 0; i < intersections.Count - 1; i++)
            {
                var b = intersections[i];
                var n = intersections[i + 1];
                if (b.IntersectingLoop != n.IntersectingLoop)
                {
                    var dotSignBefore = false;
                    if(b.IsVertexIntersection)
                    {
                        // Vertex hits use the corner test over every loop of the face at that
                        // vertex, not only the loop that was hit.
                        dotSignBefore = SplitsAreaEnclosingEdgePair(b.Vertex, testVector);
                    }
                    else
                    {
                        dotSignBefore = BBVector3.Dot(BBVector3.Cross(b.CoEdge.Vector, testVector), this.Plane.Normal) > 0;
                    }

                    var dotSignAfter = false;
                    if(n.IsVertexIntersection)
                    {
                        dotSignAfter = SplitsAreaEnclosingEdgePair(n.Vertex, -testVector); 
                    }
                    else
                    {
                        // Same cross product with the opposite sign, which is the left-side test
                        // for -testVector.
                        dotSignAfter = BBVector3.Dot(BBVector3.Cross(n.CoEdge.Vector, testVector), this.Plane.Normal) < 0;
                    }
                    if(dotSignBefore && dotSignAfter)
                    {
                        return Polyhedron.FaceContainment.DoNotIntersectInIn;
                    }
                    else if(dotSignBefore)
                    {
                        return Polyhedron.FaceContainment.SecondInFirst;
                    }
                    else if (dotSignAfter)
                    {
                        return Polyhedron.FaceContainment.FirstInSecond;
                    }
                    else
                    {
                        return Polyhedron.FaceContainment.DoNotIntersect;
                    }
                }
            }
            return Polyhedron.FaceContainment.DoNotIntersect;
        }

        /// <summary>
        /// Appends flat pairs, this face then the candidate, once per possible intersection, so
        /// entries 2k and 2k+1 form one pair.
        /// </summary>
        internal void AddPossibleIntersectingFacesToList(List<PolyFace> pFacePairs)
        {
            foreach (PolyFace pf in m_oPossibleIntersections)
            {
                pFacePairs.Add(this);
                pFacePairs.Add(pf);
            }
        }

        internal void AddPossibleIntersectingFace(PolyFace f)
        {
            m_oPossibleIntersections.Add(f);
        }

        internal void RemovePossibleIntersectingFace(PolyFace f)
        {
            m_oPossibleIntersections.Remove(f);
        }

        /// <summary>
        /// For each face sharing an edge, checks that it has a co-edge walking the edge the other
        /// way, from this co-edge's end to its start, and reverses it if not. FindCoEdge compares
        /// only the first co-edge leaving that vertex, and a neighbour sharing several edges is
        /// checked again after each reversal.
        /// </summary>
        internal void CoOrientNeighbors()
        {
            foreach(LinkedList<CoEdge> loop in CoEdges)
            {
                foreach(CoEdge ce in loop)
                {
                    foreach(FaceAdjacency fa in ce.Edge.AdjacentFaces)
                    {
                        PolyFace neighbor = fa.AdjacentFace;
                        if(neighbor != this && neighbor.FindCoEdge(ce.End, ce.Start) == null)
                        {
                            neighbor.Reverse();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects every face reachable through shared edges into pContiguousFaces, with no
        /// polyhedron filter. An explicit stack replaces recursion, so depth is not bounded by the
        /// call stack; faces already gathered or already on the stack are not pushed again.
        /// </summary>
        internal void GatherNeighbors(HashSet<PolyFace> pContiguousFaces)
        {
            //Implement an iterative approach to avoid call stack overflows.
            var pendingQueue = new Stack<PolyFace>();
            pendingQueue.Push(this);
            while (pendingQueue.Count > 0)
            {
                //Move to next stack frame.
                pendingQueue.Pop().GatherNeighborsHelper(pContiguousFaces, pendingQueue);
            }
        }

        private void GatherNeighborsHelper(HashSet<PolyFace> pContiguousFaces, Stack<PolyFace> pFacesToProcess)
        {
            if (pContiguousFaces.Contains(this)) return;
            pContiguousFaces.Add(this);

            foreach (LinkedList<CoEdge> loop in CoEdges)
            {
                foreach (CoEdge ce in loop)
                {
                    foreach (FaceAdjacency fa in ce.Edge.AdjacentFaces)
                    {
                        PolyFace possibleNeighbor = fa.AdjacentFace;
                        // Stack.Contains scans linearly, so each check costs time proportional to
                        // the stack's size.
                        if (!pContiguousFaces.Contains(possibleNeighbor) && !pFacesToProcess.Contains(possibleNeighbor))
                        {
                            pFacesToProcess.Push(possibleNeighbor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aims for a point inside the face area. It starts from the vertex average, finds the
        /// first vertex whose corner contains the direction toward that average, casts a test edge
        /// from it to the average and returns the midpoint of the first two sorted entries. If no
        /// vertex qualifies, or fewer than three entries are recorded, the average is returned
        /// unchanged.
        /// </summary>
        internal BBVector3 GetPointOnFace()
        {
            var retVal = GetCenter(); //Our best shot at the center. We are going to continually adjust this. 

            var loopNode = this.CoEdges.First; //Get the first loop in the face.
            var ceNode = loopNode.Value.First; //Get the first CE of that loop.
            var v = ceNode.Value.Start;

            while (!SplitsAreaEnclosingEdgePair(v, retVal - v.Position))
            {
                ceNode = ceNode.Next;
                if (ceNode == null)
                {
                    loopNode = loopNode.Next;
                    if (loopNode == null) return retVal; //Admit failure.
                    ceNode = loopNode.Value.First;
                }
                v = ceNode.Value.Start;
            }

            var intersections = new List<Polyhedron.CoEdgePlaneIntersection>();
            this.IntersectWithTestEdge(v, retVal, ref intersections);

            if (intersections.Count < 3) return retVal;

            var testVector = retVal - v.Position;
            Polyhedron.Sort(ref intersections, testVector);
            
            var first = intersections[0];
            var second = intersections[1];
            // A test vertex at (0,0,0) and a next sorted hit at (2,0,0) give (1,0,0).
            retVal = (first.Point + second.Point) / 2;

            return retVal;
        }

        /// <summary>
        /// Projects each loop's start vertices onto this face's plane with MoveToPlane;
        /// ResetVertexPositions is the counterpart that calls ResetPosition on the same vertices.
        /// </summary>
        internal void MoveVerticesIntoPlane()
        {
            foreach(var loop in CoEdges)
            {
                foreach(var ce in loop)
                {
                    ce.Start.MoveToPlane(this.Plane);
                }
            }
        }

        internal void ResetVertexPositions()
        {
            foreach (var loop in CoEdges)
            {
                foreach (var ce in loop)
                {
                    ce.Start.ResetPosition();
                }
            }
        }
    }
}
