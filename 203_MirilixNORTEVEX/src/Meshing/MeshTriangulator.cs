/*
 * Decides, for a pair of triangles sharing an edge, whether to swap that edge for the other
 * diagonal of their quadrilateral, and then performs the swap. The constructor stores a flip mode,
 * and TryFlip dispatches on it to one of several rules. Each rule finds the two vertices opposite
 * the shared edge, scores the current and swapped configurations, and calls the base FlipTriangles
 * only when its test passes. The scores come from 2D UV angles and 3D angles, from Triangle's own
 * curvature methods, or from the typed source points' positions and normals.
 */
namespace Mirilix.NORTEVEX.Meshing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MeshTriangulator : DelaunayTriangulator
    {
        /// <summary>
        /// Chosen once in the constructor and read on every TryFlip call; NURBS_MODE is replaced by
        /// DELAUNAY_2D there.
        /// </summary>
        private FlipMode m_eFlipMode;
        /// <summary>
        /// The same list handed to the base as IVertex; Cast keeps order, so index i here and in
        /// m_oVertices names the same point, which lets the 3D helpers read Position and Normal by
        /// triangle index.
        /// </summary>
        private List<PositionNormalUV> m_oSourcePoints;
        
        public enum FlipMode
        {
            DELAUNAY_3D, DELAUNAY_2D, MIN_X_DEVIATION, MIN_Y_DEVIATION, MIN_COMBINED_DEVIATION, MIN_NORMAL_DEVIATION, TORUS_MODE, MOST_VERTICAL, NURBS_MODE, TEST_MODE
        };

        /// <summary>
        /// pIndices defaults to null and goes straight to the base constructor together with
        /// pMaterialToLeft.
        /// </summary>
        public MeshTriangulator(FlipMode pFlipMode, bool pMaterialToLeft,
            List<PositionNormalUV> pPoints, List<int> pIndices = null)
            : base(pMaterialToLeft, pPoints.Cast<IVertex>().ToList(), pIndices)
        {
            this.m_eFlipMode = pFlipMode;
            this.m_oSourcePoints = pPoints;
            if (this.m_eFlipMode == FlipMode.NURBS_MODE)
            {
                this.m_eFlipMode = FlipMode.DELAUNAY_2D;
            }
        }

        /// <summary>
        /// The two triangles must share pFlipEdge, since every rule calls GetIndexOpposite on both
        /// with it. The result is whatever the selected rule returns, and a mode with no case
        /// returns false without flipping.
        /// </summary>
        protected override bool TryFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            switch (this.m_eFlipMode)
            {
                case FlipMode.DELAUNAY_3D:
                    return this.Flip3DDelaunay(one, two, ref pFlipEdge);

                case FlipMode.DELAUNAY_2D:
                    return this.Flip2DDelaunay(one, two, ref pFlipEdge);

                case FlipMode.MIN_COMBINED_DEVIATION:
                    return this.FlipMinimizeCombinedDeviation(one, two, ref pFlipEdge);

                case FlipMode.MIN_NORMAL_DEVIATION:
                    return this.FlipMinimizeSumNormalCurvature(one, two, ref pFlipEdge);

                case FlipMode.MIN_X_DEVIATION:
                    return this.FlipMinimizeSumXCurvature(one, two, ref pFlipEdge);

                case FlipMode.MIN_Y_DEVIATION:
                    return this.FlipMinimizeSumYCurvature(one, two, ref pFlipEdge);

                case FlipMode.MOST_VERTICAL:
                    return this.FlipMostVertical(one, two, ref pFlipEdge);

                case FlipMode.TORUS_MODE:
                    return this.TorusFlip(one, two, ref pFlipEdge);

                case FlipMode.NURBS_MODE:
                    return this.NurbsFlip(one, two, ref pFlipEdge);

                case FlipMode.TEST_MODE:
                    return this.TestFlip(one, two, ref pFlipEdge);
            }

            return false;
        }


        private bool Flip3DDelaunay(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            // These two indices are the ends of the candidate diagonal that would replace
            // pFlipEdge.
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double angleOne = GetAngleOpposite(one, pFlipEdge.StartIndex, pFlipEdge.EndIndex);
            double angleTwo = GetAngleOpposite(two, pFlipEdge.StartIndex, pFlipEdge.EndIndex);

            // This is the Delaunay test: the edge is kept while the two opposite angles sum to at
            // most PI. For example, 1.7 and 1.5 rad give PI - 3.2 = -0.058, which is below -0.001,
            // so the edge flips. The small tolerance stops near-cocircular quads from flipping
            // back and forth.
            double totalAngle = System.Math.PI - angleOne - angleTwo;
            TriangleEdge loopEdge;
            // The flip is also forced when the candidate diagonal already exists in
            // m_oTriangleEdges as a loop edge, regardless of the angles.
            if (totalAngle < -0.001 ||
                (m_oTriangleEdges.TryGetValue(new TriangleEdge(oppIndexOne, oppIndexTwo), out loopEdge) && loopEdge.IsLoopEdge)) //Handle needle like angles
            {
                return FlipTriangles(ref pFlipEdge);
            }

            return false;
        }

        /// <summary>
        /// This mirrors Flip3DDelaunay, but the opposite angles are measured by
        /// Triangle.Get2DAngleOpposite over m_oVertices rather than in 3D. fFlipAngle sets how far
        /// past PI the angle sum must go before flipping.
        /// </summary>
        private bool Flip2DDelaunay(Triangle one, Triangle two, ref TriangleEdge pFlipEdge, double fFlipAngle = -0.001)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double angleOne = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double angleTwo = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

            double totalAngle = System.Math.PI - angleOne - angleTwo;
            
            if (PrintDebug)
            {
                WriteLine( "PI - " + angleOne + " - " + angleTwo + " = " + totalAngle);
            }
           
            TriangleEdge loopEdge;
            if (totalAngle < fFlipAngle ||
                (m_oTriangleEdges.TryGetValue(new TriangleEdge(oppIndexOne, oppIndexTwo), out loopEdge) && loopEdge.IsLoopEdge)) //Handle needle like angles
            {
                return FlipTriangles(ref pFlipEdge);
            }

            return false;
        }

        private bool FlipMostVertical(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            // UV.X spans of the current edge and of the candidate diagonal. The flip happens only
            // when the diagonal spans less U, so edges are turned toward lines of nearly constant
            // U.
            double oldEdgeUDist = System.Math.Abs((m_oVertices[pFlipEdge.StartIndex].UV.X - m_oVertices[pFlipEdge.EndIndex].UV.X));
            double newEdgeUDist = System.Math.Abs((m_oVertices[oppIndexOne].UV.X - m_oVertices[oppIndexTwo].UV.X));

            // Because && short-circuits, FlipTriangles runs only after the comparison has passed.
            return (newEdgeUDist < oldEdgeUDist && FlipTriangles(ref pFlipEdge));
        }

        private bool FlipMinimizeSumNormalCurvature(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            // Despite the names, oldTriOne and oldTriTwo are the two triangles that would exist
            // after the flip. Each joins one end of pFlipEdge to the new diagonal, so their score
            // can be compared before anything changes.
            Triangle oldTriOne = new Triangle(pFlipEdge.StartIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);
            Triangle oldTriTwo = new Triangle(pFlipEdge.EndIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);

            double fOriginalSum = NormalCurvature(one) + NormalCurvature(two);
            double fNewSum = NormalCurvature(oldTriOne) + NormalCurvature(oldTriTwo);

            // The flip is made only when the summed normal score strictly drops; a tie keeps the
            // current edge.
            return (fNewSum < fOriginalSum && FlipTriangles(ref pFlipEdge));
        }

        private bool FlipMinimizeSumXCurvature(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            // A threshold on the existing triangles' values. If either current triangle exceeds
            // it, the flip is made even when the new sum would not be smaller.
            double fCurvatureAngleMax = 0.06;

            Triangle oldTriOne = new Triangle(pFlipEdge.StartIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);
            Triangle oldTriTwo = new Triangle(pFlipEdge.EndIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);

            // These calls are Triangle's own GetXCurvature over m_oVertices, not the private
            // overload in the region below.
            double fOriginalCurveOne = one.GetXCurvature(m_oVertices);
            double fOriginalCurveTwo = two.GetXCurvature(m_oVertices);
            double fNewCurveOne = oldTriOne.GetXCurvature(m_oVertices);
            double fNewCurveTwo = oldTriTwo.GetXCurvature(m_oVertices);
            
            return ((fOriginalCurveOne > fCurvatureAngleMax || fOriginalCurveTwo > fCurvatureAngleMax ||
                fNewCurveOne + fNewCurveTwo < fOriginalCurveOne + fOriginalCurveTwo) && FlipTriangles(ref pFlipEdge));
        }

        private bool FlipMinimizeSumYCurvature(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double fCurvatureAngleMax = 0.06;

            Triangle oldTriOne = new Triangle(pFlipEdge.StartIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);
            Triangle oldTriTwo = new Triangle(pFlipEdge.EndIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);

            // This is the same decision as the X rule, but using Triangle.GetYCurvature.
            double fOriginalCurveOne = one.GetYCurvature(m_oVertices);
            double fOriginalCurveTwo = two.GetYCurvature(m_oVertices);
            double fNewCurveOne = oldTriOne.GetYCurvature(m_oVertices);
            double fNewCurveTwo = oldTriTwo.GetYCurvature(m_oVertices);

            return ((fOriginalCurveOne > fCurvatureAngleMax || fOriginalCurveTwo > fCurvatureAngleMax ||
                fNewCurveOne + fNewCurveTwo < fOriginalCurveOne + fOriginalCurveTwo) && FlipTriangles(ref pFlipEdge));
        }

        private bool FlipMinimizeCombinedDeviation(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double fCurvatureAngleMax = 0.06;

            Triangle oldTriOne = new Triangle(pFlipEdge.StartIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);
            Triangle oldTriTwo = new Triangle(pFlipEdge.EndIndex, oppIndexOne, oppIndexTwo, m_oVertices, null, null);

            // Each triangle's score is its Y value plus its X value. The 0.06 threshold is applied
            // to these combined per-triangle scores, not to each part separately.
            double fOriginalCurveOne = one.GetYCurvature(m_oVertices) + one.GetXCurvature(m_oVertices);
            double fOriginalCurveTwo = two.GetYCurvature(m_oVertices) + two.GetXCurvature(m_oVertices);
            double fNewCurveOne = oldTriOne.GetYCurvature(m_oVertices) + oldTriOne.GetXCurvature(m_oVertices);
            double fNewCurveTwo = oldTriTwo.GetYCurvature(m_oVertices) + oldTriTwo.GetXCurvature(m_oVertices);

            return ((fOriginalCurveOne > fCurvatureAngleMax || fOriginalCurveTwo > fCurvatureAngleMax ||
                fNewCurveOne + fNewCurveTwo < fOriginalCurveOne + fOriginalCurveTwo) && FlipTriangles(ref pFlipEdge));
        }

        /// <summary>
        /// Delegates to Flip2DDelaunay with its default -0.001 tolerance.
        /// </summary>
        private bool TorusFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            if (Flip2DDelaunay(one, two, ref pFlipEdge))
            {
                return true;
            }
            return false;
        }

        private bool NurbsFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double angleOne = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double angleTwo = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

            // Each area is computed as 0.5·|p−o|·|q−o|·sin(angle) in UV space, where angle is the
            // 2D angle opposite pFlipEdge.
            double areaOne = (0.5 * (m_oVertices[pFlipEdge.StartIndex].UV - m_oVertices[oppIndexOne].UV).Length() *
                (m_oVertices[pFlipEdge.EndIndex].UV - m_oVertices[oppIndexOne].UV).Length() *
                System.Math.Sin(angleOne));

            double areaTwo = (0.5 * (m_oVertices[pFlipEdge.StartIndex].UV - m_oVertices[oppIndexTwo].UV).Length() *
                (m_oVertices[pFlipEdge.EndIndex].UV - m_oVertices[oppIndexTwo].UV).Length() *
                 System.Math.Sin(angleTwo));

            // The edge flips when the two triangles differ in UV area by more than a factor of
            // four either way. For example, areas 1.0 and 5.0 give a ratio of 0.2, so the flip
            // goes ahead.
            double fRatio = areaOne / areaTwo;

            return ((fRatio < .25 || fRatio > 4.0) && FlipTriangles(ref pFlipEdge));
        }

        private bool TestFlip(Triangle one, Triangle two, ref TriangleEdge pFlipEdge)
        {
            int oppIndexOne = one.GetIndexOpposite(pFlipEdge);
            int oppIndexTwo = two.GetIndexOpposite(pFlipEdge);

            double angleOne = one.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);
            double angleTwo = two.Get2DAngleOpposite(pFlipEdge.StartIndex, pFlipEdge.EndIndex, m_oVertices);

            double totalAngle = System.Math.PI - angleOne - angleTwo;
            TriangleEdge loopEdge;
            // This uses the same test as Flip2DDelaunay but a looser tolerance of 0.1 rad. For
            // example, an angle sum of PI + 0.05 flips under the 2D rule but not here.
            if (totalAngle < -0.1 ||
                (m_oTriangleEdges.TryGetValue(new TriangleEdge(oppIndexOne, oppIndexTwo), out loopEdge) && loopEdge.IsLoopEdge)) //Handle needle like angles
            {
                return FlipTriangles(ref pFlipEdge);
            }

            return false;
        }

        #region Source Methods 3D
        /// <summary>
        /// The score is the negated sum of the three pairwise dot products of the corner normals.
        /// When the normals are unit length, three equal normals give -3, the lowest possible
        /// value, and the score rises as the normals diverge. A lower value therefore means a
        /// flatter triangle.
        /// </summary>
        private double NormalCurvature(Triangle tri)
        {
            return (-BBVector3.Dot(m_oSourcePoints[tri.a].Normal, m_oSourcePoints[tri.b].Normal) - BBVector3.Dot(m_oSourcePoints[tri.a].Normal, m_oSourcePoints[tri.c].Normal) - BBVector3.Dot(m_oSourcePoints[tri.b].Normal, m_oSourcePoints[tri.c].Normal));
        }

        /// <summary>
        /// This is the 3D interior angle at corner a in radians, even though the name says X. The
        /// dot product is clamped to [-1, 1] so rounding cannot make Acos yield NaN.
        /// </summary>
        private double GetXCurvature(Triangle tri)
        {
            BBVector3 edge1 = m_oSourcePoints[tri.b].Position - m_oSourcePoints[tri.a].Position;
            BBVector3 edge2 = m_oSourcePoints[tri.c].Position - m_oSourcePoints[tri.a].Position;
            edge1.Normalize();
            edge2.Normalize();

            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, BBVector3.Dot(edge1, edge2))));
        }

        /// <summary>
        /// Interior angle at corner b, in radians, found from the normalized edges b→a and b→c. The
        /// dot product is clamped as in GetXCurvature.
        /// </summary>
        private double GetYCurvature(Triangle tri)
        {
            BBVector3 edge1 = m_oSourcePoints[tri.a].Position - m_oSourcePoints[tri.b].Position;
            BBVector3 edge2 = m_oSourcePoints[tri.c].Position - m_oSourcePoints[tri.b].Position;
            edge1.Normalize();
            edge2.Normalize();

            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, BBVector3.Dot(edge1, edge2))));
        }

        /// <summary>
        /// Interior angle at corner c, from the normalized edges c→a and c→b.
        /// </summary>
        private double GetZCurvature(Triangle tri)
        {
            BBVector3 edge1 = m_oSourcePoints[tri.a].Position - m_oSourcePoints[tri.c].Position;
            BBVector3 edge2 = m_oSourcePoints[tri.b].Position - m_oSourcePoints[tri.c].Position;
            edge1.Normalize();
            edge2.Normalize();

            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, BBVector3.Dot(edge1, edge2))));
        }

        /// <summary>
        /// Despite its name, this returns the angle at the given corner itself, since a maps to the
        /// angle at a. It returns -1.0 when the index is not a corner of tri.
        /// </summary>
        private double GetAngleOpposite(Triangle tri, int vertexIndex)
        {
            if (vertexIndex == tri.a)
            {
                return GetXCurvature(tri);
            }
            else if (vertexIndex == tri.b)
            {
                return GetYCurvature(tri);
            }
            else if (vertexIndex == tri.c)
            {
                return GetZCurvature(tri);
            }
            return -1.0;
        }

        /// <summary>
        /// Returns the angle at the corner not on the given edge, with the two ends accepted in
        /// either order. For example, the edge (c, a) gives the angle at b. If the pair is not an
        /// edge of tri, it returns -1.0, and Flip3DDelaunay would then add that value into its
        /// angle sum.
        /// </summary>
        private double GetAngleOpposite(Triangle tri, int vertexIndexOne, int vertexIndexTwo)
        {
            if ((vertexIndexOne == tri.a && vertexIndexTwo == tri.b) || (vertexIndexOne == tri.b && vertexIndexTwo == tri.a))
            {
                return GetZCurvature(tri);
            }
            else if ((vertexIndexOne == tri.a && vertexIndexTwo == tri.c) || (vertexIndexOne == tri.c && vertexIndexTwo == tri.a))
            {
                return GetYCurvature(tri);
            }
            else if ((vertexIndexOne == tri.c && vertexIndexTwo == tri.b) || (vertexIndexOne == tri.b && vertexIndexTwo == tri.c))
            {
                return GetXCurvature(tri);
            }
            return -1.0;
        }

        #endregion
    }
}
