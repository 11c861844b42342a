/*
 * Records one face meeting an edge: the face, the coedge it uses, the in-plane direction pointing
 * from the edge across the face, and an orientation flag. Equality and hashing depend only on the
 * face and the coedge, and the class also serves as its own IEqualityComparer with the same rule.
 */
using System;
using Mirilix.Core.Utilities;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
        public class FaceAdjacency : IEqualityComparer<FaceAdjacency>
        {
            public PolyFace AdjacentFace;
            public BBVector3 FaceDirection;
            public bool CWIsInterior;
            public CoEdge CoEdge;

            /// <summary>
            /// Leaves FaceDirection zero and CWIsInterior false until ReInitialize computes them.
            /// </summary>
            public FaceAdjacency(PolyFace pFace, CoEdge pCE)
            {
                this.AdjacentFace = pFace;
                this.FaceDirection = BBVector3.Zero;
                this.CWIsInterior = false;
                this.CoEdge = pCE;
            }

            public FaceAdjacency(PolyFace pFace, CoEdge pCoEdge, Edge pEdge)
            {
                this.ReInitialize(pFace, pCoEdge, pEdge);
            }

            public void ReInitialize(PolyFace pFace, CoEdge pCoEdge, Edge pEdge)
            {
                this.CoEdge = pCoEdge;
                // The cross product is perpendicular to both the face normal and the coedge, so
                // FaceDirection lies in the face plane, across the edge.
                this.FaceDirection = BBVector3.Cross(pFace.Plane.Normal, pCoEdge.Vector);
                AdjacentFace = pFace;
                // For a unit normal perpendicular to the coedge, cross(FaceDirection, normal)
                // equals the coedge vector, so the flag is true when the coedge runs along the
                // edge ray; an interior face inverts it.
                this.CWIsInterior = BBVector3.Dot(BBVector3.Cross(this.FaceDirection, pFace.Plane.Normal), pEdge.Ray.Direction) > 0;
                if (pFace.IsInterior)
                {
                    this.CWIsInterior = !this.CWIsInterior;
                }
            }

            #region Equality

            /// <summary>
            /// This comparer form ignores the instance it is called on; CoEdge declares no equality
            /// operator, so coedges compare by reference.
            /// </summary>
            public bool Equals(FaceAdjacency x, FaceAdjacency y)
            {
                return ((x.AdjacentFace == y.AdjacentFace) && (x.CoEdge == y.CoEdge));
            }

            public int GetHashCode(FaceAdjacency obj)
            {
                return obj.AdjacentFace.GetHashCode() + obj.CoEdge.GetHashCode();
            }

            public override bool Equals(Object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                FaceAdjacency p = obj as FaceAdjacency;
                if (p == null)
                {
                    return false;
                }

                return Equals(this, p);
            }

            public override int GetHashCode()
            {
                return AdjacentFace.GetHashCode() + this.CoEdge.GetHashCode();
            }

            public static bool operator == (FaceAdjacency fa1, FaceAdjacency fa2)
            {
                // The casts to object keep the null test from calling this operator again.
                if ((object)fa1 == null || (object)fa2 == null)
                {
                    return Object.Equals(fa1, fa2);
                }

                return fa1.Equals(fa2);
            }

            public static bool operator !=(FaceAdjacency fa1, FaceAdjacency fa2)
            {
                if (fa1 == null || fa2 == null)
                {
                    return !(Object.Equals(fa1, fa2));
                }

                return !(fa1.Equals(fa2));
            }
            #endregion
        }
}
