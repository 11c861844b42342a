/*
 * Represents a triangle of a 2D mesh as three indices into a shared vertex list, using each
 * vertex's UV coordinates as its planar position. The constructor reorders the indices by a
 * cross-product test and caches the circumcircle. When it is given the shared edge and per-vertex
 * edge dictionaries, it also links the triangle into edge objects shared with its neighbours,
 * which the neighbour lookups and IgnoreAndFindNeighbords then walk. The geometry helpers take the
 * vertex list on each call, and it has to be the list the indices refer to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.Meshing {
    public class Triangle {

        public int a, b, c;
        public TriangleEdge EdgeAB, EdgeBC, EdgeCA;
        /// <summary>
        /// Centre and squared radius of the circle through the three UV positions; they are
        /// computed once in the constructor and not refreshed if a, b or c change later.
        /// </summary>
        public BBVector2 circumcenter;
        public Double radiusSquared;
        /// <summary>
        /// Set by IgnoreAndFindNeighbords so that a walk over the mesh does not collect a triangle
        /// again.
        /// </summary>
        public Boolean Ignored;
        public int flipCount;

        public Triangle( Int32 pIndexA, Int32 pIndexB, Int32 pIndexC, List<IVertex> pPoints, 
            Dictionary<TriangleEdge,TriangleEdge> pTriangleEdges, Dictionary<Int32,HashSet<TriangleEdge>> pVertexEdges ) {
               
            Ignored = false;
            a = pIndexA;
            b = pIndexB;
            c = pIndexC;

            BBVector2 pos1 = pPoints[a].UV;
            BBVector2 pos2 = pPoints[b].UV;
            BBVector2 pos3 = pPoints[c].UV;

            BBVector2 u1 = pos2 - pos1;
            BBVector2 u2 = pos3 - pos2;

            // When the cross product of (b - a) and (c - b) is negative, b and c are swapped
            // together with their positions, so the circumcentre and edges below use the reordered
            // vertices.
            if ( BBVector2.Cross( u1, u2 ) < 0 ) {
                BBVector2 tmpV = pos2;
                pos2 = pos3;
                pos3 = tmpV;

                Int32 tmpI = b;
                b = c;
                c = tmpI;
            }

            // cc_den is twice the signed area determinant and is zero for collinear points, which
            // makes both circumcentre divisions divide by zero. For (0,0), (2,0), (0,2): cc_den =
            // 2*(2*2) = 8 and both numerators are 8, so the centre is (1,1) and radiusSquared is
            // 2.
            Double cc_den = ( 2 * ( pos1.X * ( pos2.Y - pos3.Y ) + pos2.X * ( pos3.Y - pos1.Y ) + pos3.X * ( pos1.Y - pos2.Y ) ) );
            circumcenter = new BBVector2( ( ( ( pos1.Y * pos1.Y ) + ( pos1.X * pos1.X ) ) * ( pos2.Y - pos3.Y ) + ( pos2.Y * pos2.Y + pos2.X * pos2.X ) * ( pos3.Y - pos1.Y ) + ( pos3.Y * pos3.Y + pos3.X * pos3.X ) * ( pos1.Y - pos2.Y ) ) / cc_den,
                                        ( ( ( pos1.Y * pos1.Y ) + ( pos1.X * pos1.X ) ) * ( pos3.X - pos2.X ) + ( pos2.Y * pos2.Y + pos2.X * pos2.X ) * ( pos1.X - pos3.X ) + ( pos3.Y * pos3.Y + pos3.X * pos3.X ) * ( pos2.X - pos1.X ) ) / cc_den );
            radiusSquared = ( circumcenter - pos1 ).LengthSquared();

            TriangleEdge edge;
            // Without both dictionaries the edges stay null, and neither the neighbour methods nor
            // IgnoreAndFindNeighbords can be used on this triangle.
            if ( pTriangleEdges != null && pVertexEdges != null ) {
                EdgeAB = new TriangleEdge( a, b );
                // An equal edge that is already registered, as judged by TriangleEdge's equality,
                // is reused so that adjacent triangles share one object. A new edge is registered
                // and added to both endpoints' sets, so pVertexEdges must already hold a set for
                // every index used.
                if ( pTriangleEdges.TryGetValue( EdgeAB, out edge ) ) {
                    EdgeAB = edge;
                } else {
                    pTriangleEdges[EdgeAB] = EdgeAB;
                    pVertexEdges[a].Add( EdgeAB ); pVertexEdges[b].Add( EdgeAB );
                }

                // Records this triangle on the edge together with its opposite vertex c; the other
                // two edges do the same with a and b.
                EdgeAB.Add( this, c, pPoints );

                EdgeBC = new TriangleEdge( b, c );
                if ( pTriangleEdges.TryGetValue( EdgeBC, out edge ) ) {
                    EdgeBC = edge;
                } else {
                    pTriangleEdges[EdgeBC] = EdgeBC;
                    pVertexEdges[b].Add( EdgeBC ); pVertexEdges[c].Add( EdgeBC );
                }
                EdgeBC.Add( this, a, pPoints );

                EdgeCA = new TriangleEdge( c, a );
                if ( pTriangleEdges.TryGetValue( EdgeCA, out edge ) ) {
                    EdgeCA = edge;
                } else {
                    pTriangleEdges[EdgeCA] = EdgeCA;
                    pVertexEdges[c].Add( EdgeCA ); pVertexEdges[a].Add( EdgeCA );
                }
                EdgeCA.Add( this, b, pPoints );
            } else {
                EdgeAB = null;
                EdgeBC = null;
                EdgeCA = null;
            }
        }

        /// <summary>
        /// Returns the side of the edge that is not this triangle, or null for a boundary edge or
        /// when this triangle is on neither side.
        /// </summary>
        public Triangle GetNeighborAB() {
            Triangle result = null;
            if ( EdgeAB.TriangleLeft == this )
                result = EdgeAB.TriangleRight;
            if ( EdgeAB.TriangleRight == this )
                result = EdgeAB.TriangleLeft;
            return result;
        }

        public Triangle GetNeighborBC() {
            Triangle result = null;
            if ( EdgeBC.TriangleLeft == this )
                result = EdgeBC.TriangleRight;
            if ( EdgeBC.TriangleRight == this )
                result = EdgeBC.TriangleLeft;
            return result;
        }

        public Triangle GetNeighborCA() {
            Triangle result = null;
            if ( EdgeCA.TriangleLeft == this )
                result = EdgeCA.TriangleRight;
            if ( EdgeCA.TriangleRight == this )
                result = EdgeCA.TriangleLeft;
            return result;
        }

        /// <summary>
        /// Angle at vertex a in radians, from the acos of the normalised dot product, so it lies
        /// between 0 and pi; a zero-length side gives NaN. For (0,0), (2,0), (0,2) the dot product
        /// is 0 and the angle is pi/2.
        /// </summary>
        public Double Get2DAngleA( List<IVertex> pPoints ) {
            BBVector2 A = pPoints[b].UV - pPoints[a].UV;
            BBVector2 B = pPoints[c].UV - pPoints[a].UV;
            return Math.Acos( BBVector2.Dot( A, B ) / A.Length() / B.Length() );
        }

        public Double Get2DAngleB( List<IVertex> pPoints ) {
            BBVector2 A = pPoints[a].UV - pPoints[b].UV;
            BBVector2 B = pPoints[c].UV - pPoints[b].UV;
            return Math.Acos( BBVector2.Dot( A, B ) / A.Length() / B.Length() );
        }

        public Double Get2DAngleC( List<IVertex> pPoints ) {
            BBVector2 A = pPoints[a].UV - pPoints[c].UV;
            BBVector2 B = pPoints[b].UV - pPoints[c].UV;
            return Math.Acos( BBVector2.Dot( A, B ) / A.Length() / B.Length() );
        }

        /// <summary>
        /// Returns -1 when the index is none of a, b or c; real angles are never negative, so -1
        /// cannot be mistaken for one.
        /// </summary>
        public Double Get2DAngleByIndex( Int32 index, List<IVertex> pPoints ) {
            if ( index == a ) return Get2DAngleA( pPoints );
            if ( index == b ) return Get2DAngleB( pPoints );
            if ( index == c ) return Get2DAngleC( pPoints );
            return -1;
        }

        /// <summary>
        /// The angle opposite an edge is the one at the third vertex. Endpoint order does not
        /// matter, and -1 means the pair is not an edge of this triangle.
        /// </summary>
        public Double Get2DAngleOpposite( Int32 pIndex1, Int32 pIndex2, List<IVertex> pPoints ) {
            if ( pIndex1 == a && pIndex2 == b || pIndex1 == b && pIndex2 == a )
                return Get2DAngleC( pPoints );
            if ( pIndex1 == a && pIndex2 == c || pIndex1 == c && pIndex2 == a )
                return Get2DAngleB( pPoints );
            if ( pIndex1 == c && pIndex2 == b || pIndex1 == b && pIndex2 == c )
                return Get2DAngleA( pPoints );
            return -1;
        }
        
        public Int32 GetIndexOpposite( TriangleEdge pEdge ) {
            return GetIndexOpposite( pEdge.StartIndex, pEdge.EndIndex );
        }

        public Int32 GetIndexOpposite( Int32 pIndex1, Int32 pIndex2 ) {
            if ( pIndex1 == a && pIndex2 == b || pIndex1 == b && pIndex2 == a )
                return c;
            if ( pIndex1 == a && pIndex2 == c || pIndex1 == c && pIndex2 == a )
                return b;
            if ( pIndex1 == c && pIndex2 == b || pIndex1 == b && pIndex2 == c )
                return a;
            return -1;
        }

        public TriangleEdge GetEdge( Int32 pIndex1, Int32 pIndex2 ) {
            if ( pIndex1 == a && pIndex2 == b || pIndex1 == b && pIndex2 == a )
                return EdgeAB;
            if ( pIndex1 == b && pIndex2 == c || pIndex1 == c && pIndex2 == b )
                return EdgeBC;
            if ( pIndex1 == c && pIndex2 == a || pIndex1 == a && pIndex2 == c )
                return EdgeCA;
            return null;
        }

        /// <summary>
        /// Marking this triangle first stops a neighbour that later runs this method from adding it
        /// back. Neighbours across loop edges, missing ones and already ignored ones are left out,
        /// so a walk that keeps calling this on the returned triangles stops at loop edges.
        /// </summary>
        internal List<Triangle> IgnoreAndFindNeighbords() {
            Ignored = true;
            List<Triangle> result = new List<Triangle>();
            if ( !EdgeAB.IsLoopEdge ) {
                Triangle n = EdgeAB.GetOtherTriangle( this );
                if ( n != null && !n.Ignored )
                    result.Add( n );
            }         
            if ( !EdgeBC.IsLoopEdge ) {
                Triangle n = EdgeBC.GetOtherTriangle( this );
                if ( n != null && !n.Ignored )
                    result.Add( n );
            }         
            if ( !EdgeCA.IsLoopEdge ) {
                Triangle n = EdgeCA.GetOtherTriangle( this );
                if ( n != null && !n.Ignored )
                    result.Add( n );
            }                        
            return result;
        }

        public override string ToString() {
            return "";
        }

        public String ToStringShort() {
            return "Triangle[" + a+ "," + b+ "," + c + "]";
        }

        /// <summary>
        /// Returns the sum of squared deviations from the mean X, not divided by the count; for X
        /// values 0, 3 and 6 the mean is 3 and the result is 18.
        /// </summary>
        internal Double GetVarianceX( List<IVertex> pPoints ) {
            Double x1 = pPoints[a].UV.X;
            Double x2 = pPoints[b].UV.X;
            Double x3 = pPoints[c].UV.X;

            Double ave = ( x1 + x2 + x3 ) / 3;
            Double var = 0;
            var += ( x1 - ave ) * ( x1 - ave );
            var += ( x2 - ave ) * ( x2 - ave );
            var += ( x3 - ave ) * ( x3 - ave );

            return var;
        }

        internal Double GetVarianceY( List<IVertex> pPoints ) {
            Double y1 = pPoints[a].UV.Y;
            Double y2 = pPoints[b].UV.Y;
            Double y3 = pPoints[c].UV.Y;

            Double ave = ( y1 + y2 + y3 ) / 3;
            Double var = 0;
            var += ( y1 - ave ) * ( y1 - ave );
            var += ( y2 - ave ) * ( y2 - ave );
            var += ( y3 - ave ) * ( y3 - ave );

            return var;
        }

        /// <summary>
        /// Largest pairwise X and Y distances, which are the width and height of the UV bounding
        /// box; for (0,0), (2,0), (0,2) the result is (2,2).
        /// </summary>
        internal BBVector2 GetMaxXY( List<IVertex> pPoints ) {
            Double x1 = Math.Abs( pPoints[a].UV.X - pPoints[b].UV.X );
            Double x2 = Math.Abs( pPoints[b].UV.X - pPoints[c].UV.X );
            Double x3 = Math.Abs( pPoints[c].UV.X - pPoints[a].UV.X );
            Double y1 = Math.Abs( pPoints[a].UV.Y - pPoints[b].UV.Y );
            Double y2 = Math.Abs( pPoints[b].UV.Y - pPoints[c].UV.Y );
            Double y3 = Math.Abs( pPoints[c].UV.Y - pPoints[a].UV.Y );

            return new BBVector2(Math.Max( x1, Math.Max( x2, x3 ) ), Math.Max( y1, Math.Max( y2, y3 ) ));
        }

        /// <summary>
        /// Averages the three vertex normals without renormalising them, so the result is shorter
        /// than unit length when the normals differ.
        /// </summary>
        internal BBVector3 GetNormal( List<PositionNormalUV> pPoints ) {
            return (pPoints[a].Normal + pPoints[b].Normal + pPoints[c].Normal) / 3.0;
        }

        internal BBVector3 GetNormalfromPoints( List<PositionNormalUV> pPoints ) {
            return GetNormalfromPoints( pPoints, a, b, c );
        }

        /// <summary>
        /// Normalised cross product of (v3 - v1) and (v2 - v1); swapping v2 and v3 reverses the
        /// direction of the result.
        /// </summary>
        internal static BBVector3 GetNormalfromPoints( List<PositionNormalUV> pPoints, int v1, int v2, int v3 ) {
            BBVector3 p1 = pPoints[v3].Position - pPoints[v1].Position;
            BBVector3 p2 = pPoints[v2].Position - pPoints[v1].Position;
            BBVector3 plane = BBVector3.Cross( p1, p2 );
            plane.Normalize();
            return plane;
        }

        /// <summary>
        /// Half of base AB times the height of c above line AB, with Abs dropping the sign of the
        /// distance; the locals shadow the index fields, hence this.a. For (0,0), (2,0), (0,2) the
        /// area is 2*2/2 = 2.
        /// </summary>
        internal Double GetAreaOld( List<IVertex> pPoints ) {

            BBVector2 a = pPoints[this.a].UV;
            BBVector2 b = pPoints[this.b].UV;
            BBVector2 c = pPoints[this.c].UV;

            Double AB = ( b - a ).Length();
            Double h = Math.Abs( BBVector2.DistanceToLine( a, b, c ) );

            return AB * h / 2;
        }

    }
}
