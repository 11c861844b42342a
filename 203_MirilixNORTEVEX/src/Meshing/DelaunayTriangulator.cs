/*
 * Triangulates the UV positions of the selected vertices and returns the result as a flat list of
 * index triples. Triangulate picks a seed triangle, then inserts the remaining points in order of
 * distance from its circumcenter, joining each to the boundary edges it sees from outside. When
 * constraint loops were set beforehand, loop edges absent from the mesh are forced in by flipping
 * the edges they cross, and triangles on the non-material side go through a flood fix. Non-loop
 * edges are then flipped toward the Delaunay condition. m_oTriangleEdges and m_oVertexEdges are
 * the shared edge records that the Triangle constructors receive and FlipTriangles updates.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
{
    public class DelaunayTriangulator
    {
        /// <summary>
        /// Orders vertex indices by squared UV distance from a fixed center. Squaring keeps the
        /// same order as true distance without a square root, and equal distances compare as equal,
        /// so List.Sort may place them in any order.
        /// </summary>
        private class RadialSorter : Comparer<int>
        {
            private List<IVertex> m_oTotalPoints;
            private BBVector2 m_vCenter;

            public RadialSorter(List<IVertex> pTotalPoints, BBVector2 pCenter)
            {
                m_oTotalPoints = pTotalPoints;
                m_vCenter = pCenter;
            }

            public override int Compare(int x, int y)
            {
                BBVector2 Ax = m_oTotalPoints[x].UV - m_vCenter;
                double aX = Ax.LengthSquared();
                BBVector2 Ay = m_oTotalPoints[y].UV - m_vCenter;
                double aY = Ay.LengthSquared();
                return aX.CompareTo(aY);
            }
        }

        /// <summary>
        /// Same distance ordering as RadialSorter, applied to linked-list nodes by their stored
        /// vertex index.
        /// </summary>
        public class RadialNodeSorter : Comparer<LinkedListNode<int>>
        {
            private List<IVertex> m_oTotalPoints;
            private BBVector2 m_vCenter;

            public RadialNodeSorter(List<IVertex> pTotalPoints, BBVector2 pCenter)
            {
                m_oTotalPoints = pTotalPoints;
                m_vCenter = pCenter;
            }

            public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
            {
                BBVector2 Ax = m_oTotalPoints[x.Value].UV - m_vCenter;
                double aX = Ax.LengthSquared();
                BBVector2 Ay = m_oTotalPoints[y.Value].UV - m_vCenter;
                double aY = Ay.LengthSquared();
                return aX.CompareTo(aY);
            }
        }

        /// <summary>
        /// Ranks edges that share the base edge's start vertex by how far they reach along the base
        /// edge's direction. Only the base direction is normalized, so each dot product is the
        /// projected length of the other edge. For a base edge along +X, an edge reaching (3, 1)
        /// from the start vertex scores 3 and sorts before one reaching (1, 2), which scores 1.
        /// </summary>
        private class VectorSimilarity : Comparer<TriangleEdge>
        {
            private int m_iStartingIndex;
            private BBVector2 m_vStartingDirection;
            private List<IVertex> m_oTotalPoints;

            public VectorSimilarity(TriangleEdge pBaseEdge, List<IVertex> pPoints)
            {
                m_iStartingIndex = pBaseEdge.StartIndex;
                m_vStartingDirection = (pPoints[pBaseEdge.EndIndex].UV - pPoints[pBaseEdge.StartIndex].UV);
                m_vStartingDirection.Normalize();
                m_oTotalPoints = pPoints;
            }

            public override int Compare(TriangleEdge x, TriangleEdge y)
            {
                BBVector2 xDir = m_oTotalPoints[x.EndIndex].UV - m_oTotalPoints[x.StartIndex].UV;
                // Edges stored pointing into the start vertex are reversed so every direction
                // points away from it; this relies on each compared edge having the start vertex
                // as one end.
                if (x.StartIndex != m_iStartingIndex) xDir = -xDir;
                BBVector2 yDir = m_oTotalPoints[y.EndIndex].UV - m_oTotalPoints[y.StartIndex].UV;
                if (y.StartIndex != m_iStartingIndex) yDir = -yDir;
                double X = BBVector2.Dot(xDir, m_vStartingDirection);
                double Y = BBVector2.Dot(yDir, m_vStartingDirection);
                // Arguments are swapped so the sort runs by descending projection, most aligned
                // first.
                return Y.CompareTo(X);
            }
        }

        /// <summary>
        /// Edge sets per vertex index. Only indices in m_oIndices at construction get a set, so any
        /// index used later, including constraint loop vertices, must be one of them or the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<int, HashSet<TriangleEdge>> m_oVertexEdges;
        /// <summary>
        /// Maps an edge to its stored instance under TriangleEdgeComparer, so a freshly built
        /// TriangleEdge with the same indices finds the shared object, as TryFlip and FlipTriangles
        /// do.
        /// </summary>
        protected Dictionary<TriangleEdge, TriangleEdge> m_oTriangleEdges;
        protected List<TriangleEdge> m_oLoopEdges;
        /// <summary>
        /// insertPoints replaces this with a set using default equality, so the TriangleComparer
        /// set made in the constructor never holds triangles.
        /// </summary>
        protected HashSet<Triangle> m_oTriangles;
        protected List<IVertex> m_oVertices;
        protected List<int> m_oIndices;
        /// <summary>
        /// Picks which side of each loop edge floodFixMissingTriangles starts from: the right side
        /// when true, the left side otherwise.
        /// </summary>
        protected bool m_bMaterialToLeft;
        protected bool m_bHasConstraintLoops;


        /// <summary>
        /// initialize a triangulator object based on the points in pPoints.
        /// </summary>
        /// <param name="pMaterialToLeft"> This matters for join edges and curve vs mesh directions.</param>
        /// <param name="pPoints">if pIndices is null, pPoints will be iterated to create indices and thus all contained need to be triangulated</param>
        /// <param name="pIndices">if pIndices is not null, the indices will be combined into the final triangles instead of pPoints. pPoints can then contain additional points</param>
        public DelaunayTriangulator(bool pMaterialToLeft, List<IVertex> pPoints, List<int> pIndices = null)
        {
            m_oVertexEdges = new Dictionary<int, HashSet<TriangleEdge>>();
            m_oTriangleEdges = new Dictionary<TriangleEdge, TriangleEdge>(new TriangleEdgeComparer());
            m_oLoopEdges = new List<TriangleEdge>();
            m_oTriangles = new HashSet<Triangle>(new TriangleComparer());
            m_oVertices = pPoints;
            m_bMaterialToLeft = pMaterialToLeft;
            m_bHasConstraintLoops = false;
            // Without pIndices, every vertex takes part. With pIndices, the list is kept by
            // reference and Triangulate later removes seed entries and reorders it, so the
            // caller's list is altered and a second Triangulate call works on the reduced list.
            if (pIndices == null)
            {
                m_oIndices = new List<int>(m_oVertices.Count);
                for (int i = 0; i < m_oVertices.Count; i++)
                {
                    m_oIndices.Add(i);
                    m_oVertexEdges[i] = new HashSet<TriangleEdge>();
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

        /// <summary>
        /// Registers each loop as a closed chain of loop edges oriented in list order, adding them
        /// to the edge map, to m_oLoopEdges and to both vertices' edge sets. Call it before
        /// Triangulate, which reads m_oLoopEdges and m_bHasConstraintLoops. A repeated edge
        /// replaces the stored map value but is listed twice in m_oLoopEdges.
        /// </summary>
        public void SetConstraintLoops(LinkedList<LinkedList<int>> pConstraintLoops)
        {
            m_bHasConstraintLoops = true;
            for (LinkedListNode<LinkedList<int>> pNode = pConstraintLoops.First; pNode != null; pNode = pNode.Next)
            {
                for (LinkedListNode<int> pTri = pNode.Value.First; pTri != null; pTri = pTri.Next)
                {
                    LinkedListNode<int> pNodeA = pTri;
                    // advanceNode wraps from the last node to the first, closing the loop: a loop
                    // [4, 7, 9] yields edges 4-7, 7-9 and 9-4.
                    LinkedListNode<int> pNodeB = (advanceNode(pTri));
                    TriangleEdge pNewEdge = new TriangleEdge(pNodeA.Value, pNodeB.Value, true);
                    m_oTriangleEdges[pNewEdge] = pNewEdge;
                    m_oLoopEdges.Add(pNewEdge);
                    m_oVertexEdges[pNewEdge.StartIndex].Add(pNewEdge);
                    m_oVertexEdges[pNewEdge.EndIndex].Add(pNewEdge);
                }
            }
        }
        
        public static bool PrintDebug = false;
        internal static bool UltraDebugMode = false;
        /// <summary>
        /// Caps the points insertPoints handles, honoured only when UltraDebugMode is set.
        /// </summary>
        internal static int iterationLimitTo = 357;
        /// <summary>
        /// These switches gate the constraint-edge forcing, the flood fix and the final Delaunay
        /// flipping in Triangulate.
        /// </summary>
        internal static bool ForceSeeds = true;
        internal static bool FloodFix = true;
        internal static bool DelaunayFlip = true;

        /// <summary>
        /// calculate delaunay triangulation.
        /// </summary>
        public List<int> Triangulate()
        {
            // Fewer than three indices cannot form a triangle, so an empty list is returned, as it
            // also is when no seed triangle exists.
            if (m_oIndices.Count < 3) return new List<int>();
            Triangle seed_tri = findSeedTriangle();

            if (seed_tri == null) return new List<int>();
            insertPoints(seed_tri);

            // Order matters: loop edges are forced into the mesh before the flood fix starts from
            // the triangles beside them, and the Delaunay flipping runs last and leaves loop edges
            // alone.
            if (m_bHasConstraintLoops && ForceSeeds) fixAllEdgesToLoopEdges();
            if (m_bHasConstraintLoops && FloodFix) floodFixMissingTriangles();
            if (DelaunayFlip) pushDelaunay();

            List<int> pResultIndices = new List<int>();
            // Each kept triangle contributes its indices in a, b, c order; the triangle order is
            // the set's enumeration order.
            foreach(Triangle pTri in m_oTriangles)
            {
                if (!pTri.Ignored)
                {
                    pResultIndices.Add(pTri.a);
                    pResultIndices.Add(pTri.b);
                    pResultIndices.Add(pTri.c);
                }
            }
            return pResultIndices;
        }

        /// <summary>
        /// Bounds the rounds in floodFixMissingTriangles even if flips keep returning triangles.
        /// </summary>
        internal static int MaxFloodFixPasses = 300;

        /// <summary>
        /// Returns the seed triangle with edge records attached, or null when too few distinct
        /// points exist. It removes the seed's three indices from m_oIndices so insertPoints does
        /// not insert them again.
        /// </summary>
        private Triangle findSeedTriangle()
        {
            // The first seed is the middle entry by list position, not the point nearest the
            // geometric middle.
            int uSeedA = m_oIndices[m_oIndices.Count / 2];
            BBVector2 paUV = m_oVertices[uSeedA].UV;
            m_oIndices.RemoveAt(m_oIndices.Count / 2);
            m_oIndices.Sort(new RadialSorter(m_oVertices, paUV));  //sort by distance from center.
            int uSeedB = m_oIndices[0];
            BBVector2 pbUV = m_oVertices[uSeedB].UV;
            // Points sharing A's exact UV are removed from m_oIndices, so they never appear in the
            // output. If every remaining point coincides with A, no seed exists.
            while (BBVector2.Equals(paUV, pbUV)) //bad seed; coincides with a
            {
                m_oIndices.RemoveAt(0);
                if (m_oIndices.Count == 0) return null;
                uSeedB = m_oIndices[0];
                pbUV = m_oVertices[uSeedB].UV;
            }
            m_oIndices.RemoveAt(0);

            double dSmallest = double.MaxValue;
            Triangle pSeed = null;
            int w = 0;
            for (int c = 0; c < m_oIndices.Count; c++)
            {
                int uSeedC = m_oIndices[c];
                // Candidates are built without the edge maps; only the chosen one is rebuilt with
                // them at the end.
                Triangle pSeedPrime = new Triangle(uSeedA, uSeedB, uSeedC, m_oVertices, null, null);

                double dRadiusPrime = Math.Sqrt(pSeedPrime.radiusSquared);
                // A NaN radius never passes this comparison, so such a candidate is never chosen.
                if (dRadiusPrime < dSmallest)
                {
                    pSeed = pSeedPrime;
                    dSmallest = dRadiusPrime;
                    w = c;
                }
                
                // Candidates come in increasing distance from A. Any triangle containing A and a
                // point at distance d has a circumradius of at least d / 2, since a chord is no
                // longer than the diameter, so past 3 times the best radius nothing smaller can
                // follow. With a best radius of 1, a candidate 3.5 away ends the search; its own
                // triangle has a radius of at least 1.75.
                if ((m_oVertices[m_oIndices[c]].UV - paUV).Length() > dSmallest * 3.0)
                {
                    break;
                }
            }
            // Null only when no third candidate remained, as with just two distinct points.
            if (pSeed == null) return null;
            m_oIndices.RemoveAt(w);
            return new Triangle(pSeed.a, pSeed.b, pSeed.c, m_oVertices, m_oTriangleEdges, m_oVertexEdges);
        }

        /// <summary>
        /// Grows the mesh outward. pOpenList is the cyclic boundary of the triangulated region,
        /// starting as the seed's vertices; isIllegal(A, B, p) true means p sees boundary edge
        /// A-&gt;B from outside. Each point gets a triangle with every visible edge in the
        /// contiguous run around the wrap edge, or, when that edge is hidden, from the first
        /// visible edge found by walking forward. The run's inner boundary nodes are then dropped
        /// and the point takes their place.
        /// </summary>
        private void insertPoints(Triangle pFirstTri)
        {
            m_oTriangles = new HashSet<Triangle>();
            m_oTriangles.Add(pFirstTri);
            LinkedList<int> pOpenList = new LinkedList<int>();
            pOpenList.AddLast(pFirstTri.a);
            pOpenList.AddLast(pFirstTri.b);
            pOpenList.AddLast(pFirstTri.c);

            //order points by motion away from seed triangle outward.
            m_oIndices.Sort(new RadialSorter(m_oVertices, pFirstTri.circumcenter));

            int point = 0;
            foreach (int tri in m_oIndices)
            {
                // With UltraDebugMode, iterationLimitTo + 1 points are handled before the break,
                // 358 with the default.
                if (UltraDebugMode && point > iterationLimitTo) break;
                point++;
                //start with a point between two links triangle of the seed
                LinkedListNode<int> firstNode = retreatNode(pOpenList.First);
                LinkedListNode<int> secondNode = pOpenList.First;
                LinkedListNode<int> firstNodeStaticRef = firstNode;  //for loop condition to check

                // The wrap edge runs from the last boundary node to the first. When it is visible,
                // the run is extended backward from it here and forward from it below.
                if (isIllegal(firstNode.Value, secondNode.Value, tri))
                {
                    m_oTriangles.Add(new Triangle(firstNode.Value, secondNode.Value, tri, m_oVertices, m_oTriangleEdges, m_oVertexEdges));

                    //retreat while the edge we are forming is outside of all triangles.
                    for (;
                        isIllegal(retreatNode(firstNode).Value, firstNode.Value, tri);
                        firstNode = retreatNode(firstNode))
                    {
                        m_oTriangles.Add(new Triangle(retreatNode(firstNode).Value, firstNode.Value, tri, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                    }
                }
                else
                {
                    //advance until the edge STOPS being inside of all triangles
                    while (!isIllegal(firstNode.Value, advanceNode(firstNode).Value, tri))
                    {
                        firstNode = advanceNode(firstNode);
                        if (firstNode == firstNodeStaticRef)
                        {
                            break; //stop if we've gone all the way around
                        }
                    }
                    // A point that sees no boundary edge, such as one inside the region or within
                    // epsilon of collinear with every edge, is skipped and never triangulated.
                    if (firstNode == firstNodeStaticRef) continue;
                    secondNode = advanceNode(firstNode);
                    m_oTriangles.Add(new Triangle(firstNode.Value, secondNode.Value, tri, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                }

                for (;  //advance while the edge is outside of all triangles
                    isIllegal(secondNode.Value, advanceNode(secondNode).Value, tri); //while (next triangle is illegal)
                    secondNode = advanceNode(secondNode))
                {
                    m_oTriangles.Add(new Triangle(secondNode.Value, advanceNode(secondNode).Value, tri, m_oVertices, m_oTriangleEdges, m_oVertexEdges));
                }
                // Boundary nodes strictly between firstNode and secondNode are now enclosed by the
                // new triangles and leave the boundary, and the new point is linked between them.
                // For a boundary [1, 2, 3, 4] with edges 1-2 and 2-3 visible, node 2 is removed
                // and the boundary becomes [1, p, 3, 4].
                while (advanceNode(firstNode) != secondNode)
                {
                    pOpenList.Remove(advanceNode(firstNode)); //since advanceNode has no neighbors... it ends in the open list. subsequently these are no longer open
                }
                pOpenList.AddAfter(firstNode, tri);
            }
        }
        /// <summary>
        /// Handles only loop edges with no triangle on either side, meaning the point insertion did
        /// not produce them. Each gets the chain of edges it crosses, which fixEdgeList flips away.
        /// A null chain means no first crossing was found, and the edge is left as it is.
        /// </summary>
        private void fixAllEdgesToLoopEdges()
        {
            foreach (TriangleEdge pLoopEdge in m_oLoopEdges)
            {
                //when we find a broken triangle edge, trace its openings on both sides and close them.
                if (pLoopEdge.TriangleRight == null && pLoopEdge.TriangleLeft == null)
                {
                    LinkedList<TriangleEdge> pFixList = tracePossibleEdgeShared(pLoopEdge);
                    if (pFixList != null) fixEdgeList(pFixList, pLoopEdge);
                }
            }
        }
        /// <summary>
        /// Starts from the triangles on the non-material side of every loop edge and repeatedly
        /// calls findIllLegalEdgesAndFlip, feeding the triangles each round returns into the next
        /// round. It stops when a round returns none or after MaxFloodFixPasses rounds. Because a
        /// set is used, a triangle beside several loop edges is processed once per round.
        /// </summary>
        private void floodFixMissingTriangles()
        {
            HashSet<Triangle> pFixList = new HashSet<Triangle>();
            if (m_bMaterialToLeft)
            {
                foreach (TriangleEdge e in m_oLoopEdges)
                {
                    if (e.TriangleRight != null) pFixList.Add(e.TriangleRight);
                }
            }
            else
            {
                foreach (TriangleEdge e in m_oLoopEdges)
                {
                    if (e.TriangleLeft != null) pFixList.Add(e.TriangleLeft);
                }
            }

            int uNumOps = 0;
            while(pFixList.Count > 0 && uNumOps < MaxFloodFixPasses)
            {
                HashSet<Triangle> pNextFixList = new HashSet<Triangle>();
                foreach (Triangle pTri in pFixList)
                {
                    List<Triangle> pFlippedTris = pTri.findIllLegalEdgesAndFlip();
                    foreach (Triangle pFlippedTri in pFlippedTris)
                    {
                        pNextFixList.Add(pFlippedTri); //more created during this flood fix
                    }
                }
                pFixList = pNextFixList;
                uNumOps++;
            }
        }

        /// <summary>
        /// flip non-loop edges until no triangle wants to flip anymore. the per-triangle flip limit adapts to the flip statistics after a few passes.
        /// </summary>
        private void pushDelaunay()
        {
            // Each pass visits every triangle and tries its edges that are not loop edges. Any
            // successful flip schedules another pass, triangles whose flipCount has reached
            // uFlipLimit are skipped, and passes repeat until one flips nothing.
            int uPass = 0;
            bool bDone = false;
            // Starting limit is 50 or half the triangle count, whichever is larger; 400 triangles
            // give 200.
            int uFlipLimit = Math.Max(50, m_oTriangles.Count / 2);
            int uFlipTotal;
            double dMeanFlips = 0.0;
            double dVariance = 0.0;
            while (!bDone)
            {
                uFlipTotal = 0;
                dVariance = 0.0;
                bDone = true;
                foreach (Triangle pTri in m_oTriangles)
                {
                    WriteLine("-----\n\n***flip triangle: " + pTri);
                    if (pTri.flipCount >= uFlipLimit || pTri.Ignored)
                    {
                        if (pTri.flipCount >= uFlipLimit) WriteLine("***One.over limit " + uFlipLimit);
                        // Skipped triangles still count toward the flip statistics.
                        uFlipTotal += pTri.flipCount;
                        dVariance += (pTri.flipCount - dMeanFlips) * (pTri.flipCount - dMeanFlips);
                        continue;
                    }

                    Triangle pNeighbor;
                    if (!pTri.EdgeAB.IsLoopEdge)
                    {
                        pNeighbor = pTri.GetNeighborAB();
                        if (pNeighbor != null && pNeighbor.flipCount < uFlipLimit && !pNeighbor.Ignored)
                        {
                            TriangleEdge pEdgeAB = pTri.EdgeAB;
                            WriteLine("***flip edge: " + pEdgeAB);
                            // A property cannot be passed by ref, so the edge goes through a
                            // local, which TryFlip may replace with another edge instance.
                            if (TryFlip(pTri, pNeighbor, ref pEdgeAB))
                            {
                                bDone = false;
                            }
                        }
                        if (pNeighbor != null && pNeighbor.flipCount >= uFlipLimit) WriteLine("***AB.over limit " + uFlipLimit);
                    }
                    if (!pTri.EdgeBC.IsLoopEdge)
                    {
                        pNeighbor = pTri.GetNeighborBC();
                        if (pNeighbor != null && pNeighbor.flipCount < uFlipLimit && !pNeighbor.Ignored)
                        {
                            TriangleEdge pEdgeBC = pTri.EdgeBC;
                            WriteLine("***flip edge: " + pEdgeBC);
                            if (TryFlip(pTri, pNeighbor, ref pEdgeBC))
                            {
                                bDone = false;
                            }
                        }
                        if (pNeighbor != null && pNeighbor.flipCount >= uFlipLimit) WriteLine("***BC.over limit " + uFlipLimit);
                    }
                    if (!pTri.EdgeCA.IsLoopEdge)
                    {
                        pNeighbor = pTri.GetNeighborCA();
                        if (pNeighbor != null && pNeighbor.flipCount < uFlipLimit && !pNeighbor.Ignored)
                        {
                            TriangleEdge pEdgeCA = pTri.EdgeCA;
                            WriteLine("***flip edge: " + pEdgeCA);
                            if (TryFlip(pTri, pNeighbor, ref pEdgeCA))
                            {
                                bDone = false;
                            }
                        }
                        if (pNeighbor != null && pNeighbor.flipCount >= uFlipLimit) WriteLine("***CA.over limit " + uFlipLimit);
                    }
                    uFlipTotal += pTri.flipCount;
                    dVariance += (pTri.flipCount - dMeanFlips) * (pTri.flipCount - dMeanFlips);
                }

                // From the seventh pass on, the limit follows the statistics: mean plus 3
                // deviations, capped at half the triangle count and floored at 50. The variance
                // was summed against the previous mean, which is still 0 the first time, so the
                // first deviation is the root mean square of the flip counts. With 1000 triangles,
                // mean 20 and deviation 15, the limit is max(50, min(500, 65)) = 65.
                if (uPass > 5)
                {
                    double dDeviation = Math.Sqrt(dVariance / m_oTriangles.Count);
                    dMeanFlips = (double)uFlipTotal / (double)m_oTriangles.Count;
                    uFlipLimit = Math.Max(50, Math.Min(m_oTriangles.Count / 2, (int)(dMeanFlips + dDeviation * 3.0)));
                }
                uPass++;
            }
        }

        /// <summary>
        /// Flips the shared edge of two triangles in two cases. One is when the angles opposite it,
        /// one in each triangle, sum to more than π by over 0.001 radians, the Delaunay test for
        /// the far vertex lying inside the circumcircle. The other is when the diagonal the flip
        /// would create is already stored as a loop edge. Returns true only when FlipTriangles
        /// flipped; pFlipEdge may then refer to a different edge instance.
        /// </summary>
        protected virtual bool TryFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            const double flipTriUnsafe = -0.001;
            int vertAIndex = one.GetIndexOpposite(pFlipEdge);
            int vertBIndex = two.GetIndexOpposite(pFlipEdge);
            double angleOppOne = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double angleOppTwo = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            //checking this triangles angle opposite vs its circumcirlce is the same as checking its angles opposite.
            double angleOppBoth = (Math.PI - angleOppOne - angleOppTwo);
            if (PrintDebug) WriteLine("PI - " + angleOppOne + " - " + angleOppTwo + " = " + angleOppBoth);
            TriangleEdge pOtherLoop;
            // With opposite angles of 1.75 and 1.66 radians, π - 3.41 ≈ -0.27, which is below
            // -0.001, so the edge flips. Sums up to 0.001 above π are left alone.
            if (angleOppBoth < flipTriUnsafe || 
                (m_oTriangleEdges.TryGetValue(new TriangleEdge(vertAIndex, vertBIndex, false), out pOtherLoop) && pOtherLoop.IsLoopEdge))
            {
                if (FlipTriangles(ref pFlipEdge)) return true; //should we flip this triangle?
            }
            return false;
        }

        /// <summary>
        /// Collects, in order from the start vertex, the mesh edges that the loop edge pStartEdge
        /// crosses. The first crossing comes from the triangles around the start vertex, choosing
        /// the one farthest along the loop edge. The walk then steps into the triangle across the
        /// last edge and keeps whichever of its two other sides still crosses the loop edge. It
        /// ends at a side touching the loop's end vertex, when stepping across yields no triangle,
        /// or when neither side crosses. Returns null when no first crossing is found.
        /// </summary>
        private LinkedList<TriangleEdge> tracePossibleEdgeShared(TriangleEdge pStartEdge)
        {
            List<TriangleEdge> pPossibleReps = new List<TriangleEdge>(m_oVertexEdges[pStartEdge.StartIndex]);
            // Most aligned edges are tried first.
            pPossibleReps.Sort(new VectorSimilarity(pStartEdge, m_oVertices));
            pPossibleReps.Remove(pStartEdge);
            Triangle pNextTri = null;
            TriangleEdge pNextEdge = null;
            double pFarthestAlong = 0.0;
            foreach (TriangleEdge pNextEdgeCheck in pPossibleReps)  //start with both edges incident to start vertex and look to see if either intersect an edge incident to the end.
            {
                // A crossing found in the left triangle skips the right triangle of that edge.
                if (pNextEdgeCheck.TriangleLeft != null && findTriangleWhichHasMissingIncidentEdge(pStartEdge, pNextEdgeCheck, pNextEdgeCheck.TriangleLeft, ref pNextEdge, ref pNextTri, ref pFarthestAlong)) continue;
                if (pNextEdgeCheck.TriangleRight != null) findTriangleWhichHasMissingIncidentEdge(pStartEdge, pNextEdgeCheck, pNextEdgeCheck.TriangleRight, ref pNextEdge, ref pNextTri, ref pFarthestAlong);
            }
            if (pNextEdge == null || pNextTri == null) return null;

            LinkedList<TriangleEdge> pChainList = new LinkedList<TriangleEdge>();
            pChainList.AddLast(pNextEdge);
            // Steps across the recorded edge; a null result ends the walk.
            pNextTri = pNextEdge.Go(pNextTri);
            while (pNextTri != null)
            {
                TriangleEdge pBaseEdge = pChainList.Last.Value;
                // The next crossing must be one of the two sides touching vertOpp, and the side
                // from the base edge's start is tried first.
                int vertOpp = pNextTri.GetIndexOpposite(pBaseEdge);
                TriangleEdge pNextEdgeCheck = pNextTri.GetEdge(pBaseEdge.StartIndex, vertOpp);
                // Reaching the loop's end vertex means the chain is complete.
                if (pNextEdgeCheck.StartIndex == pStartEdge.EndIndex || pNextEdgeCheck.EndIndex == pStartEdge.EndIndex) break; //hit the edge.
                BBVector2 pointIntersect;
                if (MeshBuilder.LinesCross(m_oVertices[pNextEdgeCheck.StartIndex].UV, m_oVertices[pNextEdgeCheck.EndIndex].UV, m_oVertices[pStartEdge.StartIndex].UV, m_oVertices[pStartEdge.EndIndex].UV, true, out pointIntersect, false, true))
                {
                    pChainList.AddLast(pNextEdgeCheck);
                    pNextTri = pNextEdgeCheck.Go(pNextTri);
                }
                else
                {
                    pNextEdgeCheck = pNextTri.GetEdge(pBaseEdge.EndIndex, vertOpp);
                    if (pNextEdgeCheck.StartIndex == pStartEdge.EndIndex || pNextEdgeCheck.EndIndex == pStartEdge.EndIndex || !MeshBuilder.LinesCross(m_oVertices[pNextEdgeCheck.StartIndex].UV, m_oVertices[pNextEdgeCheck.EndIndex].UV, m_oVertices[pStartEdge.StartIndex].UV, m_oVertices[pStartEdge.EndIndex].UV, true, out pointIntersect, false, true)) break;
                    pChainList.AddLast(pNextEdgeCheck);
                    pNextTri = pNextEdgeCheck.Go(pNextTri);
                }
            }
            return pChainList;
        }
        /// <summary>
        /// Flips each chain edge in turn, for at most twice the initial chain length of passes. A
        /// flipped edge that equals the loop edge, touches either of its vertices or no longer
        /// crosses it leaves the chain. Edges that could not flip stay for the next pass, and
        /// finding the loop edge itself ends the current pass.
        /// </summary>
        private void fixEdgeList(LinkedList<TriangleEdge> pChainList, TriangleEdge pStartEdge)
        {
            for (int loop = 0, end = pChainList.Count*2; pChainList.Count > 0 && loop < end; loop++)
            {
                LinkedListNode<TriangleEdge> pEdgeCheckNode = pChainList.First;
                while (pEdgeCheckNode != null)
                {
                    LinkedListNode<TriangleEdge> pNext = pEdgeCheckNode.Next;
                    TriangleEdge pFlipEdge = pEdgeCheckNode.Value;
                    if (FlipTriangles(ref pFlipEdge))
                    {
                        pEdgeCheckNode.Value = pFlipEdge;
                        if (pFlipEdge.Equals(pStartEdge))
                        {
                            pChainList.Remove(pEdgeCheckNode);
                            break;
                        }
                        BBVector2 intersect;
                        if (pFlipEdge.StartIndex == pStartEdge.StartIndex || pFlipEdge.EndIndex == pStartEdge.StartIndex || pFlipEdge.StartIndex == pStartEdge.EndIndex || pFlipEdge.EndIndex == pStartEdge.EndIndex || !MeshBuilder.LinesCross(m_oVertices[pFlipEdge.StartIndex].UV, m_oVertices[pFlipEdge.EndIndex].UV, m_oVertices[pStartEdge.StartIndex].UV, m_oVertices[pStartEdge.EndIndex].UV, true, out intersect, false, true))
                        {
                            pChainList.Remove(pEdgeCheckNode);
                        }
                    }
                    pEdgeCheckNode = pNext;
                }
            }
        }
        /// <summary>
        /// Inspects the side of pNextTriCheck opposite the loop's start vertex. If that side
        /// crosses the loop edge and has triangles on both sides, it returns true. It records the
        /// side and triangle when this is the first crossing found or its crossing lies farther
        /// along the loop edge, measured as the dot product of the crossing offset with the loop
        /// edge vector. Otherwise it returns false and leaves the refs unchanged.
        /// </summary>
        private bool findTriangleWhichHasMissingIncidentEdge(TriangleEdge pStartEdge, TriangleEdge pNextEdgeCheck, Triangle pNextTriCheck, ref TriangleEdge pNextMissingEdge, ref Triangle pNextTri, ref double pFarthestAlong)
        {
            BBVector2 newIntersect = BBVector2.Zero;
            int fromIndex = pNextEdgeCheck.GetOtherIndex(pStartEdge.StartIndex);
            int d = pNextTriCheck.GetIndexOpposite(pStartEdge.StartIndex, fromIndex); //index okay
            if (MeshBuilder.LinesCross(m_oVertices[fromIndex].UV, m_oVertices[d].UV, m_oVertices[pStartEdge.StartIndex].UV, m_oVertices[pStartEdge.EndIndex].UV, true, out newIntersect, false, true))//if intersect...
            {
                TriangleEdge pTriEdge = pNextTriCheck.GetEdge(fromIndex, d); //index okay
                if (pTriEdge.TriangleLeft != null && pTriEdge.TriangleRight != null) //index okay
                {
                    if (pNextMissingEdge == null)
                    {
                        pNextTri = pNextTriCheck;
                        pNextMissingEdge = pTriEdge;
                        pFarthestAlong = BBVector2.Dot(newIntersect - m_oVertices[pStartEdge.StartIndex].UV, pStartEdge.Get2DVector(m_oVertices));
                    }
                    else
                    {
                        double dot = BBVector2.Dot(newIntersect - m_oVertices[pStartEdge.StartIndex].UV, pStartEdge.Get2DVector(m_oVertices));
                        // If Get2DVector gives (4, 0) from a start at (0, 0), a crossing at (1, 0)
                        // scores 4 and one at (2.5, 0) scores 10, so the second replaces the
                        // first.
                        if (dot > pFarthestAlong)
                        {
                            pNextTri = pNextTriCheck;
                            pNextMissingEdge = pTriEdge;
                            pFarthestAlong = BBVector2.Dot(newIntersect - m_oVertices[pStartEdge.StartIndex].UV, pStartEdge.Get2DVector(m_oVertices));
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Has an empty body, so every debug message passed to it is built and discarded.
        /// </summary>
        protected void WriteLine(string message)
        {
        }
        
        /// <summary>
        /// True when refIndex lies strictly to the right of the directed edge from AIndex to BIndex
        /// in UV. right - left is the cross product of A - T with B - A, which equals twice the
        /// signed area of A, B, T. A negative value beyond epsilon therefore puts T on the right,
        /// and points within epsilon of the line count as not illegal.
        /// </summary>
        private bool isIllegal(int AIndex, int BIndex, int refIndex)
        {
            BBVector2 A = m_oVertices[AIndex].UV;
            BBVector2 B = m_oVertices[BIndex].UV;
            BBVector2 T = m_oVertices[refIndex].UV;
            BBVector2 AT = A - T;
            BBVector2 TB = B - A;
            double aMax1 = Math.Abs(AT.Y + TB.X);
            double aMax2 = Math.Abs(AT.Y);
            double aMax3 = Math.Abs(TB.X);
            double aMax = Math.Max(aMax1, Math.Max(aMax2, aMax3));
            // epsilon scales with the coordinate differences, so the collinearity tolerance
            // follows the UV scale.
            double epsilon = aMax / 2000000.0;
            double right = AT.X * TB.Y;
            double left = AT.Y * TB.X;
            // For A (0, 0) and B (1, 0), T (0.5, -1) gives right 0 against left 1 with epsilon
            // 1e-6, so it is illegal; T (0.5, 1) gives left -1 and is not.
            return right < left - epsilon;
        }
        /// <summary>
        /// Replaces the edge with the other diagonal of the quad formed by its two triangles, and
        /// rebuilds both triangles in place. It returns false without changes when the edge lacks a
        /// triangle on either side or when the diagonals do not cross, which is the case for a quad
        /// that is not convex. On success pEdge refers to the new diagonal's record, which may be
        /// an edge already in the map.
        /// </summary>
        protected bool FlipTriangles(ref TriangleEdge pEdge)
        {
            if (pEdge.TriangleLeft == null || pEdge.TriangleRight == null) return false;
            Triangle triangle = pEdge.TriangleLeft;
            Triangle neighbor = pEdge.TriangleRight;

            int startIndex = pEdge.StartIndex;
            int endIndex = pEdge.EndIndex;

            int oppositeVertex = neighbor.GetIndexOpposite(startIndex, endIndex);
            int opposite = triangle.GetIndexOpposite(startIndex, endIndex);

            TriangleEdge triangleEdge0 = triangle.GetEdge(endIndex, opposite);
            TriangleEdge triangleEdge1 = triangle.GetEdge(opposite, startIndex);
            TriangleEdge neighborEdge0 = neighbor.GetEdge(startIndex, oppositeVertex);
            TriangleEdge neighborEdge1 = neighbor.GetEdge(oppositeVertex, endIndex);
            BBVector2 intersect;
            if (MeshBuilder.LinesCross(m_oVertices[oppositeVertex].UV, m_oVertices[opposite].UV, m_oVertices[startIndex].UV, m_oVertices[endIndex].UV, true, out intersect, false, false) == false)
            {
                return false;
            }

            m_oVertexEdges[pEdge.StartIndex].Remove(pEdge);
            m_oVertexEdges[pEdge.EndIndex].Remove(pEdge);
            TriangleEdge otherloop;
            // If the new diagonal is already stored, that record is reused and the old edge leaves
            // the map entirely. A stored non-loop record is swapped for the one under the reversed
            // key when that one is a loop edge.
            if (m_oTriangleEdges.TryGetValue(new TriangleEdge(oppositeVertex, opposite, false), out otherloop))
            {
                m_oTriangleEdges.Remove(pEdge);
                //Whoa, looks like we ran into a rib.  due to switching over a vertex rep, we need to use that rib rather than the new edge.
                if (!otherloop.IsLoopEdge)
                {
                    TriangleEdge testneg;
                    if (m_oTriangleEdges.TryGetValue(new TriangleEdge(opposite, oppositeVertex, false), out testneg) && testneg.IsLoopEdge) otherloop = testneg;
                }
                otherloop.AttachTriangle(triangle, startIndex, m_oVertices);
                otherloop.AttachTriangle(neighbor, endIndex, m_oVertices);
                pEdge = otherloop;
            }
            else
            {
                // Otherwise the same edge object is re-keyed: it is removed while its indices
                // still match its map key, given the new indices, and added back, along with the
                // new vertices' edge sets.
                m_oTriangleEdges.Remove(pEdge);
                pEdge.StartIndex = oppositeVertex;
                pEdge.EndIndex = opposite;
                m_oTriangleEdges[pEdge] = pEdge;

                m_oVertexEdges[pEdge.StartIndex].Add(pEdge);
                m_oVertexEdges[pEdge.EndIndex].Add(pEdge);
            }

            // For edge 1-2 with opposite vertices 3 in triangle and 4 in neighbor, triangle
            // becomes (3, 1, 4) and neighbor becomes (3, 4, 2), sharing the new diagonal 4-3.
            triangle.EdgeAB = triangleEdge1;
            triangle.EdgeBC = neighborEdge0;
            triangle.EdgeCA = pEdge;
            triangle.a = opposite;
            triangle.b = startIndex;
            triangle.c = oppositeVertex;
            triangle.flipCount++;

            neighbor.EdgeAB = pEdge;
            neighbor.EdgeBC = neighborEdge1;
            neighbor.EdgeCA = triangleEdge0;
            neighbor.a = opposite;
            neighbor.b = oppositeVertex;
            neighbor.c = endIndex;
            neighbor.flipCount++;

            // In that example side 2-3 moved from triangle to neighbor and side 1-4 from neighbor
            // to triangle, so their records are repointed to the new owners.
            triangleEdge0.ReplaceTriangle(triangle, neighbor);
            neighborEdge0.ReplaceTriangle(neighbor, triangle);
            return true;
        }

        /// <summary>
        /// Copies the nodes, not the values, into a list in their linked order.
        /// </summary>
        private List<LinkedListNode<int>> linkedListToList(LinkedList<int> pLinkedList)
        {
            List<LinkedListNode<int>> pNodeList = new List<LinkedListNode<int>>(pLinkedList.Count);
            for (LinkedListNode<int> pTri = pLinkedList.First; pTri != null; pTri = pTri.Next)
            {
                pNodeList.Add(pTri);
            }
            return pNodeList;
        }

        /// <summary>
        /// advanceNode but wrap to first rather than null.
        /// </summary>
        /// <param name="pNode"></param>
        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            // Treats the list as a ring. pNode must still belong to a list, because a removed
            // node's List is null, and in a one-node list the node is its own successor.
            if (pNode.Next == null) return pNode.List.First;
            return pNode.Next;
        }
        /// <summary>
        /// prevNode but wrap to end rather than null.
        /// </summary>
        /// <param name="pNode"></param>
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            // Same ring rule as advanceNode, wrapping from the first node to the last.
            if (pNode.Previous == null) return pNode.List.Last;
            return pNode.Previous;
        }
    }
}
