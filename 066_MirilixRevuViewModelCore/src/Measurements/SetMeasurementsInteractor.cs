/*
 * Converts drawing geometry into scaled measurement values and writes them into a shared totals
 * model as markups are drawn or edited. Most methods first ask the measurement utility whether
 * conversion is possible and do nothing otherwise; SetCount, the count-total methods and
 * ResetCurrentLength skip that check. Set and Update methods overwrite a current value. Recalc
 * methods fill temporary preview totals from a current value plus a trailing segment.
 * AddCurrentToTotal methods fold a current value into its running total, so a caller sets a
 * current value before adding it. Scaling, area, angle and curve flattening are all delegated to
 * the utility.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class SetMeasurementsInteractor : ISetMeasurementInteractor
    {
        /// <summary>
        /// Shared state: every method writes its result here rather than returning it, so callers
        /// read the outcome from this model.
        /// </summary>
        private readonly MeasurementTotalsModel _totalsModel;
        /// <summary>
        /// Source of scaled lengths, areas, angles and curve flattening; its CanConvertMeasurement
        /// answer gates most updates.
        /// </summary>
        private readonly IMeasurementUtility _measurementUtility;

        public SetMeasurementsInteractor(MeasurementTotalsModel pTotalsModel, IMeasurementUtility pMeasurementUtility)
        {
            _totalsModel = pTotalsModel;
            _measurementUtility = pMeasurementUtility;
        }

        /// <summary>
        /// Updates the temporary perimeter total with the segment from the last vertex to the given end point.
        /// </summary>
        public void RecalcPerimeter(BBPointF pEndPoint, IPolyPointList pVerts)
        {
            // The Count check guards the last-vertex index; with no vertices or no conversion the
            // previous preview total stays. Example: CurrentPerimeter 10 and a scaled segment of 3
            // give TempTotalPerimeter 13, while CurrentPerimeter remains 10.
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 0)
            {
                _totalsModel.TempTotalPerimeter = _totalsModel.CurrentPerimeter + _measurementUtility.LineLengthScaled(pVerts[pVerts.Count - 1], pEndPoint);
            }
        }

        /// <summary>
        /// Updates the temporary polylength total with the segment from the last vertex to the given end point.
        /// </summary>
        public void RecalcPolylength(BBPointF pEndPoint, IPolyPointList pVerts)
        {
            // Same rule as the perimeter preview, but built on CurrentPolyLength and written to
            // TempTotalPolylength.
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 0)
            {
                _totalsModel.TempTotalPolylength = _totalsModel.CurrentPolyLength + _measurementUtility.LineLengthScaled(pVerts[pVerts.Count - 1], pEndPoint);
            }
        }

        public void SetAngle(float pAngle)
        {
            // The angle is stored as given; no scaling is applied to it here.
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentAngle = pAngle;
            }
        }

        public void SetAngle(BBPointF pA, BBPointF pB)
        {
            // Supplies a synthetic first point one unit to the right of pA, so pA becomes the
            // middle argument of the three-point overload and the first point lies on the
            // horizontal through it.
            SetAngle(new BBPointF(pA.X + 1.0f, pA.Y), pA, pB);
        }

        public void SetAngle(BBPointF pA, BBPointF pB, BBPointF pC)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                float result = _measurementUtility.AngleScaled(pA, pB, pC);

                // A NaN result leaves the previous CurrentAngle in place instead of storing NaN.
                if (!float.IsNaN(result))
                {
                    _totalsModel.CurrentAngle = result;
                }
            }
        }

        public void SetArea(IPolyPointList pPoints)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentArea = _measurementUtility.GetAreaScaled(pPoints);
            }
        }

        public void SetArea(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentArea = _measurementUtility.GetAreaScaled(pStartPoint, pEndPoint);
            }
        }

        public void SetCircle(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                // This scaled start-to-end length is used as a diameter in the formulas below: a
                // length of 2 gives area 2·2/4·π = π, perimeter 2π and CurrentDiameter 2.
                float radius = _measurementUtility.LineLengthScaled(pStartPoint, pEndPoint);

                _totalsModel.CurrentArea = radius * radius / 4.0f * (float)Math.PI;
                _totalsModel.CurrentPerimeter = radius * (float)Math.PI;
                _totalsModel.CurrentDiameter = radius;
            }
        }

        public void SetCount(int pCount)
        {
            // Unlike most setters this is not gated on CanConvertMeasurement, so it writes in
            // every case.
            _totalsModel.CurrentCount = pCount;
        }

        public void SetLength(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                float sums = _measurementUtility.LineLengthScaled(pStartPoint, pEndPoint);
                _totalsModel.CurrentLength = sums;
            }
        }

        public void SetLength(BBPointF pStartPoint, BBPointF pControlPoint1, BBPointF pControlPoint2, BBPointF pEndPoint)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                float sum = 0.0f;

                // Zeroing before flattening means that if FlattenCurve or a length call throws,
                // CurrentLength is left at zero rather than at an earlier value.
                _totalsModel.CurrentLength = sum;

                var pts = _measurementUtility.FlattenCurve(pStartPoint, pControlPoint1, pControlPoint2, pEndPoint, true, CurveToleranceQuality.High);

                // Sums the scaled chords of the flattened polyline; fewer than two points leaves
                // the sum at zero.
                for (int i = 0; i < pts.Count - 1; i++)
                {
                    sum += _measurementUtility.LineLengthScaled(pts[i], pts[i + 1]);
                }

                _totalsModel.CurrentLength = sum;
            }
        }

        public void SetPerimeter(IPolyPointList pPoints, bool pClose)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentPerimeter = _measurementUtility.GetLengthScaled(pPoints, pClose);
            }
        }

        public void SetPerimeter(BBPointF pPointA, BBPointF pPointB)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                // The copied value is discarded by the helper, which restarts from zero and itself
                // writes CurrentPerimeter.
                float current = _totalsModel.CurrentPerimeter;
                SetPerimeterOrPolylength(pPointA, pPointB, ref current);
            }
        }

        public void SetPerimeterOrPolylength(BBPointF pPointA, BBPointF pPointB, ref float pCurrent)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {

                // Any incoming value is dropped, so the result is the rectangle length alone
                // rather than an addition to it.
                pCurrent = 0.0f;

                // C and D are the other two corners of the axis-aligned rectangle with A and B as
                // opposite corners. Example: A(0,0) and B(3,4) give C(0,4) and D(3,0), and the
                // loop A→C→B→D→A has unscaled sides 4, 3, 4 and 3, totalling 14.
                BBPointF pPointC = new BBPointF(pPointA.X, pPointB.Y);
                BBPointF pPointD = new BBPointF(pPointB.X, pPointA.Y);

                pCurrent += _measurementUtility.LineLengthScaled(pPointA, pPointC);
                pCurrent += _measurementUtility.LineLengthScaled(pPointC, pPointB);
                pCurrent += _measurementUtility.LineLengthScaled(pPointB, pPointD);
                pCurrent += _measurementUtility.LineLengthScaled(pPointD, pPointA);

                // Written here as well as returned through pCurrent, so the polylength overload
                // also changes CurrentPerimeter.
                _totalsModel.CurrentPerimeter = pCurrent;
            }
        }


        public void SetPolylength(IPolyPointList pPoints, bool pClose)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentPolyLength = _measurementUtility.GetLengthScaled(pPoints, pClose);
            }
        }
        public void SetPolylength(BBPointF pA, BBPointF pB)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                // After the helper runs, CurrentPerimeter and CurrentPolyLength both hold the same
                // rectangle length.
                float sums = _totalsModel.CurrentPolyLength;
                SetPerimeterOrPolylength(pA, pB, ref sums);
                _totalsModel.CurrentPolyLength = sums;
            }
        }

        public void SetRadius(float pRadius)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentRadius = pRadius;
            }
        }

        public void SetVolume(IPolyPointList pPoints, float pScaledDepth)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                // pScaledDepth is multiplied in directly, with no further scaling: scaled area 6
                // and depth 2 give volume 12.
                _totalsModel.CurrentVolume = _measurementUtility.GetAreaScaled(pPoints) * pScaledDepth;
            }
        }

        public void SetVolume(BBPointF pStartPoint, BBPointF pEndPoint, float pScaledDepth)
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.CurrentVolume = _measurementUtility.GetAreaScaled(pStartPoint, pEndPoint) * pScaledDepth;
            }
        }

        public void UpdateFirstControlPoint(BBPointF pPrev, BBPointF pNext, IPolyPointList pVerts)
        {
            // More than one vertex is required because pVerts[1] is read below.
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 1)
            {
                // Flattens the curve from index 1 to the end; the two segments touching vertex 0
                // are added separately below using the moved control points.
                var pts = _measurementUtility.FlattenCurve(pVerts, 1, pVerts.Count, CurveToleranceQuality.High);

                float currentLength = 0f;

                for (var i = 0; i < pts.Count - 1; i++)
                {
                    currentLength += _measurementUtility.LineLengthScaled(pts[i], pts[i + 1]);
                }

                //we need to recalculate the first and last segments which will be affected by the move
                var prevlastPoint = pVerts[pVerts.Count - 1];
                var firstPoint = pVerts[0];
                // Closing segment from the last vertex into vertex 0, with pPrev standing in for
                // vertex 0's incoming control point.
                currentLength += _measurementUtility.LineLengthScaled(prevlastPoint.Point, prevlastPoint.ControlPointNext, pPrev, firstPoint.Point);

                prevlastPoint = pVerts[0];
                var secondPoint = pVerts[1];
                // Segment from vertex 0 to vertex 1, with pNext as vertex 0's outgoing control
                // point.
                currentLength += _measurementUtility.LineLengthScaled(prevlastPoint.Point, pNext, secondPoint.ControlPointPrev, secondPoint.Point);

                // Because the closing segment is included, the result is a full loop length, and
                // it goes to CurrentPerimeter only.
                _totalsModel.CurrentPerimeter = currentLength;
            }
        }

        public void UpdateLastControlPoint(BBPointF pPrev, IPolyPointList pVerts)
        {
            // More than one vertex is required for the second-to-last index below.
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 1)
            {
                // Flattens everything before the last vertex; the final segment is added below
                // with pPrev as the last vertex's incoming control point.
                var pts = _measurementUtility.FlattenCurve(pVerts, 0, pVerts.Count - 1, CurveToleranceQuality.High);

                float currentLength = 0f;

                for (var i = 0; i < pts.Count - 1; i++)
                {
                    currentLength += _measurementUtility.LineLengthScaled(pts[i], pts[i + 1]);
                }

                //recalculate the last segment which will be affected by the move
                var prevlastPoint = pVerts[pVerts.Count - 2];
                var lastPoint = pVerts[pVerts.Count - 1];
                currentLength += _measurementUtility.LineLengthScaled(prevlastPoint.Point, prevlastPoint.ControlPointNext, pPrev, lastPoint.Point);


                // No closing segment is added here, yet the result is still stored as
                // CurrentPerimeter.
                _totalsModel.CurrentPerimeter = currentLength;
           }
        }

        /// <summary>
        /// Recalculates the entire perimeter from the given vertices.
        /// </summary>
        public void UpdatePerimeter(bool pClose, IPolyPointList pVerts)
        {
            // An empty list leaves CurrentPerimeter unchanged rather than setting it to zero.
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 0)
            {
                _totalsModel.CurrentPerimeter = _measurementUtility.GetLengthScaled(pVerts, pClose);
            }

        }

        /// <summary>
        /// Recalculates the entire polylength from the given vertices.
        /// </summary>
        public void UpdatePolylength(bool pClose, IPolyPointList pVerts)
        {
            if (_measurementUtility.CanConvertMeasurement() && pVerts.Count > 0)
            {
                // As with the perimeter, an empty list leaves the stored polylength as it was.
                _totalsModel.CurrentPolyLength = _measurementUtility.GetLengthScaled(pVerts, pClose);
            }
        }

        public void AddCurrentToTotalLength()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                // Each call adds again, so calling twice without a new current value counts the
                // same measurement twice; the other AddCurrentToTotal methods behave the same way.
                _totalsModel.TotalLength += _totalsModel.CurrentLength;
            }
        }

        public void AddCurrentToTotalArea()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalArea += _totalsModel.CurrentArea;
            }
        }

        public void AddCurrentToTotalPerimeter()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalPerimeter += _totalsModel.CurrentPerimeter;
            }
        }

        public void AddCurrentToTotalPolylength()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalPolylength += _totalsModel.CurrentPolyLength;
            }
        }

        public void AddCurrentToTotalDiameter()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalDiameter += _totalsModel.CurrentDiameter;
            }
        }

        public void AddCurrentToTotalAngle()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalAngle += _totalsModel.CurrentAngle;
            }
        }

        public void AddCurrentToTotalRadius()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalRadius += _totalsModel.CurrentRadius;
            }
        }

        public void AddCurrentToTotalVolume()
        {
            if (_measurementUtility.CanConvertMeasurement())
            {
                _totalsModel.TotalVolume += _totalsModel.CurrentVolume;
            }
        }

        public void AddCurrentToTotalCount(int pStartCount)
        {
            if (pStartCount != 0)
            {
                // A nonzero start count replaces the total with CurrentCount instead of adding,
                // while zero adds exactly one. Example: start count 5 with CurrentCount 7 sets
                // TotalCount to 7, while start count 0 raises TotalCount from 7 to 8.
                _totalsModel.TotalCount = _totalsModel.CurrentCount;
            }
            else
            {
                _totalsModel.TotalCount++;
            }
        }

        public void UndoAddToTotalCount()
        {
            // This removes one, and nothing stops TotalCount from going below zero.
            _totalsModel.TotalCount--;
        }

        public void ResetCurrentLength()
        {
            // Only the current length is reset; the other current values and all totals keep their
            // values, and no conversion check is made.
            _totalsModel.CurrentLength = 0.0f;
        }
    }
}
