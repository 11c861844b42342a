using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
	/**
	 * Implements a radial sweep Delaunay Triangulation with edge flipping
	 */
	public class DelaunayTriangulator
	{
        #region internal_debug

		internal static bool triangulateLimit = false;
        internal static int triangulateLimitCount = 357;
        internal static bool flipToLoopEdges=true;
        public static bool ignore = true;
        internal static int ignoreSteps= 300;
        internal static bool flipRemaining=true;
        #endregion

        #region members
        /// <summary>
        /// Maps an original vertex index to a set of edges from the current triangulation.
        /// This serves as both a per-vertex edge lookup as well as a check to see if a 
        /// vertex is included in the triangulation or is a duplicate
        /// </summary>
        protected Dictionary<int,HashSet<TriangleEdge>> m_oVertexEdges;

		/// <summary>
		/// A map of Triangle Edge to a Triange Edge. Used as a duplicate edge test because 
		/// the hash set does not provide a lookup mechanism, and we need the items to not be 
		/// duplicate.
		/// </summary>
		protected Dictionary<TriangleEdge,TriangleEdge> m_oTriangleEdges;

		protected List<TriangleEdge> m_oLoopEdges;

        /// <summary>
        /// The set of non-overlapping triangles spanning the input vertex list.
        /// </summary>
        protected HashSet<Triangle> m_oTriangles;

		/// <summary>
		/// The list of input vertices.
		/// </summary>
		protected List<ITriangulationVertex> m_oVertices;

		/// <summary>
		/// The indices of the vertices in the vertex list that should be inserted into the 
		/// triangulation space.
		/// </summary>
		protected List<int> m_oIndices;

        protected bool m_bMaterialToLeft;
        /// <summary>
        /// True once constraint loops have been set.
        /// </summary>
        protected bool m_bHasConstraintLoops;
        #endregion

        #region properties

        /// <summary>
        /// The list of input vertices.
        /// </summary>
        public List<ITriangulationVertex> Vertices
        {
            get
            {
                return m_oVertices;
            }
        }

        /// <summary>
        /// The indices of the vertices in the vertex list that should be inserted into the 
        /// triangulation space.
        /// </summary>
        public List<int> Indices
        {
            get
            {
                return m_oIndices;
            }
        }

        public HashSet<Triangle> Triangles
        {
            get
            {
                return m_oTriangles;
            }
        }

        public List<TriangleEdge> LoopEdges
        {
            get
            {
                return m_oLoopEdges;
            }
        }

        public ITriangulatorDebugDrawer DebugDrawer;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mirilix.Core.BB3D.Meshing.DelaunayTriangulator"/> class.
        /// </summary>
        /// <param name="pMaterialToLeft">If true, material is to the left of the non-hole triangle edge pairs. false vice versa.</param>
        /// <param name="pPoints">A list of tessellation vertices.</param>
        /// <param name="pIndices">Optional list of indices to include in the triangulation. If not set, all should be used.</param>
        public DelaunayTriangulator(bool pMaterialToLeft, List<ITriangulationVertex> pPoints, List<int> pIndices = null)
        {
            m_oVertexEdges = new Dictionary<int, HashSet<TriangleEdge>>();
            m_oTriangleEdges = new Dictionary<TriangleEdge, TriangleEdge>(new TriangleEdgeComparer());
            m_oLoopEdges = new List<TriangleEdge>();
            m_oTriangles = new HashSet<Triangle>(new TriangleComparer());

            m_oVertices = pPoints;
            m_bMaterialToLeft = pMaterialToLeft;
            m_bHasConstraintLoops = false;

            if (pIndices == null)
            {
                m_oIndices = new List<int>(m_oVertices.Count);
                for (int x = 0; x < m_oVertices.Count; x++)
                {
                    m_oIndices.Add(x);
                    m_oVertexEdges[x] = new HashSet<TriangleEdge>();
                }
            }
            else
            {
                m_oIndices = pIndices;
                foreach (int i in m_oIndices)
                {
                    m_oVertexEdges[i] = new HashSet<TriangleEdge>();
                }
            }
        }

        #region stage_1
        /// <summary>
        /// Adds pre-existing boundary/constraint edges to the triangulator. 
        /// </summary>
        /// <param name="pConstraintLoops">Loops that should not be crossed when tessellating.</param>
        public void SetConstraintLoops(LinkedList<LinkedList<int>> pConstraintLoops)
        {
            // Each loop is closed: advanceNode wraps the last node back to the first, so the last
            // vertex joins the first. Every loop index must already be a key in m_oVertexEdges, or
            // the lookup throws.
            m_bHasConstraintLoops = true;
           for(LinkedListNode<LinkedList<int>> listnode = pConstraintLoops.First; listnode != null; listnode = listnode.Next)
            {
                for(LinkedListNode<int> node = listnode.Value.First; node != null; node = node.Next)
                {
                    LinkedListNode<int> start = node;
                    LinkedListNode<int> end = advanceNode(node);

                    // Loop edges are added to the edge map before triangulation, so triangles
                    // created later can pick up these same edge objects.
                    TriangleEdge te = new TriangleEdge(start.Value, end.Value, true);
                    m_oTriangleEdges[te] = te;
                    m_oLoopEdges.Add(te);

                    m_oVertexEdges[te.StartIndex].Add(te);
                    m_oVertexEdges[te.EndIndex].Add(te);

				}
			}        
        }
        #endregion


        /// <summary>
        /// Create a triangulation that spans the set of input vertices. Each output tessellation index
        /// corresponds to the original input vertex.
        /// </summary>
        /// <returns>A new set of indices.</returns>
        public List<int> Triangulate()
        {
            if (m_oIndices.Count < 3)
            {
                // Nothing to triangulate.
                return new List<int>();
            }

            #region Stage_1_Complete
            Triangle seedTriangle = CalculateSeedTriangle();
            if (seedTriangle == null)
            {
                return new List<int>();
            }
            OutputDebugDraw();
            #endregion

            #region Stage_2

            CreateNonoverlappingTriangleSet(seedTriangle);
            #endregion
          
            if (m_bHasConstraintLoops && flipToLoopEdges)
            {
                #region Stage_3
                AlignTrianglesWithLoopEdges();
                #endregion Stage_3
            }

            if (m_bHasConstraintLoops && ignore)
            {
				#region Stage_4.1

				IgnoreOutsideTriangles();
				#endregion Stage_4
			}

			if (flipRemaining)
			{
				#region Stage_4.2
				FlipTriangleSet();
				#endregion
			}

            List<int> output = new List<int>();
            foreach (Triangle tri in m_oTriangles)
            {
                if (!tri.Ignored)
                {
                    output.Add(tri.a);
                    output.Add(tri.b);
                    output.Add(tri.c);
                }
            }
            return output;
        }

        private void OutputDebugDraw()
        {
            if (DebugDrawer!=null)
            {
                DebugDrawer.RenderCurrentState(this);
            }
        }

        #region Stage_1
        private Triangle CalculateSeedTriangle()
        {
            #region find_closest
            // remove the first seed vertex. 
            int seedIndex = m_oIndices[m_oIndices.Count / 2];
            BBVector2 seedVector = m_oVertices[seedIndex].Position;
            m_oIndices.RemoveAt((m_oIndices.Count / 2));

            // sort the remaining by distance to the center and 
            // remove any that are too close to the center
            m_oIndices.Sort(new RadialSorter(m_oVertices, seedVector));
            int closestIndex = m_oIndices[0];
            BBVector2 closestVector = m_oVertices[closestIndex].Position;
            // Points at the same position as the seed would give a degenerate triangle, so they
            // are dropped. If only duplicates remain, null is returned.
            while (BBVector2.Equals(seedVector, closestVector))
            {
                m_oIndices.RemoveAt(0);
                if (m_oIndices.Count == 0)
                {
                    // all of these points are the same
                    return null;
                }

                closestIndex = m_oIndices[0];
                closestVector = m_oVertices[closestIndex].Position;
            }

            // remove the second closest vertex. This can't make a triangle
            m_oIndices.RemoveAt(0);
            #endregion

            #region find_smallest_circumcircle

            // Triangulate around each candidiate vertex and test the radius of the resulting 
            // circumcircle. Stop once we are 3 times past the smallest circumcircle radius 
            double minRad = double.MaxValue;
            Triangle seedTriangle = null;
            int candidateCount = 0;
            for (int x = 0; x < m_oIndices.Count; x++)
            {
                Triangle tempTri = new Triangle(seedIndex, closestIndex, m_oIndices[x], m_oVertices,null,null);
                double testMinRad = Math.Sqrt(tempTri.radiusSquared);
                if (testMinRad < minRad)
                {
                    seedTriangle = tempTri;
                    minRad = testMinRad;
                    candidateCount = x;
                }

                // test if we are well past the smallest circumcircle
                if ((m_oVertices[m_oIndices[x]].Position - seedVector).Length() > (3 * minRad))
                {
                    break;
                }
            }

            if (seedTriangle == null)
            {
                return null;
            }

            // now that we know we want this triange, we should clean up the indexing list.
            int candidateIndex = m_oIndices[candidateCount];// use the vertex index
            BBVector2 candidiateVector = m_oVertices[candidateIndex].Position;// use the vertex index
            // The chosen third vertex is removed so that stage 2 does not insert it again.
            m_oIndices.RemoveAt(candidateCount);

            // The seed triangle is built again, this time with the edge maps, so that only the
            // chosen triangle registers its edges. The candidate triangles were built with null
            // maps and leave no trace.
            return new Triangle(seedTriangle.a, seedTriangle.b, seedTriangle.c, m_oVertices, m_oTriangleEdges, m_oVertexEdges);
            #endregion
        }
        #endregion Stage_1

        #region stage_2
        private void CreateNonoverlappingTriangleSet(Triangle pSeedTriangle)
        {
            // This replaces the set built in the constructor with one that uses default equality,
            // so the TriangleComparer is no longer used from here on.
            m_oTriangles = new HashSet<Triangle>();
            m_oTriangles.Add(pSeedTriangle);

            LinkedList<int> hullIndices = new LinkedList<int>();
            hullIndices.AddLast(pSeedTriangle.a);
            hullIndices.AddLast(pSeedTriangle.b);
            hullIndices.AddLast(pSeedTriangle.c);

            OutputDebugDraw();

            // sort the indices
            m_oIndices.Sort(new RadialSorter(m_oVertices, pSeedTriangle.circumcenter));

            // add unconnected points
            int count = 0;
            foreach (int newIndex in m_oIndices)
            {
                if (triangulateLimit && count > triangulateLimitCount)
                {
                    return;
                }
                count++;

                BBVector2 newVector = m_oVertices[newIndex].Position;

                // Each new point is first tested against the edge that closes the hull ring, from
                // last back to first. The nodes wrap, so the hull is walked as a cycle.
                LinkedListNode<int> first = retreatNode(hullIndices.First);
                LinkedListNode<int> second = hullIndices.First;
                LinkedListNode<int> visibleFirst = first;
                if (HullEdgeIsVisible(first.Value, second.Value, newIndex))
                {
                    // This will be a duplicate, needs to be added
                    m_oTriangles.Add(new Triangle(first.Value, second.Value, newIndex, m_oVertices, m_oTriangleEdges, m_oVertexEdges));

                    // reverse the list to remove old connections:
                    while (HullEdgeIsVisible(retreatNode(first).Value, first.Value, newIndex))
                    {
                        m_oTriangles.Add(new Triangle(retreatNode(first).Value, first.Value, newIndex, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                        first = retreatNode(first);
                        OutputDebugDraw();
                    }
                }
                else
                {
                    // skip forward to find the first visible link:
                    first = advanceNode(first);
                    // Scans the rest of the ring once. If it comes back to visibleFirst, no hull
                    // edge faces the point, so the point is skipped and never triangulated.
                    while(first != visibleFirst)
                    {
                        if (HullEdgeIsVisible(first.Value, advanceNode(first).Value, newIndex))
                        {
                            break;
                        }
                        first = advanceNode(first);
                    }
                    // check for the mostly convex case
                    // there is no stop condition on the first increment because we know at least
                    // one side is visible, and the mesh is convex.
                    if (first != visibleFirst) 
                    {
                        second = advanceNode(first);
                        m_oTriangles.Add(new Triangle(first.Value, second.Value, newIndex, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                        OutputDebugDraw();
                    }
                    else
                    {
                        continue;
                    }
                }
                // Extends forwards over every further visible edge, so second ends on the last
                // visible hull vertex.
                while (HullEdgeIsVisible(second.Value, advanceNode(second).Value, newIndex))
                {
                    m_oTriangles.Add(new Triangle(second.Value, advanceNode(second).Value, newIndex, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                    second = advanceNode(second);
                    OutputDebugDraw();
                }

                // clean up hull
                while(advanceNode(first) != second)
                {
                    hullIndices.Remove(advanceNode(first));
                }
                hullIndices.AddAfter(first, newIndex);
            }
        }

        /// <summary>
        /// Tests whether the hull edge from start to end faces the test vertex.
        /// </summary>
        private bool HullEdgeIsVisible(int pStart, int pEnd, int pTest)
        {
            BBVector2 start = m_oVertices[pStart].Position;
            BBVector2 end = m_oVertices[pEnd].Position;
            BBVector2 test = m_oVertices[pTest].Position;

            BBVector2 toStart = start - test;
            BBVector2 edge = end - start;

            // The tolerance scales with the edge and offset sizes, so near-collinear points count
            // as not visible instead of flickering on rounding. For example, toStart.Y = 4 and
            // edge.X = 6 give max(10, 6) / 2e6 = 5e-6.
            double tolerance = Math.Max(Math.Abs(toStart.Y + edge.X), Math.Max(Math.Abs(toStart.Y), Math.Abs(edge.X))) / 2e6;
            double crossA = toStart.X * edge.Y;
            double crossB = toStart.Y * edge.X;
            // True when the test point lies strictly on the outer side of the directed hull edge,
            // beyond the tolerance. The hull winding decides which side counts as outer.
            return crossA < crossB - tolerance;
        }
        #endregion Stage_2

        #region stage_3

        private void AlignTrianglesWithLoopEdges()
        {
            foreach(TriangleEdge te in m_oLoopEdges)
            {
                // Only loop edges with no triangle on either side were not produced by the
                // triangulation, so only these need flipping.
                if (te.TriangleRight == null && te.TriangleLeft == null)
                {
                    LinkedList<TriangleEdge> edgeList = GetEdgesToFlip(te);
                    if (edgeList != null)
                    {
                        FlipEdgesAlongLoopEdge(edgeList,te);
                    }
                }
            }
        }

        private LinkedList<TriangleEdge> GetEdgesToFlip(TriangleEdge pLoopEdge)
        {
            List<TriangleEdge> candidates = new List<TriangleEdge>(m_oVertexEdges[pLoopEdge.StartIndex]);
            // Edges at the loop start are sorted so that those pointing most nearly along the loop
            // edge are tested first.
            candidates.Sort(new VectorSimilarity(pLoopEdge, m_oVertices));

            // we don't need to test the edge against itself.
            candidates.Remove(pLoopEdge);

            Triangle startTriangle = null;
            TriangleEdge firstFlipEdge = null;
            double firstFlipDistance = 0; // We have to calculate the distance along the test line that we hit the flip edge.
                                         // this is because some of the flip edges are incident to our line, and that is not
                                        //  something we can determine from the line crossing test.

            foreach (TriangleEdge te in candidates)
            {
                if (te.TriangleLeft != null)
                {
                   // A crossing on the left triangle is enough for this edge, so its right
                   // triangle is skipped.
                   if( TestIfTriangleCrossesLoopEdge(pLoopEdge, te, te.TriangleLeft, ref firstFlipEdge, ref startTriangle, ref firstFlipDistance))
                    {
                        continue;
                    }
                }

                if (te.TriangleRight != null)
                {
                    TestIfTriangleCrossesLoopEdge(pLoopEdge, te, te.TriangleRight, ref firstFlipEdge, ref startTriangle, ref firstFlipDistance);
                }
            }

            if (firstFlipEdge == null || startTriangle == null)
            {
                return null;
            }

            LinkedList<TriangleEdge> output = new LinkedList<TriangleEdge>();
            output.AddLast(firstFlipEdge);
            
            Triangle testTriangle = firstFlipEdge.GetOtherTriangle(startTriangle);

            while (testTriangle != null)
            {
                TriangleEdge last = output.Last.Value;
                int opp = testTriangle.GetIndexOpposite(last);
                TriangleEdge testEdge = testTriangle.GetEdge(last.StartIndex, opp);
               
                // Reaching the loop end vertex means the chain of crossing edges is complete.
                if (testEdge.StartIndex == pLoopEdge.EndIndex || testEdge.EndIndex == pLoopEdge.EndIndex) break;
                
                BBVector2 closest;
                if (MeshBuilder.LinesCross(m_oVertices[testEdge.StartIndex].Position, m_oVertices[testEdge.EndIndex].Position,
                    m_oVertices[pLoopEdge.StartIndex].Position, m_oVertices[pLoopEdge.EndIndex].Position, true, out closest, false, true))
                {
                    // "move" to the edge and get another triangle
                    output.AddLast(testEdge);
                    testTriangle = testEdge.GetOtherTriangle(testTriangle);
                    continue;
                }

                testEdge = testTriangle.GetEdge(last.EndIndex, opp);
                if (testEdge.StartIndex == pLoopEdge.EndIndex || testEdge.EndIndex == pLoopEdge.EndIndex)
                {
                    break;
                }
                if(MeshBuilder.LinesCross(m_oVertices[testEdge.StartIndex].Position,m_oVertices[testEdge.EndIndex].Position,
                    m_oVertices[pLoopEdge.StartIndex].Position,m_oVertices[pLoopEdge.EndIndex].Position,true,out closest, false, true))
                {
                    output.AddLast(testEdge);
                    testTriangle = testEdge.GetOtherTriangle(testTriangle);
                    continue;
                }
                break;

            }


            return output;
        }

        private void FlipEdgesAlongLoopEdge(LinkedList<TriangleEdge> pEdgesToFlip,TriangleEdge pLoopEdge)
        {
            // Bounds the number of passes to twice the starting number of crossing edges, so a
            // chain that will not resolve cannot loop forever.
            int maxAttempts = pEdgesToFlip.Count * 2;// at most, 2 attempts per edge
            for (int attempts = 0; pEdgesToFlip.Count >0 && attempts < maxAttempts; attempts++)
            {
                LinkedListNode<TriangleEdge> checkEdgeNode = pEdgesToFlip.First;
                while (checkEdgeNode != null)
                {
                    LinkedListNode<TriangleEdge> nextEdgeNode = checkEdgeNode.Next;

                    TriangleEdge checkEdge = checkEdgeNode.Value;

                    if (FlipTriangles(ref checkEdge))
                    {
                        OutputDebugDraw();
                        checkEdgeNode.Value = checkEdge;
                        // Once a flip produces the loop edge itself, the constraint is in place
                        // and the pass stops.
                        if (checkEdge.Equals(pLoopEdge))
                        {
                            // we finished flipping all of the edges that intersect the loop edge and so are done.
                            pEdgesToFlip.Remove(checkEdgeNode);
                            return;
                        }

                        // we need to check if we should keep this edge in the list, or if it should be removed as the flip has caused
                        // it to stop intersecting the test edge.
                        BBVector2 closest;
                        if (checkEdge.StartIndex == pLoopEdge.StartIndex || 
                            checkEdge.EndIndex == pLoopEdge.StartIndex ||
                            checkEdge.StartIndex == pLoopEdge.EndIndex ||
                            checkEdge.EndIndex == pLoopEdge.EndIndex ||
                            !MeshBuilder.LinesCross(m_oVertices[checkEdge.StartIndex].Position, m_oVertices[checkEdge.EndIndex].Position,
                            m_oVertices[pLoopEdge.StartIndex].Position, m_oVertices[pLoopEdge.EndIndex].Position, true, out closest, false, true))
                        {
                            pEdgesToFlip.Remove(checkEdgeNode);
                        }
                    }
                    checkEdgeNode = nextEdgeNode;
                }
            }
        }

        private bool TestIfTriangleCrossesLoopEdge(TriangleEdge pLoopEdge, TriangleEdge pTestEdge, Triangle pTestTriangle,
            ref TriangleEdge pCrossingEdge, ref Triangle pCrossingTriangle, ref double pDistance)
        {
            BBVector2 closest = BBVector2.Zero;
            int TestIndex = pTestEdge.GetOtherIndex(pLoopEdge.StartIndex);
            int TestOppositeIndex = pTestTriangle.GetIndexOpposite(pLoopEdge.StartIndex, TestIndex);
            if (MeshBuilder.LinesCross(m_oVertices[TestIndex].Position, m_oVertices[TestOppositeIndex].Position,
                m_oVertices[pLoopEdge.StartIndex].Position, m_oVertices[pLoopEdge.EndIndex].Position, true, out closest, false, true))
            {
                TriangleEdge CrossingEdge = pTestTriangle.GetEdge(TestIndex, TestOppositeIndex);
                // Only interior edges are accepted, since a boundary edge cannot be flipped.
                if (CrossingEdge.TriangleLeft != null && CrossingEdge.TriangleRight != null)
                {
                    if (pCrossingEdge == null)
                    {
                        pCrossingTriangle = pTestTriangle;
                        pCrossingEdge = CrossingEdge;
                        pDistance = BBVector2.Dot(closest - m_oVertices[pLoopEdge.StartIndex].Position, pLoopEdge.Get2DVector(m_oVertices));
                    }
                    else
                    {
                        double testDistance = BBVector2.Dot(closest - m_oVertices[pLoopEdge.StartIndex].Position, pLoopEdge.Get2DVector(m_oVertices));
                        // When several triangles around the start vertex cross the loop edge, the
                        // crossing farthest along it is kept. This is measured as the dot product
                        // of the offset with the unnormalized loop vector, so only the ordering
                        // matters.
                        if (testDistance > pDistance)
                        {
                            pCrossingTriangle = pTestTriangle;
                            pCrossingEdge = CrossingEdge;
                            pDistance = BBVector2.Dot(closest - m_oVertices[pLoopEdge.StartIndex].Position, pLoopEdge.Get2DVector(m_oVertices));
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        #endregion Stage_3

        #region stage_4.1
        private void IgnoreOutsideTriangles()
        {
            HashSet<Triangle> triangleSet = new HashSet<Triangle>();
            // Seeding begins with the triangles on the non-material side of each loop edge.
            if (m_bMaterialToLeft)
            {
                foreach (TriangleEdge te in m_oLoopEdges)
                {
                    if (te.TriangleRight != null)
                    {
                        triangleSet.Add(te.TriangleRight);
                    }
                }
            }
            else
            {
                foreach (TriangleEdge te in m_oLoopEdges)
                {
                    if (te.TriangleLeft != null)
                    {
                        triangleSet.Add(te.TriangleLeft);
                    }
                }
            }
            int steps = 0;
            // Each round, Ignore returns neighbors to visit next, spreading outward from the
            // seeds. ignoreSteps caps the depth of this spread.
            while (triangleSet.Count >0 && steps < ignoreSteps)
            {
                HashSet<Triangle> nextStep = new HashSet<Triangle>();
                foreach (Triangle tri in triangleSet)
                {
                    bool wasIgnored = tri.Ignored;
                    List<Triangle> ignoredNeighbors = tri.Ignore();
                    if (!wasIgnored)
                    {
                        OutputDebugDraw();
                    }

                    foreach(Triangle neighbor in ignoredNeighbors)
                    {
                        nextStep.Add(neighbor);
                    }
                    
                }
                triangleSet = nextStep;
                steps++;
            }
        }
		#endregion Stage_4.1

		#region stage_4.2
		private void FlipTriangleSet()
		{
			int steps = 0;
			bool TrianglesAligned = false;
			// Each triangle may be flipped at most this many times, and never fewer than 50. This
			// keeps cycles of flips from running forever.
			int triangleFlipFlag = Math.Max(50, m_oTriangles.Count / 2);
			DoubleComparer doubleComp = new DoubleComparer();
			int totalSum;
			double stdDev = 0;
			double avg = 0;
			while (!TrianglesAligned)
			{
				totalSum = 0;
				stdDev = 0;
				TrianglesAligned = true;
				foreach (Triangle tri in m_oTriangles)
				{
                    WriteLine("-----\n\n***flip triangle: " + tri);
                    if (tri.flipCount >= triangleFlipFlag || tri.Ignored)
					{
						// This triangle is done.
                        if(tri.flipCount>=triangleFlipFlag)
                            WriteLine("***One.over limit "+ triangleFlipFlag);
						totalSum += tri.flipCount;
						// The deviation is taken against the previous pass's average, since avg is
						// updated only after the loop.
						stdDev += (tri.flipCount - avg) * (tri.flipCount - avg);
					}
					else
					{
						Triangle neighbor;
						// FLIP AB //
						if (!tri.EdgeAB.IsLoopEdge)
						{
							neighbor = tri.GetNeighborAB();
							if (neighbor != null)
							{
								if (neighbor.flipCount < triangleFlipFlag && !neighbor.Ignored)
								{

									TriangleEdge te = tri.EdgeAB;
                                    WriteLine("***flip edge: " + te);
									if (TryFlip(tri, neighbor, ref te))
									{
										OutputDebugDraw();
										TrianglesAligned = false;
									}
								}
								if(neighbor.flipCount >= triangleFlipFlag)
                                    WriteLine("***AB.over limit " + triangleFlipFlag);
                            }
						}
						if (!tri.EdgeBC.IsLoopEdge)
						{
							neighbor = tri.GetNeighborBC();
							if (neighbor != null)
							{
								if (neighbor.flipCount < triangleFlipFlag && !neighbor.Ignored)
								{
									
										TriangleEdge te = tri.EdgeBC;
                                        WriteLine("***flip edge: " + te);
                                        if (TryFlip(tri, neighbor, ref te))
									{
										OutputDebugDraw();
										TrianglesAligned = false;
									}
								}
                                if(neighbor.flipCount >= triangleFlipFlag)
                                    WriteLine("***BC.over limit " + triangleFlipFlag);
                            }
						}

						if (!tri.EdgeCA.IsLoopEdge)
						{
							neighbor = tri.GetNeighborCA();
							if (neighbor != null)
							{
								if (neighbor.flipCount < triangleFlipFlag && !neighbor.Ignored)
								{
										TriangleEdge te = tri.EdgeCA;
                                        WriteLine("***flip edge: " + te);
                                        if (TryFlip(tri, neighbor, ref te))
									{
										OutputDebugDraw();
										TrianglesAligned = false;
									}
								}
                                if (neighbor.flipCount >= triangleFlipFlag)
                                    WriteLine("***CA.over limit " + triangleFlipFlag);
                            }
						}

						totalSum += tri.flipCount;
						stdDev += (tri.flipCount - avg) * (tri.flipCount - avg);
					}
				}
				// After five passes, the limit is pulled toward mean plus three standard
				// deviations of the flip counts, clamped to between 50 and half the triangle
				// count. For example, with a mean of 4 and a standard deviation of 10, the limit
				// is max(50, 34) = 50.
				if (steps > 5)
				{
					stdDev = Math.Sqrt(stdDev / m_oTriangles.Count);
					avg = (double)totalSum / (double)m_oTriangles.Count;
					triangleFlipFlag = Math.Max(50, Math.Min(m_oTriangles.Count / 2, (int)(avg + (stdDev * 3))));
				}
				steps++;
			}
		}
		#region stage_4_Complete

        protected virtual bool TryFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
			double constraintTol = -.001;

            int indexOne = one.GetIndexOpposite(pFlipEdge);
			int indexTwo = two.GetIndexOpposite(pFlipEdge);

			double angleOne = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
			double angleTwo = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

			// The two opposite angles are compared with pi through the usual Delaunay test. A flip
			// happens when their sum exceeds pi by more than 0.001, or when the flipped diagonal
			// would be a loop edge.
			double newAngle = Math.PI - angleOne-angleTwo;
            if (PrintDebug)
            {
                WriteLine("PI - " + angleOne + " - " + angleTwo + " = " + newAngle);
            }
			TriangleEdge te;

			bool loopEdge = false;
			if(m_oTriangleEdges.TryGetValue(new TriangleEdge(indexOne, indexTwo, false),out te))
			{
				loopEdge = te.IsLoopEdge; 
			}

			return (newAngle<constraintTol || loopEdge) && FlipTriangles(ref pFlipEdge);
        }

		protected bool FlipTriangles(ref TriangleEdge pEdge)
		{
			// An edge with a triangle on only one side is on the hull and cannot be flipped.
			if (pEdge.TriangleLeft == null || pEdge.TriangleRight == null)
			{
				// edge flip failed because we can't extend this edge
				return false;
			}

			Triangle two = pEdge.TriangleLeft;
			Triangle one = pEdge.TriangleRight;
			int start = (pEdge.StartIndex);
			int end = (pEdge.EndIndex);

			int indexOne = one.GetIndexOpposite(start, end);
			int indexTwo = two.GetIndexOpposite(start, end);

			TriangleEdge edgeOne = two.GetEdge(end, indexTwo);
			TriangleEdge edgeTwo = two.GetEdge(indexTwo, start);

			TriangleEdge edgeOne2 = one.GetEdge(start, indexOne);
			TriangleEdge edgeTwo2 = one.GetEdge(indexOne, end);

			BBVector2 closest;
			// The flip goes ahead only when the new diagonal crosses the old one, meaning the quad
			// is convex. Otherwise the flipped triangles would overlap.
			if (MeshBuilder.LinesCross(m_oVertices[indexOne].Position,m_oVertices[indexTwo].Position,m_oVertices[start].Position,
				m_oVertices[end].Position,true,out closest,false,false))
			{

				m_oVertexEdges[pEdge.StartIndex].Remove(pEdge);
				m_oVertexEdges[pEdge.EndIndex].Remove(pEdge);

				TriangleEdge testEdge;
				// If the new diagonal already exists, for example as a loop edge, that object is
				// reused so that loop flags and lookups stay shared. Otherwise the old edge object
				// is renumbered and put back into the map.
				if (m_oTriangleEdges.TryGetValue(new TriangleEdge(indexOne, indexTwo,false), out testEdge))
				{

					m_oTriangleEdges.Remove(pEdge);
					// check for duplicate loop edge
					TriangleEdge Edge2;
					// A reversed copy of the same diagonal that is flagged as a loop edge takes
					// priority, so the loop constraint is kept.
					if (!testEdge.IsLoopEdge && m_oTriangleEdges.TryGetValue(new TriangleEdge(indexTwo, indexOne,false), out Edge2) && Edge2.IsLoopEdge)
					{
						testEdge = Edge2;
					}
					testEdge.AddNeighboringTriangle(two, start, m_oVertices);
					testEdge.AddNeighboringTriangle(one, end, m_oVertices);
					pEdge = testEdge;
				}
				else
				{
					m_oTriangleEdges.Remove(pEdge);
					pEdge.StartIndex = indexOne;
					pEdge.EndIndex = indexTwo;
					// The edge is re-keyed after its indices change, because its hash depends on
					// them.
					m_oTriangleEdges[pEdge] = pEdge;
					m_oVertexEdges[pEdge.StartIndex].Add(pEdge);
					m_oVertexEdges[pEdge.EndIndex].Add(pEdge);
				}



				// Both triangles are rewritten in place, keeping their identities, so that the
				// edges still pointing to them stay valid. Only the two outer edges that changed
				// sides need ReplaceTriangle.
				two.EdgeAB = edgeTwo;
				two.EdgeBC = edgeOne2;
				two.EdgeCA = pEdge;
				two.a = indexTwo;
				two.b = start;
				two.c = indexOne;
				two.flipCount += 1;

				one.EdgeAB = pEdge;
				one.EdgeBC = edgeTwo2;
				one.EdgeCA = edgeOne;
				one.a = indexTwo;
				one.b = indexOne;
				one.c = end;
				one.flipCount += 1;



				//replace the edge's triangles.
				edgeOne2.ReplaceTriangle(one, two);
				edgeOne.ReplaceTriangle(two, one);

				return true;
			}

			return false;
		}

		
		#endregion Stage_4

		#endregion Stage_4

		#region utility
		private List<LinkedListNode<int>> CreateNodeList(LinkedList<int> pLinkedList)
        {
            List<LinkedListNode<int>> output = new List<LinkedListNode<int>>(pLinkedList.Count);
            for(LinkedListNode<int> node = pLinkedList.First; node!= null; node = node.Next)
            {
                output.Add(node);
            }
            return output;
        }

        /// <summary>
        /// Advances the node. If the node was the last element, it returns the first node. Also (head problem).
        /// </summary>
        /// <param name="pNode">A node.</param>
        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            if (pNode.Next == null)
            {
                // The node wraps around, so the list behaves as a ring. pNode must belong to a
                // list.
                return pNode.List.First;
            }
            return pNode.Next;
        }

        /// <summary>
        /// Retreats the node. If the nuse is the first element of the list it returns the last node. Also (head problem).
        /// </summary>
        /// <param name="pNode">A node.</param>
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            if (pNode.Previous == null)
            {
                return pNode.List.Last;
            }
            return pNode.Previous;
        }

        /// <summary>
        /// Compares two points at a time based on their distance from this center point;
        /// </summary>
        private class RadialSorter : Comparer<int>
        {
            private List<ITriangulationVertex> m_oPoints;
            private BBVector2 m_oCenterVector;

            public RadialSorter(List<ITriangulationVertex> pTotalPoints, BBVector2 pCenter)
            {
                m_oPoints = pTotalPoints;
                m_oCenterVector = pCenter;
            }

            public override int Compare(int x, int y)
            {
                double xLen = (m_oPoints[x].Position - m_oCenterVector).LengthSquared();
                double yLen = (m_oPoints[y].Position - m_oCenterVector).LengthSquared();
                return xLen.CompareTo(yLen);
            }
        }

        /// <summary>
        /// Compares two points at a time based on their distance from this center point;
        /// </summary>
        public class RadialNodeSorter : Comparer<LinkedListNode<int>>
        {
            private List<ITriangulationVertex> m_oPoints;
            private BBVector2 m_oCenterVector;

            public RadialNodeSorter(List<ITriangulationVertex> pTotalPoints, BBVector2 pCenter)
            {
                m_oPoints = pTotalPoints;
                m_oCenterVector = pCenter;
            }

            public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
            {
                double xLen = (m_oPoints[x.Value].Position - m_oCenterVector).LengthSquared();
                double yLen = (m_oPoints[y.Value].Position - m_oCenterVector).LengthSquared();

                return xLen.CompareTo(yLen);
            }
        }

        private class VectorSimilarity : Comparer<TriangleEdge>
        {
            private int m_iStartIndex;
            private BBVector2 m_oEdge;
            private List<ITriangulationVertex> m_oPoints;

            public VectorSimilarity(TriangleEdge pBaseEdge, List<ITriangulationVertex> pPoints)
            {
                m_iStartIndex = pBaseEdge.StartIndex;
                m_oEdge = pPoints[pBaseEdge.EndIndex].Position - pPoints[pBaseEdge.StartIndex].Position;
                m_oEdge.Normalize();
                m_oPoints = pPoints;
            }

            public override int Compare(TriangleEdge x, TriangleEdge y)
            {
                BBVector2 xVec = m_oPoints[x.EndIndex].Position - m_oPoints[x.StartIndex].Position;
                if (x.StartIndex != m_iStartIndex)
                {
                    xVec = -xVec;
                }

                BBVector2 yVec = m_oPoints[y.EndIndex].Position - m_oPoints[y.StartIndex].Position;
                if (y.StartIndex != m_iStartIndex)
                {
                    yVec = -yVec;
                }

                double xDot = BBVector2.Dot(xVec, m_oEdge);
                double yDot = BBVector2.Dot(yVec, m_oEdge);

                // The order is reversed so that the largest projection onto the base direction
                // comes first.
                return yDot.CompareTo(xDot);
            }
        }
        #endregion utility

        protected void WriteLine(string message)
        {
        }
        public static bool PrintDebug = false;
	}
}
