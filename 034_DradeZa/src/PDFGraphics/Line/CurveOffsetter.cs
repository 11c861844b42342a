/*
 * Offsets a path of straight and cubic Bézier segments by a fixed distance and returns the result
 * as new path points. OffsetPath2 first turns every segment into offset straight pieces: a
 * straight edge is moved along its normal, and a curved edge is sampled at 101 points, each pushed
 * along the curve normal found with Evaluate and EvaluateDerivative. It then trims neighbouring
 * pieces at their crossings and bridges the gaps that remain with connector pieces. Next it cuts
 * out the pieces enclosed where a connector lies between two crossing pieces, and finally rebuilds
 * runs of sampled pieces into cubic segments through CurveFitter. Debug drawing on the passed
 * PDFContentBuilder is bracketed by Push and Pop.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
    public class CurveOffsetter
    {

#region " Constants "

      /// <summary>
      /// Debug switch: when true, the offset pieces, gap markers and trim points are stroked onto
      /// the passed content builder, so the builder must then be non-null.
      /// </summary>
      private static bool DRAW_DEBUG_HINTS = false;
#endregion

        #region " Internal Helper Classes "

        /// <summary>
        /// Base for offset pieces, exposing the two points that the joining, trimming and output
        /// stages compare.
        /// </summary>
        private abstract class AOperation
        {
            public abstract BBPointF StartPoint { get; }
            public abstract BBPointF EndPoint { get; }
        }

        /// <summary>
        /// One straight offset piece whose end points are moved during trimming; a curve is
        /// represented by a chain of these with IsBezier set.
        /// </summary>
        private class LineOperation : AOperation
        {
            private BBPointF m_oStartPoint;
            private BBPointF m_oEndPoint;
            /// <summary>
            /// Marks a piece sampled from a curve, so the output stage can collect consecutive ones
            /// and fit a curve through their points again.
            /// </summary>
            private bool m_bIsBezier = false;
            /// <summary>
            /// True only for the connector pieces inserted to bridge gaps; the trim pass looks for
            /// crossings around these pieces alone.
            /// </summary>
            private bool m_bTrimPotential = false;

            private Dictionary<LineOperation, BBPointF> m_oIntersections = null;

            private bool m_bIsStartConnected = false;
            private bool m_bIsEndConnected = false;

            internal LineOperation(BBPointF pStartPoint, BBPointF pEndPoint, bool pIzBezier, bool pTrimPotential)
            {
                m_oStartPoint = pStartPoint;
                m_oEndPoint = pEndPoint;
                m_bIsBezier = pIzBezier;

                // Each piece starts with an empty map; the debug drawing marks every point stored
                // in it.
                m_oIntersections = new Dictionary<LineOperation, BBPointF>();

                m_bIsStartConnected = false;
                m_bIsEndConnected = false;
                m_bTrimPotential = pTrimPotential;
            }

            public override BBPointF StartPoint { get { return m_oStartPoint; } }
            public override BBPointF EndPoint { get { return m_oEndPoint; } }

            public Dictionary<LineOperation, BBPointF> Intersections { get { return m_oIntersections; } }

            public bool IsStartConnected { get { return m_bIsStartConnected; } set { m_bIsStartConnected = value; } }
            public bool IsEndConnected { get { return m_bIsEndConnected; } set { m_bIsEndConnected = value; } }

            public bool IsBezier { get { return m_bIsBezier; } }
            public bool TrimPotential { get { return m_bTrimPotential; } }
            public void UpdateStartPoint(BBPointF pStartPoint)
            {
                m_oStartPoint = pStartPoint;
            }

            public void UpdateEndPoint(BBPointF pEndPoint)
            {
                m_oEndPoint = pEndPoint;
            }

            public override string ToString()
            {
                // Debug text in the form "x1,y1-x2,y2, CanTrim=flag".
                return m_oStartPoint.X.ToString() + "," + m_oStartPoint.Y.ToString() + "-" +
                    m_oEndPoint.X.ToString() + "," + m_oEndPoint.Y.ToString() +
                    ", CanTrim=" + m_bTrimPotential.ToString();
            }
        }

        /// <summary>
        /// Holds the start point, both control points and the end point of a single cubic Bézier
        /// segment.
        /// </summary>
        private class BezierOperation : AOperation
        {
            private BBPointF m_oStartPoint;
            private BBPointF m_oControlPoint1;
            private BBPointF m_oControlPoint2;
            private BBPointF m_oEndPoint;

            internal BezierOperation(BBPointF pStartPoint, BBPointF pControlPoint1, BBPointF pControlPoint2, BBPointF pEndPoint)
            {
                m_oStartPoint = pStartPoint;
                m_oControlPoint1 = pControlPoint1;
                m_oControlPoint2 = pControlPoint2;
                m_oEndPoint = pEndPoint;
            }

            public override BBPointF StartPoint { get { return m_oStartPoint; } }
            public override BBPointF EndPoint { get { return m_oEndPoint; } }

            public BBPointF ControlPoint1 { get { return m_oControlPoint1; } }
            public BBPointF ControlPoint2 { get { return m_oControlPoint2; } }
        }

        #endregion



        /// <summary>
        /// Returns an empty list when the path has no segments. With pClosed the last point is
        /// joined back to the first; otherwise an open path of n points yields n - 1 segments. A
        /// positive or negative offset chooses the side, and the sign is flipped for clockwise
        /// input so the side follows the path's winding.
        /// </summary>
        public static List<PolyPointItem> OffsetPath2(List<PolyPointItem> pPoints, float pOffset, PDFContentBuilder pPCB, bool pClosed)
        {
            if (GraphicUtil.IsPolygonClockWise(pPoints))  // inverse logic from original, because we are using mirrored coordinate system.
            {
                pOffset = -pOffset;
            }

            if (DRAW_DEBUG_HINTS)
            {
                // Saves the graphics state so the debug colours and line width are dropped again
                // by the Pop at the end.
                pPCB.Push();
                pPCB.SetStrokeRGB(BBColor.HotPink);
                pPCB.SetLineWidth(0.1f);
            }

            List<LineOperation> aLineOperations = new List<LineOperation>();

            // Last offset sample of the current curve chain; while it is set, the next sample is
            // joined to it, so smooth consecutive curves form one unbroken chain.
            BBPointF? oPreviousPoint = null;
            for (int i = 0; i < (pClosed ? pPoints.Count : pPoints.Count - 1); i++)
            {
                int offsetNext = (i + 1) % pPoints.Count;
                PolyPointItem aCurrentPoint = pPoints[i];
                PolyPointItem aNextPoint = pPoints[offsetNext];

                // A segment counts as curved when either end has a handle on the side facing the
                // other end; a missing handle falls back to that end's own point.
                if (aCurrentPoint.HasControlPointNext || aNextPoint.HasControlPointPrev)  // At least one is a bezier point
                {
                    // Assume curved line.

                    BBPointF aControlPoint1 = (aCurrentPoint.HasControlPointNext ? aCurrentPoint.ControlPointNext : aCurrentPoint.Point);
                    BBPointF aControlPoint2 = (aNextPoint.HasControlPointPrev ? aNextPoint.ControlPointPrev : aNextPoint.Point);

                    float p0x = aCurrentPoint.Point.X, p0y = aCurrentPoint.Point.Y;   // start
                    float p1x = aControlPoint1.X, p1y = aControlPoint1.Y;   // control 1
                    float p2x = aControlPoint2.X, p2y = aControlPoint2.Y;   // control 2
                    float p3x = aNextPoint.Point.X, p3y = aNextPoint.Point.Y;   // end
                    // Converts the four Bézier points to power-basis coefficients a, b, c, d of a
                    // t³ + b t² + c t + d, the form Evaluate and EvaluateDerivative take.
                    float bax = -p0x + 3 * p1x - 3 * p2x + p3x, bay = -p0y + 3 * p1y - 3 * p2y + p3y;
                    float soldaza = 3 * p0x - 6 * p1x + 3 * p2x, bby = 3 * p0y - 6 * p1y + 3 * p2y;
                    float bcx = -3 * p0x + 3 * p1x, bcy = -3 * p0y + 3 * p1y;
                    float bdx = p0x, bdy = p0y;

                    // Samples run evenly from t = .001 to t = .999, so the offset curve reaches the
                    // segment end. Staying just inside 0 and 1 avoids a zero derivative at an end
                    // that has no control point: c = 3(p1 - p0) is then 0 at t = 0 and Atan2(0, 0)
                    // gives no usable direction.
                    for (int s = 0; s <= 100; s++)
                    {
                        // With s running 0 to 100 this gives t = .001 at s = 0 and t = .001 + 100
                        // × .00998 = .999 at s = 100, which is 101 samples and 100 pieces per
                        // curve.
                        float t = .001f + s * .00998f;
                        BBPointF aCurvePoint = Evaluate(bax, bay, soldaza, bby, bcx, bcy, bdx, bdy, t);
                        BBPointF aCurveDerivative = EvaluateDerivative(bax, bay, soldaza, bby, bcx, bcy, t);

                        // Turns the tangent direction by -90° to get the normal. For example, a
                        // tangent of (1, 0) at point (0, 0) with offset 2 gives rotation -π/2 and
                        // the output point (0, -2).
                        double normalRotation = Math.Atan2(aCurveDerivative.Y, aCurveDerivative.X) - (Math.PI / 2);
                        float curveOutputX = aCurvePoint.X + (float)(Math.Cos(normalRotation) * pOffset);
                        float curveOutputY = aCurvePoint.Y + (float)(Math.Sin(normalRotation) * pOffset);

                        BBPointF aOutputPoint = new BBPointF(curveOutputX, curveOutputY);

                        // The first sample of a chain only seeds the previous point; every later
                        // sample closes a piece from the previous sample to itself.
                        if (oPreviousPoint != null) aLineOperations.Add(new LineOperation(oPreviousPoint.Value, aOutputPoint, true, false));
                        oPreviousPoint = aOutputPoint;
                    }

                    if (aNextPoint.IsSmooth == false)  // Allows for sharp corners.
                    {
                        // Breaking the chain here leaves the next curve's offset unconnected at
                        // this corner, and the gap pass later bridges or trims it.
                        oPreviousPoint = null;
                    }
                }
                else // Assume straight line.
                {
                    // Both end points are moved to the same side: the reversed direction with a
                    // negated offset lands on the same side as the forward one.
                    BBPointF aOutputPoint1 = GraphicUtil.GetNormalFromLine(aCurrentPoint.Point, aNextPoint.Point, pOffset);
                    BBPointF aOutputPoint2 = GraphicUtil.GetNormalFromLine(aNextPoint.Point, aCurrentPoint.Point, -pOffset);

                    LineOperation aOffsetOperation = new LineOperation(aOutputPoint1, aOutputPoint2, false, false);
                    aLineOperations.Add(aOffsetOperation);

                    // A straight piece never continues a curve chain, so a following curve starts
                    // a fresh chain.
                    oPreviousPoint = null;
                    if (DRAW_DEBUG_HINTS)
                    {
                        pPCB.Rectangle(aOutputPoint2.X - 0.25f, aOutputPoint2.Y - 0.25f, 0.5f, .5f);
                    }
                }
            }

            // Find intersections of all LineOperations.
            for (int i = 0; i < (pClosed ? aLineOperations.Count : aLineOperations.Count - 1); i++)
            {
                // Only consecutive pieces are tested here, including last to first on a closed
                // path. Both are cut back to the crossing only when the angle lies on the side the
                // offset sign calls for. That angle comes from GraphicUtil.AngleCircle at the
                // first piece's end, the crossing and the second piece's start, and adding 360 to
                // a negative result puts it in 0 to 360.
                LineOperation a1 = aLineOperations[i];
                LineOperation a2 = aLineOperations[(i + 1) % aLineOperations.Count];

                BBPointF aIntersectionPoint;
                if (GraphicUtil.LinesCross(a1.StartPoint, a1.EndPoint,
                    a2.StartPoint, a2.EndPoint, false, out aIntersectionPoint))
                {
                    float angle = GraphicUtil.AngleCircle(a1.EndPoint, aIntersectionPoint, a2.StartPoint);
                    if (angle < 0) angle = angle + 360;
                    if ((pOffset > 0f && angle > 180) ||
                        (pOffset < 0f && angle < 180))
                    {
                        a1.UpdateEndPoint(aIntersectionPoint);
                        a2.UpdateStartPoint(aIntersectionPoint);
                    }
                }
            }

            // Add a line segment to any two segments that don't cross.
            for (int i = 0; i < (pClosed ? aLineOperations.Count : aLineOperations.Count - 1); i++)
            {
                // Count is read again on every pass, so inserted connectors extend the loop.
                // Insert at ++i steps over the new connector, so it is not compared with the next
                // piece. On a closed path the last-to-first connector is appended at the end of
                // the list.
                LineOperation a1 = aLineOperations[i];
                LineOperation a2 = aLineOperations[(i + 1) % aLineOperations.Count];

                if (!GraphicUtil.ComparePoints(a1.EndPoint, a2.StartPoint))
                {
                    LineOperation a3 = new LineOperation(a1.EndPoint, a2.StartPoint, false, true);  // close the gap segment
                    aLineOperations.Insert(++i, a3);
                }
            }

            // For each connector, j walks backward and, for each j, k walks forward once around
            // the whole list back to i, testing every pair that is not next to each other.
            for(int i=0; i<aLineOperations.Count; i++)
            {
                if (aLineOperations[i].TrimPotential == false)
                {
                    continue;
                }

                bool bCrossFound = false;
                int j = i;
                int k = i;
                do
                {
                    j--;
                    if (j < 0)
                    {
                        j = aLineOperations.Count - 1;
                    }
                    LineOperation a1 = aLineOperations[j];
                    do
                    {
                        k++;
                        if (k >= aLineOperations.Count)
                        {
                            k = 0;
                        }
                        LineOperation a2 = aLineOperations[k];
                        BBPointF oCrossPoint;
                        if (Math.Abs(j - k) > 1 &&
                            GraphicUtil.LinesCross(a1.StartPoint, a1.EndPoint, a2.StartPoint, a2.EndPoint, out oCrossPoint))
                        {
                            // Only trim when the gap segment lies between the intersecting lines
                            bool bTrim = false;
                            // The connector must sit between j and k. For example, j = 2, k = 5
                            // trims for i = 3 or 4. When k wrapped below j, such as j = 8, k = 1,
                            // it trims for i = 9 or i = 0.
                            if (k > j)
                            {
                                if (i > j && i < k)
                                {
                                    bTrim = true;
                                }
                            }
                            else
                            {
                                if (i > j || i < k)
                                {
                                    bTrim = true;
                                }
                            }

                            if(bTrim)
                            {
                                if (DRAW_DEBUG_HINTS)
                                {
                                    pPCB.SetStrokeRGB(BBColor.Purple);
                                    pPCB.Rectangle(oCrossPoint.X - 0.5f, oCrossPoint.Y - 0.5f, 1, 1);
                                    pPCB.Stroke();
                                }
                                
                                bCrossFound = true;
                                a1.UpdateEndPoint(oCrossPoint);
                                a2.UpdateStartPoint(oCrossPoint);

                                // After the cut, scanning resumes just past the piece at j, and
                                // the for loop's own increment then moves i once more.
                                i = j + 1; // start new at loop where nesting starts
                                // remove stuff in between if necessary
                                if (j < k)
                                {
                                    // Direct case: removes the pieces strictly between j and k.
                                    // For example, j = 2, k = 5 removes indices 3 and 4.
                                    aLineOperations.RemoveRange(j + 1, k - j - 1);
                                }
                                else
                                {
                                    // Wrapped case: removes everything after j to the end, then
                                    // the first k pieces. Removing those k leading entries shifts
                                    // later indices down, so i is lowered by k to match.
                                    aLineOperations.RemoveRange(j + 1, aLineOperations.Count - j - 1);
                                    if (k > 0)
                                    {
                                        aLineOperations.RemoveRange(0, k);
                                        i -= k;
                                    }
                                }
                            }
                        }

                    } while (k != i && !bCrossFound); // end nesting loop

                } while (j != i && !bCrossFound); // end iteration for different next candidate
            }

            if (DRAW_DEBUG_HINTS)
            {
                // Debug view: connectors are stroked green and offset pieces blue.
                foreach (LineOperation a in aLineOperations)
                {
                    pPCB.SetLineWidth(0.1f);
                    if (a.TrimPotential)
                    {
                        pPCB.SetStrokeRGB(BBColor.Green);
                    }
                    else
                    {
                        pPCB.SetStrokeRGB(BBColor.Blue);
                    }
                    foreach (BBPointF aCross in a.Intersections.Values)
                    {
                        pPCB.Rectangle(aCross.X - 0.25f, aCross.Y - 0.25f, 0.5f, 0.5f);
                    }

                    pPCB.MoveTo(a.StartPoint);
                    pPCB.LineTo(a.EndPoint);
                    pPCB.Stroke();
                }
            }

            List<PolyPointItem> outputPoints = new List<PolyPointItem>();
            // Last point written to the output. A piece whose start does not match it is skipped,
            // so only a connected run from the first piece reaches the result.
            PolyPointItem lastPoint = null;
            for(int i=0; i<aLineOperations.Count; i++)
            {
                LineOperation l = aLineOperations[i];
                if (lastPoint == null || GraphicUtil.ComparePoints(l.StartPoint, lastPoint.Point))
                {
                    // make proper points out of them again!
                    if( l.IsBezier)
                    {
                        // collect all connected bezier operations
                        List<BBPointF> aPoints = new List<BBPointF>();
                        aPoints.Add(l.StartPoint); // first point
                        aPoints.Add(l.EndPoint);

                        // Gathers the end points of every following bezier piece, so the whole
                        // sampled run goes to the fitter as one point list.
                        int next = i + 1;
                        if (next < aLineOperations.Count)
                        {
                            while (next < aLineOperations.Count && aLineOperations[next].IsBezier)
                            {
                                aPoints.Add(aLineOperations[next].EndPoint);
                                i = next;
                                next++;
                            }
                        }

                        // fit the curve thourgh the given points, all points within certain range
                        CurveFitter curveFitter = new CurveFitter(delegate(BBPointF[] pFitPoints)
                        {
                            if (pFitPoints.Length == 4)
                            {
                                if (lastPoint != null)
                                {
                                    lastPoint.ControlPointNext = pFitPoints[1];
                                }
                                else
                                {
                                    // add first point
                                    PolyPointItem p = new PolyPointItem(pFitPoints[0]);
                                    p.ControlPointNext = pFitPoints[1];
                                    outputPoints.Add(p);
                                }

                                lastPoint = new PolyPointItem(pFitPoints[3]);
                                lastPoint.ControlPointPrev = pFitPoints[2];
                                outputPoints.Add(lastPoint);
                            }
                        });

                        curveFitter.FitCurve(aPoints.ToArray(), 0.25f);
                    }
                    else
                    {
                        // simple line
                        if (lastPoint == null)
                        {
                            // The start point is written only for the very first piece; later
                            // pieces begin where the last point already lies.
                            outputPoints.Add(new PolyPointItem(l.StartPoint));
                        }

                        lastPoint = new PolyPointItem(l.EndPoint);
                        outputPoints.Add(lastPoint);
                    }
                }
            }

            // Matches the Push above, so the debug state does not leak into later drawing.
            if (DRAW_DEBUG_HINTS) pPCB.Pop();

            return outputPoints;
        }

        #region " Bezier Control Point Functions "


        /// <summary>
        /// Computes a t³ + b t² + c t + d for each axis. For t = 0 the result is the start point d,
        /// and for t = 1 it is a + b + c + d, which is the end point.
        /// </summary>
        internal static BBPointF Evaluate(float pAx, float pAy, float pBx, float pBy, float pCx, float pCy, float pDx, float pDy, float pT)
        {
            float pTSquared = pT*pT;
            float pTCubed = pTSquared*pT;
            float x = pAx*pTCubed + pBx*pTSquared + pCx*pT + pDx;
            float y = pAy*pTCubed + pBy*pTSquared + pCy*pT + pDy;

            return new BBPointF(x, y);
        }

        /// <summary>
        /// Derivative 3a t² + 2b t + c of the same polynomial, giving the tangent direction. At t =
        /// 0 it equals c = 3(p1 - p0), which is zero when the first control point coincides with
        /// the start.
        /// </summary>
        private static BBPointF EvaluateDerivative(float pAx, float pAy, float pBx, float pBy, float pCx, float pCy, float pT)
        {
            float pTSquared = pT * pT;
            float x = 3 * pAx * pTSquared + 2 * pBx * pT + pCx;
            float y = 3 * pAy * pTSquared + 2 * pBy * pT + pCy;

            return new BBPointF(x, y);
        }

        #endregion
    }
}
