/*
 * Turns a closed polygon into evenly spaced points for a cloud border, plus the arc radius to draw
 * between them. The perimeter, including the closing edge, and the cloudy factor set how many
 * points there are. Points are placed along the edges, or on an ellipse for a rounded four-point
 * input. The order is then reversed if a test point beside the first segment falls inside, so the
 * arcs bulge outward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Util.Clipping;

namespace DradeZa.Annotations
{
    internal class CloudPoint
    {
        /// <summary>
        /// Get Cloudy points of a rectangle, Divides sides to make arcs
        /// </summary>
        /// <param name="pPoints">Input points, Must be in Clock Wise order</param>
        /// <param name="pCloudyFactor">Multiplier for size, (1 is normal, larger is bigger, smaller is smaller)</param>
        /// <returns>New collection of points</returns>
        public static BBPointF[] GetCloudyPoints(BBPointF[] pPoints, float pCloudyFactor, bool pInvert, out float pRadious, bool pRounded)
        {
            //add segment distances
            float LineLength = 0;
            if (pPoints != null && pPoints.Length > 0)
            {
                // Distances[i] is the perimeter length from the first point up to point i, used to
                // find which edge a step lands on.
                float[] Distances = new float[pPoints.Length];
                Distances[0] = 0;

                BBPointF pt = pPoints[0];
                BBPointF pr = pt;
                for (int i = 1; i < pPoints.Length; i++)
                {
                    BBPointF pc = pPoints[i];
                    LineLength += GraphicUtil.LineLength(pr, pc);
                    pr = pc;
                    Distances[i] = LineLength;
                }
                LineLength += GraphicUtil.LineLength(pr, pt);

                // About 10 points per 72 units of perimeter at factor 1, with at least 3. Example:
                // a 100 by 50 rectangle has perimeter 300, giving round(41.67) = 42 points and a
                // step of about 7.14.
                int Divisions = (int)Math.Round(LineLength / 72f / pCloudyFactor * 10f);
                if (Divisions < 3)
                {
                    Divisions = 3;
                }

                int DivisionCounter = 0;
                BBPointF[] Result = new BBPointF[Divisions];
                float StepLength = LineLength / Divisions;
                Result[0] = pPoints[0];

                // The ellipse spans the box between opposite corners 0 and 2, starts at the top
                // (theta pi/2) and steps clockwise by 2pi/Divisions, so its points are even in
                // angle rather than in arc length.
                if (pRounded && pPoints.Length == 4)
                {
                    //theta is angle of entry/exit 
                    double theta = (float)(Math.PI / 2);
                    double inc = (float)(2 * Math.PI) / Divisions;
                    float PosSign = 1; //-1 for opp. direction
                    float a = Math.Abs(pPoints[0].X - pPoints[2].X) / 2;
                    float b = Math.Abs(pPoints[0].Y - pPoints[2].Y) / 2;
                    BBPointF center = new BBPointF((pPoints[0].X + pPoints[2].X) / 2, (pPoints[0].Y + pPoints[2].Y) / 2);
                    float x = 0, y = 0;
                    for (int i = 0; i < Result.Length; i++)
                    {
                        x = (float)(Math.Cos(theta) * a);
                        y = (float)(Math.Sin(theta) * b);
                        theta = theta - (inc * PosSign);
                        if (theta < 0)
                        {
                            theta += Math.PI * 2;
                        }
                        Result[i] = new BBPointF(center.X + x, center.Y + y);
                    }
                }
                else
                {
                    float Position = StepLength;
                    for (int i = 1; i < Result.Length; i++)
                    {
                        // Advances to the edge that holds distance StepLength * i; the last edge
                        // closes back to pPoints[0] through the modulo below.
                        while (DivisionCounter + 1 < Distances.Length && StepLength * i > Distances[DivisionCounter + 1])
                        {
                            DivisionCounter++;
                        }
                        float DistanceOffset = Position - Distances[DivisionCounter];
                        Result[i] = GraphicUtil.GetLineIndent(pPoints[DivisionCounter], pPoints[(DivisionCounter + 1) % pPoints.Length], -DistanceOffset);
                        Position += StepLength;
                    }
                }

                // The radius is 0.6 of a step, so each arc is wider than the gap between
                // neighbouring points; for the 7.14 step above it is about 4.29.
                pRadious = StepLength * 1.2f / 2;

                //check which direction points are going to reverse for new line

                List<BBPointF> lstPts = new System.Collections.Generic.List<BBPointF>(Result);

                Polygon poly = new Polygon(lstPts);

                BBPointF p1 = Result[0];
                BBPointF p2 = Result[1];
                float w = GraphicUtil.LineLength(p2, p1) / 2;
                BBPointF c = GraphicUtil.MidPoint(p1, p2);

                // w is half the first chord; if it exceeds the radius the root is NaN, which fails
                // hard > 0 and picks -0.01.
                float hard = (float)(Math.Sqrt((pRadious * pRadious) - (w * w)));
                BBPointF p3 = GraphicUtil.GetNormalFromLine(c, p1, (hard > 0) ? .01f : -.01f);
                
                if (poly.CheckInside(new Vertex(p3, VertexPathType.Control)))
                {
                    lstPts.Reverse(); //reverse points so they point outside of cloud
                    Result = lstPts.ToArray();
                }

                return Result;
            }

            // Null or empty input gives null and a radius of 0.
            pRadious = 0;
            return null;
        }
    }
}
