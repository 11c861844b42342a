using System.Collections.Generic;
using Mirilix.Util._3D;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Util._3D
{
    public class MeshTriangulator
    {
        public enum FlipMode
        {
            DELAUNAY_3D,        //use 3D angle checking to determine flip, 
                                //mostly for testing
            DELAUNAY_2D,        //use 2D angle checking to determine flip
            MIN_X_DEVIATION,
            MIN_Y_DEVIATION,
            MIN_COMBINED_DEVIATION,
            MIN_NORMAL_DEVIATION,
            TORUS_MODE,         //used to classify an entire 3D surface closed in 
                                //2 directions (ie a donut)
            MOST_VERTICAL,      //want to eliminate steep triangles
            NURBS_MODE,         //evenly distributed triangles, works well on nurbs
            TEST_MODE
        }

        #region Global - All Flip Modes
        
        //the dictionary of vertex indices to their neighbor triangles, used
        //as seed points during Constrained DT
        private Dictionary<int, HashSet<TriangleEdge>> _vertexToEdges = 
            new Dictionary<int, HashSet<TriangleEdge>>();

        //the dictionary of triangle edges, which is initialized with the loop
        //edges and used to avoid duplicate edges during Constrained DT
        private Dictionary<TriangleEdge, TriangleEdge> _allEdges = 
            new Dictionary<TriangleEdge, TriangleEdge>(new TriangleEdgeComparer());
        
        //list of all looped edges 
        private List<TriangleEdge> _loopEdges = new List<TriangleEdge>();
        
        //The hashset of triangles that is created and maintained by
        //    both Constrained DT and DT
        private HashSet<Triangle> _triangles = new HashSet<Triangle>(new TriangleComparer());
        
        //the list of total vertices, to be index by the edges and triangles
        //during processing
        private List<PositionNormalUV> _totalPoints;
        
        //the list of indices, that is the 'to do' list during Constrained DT
        //and used for ordering during general Delaunay (so maintains the same
        //index set)
        private List<int> _unindexedPoints;
        
        private FlipMode _flipMode;

        //which side of the loop edges holds the material, and whether
        //constraint loops have been set
        private bool _useMaterialToCompare, _loopEdgesExist;

        
        //defining filters for that will speed up Delaunay for debugging purposes
        internal static bool _onlyFlipOneTri = false;
        internal static int _flipSingleTriNum = 357;
        internal static bool _fillConvexHull = true;
        internal static bool _fillConcavities = true;
        internal static int _concaveSearchDepth = 300;
        internal static bool _performFlipping = true;
        #endregion Global - All Flip Modes

        //constructor
        public MeshTriangulator(FlipMode pFlipMode, bool pMaterialToLeft, List<PositionNormalUV> pPoints, List<int> pIndices = null)
        {
            _totalPoints = pPoints;
            _flipMode = pFlipMode;
            _useMaterialToCompare = pMaterialToLeft;
            _loopEdgesExist = false;
            
            if (pIndices == null)
            {
                //creation and intialization of the indices & vertex to edges dict
                _unindexedPoints = new List<int>(_totalPoints.Count);
                for (int i = 0; i < _totalPoints.Count; i++)
                {
                    _unindexedPoints.Add(i);
                    _vertexToEdges[i] = new HashSet<TriangleEdge>();
                }
            }
            else
            {
                _unindexedPoints = pIndices;
                foreach (int i in _unindexedPoints)
                    _vertexToEdges[i] = new HashSet<TriangleEdge>();
            }
        }
        
        //used for the the Constrained DT
        //sets the loop edges from pConstraintLoops
        public void SetConstraintLoops(LinkedList<LinkedList<int>> pConstraintLoops)
        {
            _loopEdgesExist = true;
            for (LinkedListNode<LinkedList<int>> loop = pConstraintLoops.First; 
                loop != null; loop = loop.Next)
            {
                for (LinkedListNode<int> point = loop.Value.First; 
                    point != null; point = point.Next)
                {
                    LinkedListNode<int> next = point;
                    LinkedListNode<int> start = advanceNode(point);
                    
                    //creates the TriangleEdg with the bool as a looping condition
                    //which is true to signify it actually is loopEdge
                    TriangleEdge edge = new TriangleEdge(next.Value, start.Value, true);
                    
                    //registers the edge in the edge dictionaries and loop edge list
                    _allEdges[edge] = edge;
                    _loopEdges.Add(edge); 
                    _vertexToEdges[edge.StartIndex].Add(edge);
                    _vertexToEdges[edge.EndIndex].Add(edge);
                }
            }
        }

        #region Triangulation - Flip Modes
        
        //the general Triangulate function that is called
        public List<int> Triangulate()
        {
            //if not even a triangle just return an empty list
            //meaning it has no triangles
            if (_unindexedPoints.Count < 3)
                return new List<int>();
            
            //create the initial seed Triangle based on the first element in the pUnindexedPoints
            Triangle seedTriangle = ConstructSeedTriangle();
            if (seedTriangle == null)
                return new List<int>();
            
            CreateNonoverlappingTriangleSet(seedTriangle);
            
            if (_loopEdgesExist && _fillConvexHull)
            {
	            //fills in loop edges that have no triangle on either side
	            AttemptToFillInConvexHull();
            }
            if (_loopEdgesExist && _fillConcavities)
            {
                AttemptToFillInConcavitiesViaChainFill();
            }

            //this switches flipping on or off for debugging purposes
            if (_performFlipping)
            {
                // NURBS mode builds its mesh with 2D Delaunay flipping rather than with its own
                // area-ratio rule.
                if (_flipMode == FlipMode.NURBS_MODE)
                {
                    FlipTrianglesByHeuristics(FlipMode.DELAUNAY_2D);
                }
                else
                {
                    FlipTrianglesByHeuristics(_flipMode);
                }
            }
            //returns the indices of the triangles created... these are the indices
            //from _totalPoints
            List<int> triangleIndicies = new List<int>();

			//creating return list
            foreach (Triangle t in _triangles)
            {
                // Ignored triangles are left out, and each kept triangle adds its three vertex
                // indices as a consecutive triple.
                if (!t.Ignored)
                {
                    triangleIndicies.Add(t.a);
                    triangleIndicies.Add(t.b);
                    triangleIndicies.Add(t.c);
                }
            }
            return triangleIndicies;
        }

        //create the initial seedTriangle to initialize the _triangles hashset
        private Triangle ConstructSeedTriangle()
        {   
	        //pre removal values of the 1st and 2nd pt in _unindexedPoints
            int A = _unindexedPoints[0];
            UVPair Auv = _totalPoints[A].UV;
            _unindexedPoints.RemoveAt(0);
            _unindexedPoints.Sort(new RadialSorter(_totalPoints, Auv));
            int B = _unindexedPoints[0];
            UVPair Buv = _totalPoints[B].UV;
            
            // Drops every point whose UV coincides with A within DoubleComparer.Precision, since a
            // zero-length first side cannot form a triangle; returns null when all remaining
            // points coincide with A.
            while (UVCompare(Auv, Buv))
            {
                _unindexedPoints.RemoveAt(0);
                if (_unindexedPoints.Count == 0)
                    return null;

                B = _unindexedPoints[0];
                Buv = _totalPoints[B].UV;
            }
            _unindexedPoints.RemoveAt(0);
            
            //we've taken the two closest points to A from _unindexedPoints which we know have unique u & v
            //coords and found a third to create the seedTriangle, such that it has
            //a moderately small radius
            double seedTriangleRadius = double.MaxValue;
            Triangle seedTriangle = null;
            int C_index = 0;
            for (int i = 0; i < _unindexedPoints.Count; i++)
            {
                Triangle test = new Triangle(A, B, _unindexedPoints[i], _totalPoints, null, null);
                double testRadius = System.Math.Sqrt(test.radiusSquared);
                if (testRadius < seedTriangleRadius)
                {
                    seedTriangle = test;
                    seedTriangleRadius = testRadius;
                    C_index = i;
                }
                
                // Candidates arrive sorted by distance from A, so once a point lies more than
                // three times the best circumradius away from A the search stops; every later
                // point is at least that far out.
                if ((_totalPoints[_unindexedPoints[i]].UV - Auv).Length() > (3 * seedTriangleRadius))
                    break;
            }
            
            if (seedTriangle == null)
                return null;

            // C_index still indexes _unindexedPoints because nothing is removed inside the search
            // loop.
            _unindexedPoints.RemoveAt(C_index);
            
            // The seed is rebuilt with the edge and vertex dictionaries so that its edges are
            // registered; the test triangles above were built with null dictionaries and leave no
            // trace in them.
            return new Triangle(seedTriangle.a, seedTriangle.b, seedTriangle.c, _totalPoints, _allEdges, _vertexToEdges);
        }
        
        private void AttemptToFillInConvexHull()
        {            
            foreach(TriangleEdge te in _loopEdges)
            {
                //if neither triangle is set (null) for left and right then
                // its not already present in the convex hull, so we can set them
                if (te.TriangleRight == null && te.TriangleLeft == null)
                {  
                    //the chain of edges crossing the loop edge
                    LinkedList<TriangleEdge> triEdges = ReturnTriangleEdgeToCentroid(te);  
                    if (triEdges != null) 
                    {
                        //fills the concavity
                        FillConcavityWithTriangles(triEdges, te);
                    }
                }
            }
        }
        

        private void AttemptToFillInConcavitiesViaChainFill()
        {
			//the material side of the loop edges decides which neighbor
			//triangles seed the fill

			HashSet<Triangle> trianglesToHull = new HashSet<Triangle>();
			// Which side of a loop edge holds the material decides which neighbor triangles seed
			// the fill.
			if (_useMaterialToCompare)
			{
				foreach (TriangleEdge te in _loopEdges)
					if (te.TriangleRight != null)
					{
						trianglesToHull.Add(te.TriangleRight);
					}
			}
			else
			{
				foreach (TriangleEdge te in _loopEdges)
					if (te.TriangleLeft != null)
					{
						trianglesToHull.Add(te.TriangleLeft);
					}
			}


            List<Triangle> tempResult;
			
            //fill concavities          
            HashSet<Triangle> newTriangles = new HashSet<Triangle>();
            int depth = 0;
            // Each round fills from the triangles made in the previous round; the depth limit
            // stops the rounds when the fill keeps producing new triangles.
            while (trianglesToHull.Count > 0 && depth < _concaveSearchDepth)
            {
                newTriangles = new HashSet<Triangle>();
                foreach (Triangle t in trianglesToHull)
                {
                    tempResult = t.AttemptToFillConcaveArea();
                    foreach (Triangle newT in tempResult)
                        newTriangles.Add(newT);
                }
                trianglesToHull = newTriangles;
                depth++;
            }
        }   

        //master function for building the initial triangle set
        private void CreateNonoverlappingTriangleSet(Triangle seedTriangle)
        {
            TRACE("\n Start CreateNonoverlappingTriangleSet");
            TRACE("seed Triangle: " + seedTriangle.ToString());
            
            //start the initial set and add the seedSet
            _triangles = new HashSet<Triangle>();
            _triangles.Add(seedTriangle);

            //start the "convex hull"
            LinkedList<int> ConvexHull = new LinkedList<int>();
            ConvexHull.AddLast(seedTriangle.a);
            ConvexHull.AddLast(seedTriangle.b);
            ConvexHull.AddLast(seedTriangle.c);
            
            //sort based on seed triangle's circumcenter
            _unindexedPoints.Sort(new RadialSorter(_totalPoints, seedTriangle.circumcenter));
            
            int triangleCount = 0;
            
            foreach (int Point in _unindexedPoints)
            {
                TRACE("number points added so far: " + (triangleCount));
                if(_onlyFlipOneTri && triangleCount > _flipSingleTriNum)
                    break;
                
                triangleCount++;
                UVPair P = _totalPoints[Point].UV;
                TRACE("adding point[" + Point + "] " + P.ToString());

                //sort hull nodes by distance to the new point
                List<LinkedListNode<int>> finalSortedConvexHull  = ConvertLinkedListToListInEntirety(ConvexHull);
                // The hull node nearest the new point is the starting guess for a visible hull
                // segment; the fan then grows backward and forward from it.
                finalSortedConvexHull.Sort(new RadialNodeSorter(_totalPoints, P));
                
                // vi_1 and vi are the nearest hull node and its predecessor; vj_1 and vj track the
                // outer ends of the fan as it is extended in each direction.
                LinkedListNode<int> vi_1 = retreatNode(finalSortedConvexHull[0]);
                LinkedListNode<int> vi = finalSortedConvexHull[0];
                LinkedListNode<int> vj_1 = vi_1;
                LinkedListNode<int> vj = vi;
                
                //triangle fan test line seg from vi_1 to vi
                if (SafeToInsert(vi_1.Value, vi.Value, Point))
                {
                    //populate triangles
                    _triangles.Add(new Triangle(vi_1.Value, vi.Value, Point, _totalPoints, _allEdges, _vertexToEdges));
                    
                    //create triangles for all counterclockwise vertices to vi
                    while (SafeToInsert(retreatNode(vj_1).Value, vj_1.Value, Point))
                    {
                        _triangles.Add(new Triangle(retreatNode(vj_1).Value, vj_1.Value, Point, _totalPoints, _allEdges, _vertexToEdges));
                        vj_1 = retreatNode(vj_1);
                    }
                }
                else
                {
                    //walk along the hull until a segment can take a triangle
                    while (vi != vi_1 && 
                        !SafeToInsert(vi.Value, advanceNode(vi).Value, Point))
                    {
                        vi = advanceNode(vi);            
                    }
                    if (vi == vi_1)
                        continue;

                    vj_1 = vi;
                    vj = advanceNode(vi);        
                    _triangles.Add(new Triangle(vi.Value, vj.Value, Point, _totalPoints, _allEdges, _vertexToEdges));
                }

                //move along adding triangle fan while it is safe
                while (SafeToInsert(vj.Value, advanceNode(vj).Value, Point))                
                {
                    _triangles.Add(new Triangle(vj.Value, advanceNode(vj).Value, Point, _totalPoints, _allEdges, _vertexToEdges));
                    vj = advanceNode(vj);
                }
                
                // Every hull node strictly between vj_1 and vj is now inside the fan and leaves
                // the hull; the new point then takes their place, keeping the hull a closed loop.
                while (advanceNode(vj_1) != vj)
                {
                    ConvexHull.Remove(advanceNode(vj_1));
                }

                ConvexHull.AddAfter(vj_1, Point);
                TRACE("\t|convexhull|");
                foreach (int ch in ConvexHull)
                    TRACE("\t" + ch + " ");
            } 
        }

        //flips the chain of edges until the loop edge appears
        private void FillConcavityWithTriangles(LinkedList<TriangleEdge> 
            TrianglesEdgesToAttemptToConcave, TriangleEdge LoopEdgeBeingChecked)
        {
            // Each pass over the chain tries every crossing edge once; the pass limit of twice the
            // starting chain length stops the loop when some edges never become flippable.
            for (int i = 0, max = TrianglesEdgesToAttemptToConcave.Count*2; 
                TrianglesEdgesToAttemptToConcave.Count > 0 && i < max; i++)
            {
                LinkedListNode<TriangleEdge> te = TrianglesEdgesToAttemptToConcave.First;

                while (te != null)
                {
                    LinkedListNode<TriangleEdge> nextTE = te.Next;

                    TriangleEdge edge = te.Value;
                    if (TryFlip(ref edge))
                    {
                        te.Value = edge;
                        if (edge.Equals(LoopEdgeBeingChecked))
                        {
                            TrianglesEdgesToAttemptToConcave.Remove(te);
                            break;
                        }
                        else
                        {
                            UVPair crossVec;
                            // An edge that now touches a loop-edge endpoint, or no longer crosses
                            // the loop edge, is out of the way and leaves the chain.
                            if (edge.StartIndex == LoopEdgeBeingChecked.StartIndex
                                || edge.EndIndex == LoopEdgeBeingChecked.StartIndex
                                || edge.StartIndex == LoopEdgeBeingChecked.EndIndex
                                || edge.EndIndex == LoopEdgeBeingChecked.EndIndex
                                || !MeshBuilder.LinesCross(
                                    _totalPoints[edge.StartIndex].UV,
                                    _totalPoints[edge.EndIndex].UV,
                                    _totalPoints[LoopEdgeBeingChecked.StartIndex].UV,
                                    _totalPoints[LoopEdgeBeingChecked.EndIndex].UV,
                                    true, out crossVec, false, true))
                            {
                                //the flipped edge no longer crosses the loop edge
                                TrianglesEdgesToAttemptToConcave.Remove(te);
                            }
                        }
                    }


                    te = nextTE;
                }
            }
        }
         
         //returns the chain of triangle edges crossing loopEdge so that it
         //can be flipped by the FillConcavityWithTriangles function
         private LinkedList<TriangleEdge> ReturnTriangleEdgeToCentroid(TriangleEdge loopEdge)
        {
            // Only edges at the loop edge's start vertex are searched, ordered by how closely
            // their direction matches the loop edge, to find the first triangle the loop edge
            // passes through.
            List<TriangleEdge> edges = new List<TriangleEdge>(_vertexToEdges[loopEdge.StartIndex]);
            edges.Sort(new VectorSimilarity(loopEdge, _totalPoints));
            
            edges.Remove(loopEdge);
            Triangle bestTriangle = null;
            TriangleEdge frontEdge = null;
            double maxDot = 0.0;


            //the current behavior of this sorts the edges by VectorSimilarity 
            //so that the first edge should be the one closest to the loopEdge vector
            //we then check its left or right triangle for an edge crossing the loopEdge

            foreach (TriangleEdge e in edges)
            {
                if (e.TriangleLeft != null)
                {
                    if (setTriangleData(loopEdge, e, e.TriangleLeft, ref frontEdge, ref bestTriangle, ref maxDot))
                    {
                        continue;
                    }
                }
                if (e.TriangleRight != null)
                {
                    setTriangleData(loopEdge, e, e.TriangleRight, ref frontEdge, ref bestTriangle, ref maxDot);
                }
            }
            
            //if no crossing edge was found there is nothing to fill
            if (frontEdge == null || bestTriangle == null)
            {
                return null;
            }
             

            LinkedList<TriangleEdge> triangleEdges = new LinkedList<TriangleEdge>();
            triangleEdges.AddLast(frontEdge);

            // The walk steps into the triangle across each crossing edge and records every edge
            // the loop edge crosses until it reaches the loop edge's end vertex.
            Triangle currentTriangle = frontEdge.Flip(bestTriangle);
             

            while (currentTriangle != null)
            {
                //the current edge in our linked list and the index
                //of the opposite vertex to it
                
                TriangleEdge currentEdge = triangleEdges.Last.Value;
                int edgeOppositeIndex = currentTriangle.GetIndexOpposite(currentEdge);
                
                //the edge in the direction of the opposite vertex from 
                //the previously added edge
                TriangleEdge oppositeEdge = currentTriangle.GetEdge(currentEdge.StartIndex, edgeOppositeIndex);
                
                //if opposite edge goes all the way to the end of our linecheck, 
                //then we've found a path to the end and we can stop searching
                if (oppositeEdge.StartIndex == loopEdge.EndIndex ||
                    oppositeEdge.EndIndex == loopEdge.EndIndex)
                {
                    break;
                }

                //if the opposite edge crosses the loop edge it is added to the chain
                UVPair crossVec;
                if (MeshBuilder.LinesCross(_totalPoints[oppositeEdge.StartIndex].UV,
                    _totalPoints[oppositeEdge.EndIndex].UV,
                    _totalPoints[loopEdge.StartIndex].UV, _totalPoints[loopEdge.EndIndex].UV,
                    true, out crossVec, false, true))
                {
                    triangleEdges.AddLast(oppositeEdge);
                    currentTriangle = oppositeEdge.Flip(currentTriangle);
                }
                    //otherwise interrogate the other edge of the triangle
                else
                {
                    oppositeEdge = currentTriangle.GetEdge(currentEdge.EndIndex, edgeOppositeIndex);

                    // The second side is taken only when it really crosses and does not touch the
                    // end vertex; otherwise the walk stops with the chain collected so far.
                    if (!(oppositeEdge.StartIndex == loopEdge.EndIndex ||
                          oppositeEdge.EndIndex == loopEdge.EndIndex ||
                          !MeshBuilder.LinesCross(_totalPoints[oppositeEdge.StartIndex].UV,
                        _totalPoints[oppositeEdge.EndIndex].UV,
                        _totalPoints[loopEdge.StartIndex].UV,
                        _totalPoints[loopEdge.EndIndex].UV, true, out crossVec,
                        false, true)))
                    {
                        triangleEdges.AddLast(oppositeEdge);
                        currentTriangle = oppositeEdge.Flip(currentTriangle);
                    }
                    else
                    {
                        break;
                    }
                } 
            }
            return triangleEdges;
        }
            
         //private helper function to ReturnTriangleEdgeToCentroid
         private bool setTriangleData(TriangleEdge currentEdge, TriangleEdge currentEdgeFromSort, Triangle currentTriangle, ref TriangleEdge frontEdge, ref Triangle bestTriangle, ref double maxDot)
         {
             //find the edge of this triangle opposite the loop edge's start vertex
             UVPair crossVec =  UVPair.Zero;
             // The edge's far vertex and the triangle's third vertex span the side opposite the
             // loop edge's start; the loop edge must cross that side to leave the triangle.
             int startCurrentEdgeIndexInTriangle = currentEdgeFromSort.Opposite(
                 currentEdge.StartIndex);
             int endCurrentEdgeIndexInTriangle = currentTriangle.GetIndexOpposite(
                 currentEdge.StartIndex, startCurrentEdgeIndexInTriangle);
             
             if (MeshBuilder.LinesCross(_totalPoints[startCurrentEdgeIndexInTriangle].UV,
                     _totalPoints[endCurrentEdgeIndexInTriangle].UV,
                     _totalPoints[currentEdge.StartIndex].UV,
                     _totalPoints[currentEdge.EndIndex].UV,
                     true, out crossVec, false, true))
             {
                 TriangleEdge testEdge =
                     currentTriangle.GetEdge(
                         startCurrentEdgeIndexInTriangle,
                         endCurrentEdgeIndexInTriangle);

                 // Only an interior side with triangles on both sides can be flipped later, so a
                 // boundary side is not used as the front edge.
                 if (testEdge.TriangleLeft != null && testEdge.TriangleRight != null)
                 {
                     if (frontEdge == null)
                     {
                         bestTriangle = currentTriangle;
                         frontEdge = testEdge;
                         // The dot product is the distance along the loop edge to the crossing
                         // point; the candidate that crosses furthest along is kept.
                         maxDot = UVPair.Dot(crossVec - _totalPoints[currentEdge.StartIndex].UV,
                                         currentEdge.Get2DVector(_totalPoints));
                     }
                     else
                     {
                         double testDot = UVPair.Dot(
                             crossVec - _totalPoints[currentEdge.StartIndex].UV,
                             currentEdge.Get2DVector(_totalPoints));
                         
                         if (testDot > maxDot)
                         {
                             bestTriangle = currentTriangle;
                             frontEdge = testEdge;
                             maxDot = UVPair.Dot(crossVec - _totalPoints[currentEdge.StartIndex].UV,
                                        currentEdge.Get2DVector(_totalPoints));
                         }
                     }
                     return true;
                 }
             }

             return false;
         }

         //first checks the left and right triangles of tE, then flips the edge
         //if the diagonals of the two triangles cross
         private bool TryFlip(ref TriangleEdge tE)
        {
            TRACE("\n\tTryFlip: " + tE.ToString());
            if (tE.TriangleLeft == null || tE.TriangleRight == null)
            {
                TRACE(tE.ToString() + " has null neighbor, can't flip");
                return false;
            }
             
            Triangle left = tE.TriangleLeft;
            Triangle right = tE.TriangleRight;
            TRACE("flipping " + tE.ToString());
            TRACE("left: " + left.ToString());
            TRACE("right: " + right.ToString());

            int start = tE.StartIndex;
            int end = tE.EndIndex;
            
            int tOpp = right.GetIndexOpposite(start, end);
            int oOpp = left.GetIndexOpposite(start, end);
             
            TriangleEdge edge24 = left.GetEdge(end, oOpp);
            TriangleEdge edge41 = left.GetEdge(oOpp, start);
            TriangleEdge edge13 = right.GetEdge(start, tOpp);
            TriangleEdge edge32 = right.GetEdge(tOpp, end);
            
            TRACE("edge24:" + edge24.ToString());
            TRACE("edge41:" + edge41.ToString());
            TRACE("edge13:" + edge13.ToString());
            TRACE("edge32:" + edge32.ToString());
            
            //the shared edge is only flipped if it crosses the segment
            //between the two opposite vertices

            UVPair garbage;
            // The quad has to be convex for a flip; if the diagonals do not cross, the new edge
            // would lie outside the pair and the triangles would overlap.
            if (!MeshBuilder.LinesCross(
                _totalPoints[tOpp].UV, 
                _totalPoints[oOpp].UV, 
                _totalPoints[start].UV, 
                _totalPoints[end].UV, 
                true, out garbage, false, false))
            {
                TRACE("not flipping: shared edges dont cross - <"+tOpp+","+oOpp+"> <"+start+","+end+">");
                return false;
            }
            
            // The old edge leaves both vertex sets before its indices change; the sets and
            // _allEdges hash by endpoints, so changing them in place would orphan the entry.
            _vertexToEdges[tE.StartIndex].Remove(tE);
            _vertexToEdges[tE.EndIndex].Remove(tE);
            
            TriangleEdge edge;
             //flipped edge already in _allEdges? 
            if (_allEdges.TryGetValue(new TriangleEdge(tOpp, oOpp, false), out edge))
            {
                _allEdges.Remove(tE);
                if (edge.IsLoopEdge)
                {
                    TRACE("is loop edge");
                }
                else
                {
                    //prefer the inverted edge if it is a loop edge
                    TriangleEdge invertedSharedEdge;
                    // The lookup passes false for the loop flag, so the reversed direction is
                    // checked too and a loop edge stored the other way round is preferred.
                    if (_allEdges.TryGetValue(new TriangleEdge(oOpp, tOpp, false), out invertedSharedEdge)
                        && invertedSharedEdge.IsLoopEdge)
                    {
                        TRACE("found loopedge when inverted: " + invertedSharedEdge.ToString());
                        TRACE("probably shouldn't get here anymore");
                        edge = invertedSharedEdge;
                    }
                }
                
                edge.ReplaceEdge(left, start, _totalPoints);
                edge.ReplaceEdge(right, end, _totalPoints);
                tE = edge;

                TRACE("flipped edge " + tE.ToString() + " already exists (" + edge.ToString() + ")");
                
            }
             //flipped edge not in _allEdges
            else
            {
                _allEdges.Remove(tE);
                // The edge object is re-keyed in place, so triangles and chains holding it see the
                // new diagonal; it has to be removed from _allEdges before this and re-added
                // after.
                tE.StartIndex = tOpp;
                tE.EndIndex = oOpp;

                //assigned edge in _allEdges
                _allEdges[tE] = tE;
                _vertexToEdges[tE.StartIndex].Add(tE);
                _vertexToEdges[tE.EndIndex].Add(tE);
            }

            TRACE("edge flipped to " + tE.ToString());
             
             //assigning the new corners and edges for flip
            left.EdgeAB = edge41;
            left.EdgeBC = edge13;
            left.EdgeCA = tE;

            left.a = oOpp;
            left.b = start;
            left.c = tOpp;
            left.flipCount++;

            right.EdgeAB = tE;
            right.EdgeBC = edge32;
            right.EdgeCA = edge24;

            right.a = oOpp;
            right.b = tOpp;
            right.c = end;
            right.flipCount++;

            //updating the neighbors attributes for the flipped triangle's neighbord
            edge24.ReplaceNeighbor(left, right);
            edge13.ReplaceNeighbor(right, left);

            TRACE("End TryFlip: " + tE.ToString() + "\n");
            return true;
        }

        //checks whether a triangle from the segment s-e to the point t can be inserted
        private bool SafeToInsert(int s, int e, int t)
        {
            UVPair start = _totalPoints[s].UV;
            UVPair end = _totalPoints[e].UV;
            UVPair test = _totalPoints[t].UV;

            UVPair testToStart = start - test;
            UVPair startToEnd = end - start;
            TRACE("s"+s+",e"+e+",t"+t);
            TRACE("start: " + start);
            TRACE("end: " + end);
            TRACE("test: " + test);
            TRACE("testToStart: " + testToStart);
            TRACE("startToEnd: " + startToEnd);

	        // The tolerance scales with the operand sizes, for example magnitudes of 2 give 2 /
	        // 2e6 = 1e-6, so nearly collinear points are not treated as visible.
	        double tol = 
	            System.Math.Max(System.Math.Abs(testToStart.V + startToEnd.U),
	            System.Math.Max(System.Math.Abs(testToStart.V),System.Math.Abs(startToEnd.U)))
	            /2e+06;
            double firstMeasure = testToStart.U * startToEnd.V;
            double secondMeasure = testToStart.V * startToEnd.U;
            
            TRACE(firstMeasure + " <? " + secondMeasure);
            TRACE("with tolerance: " + tol);
            TRACE(firstMeasure + " <? " + (secondMeasure-tol));
            
            // True only when the cross product of (start - test) and (end - start) is negative
            // beyond the tolerance, so collinear or inner-side points are rejected.
            return firstMeasure < secondMeasure - tol;
        }
         
         //the general helper, Turns a LinkedList<int> into a list of its nodes
         private List<LinkedListNode<int>> ConvertLinkedListToListInEntirety(LinkedList<int> LList)
         {
             List<LinkedListNode<int>> someVariableIdontCareAbout = 
                 new List<LinkedListNode<int>>(LList.Count);
             
             for (LinkedListNode<int> ch = LList.First; 
                     ch != null; ch = ch.Next)
                 {
                     someVariableIdontCareAbout.Add(ch);
                 }

             return someVariableIdontCareAbout;
         }

         private void TRACE(string pString)
         {
         }
        #endregion Triangulation - Flip Modes

        #region Flipping - All Flip Modes
        
        //this function flips triangles based on the heuristics defined by
        //the current flip mode
        private void FlipTrianglesByHeuristics(FlipMode pHeuristic)
        {
            int iterationCount = 0;
            int num_flips = 0;
            bool noneFlipped = false;
            //set the number of flipping attempts per triangle to at least 50
            int flipLimit = System.Math.Max(50, _triangles.Count/2);

            double avgFlipCount = 0.0;
            double stddevFlipCount = 0.0;

            while (!noneFlipped)
            {
                //setting number of flips, number of flipped triangles and whether or not
                //more flips are necessary
                num_flips = 0;
                stddevFlipCount = 0.0;
                noneFlipped = true;

                //iterate through triangles, 3 triangle edge flips per, managing the above
                //vars as necessary
                foreach (Triangle check in _triangles)
                {
                    TRACE("-----\n\n***flip triangle: " + check);

                    // Triangles over the limit or ignored still count toward the flip totals, so
                    // the average and spread below cover every triangle.
                    if (check.flipCount >= flipLimit || check.Ignored)
                    {
                        if (check.flipCount >= flipLimit)
                        {
                            TRACE("***One.over limit " + flipLimit);
                        }

                        num_flips += check.flipCount;
                        stddevFlipCount += (check.flipCount - avgFlipCount) * (check.flipCount - avgFlipCount);
                    }
                    else
                    {
                        int numFlips_perTri = 0;

                        // Loop edges are constraints and are never offered for flipping.
                        if (!check.EdgeAB.IsLoopEdge)
                        {
                            Triangle neighborAB = check.GetNeighborAB();
                            if (neighborAB != null && neighborAB.flipCount < flipLimit && !neighborAB.Ignored)
                            {
                                TriangleEdge flipper = check.EdgeAB;
                                TRACE("***flip edge: " + flipper);
                                if (DeterminePotentialFlip(check, neighborAB, ref flipper, pHeuristic))
                                {
                                    noneFlipped = false;
                                    numFlips_perTri++;
                                }
                            }
                            if (neighborAB != null && neighborAB.flipCount >= flipLimit)
                            {
                                TRACE("***AB.over limit " + flipLimit);
                            }
                        }
                        if (!check.EdgeBC.IsLoopEdge)
                        {
                            Triangle neighborBC = check.GetNeighborBC();
                            if (neighborBC != null && neighborBC.flipCount < flipLimit && !neighborBC.Ignored)
                            {
                                TriangleEdge flipper = check.EdgeBC;
                                TRACE("***flip edge: " + flipper);
                                if (DeterminePotentialFlip(check, neighborBC, ref flipper, pHeuristic))
                                {
                                    noneFlipped = false;
                                    numFlips_perTri++;
                                }
                            }
                            if (neighborBC != null && neighborBC.flipCount >= flipLimit)
                            {
                                TRACE("***BC.over limit " + flipLimit);
                            }
                        }
                        if (!check.EdgeCA.IsLoopEdge)
                        {
                            Triangle neighborCA = check.GetNeighborCA();
                            if (neighborCA != null && neighborCA.flipCount < flipLimit && !neighborCA.Ignored)
                            {
                                TriangleEdge flipper = check.EdgeCA;
                                TRACE("***flip edge: " + flipper);
                                if (DeterminePotentialFlip(check, neighborCA, ref flipper, pHeuristic))
                                {
                                    noneFlipped = false;
                                    numFlips_perTri++;
                                }
                            }
                            if (neighborCA != null && neighborCA.flipCount >= flipLimit)
                            {
                                TRACE("***CA.over limit " + flipLimit);
                            }
                        }

                        num_flips += numFlips_perTri;
                        stddevFlipCount += (check.flipCount - avgFlipCount) * (check.flipCount - avgFlipCount);
                    }
                }

                // After six rounds the cap follows the flip statistics: mean plus three standard
                // deviations, never below 50 nor above half the triangle count, so a few looping
                // triangles stop early. For example mean 20 and spread 10 give 50.
                if (iterationCount > 5)
                {
                    double stddev = System.Math.Sqrt(stddevFlipCount / _triangles.Count);
                    avgFlipCount = (double)num_flips / (double)_triangles.Count;
                    flipLimit = System.Math.Max(50, System.Math.Min(_triangles.Count / 2, (int)(avgFlipCount + stddev * 3.0)));
                }
                
                iterationCount++;
            }
        }

         //essentially just a switch provided to process the edge based on FlipMode
         private bool DeterminePotentialFlip(Triangle pLeftTri, Triangle pRightTri, ref TriangleEdge pEdge, FlipMode pFlipMode)
        {
             FlipMode i = pFlipMode;
             switch (i)
             {
                 case FlipMode.DELAUNAY_3D:
                     return FlipIfDelaunay3d(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.DELAUNAY_2D:
                     return FlipIfDelaunay(pLeftTri, pRightTri, ref pEdge, -1e-3);
                 
                 case FlipMode.MIN_COMBINED_DEVIATION:
                     return FlipIfMinCombinedDeviation(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.MIN_NORMAL_DEVIATION:
                     return FlipIfMinNormalDeviation(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.MIN_X_DEVIATION:
                     return FlipIfMinXDeviation(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.MIN_Y_DEVIATION:
                     return FlipIfMinYDeviation(pLeftTri, pRightTri, ref pEdge);

                 case FlipMode.MOST_VERTICAL:
                     return FlipMostVertical(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.TORUS_MODE:
                     return FlipTorusMode(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.NURBS_MODE:
                     return FlipNurbsMode(pLeftTri, pRightTri, ref pEdge);
                 case FlipMode.TEST_MODE:
                     return FlipTestMode(pLeftTri, pRightTri, ref pEdge);

                 default:
                     return false;
             }
         }

         //heuristic... only flips if the triangles are not Delaunay via 
         //the opposite angles in 3d, or if the flipped edge is a loop edge
         private bool FlipIfDelaunay3d(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int leftIndex = pLeft.GetIndexOpposite(pEdge);
            int rightIndex = pRight.GetIndexOpposite(pEdge);
            
            double leftAngle = pLeft.Get3DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            double rightAngle = pRight.Get3DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            
            double angleCrossOver = System.Math.PI - leftAngle - rightAngle;
            TriangleEdge crossTestEdge;
            
            // Flips when the two opposite angles sum to more than pi by over 1e-3, meaning the
            // circumcircle test fails, or when the new diagonal would be a loop edge.
            return (angleCrossOver < -1e-3 || 
                    (_allEdges.TryGetValue(new TriangleEdge(leftIndex, rightIndex, false), out crossTestEdge)
                    && crossTestEdge.IsLoopEdge)) 
                    && TryFlip(ref pEdge);
        }

         //main implementation of Delaunay... 
         //NOTE: pTolerance can give incorrect meshes with all the triangles inverted
         //it is not recommended to change this parameter
         private bool FlipIfDelaunay(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge, double 
             pTolerance = -1e-3)
        {
            int leftIndex = pLeft.GetIndexOpposite(pEdge);
            int rightIndex = pRight.GetIndexOpposite(pEdge);
            
            double leftAngle = pLeft.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            double rightAngle = pRight.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            
            double angleCrossOver = System.Math.PI - leftAngle - rightAngle;
            
			TriangleEdge crossTestEdge;
            //if it fails to satisfy angle cross over it can also return true if the flipped edge
            //is a loop edge
            //angle crossover is the gap between the total angle (pi) and the sum
            //of the two opposite angles
            return (angleCrossOver < pTolerance || 
                    (_allEdges.TryGetValue(new TriangleEdge(leftIndex, rightIndex, false), out crossTestEdge)
                    && crossTestEdge.IsLoopEdge)) 
                    && TryFlip(ref pEdge);
        }



         //most basic heuristic: flips if the new edge spans less in the u direction
         private bool FlipMostVertical(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int leftIndex = pLeft.GetIndexOpposite(pEdge);
            int rightIndex = pRight.GetIndexOpposite(pEdge);

            double currDx = System.Math.Abs(_totalPoints[pEdge.StartIndex].UV.U - _totalPoints[pEdge.EndIndex].UV.U);
            double testDx = System.Math.Abs(_totalPoints[leftIndex].UV.U - _totalPoints[rightIndex].UV.U);
            return testDx < currDx && TryFlip(ref pEdge);
        }

         //heuristic to remove triangles with a large x extent
         private bool FlipIfMinXDeviation(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);
            double dx = 0.06;
            
            Triangle neighborTri1 =
                new Triangle(pEdge.StartIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);
            Triangle neighborTri2 =
                new Triangle(pEdge.EndIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);

            double currTri1Dx_dist = pLeft.Get_dx_dist(_totalPoints);
            double currTri2Dx_dist = pRight.Get_dx_dist(_totalPoints);
            double testTri1Dx_dist = neighborTri1.Get_dx_dist(_totalPoints);
            double testTri2Dx_dist = neighborTri2.Get_dx_dist(_totalPoints);
            
            // Flips whenever either triangle's extent passes 0.06, even if the flipped pair is no
            // smaller, or when the flipped pair's total extent is smaller.
            return (currTri1Dx_dist > dx || currTri2Dx_dist > dx || testTri1Dx_dist + testTri2Dx_dist < currTri1Dx_dist + currTri2Dx_dist) && TryFlip(ref pEdge);
        }

        //same for Xdeviation...
        private bool FlipIfMinYDeviation(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);
            double dy = 0.06;
            
            Triangle neighborTri1 =
                new Triangle(pEdge.StartIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);
            Triangle neighborTri2 =
                new Triangle(pEdge.EndIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);

            double currTri1Dy_dist = pLeft.Get_dy_dist(_totalPoints);
            double currTri2Dy_dist = pRight.Get_dy_dist(_totalPoints);
            double testTri1Dy_dist = neighborTri1.Get_dy_dist(_totalPoints);
            double testTri2Dy_dist = neighborTri2.Get_dy_dist(_totalPoints);
            
            return (currTri1Dy_dist > dy || currTri2Dy_dist > dy || testTri1Dy_dist + testTri2Dy_dist < currTri1Dy_dist + currTri2Dy_dist) && TryFlip(ref pEdge);
        }

         //yep same for Xdeviation...
         private bool FlipIfMinCombinedDeviation(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);
            double d = 0.06;

            Triangle neighborTri1 =
                new Triangle(pEdge.StartIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);
            Triangle neighborTri2 =
                new Triangle(pEdge.EndIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);

            double currTri1Dy_dist = pLeft.Get_dy_dist(_totalPoints);
            double currTri2Dy_dist = pRight.Get_dy_dist(_totalPoints);
            double currTri1Dx_dist = pLeft.Get_dx_dist(_totalPoints);
            double currTri2Dx_dist = pRight.Get_dx_dist(_totalPoints);

            double testTri1Dy_dist = neighborTri1.Get_dy_dist(_totalPoints);
            double testTri2Dy_dist = neighborTri2.Get_dy_dist(_totalPoints);
            double testTri1Dx_dist = neighborTri1.Get_dx_dist(_totalPoints);
            double testTri2Dx_dist = neighborTri2.Get_dx_dist(_totalPoints);

            double currTri1Aggregate = currTri1Dx_dist + currTri1Dy_dist;
            double currTri2Aggregate = currTri2Dx_dist + currTri2Dy_dist;
            double testTri1Aggregate = testTri1Dx_dist + testTri1Dy_dist;
            double testTri2Aggregate = testTri2Dx_dist + testTri2Dy_dist;

            return (currTri1Aggregate > d || currTri2Aggregate > d || testTri1Aggregate + testTri2Aggregate < currTri1Aggregate + currTri2Aggregate) && TryFlip(ref pEdge);
        }

         //flips if the flipped pair has less normal deviation than the current pair
         private bool FlipIfMinNormalDeviation(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);

            Triangle neighborTri1 =
                new Triangle(pEdge.StartIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);
            Triangle neighborTri2 =
                new Triangle(pEdge.EndIndex, pLeftEdgeIndex, pRightEdgeIndex, _totalPoints, null, null);

            double currTri1Deviation = pLeft.Get_normal_deviation(_totalPoints);
            double currTri2Deviation = pRight.Get_normal_deviation(_totalPoints);
            double testTri1Deviation = neighborTri1.Get_normal_deviation(_totalPoints);
            double testTri2Deviation = neighborTri2.Get_normal_deviation(_totalPoints);

            return testTri1Deviation + testTri2Deviation < currTri1Deviation + currTri2Deviation
                && System.Math.Abs(testTri1Deviation) > -2.5
                && System.Math.Abs(testTri2Deviation) > -2.5
                && TryFlip(ref pEdge);
        }

         //currently plain Delaunay flipping
         private bool FlipTorusMode(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            if (FlipIfDelaunay(pLeft, pRight, ref pEdge))
                return true;

            return false;
        }

         //flips if the areas of the two triangles differ by more than a factor of 4
         private bool FlipNurbsMode(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);
            
            double tri1Angle = pLeft.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            double tri2Angle = pRight.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            // Each area is half the product of the two sides at the opposite vertex times the sine
            // of the angle between them.
            double tri1Area =
                0.5 * (_totalPoints[pEdge.StartIndex].UV - _totalPoints[pLeftEdgeIndex].UV).Length() *
                (_totalPoints[pEdge.EndIndex].UV - _totalPoints[pLeftEdgeIndex].UV).Length() * System.Math.Sin(tri1Angle);
            double tri2Area =
                0.5 * (_totalPoints[pEdge.StartIndex].UV - _totalPoints[pRightEdgeIndex].UV).Length() *
                (_totalPoints[pEdge.EndIndex].UV - _totalPoints[pRightEdgeIndex].UV).Length() * System.Math.Sin(tri2Angle);

            double tri1_2Area = tri1Area / tri2Area;
            // Flips only when one area is more than four times the other; a zero area on the right
            // gives an infinite or NaN ratio.
            return (tri1_2Area < .25 || tri1_2Area > 4.0) && TryFlip(ref pEdge);
        }

        private bool FlipTestMode(Triangle pLeft, Triangle pRight, ref TriangleEdge pEdge)
        {
            int pLeftEdgeIndex = pLeft.GetIndexOpposite(pEdge);
            int pRightEdgeIndex = pRight.GetIndexOpposite(pEdge);
            
            double tri1Angle = pLeft.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            double tri2Angle = pRight.Get2DAngleOpposite(pEdge.StartIndex, pEdge.EndIndex, _totalPoints);
            double angleCrossOver = (System.Math.PI - tri1Angle - tri2Angle);
            TriangleEdge crossTestEdge;
            
            // Same test as Delaunay flipping with a looser tolerance of 0.1 radians.
            return (angleCrossOver < -1e-1 || 
                    (_allEdges.TryGetValue(new TriangleEdge(pLeftEdgeIndex, pRightEdgeIndex, false), out crossTestEdge) 
                    && crossTestEdge.IsLoopEdge)) 
                && TryFlip(ref pEdge);
        }
        #endregion Flipping - All Flip Modes
        #region VectorSimilarity Comparison

        //comparator for the VectorSimilarity private helper function
        private class VectorSimilarity : 
            Comparer<TriangleEdge>
        {
            private int _firstIndex;
            private UVPair _primaryVector;
            private List<PositionNormalUV> _points;
            
            public VectorSimilarity(TriangleEdge pBaseEdge, 
                List<PositionNormalUV> pPoints)
            {
                _firstIndex = pBaseEdge.StartIndex;
                _primaryVector = pPoints[pBaseEdge.EndIndex].UV - pPoints[pBaseEdge.StartIndex].UV;
                _primaryVector.Normalize();
                _points = pPoints;
            }
            
            public override int Compare(TriangleEdge x, TriangleEdge y)
            {
                UVPair difference1 = _points[x.EndIndex].UV - _points[x.StartIndex].UV;
                
                // Edges are turned to point away from the shared start vertex, so larger dot
                // products mean closer alignment with the base edge.
                if (x.StartIndex != _firstIndex) 
                    difference1 = -difference1;

                UVPair difference2 = _points[y.EndIndex].UV - _points[y.StartIndex].UV;
                
                if (y.StartIndex != _firstIndex) 
                    difference2 = -difference2;
                double currentDot = UVPair.Dot(difference1, _primaryVector);
                // The arguments are swapped so that the list is sorted in descending order of
                // alignment.
                return UVPair.Dot(difference2, _primaryVector).CompareTo(currentDot);
            }
        }
        #endregion VectorSimilarity Comparison

        #region RadialSorter Comparison
        //the comparison of indices based on the proximity of two points to
        //a third central point
        private class RadialSorter : 
            Comparer<int>
        {
            private List<PositionNormalUV> _points;
            private UVPair _center;
            
            public RadialSorter(List<PositionNormalUV> pTotalPoints, UVPair pCenter)
            {
                _points = pTotalPoints;
                _center = pCenter;
            }
            
            public override int Compare(int x, int y)
            {
                //squared distances are compared, which avoids the square roots
                double xRadius, yRadius;

                UVPair difference = _points[x].UV - _center;
                xRadius = difference.LengthSquared();
                yRadius = (_points[y].UV - _center).LengthSquared();

                return xRadius.CompareTo(yRadius);
            }
        }
        #endregion RadialSorter Comparison
        
        #region RadialNodeSorter Comparison
        //another utility class
        public class RadialNodeSorter :
            Comparer<LinkedListNode<int>>
        {
            private List<PositionNormalUV> _points;
            private UVPair _center;
            
            public RadialNodeSorter(List<PositionNormalUV> pTotalPoints, UVPair pCenter)
            {
                _points = pTotalPoints;
                _center = pCenter;
            }
            
            public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
            {
                double xRadius, yRadius;

                UVPair difference = _points[x.Value].UV - _center;
                xRadius = difference.LengthSquared();
                yRadius = (_points[y.Value].UV - _center).LengthSquared();

                return xRadius.CompareTo(yRadius);
            }
        }
        #endregion RadialNodeSorter Comparison

        #region LinkedList<T> Helper Functions
        //circular step forward
        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            // The hull list is treated as a ring: stepping past the last node wraps to the first.
            return pNode.Next == null ? pNode.List.First : pNode.Next;
        }
        //circular step backward
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            return pNode.Previous == null ? pNode.List.Last : pNode.Previous;
        }
        #endregion LinkedList<T> Helper Functions

        #region UV Comparison Struct
        public static bool UVCompare(UVPair v1, UVPair v2)
        {
            return (DoubleComparer.Equals(v1.U, v2.U, DoubleComparer.Precision) && 
                    DoubleComparer.Equals(v1.V, v2.V, DoubleComparer.Precision));
        }
         #endregion UV Comparison Struct
    }
}
