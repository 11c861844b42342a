/*
 * Stores edge and neighbour data for a triangulation that works in UV space. TriangleEdge keeps
 * two vertex indices and at most one triangle on each side, and it chooses the side from the sign
 * of a 2D cross product. It also finds the triangle across the edge and the vertex at the other
 * end. The two comparers treat edges as undirected and treat triangles as equal when their edge
 * objects match up to a cyclic rotation.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
{
    /// <summary>
    /// (2,5) and (5,2) compare equal; the hash is the sum of the indices, so reversed edges hash
    /// alike, and different edges such as (1,6) and (3,4) share a hash but still compare unequal.
    /// </summary>
    public class TriangleEdgeComparer : IEqualityComparer<TriangleEdge>
    {
        bool IEqualityComparer<TriangleEdge>.Equals(TriangleEdge x, TriangleEdge y)
        {
            return (x.StartIndex == y.StartIndex && x.EndIndex == y.EndIndex || x.StartIndex == y.EndIndex && x.EndIndex == y.StartIndex);
        }
        int IEqualityComparer<TriangleEdge>.GetHashCode(TriangleEdge obj)
        {
            return (obj.StartIndex + obj.EndIndex).GetHashCode();
        }
    }
    public class TriangleComparer : IEqualityComparer<Triangle>
    {
        bool IEqualityComparer<Triangle>.Equals(Triangle x, Triangle y)
        {
            // TriangleEdge does not overload ==, so this compares edge references: triangles are
            // equal only when they share the same edge objects in one of the three cyclic orders.
            return (x.EdgeAB == y.EdgeAB && x.EdgeBC == y.EdgeBC && x.EdgeCA == y.EdgeCA)
                || (x.EdgeAB == y.EdgeBC && x.EdgeBC == y.EdgeCA && x.EdgeCA == y.EdgeAB)
                || (x.EdgeAB == y.EdgeCA && x.EdgeBC == y.EdgeAB && x.EdgeCA == y.EdgeBC);
        }
        int IEqualityComparer<Triangle>.GetHashCode(Triangle obj)
        {
            // The sum does not change when the vertices are rotated, so the rotations accepted by
            // Equals also get the same hash.
            return (obj.a + obj.b + obj.c).GetHashCode();
        }
    }

    public class TriangleEdge : IEquatable<TriangleEdge>
    {
        public int StartIndex, EndIndex;
        public Triangle TriangleLeft, TriangleRight;
        /// <summary>
        /// Cross values recorded when each side was assigned, used to decide which triangle keeps a
        /// side when another triangle is assigned to the edge.
        /// </summary>
        public double? LeftTriangleCross, RightTriangleCross;
        public bool IsLoopEdge;

        public TriangleEdge(int pStart, int pEnd, bool pIsLoopEdge = false)
        {
            this.StartIndex = pStart;
            this.EndIndex = pEnd;
            this.TriangleLeft = null;
            this.TriangleRight = null;
            this.IsLoopEdge = pIsLoopEdge;
        }

        public BBVector2 Get2DVector(List<IVertex> pPoints)
        {
            return pPoints[this.EndIndex].UV - pPoints[this.StartIndex].UV;
        }

        public double Length2D(List<IVertex> pPoints)
        {
            return this.Get2DVector(pPoints).Length();
        }

        /// <summary>
        /// An explicit implementation, reached through the interface or
        /// EqualityComparer&lt;TriangleEdge&gt;.Default; direction is ignored, as in
        /// TriangleEdgeComparer.
        /// </summary>
        bool IEquatable<TriangleEdge>.Equals(TriangleEdge other)
        {
            return (StartIndex == other.StartIndex && EndIndex == other.EndIndex || StartIndex == other.EndIndex && EndIndex == other.StartIndex);
        }
        /// <summary>
        /// pVertexIndex is the triangle's vertex opposite this edge; the sign of the cross product
        /// of the edge and the vector from its end to that vertex picks the slot.
        /// </summary>
        internal void AssignNeighborForTriangle(Triangle pTri, int pVertexIndex, List<IVertex> pVertices)
        {
            BBVector2 anotherVertexOfTriangle = pVertices[pVertexIndex].UV;
            BBVector2 start = pVertices[this.StartIndex].UV;
            BBVector2 vectorOfEdge = pVertices[this.EndIndex].UV - start;
            BBVector2 vectorToOrigin = anotherVertexOfTriangle - pVertices[this.EndIndex].UV;

            // The bias |X·Y′|/200000 pushes near-collinear vertices to the non-negative side; for
            // example, edge (1,0) and offset (0.5,−1) give cross −1 + 0.000005, which is negative.
            double epsilon = Math.Abs(vectorOfEdge.X * vectorToOrigin.Y / 200000);
            double cross = vectorOfEdge.X * vectorToOrigin.Y - (vectorOfEdge.Y * vectorToOrigin.X - epsilon);
            
            // isLeft is true exactly when cross is negative.
            bool isLeft = vectorOfEdge.X * vectorToOrigin.Y < vectorOfEdge.Y * vectorToOrigin.X - epsilon;

            // A negative cross fills the right slot when it is empty; otherwise the smaller cross
            // takes the right slot and the other triangle takes the left, and any triangle already
            // in the left slot is overwritten.
            if (isLeft)
            {
                if (this.RightTriangleCross.HasValue)
                {
                    if (cross < this.RightTriangleCross)
                    {
                        this.TriangleLeft = this.TriangleRight;
                        this.LeftTriangleCross = this.RightTriangleCross;
                        this.TriangleRight = pTri;
                        this.RightTriangleCross = cross;
                    }
                    else
                    {
                        this.TriangleLeft = pTri;
                        this.LeftTriangleCross = cross;
                    }
                }
                else
                {
                    this.TriangleRight = pTri;
                    this.RightTriangleCross = cross;
                }
            }
            else
            {
                // Mirror case for a non-negative cross: it fills an empty left slot, or else the
                // larger cross keeps the left slot and the other triangle goes to the right.
                if (this.LeftTriangleCross.HasValue)
                {
                    if (cross > this.LeftTriangleCross)
                    {
                        this.TriangleRight = this.TriangleLeft;
                        this.RightTriangleCross = this.LeftTriangleCross;
                        this.TriangleLeft = pTri;
                        this.LeftTriangleCross = cross;
                    }
                    else
                    {
                        this.TriangleRight = pTri;
                        this.RightTriangleCross = cross;
                    }
                }
                else
                {
                    this.TriangleLeft = pTri;
                    this.LeftTriangleCross = cross;
                }
            }
        }

        /// <summary>
        /// Returns the triangle on the other side of the edge; if pTri is not the left triangle,
        /// the left triangle is returned.
        /// </summary>
        internal Triangle WhichNeighborIsThisTriangle(Triangle pTri)
        {
            if (this.TriangleLeft == pTri)
                return this.TriangleRight;
            else
                return this.TriangleLeft;
        }

        /// <summary>
        /// Does nothing when pTaken is on neither side; the stored cross values are left unchanged.
        /// </summary>
        internal void ReplaceNeighborWith(Triangle pTaken, Triangle pReplacement)
        {
            if (this.TriangleLeft == pTaken)
                this.TriangleLeft = pReplacement;
            else if (this.TriangleRight == pTaken)
                this.TriangleRight = pReplacement;
        }

        /// <summary>
        /// Returns the edge's other endpoint, or −1 when the vertex is not on this edge.
        /// </summary>
        internal int GetVertexIndexFromEdge(int pVertexIndex)
        {
            if (this.StartIndex == pVertexIndex)
                return this.EndIndex;
            if (this.EndIndex == pVertexIndex)
                return this.StartIndex;
            return -1;
        }
        public override string ToString()
        {
            return "";
        }
    }
}
