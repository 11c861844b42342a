using System;
using System.Drawing;
using System.Collections.Generic;

using DradeZa.Util;
using DradeZa.Util.Clipping;

namespace DradeZa.Annotations
{
    internal class CloudPoint
    {
        /// <summary>
        /// Returns null with radius 0 when the outline is null or empty; otherwise returns at least
        /// 3 points, even for a single input point.
        /// </summary>
        public static PointF[] GetCloudyPoints(PointF[] pPoints, float pCloudyFactor, bool pInvert, out float pRadious, bool pRounded)
        {
            float cpTotalDistance = 0;
            if (pPoints != null && pPoints.Length > 0)
            {
                // Accumulate the distance between points until the last one, this give us "the sum X" for the logic point 4 and 5 of the problem

                float[] cpAccDistance = new float[pPoints.Length];
                cpAccDistance[0] = 0;

                PointF cpLastPoint = pPoints[0];
                PointF cpIterPoint = cpLastPoint;

                for (int i = 1; i < pPoints.Length; i++)
                {
                    PointF cpPoint = pPoints[i];
                    cpTotalDistance = cpTotalDistance + GraphicUtil.LineLength(cpIterPoint, cpPoint);
                    cpIterPoint = cpPoint;
                    cpAccDistance[i] = cpTotalDistance;
                }
                // Sum the final length between the first and last point
                cpTotalDistance = cpTotalDistance + GraphicUtil.LineLength(cpIterPoint,cpLastPoint);

                #region Number of arches

                // Outline length in inches at 72 units per inch; e.g. a 720-unit perimeter is 10
                // inches, giving 100 arches with factor 1.
                float cpApprLength = cpTotalDistance / 72F;

                // Calculate the number of arches - Approx 10 arches per in (length of displayed square paper of the ruler with more close zoom)
                int cpNumberArches = (int) Math.Round(cpApprLength / pCloudyFactor * 10);

                // At least 3 arches
                if (cpNumberArches < 3)
                {
                    cpNumberArches = 3;
                }
                #endregion

                PointF[] cpNewPoints = new PointF[cpNumberArches];

                int cpIndex = 0;
                // size (width or height) of todal arches, for example, 10 arches, then 360/10 = 36 degrees
                float cpArchesStep = cpTotalDistance / cpNumberArches;

                cpNewPoints[0] = pPoints[0];

                // A rounded four-point outline is treated as an ellipse inscribed in the box from
                // corner 0 to corner 2.
                if (pRounded && pPoints.Length == 4)
                {
                    // Starting at PI/2 and subtracting the step places the first point at one end
                    // of the Y axis and walks the ellipse at equal angles.
                    double cpAngle = (float)(Math.PI / 2);
                    double cpAngleStep = (float)(Math.PI * 2) / cpNumberArches;

                    float cpRadioX = Math.Abs(pPoints[0].X - pPoints[2].X) / 2;
                    float cpRadioY = Math.Abs(pPoints[0].Y - pPoints[2].Y) / 2;
                    PointF cpMidPoint = new PointF((pPoints[0].X + pPoints[2].X) / 2, (pPoints[0].Y + pPoints[2].Y) / 2);
                    float cpX = 0, cpY = 0;
                    for (int i = 0; i < cpNewPoints.Length; i++)
                    {
                        cpX = (float)(Math.Cos(cpAngle) * cpRadioX);
                        cpY = (float)(Math.Sin(cpAngle) * cpRadioY);
                        cpAngle = cpAngle - cpAngleStep;
                        if (cpAngle < 0)
                            cpAngle = cpAngle + Math.PI * 2;
                        cpNewPoints[i] = new PointF(cpMidPoint.X + cpX, cpMidPoint.Y + cpY);
                    }
                }
                else
                {
                    float cpAccCurrentDistance = cpArchesStep;

                    // Iterate the remmain elements, cpIndex arranged at the 0 point, so, begin with 1 element
                    for (int i = 1; i < cpNewPoints.Length; i++)
                    {
                        // We are byound the semicircle, continue counting, say, only when its change the segment, we can obtain the
                        // next point in segment
                        while (cpIndex + 1 < cpAccDistance.Length && cpArchesStep * i > cpAccDistance[cpIndex + 1])
                        {
                            cpIndex = cpIndex + 1;
                        }

                        float cpRem = cpAccCurrentDistance - cpAccDistance[cpIndex];
                        // The closing segment wraps to point 0 through the modulo.
                        cpNewPoints[i] = GraphicUtil.GetLineIndent(pPoints[cpIndex], pPoints[(cpIndex + 1) % pPoints.Length], -cpRem);
                        cpAccCurrentDistance = cpAccCurrentDistance + cpArchesStep;
                    }
                }
                // The maximum radius possible
                pRadious = ((cpArchesStep * 1.2f) / 2); // 120% of the size of semiarch, for example 36 degrees, is calculated 120% of that, dividid by 2 to obtein the radius
                // Ensure inverded
                List<PointF> cpList = new List<PointF>(cpNewPoints);
                Polygon cpPolygon = new Polygon(cpList);
                PointF cpPoint0 = cpNewPoints[0];
                PointF cpPoint1 = cpNewPoints[1];
                float cpLineLength = GraphicUtil.LineLength(cpPoint1, cpPoint0);
                float cpHLength = cpLineLength / 2;
                PointF cpHLenPoint = GraphicUtil.MidPoint(cpPoint0, cpPoint1);
                // With radius above half the chord this root is positive, so the probe offset
                // below is normally 0.01 on a fixed side of the first chord.
                float cpRectHalfLength = (float)Math.Sqrt((pRadious * pRadious) - (cpHLength * cpHLength));
                PointF cpNwPoint = GraphicUtil.GetNormalFromLine(cpHLenPoint, cpPoint0, cpRectHalfLength > 0 ? 0.01f : -0.01f);
                // If the probe just beside the first chord falls inside the polygon, the order is
                // reversed so the arcs are drawn outward.
                if (cpPolygon.CheckInside(new Vertex(cpNwPoint)))
                {
                    cpList.Reverse();
                    cpNewPoints = cpList.ToArray();
                }
                return cpNewPoints;
            }
            pRadious = 0;
            return null;
        }
    }
}
