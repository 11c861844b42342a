/*
 * Represents one triangle of a 2D triangulation by three point indices, fixed to a consistent
 * winding at construction, together with its circumcircle center and squared radius. When the
 * shared edge dictionaries are supplied, the constructor links the triangle to TriangleEdge
 * objects shared with its neighbours. The neighbour lookups and Ignore then use those edges to
 * step across to adjacent triangles. The other methods measure the triangle from a point list
 * passed in: angles, spreads and extents of coordinates, normals from 3D points, and area.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class Triangle
    {
        /// <summary>
        /// Indices into the point lists passed to the methods; after construction b and c may be
        /// swapped relative to the arguments.
        /// </summary>
        public int a, b, c;
        public TriangleEdge EdgeAB, EdgeBC, EdgeCA;
        public BBVector2 circumcenter; //a,b,c all at the same distance from the circumcenter
        public double radiusSquared;   //The radius of the circle circumscribing this triangle is the square root of this quantity
        /// <summary>
        /// Set by Ignore and read by it to leave already ignored neighbours out of its result.
        /// </summary>
        public bool Ignored;
        public int flipCount;

        public Triangle(int pIndexA, int pIndexB, int pIndexC, List<ITriangulationVertex> pPoints,
            Dictionary<TriangleEdge, TriangleEdge> pTriangleEdges,
            Dictionary<int, HashSet<TriangleEdge>> pVertexEdges)
        {
            this.Ignored = false;

            //Ensure proper winding order
            a = pIndexA;
            b = pIndexB;
            c = pIndexC;

            BBVector2 v0 = pPoints[a].Position;
            BBVector2 v1 = pPoints[b].Position;
            BBVector2 v2 = pPoints[c].Position;

            BBVector2 e10 = v1 - v0;
            BBVector2 e21 = v2 - v1;
            // A negative cross product of the first two edges means the opposite winding, so b and
            // c are swapped to make it non-negative; collinear input is left as given.
            if (BBVector2.Cross(e10, e21) < 0)
            {
                BBVector2 temp = v1;
                v1 = v2;
                v2 = temp;

                int t = b;
                b = c;
                c = t;
            }

            // Four times the signed area, and zero for collinear points, which makes the
            // circumcenter division give infinity or NaN. With (0,0), (2,0), (0,2) it is 8, the
            // center works out to (1,1) and radiusSquared to 2.
            double denominator = (2 * (v0.X * (v1.Y - v2.Y) + v1.X * (v2.Y - v0.Y) + v2.X * (v0.Y - v1.Y)));
            circumcenter = new BBVector2(
                ((v0.Y * v0.Y + v0.X * v0.X) * (v1.Y - v2.Y) + (v1.Y * v1.Y + v1.X * v1.X) * (v2.Y - v0.Y) + (v2.Y * v2.Y + v2.X * v2.X) * (v0.Y - v1.Y)) / denominator,
                ((v0.Y * v0.Y + v0.X * v0.X) * (v2.X - v1.X) + (v1.Y * v1.Y + v1.X * v1.X) * (v0.X - v2.X) + (v2.Y * v2.Y + v2.X * v2.X) * (v1.X - v0.X)) / denominator);

            radiusSquared = (circumcenter - v0).LengthSquared();

            // Neighbour lookups and Ignore read the edges, so they need a triangle built with both
            // dictionaries.
            if (pTriangleEdges != null && pVertexEdges != null)
            {

                //Create or reuse edges for the new triangle
                this.EdgeAB = new TriangleEdge(a, b, false);
                TriangleEdge oldEdge;
                // An edge equal to one already registered is reused, so triangles on both sides of
                // a line share one TriangleEdge. Only a new edge is added to its end vertices'
                // sets, which must already exist in pVertexEdges or the indexer throws
                // KeyNotFoundException.
                if (pTriangleEdges.TryGetValue(this.EdgeAB, out oldEdge))
                {
                    this.EdgeAB = oldEdge;
                }
                else
                {
                    pTriangleEdges[this.EdgeAB] = this.EdgeAB;
                    pVertexEdges[a].Add(this.EdgeAB);
                    pVertexEdges[b].Add(this.EdgeAB);
                }
                // Records this triangle on the edge together with its vertex off that edge: c for
                // AB, a for BC and b for CA.
                this.EdgeAB.AddNeighboringTriangle(this, c, pPoints);

                this.EdgeBC = new TriangleEdge(b, c, false);
                if (pTriangleEdges.TryGetValue(this.EdgeBC, out oldEdge))
                {
                    this.EdgeBC = oldEdge;
                }
                else
                {
                    pTriangleEdges[this.EdgeBC] = this.EdgeBC;
                    pVertexEdges[b].Add(this.EdgeBC);
                    pVertexEdges[c].Add(this.EdgeBC);
                }
                this.EdgeBC.AddNeighboringTriangle(this, a, pPoints);


                this.EdgeCA = new TriangleEdge(c, a, false);
                if (pTriangleEdges.TryGetValue(this.EdgeCA, out oldEdge))
                {
                    this.EdgeCA = oldEdge;
                }
                else
                {
                    pTriangleEdges[this.EdgeCA] = this.EdgeCA;
                    pVertexEdges[c].Add(this.EdgeCA);
                    pVertexEdges[a].Add(this.EdgeCA);
                }
                this.EdgeCA.AddNeighboringTriangle(this, b, pPoints);
                MeshBuilder.WriteLine("created " + this.ToString());
            }
            else
            {
                this.EdgeAB = null;
                this.EdgeBC = null;
                this.EdgeCA = null;
            }
        }

        #region get neighbors

        /// <summary>
        /// Returns the triangle on the other side of AB, or null when that side is empty or this
        /// triangle is on neither side.
        /// </summary>
        public Triangle GetNeighborAB() // retrieve the neighbour across the specified edge
        {
            Triangle neighbor = null;
            if (this.EdgeAB.TriangleLeft == this)
            {
                neighbor = this.EdgeAB.TriangleRight;
            }

            if (this.EdgeAB.TriangleRight == this)
            {
                neighbor = this.EdgeAB.TriangleLeft;
            }

            return neighbor;
        }

        /// <summary>
        /// Same lookup as GetNeighborAB, across BC.
        /// </summary>
        public Triangle GetNeighborBC()
        {
            Triangle neighbor = null;
            if (this.EdgeBC.TriangleLeft == this)
            {
                neighbor = this.EdgeBC.TriangleRight;
            }

            if (this.EdgeBC.TriangleRight == this)
            {
                neighbor = this.EdgeBC.TriangleLeft;
            }

            return neighbor;
        }

        /// <summary>
        /// Same lookup as GetNeighborAB, across CA.
        /// </summary>
        public Triangle GetNeighborCA()
        {
            Triangle neighbor = null;
            if (this.EdgeCA.TriangleLeft == this)
            {
                neighbor = this.EdgeCA.TriangleRight;
            }

            if (this.EdgeCA.TriangleRight == this)
            {
                neighbor = this.EdgeCA.TriangleLeft;
            }

            return neighbor;
        }

        #endregion

        /// <summary>
        /// Interior angle at a in radians, from the arccosine of the normalized dot product; a
        /// zero-length side gives NaN. The versions for b and c follow the same rule.
        /// </summary>
        public double Get2DAngleA(List<ITriangulationVertex> pPoints)
        {
            BBVector2 AB = (pPoints[b].Position - pPoints[a].Position);
            BBVector2 AC = (pPoints[c].Position - pPoints[a].Position);
            return Math.Acos(BBVector2.Dot(AB, AC) / AB.Length() / AC.Length());
        }

        public double Get2DAngleB(List<ITriangulationVertex> pPoints)
        {
            BBVector2 BA = (pPoints[a].Position - pPoints[b].Position);
            BBVector2 BC = (pPoints[c].Position - pPoints[b].Position);
            return Math.Acos(BBVector2.Dot(BA, BC) / BA.Length() / BC.Length());
        }

        public double Get2DAngleC(List<ITriangulationVertex> pPoints)
        {
            BBVector2 CA = (pPoints[a].Position - pPoints[c].Position);
            BBVector2 CB = (pPoints[b].Position - pPoints[c].Position);
            return Math.Acos(BBVector2.Dot(CA, CB) / CA.Length() / CB.Length());
        }

        /// <summary>
        /// Returns -1, outside the 0 to π range of real angles, when index is not a, b or c.
        /// </summary>
        public double Get2DAngleByIndex(int index, List<ITriangulationVertex> pPoints)
        {
            if (index == a)
            {
                return Get2DAngleA(pPoints);
            }

            if (index == b)
            {
                return Get2DAngleB(pPoints);
            }

            if (index == c)
            {
                return Get2DAngleC(pPoints);
            }
            return -1;
        }

        /// <summary>
        /// Angle at the vertex not on the given edge, with the pair in either order; -1 when the
        /// pair is not an edge of this triangle.
        /// </summary>
        public double Get2DAngleOpposite(int pIndex1, int pIndex2, List<ITriangulationVertex> pPoints)
        {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a))
            {
                return Get2DAngleC(pPoints);
            }

            if ((pIndex1 == a && pIndex2 == c) || (pIndex1 == c && pIndex2 == a))
            {
                return Get2DAngleB(pPoints);
            }

            if ((pIndex1 == c && pIndex2 == b) || (pIndex1 == b && pIndex2 == c))
            {
                return Get2DAngleA(pPoints);
            }

            return -1;
        }

        public int GetIndexOpposite(TriangleEdge pEdge)
        {
            return this.GetIndexOpposite(pEdge.StartIndex, pEdge.EndIndex);
        }

        /// <summary>
        /// Third vertex for the given pair in either order, or -1 when the pair is not an edge.
        /// </summary>
        public int GetIndexOpposite(int pIndex1, int pIndex2)
        {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a))
            {
                return c;
            }

            if ((pIndex1 == a && pIndex2 == c) || (pIndex1 == c && pIndex2 == a))
            {
                return b;
            }

            if ((pIndex1 == c && pIndex2 == b) || (pIndex1 == b && pIndex2 == c))
            {
                return a;
            }

            return -1;
        }

        /// <summary>
        /// Returns null when the pair is not an edge, and also when the edges were never built.
        /// </summary>
        public TriangleEdge GetEdge(int pIndex1, int pIndex2)
        {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a))
            {
                return EdgeAB;
            }

            if ((pIndex1 == b && pIndex2 == c) || (pIndex1 == c && pIndex2 == b))
            {
                return EdgeBC;
            }

            if ((pIndex1 == c && pIndex2 == a) || (pIndex1 == a && pIndex2 == c))
            {
                return EdgeCA;
            }

            return null;
        }

        /// <summary>
        /// Marks this triangle before collecting neighbours, so the result holds only unignored
        /// triangles reached across non-loop edges, in AB, BC, CA order. Loop edges are never
        /// crossed, so repeating this on the results stays within the area bounded by loop edges.
        /// </summary>
        internal List<Triangle> Ignore() // ignore the specified triangle (do not move forward when draining), and get its neighboring triangles
        {
            MeshBuilder.WriteLine("Ignoring " + this.ToString());
            Ignored = true;
            List<Triangle> results = new List<Triangle>();
            if (!EdgeAB.IsLoopEdge)
            {
                Triangle neighborAB = this.EdgeAB.GetOtherTriangle(this);
                if ((neighborAB != null) && (!neighborAB.Ignored))
                {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeAB);
                    results.Add(neighborAB);
                }
                if (neighborAB == null) MeshBuilder.WriteLine("neighborAB null");
            }

            if (!EdgeBC.IsLoopEdge)
            {
                Triangle neighborBC = this.EdgeBC.GetOtherTriangle(this);
                if ((neighborBC != null) && (!neighborBC.Ignored))
                {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeBC);
                    results.Add(neighborBC);
                }
                if (neighborBC == null) MeshBuilder.WriteLine("neighborBC null");

            }

            if (!EdgeCA.IsLoopEdge)
            {
                Triangle neighborCA = this.EdgeCA.GetOtherTriangle(this);
                if ((neighborCA != null) && (!neighborCA.Ignored))
                {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeCA);
                    results.Add(neighborCA);
                }
                if (neighborCA == null) MeshBuilder.WriteLine("neighborAC null");

            }
            return results;
        }

        public override string ToString()
        {
            return ("Triangle[" + a + "," + b + "," + c + "] " + (this.EdgeAB != null ? this.EdgeAB.ToString() : "null") + " " + (this.EdgeBC != null ? this.EdgeBC.ToString() : "null") + " " + (this.EdgeCA != null ? this.EdgeCA.ToString() : "null"));
        }

        public string ToStringShort()
        {
            return ("Triangle[" + a + "," + b + "," + c + "]");
        }

        /// <summary>
        /// Sum of squared distances of the three X values from their mean, three times their
        /// variance: 0, 3 and 6 give 9 + 0 + 9 = 18.
        /// </summary>
        internal double GetXDeviation(List<ITriangulationVertex> pPoints)// the lower the deviation, the smoother the triangle is
        {
            double x1 = pPoints[this.a].Position.X;
            double x2 = pPoints[this.b].Position.X;
            double x3 = pPoints[this.c].Position.X;
            double avg = (x1 + x2 + x3) / 3;
            double deviation = 0;
            deviation += (x1 - avg) * (x1 - avg);
            deviation += (x2 - avg) * (x2 - avg);
            deviation += (x3 - avg) * (x3 - avg);
            return deviation;
        }

        /// <summary>
        /// Same measure as GetXDeviation, taken on Y.
        /// </summary>
        internal double GetYDeviation(List<ITriangulationVertex> pPoints) // the lower the deviation, the smoother the triangle is
        {
            double y1 = pPoints[this.a].Position.Y;
            double y2 = pPoints[this.b].Position.Y;
            double y3 = pPoints[this.c].Position.Y;
            double avg = (y1 + y2 + y3) / 3;
            double deviation = 0;
            deviation += (y1 - avg) * (y1 - avg);
            deviation += (y2 - avg) * (y2 - avg);
            deviation += (y3 - avg) * (y3 - avg);
            return deviation;
        }

        /// <summary>
        /// Largest absolute X and Y differences over the three edges, the width and height of the
        /// bounding box: (0,0), (4,1), (1,3) give (4, 3).
        /// </summary>
        internal BBVector2 GetDXDY(List<ITriangulationVertex> pPoints)
        {
            double dx1 = Math.Abs(pPoints[this.a].Position.X - pPoints[this.b].Position.X);
            double dx2 = Math.Abs(pPoints[this.b].Position.X - pPoints[this.c].Position.X);
            double dx3 = Math.Abs(pPoints[this.c].Position.X - pPoints[this.a].Position.X);
            double dy1 = Math.Abs(pPoints[this.a].Position.Y - pPoints[this.b].Position.Y);
            double dy2 = Math.Abs(pPoints[this.b].Position.Y - pPoints[this.c].Position.Y);
            double dy3 = Math.Abs(pPoints[this.c].Position.Y - pPoints[this.a].Position.Y);
            return new BBVector2(Math.Max(dx1, Math.Max(dx2, dx3)), Math.Max(dy1, Math.Max(dy2, dy3)));
        }

        /// <summary>
        /// Plain mean of the three vertex normals, not renormalized.
        /// </summary>
        internal BBVector3 GetAveragePointNormal(List<PositionNormalUV> pPoints)
        {
            BBVector3 avg = (pPoints[this.a].Normal + pPoints[this.b].Normal + pPoints[this.c].Normal) / 3;
            return avg;
        }

        internal BBVector3 GetNormal(List<PositionNormalUV> pPoints)
        {
            return GetNormal(pPoints, this.a, this.b, this.c);
        }

        /// <summary>
        /// Normal from the cross product of (c - a) then (b - a), normalized; swapping those
        /// operands or the b and c arguments flips its direction.
        /// </summary>
        internal static BBVector3 GetNormal(List<PositionNormalUV> pPoints, int a, int b, int c)
        {
            BBVector3 CA = pPoints[c].Position - pPoints[a].Position;
            BBVector3 BA = pPoints[b].Position - pPoints[a].Position;
            BBVector3 n = BBVector3.Cross(CA, BA);
            n.Normalize();
            return n;
        }

        /// <summary>
        /// Half of the side length |v1 - v0| times the absolute value BBVector2.DistanceToLine
        /// returns for v0, v1 and v2.
        /// </summary>
        internal double GetArea(List<ITriangulationVertex> pPoints)
        {
            BBVector2 v0 = pPoints[a].Position;
            BBVector2 v1 = pPoints[b].Position;
            BBVector2 v2 = pPoints[c].Position;
            double IntervalLength = (v1 - v0).Length();
            double BaseLength = Math.Abs(BBVector2.DistanceToLine(v0, v1, v2));
            double Area = IntervalLength * BaseLength / 2;
            return Area;
        }
    }
}
