/*
 * Represents a mesh triangle as three indices into a shared PositionNormalUV list and links it to
 * neighbouring triangles through shared TriangleEdge objects. The constructor puts the vertices in
 * counter-clockwise UV order and computes the UV circumcircle. When it is given edge and
 * vertex-edge dictionaries, it also reuses or registers each edge and attaches itself to it. The
 * neighbour lookups and Ignore dereference those edges, so they need a triangle built with both
 * dictionaries. The angle, score, extent and normal helpers read the point list again on every
 * call, so callers must pass the same list the indices refer to.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types;
using SlimDX;

namespace Mirilix.Util._3D {

    public class Triangle {
        public int a;
        public int b;
        public int c;
        public TriangleEdge EdgeAB;
        public TriangleEdge EdgeBC;
        public TriangleEdge EdgeCA;
        /// <summary>
        /// Centre and squared radius of the circle through the three UV points, fixed at
        /// construction; they are not updated if a, b or c change later.
        /// </summary>
        public UVPair circumcenter;
        public double radiusSquared;
        /// <summary>
        /// Set by Ignore; Ignore uses it to skip neighbours that are already ignored.
        /// </summary>
        public bool Ignored;
        public int flipCount;

        public Triangle(int pIndexA, int pIndexB, int pIndexC, List<PositionNormalUV> pPoints, Dictionary<TriangleEdge, TriangleEdge> pTriangleEdges, Dictionary<int, HashSet<TriangleEdge>> pVertexEdges) {

            Ignored = false;

            a = pIndexA;
            b = pIndexB;
            c = pIndexC;

            // Make sure a, b and c are counter-clockwise:
            var A = pPoints[a].UV;
            var B = pPoints[b].UV;
            var C = pPoints[c].UV;
            
            var BA = B - A;
            var CB = C - B;
            if (UVPair.Cross(BA, CB) < 0) {
                var temp = B;
                B = C;
                C = temp;
                
                var itemp = b;
                b = c;
                c = itemp;
            }

            // Calculate the Circumcenter and radius
            var divisor = 2 * (A.U * (B.V - C.V) + B.U * (C.V - A.V) + C.U * (A.V - B.V));
            double x = ((A.V * A.V + A.U * A.U) * (B.V - C.V) + (B.V * B.V + B.U * B.U) * (C.V - A.V) + (C.V * C.V + C.U * C.U) * (A.V - B.V)) / divisor;
            double y = ((A.V * A.V + A.U * A.U) * (C.U - B.U) + (B.V * B.V + B.U * B.U) * (A.U - C.U) + (C.V * C.V + C.U * C.U) * (B.U - A.U)) / divisor;
            circumcenter = new UVPair(x, y);
            radiusSquared = (circumcenter - A).LengthSquared();

            // Without both dictionaries the triangle has no edges, which suits a temporary
            // triangle used only for geometry.
            if (pTriangleEdges != null && pVertexEdges != null) {
                TriangleEdge existingEdge;

                EdgeAB = new TriangleEdge(a, b, false);
                if (pTriangleEdges.TryGetValue(EdgeAB, out existingEdge)) {
                    EdgeAB = existingEdge;
                } else {
                    pTriangleEdges[EdgeAB] = EdgeAB;
                    pVertexEdges[a].Add(EdgeAB);
                    pVertexEdges[b].Add(EdgeAB);
                }
                // The third vertex index is passed along with the edge, here c for edge a-b.
                EdgeAB.AddTri(this, c, pPoints);

                EdgeBC = new TriangleEdge(b, c, false);
                if (pTriangleEdges.TryGetValue(EdgeBC, out existingEdge)) {
                    EdgeBC = existingEdge;
                } else {
                    pTriangleEdges[EdgeBC] = EdgeBC;
                    pVertexEdges[b].Add(EdgeBC);
                    pVertexEdges[c].Add(EdgeBC);
                }
                EdgeBC.AddTri(this, a, pPoints);

                EdgeCA = new TriangleEdge(c, a, false);
                if (pTriangleEdges.TryGetValue(EdgeCA, out existingEdge)) {
                    EdgeCA = existingEdge;
                } else {
                    pTriangleEdges[EdgeCA] = EdgeCA;
                    pVertexEdges[c].Add(EdgeCA);
                    pVertexEdges[a].Add(EdgeCA);
                }
                EdgeCA.AddTri(this, b, pPoints);

                MeshBuilder.WriteLine("created " + ToString());
            } else {
                EdgeAB = null;
                EdgeBC = null;
                EdgeCA = null;
            }
        }

        /// <summary>
        /// Returns whichever side of the edge is not this triangle. It returns null when the other
        /// side is empty or this triangle is on neither side.
        /// </summary>
        public Triangle GetNeighborAB() {
            Triangle neighbor = null;
            if (EdgeAB.TriangleLeft == this) {
                neighbor = EdgeAB.TriangleRight;
            }
            if (EdgeAB.TriangleRight == this) {
                neighbor = EdgeAB.TriangleLeft;
            }

            return neighbor;
        }

        public Triangle GetNeighborBC() {
            Triangle neighbor = null;
            if (EdgeBC.TriangleLeft == this) {
                neighbor = EdgeBC.TriangleRight;
            }
            if (EdgeBC.TriangleRight == this) {
                neighbor = EdgeBC.TriangleLeft;
            }

            return neighbor;
        }

        public Triangle GetNeighborCA() {
            Triangle neighbor = null;
            if (EdgeCA.TriangleLeft == this) {
                neighbor = EdgeCA.TriangleRight;
            }
            if (EdgeCA.TriangleRight == this) {
                neighbor = EdgeCA.TriangleLeft;
            }

            return neighbor;
        }

        /// <summary>
        /// Gets the angle at a between the unit vectors to b and c, in radians, via Acos of their
        /// dot product, so the result lies in 0..π.
        /// </summary>
        public double Get3DAngleA(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[b].Position - pPoints[a].Position;
            var v2 = pPoints[c].Position - pPoints[a].Position;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(PRCVector3d.Dot(v1, v2));
        }

        public double Get3DAngleB(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[a].Position - pPoints[b].Position;
            var v2 = pPoints[c].Position - pPoints[b].Position;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(PRCVector3d.Dot(v1, v2));
        }

        public double Get3DAngleC(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[a].Position - pPoints[c].Position;
            var v2 = pPoints[b].Position - pPoints[c].Position;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(PRCVector3d.Dot(v1, v2));
        }

        /// <summary>
        /// Same as the 3D version but on UV coordinates. A zero-length UV edge normalizes to NaN
        /// components, so the angle is NaN.
        /// </summary>
        public double Get2DAngleA(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[b].UV - pPoints[a].UV;
            var v2 = pPoints[c].UV - pPoints[a].UV;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(UVPair.Dot(v1, v2));
        }

        public double Get2DAngleB(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[a].UV - pPoints[b].UV;
            var v2 = pPoints[c].UV - pPoints[b].UV;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(UVPair.Dot(v1, v2));
        }

        public double Get2DAngleC(List<PositionNormalUV> pPoints) {
            var v1 = pPoints[a].UV - pPoints[c].UV;
            var v2 = pPoints[b].UV - pPoints[c].UV;
            v1.Normalize();
            v2.Normalize();
            return Math.Acos(UVPair.Dot(v1, v2));
        }

        /// <summary>
        /// Returns -1 when index is not one of the vertices. Because -1 is not a valid angle,
        /// callers can tell the cases apart.
        /// </summary>
        public double Get3DAngleByIndex(int index, List<PositionNormalUV> pPoints) {

            if (index == a)
                return Get3DAngleA(pPoints);
            if (index == b)
                return Get3DAngleB(pPoints);
            if (index == c)
                return Get3DAngleC(pPoints);

            return -1;
        }

        public double Get2DAngleByIndex(int index, List<PositionNormalUV> pPoints) {

            if (index == a)
                return Get2DAngleA(pPoints);
            if (index == b)
                return Get2DAngleB(pPoints);
            if (index == c)
                return Get2DAngleC(pPoints);

            return -1;      // Should never get here            
        }

        /// <summary>
        /// Matches the edge in either vertex order and returns the angle at the remaining vertex.
        /// For example, edge (b, a) gives the angle at c; a pair that is not an edge gives -1.
        /// </summary>
        public double Get3DAngleOpposite(int pIndex1, int pIndex2, List<PositionNormalUV> pPoints) {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a)) {
                return Get3DAngleC(pPoints);
            }

            if ((pIndex1 == a && pIndex2 == c) || (pIndex1 == c && pIndex2 == a)) {
                return Get3DAngleB(pPoints);
            }

            if ((pIndex1 == c && pIndex2 == b) || (pIndex1 == b && pIndex2 == c)) {
                return Get3DAngleA(pPoints);
            }

            return -1;      // indexes don't match

        }

        public double Get2DAngleOpposite(int pIndex1, int pIndex2, List<PositionNormalUV> pPoints) {

            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a)) {
                return Get2DAngleC(pPoints);
            }

            if ((pIndex1 == a && pIndex2 == c) || (pIndex1 == c && pIndex2 == a)) {
                return Get2DAngleB(pPoints);
            }

            if ((pIndex1 == c && pIndex2 == b) || (pIndex1 == b && pIndex2 == c)) {
                return Get2DAngleA(pPoints);
            }

            return -1;

        }

        /// <summary>
        /// Returns -1 when the edge's endpoints are not two of this triangle's vertices.
        /// </summary>
        public int GetIndexOpposite(TriangleEdge pEdge) {
            return GetIndexOpposite(pEdge.StartIndex, pEdge.EndIndex);
        }

        public int GetIndexOpposite(int pIndex1, int pIndex2) {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a)) {
                return c;
            }

            if ((pIndex1 == a && pIndex2 == c) || (pIndex1 == c && pIndex2 == a)) {
                return b;
            }

            if ((pIndex1 == c && pIndex2 == b) || (pIndex1 == b && pIndex2 == c)) {
                return a;
            }

            return -1;
        }

        /// <summary>
        /// Accepts the vertex pair in either order and returns null if the pair is not an edge of
        /// this triangle.
        /// </summary>
        public TriangleEdge GetEdge(int pIndex1, int pIndex2) {
            if ((pIndex1 == a && pIndex2 == b) || (pIndex1 == b && pIndex2 == a)) {
                return EdgeAB;
            }

            if ((pIndex1 == b && pIndex2 == c) || (pIndex1 == c && pIndex2 == b)) {
                return EdgeBC;
            }

            if ((pIndex1 == c && pIndex2 == a) || (pIndex1 == a && pIndex2 == c)) {
                return EdgeCA;
            }

            return null;
        }


        #region Mesh-reduction related methods

        /// <summary>
        /// Marks this triangle ignored and collects up to three neighbours that are not yet
        /// ignored, across edges whose IsLoopEdge is false. Ignored is set first, so a neighbour
        /// processed later will not list this triangle again.
        /// </summary>
        internal List<Triangle> Ignore() {
            MeshBuilder.WriteLine("Ignoring " + ToString());
            Ignored = true;
            var affectedTriangles = new List<Triangle>();

            if (EdgeAB.IsLoopEdge == false) {
                var neighborAB = EdgeAB.GetOtherTriangle(this);
                if (neighborAB != null && neighborAB.Ignored == false) {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeAB);
                    affectedTriangles.Add(neighborAB);
                }
                if (neighborAB == null) {
                    MeshBuilder.WriteLine("neighborAB null");
                }
            }
            if (EdgeBC.IsLoopEdge == false) {
                var neighborBC = EdgeBC.GetOtherTriangle(this);
                if (neighborBC != null && neighborBC.Ignored == false) {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeBC);
                    affectedTriangles.Add(neighborBC);
                }
                if (neighborBC == null) {
                    MeshBuilder.WriteLine("neighborBC null");
                }
            }
            if (EdgeCA.IsLoopEdge == false) {
                var neighborAC = EdgeCA.GetOtherTriangle(this);
                if (neighborAC != null && neighborAC.Ignored == false) {
                    MeshBuilder.WriteLine("adding neighbor across " + EdgeCA);
                    affectedTriangles.Add(neighborAC);
                }
                if (neighborAC == null) {
                    MeshBuilder.WriteLine("neighborAC null");
                }
            }
            return affectedTriangles;
        }

        #endregion

        /// <summary>
        /// Handles null edges, so a triangle built without dictionaries can still be logged.
        /// </summary>
        public override string ToString() {
            return "Triangle[" + a + "," + b + "," + c + "] " + (EdgeAB != null ? EdgeAB.ToString() : "null") + " " +
                                                           (EdgeBC != null ? EdgeBC.ToString() : "null") + " " +
                                                           (EdgeCA != null ? EdgeCA.ToString() : "null");
        }

        public string ToStringShort() {
            return "Triangle[" + a + "," + b + "," + c + "]";
        }

        // Return sum of squared differences of relative u coordinates
        internal double GetGradientUScore(List<PositionNormalUV> pPoints) {

            var u1 = pPoints[a].UV.U;
            var u2 = pPoints[b].UV.U;
            var u3 = pPoints[c].UV.U;

            var mean = (u1 + u2 + u3) / 3.0;
            double score = 0;

            score += (u1 - mean) * (u1 - mean);
            score += (u2 - mean) * (u2 - mean);
            score += (u3 - mean) * (u3 - mean);

            return score;
        }

        // Return sum of squared differences of V coordinates
        internal double GetGradientVScore(List<PositionNormalUV> pPoints) {

            var v1 = pPoints[a].UV.V;
            var v2 = pPoints[b].UV.V;
            var v3 = pPoints[c].UV.V;

            var mean = (v1 + v2 + v3) / 3.0;
            double score = 0;

            score += (v1 - mean) * (v1 - mean);
            score += (v2 - mean) * (v2 - mean);
            score += (v3 - mean) * (v3 - mean);

            return score;
        }

        // Return negated sum of normal dot products
        internal double GetNormalScore(List<PositionNormalUV> pPoints) {
            double na = PRCVector3d.Dot(pPoints[a].Normal, pPoints[b].Normal);
            double nb = PRCVector3d.Dot(pPoints[a].Normal, pPoints[c].Normal);
            double nc = PRCVector3d.Dot(pPoints[b].Normal, pPoints[c].Normal);

            var score = -na - nb - nc;

            return score;
        }

        // Return the maximum of UV extents

        internal UVPair GetDomainExtents(List<PositionNormalUV> pPoints) {
            
            var x = Math.Abs(pPoints[a].UV.U - pPoints[b].UV.U);
            var x1 = Math.Abs(pPoints[b].UV.U - pPoints[c].UV.U);
            var x2 = Math.Abs(pPoints[c].UV.U - pPoints[a].UV.U);

            var y = Math.Abs(pPoints[a].UV.V - pPoints[b].UV.V);
            var y1 = Math.Abs(pPoints[b].UV.V - pPoints[c].UV.V);
            var y2 = Math.Abs(pPoints[c].UV.V - pPoints[a].UV.V);

            return new UVPair(Math.Max(x, Math.Max(x1, x2)), Math.Max(y, Math.Max(y1, y2)));
        }

        /// <summary>
        /// The mean of the three vertex normals is not renormalized, so its length is below 1
        /// unless all three normals coincide.
        /// </summary>
        internal PRCVector3d GetAverageNormal(List<PositionNormalUV> pPoints) {

            return (pPoints[a].Normal + pPoints[b].Normal + pPoints[c].Normal) / 3.0;

        }

        internal PRCVector3d GetTriangleNormal(List<PositionNormalUV> pPoints) {
            return GetTriangleNormal(pPoints, a, b, c);
        }

        /// <summary>
        /// Takes the cross product with (C−A) first and (B−A) second, then normalizes it. Swapping
        /// the operands flips the normal. The static form lets callers get a normal for any index
        /// triple without building a Triangle.
        /// </summary>
        internal static PRCVector3d GetTriangleNormal(List<PositionNormalUV> pPoints, int ia, int ib, int ic) {

            var ca = pPoints[ic].Position - pPoints[ia].Position;
            var cb = pPoints[ib].Position - pPoints[ia].Position;

            var n = PRCVector3d.Cross(ca, cb);
            n.Normalize();

            return n;
        }

    }
}
