/*
 * Decides, for each pair of triangles that share an edge, whether that edge should be flipped,
 * using one of several selectable rules on top of the base Delaunay triangulator. The constructor
 * hands the points to the base as ITriangulationVertex and keeps the typed list so normals can be
 * read later. TryFlip dispatches on the stored mode. Each rule finds the two vertices opposite the
 * shared edge (newA, newB), scores the current and the flipped layout, and calls the base
 * FlipTriangles only when it accepts the flip. The rules read the base's m_oVertices and
 * m_oTriangleEdges and this class's m_oPoints, all indexed by the same vertex indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    /// <summary>
    /// Overrides only the flip decision; building and updating triangles stays in the base class,
    /// which does the actual swap through FlipTriangles.
    /// </summary>
    public class MeshTriangulator : DelaunayTriangulator 
    {
        /// <summary>
        /// Selects which rule TryFlip applies to every candidate edge for the whole run.
        /// </summary>
        public enum FlipMode
        {
            DELAUNAY_3D,
            DELAUNAY_2D,
            MIN_X_DEVIATION,// tries to avoid generating big gaps in the Z direction.. makes sense when heightfield is our only source for surface information
            MIN_Y_DEVIATION,
            MIN_COMBINED_DEVIATION,
            MIN_NORMAL_DEVIATION,// if the normal deviation of the two new triangles is less than the normal deviation of the two original, flip (makes nice cylinders)
            TORUS_MODE,
            MOST_VERTICAL,// flip if the edge between our pair is most vertical
            NURBS_MODE,// flip if one triangle is much larger than the other - this is definitely experimental!
            TEST_MODE,
        }

        /// <summary>
        /// Set once in the constructor and read on every TryFlip call.
        /// </summary>
        private FlipMode m_eFlipMode;
        // the original mesh data, with normals and uv's
        private List<PositionNormalUV> m_oPoints;

        /* CONSTRUCTOR */
        public MeshTriangulator(FlipMode pFlipMode, bool pMaterialToLeft, List<PositionNormalUV> pPoints, List<int> pIndices = null) :
                                base( pMaterialToLeft, pPoints.Cast<ITriangulationVertex>().ToList(), pIndices) 
        {
            // m_oPoints is the same list the base received (cast), so an index into m_oVertices
            // and m_oPoints refers to the same vertex.
            m_eFlipMode = pFlipMode;
            m_oPoints = pPoints;

            // hack
            if (m_eFlipMode == FlipMode.NURBS_MODE)
                m_eFlipMode = FlipMode.DELAUNAY_2D;


        }

        /// <summary>
        /// Returns true only when the chosen rule accepts the flip and FlipTriangles returns true.
        /// A mode with no case returns false, so the edge is left as it is.
        /// </summary>
        protected override bool TryFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            switch (m_eFlipMode) 
            {
                case FlipMode.DELAUNAY_3D:
                    return TryFlip_DELAUNAY_3D(one, two, ref pFlipEdge);
                case FlipMode.DELAUNAY_2D:
                    return TryFlip_DELAUNAY_2D(one, two, ref pFlipEdge);

                case FlipMode.MIN_COMBINED_DEVIATION:
                    return TryFlip_MIN_COMBINED_DEVIATION(one, two, ref pFlipEdge);
                case FlipMode.MIN_NORMAL_DEVIATION:
                    return TryFlip_MIN_NORMAL_DEVIATION(one, two, ref pFlipEdge);
                case FlipMode.MIN_X_DEVIATION:
                    return TryFlip_MIN_X_DEVIATION(one, two, ref pFlipEdge);
                case FlipMode.MIN_Y_DEVIATION:
                    return TryFlip_MIN_Y_DEVIATION(one, two, ref pFlipEdge);

                case FlipMode.MOST_VERTICAL:
                    return TryFlip_MOST_VERTICAL( one, two, ref pFlipEdge );

                case FlipMode.TORUS_MODE:
                    return TryFlip_TORUS_MODE_2(one, two, ref pFlipEdge);
                case FlipMode.NURBS_MODE:
                    return TryFlip_NURBS_MODE(one, two, ref pFlipEdge);

                case FlipMode.TEST_MODE:
                    return TryFlip_TEST_MODE(one, two, ref pFlipEdge);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Same acceptance rule as the 2D version, but the opposite angles are measured on the 3D
        /// positions in m_oPoints, so a curved surface is judged on its true shape and not on a
        /// projection.
        /// </summary>
        private bool TryFlip_DELAUNAY_3D(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            // newA and newB are the far corners of the two triangles, which would form the new
            // diagonal after a flip.
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double A = Get3DAngleOpposite(one, pFlipEdge.StartIndex, pFlipEdge.EndIndex);
            double B = Get3DAngleOpposite(two, pFlipEdge.StartIndex, pFlipEdge.EndIndex);

            // The edge is locally Delaunay when the two opposite angles add up to at most PI. With
            // A = B = 1.2 the difference is 0.74, so the flip is refused. With A = 1.8 and B = 1.6
            // the difference is about -0.26, so the flip goes ahead.
            if ((Math.PI - A - B) >= -0.001)// no flips to left of bounding edges
            {
                TriangleEdge bound;
                // The only exception: when newA–newB is already known in m_oTriangleEdges and
                // marked as a loop edge, the flip is made even though the angles reject it, so
                // that this edge ends up in the mesh.
                if (!m_oTriangleEdges.TryGetValue(new TriangleEdge(newA, newB, false), out bound))
                    return false;
                else if (bound.IsLoopEdge == false)
                    return false;
            }

            // The edge is passed by ref, so FlipTriangles can update the caller's edge.
            return FlipTriangles(ref pFlipEdge);
        }

        /// <summary>
        /// pThreshold is a tolerance below zero. With points that lie on one circle, A + B is
        /// almost exactly PI, and without the tolerance rounding could accept the flip in both
        /// directions again and again.
        /// </summary>
        private bool TryFlip_DELAUNAY_2D(Triangle one, Triangle two, ref TriangleEdge pFlipEdge, double pThreshold = -0.001)
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            // The angles are measured from m_oVertices with the triangle's own 2D angle method, so
            // only the projected layout counts.
            double A = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double B = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

            double diff = Math.PI -A -B;


            if (PrintDebug)
            {
                WriteLine("PI - " + A + " - " + B + " = " + diff );
            }

            if (diff >= pThreshold)// to stop infinite flipping 
            {
                TriangleEdge bound;
                if (!m_oTriangleEdges.TryGetValue(new TriangleEdge(newA, newB, false), out bound))
                    return false;
                else if (bound.IsLoopEdge == false)
                    return false;
            }

            return FlipTriangles(ref pFlipEdge);
        }

        /// <summary>
        /// Flips when the new diagonal covers a smaller range in X than the current edge. For
        /// example, a current edge from X = 0 to X = 2 (range 2) against a new one from X = 1 to X
        /// = 1.5 (range 0.5) flips. Equal ranges do not flip, which keeps the pair from switching
        /// back and forth.
        /// </summary>
        private bool TryFlip_MOST_VERTICAL(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double flipedgelength = Math.Abs( m_oVertices[pFlipEdge.StartIndex].Position.X - m_oVertices[pFlipEdge.EndIndex].Position.X);
            double newedgelength = Math.Abs( m_oVertices[newA].Position.X        - m_oVertices[newB].Position.X );

            return ( newedgelength < flipedgelength ? FlipTriangles(ref pFlipEdge) : false );
        }

        private bool TryFlip_MIN_NORMAL_DEVIATION(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            // Builds the two triangles that would exist after the flip, only to score them. Their
            // vertex order does not matter here, because GetNormalDeviation adds up symmetric dot
            // products.
            Triangle newOne = new Triangle(pFlipEdge.StartIndex, newA, newB, m_oVertices, null, null);
            Triangle newTwo = new Triangle(pFlipEdge.EndIndex, newA, newB , m_oVertices, null, null);

            double dev1 = GetNormalDeviation(one);
            double dev2 = GetNormalDeviation(two);

            double dev3 = GetNormalDeviation(newOne);
            double dev4 = GetNormalDeviation(newTwo);

            bool check = (Math.Abs(dev3) > -2.5 && Math.Abs(dev4) > -2.5);


            // Flips only on a strict drop in total normal deviation, so a tie leaves the current
            // diagonal.
            return (dev3 + dev4 < dev1 + dev2 && check == true ? FlipTriangles(ref pFlipEdge) : false );

        }

        /// <summary>
        /// Flips when either current triangle already deviates more than the threshold, even if the
        /// new pair scores worse. Otherwise it flips only when the new pair has the smaller total.
        /// For example, dev1 = 0.03 and dev2 = 0.02 (total 0.05) against dev3 + dev4 = 0.04 flips.
        /// dev1 = 0.07 flips whatever the new totals are.
        /// </summary>
        private bool TryFlip_MIN_X_DEVIATION(Triangle one, Triangle two, ref TriangleEdge pFlipEdge) 
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double threshold = 0.06;

            // The candidate triangles are scored with the same GetXDeviation call used for the
            // current pair, so the two totals can be compared.
            Triangle newOne = new Triangle(pFlipEdge.StartIndex, newA, newB, m_oVertices, null, null);
            Triangle newTwo = new Triangle(pFlipEdge.EndIndex, newA, newB, m_oVertices, null, null);

            double dev1 = one.GetXDeviation(m_oVertices);
            double dev2 = two.GetXDeviation(m_oVertices);

            double dev3 = newOne.GetXDeviation(m_oVertices);
            double dev4 = newTwo.GetXDeviation(m_oVertices);


            return ( dev1 > threshold || dev2 > threshold ||dev3 + dev4 < dev1 + dev2 ? FlipTriangles(ref pFlipEdge) : false );

        }

        /// <summary>
        /// The same decision as the X rule, but scored with each triangle's Y deviation and the
        /// same 0.06 threshold.
        /// </summary>
        private bool TryFlip_MIN_Y_DEVIATION(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double threshold = 0.06;

            Triangle newOne = new Triangle(pFlipEdge.StartIndex, newA, newB, m_oVertices, null, null);
            Triangle newTwo = new Triangle(pFlipEdge.EndIndex, newA, newB, m_oVertices, null, null);

            double dev1 = one.GetYDeviation(m_oVertices);
            double dev2 = two.GetYDeviation(m_oVertices);

            double dev3 = newOne.GetYDeviation(m_oVertices);
            double dev4 = newTwo.GetYDeviation(m_oVertices);


            return ( dev1 > threshold || dev2 > threshold ||dev3 + dev4 < dev1 + dev2 ? FlipTriangles(ref pFlipEdge) : false );
        }

        /// <summary>
        /// Scores each triangle by adding its X and Y deviations. The 0.06 threshold is compared
        /// against that sum, so it is stricter per axis than in the single-axis rules.
        /// </summary>
        private bool TryFlip_MIN_COMBINED_DEVIATION(Triangle one, Triangle two, ref TriangleEdge pFlipEdge){
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double threshold = 0.06;

            Triangle newOne = new Triangle(pFlipEdge.StartIndex, newA, newB, m_oVertices, null, null);
            Triangle newTwo = new Triangle(pFlipEdge.EndIndex, newA, newB, m_oVertices, null, null);

            double dev1 = one.GetXDeviation(m_oVertices) + one.GetYDeviation(m_oVertices);
            double dev2 = two.GetXDeviation(m_oVertices) + two.GetYDeviation(m_oVertices);

            double dev3 = newOne.GetXDeviation(m_oVertices) + newOne.GetYDeviation(m_oVertices);
            double dev4 = newTwo.GetXDeviation(m_oVertices) + newTwo.GetYDeviation(m_oVertices);


            return ( dev1 > threshold || dev2 > threshold ||dev3 + dev4 < dev1 + dev2 ? FlipTriangles(ref pFlipEdge) : false );
        }

        /// <summary>
        /// Forwards to the 2D Delaunay rule with the same -0.001 tolerance and adds no test of its
        /// own.
        /// </summary>
        private bool TryFlip_TORUS_MODE_2(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            if ( TryFlip_DELAUNAY_2D( one, two, ref pFlipEdge, -0.001 ) ) return true;

            return false;
        }

        // flip if one triangle is much larger than the other..results in uniform areas of trianlges and W uniformity
        private bool TryFlip_NURBS_MODE(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double A = one.Get2DAngleOpposite( pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double B = two.Get2DAngleOpposite( pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

            double oneArea = 0.5 * ( m_oVertices [pFlipEdge.StartIndex].Position - m_oVertices[newA].Position ).Length() * 
                                   ( m_oVertices [pFlipEdge.EndIndex].Position   - m_oVertices[newA].Position ).Length() *
                                   Math.Sin(A);

            double twoArea = 0.5 * ( m_oVertices [pFlipEdge.StartIndex].Position - m_oVertices[newB].Position ).Length()   *
                                   ( m_oVertices [pFlipEdge.EndIndex].Position   - m_oVertices[newB].Position ).Length() * 
                                   Math.Sin(B);

            double ratio = oneArea / twoArea;


            return ( ( ratio < 0.25 || ratio > 4.0 ) ? FlipTriangles(ref pFlipEdge) : false );
        }

        /// <summary>
        /// A 2D Delaunay test with a wider tolerance of 0.1. When A + B = PI + 0.05, the difference
        /// is -0.05, which is at least -0.1, so no flip happens unless newA–newB is a known loop
        /// edge. A flip needs A + B above PI + 0.1.
        /// </summary>
        private bool TryFlip_TEST_MODE(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            // only flip if the two opposite angels are less than PI - threshold

            int newA = one.GetIndexOpposite(pFlipEdge);
            int newB = two.GetIndexOpposite(pFlipEdge);

            double A = one.Get2DAngleOpposite( pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices );
            double B = two.Get2DAngleOpposite( pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices );
            if ((Math.PI - A - B  ) >= -0.1 )// to stop infinite flipping 
            {
                TriangleEdge bound;
                if (!m_oTriangleEdges.TryGetValue(new TriangleEdge(newA, newB, false), out bound))
                    return false;//! flip should not happen to the left
                else if (bound.IsLoopEdge == false)
                    return false;
            }

            return FlipTriangles(ref pFlipEdge);
        }

        // UTIL

        private double GetNormalDeviation( Triangle pTriangle )
        {
            // Adds the negated dot products of the three pairs of vertex normals, so more closely
            // aligned normals give a lower score. If the normals have unit length, three identical
            // normals score -3 and the range is -3 to 3.
            double deviation = 0.0;
            deviation += -BBVector3.Dot( m_oPoints[pTriangle.a].Normal, m_oPoints[pTriangle.b].Normal );
            deviation += -BBVector3.Dot( m_oPoints[pTriangle.a].Normal, m_oPoints[pTriangle.c].Normal );
            deviation += -BBVector3.Dot( m_oPoints[pTriangle.b].Normal, m_oPoints[pTriangle.c].Normal );
            return deviation;
        }

        /// <summary>
        /// Gives the interior angle at vertex a, using the positions in m_oPoints, by normalizing
        /// the two edges that leave a.
        /// </summary>
        private double Get3DAngleA( Triangle pTriangle ) {
            BBVector3 vec1 = m_oPoints[pTriangle.b].Position - m_oPoints[pTriangle.a].Position;
            BBVector3 vec2 = m_oPoints[pTriangle.c].Position - m_oPoints[pTriangle.a].Position;
            vec1.Normalize();
            vec2.Normalize();
            // The dot product is clamped to [-1, 1] so rounding cannot make Acos yield NaN.
            return Math.Acos( Math.Max( -1.0, Math.Min( 1.0, BBVector3.Dot( vec1, vec2 ) ) ) );
        }

        /// <summary>
        /// Gives the angle at vertex b, in the same way as for a.
        /// </summary>
        private double Get3DAngleB( Triangle pTriangle ) {
            BBVector3 vec1 = m_oPoints[pTriangle.a].Position - m_oPoints[pTriangle.b].Position;
            BBVector3 vec2 = m_oPoints[pTriangle.c].Position - m_oPoints[pTriangle.b].Position;
            vec1.Normalize();
            vec2.Normalize();
            return Math.Acos( Math.Max( -1.0, Math.Min( 1.0, BBVector3.Dot( vec1, vec2 ) ) ) );
        }

        /// <summary>
        /// Gives the angle at vertex c; the dot product is clamped for the same reason as for a.
        /// </summary>
        private double Get3DAngleC( Triangle pTriangle ) {
            BBVector3 vec1 = m_oPoints[pTriangle.a].Position - m_oPoints[pTriangle.c].Position;
            BBVector3 vec2 = m_oPoints[pTriangle.b].Position - m_oPoints[pTriangle.c].Position;
            vec1.Normalize();
            vec2.Normalize();
            return Math.Acos( Math.Max( -1.0, Math.Min( 1.0, BBVector3.Dot( vec1, vec2 ) ) ) );
        }

        private double Get3DAngleByIndex( Triangle pTriangle, int index )
        {
            if ( index == pTriangle.a )
                return Get3DAngleA(pTriangle);
            else if (index == pTriangle.b)
                return Get3DAngleB(pTriangle);
            else if (index == pTriangle.c)
                return Get3DAngleC(pTriangle);
            else
                return -1.0;
        }
        /// <summary>
        /// Gives the angle at the vertex that is not on the given edge, accepting the edge's
        /// endpoints in either order. An edge that is not part of the triangle returns -1.0. If
        /// both calls return -1.0, PI - A - B comes out positive, so the Delaunay 3D rule refuses
        /// the flip unless newA–newB is a known loop edge.
        /// </summary>
        private double Get3DAngleOpposite(Triangle pTriangle, int pIndex1, int pIndex2 )
        {
            if (    (pIndex1 == pTriangle.a && pIndex2 == pTriangle.b) || 
                    (pIndex1 == pTriangle.b && pIndex2 == pTriangle.a))
                return Get3DAngleC(pTriangle);

            else if ((pIndex1 == pTriangle.a && pIndex2 == pTriangle.c) ||
                    (pIndex1 == pTriangle.c && pIndex2 == pTriangle.a))
                return Get3DAngleB(pTriangle);

            else if ((pIndex1 == pTriangle.c && pIndex2 == pTriangle.b) ||
                    (pIndex1 == pTriangle.b && pIndex2 == pTriangle.c))
                return Get3DAngleA(pTriangle);
            else
                return -1.0;
        }
    }
}
