using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    #region class FaceAdjacency
    public class FaceAdjacency : IEqualityComparer<FaceAdjacency>
    {
        /// <summary>
        /// The Face
        /// </summary>
        public PolyFace AdjacentFace;


        /// <summary>
        /// A Vector parallel to, and within the plane of the Face
        /// The Vector is normalized to have length == 1.
        /// </summary>
        public BBVector3 FaceDirection;


        public bool CWIsInterior;


        public CoEdge CoEdge;


        #region Constructors
        /// <summary>
        /// FaceDirection stays zero and CWIsInterior stays false until ReInitialize is called.
        /// </summary>
        public FaceAdjacency( PolyFace pFace, CoEdge pCE )
        {
            AdjacentFace = pFace;
            FaceDirection = BBVector3.Zero;
            CWIsInterior = false;
            CoEdge = pCE;
        }


        public FaceAdjacency( PolyFace pFace, CoEdge pCoEdge, Edge pEdge )
        {
            ReInitialize( pFace, pCoEdge, pEdge );
        }
        #endregion


        public void ReInitialize( PolyFace pFace, CoEdge pCoEdge, Edge pEdge )
        {
            CoEdge = pCoEdge;
            // The normal crossed with the coedge vector lies in the face plane, perpendicular to
            // the coedge. Its sign follows the coedge orientation.
            FaceDirection = BBVector3.Cross( pFace.Plane.Normal, pCoEdge.Vector );
            AdjacentFace = pFace;
            // The sign is measured against the Edge's own ray, not the coedge vector. So a
            // reversed coedge gives the opposite result, and interior faces flip it once more.
            CWIsInterior = BBVector3.Dot( BBVector3.Cross( FaceDirection, pFace.Plane.Normal ), pEdge.Ray.Direction ) > 0;
            if( pFace.IsInterior == true )
                CWIsInterior = !CWIsInterior;
        }


        /// <summary>
        /// Adjacencies are equal when they reference the same face and the same coedge. Direction
        /// fields are ignored.
        /// </summary>
        public bool Equals( FaceAdjacency x, FaceAdjacency y )
        {
            return ((x.AdjacentFace == y.AdjacentFace) && (x.CoEdge == y.CoEdge));
        }

        public int GetHashCode( FaceAdjacency obj )
        {
            // A sum of the two reference hashes keeps this consistent with Equals.
            return obj.AdjacentFace.GetHashCode() + obj.CoEdge.GetHashCode();
        }

        public override bool Equals( object obj )
        {
            if( obj == null )
                return false;
            FaceAdjacency testObj = obj as FaceAdjacency;
            if( testObj == null )
                return false;   // obj is not of type FaceAdjacency
            else
                return Equals( this, testObj );
        }

        public override int GetHashCode()
        {
            return AdjacentFace.GetHashCode() + CoEdge.GetHashCode();
        }

        /// <summary>
        /// The casts to object avoid calling this operator again on the null check.
        /// </summary>
        public static bool operator ==( FaceAdjacency fa1, FaceAdjacency fa2 )
        {
            // If either is null, compare the references.
            if( ((object)fa1 == null) || ((object)fa2 == null) )
                return object.Equals( fa1, fa2 );

            // return true (adjacencies equal) or false (adjacencies not equal)
            return fa1.Equals( fa2 );
        }

        public static bool operator !=( FaceAdjacency fa1, FaceAdjacency fa2 )
        {
            // If either is null, compare the references.
            if( (fa1 == null) || (fa2 == null) )
                return !object.Equals( fa1, fa2 );

            // return true (adjacencies not equal) or false (adjacencies equal)
            return !fa1.Equals( fa2 );
        }
    }
    #endregion
}
