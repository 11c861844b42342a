/*
 * Keeps edge and triangle records for a 2D triangulation. A TriangleEdge holds two indices into a
 * shared list of ITriangulationVertex, plus up to one adjacent triangle on each side.
 * AddNeighboringTriangle picks the side from the sign of a 2D cross product. The two comparers
 * treat an edge as equal in either direction and a triangle as equal under cyclic rotation of its
 * edges, so both can serve as keys in hashed collections. After edges are filled, GetOtherTriangle
 * lets callers step across an edge, and ReplaceTriangle swaps one neighbor for another.
 */
using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class TriangleEdgeComparer : IEqualityComparer<TriangleEdge>
    {
        bool IEqualityComparer<TriangleEdge>.Equals(TriangleEdge x, TriangleEdge y)
        {
            //the vertices are compared irrespective of direction
            return (x.StartIndex == y.StartIndex && x.EndIndex == y.EndIndex)
                || (x.StartIndex == y.EndIndex && x.EndIndex == y.StartIndex);
        }

        /// <summary>
        /// Summing the indices gives (3,7) and (7,3) the same hash of 10, which matches Equals
        /// ignoring direction. Unrelated edges such as (2,8) also hash to 10, but Equals still
        /// tells them apart.
        /// </summary>
        int IEqualityComparer<TriangleEdge>.GetHashCode(TriangleEdge obj)
        {
            return (obj.StartIndex + obj.EndIndex).GetHashCode();
        }
    }
    public class TriangleComparer : IEqualityComparer<Triangle>
    {
        /// <summary>
        /// Only the three cyclic rotations are matched, so a triangle with reversed winding, edges
        /// (AB, CA, BC), is not equal.
        /// </summary>
        bool IEqualityComparer<Triangle>.Equals(Triangle x, Triangle y)
        {
            //the triangles are equal if they share the same edges in the same cyclic order
            return x.EdgeAB == y.EdgeAB && x.EdgeBC == y.EdgeBC && x.EdgeCA == y.EdgeCA ||
                    x.EdgeAB == y.EdgeBC && x.EdgeBC == y.EdgeCA && x.EdgeCA == y.EdgeAB ||
                     x.EdgeAB == y.EdgeCA && x.EdgeBC == y.EdgeAB && x.EdgeCA == y.EdgeBC;
        }

        /// <summary>
        /// The vertex sum does not change when a, b and c are rotated, so triangles that Equals
        /// accepts always hash alike.
        /// </summary>
        int IEqualityComparer<Triangle>.GetHashCode(Triangle obj)
        {
            //this really shouldn't be an issue so we skip it for now.  after making triangle a struct
            //we can do this fast.
            return (obj.a + obj.b + obj.c).GetHashCode();
        }
    }
    public class TriangleEdge : IEquatable<TriangleEdge>
    {
        public int StartIndex;
        public int EndIndex;

        /// <summary>
        /// handle adding triangles to edges.
        /// this seems likely to have bugs.
        /// </summary>
        public Triangle TriangleLeft;
        /// <summary>
        /// TriangleRight is normally the triangle whose third vertex turns clockwise from the
        /// directed edge Start→End, and TriangleLeft is the one that turns counterclockwise.
        /// </summary>
        public Triangle TriangleRight;

        /// <summary>
        /// Each holds the cross value that was computed when that side's triangle was added. Null
        /// marks the side as empty, and the value is used to rank a later triangle on the same
        /// side.
        /// </summary>
        public double? LeftTriangleCross;
        public double? RightTriangleCross;

        /// <summary>
        /// Here the flag only adds the "Loop" prefix in ToString.
        /// </summary>
        public bool IsLoopEdge;

        public TriangleEdge(int pStart, int pEnd, bool pIsLoopEdge = false)
        {
            StartIndex = pStart;
            EndIndex = pEnd;
            TriangleLeft = null;
            TriangleRight = null;
            IsLoopEdge = pIsLoopEdge;
        }

        /// <summary>
        /// The vector runs from StartIndex to EndIndex, so its sign depends on the edge's
        /// direction.
        /// </summary>
        public BBVector2 Get2DVector(List<ITriangulationVertex> pPoints)
        {
            return pPoints[EndIndex].Position - pPoints[StartIndex].Position;
        }

        public double Length2D(List<ITriangulationVertex> pPoints)
        {
            return Get2DVector(pPoints).Length();
        }

        #region Dictionary Handling
        bool IEquatable<TriangleEdge>.Equals(TriangleEdge other)
        {
            return ((StartIndex == other.StartIndex) && (EndIndex == other.EndIndex))
                || ((StartIndex == other.EndIndex) && (EndIndex == other.StartIndex));
        } 
        #endregion


        #region Triangle Helpers
        internal void AddNeighboringTriangle(Triangle pTriangle, int pThirdIndex, List<ITriangulationVertex> pPoints)
        {
            MeshBuilder.WriteLine(ToString() + ": adding neighbor " + pTriangle.ToString());
            //making a triangle where the first two are in counterclockwise order and the edge is between them,
            // the third is the pThirdIndex
            // (so that all normals point in the right direction)
            //cross product is Y2 * X1 - X2 * Y1 < 0 CW, > 0 CCW, == 0 [V1, V2] colinear

            BBVector2 p3 = pPoints[pThirdIndex].Position;
            BBVector2 p1 = pPoints[StartIndex].Position;
            BBVector2 p2 = pPoints[EndIndex].Position; ;
            BBVector2 v1 = p2 - p1;
            BBVector2 v2 = p3 - p2;
            
            // The slack is 1/200000 of |v1.X·v2.Y|, so a third vertex that is almost colinear with
            // only a tiny clockwise turn goes to the left branch. Example: v1=(2,0) and v2=(0,-1)
            // give -2 against 0 - 1e-5, so the vertex goes right.
            double tolerance = Math.Abs(v1.X * v2.Y / 200000);
            // edit is the cross product v1.X·v2.Y − v1.Y·v2.X shifted up by the tolerance.
            // Negative values mean a clockwise turn.
            double edit = v1.X * v2.Y - (v1.Y * v2.X - tolerance);
            MeshBuilder.WriteLine(v1.Y * v2.X + " - tolerance: " + tolerance);
            MeshBuilder.WriteLine((v1.X * v2.Y) + " <? " + (v1.Y * v2.X - tolerance));
            MeshBuilder.WriteLine("cross: " + edit);
            // A clockwise third vertex means the new triangle belongs on the right of Start→End.
            if (v1.X * v2.Y < v1.Y * v2.X - tolerance)
            {
                if(RightTriangleCross != null)
                {
                    // If the right side is taken, the triangle with the smaller (more clockwise)
                    // cross keeps the right and the other moves to the left. A third triangle on
                    // the same edge overwrites whatever sits on the left.
                    if (edit < RightTriangleCross)
                    {
                        MeshBuilder.WriteLine(ToString() + ": moving right triangle to left triangle:" + TriangleRight.ToString());
                        TriangleLeft = TriangleRight;
                        LeftTriangleCross = RightTriangleCross;

                        MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + pTriangle.ToString());
                        TriangleRight = pTriangle;
                        RightTriangleCross = edit;
                    }
                    else
                    {
                        MeshBuilder.WriteLine("cross: " + edit + " !< " + RightTriangleCross.Value);
                        MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + pTriangle.ToString());
                        TriangleLeft = pTriangle;
                        LeftTriangleCross = edit;
                    }
                }
                else
                {
                    MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + pTriangle.ToString());
                    TriangleRight = pTriangle;
                    RightTriangleCross = edit;
                }

            }
            else
            {
                if (LeftTriangleCross != null)
                {
                    // This mirrors the right-side case: the larger (more counterclockwise) cross
                    // keeps the left slot, and the other triangle is pushed to the right.
                    if ( edit> LeftTriangleCross)
                    {
                        MeshBuilder.WriteLine(ToString() + ": moving left triangle to right triangle:" + TriangleLeft.ToString());
                        TriangleRight = TriangleLeft;
                        RightTriangleCross = LeftTriangleCross;

                        MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + pTriangle.ToString());
                        TriangleLeft = pTriangle;
                        LeftTriangleCross = edit;
                    }
                    else
                    {
                        MeshBuilder.WriteLine("cross: " +edit+ " !< " + LeftTriangleCross.Value);
                        MeshBuilder.WriteLine(ToString() + ": setting right triangle to " + pTriangle.ToString());
                        TriangleRight = pTriangle;
                        RightTriangleCross = edit;
                    }
                }
                else
                {
                    MeshBuilder.WriteLine(ToString() + ": setting left triangle to " + pTriangle.ToString());
                    TriangleLeft = pTriangle;
                    LeftTriangleCross = edit;
                }
            }
        }

        /// <summary>
        /// Any triangle that is not the left one, including one not attached to this edge, returns
        /// TriangleLeft.
        /// </summary>
        internal Triangle GetOtherTriangle(Triangle one)
        {
            if(TriangleLeft == one)
            {
                return TriangleRight;
            }
            else
            {
                return TriangleLeft;
            }
        }

        /// <summary>
        /// If neither side holds one, the links stay as they are and only the current neighbors are
        /// logged.
        /// </summary>
        internal void ReplaceTriangle(Triangle one, Triangle two)
        {
            if (TriangleLeft == one)
            {
                MeshBuilder.WriteLine(ToString() + " swapping " + one.ToString() + " with " + two.ToString());
                TriangleLeft = two;
            }
            else if (TriangleRight == one)
            {
                MeshBuilder.WriteLine(ToString() + " swapping " + one.ToString() + " with " + two.ToString());
                TriangleRight = two;
            }
            else
            {
                MeshBuilder.WriteLine(ToString() + " can't replace " + one.ToString() + " with " + two.ToString());
                if (TriangleLeft != null)
                {
                    MeshBuilder.WriteLine("left: " + TriangleLeft.ToString());
                }
                else
                {
                    MeshBuilder.WriteLine("left: null");
                }
                if (TriangleRight != null)
                {
                    MeshBuilder.WriteLine("right: " + TriangleRight.ToString()); 
                }
                else 
                { 
                    MeshBuilder.WriteLine("right: null");
                }
            }
        }
        #endregion


        #region Getters
        
        /// <summary>
        /// This gives you the other index of this triangle, given one of its endpoints.  If the index given
        /// is not an endpoint, this returns -1 (this should never happen).
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal int GetOtherIndex(int p)
        {
            // If p is not an endpoint, the result is -1, so callers must check for it before using
            // the value as an index.
            if (StartIndex == p)
                return EndIndex;
            if (EndIndex == p)
                return StartIndex;
            return -1;
        }
        #endregion

        #region Universal Methods

        public override string ToString()
        {
            // For example, a loop edge with both sides filled prints as "LoopTriangleEdgeLR(3,7)".
            string output = (IsLoopEdge ? "Loop" : "") + 
                            "TriangleEdge" + (TriangleLeft != null ? "L" : "") + 
                                             (TriangleRight != null ? "R" : "") + 
                                             "(" + StartIndex +
                    "," + EndIndex + ")";
            return output;
        }

        #endregion
    }
}
