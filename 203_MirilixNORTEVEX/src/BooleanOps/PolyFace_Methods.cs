/*
 * Holds a planar face of a Polyhedron as a list of co-edge loops, along with its classification,
 * the faces it may overlap in its plane, and a table of pending intersection segments.
 * AddPossibleEdgeFromIntersection collects the segments, and SplitAcrossIntersections later cuts
 * them in, keeping the outside part here and building an interior friend face.
 * SpreadClassification then carries the result to unclassified neighbours through shared edges.
 * Loops enter and leave through the DoAdd and DoRemove hooks, so vertex, edge and parent-face
 * links follow the loop contents. Other methods repair loops, move loop groups into new faces, and
 * test points by sorting a segment's crossings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Mathematics;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public partial class PolyFace
    {
        /// <summary>
        /// Pending intersection segments: the key is a start vertex and the set holds end vertices,
        /// each segment stored in one direction only. A key is removed once its set empties, so
        /// Count == 0 means nothing is left to cut in.
        /// </summary>
        protected Dictionary<Vertex, HashSet<Vertex>> m_oIntersectionAdjacencyDict;

        /// <summary>
        /// Faces this one may overlap, filled through AddPossibleIntersectingFace and read by
        /// SplitAcrossCoplanarIntersections.
        /// </summary>
        protected HashSet<PolyFace>       m_oPossibleIntersections;
        /// <summary>
        /// The final state is fixed by the first Classify call that finds Unknown. The tentative
        /// one only takes effect through ApplyTentativeClassification.
        /// </summary>
        protected Classification          m_eClassification;
        protected Classification          m_eTentativeClassification;

        private int                      m_nID;
        private Polyhedron                m_oPolyhedron;
        private BBPlane                   m_oPlane;
        private BBBoundingBox             m_oBoundingBox;
        /// <summary>
        /// Each inner list is one loop in walking order, where each co-edge's End is expected to be
        /// the next co-edge's Start; StitchAdjacentLoops repairs loops where that chain breaks.
        /// </summary>
        private LinkedList<LinkedList<CoEdge>> m_oCoEdges;
        private bool                     m_bIgnore;

        public int ID
        {
            get { return m_nID; }
            private set { m_nID = value; }
        }

        public Polyhedron Polyhedron
        {
            get { return m_oPolyhedron; }
            private set { m_oPolyhedron = value; }
        }

        public BBPlane Plane
        {
            get { return m_oPlane; }
            private set { m_oPlane = value; }
        }

        public BBBoundingBox BoundingBox
        {
            get { return m_oBoundingBox; }
            private set { m_oBoundingBox = value; }
        }

        public LinkedList<LinkedList<CoEdge>> CoEdges
        {
            get { return m_oCoEdges; }
            private set { m_oCoEdges = value; }
        }

        public bool IsClassified
        {
            get
            {
                return m_eClassification != Classification.Unknown;
            }
        }

        public bool IsExterior
        {
            get
            {
                return m_eClassification == Classification.Exterior;
            }
        }

        public bool IsInterior
        {
            get
            {
                return m_eClassification == Classification.Interior;
            }
        }

        public bool Ignore
        {
            // A plain flag that Clone copies to the copy.
            get { return m_bIgnore; }

            set
            {
                m_bIgnore = value;
            }
        }

        public PolyFace(Polyhedron pPolyhedron, BBPlane pPlane)
        {
            Ignore = false;
            
            Polyhedron = pPolyhedron;
            // Takes the next value of the static counter shared by all faces, so every face built
            // here, clones and friends included, gets a larger ID than those before it.
            ID = s_nID++;
            Plane = pPlane;
            m_oBoundingBox = new BBBoundingBox();

            CoEdges = new LinkedList<LinkedList<CoEdge>>();
            m_oIntersectionAdjacencyDict = new Dictionary<Vertex, HashSet<Vertex>>();
            m_oPossibleIntersections = new HashSet<PolyFace>();
            m_eClassification = Classification.Unknown;
            m_eTentativeClassification = Classification.Unknown;
        }

        // Factory Methods

        protected virtual PolyFace InitFriend(Polyhedron pPolyhedron)
        {
            // Builds an empty face on the same plane with this face's final and tentative states
            // but no loops or possible intersections. Because the method is virtual, an override
            // decides the concrete type of every face made by Clone, SplitAcrossIntersections and
            // RemoveIntersectionsAtPossibleInteriorTransitions.
            return new PolyFace(pPolyhedron, Plane)
            {
                m_eClassification = this.m_eClassification,
                m_eTentativeClassification = this.m_eTentativeClassification
            };
        }

        /// <summary>
        /// Copies the face into pPolyhedron. Each co-edge is cloned there, its End vertex and edge
        /// are linked to the copy, and its Start vertex is added to the polyhedron. The
        /// possible-intersection set becomes a new set holding the same face objects, not clones of
        /// them.
        /// </summary>
        public virtual PolyFace Clone(Polyhedron pPolyhedron)
        {
            PolyFace oFriend = InitFriend(pPolyhedron);

            oFriend.Ignore = this.Ignore;
            oFriend.m_eClassification = m_eClassification;
            oFriend.m_oPossibleIntersections = new HashSet<PolyFace>(m_oPossibleIntersections);

            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                LinkedList<CoEdge> oLoopFriend = new LinkedList<CoEdge>();
                foreach (CoEdge ce in oLoop)
                {
                    var ceFriend = ce.Clone(pPolyhedron);
                    // Linking only End vertices still reaches every vertex of a closed loop, since
                    // each vertex ends some co-edge.
                    ceFriend.End.AddAdjacentFace(pPolyhedron, oFriend);
                    ceFriend.Edge.AddAdjacentFace(ceFriend, oFriend);
                    oLoopFriend.AddLast(ceFriend);
                    pPolyhedron.AddVertex(ceFriend.Start);
                }
                oFriend.CoEdges.AddLast(oLoopFriend);
            }
            
            return oFriend;
        }

        public void CopyPossibleIntersectingFaces(PolyFace pFace)
        {
            // Adds pFace's possible overlaps to this face's own set; duplicates collapse.
            foreach (PolyFace oPossibleIntFace in pFace.m_oPossibleIntersections)
            {
                m_oPossibleIntersections.Add(oPossibleIntFace);
            }
        }

        // Methods

        public void ClearClassification()
        {
            // Resets both states so Classify works again, but it does not undo the Reverse that an
            // Interior classification applied.
            m_eClassification = Classification.Unknown;
            m_eTentativeClassification = Classification.Unknown;
        }

        public void Classify(Classification pClassification)
        {
            // Only the first non-Unknown state sticks. An Interior face is turned over by Reverse,
            // which negates the plane and reverses every loop.
            if (m_eClassification != Classification.Unknown)
            {
                return;
            }
            m_eClassification = pClassification;
            if (m_eClassification == Classification.Interior)
            {
                Reverse();
            }
        }

        public void TentativeClassify(Classification pClassification)
        {
            m_eTentativeClassification = pClassification;
        }

        public void ApplyTentativeClassification()
        {
            // The tentative state applies only to a face still Unknown, and only when the
            // tentative state itself is known.
            if (!IsClassified && m_eTentativeClassification != Classification.Unknown)
            {
                Classify(m_eTentativeClassification);
            }
        }

        public void Reverse()
        {
            ReversePlane();
            ReverseLoops();
        }

        internal void ReversePlane()
        {
            Plane = -Plane;
        }

        internal void AddCoEdgeToLoop(CoEdge pCoEdge)
        {
            // Appends to the last loop, creating the first loop if none exists; unlike AddLoop it
            // links no vertex, edge or parent face.
            if (CoEdges.Count == 0)
            {
                CoEdges.AddLast(new LinkedList<CoEdge>());
            }
            CoEdges.Last.Value.AddLast(pCoEdge);
        }

        public override string ToString()
        {
            // Produces text such as 5[E]: <plane> #E:3{0,1,2,} for a classified triangle, using
            // the first letter of the state. An unclassified face shows the tentative letter with
            // a question mark, U? when both states are Unknown.
            string s = ID + "[";

            if (IsClassified)
            {
                s += m_eClassification.ToString().Substring(0, 1);
            }
            else
            {
                s += m_eTentativeClassification.ToString().Substring(0, 1) + "?";
            }
            s += "]: " + Plane.ToString() + " #E:";

            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                s += oLoop.Count + "{";
                foreach (CoEdge ce in oLoop)
                {
                    s += ce.Start.Index + ",";
                }
                s+= "} ";
            }

            return s;
        }

        public CoEdge FindCoEdge(Vertex pStart, Vertex pEnd)
        {
            // Only the first co-edge, in loop order, that starts at pStart is examined; if it does
            // not end at pEnd the result is null even when another co-edge from pStart would
            // match.
            EdgeIterator oIterator = GetEdgeIteratorFrom(pStart);
            if (oIterator == null)
            {
                return null;
            }
            if (oIterator.Current.End == pEnd)
            {
                return oIterator.Current;
            }
            return null;
        }

        public EdgeIterator GetEdgeIteratorFrom(Edge pEdge)
        {
            // Each GetEdgeIterator variant scans the loops in order and returns a cursor on the
            // first matching co-edge, or null if none matches. The cursor's stopping mark is that
            // co-edge, so a walk covers its loop once.
            for (LinkedListNode<LinkedList<CoEdge>> next = m_oCoEdges.First; next != null; next = next.Next)
            {
                LinkedList<CoEdge> oLoop = next.Value;
                for (LinkedListNode<CoEdge> oNode = oLoop.First; oNode != null; oNode = oNode.Next)
                {
                    if (oNode.Value.Edge == pEdge)
                    {
                        return new EdgeIterator(oNode, this);
                    }
                }
            }
            return null;
        }

        public EdgeIterator GetEdgeIteratorFrom(Vertex pStartVertex)
        {
            for (LinkedListNode<LinkedList<CoEdge>> next = m_oCoEdges.First; next != null; next = next.Next)
            {
                LinkedList<CoEdge> oLoop = next.Value;
                for (LinkedListNode<CoEdge> oNode = oLoop.First; oNode != null; oNode = oNode.Next)
                {
                    if (oNode.Value.Start == pStartVertex)
                    {
                        return new EdgeIterator(oNode, this);
                    }
                }
            }
            return null;
        }

        public EdgeIterator GetEdgeIteratorFromOnLoop(Vertex pStartVertex, LinkedList<CoEdge> pLoop)
        {
            // Same search restricted to pLoop, compared by reference, so a list this face does not
            // hold gives null.
            for (LinkedListNode<LinkedList<CoEdge>> next = m_oCoEdges.First; next != null; next = next.Next)
            {
                LinkedList<CoEdge> oLoop = next.Value;
                if (oLoop == pLoop)
                {
                    for (LinkedListNode<CoEdge> oNode = oLoop.First; oNode != null; oNode = oNode.Next)
                    {
                        if (oNode.Value.Start == pStartVertex)
                        {
                            return new EdgeIterator(oNode, this);
                        }
                    }
                }
            }
            return null;
        }

        public EdgeIterator GetEdgeIteratorBefore(Vertex pStartVertex)
        {
            for (LinkedListNode<LinkedList<CoEdge>> next = m_oCoEdges.First; next != null; next = next.Next)
            {
                LinkedList<CoEdge> oLoop = next.Value;
                for (LinkedListNode<CoEdge> oNode = oLoop.First; oNode != null; oNode = oNode.Next)
                {
                    // Matches on End, so the cursor sits on the co-edge arriving at the vertex
                    // rather than the one leaving it.
                    if (oNode.Value.End == pStartVertex)
                    {
                        return new EdgeIterator(oNode, this);
                    }
                }
            }
            return null;
        }

        public BBVector3 GetCenter()
        {
            // Averages the Start positions of every co-edge in every loop, holes included. For a
            // triangle at (0,0,0), (2,0,0), (0,2,0) the result is (2/3, 2/3, 0). A vertex average
            // need not lie inside a non-convex face;
            // GetCenterOfFaceAlongWithConfirmationOfPointInFace refines it.
            BBVector3 oCenter = BBVector3.Zero;
            int nNumVerts = 0;
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oEdge in oLoop)
                {
                    oCenter += oEdge.Start.Position;
                    ++nNumVerts;
                }
            }
            return oCenter / nNumVerts;
        }

        internal bool HasVertexIndex(int nIndex)
        {
            // Compares vertex indices rather than vertex objects, looking only at co-edge Start
            // vertices.
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oEdge in oLoop)
                {
                    if (oEdge.Start.Index == nIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void UpdateBoundingBox(double dEpsilon)
        {
            // The extreme starting values let the first position set both corners.
            BBVector3 minPoint = BBVector3.MaxValue;
            BBVector3 maxPoint = BBVector3.MinValue;

            // The box is grown from each Start position twice: once after TransformOnPlane adjusts
            // the vertices and once after ResetPosition, so it covers both placements.
            TransformOnPlane();
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oEdge in oLoop)
                {
                    minPoint = BBVector3.Minimize(minPoint, oEdge.Start.Position);
                    maxPoint = BBVector3.Maximize(maxPoint, oEdge.Start.Position);

                    oEdge.Start.ResetPosition();
                    minPoint = BBVector3.Minimize(minPoint, oEdge.Start.Position);
                    maxPoint = BBVector3.Maximize(maxPoint, oEdge.Start.Position);
                }
            }

            // The box is then widened by dEpsilon on every side. With dEpsilon 0.01 and extremes
            // (0,0,0) and (1,1,0), it runs from (-0.01,-0.01,-0.01) to (1.01,1.01,0.01).
            var oEpsVector = new BBVector3(dEpsilon, dEpsilon, dEpsilon);
            BoundingBox = new BBBoundingBox(minPoint - oEpsVector, maxPoint + oEpsVector);
        }

        internal bool IncludesPoint(Vertex pVertex, BBVector3 pDir)
        {
            // True if any loop's corner at pVertex admits pDir.
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                if (IncludesPoint(pVertex, pDir, oLoop))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool IncludesPoint(Vertex pVertex, BBVector3 pDir, LinkedList<CoEdge> pLoop, bool pInclusive = false)
        {
            // prev starts at the loop's last co-edge so the first co-edge's predecessor wraps
            // around; pLoop must hold at least one co-edge.
            CoEdge prev = pLoop.Last.Value;
            foreach (CoEdge oEdge in pLoop)
            {
                if (oEdge.Start == pVertex)
                {
                    // pDir must lie between the co-edge's direction and the reversed direction of
                    // the co-edge before it, measured about Plane.Normal, which is the angle at
                    // that corner. Zero-length co-edges are skipped, and pInclusive is passed on
                    // for directions along either side.
                    if (oEdge.Vector.Length() > 0
                        && BBVector3.VectorIsBetween(pDir, oEdge.Vector, -prev.Vector, Plane.Normal, pInclusive))
                    {
                        return true;
                    }
                }
                prev = oEdge;
            }
            return false;
        }

        internal void AddPossibleEdgeFromIntersection(Vertex pV0, Vertex pV1)
        {
            // Records a directed pending segment from pV0 to pV1 for SplitAcrossIntersections. A
            // segment with equal ends, or one whose edge already bounds the face, is dropped;
            // repeats collapse in the set.
            if (pV0 == pV1)
            {
                return;
            }

            Edge oEdge = Polyhedron.GetEdge(pV0, pV1);

            if (ContainsEdge(oEdge))
            {
                return;
            }

            HashSet<Vertex> eAdjacentVertices;
            if (!m_oIntersectionAdjacencyDict.TryGetValue(pV0, out eAdjacentVertices))
            {
                eAdjacentVertices = new HashSet<Vertex>();
                m_oIntersectionAdjacencyDict.Add(pV0, eAdjacentVertices);
            }
            eAdjacentVertices.Add(pV1);
        }

        private bool ContainsEdge(Edge pEdge)
        {
            // Compares edges by reference across all loops.
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oCoEdge in oLoop)
                {
                    if (oCoEdge.Edge == pEdge)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // static method that makes the normals equal for an array of PolyFaces
        internal static void AdjustSameFacePlanes(HashSet<PolyFace> pPolyFaceArray)
        {
            // Sums the planes, adding each one that points along the running normal and
            // subtracting each that points against it, then divides by the count. Every face then
            // gets the average or its negation, matching its own side. Example: (0,0,1) with
            // distance 2 and (0,0,-1) with -2 sum to (0,0,2) and 4, averaging (0,0,1) and 2. The
            // second face then receives (0,0,-1) and -2. The first face always adds, since its dot
            // product with the zero vector is 0.
            BBVector3 oNewNormal = BBVector3.Zero;
            double    dNewDistance = 0;

            foreach (PolyFace face in pPolyFaceArray)
            {
                if (BBVector3.Dot(oNewNormal, face.Plane.Normal) >= 0)
                {
                    oNewNormal += face.Plane.Normal;
                    dNewDistance += face.Plane.Distance;
                }
                else
                {
                    oNewNormal -= face.Plane.Normal;
                    dNewDistance -= face.Plane.Distance;
                }
            }
            // The averaged normal is used as is; if the inputs are unit vectors that differ, it is
            // shorter than unit length.
            oNewNormal /= pPolyFaceArray.Count;
            dNewDistance /= pPolyFaceArray.Count;

            foreach (PolyFace face in pPolyFaceArray)
            {
                if (BBVector3.Dot(oNewNormal, face.Plane.Normal) >= 0)
                {
                    face.Plane = new BBPlane(oNewNormal, dNewDistance);
                }
                else
                {
                    face.Plane = new BBPlane(-oNewNormal, -dNewDistance);
                }
            }
        }

        private CoEdge InstantiateCoEdge(Vertex pV0, Vertex pV1)
        {
            // Sets only the parent face; vertex and edge links come from AddLoop or
            // EdgeIterator.AddBeforeCurrent when the co-edge enters a loop.
            CoEdge oCoEdgeNew = Polyhedron.GetCoEdge(pV0, pV1);
            oCoEdgeNew.SetParentFace(this);
            return oCoEdgeNew;
        }

        // Splitting creates a new polyface for the inside. This face keeps
        // the outside of the original polyface.
        protected virtual void BeginSplitAcrossIntersections()
        {
        }

        /// <summary>
        /// Called at the end of SplitAcrossIntersections with the interior friend, even when that
        /// friend got no loops; both hooks do nothing here.
        /// </summary>
        protected virtual void EndSplitAcrossIntersections(PolyFace pInteriorFace)
        {
        }
        
        /// <summary>
        /// Cuts the pending segments into the face in two phases. First, each loop is scanned for a
        /// co-edge whose Start has pending segments, and a chain of segments is followed until it
        /// reaches a vertex of this loop or of another loop. A chain returning to its own loop
        /// splits off a piece that goes to the interior friend. A chain reaching another loop
        /// merges that loop into this one. Second, chains touching no loop become separate loops.
        /// If the friend received any loop, this face turns Exterior, the friend Interior, and the
        /// friend joins pFacesSet.
        /// </summary>
        internal void SplitAcrossIntersections(HashSet<PolyFace> pFacesSet)
        {
            // With nothing to cut or a final state already set, the face and its pending segments
            // are left as they are.
            if (m_oIntersectionAdjacencyDict.Count == 0 || IsClassified)
            {
                return;
            }

            BeginSplitAcrossIntersections();

            PolyFace oInteriorFace = InitFriend(Polyhedron);

            LinkedListNode<LinkedList<CoEdge>> oLoopNode = CoEdges.First;
            while (oLoopNode != null && m_oIntersectionAdjacencyDict.Count > 0)
            {
                bool bIntersectionEncountered = false;
                LinkedList<CoEdge> oLoop = oLoopNode.Value;
                LinkedListNode<CoEdge> oCoEdgeNode = oLoop.First;
                while (oCoEdgeNode != null)
                {
                    CoEdge oCoEdge = oCoEdgeNode.Value;
                    Vertex oIntersectionStart = oCoEdge.Start;

                    Vertex oNext = null;
                    bool bConnected = false;
                    bool bAlreadyExistsOnLoop = false;
                    // The cursor's mark is the co-edge being examined, so co-edges inserted before
                    // it are not revisited by this cursor.
                    EdgeIterator eIterator = new EdgeIterator(oCoEdgeNode, this);
                    EdgeIterator oConnectedIterator = null;

                    HashSet<Vertex> eAdjacentVertices;
                    if (m_oIntersectionAdjacencyDict.TryGetValue(oIntersectionStart, out eAdjacentVertices))
                    {
                        bIntersectionEncountered = true;

                        LinkedList<CoEdge> oFaceNew = new LinkedList<CoEdge>();
                        bool bCheckDirection = true;

                        do
                        {
                            List<Vertex> list = new List<Vertex>(eAdjacentVertices);
                            // Orders the candidate ends by the sign of the turn between their
                            // directions from the start, about Plane.Normal, and takes the first.
                            // With two candidates less than half a turn apart, the one lying
                            // counterclockwise of the other comes first.
                            list.Sort((Vertex oFirst, Vertex oSecond) => Math.Sign(
                                BBVector3.Dot(Plane.Normal, BBVector3.Cross(oFirst.Position - oIntersectionStart.Position, oSecond.Position - oIntersectionStart.Position))));
                            oNext = list[0];

                            // A segment that already bounds the face is consumed without cutting.
                            // The chain stops and the continue below runs the scan again on the
                            // same co-edge node, so the remaining candidates at that vertex get
                            // tried.
                            if (ContainsEdge(Polyhedron.GetEdge(oIntersectionStart, oNext)))
                            {
                                eAdjacentVertices.Remove(oNext);
                                if (eAdjacentVertices.Count == 0)
                                {
                                    m_oIntersectionAdjacencyDict.Remove(oIntersectionStart);
                                }

                                // Not going somewhere new
                                bIntersectionEncountered = false;
                                break;
                            }

                            // Only the first segment of a chain is checked, and it must point into
                            // this loop's angle at the start vertex. If it does not, the node is
                            // advanced here and the continue below resumes at the next co-edge.
                            if (bCheckDirection && !IncludesPoint(oIntersectionStart, oNext.Position - oIntersectionStart.Position, oLoop))
                            {
                                // Going in bad direction, skipping
                                bIntersectionEncountered = false;
                                oCoEdgeNode = oCoEdgeNode.Next;
                                break;
                            }

                            bCheckDirection = false;

                            // bAlreadyExistsOnLoop records that the chain came back to this loop;
                            // otherwise the first loop of the face with a co-edge starting at
                            // oNext is used for stitching.
                            oConnectedIterator = GetEdgeIteratorFromOnLoop(oNext, oLoop);
                            bConnected = oConnectedIterator != null;
                            bAlreadyExistsOnLoop = bConnected;
                            if (!bConnected)
                            {
                                oConnectedIterator = GetEdgeIteratorFrom(oNext);    // Stitch into another loop
                                bConnected = oConnectedIterator != null;
                            }

                            // Split this loop into two
                            eIterator.AddBeforeCurrent(InstantiateCoEdge(oIntersectionStart, oNext));
                            // Each step inserts the forward co-edge before the examined one and
                            // puts the reversed co-edge at the front of oFaceNew. oFaceNew
                            // therefore holds the chain backwards: for S to v1 to v2 it reads v2
                            // to v1, v1 to S.
                            oFaceNew.AddFirst(InstantiateCoEdge(oNext, oIntersectionStart));

                            eAdjacentVertices.Remove(oNext);
                            if (eAdjacentVertices.Count == 0)
                            {
                                m_oIntersectionAdjacencyDict.Remove(oIntersectionStart);
                            }

                            // Prepare for next iteration
                            oIntersectionStart = oNext;
                        } while (!bConnected && m_oIntersectionAdjacencyDict.TryGetValue(oIntersectionStart, out eAdjacentVertices));

                        if (!bIntersectionEncountered)
                        {
                            continue;
                        }

                        // The chain closed on its own loop. Co-edges from the examined one up to
                        // the co-edge starting at the chain's last vertex move into oFaceNew,
                        // joining the reversed chain into a closed loop. What stays in the list is
                        // the boundary with the forward chain in place of that piece.
                        if (bAlreadyExistsOnLoop)
                        {
                            // Now stitch oFaceNew into rest of loop

                            oLoopNode = oLoopNode.Next;

                            // The scan position moved to the following loop first, because this
                            // loop leaves CoEdges here and is re-added at the end.
                            RemoveLoop(oLoop);

                            while (!(eIterator.Current.Start == oConnectedIterator.Current.Start))
                            {
                                oFaceNew.AddLast(eIterator.Current);
                                // RemoveCurrent also drops the moved co-edges' links; AddLoop
                                // below restores them for the remainder.
                                eIterator.RemoveCurrent(true);
                            }
                            
                            LinkedListNode<LinkedList<CoEdge>> oNewLoopNode = AddLoop(eIterator.List, false);
                            // If the removed loop was the last one, scanning continues with the
                            // re-added remainder, so it is checked for further pending segments.
                            if (oLoopNode == null)
                            {
                                oLoopNode = oNewLoopNode;
                            }

                            // Must use oFaceNew for this check because it will have already gone through the other loops.

                            if (CheckAreLeftoverEdges(oFaceNew, m_oIntersectionAdjacencyDict))
                            {
                                // Is a new loop and was not used to stitch to an old one.
                                AddLoop(oFaceNew, false);
                            }

                            // The friend gets oFaceNew as the same list object, uncloned; when the
                            // leftover check above succeeded, this face holds that same list too.
                            oInteriorFace.AddLoop(oFaceNew, false);
                            if (oInteriorFace.m_oCoEdges.Contains(eIterator.List))
                            {
                                oInteriorFace.RemoveLoop(eIterator.List);
                                break;
                            }

                            // Leaving the co-edge scan with bIntersectionEncountered still true
                            // keeps oLoopNode where it was set above.
                            break;
                        }
                        else
                        {
                            // Connected to another loop: splice that loop and oFaceNew into this one

                            while (oConnectedIterator.Current != null)
                            {
                                // Inserted before the examined co-edge, in order: the other loop
                                // walked once round from its co-edge starting at oNext, then the
                                // reversed chain back to the start vertex. With the forward chain
                                // already in place, this loop now runs out along the chain, round
                                // the other loop, back along the chain and on, joining the two.
                                // AddBeforeCurrent links each co-edge to this face.
                                eIterator.AddBeforeCurrent(oConnectedIterator.Current);
                                oConnectedIterator.MoveNext();
                            }

                            foreach (CoEdge oEdge in oFaceNew)
                            {
                                eIterator.AddBeforeCurrent(oEdge);
                            }
                            
                            // Only the other loop's list leaves CoEdges, since its co-edges now
                            // sit in this loop. bIntersectionEncountered stays true, so this same
                            // loop is scanned again.
                            m_oCoEdges.Remove(oConnectedIterator.List);
                            break;
                        }
                    }
                    oCoEdgeNode = oCoEdgeNode.Next;
                }
                if (!bIntersectionEncountered)
                {
                    oLoopNode = oLoopNode.Next;
                }
            }

            // Second phase, for segments not reached from any loop. Each round starts at the first
            // table entry and follows one end per vertex until it gets back to the start or finds
            // no pending segment. The forward co-edges form a loop for this face, and the reversed
            // ones, built back to front, form one for the friend.
            while (m_oIntersectionAdjacencyDict.Count > 0)
            {
                LinkedList<CoEdge> oNewFace = new LinkedList<CoEdge>();
                LinkedList<CoEdge> oInteriorFaceLoop = new LinkedList<CoEdge>();

                KeyValuePair<Vertex, HashSet<Vertex>> oKVP = m_oIntersectionAdjacencyDict.First();
                HashSet<Vertex> eAdjacentVertices = oKVP.Value;
                Vertex oIntersectionStart = oKVP.Key;

                // It will assume to start with the first in the list
                do
                {
                    // HashSet order is not defined, so which end is followed is arbitrary.
                    Vertex oNext = eAdjacentVertices.First();

                    oNewFace.AddLast(InstantiateCoEdge(oIntersectionStart, oNext));
                    oInteriorFaceLoop.AddFirst(InstantiateCoEdge(oNext, oIntersectionStart));

                    // Each step consumes one segment and the first step always uses the starting
                    // entry, so every round shrinks the table and the while ends.
                    eAdjacentVertices.Remove(oNext);
                    if (eAdjacentVertices.Count == 0)
                    {
                        m_oIntersectionAdjacencyDict.Remove(oIntersectionStart);
                    }
                    oIntersectionStart = oNext;

                    // If we come back to where we started, this is the bad loop, clear and stop.
                } while (!(oIntersectionStart == oKVP.Key) &&
                         m_oIntersectionAdjacencyDict.TryGetValue(oIntersectionStart, out eAdjacentVertices));

                // Chains with fewer than three co-edges are dropped even though their segments are
                // already consumed. Kept loops are added as clones, since AddLoop clones by
                // default.
                if (oNewFace.Count >= 3)
                {
                    AddLoop(oNewFace);
                    oInteriorFace.AddLoop(oInteriorFaceLoop);
                }
            }

            if (oInteriorFace.m_oCoEdges.Count > 0)
            {
                Classify(Classification.Exterior);
                // Classify(Interior) reverses the friend's plane and loops; its bounding box is
                // built afterwards, and this face's own box is not recomputed here.
                oInteriorFace.Classify(Classification.Interior);
                oInteriorFace.UpdateBoundingBox(Polyhedron.Context.Epsilon);
                pFacesSet.Add(oInteriorFace);
            }

            EndSplitAcrossIntersections(oInteriorFace);
        }

        private bool CheckAreLeftoverEdges(LinkedList<CoEdge> oLoop, Dictionary<Vertex, HashSet<Vertex>> dict)
        {
            // True when some vertex of oLoop still has a pending segment whose edge is not one of
            // oLoop's edges; false at once for an empty table.
            if (dict.Count == 0)
            {
                return false;
            }
            foreach (CoEdge ce in oLoop)
            {
                HashSet<Vertex> oSet;
                if (dict.TryGetValue(ce.Start, out oSet))
                {
                    foreach (Vertex v in oSet)
                    {
                        Edge ev = Polyhedron.GetEdge(ce.Start, v);
                        if (!oLoop.Any(ce2 => ce2.Edge == ev))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        protected virtual CoEdge DoAddCoedgeFromLoopClone(CoEdge pCE, LinkedList<CoEdge> pNewLoop)
        {
            // Clones into this face's polyhedron, links the clone's Start vertex, edge and parent
            // face to this face, and appends it to pNewLoop; the original co-edge is untouched.
            var ceClone = pCE.Clone(Polyhedron);
            ceClone.Start.AddAdjacentFace(Polyhedron, this);
            ceClone.Edge.AddAdjacentFace(ceClone, this);
            ceClone.SetParentFace(this);
            pNewLoop.AddLast(ceClone);
            return ceClone;
        }

        protected virtual void DoAddCoedgeFromLoop(CoEdge pCE)
        {
            // AddLoop without cloning and EdgeIterator.AddBeforeCurrent both call this, so an
            // override sees every co-edge inserted those ways.
            pCE.Start.AddAdjacentFace(Polyhedron, this);
            pCE.Edge.AddAdjacentFace(pCE, this);
            pCE.SetParentFace(this);
        }

        public LinkedListNode<LinkedList<CoEdge>> AddLoop(LinkedList<CoEdge> pLoop, bool pDoClone = true)
        {
            // With pDoClone the face gets a new list of clones and the caller's list is left
            // alone. Without it, the caller's list object itself becomes the loop, so later
            // changes through that reference change the face. The return value is the new loop's
            // node in CoEdges.
            if (pDoClone)
            {
                LinkedList<CoEdge> newLoop = new LinkedList<CoEdge>();
                
                foreach (CoEdge oCoEdge in pLoop)
                {
                    DoAddCoedgeFromLoopClone(oCoEdge, newLoop);
                }
                return CoEdges.AddLast(newLoop);
            }

            foreach (CoEdge oCoEdge in pLoop)
            {
                DoAddCoedgeFromLoop(oCoEdge);
            }
            return CoEdges.AddLast(pLoop);
        }

        /// <summary>
        /// Clones, reverses each co-edge and prepends it, so the loop order is reversed too: a loop
        /// a→b, b→c, c→a yields clones of c→a, b→c, a→b reversed, placed in order a→c, c→b, b→a.
        /// </summary>
        public LinkedListNode<LinkedList<CoEdge>> AddLoopReversedCloned(LinkedList<CoEdge> pLoop)
        {
            LinkedList<CoEdge> pNewLoop = new LinkedList<CoEdge>();

            foreach (CoEdge oCoEdge in pLoop)
            {
                var ceClone = oCoEdge.Clone(Polyhedron);
                ceClone.Reverse();
                ceClone.Start.AddAdjacentFace(Polyhedron, this);
                ceClone.Edge.AddAdjacentFace(ceClone, this);
                ceClone.SetParentFace(this);
                pNewLoop.AddFirst(ceClone);
            }
            return CoEdges.AddLast(pNewLoop);
        }

        protected virtual void DoRemoveCoedgeFromLoop(CoEdge pCE)
        {
            // Mirror of DoAddCoedgeFromLoop: releases the Start vertex link, the edge link and the
            // parent face.
            pCE.Start.RemoveAdjacentFace(Polyhedron, this);
            pCE.Edge.RemoveAdjacentFace(this, pCE);
            pCE.ClearParentFace();
        }

        public void RemoveLoop(LinkedList<CoEdge> pLoop)
        {
            foreach (CoEdge oCoEdge in pLoop)
            {
                DoRemoveCoedgeFromLoop(oCoEdge);
            }
            // Removes the first loop in CoEdges that is this very list, compared by reference.
            CoEdges.Remove(pLoop);
        }

        public void ReverseLoops()
        {
            // Walks each loop backwards, appending what each co-edge's Reverse returns, and points
            // this face's FaceAdjacency records on that edge at the new co-edge. CoEdges gets a
            // new outer list and new loop lists, so references to the old lists no longer reach
            // the face's loops.
            LinkedList<LinkedList<CoEdge>> oOldLoops = CoEdges;
            CoEdges = new LinkedList<LinkedList<CoEdge>>();
            foreach (LinkedList<CoEdge> oLoop in oOldLoops)
            {
                LinkedList<CoEdge> oNewLoop = new LinkedList<CoEdge>();
                foreach (CoEdge oEdge in oLoop.Reverse())
                {
                    oNewLoop.AddLast(oEdge.Reverse());
                    foreach (FaceAdjacency fa in oEdge.Edge.AdjacentFaces)
                    {
                        if (fa.AdjacentFace == this)
                        {
                            fa.ReInitialize(this, oNewLoop.Last.Value, oNewLoop.Last.Value.Edge);
                        }
                    }
                }
                CoEdges.AddLast(oNewLoop);
            }
        }

        /// <summary>
        /// Flood fill: each unclassified face of the same polyhedron sharing an edge with this one
        /// takes this face's state and spreads it in turn, so a whole connected region fills. Faces
        /// already classified stop the spread. The recursion goes as deep as the longest chain of
        /// faces reached this way.
        /// </summary>
        internal void SpreadClassification()
        {
            if (!IsClassified)
            {
                return;
            }

            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oEdge in oLoop)
                {
                    foreach (FaceAdjacency oAdjacency in oEdge.Edge.AdjacentFaces)
                    {
                        PolyFace oFace = oAdjacency.AdjacentFace;
                        if (oFace != this && !oFace.IsClassified
                            && oFace.Polyhedron == this.Polyhedron)
                        {
                            // Classify(Interior) reverses the neighbour as well.
                            oFace.Classify(m_eClassification);
                            oFace.SpreadClassification();
                        }
                    }
                }
            }
        }

        internal void RemoveBadLoops()
        {
            if (CoEdges.Count == 0)
            {
                return;
            }

            // The next node is read before any removal so the walk carries on. Empty loops are
            // dropped from CoEdges directly; loops of one or two co-edges go through RemoveLoop so
            // their links are released.
            for (LinkedListNode<LinkedList<CoEdge>> next = CoEdges.First, node; next != null; next = node)
            {
                node = next.Next;
                if (next.Value.Count == 0)
                {
                    CoEdges.Remove(next);
                    continue;
                }

                if (next.Value.Count < 3)
                {
                    RemoveLoop(next.Value);
                }
            }
        }

        /// <summary>
        /// Repairs each loop, including loops appended while this runs, by walking it with a
        /// cursor. Three cases arise: a gap where the previous co-edge does not end where the
        /// current one starts, a vertex started from a second time, and an ordinary step. Cut-off
        /// pieces become loops of their own. A piece that empties its source list is held back and
        /// spliced into a later loop whose gap opens at the piece's first vertex.
        /// </summary>
        internal void StitchAdjacentLoops()
        {
            if (CoEdges.Count == 0)
            {
                return;
            }

            HashSet<LinkedList<CoEdge>> loopsPreppedForAddingFinalLoop = new HashSet<LinkedList<CoEdge>>();

            for (LinkedListNode<LinkedList<CoEdge>> oLoopNode = CoEdges.First; oLoopNode != null;
                oLoopNode = oLoopNode.Next)
            {
                EdgeIterator oCoEdgeIterator = new EdgeIterator(oLoopNode.Value.First, this);
                // Start vertex to node for co-edges passed since the walk last restarted; cleared
                // at every restart.
                Dictionary<Vertex, LinkedListNode<CoEdge>> vertexToLocationMap = new Dictionary<Vertex, LinkedListNode<CoEdge>>();
                while (oCoEdgeIterator.Current != null)
                {
                    if (oCoEdgeIterator.CircularPrevious.Value.End != oCoEdgeIterator.Current.Start)
                    {
                        Vertex oVerticesNotNeighbors = oCoEdgeIterator.CircularPrevious.Value.End;
                        bool bVertexFoundToSkipTo = false;

                        foreach (LinkedList<CoEdge> s in loopsPreppedForAddingFinalLoop)
                        {
                            // A held-back piece that starts where the gap opens is spliced in
                            // before the current co-edge, closing the gap with it.
                            if (s.First.Value.Start == oVerticesNotNeighbors)
                            {
                                foreach (CoEdge ce in s)
                                {
                                    oCoEdgeIterator.AddBeforeCurrent(ce);
                                }

                                loopsPreppedForAddingFinalLoop.Remove(s);
                                bVertexFoundToSkipTo = true;
                                break;
                            }
                        }

                        if (!bVertexFoundToSkipTo)
                        {
                            // No piece fits, so co-edges are peeled off from the current one
                            // onward, links untouched, until the co-edge starting at the gap's
                            // vertex. Each time the peeled piece closes on itself it becomes a
                            // loop.
                            LinkedList<CoEdge> oLoop = new LinkedList<CoEdge>();
                            while (oCoEdgeIterator.Current != null)
                            {
                                // Moving the mark to the current co-edge on every step lets the
                                // walk keep going round the shrinking list.
                                oCoEdgeIterator.MoveListEndToCurrent();
                                vertexToLocationMap.Clear();

                                if (oCoEdgeIterator.Current.Start == oVerticesNotNeighbors)
                                {
                                    break;
                                }

                                oLoop.AddLast(oCoEdgeIterator.Current);
                                oCoEdgeIterator.RemoveCurrent(false);

                                if (oLoop.First.Value.Start == oLoop.Last.Value.End)
                                {
                                    CoEdges.AddLast(oLoop);
                                    oLoop = new LinkedList<CoEdge>();
                                }
                            }

                            // A leftover piece becomes a loop while its source list still has
                            // co-edges; if it emptied the list, it waits for a later gap.
                            if (oLoop.Count > 0)
                            {
                                if (oCoEdgeIterator.List.Count != 0)
                                {
                                    // the list is a good cycle so we don't need to mark it to be added later
                                    CoEdges.AddLast(oLoop);
                                }
                                else
                                {
                                    loopsPreppedForAddingFinalLoop.Add(oLoop);
                                }

                            }
                        }
                    }
                    else if (vertexToLocationMap.TryGetValue(oCoEdgeIterator.Current.Start, out LinkedListNode<CoEdge> startCoedgeLocation))
                    {
                        // The current Start was seen earlier in this walk, so the co-edges from
                        // that earlier one up to the current one close a sub-loop. For a→b, b→c,
                        // c→a, a→d, d→e, e→a walked from a→b, reaching a→d cuts out a→b, b→c, c→a
                        // and leaves a→d, d→e, e→a.
                        LinkedList<CoEdge> oLoop = new LinkedList<CoEdge>();

                        // start adding the edges to the new loop
                        while (startCoedgeLocation.Value != oCoEdgeIterator.Current)
                        {
                            oLoop.AddLast(startCoedgeLocation.Value);
                            LinkedListNode<CoEdge> oNext = startCoedgeLocation.Next;
                            // Removed from the list directly, so no vertex or edge links change.
                            startCoedgeLocation.List.Remove(startCoedgeLocation);
                            startCoedgeLocation = oNext;
                        }

                        // create the new polygon
                        CoEdges.AddLast(oLoop);

                        // don't restart at the beginning. We just modified a vertex into a repeat so we want to check again.
                        oCoEdgeIterator.MoveListEndToCurrent();
                        vertexToLocationMap.Clear();
                    }
                    else
                    {
                        // Ordinary step: record where this Start was seen and advance; the walk
                        // ends when MoveNext reaches the mark and Current becomes null.
                        vertexToLocationMap.Add(oCoEdgeIterator.Current.Start, oCoEdgeIterator.CurrentNode);
                        oCoEdgeIterator.MoveNext();
                    }
                }
            }
        }

        internal void SplitAcrossIntersection(Vertex pStart, Vertex pEnd,
                                              ref List<Polyhedron.CoEdgePlaneIntersection> oIntersectionList)
        {
            // Appends to oIntersectionList, loop by loop, every place where the segment from
            // pStart to pEnd meets the face's loops.
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                SplitAcrossIntersection(oLoop, pStart, pEnd, ref oIntersectionList);
            }
        }

        private void SplitAcrossIntersection(LinkedList<CoEdge> pLoop, Vertex pStart, Vertex pEnd,
                                             ref List<Polyhedron.CoEdgePlaneIntersection> oIntersectionList)
        {
            // A co-edge starting at pStart or pEnd adds a vertex hit there. A co-edge ending at
            // either is skipped, so that endpoint is recorded from the co-edge leaving it, not
            // also from the one arriving. Any other co-edge whose edge meets the line within
            // epsilon adds a hit, snapped to its Start or End when within epsilon of it. The
            // checks run in that order, so a co-edge from pStart to pEnd adds only the pStart hit.
            foreach (CoEdge oEdge in pLoop)
            {
                if (oEdge.Start == pStart)
                {
                    oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(pStart, oEdge, this, pLoop));
                }
                else if (oEdge.End == pStart)
                {
                    continue;
                }
                else if (oEdge.Start == pEnd)
                {
                    oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(pEnd, oEdge, this, pLoop));
                }
                else if (oEdge.End == pEnd)
                {
                    continue;
                }
                else if (oEdge.Edge.IntersectionWithLine(pStart.Position, pEnd.Position,
                                                     Polyhedron.Context.Epsilon, out BBVector3 oPoint))
                {
                    BBVector3 oPointFromStart = oPoint - oEdge.Start.Position;
                    if (oPointFromStart.Length() < Polyhedron.Context.Epsilon)
                    {
                        // Edge A Start is intersecting
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oEdge.Start, oEdge, this, pLoop));
                    }
                    else if ((oPoint - oEdge.End.Position).Length() < Polyhedron.Context.Epsilon)
                    {
                        // Edge A End is intersecting
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oEdge.End, oEdge, this, pLoop));
                    }
                    else
                    {
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oPoint, oEdge, this, pLoop));
                    }
                }
            }
        }

        internal void SplitAcrossIntersection(Vertex pStart, BBVector3 pEnd,
                                              ref List<Polyhedron.CoEdgePlaneIntersection> oIntersectionList)
        {
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                SplitAcrossIntersection(oLoop, pStart, pEnd, ref oIntersectionList);
            }
            // After the loops, an entry for the target point itself is added with no co-edge, face
            // or loop; IsPointInPolyFace sorts it in with the real crossings.
            oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(pEnd, null, null, null));
        }

        private void SplitAcrossIntersection(LinkedList<CoEdge> pLoop, Vertex pStart, BBVector3 pEnd,
                                             ref List<Polyhedron.CoEdgePlaneIntersection> oIntersectionList)
        {
            foreach (CoEdge oEdge in pLoop)
            {
                if (oEdge.Start == pStart)
                {
                    oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(pStart, oEdge, this, pLoop));
                }
                else if (oEdge.End == pStart)
                {
                    continue;
                }
                else if (oEdge.Edge.IntersectionWithLine(pStart.Position, pEnd,
                                                      Polyhedron.Context.Epsilon, out BBVector3 oPoint))
                {
                    BBVector3 oPointFromStart = oPoint - oEdge.Start.Position;
                    if (oPointFromStart.Length() < Polyhedron.Context.Epsilon)
                    {
                        // Edge A Start is intersecting
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oEdge.Start, oEdge, this, pLoop));
                    }
                    else if ((oPoint - oEdge.End.Position).Length() < Polyhedron.Context.Epsilon)
                    {
                        // Edge A End is intersecting
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oEdge.End, oEdge, this, pLoop));
                    }
                    else
                    {
                        oIntersectionList.Add(new Polyhedron.CoEdgePlaneIntersection(oPoint, oEdge, this, pLoop));
                    }
                }
            }
        }
        
        internal void RemoveIntersectionsAtPossibleInteriorTransitions(List<PolyFace> pFacesList, HashSet<PolyFace> pNewFacesList)
        {
            // Groups the loops with AreLoopsInExteriorOfEachOther and moves every group but one
            // into a new face; faces with fewer than two loops are left alone. Two loops share a
            // group when the test returns DoNotIntersectInIn. Each new face clones its loops,
            // copies this face's possible overlaps, takes over the pending segments leaving its
            // loops into it, joins the polyhedron and pNewFacesList, and appends its overlap pairs
            // to pFacesList.
            if (CoEdges.Count < 2)
            {
                return;
            }

            LinkedListNode<LinkedList<CoEdge>> oLoop1 = CoEdges.First;
            LinkedListNode<LinkedList<CoEdge>> oLoop2 = CoEdges.First.Next;

            LinkedList<HashSet<LinkedList<CoEdge>>> loopsThatAreStillGood = new LinkedList<HashSet<LinkedList<CoEdge>>>();

            Polyhedron.FaceContainment oContainment = AreLoopsInExteriorOfEachOther(oLoop1.Value, oLoop2.Value);
            if (oContainment == Polyhedron.FaceContainment.DoNotIntersectInIn)
            {
                var bothLoopsAreGood = new HashSet<LinkedList<CoEdge>>();
                bothLoopsAreGood.Add(oLoop1.Value);
                bothLoopsAreGood.Add(oLoop2.Value);
                loopsThatAreStillGood.AddLast(bothLoopsAreGood);
            }
            else
            {
                var oneLoopIsGood = new HashSet<LinkedList<CoEdge>>();
                oneLoopIsGood.Add(oLoop1.Value);
                loopsThatAreStillGood.AddLast(oneLoopIsGood);
                
                oneLoopIsGood = new HashSet<LinkedList<CoEdge>>();
                oneLoopIsGood.Add(oLoop2.Value);
                loopsThatAreStillGood.AddLast(oneLoopIsGood);
            }

            // Each further loop starts its own group and is tested against every grouped loop;
            // loops returning DoNotIntersectInIn move into its group. The rest of each old group
            // is rebuilt and put at the front, where the forward walk does not meet it again, and
            // the new group goes to the back.
            for (oLoop1 = oLoop2.Next; oLoop1 != null; oLoop1 = oLoop1.Next)
            {
                HashSet<LinkedList<CoEdge>> currentLoop = new HashSet<LinkedList<CoEdge>>() {oLoop1.Value};

                LinkedListNode<HashSet<LinkedList<CoEdge>>> followingLoopToBeTested;
                for (var nextLoopToBeTested = loopsThatAreStillGood.First;
                    nextLoopToBeTested != null;
                    nextLoopToBeTested = followingLoopToBeTested)
                {
                    followingLoopToBeTested = nextLoopToBeTested.Next;
                    var loopThatAreStillGood = nextLoopToBeTested.Value;
                    var stillGoodLoops = new HashSet<LinkedList<CoEdge>>();

                    foreach (var loop in loopThatAreStillGood)
                    {
                        // test to see if they are interacting
                        oContainment = AreLoopsInExteriorOfEachOther(loop, oLoop1.Value);
                        
                        // the loop can be merged
                        if (oContainment == Polyhedron.FaceContainment.DoNotIntersectInIn)
                        {
                            currentLoop.Add(loop);
                            continue;
                        }

                        // its still good for further comparison
                        stillGoodLoops.Add(loop);
                    }

                    loopsThatAreStillGood.Remove(nextLoopToBeTested);

                    if (stillGoodLoops.Count > 0)
                    {
                        loopsThatAreStillGood.AddFirst(stillGoodLoops);
                    }
                }

                loopsThatAreStillGood.AddLast(currentLoop);
            }

            // Starting after the first node leaves whichever group ended up at the front with this
            // face.
            for (var nextLoopToBeTested = loopsThatAreStillGood.First.Next; nextLoopToBeTested != null;
                 nextLoopToBeTested = nextLoopToBeTested.Next)
            {
                if (nextLoopToBeTested.Value.Count == 0)
                {
                    continue;
                }

                var newLoopThatIsInteriorToOldLoop = InitFriend(Polyhedron);
                pNewFacesList.Add(newLoopThatIsInteriorToOldLoop);

                newLoopThatIsInteriorToOldLoop.CopyPossibleIntersectingFaces(this);

                foreach (var newLoop in nextLoopToBeTested.Value)
                {
                    // RemoveLoop releases the original co-edges' links before AddLoop clones them
                    // into the new face.
                    RemoveLoop(newLoop);
                    newLoopThatIsInteriorToOldLoop.AddLoop(newLoop, true);

                    this.BreakAcrossIntersectionToNewFace(newLoop, newLoopThatIsInteriorToOldLoop);
                }

                newLoopThatIsInteriorToOldLoop.UpdateBoundingBox(this.Polyhedron.Context.Epsilon);
                this.Polyhedron.AddFace(newLoopThatIsInteriorToOldLoop, false);
                newLoopThatIsInteriorToOldLoop.SplitAcrossCoplanarIntersections(pFacesList);
            }
        }

        private void BreakAcrossIntersectionToNewFace(LinkedList<CoEdge> pNewLoop, PolyFace pNewFace)
        {
            // Moves to pNewFace each pending segment that starts on a vertex of pNewLoop and
            // points into pNewFace's angle at that vertex. AddPossibleEdgeFromIntersection there
            // still drops any whose edge already bounds pNewFace. Ends are removed from each set
            // after it has been read, and emptied keys are removed once the dictionary walk is
            // over.
            HashSet<Vertex> verticesToRemove = new HashSet<Vertex>();
            foreach (KeyValuePair<Vertex, HashSet<Vertex>> kvp in this.m_oIntersectionAdjacencyDict)
            {
                if (this.TestForVertexInEdgesAndMoveApointAcrossIfTheyAreInVertexLoop(pNewLoop, kvp.Key))
                {
                    HashSet<Vertex> verticesToBeMovedAcross = new HashSet<Vertex>();
                    foreach (Vertex oEndPoint in kvp.Value)
                    {
                        if (!pNewFace.IncludesPoint(kvp.Key, oEndPoint.Position - kvp.Key.Position))
                        {
                            continue;
                        }
                        
                        verticesToBeMovedAcross.Add(oEndPoint);
                        pNewFace.AddPossibleEdgeFromIntersection(kvp.Key, oEndPoint);
                    }

                    foreach (var vertexToBeMovedAcross in verticesToBeMovedAcross)
                    {
                        kvp.Value.Remove(vertexToBeMovedAcross);
                    }

                    if (kvp.Value.Count == 0)
                    {
                        verticesToRemove.Add(kvp.Key);
                    }
                }
            }

            foreach (var vertexToBeRemoved in verticesToRemove)
            {
                this.m_oIntersectionAdjacencyDict.Remove(vertexToBeRemoved);
            }
        }

        private bool TestForVertexInEdgesAndMoveApointAcrossIfTheyAreInVertexLoop(LinkedList<CoEdge> oLoop, Vertex vertex)
        {
            // Only reports whether some co-edge of oLoop starts at vertex; nothing is moved.
            foreach (var oCoEdge in oLoop)
            {
                if (oCoEdge.Start == vertex)
                {
                    return true;
                }
            }

            return false;
        }

        internal bool IsPointInPolyFace(BBVector3 oPoint)
        {
            // Points outside the bounding box are rejected, and a point within epsilon of the
            // first vertex of the first loop is accepted. Otherwise the segment from that vertex
            // to the point is crossed with all loops, the point itself is added as an entry, and
            // the list is sorted along that direction. The last two entries decide.
            if (!BoundingBox.Contains(oPoint))
            {
                return false;
            }

            Vertex oVertex = CoEdges.First.Value.First.Value.Start;
            BBVector3 oNormal = oPoint - oVertex.Position;
            if (oNormal.Length() < Polyhedron.Context.Epsilon)
            {
                return true;
            }

            List<Polyhedron.CoEdgePlaneIntersection> oIntersectionList =
                new List<Polyhedron.CoEdgePlaneIntersection>();
            SplitAcrossIntersection(oVertex, oPoint, ref oIntersectionList);

            BBVector3 oIntersectionDirection = oPoint - oVertex.Position;
            Polyhedron.SortCoEdgeIntersectionsListByEdgeIntersectionOrder(ref oIntersectionList, oIntersectionDirection);
            // The start vertex is the Start of a co-edge on the first loop and the target entry is
            // always added, so the list has at least two entries and Count - 2 is a valid index.
            Polyhedron.CoEdgePlaneIntersection first = oIntersectionList[oIntersectionList.Count - 2];
            Polyhedron.CoEdgePlaneIntersection end = oIntersectionList[oIntersectionList.Count - 1];
            if ((first.Point - end.Point).Length() < Polyhedron.Context.Epsilon)
            {
                return true;
            }
            
            // Equal faces here mean both entries are crossings of this face, since the target
            // entry carries no face.
            if (first.IntersectingFace == end.IntersectingFace)
            {
                return false;
            }
            
            bool bCrossingInFirst = false;
            // At a vertex hit, the segment enters when its direction lies in the angle at that
            // vertex. At an edge hit, it enters when the cross product of the co-edge's vector
            // with the direction points along Plane.Normal, that is, the direction turns
            // counterclockwise from the co-edge.
            if (first.IsVertexIntersection)
            {
                bCrossingInFirst = IncludesPoint(first.Vertex, oIntersectionDirection);
            }
            else
            {
                bCrossingInFirst = BBVector3.Dot(BBVector3.Cross(first.CoEdge.Vector,
                    oIntersectionDirection), Plane.Normal) > 0;
            }
            return bCrossingInFirst;
        }

        private void TestForStartVertex(LinkedList<CoEdge> oFirstLoop, LinkedList<CoEdge> oSecondLoop, 
            out Vertex oTestVertex, out Vertex oOtherLoopPointInTest)
        {
            // Picks oTestVertex on the first loop but not on the second. Then it picks
            // oOtherLoopPointInTest on the second loop but not on the first, such that the line to
            // oTestVertex is not nearly parallel to either co-edge at it. When the second loop
            // runs out, the first-loop vertex advances and the second loop restarts. Stepping past
            // the first loop's end reads Value of a null node, throwing the NullReferenceException
            // that AreLoopsInExteriorOfEachOther catches.
            LinkedListNode<CoEdge> oVertex1Node = oFirstLoop.First;
            oTestVertex = oVertex1Node.Value.Start;
            while (TestForVertexInEdgesAndMoveApointAcrossIfTheyAreInVertexLoop(oSecondLoop, oTestVertex))
            {
                oVertex1Node = oVertex1Node.Next;
                oTestVertex = oVertex1Node.Value.Start;
            }

            LinkedListNode<CoEdge> oVertex2Node = oSecondLoop.First;

            oOtherLoopPointInTest = oVertex2Node.Value.Start;
            while (TestForVertexInEdgesAndMoveApointAcrossIfTheyAreInVertexLoop(oFirstLoop, oOtherLoopPointInTest) 
                || ConnectingVertexIsCollinear(oVertex2Node, oTestVertex))
            {
                oVertex2Node = oVertex2Node.Next;
                if (oVertex2Node == null)
                {
                    oVertex1Node = oVertex1Node.Next;
                    oTestVertex = oVertex1Node.Value.Start;
                    while (TestForVertexInEdgesAndMoveApointAcrossIfTheyAreInVertexLoop(oSecondLoop, oTestVertex))
                    {
                        oVertex1Node = oVertex1Node.Next;
                        oTestVertex = oVertex1Node.Value.Start;
                    }

                    oVertex2Node = oSecondLoop.First;
                }
                oOtherLoopPointInTest = oVertex2Node.Value.Start;
            }
        }
        
        private bool ConnectingVertexIsCollinear(LinkedListNode<CoEdge> vertexToUse, Vertex vertexToMatch)
        {
            // Takes R, the Start of the node's co-edge, and compares the direction from
            // vertexToMatch to R with the directions from the co-edge's End to R and from the
            // previous co-edge's Start to R, wrapping to the last co-edge at the list head. An
            // absolute cosine above 0.99999, within about 0.26 degrees of parallel or
            // antiparallel, counts as collinear.
            var referenceVertex = vertexToUse.Value.Start;
            BBVector3 oVertexOnOtherFaceToReferenceVertex =
                BBVector3.Normalize(referenceVertex.Position - vertexToMatch.Position);
            BBVector3 oPrevious = BBVector3.Normalize(referenceVertex.Position - vertexToUse.Value.End.Position);
            BBVector3 oNext = BBVector3.Normalize(referenceVertex.Position -
                                                  (vertexToUse.Previous ?? vertexToUse.List.Last).Value.Start.Position);
            if (Math.Abs(BBVector3.Dot(oVertexOnOtherFaceToReferenceVertex, oPrevious)) > 0.99999)
            {
                return true;
            }
            return Math.Abs(BBVector3.Dot(oVertexOnOtherFaceToReferenceVertex, oNext)) > 0.99999;
        }

        private Polyhedron.FaceContainment AreLoopsInExteriorOfEachOther(LinkedList<CoEdge> oLoop1, 
            LinkedList<CoEdge> oLoop2)
        {
            // Crosses the segment between the chosen test vertices with both loops, sorts the hits
            // along it, and lets the first neighbouring pair of hits from different loops decide.
            // Entering at both gives DoNotIntersectInIn, only at the earlier hit SecondInFirst,
            // only at the later FirstInSecond, and at neither DoNotIntersect. DoNotIntersect is
            // also returned when every neighbouring pair comes from one loop.
            var oIntersectionList = new List<Polyhedron.CoEdgePlaneIntersection>();

            Vertex oTestVertex;
            Vertex oOtherLoopPointInTest;
            try
            {
                TestForStartVertex(oLoop1, oLoop2, 
                    out oTestVertex, out oOtherLoopPointInTest);
            }
            catch (NullReferenceException)
            {
                // With no usable vertex pair, the loops' vertex bounding boxes decide. The first
                // box containing the second gives FirstInSecond. Overlapping boxes give
                // SecondInFirst only when the second contains the first, else DoNotIntersect.
                // Disjoint boxes give DoNotIntersect.
                var oOneBoundingBox = BBBoundingBox.FromPoints(oLoop1.Select(c => c.Start.Position));
                var oTwoBoundingBox = BBBoundingBox.FromPoints(oLoop2.Select(c => c.Start.Position));
                switch (BBBoundingBox.Contains(oOneBoundingBox, oTwoBoundingBox))
                {
                    case ContainmentType.Contains: 
                        return Polyhedron.FaceContainment.FirstInSecond;
                
                    case ContainmentType.Intersects: 
                        if (BBBoundingBox.Contains(oTwoBoundingBox, oOneBoundingBox) != ContainmentType.Contains)
                        {
                            return Polyhedron.FaceContainment.DoNotIntersect;
                        }
                        return Polyhedron.FaceContainment.SecondInFirst;

                    case ContainmentType.Disjoint: 
                    default:
                        return Polyhedron.FaceContainment.DoNotIntersect;
                }
            }

            SplitAcrossIntersection(oLoop1, oTestVertex, oOtherLoopPointInTest, ref oIntersectionList);
            SplitAcrossIntersection(oLoop2, oTestVertex, oOtherLoopPointInTest, ref oIntersectionList);

            BBVector3 oIntersectionDirection = oOtherLoopPointInTest.Position - oTestVertex.Position;
            Polyhedron.SortCoEdgeIntersectionsListByEdgeIntersectionOrder(ref oIntersectionList, oIntersectionDirection);
            for (int nIndex = 0; nIndex < oIntersectionList.Count - 1; nIndex++)
            {
                Polyhedron.CoEdgePlaneIntersection first = oIntersectionList[nIndex];
                Polyhedron.CoEdgePlaneIntersection end = oIntersectionList[nIndex + 1];
                if (first.IntersectingLoop == end.IntersectingLoop)
                {
                    continue;
                }

                bool bCrossingInFirst = false;
                if (first.IsVertexIntersection)
                {
                    bCrossingInFirst = IncludesPoint(first.Vertex, oIntersectionDirection);
                }
                else
                {
                    bCrossingInFirst = BBVector3.Dot(BBVector3.Cross(first.CoEdge.Vector,
                                                                  oIntersectionDirection), Plane.Normal) > 0;
                }

                bool bCrossingInEnd = false;
                if (end.IsVertexIntersection)
                {
                    // The later hit is tested with the reversed direction and the opposite sign,
                    // so both flags look along the segment toward the other hit.
                    bCrossingInEnd = IncludesPoint(end.Vertex, -oIntersectionDirection);
                }
                else
                {
                    bCrossingInEnd = BBVector3.Dot(BBVector3.Cross(end.CoEdge.Vector,
                                                                   oIntersectionDirection), Plane.Normal) < 0;
                }

                if (bCrossingInFirst && bCrossingInEnd)
                {
                    // Both end up inside the other loop, so they must intersect on the "outside"
                    return Polyhedron.FaceContainment.DoNotIntersectInIn;
                }
                
                if (bCrossingInFirst && !bCrossingInEnd)
                {
                    return Polyhedron.FaceContainment.SecondInFirst;
                }
                
                if (!bCrossingInFirst && bCrossingInEnd)
                {
                    return Polyhedron.FaceContainment.FirstInSecond;
                }

                return Polyhedron.FaceContainment.DoNotIntersect;
            }
            return Polyhedron.FaceContainment.DoNotIntersect;
        }

        // get the possible intersecting pairs and add the two faces to the array.
        internal void SplitAcrossCoplanarIntersections(List<PolyFace> pFacesList)
        {
            // One pair per recorded face, this face first: with A and B recorded, the list grows
            // by this, A, this, B.
            foreach (PolyFace face in m_oPossibleIntersections)
            {
                pFacesList.Add(this);
                pFacesList.Add(face);
            }
        }

        internal void AddPossibleIntersectingFace(PolyFace oCoplanarFace)
        {
            m_oPossibleIntersections.Add(oCoplanarFace);
        }

        internal void RemoveFromListOfPossibleIntersectingFaces(PolyFace oFace)
        {
            m_oPossibleIntersections.Remove(oFace);
        }

        /// <summary>
        /// A neighbour across a shared edge is reversed when FindCoEdge finds no co-edge of it
        /// running from this co-edge's End to its Start, the opposite way round. Only direct
        /// neighbours are handled, and this face is never reversed.
        /// </summary>
        internal void ReverseNormalsOnPolyFaceAndAllAdjacentPolyFaces()
        {
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oEdge in oLoop)
                {
                    foreach (FaceAdjacency oAdjacency in oEdge.Edge.AdjacentFaces)
                    {
                        PolyFace oFace = oAdjacency.AdjacentFace;
                        if (oFace != this && oFace.FindCoEdge(oEdge.End, oEdge.Start) == null)
                        {
                            oFace.Reverse();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects into pFacesProcessed every face reachable from this one through shared edges,
        /// using an explicit stack instead of recursion. Faces already in the set are neither
        /// revisited nor walked through.
        /// </summary>
        internal void GatherPolyFacesForSplitAcrossCoplanarIntersections(HashSet<PolyFace> pFacesProcessed)
        {
            var oFacesToProcess = new Stack<PolyFace>();
            oFacesToProcess.Push(this);
            while (oFacesToProcess.Count > 0)
            {
                PolyFace face = oFacesToProcess.Pop();
                face.AddAllFacesThatTouchFaceToList(pFacesProcessed, oFacesToProcess);
            }
        }

        private void AddAllFacesThatTouchFaceToList(HashSet<PolyFace> pFacesAccountedFor, Stack<PolyFace> pFacesToProcess)
        {
            if (pFacesAccountedFor.Contains(this))
            {
                return;
            }

            pFacesAccountedFor.Add(this);
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oCoEdge in oLoop)
                {
                    foreach (FaceAdjacency oAdjacency in oCoEdge.Edge.AdjacentFaces)
                    {
                        PolyFace oFace = oAdjacency.AdjacentFace;
                        if (!pFacesAccountedFor.Contains(oFace) && !pFacesToProcess.Contains(oFace))
                        {
                            pFacesToProcess.Push(oFace);
                        }
                    }
                }
            }
        }

        internal BBVector3 GetCenterOfFaceAlongWithConfirmationOfPointInFace()
        {
            // Starts from the vertex average. It is returned unchanged if no loop vertex sees it
            // inside its corner angle, or if the segment from the found vertex yields fewer than
            // three entries, which with the start hit and the target entry leaves no other
            // crossing. Otherwise the entries are sorted along the segment and the midpoint of the
            // first two is returned.
            BBVector3 center = GetCenter();
            var oNextLoop = CoEdges.First;
            var oNextEdge = oNextLoop.Value.First;
            Vertex oFirstVertex = oNextEdge.Value.Start;

            while (!IncludesPoint(oFirstVertex, center - oFirstVertex.Position))
            {
                oNextEdge = oNextEdge.Next;
                if (oNextEdge == null)
                {
                    oNextLoop = oNextLoop.Next;
                    if (oNextLoop == null)
                    {
                        return center;
                    }
                    oNextEdge = oNextLoop.Value.First;
                }
                oFirstVertex = oNextEdge.Value.Start;
            }

            var intersectionList = new List<Polyhedron.CoEdgePlaneIntersection>();
            SplitAcrossIntersection(oFirstVertex, center, ref intersectionList);

            if (intersectionList.Count < 3)
            {
                return center;
            }

            BBVector3 direction = center - oFirstVertex.Position;
            Polyhedron.SortCoEdgeIntersectionsListByEdgeIntersectionOrder(ref intersectionList, direction);
            Polyhedron.CoEdgePlaneIntersection oPlaneOne = intersectionList[0];
            Polyhedron.CoEdgePlaneIntersection oPlaneTwo = intersectionList[1];

            center = (oPlaneOne.Point + oPlaneTwo.Point) / 2;
            return center;
        }

        internal void TransformOnPlane()
        {
            // Adjusts each co-edge's Start vertex to this face's plane, which reaches every vertex
            // of a closed loop. A vertex shared with other faces is moved for this plane, and
            // ResetPositions below calls ResetPosition on the same vertices.
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oCE in oLoop)
                {
                    oCE.Start.AdjustPositionForAddingToPlane(Plane);
                }
            }
        }

        internal void ResetPositions()
        {
            foreach (LinkedList<CoEdge> oLoop in CoEdges)
            {
                foreach (CoEdge oCE in oLoop)
                {
                    oCE.Start.ResetPosition();
                }
            }
        }
    }
}
