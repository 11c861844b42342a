/*
 * Represents the edges and adjacency used while triangulating in UV space. A TriangleEdge joins
 * two point indices and records up to two triangles, one per side, placed by the sign of a 2D
 * cross product of UV vectors. AddNeighbor fills those sides, and GetOtherTriangle,
 * ReplaceTriangle and GetOtherIndex walk or rewire the adjacency. The two comparers let edges and
 * triangles serve as keys: edges match regardless of direction, and triangles match when their
 * three edges agree up to rotation.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Util._3D
{
    /// <summary>
    /// Holds an edge between two triangles
    /// </summary>
    public class TriangleEdge : IEquatable<TriangleEdge>
    {
        /// <summary>
        /// StartIndex and EndIndex index into the point list that callers pass to the length and
        /// neighbor methods.
        /// </summary>
        public int StartIndex;
        public int EndIndex;
        /// <summary>
        /// The triangle on the counter-clockwise side of start→end in UV, and the one on the
        /// clockwise side; either may be null.
        /// </summary>
        public Triangle TriangleLeft;
        public Triangle TriangleRight;
        /// <summary>
        /// Adjusted cross products recorded when each side was assigned; AddNeighbor compares a new
        /// triangle's value with them to decide which triangle keeps which side.
        /// </summary>
        public double? LeftTriangleCross;
        public double? RightTriangleCross;
        public bool IsLoopEdge;

        /// <summary>
        /// This is the constructor for an edge
        /// </summary>
        public TriangleEdge(int pStart, int pEnd, bool pIsLoopEdge = false)
        {
            StartIndex = pStart;
            EndIndex = pEnd;
            TriangleLeft = null;
            TriangleRight = null;
            IsLoopEdge = pIsLoopEdge;
        }

        /// <summary>
        /// UV vector from start to end; Length2D is its length in parameter space, while Length3D
        /// is the distance between the two 3D positions.
        /// </summary>
        public UVPair Get2DVector(List<PositionNormalUV> pPoints)
        {
            return pPoints[EndIndex].UV - pPoints[StartIndex].UV;
        }
        public double Length2D(List<PositionNormalUV> pPoints)
        {
            return Get2DVector(pPoints).Length();
        }
        public double Length3D(List<PositionNormalUV> pPoints)
        {
            return (pPoints[StartIndex].Position - pPoints[EndIndex].Position).Length();
        }

        /// <summary>
        /// Edges are equal regardless of direction, so (3,7) equals (7,3).
        /// </summary>
        bool IEquatable<TriangleEdge>.Equals(TriangleEdge other)
        {
            return (StartIndex == other.StartIndex && EndIndex == other.EndIndex) ||
                   (StartIndex == other.EndIndex && EndIndex == other.StartIndex);
        }

        /// <summary>
        /// The side comes from the sign of AB × BP, where AB runs start→end and BP runs end→third
        /// point, after both are denoised. The tolerance is |AB.U · BP.V| / 200000, and only a
        /// cross below −tolerance counts as clockwise. For A = (0,0), B = (1,0): a third point
        /// (1,1) gives 1 against 0 and goes left with cross 1.000005, while (1,−1) gives −1 &lt;
        /// −0.000005 and goes right with −0.999995.
        /// </summary>
        internal void AddNeighbor(Triangle neighbor, int thirdIndex, List<PositionNormalUV> combinedPointLists)
        {
            MeshBuilder.WriteLine(ToString() + ": adding neighbor " + neighbor.ToString());

            UVPair thirdPosition = combinedPointLists[thirdIndex].UV;  //thirdIndex is the index of the third point in the triangle
            UVPair start = combinedPointLists[StartIndex].UV;
            UVPair end = combinedPointLists[EndIndex].UV;

            UVPair vecAB = end - start;
            UVPair vecBP = thirdPosition - end;
            vecAB.U = DoubleComparer.Denoise(vecAB.U);
            vecAB.V = DoubleComparer.Denoise(vecAB.V);
            vecBP.U = DoubleComparer.Denoise(vecBP.U);
            vecBP.V = DoubleComparer.Denoise(vecBP.V);

            double tolerance = Math.Abs(vecAB.U * vecBP.V / 200000.0);
            double cross = vecAB.U * vecBP.V - (vecAB.V * vecBP.U - tolerance);
            MeshBuilder.WriteLine(vecAB.V * vecBP.U + " - tolerance: " + tolerance);
            MeshBuilder.WriteLine(vecAB.U * vecBP.V + " <? " + (vecAB.V * vecBP.U - tolerance));
            MeshBuilder.WriteLine("cross: " + cross);
            if (vecAB.U * vecBP.V < vecAB.V * vecBP.U - tolerance)
            {
                // right triangle (clockwise)
                if (RightTriangleCross != null)
                {
                    if (cross < RightTriangleCross)
                    {
                        MeshBuilder.WriteLine(ToString() + ": moving right triangle to left triangle:" + TriangleRight.ToString());
                        TriangleLeft = TriangleRight;
                        LeftTriangleCross = RightTriangleCross;
                        MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + neighbor.ToString());
                        TriangleRight = neighbor;
                        RightTriangleCross = cross;
                    }
                    else
                    {
                        MeshBuilder.WriteLine("cross: " + cross + " !< " + RightTriangleCross);
                        MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + neighbor.ToString());
                        TriangleLeft = neighbor;
                        LeftTriangleCross = cross;
                    }
                }
                else
                {
                    MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + neighbor.ToString());
                    TriangleRight = neighbor;
                    RightTriangleCross = cross;
                }
            }
            else
            {
                //left triangle (counter-clockwise)

                if (LeftTriangleCross != null)
                {
                    if (cross > LeftTriangleCross)
                    {
                        MeshBuilder.WriteLine(ToString() + ": moving left triangle to right triangle:" + TriangleLeft.ToString());
                        TriangleRight = TriangleLeft;
                        RightTriangleCross = LeftTriangleCross;

                        MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + neighbor.ToString());
                        TriangleLeft = neighbor;
                        LeftTriangleCross = cross;
                    }
                    else
                    {
                        MeshBuilder.WriteLine("cross: " + cross + " !< " + LeftTriangleCross);
                        MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + neighbor.ToString());
                        TriangleRight = neighbor;
                        RightTriangleCross = cross;
                    }
                }
                else
                {
                    MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + neighbor.ToString());
                    TriangleLeft = neighbor;
                    LeftTriangleCross = cross;
                }
            }
        }
        /// <summary>
        /// Returns the left triangle whenever the given one is not the left, including when it is
        /// on neither side.
        /// </summary>
        internal Triangle GetOtherTriangle(Triangle triangle)
        {
            if (TriangleLeft == triangle)
                return TriangleRight;
            return TriangleLeft;
        }
        /// <summary>
        /// Puts the new triangle on whichever side holds the old one; if neither side does, only
        /// log lines are written and the edge stays unchanged.
        /// </summary>
        internal void ReplaceTriangle(Triangle old, Triangle nValue)
        {
            if (TriangleLeft == old)
            {
                MeshBuilder.WriteLine(ToString() + " swapping " + old.ToString() + " with " + nValue.ToString());
                TriangleLeft = nValue;
            }
            else if (TriangleRight == old)
            {
                MeshBuilder.WriteLine(ToString() + " swapping " + old.ToString() + " with " + nValue.ToString());
                TriangleRight = nValue;
            }
            else
            {
                MeshBuilder.WriteLine(ToString() + " can't replace " + old.ToString() + " with " + nValue.ToString());
                if (TriangleLeft != null)
                    MeshBuilder.WriteLine("left: " + TriangleLeft.ToString());
                else
                    MeshBuilder.WriteLine("left: null");
                if (TriangleRight != null)
                    MeshBuilder.WriteLine("right: " + TriangleRight.ToString());
                else
                    MeshBuilder.WriteLine("right: null");
            }
        }
        /// <summary>
        /// Returns -1 when index is not an endpoint of this edge.
        /// </summary>
        internal int GetOtherIndex(int index)
        {
            if (StartIndex == index)
                return EndIndex;
            if (EndIndex == index)
                return StartIndex;
            return -1;
        }
        /// <summary>
        /// L and R mark which sides are filled, for the log output.
        /// </summary>
        public override string ToString()
        {
            String lS = TriangleLeft != null ? "L" : "";
            String rS = TriangleRight != null ? "R" : "";
            return (IsLoopEdge ? "Loop" : "") +  "TriangleEdge" + lS + rS + "(" + StartIndex + "," + EndIndex + ")";
        }
    }
    public class TriangleEdgeComparer : IEqualityComparer<TriangleEdge>
    {
        bool IEqualityComparer<TriangleEdge>.Equals(TriangleEdge x, TriangleEdge y)
        {
            return ((x.StartIndex == y.StartIndex && x.EndIndex == y.EndIndex) ||
                   (x.StartIndex == y.EndIndex && x.EndIndex == y.StartIndex));
        }
        /// <summary>
        /// Summing the indices gives reversed edges the same hash, as Equals requires; different
        /// edges with the same sum share a bucket.
        /// </summary>
        int IEqualityComparer<TriangleEdge>.GetHashCode(TriangleEdge obj)
        {
            return (obj.StartIndex + obj.EndIndex).GetHashCode();
        }
    }

    /// <summary>
    /// Triangles match when their edges agree in the same cyclic order AB, BC, CA with any starting
    /// edge; the edges are compared with ==.
    /// </summary>
    public class TriangleComparer : IEqualityComparer<Triangle>
    {
        bool IEqualityComparer<Triangle>.Equals(Triangle x, Triangle y)
        {
            if ((x.EdgeAB == y.EdgeAB && x.EdgeBC == y.EdgeBC && x.EdgeCA == y.EdgeCA) ||
                (x.EdgeAB == y.EdgeBC && x.EdgeBC == y.EdgeCA && x.EdgeCA == y.EdgeAB) ||
                (x.EdgeAB == y.EdgeCA && x.EdgeBC == y.EdgeAB && x.EdgeCA == y.EdgeBC))
                return true;
            return false;
        }

        /// <summary>
        /// The sum of the three vertex indices does not depend on their order, so every rotation of
        /// the same triangle hashes alike.
        /// </summary>
        int IEqualityComparer<Triangle>.GetHashCode(Triangle obj)
        {
            return (obj.a + obj.b + obj.c).GetHashCode();
        }
    }
}
