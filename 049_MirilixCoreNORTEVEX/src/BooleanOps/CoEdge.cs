using System;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    #region Class CoEdge
    public class CoEdge
    {
        /// <summary>
        /// The Edge container that provides
        /// the Ray
        /// </summary>
        public Edge Edge { get; private set; }

        /// <summary>
        /// The direction of the Ray used to create
        /// the Segment.  If False then the Start and End
        /// have been reversed.
        /// </summary>
        public bool CoOriented { get; private set; }

        public PolyFace Face { get; private set; } = null;


        /// <summary>
        /// Follows the coedge's orientation: when CoOriented is false this is the underlying Edge's
        /// End.
        /// </summary>
        public Vertex Start
        {
            get
            {
                if (CoOriented)
                    return Edge.Start;
                return Edge.End;
            }
        }

        public Vertex End
        {
            get
            {
                if (CoOriented)
                    return Edge.End;
                return Edge.Start;
            }
        }

        /// <summary>
        /// Points from Start to End, so it flips sign when Reverse is called. It is not normalized.
        /// </summary>
        public BBVector3 Vector
        {
            get
            {
                return End.Position - Start.Position;
            }
        }


        /// <summary>
        /// The face stays unset until SetParentFace is called.
        /// </summary>
        public CoEdge(Edge pEdge, bool pCoOriented)
        {
            Edge = pEdge;
            CoOriented = pCoOriented;
            Face = null;
        }


        #region Edge Methods
        /// <summary>
        /// Reverses the orientation of the CoEdge to have it be
        /// as if the Vertexes had been reversed in creation.
        /// This function also returns the CoEdge.
        /// </summary>
        internal CoEdge Reverse()
        {
            // Changes this instance in place rather than making a copy. Any FaceAdjacency built
            // from the old Vector keeps its earlier FaceDirection.
            CoOriented = !CoOriented;
            return this;
        }
        #endregion

        public void SetParentFace( PolyFace pFace )
        {
            Face = pFace;
        }

        public void ClearParentFace()
        {
            Face = null;
        }


        #region Edge Polyhedron Operations

        /// <summary>
        /// Sets or resets the membership of the Underlying Edge to
        /// the provided Polyhedron.  NOTE: This method can change
        /// the orientation of the Edge!
        /// </summary>
        /// <param name="pPolyhedron"></param>
        internal void MoveToPolyhedron( Polyhedron pPolyhedron )
        {
            // If the edge already belongs to this polyhedron, the edge and orientation stay
            // unchanged.
            if( Edge.Polyhedron != pPolyhedron )
            {
                // Start and End are read while the old Edge is still set, so the traversal
                // direction in vertex terms is kept. CoOriented is then recomputed against the
                // direction of the new edge.
                Edge testEdge = pPolyhedron.GetEdge( Start, End );
                CoOriented = (testEdge.Start == Start);
                Edge = testEdge;
            }
        }


        internal CoEdge Clone( Polyhedron pPolyhedron )
        {
            // Builds a new CoEdge on the target polyhedron's edge with the same Start-to-End
            // direction. The copy has no parent face.
            Edge testEdge = pPolyhedron.GetEdge( Start, End );

            return new CoEdge( testEdge, (Start == testEdge.Start) );
        }

        #endregion


        internal bool SplitsVolumeEnclosingPair( BBVector3 pTestVector )
        {
            // A zero vector has no direction, so it never counts as split.
            if( pTestVector.Length() == 0 )
                return false;

            // This CoEdge separates or is "between" most of the Faces
            // that surround it.  There are edge cases where this is not
            // the case... find those and handle them.
            // The test here is to verify that the pair of Adjacent faces 
            // that "enclose" the pTestVector don't have an 'edge' that
            // resides on top of the vector.  Not only does the Vector have
            // to be between the Face vectors but the vector can't be
            // "on top of" either vector.  In that case we don't have a 
            // good enough method to find the Enclosing Faces.

            var testFA = Edge.AdjacentFaces.First;
            // Adjacencies are taken as consecutive pairs: first with second, third with fourth,
            // and so on. An empty list returns false.
            while( testFA != null )
            {
                FaceAdjacency fa1 = testFA.Value;
                testFA = testFA.Next;
                if( testFA == null )  // Adjacent Edges need to be in pairs
                    return false;  // this CoEdge has DeadEnds
                FaceAdjacency fa2 = testFA.Value;
                testFA = testFA.Next;

                // the FaceDirection is the normalized Vector within the 
                // plane of the face and normal to the CoEdge
                if( BBVector3.VectorIsBetween( pTestVector, fa1.FaceDirection, fa2.FaceDirection, -Edge.Ray.Direction, false ) == true )
                {
                    // found a "close boundary"
                    if( Math.Abs( BBVector3.AngleBetween( pTestVector, fa1.FaceDirection, Edge.Ray.Direction.Normalized() ) ) > 1e-05 )
                    {
                        // The vector must be more than 1e-05 away from both face directions, in
                        // the units AngleBetween returns. A vector lying along either face is
                        // rejected because the enclosing pair cannot be told apart there.
                        if( Math.Abs( BBVector3.AngleBetween( pTestVector, fa2.FaceDirection, Edge.Ray.Direction.Normalized() ) ) > 1e-05 )
                        {
                            // Not on either face boundary, it's a stand alone normal
                            // to the CoEdge.  
                            return true;
                        }
                    }
                }
            }

            // No pair strictly enclosed the vector.
            return false;
        }


        #region Object Overrides
        /// <summary>
        /// Returns a description of the object with the indexes of its
        /// Start and End vertexes.
        /// </summary>
        public override string ToString()
        {
            return $"CoEdge[{Start.Index},{End.Index}]";
        }
        #endregion


        /// <summary>
        /// The Edge Key object exists to provide a unique numeric key
        /// that represents an Edge, such that edges can be found and
        /// merged together in a Polyhedron.
        /// </summary>
        public EdgeKey GetEdgeKey()
        {
            return Edge.GetEdgeKey();
        }
    }
    #endregion



}
