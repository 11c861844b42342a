/*
 * Turns lists of points into path operators on a PDFContentBuilder, mirroring the same geometry in
 * a GDI+ GraphicsPath that is used only to measure bounds. How a segment is drawn depends on its
 * point count. One point becomes a tiny diagonal line, two become a line and three become a single
 * cubic curve. Four or more are smoothed through the Tablet Ink API when it is available, and
 * otherwise drawn as straight lines. After every non-empty segment a paint operator chosen by
 * pFill and pStroke is written, and at the end the flattened path's bounds extend the builder's
 * bounding box. Errors are reported rather than thrown, and the Ink object and the path are
 * disposed in every case.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.Util;
using Microsoft.Ink;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Mirilix;

namespace DradeZa.Dependencies
{
    public class WinCurveFitter : ICurveFitter
    {
        public void FitCurve(PDFContentBuilder pPCB, List<BBPointF[]> pSegments, bool pFill, bool pStroke)
        {
            // curve stays null when TabletUtil reports no Tablet SDK support, which sends every
            // segment of four or more points to the straight-line fallback.
            Ink curve = null;
            if (TabletUtil.SupportsTabletSDK)
            {
                curve = new Ink();
            }
            GraphicsPath path = new GraphicsPath();

            try
            {
                foreach (BBPointF[] points in pSegments)
                {
                    // Each segment opens its own figure so GDI+ does not join it to the last point
                    // of the previous segment.
                    path.StartFigure();
                    int length = points.Length;
                    bool endSegment = false;

                    switch (length)
                    {
                        case 1:
                            // single point
                            BBPointF okPoint = (BBPointF)points[0];
                            pPCB.MoveTo(okPoint);
                            // A lone point would paint nothing, so it becomes a short line to
                            // (X+1, Y+1); for example, (10, 20) draws to (11, 21).
                            pPCB.LineTo(new BBPointF(okPoint.X + 1, okPoint.Y + 1));
                            path.AddLine(okPoint.X, okPoint.Y, okPoint.X + 1, okPoint.Y + 1);

                            endSegment = true;
                            break;
                        case 2:
                            // line
                            BBPointF p1 = points[0];
                            BBPointF p2 = points[1];

                            pPCB.MoveTo(p1);
                            pPCB.LineTo(p2);
                            path.AddLine(p1.X, p1.Y, p2.X, p2.Y);

                            endSegment = true;
                            break;
                        case 3:
                            // simple bezier
                            BBPointF p3 = points[0];
                            BBPointF p4 = points[1];
                            BBPointF p5 = points[2];

                            pPCB.MoveTo(p3);
                            // Both control points are the middle point, so the curve bends toward
                            // p4 without generally passing through it, while still starting at p3
                            // and ending at p5.
                            pPCB.CurveTo(p4, p4, p5);
                            path.AddBezier(p3.X, p3.Y, p4.X, p4.Y, p4.X, p4.Y, p5.X, p5.Y);

                            endSegment = true;
                            break;
                        // An empty segment leaves endSegment false, so no paint operator is
                        // written for it.
                        case 0:
                            // no points just skip drawing
                            break;
                        default:
                            // fit a curve through the points
                            bool lineFallback = true;
                            if (curve != null)
                            {
                                try
                                {
                                    // lineFallback is cleared before the Ink work, so it only
                                    // becomes true again if an exception is caught below.
                                    lineFallback = false;

                                    Point[] pointsArray = new Point[length];
                                    for (int i = 0; i < length; ++i)
                                    {
                                        // Ink strokes take integer Points, so each coordinate is
                                        // scaled by 25400 and truncated, and it is divided back by
                                        // 25400 afterwards; for example, 0.5 becomes 12700.
                                        pointsArray[i] = new Point(
                                            (int)(points[i].X * 25400f),
                                            (int)(points[i].Y * 25400f));
                                    }
                                    // The loop below reads BezierPoints as one start point
                                    // followed by groups of three points: two control points and
                                    // an end point.
                                    Point[] bezierPoints = curve.CreateStroke(pointsArray).BezierPoints;

                                    // Add tablet smoothed curves
                                    BBPointF pt = new BBPointF(bezierPoints[0].X / 25400f, bezierPoints[0].Y / 25400f);
                                    pPCB.MoveTo(pt);
                                    // With 7 Bezier points, i takes the values 3 and 6, emitting
                                    // two CurveTo calls from indices 1–3 and 4–6. Trailing points
                                    // that do not complete a group of three are skipped.
                                    for (int i = 3; i < bezierPoints.Length; i += 3)
                                    {
                                        BBPointF bp0 = new BBPointF(bezierPoints[i - 2].X / 25400f, bezierPoints[i - 2].Y / 25400f);
                                        BBPointF bp1 = new BBPointF(bezierPoints[i - 1].X / 25400f, bezierPoints[i - 1].Y / 25400f);
                                        BBPointF bp2 = new BBPointF(bezierPoints[i].X / 25400f, bezierPoints[i].Y / 25400f);
                                        pPCB.CurveTo(bp0, bp1, bp2);
                                    }
                                    PointF[] pointsF = new PointF[bezierPoints.Length];
                                    for (int i = 0; i < bezierPoints.Length; ++i)
                                    {
                                        pointsF[i] = new PointF(bezierPoints[i].X / 25400f, bezierPoints[i].Y / 25400f);
                                    }
                                    // The same unscaled Bezier points go into the GDI+ path, so
                                    // the measured bounds match the curves written to pPCB.
                                    path.AddBeziers(pointsF);
                                }
                                catch (Exception ex)
                                {
                                    // On failure every segment's points, not only the current
                                    // segment's, are written to the report, and this segment then
                                    // takes the straight-line path below.
                                    lineFallback = true;
                                    PDFUtil.Report.Err(ex);
                                    foreach (var points2 in pSegments)
                                    {
                                        StringBuilder userMessage = new StringBuilder();

                                        userMessage.Append("Segment: ");
                                        foreach (var p in points2)
                                        {
                                            BBPointF thisPoint = (BBPointF)p;

                                            userMessage.Append("x: ");
                                            userMessage.Append(thisPoint.X.ToString());
                                            userMessage.Append("y: ");
                                            userMessage.Append(thisPoint.Y.ToString());
                                            userMessage.Append(",");
                                        }

                                        PDFUtil.Report.Msg(userMessage.ToString());
                                    }
                                }
                            }

                            // The points are joined in order by straight lines, so 5 points give 4
                            // LineTo calls and 4 path lines.
                            if (lineFallback)
                            {
                                // cut the segment into a continuos set of straigt lines
                                pPCB.MoveTo(points[0]);
                                BBPointF lastPoint = points[0];
                                for (int i = 1; i < length; ++i)
                                {
                                    pPCB.LineTo(points[i]);
                                    path.AddLine(lastPoint.X, lastPoint.Y, points[i].X, points[i].Y);
                                    lastPoint = points[i];
                                }
                            }

                            endSegment = true;
                            break;
                    }

                    // For a painted segment, both flags give FillStroke and a single flag gives
                    // Fill or Stroke. With neither flag set, the path operators are written but no
                    // paint operator follows.
                    if (endSegment)
                    {
                        // stop the curve from being closed
                        path.StartFigure();

                        // draw the segment
                        if (pFill && pStroke)
                        {
                            pPCB.FillStroke();
                        }
                        else if (pFill)
                        {
                            pPCB.Fill();
                        }
                        else if (pStroke)
                        {
                            pPCB.Stroke();
                        }

                    }
                }

                //Need to flatten in case we have large curvature
                path.Flatten();
                // The bounds cover every segment added to the path and are converted with ToBB for
                // the builder.
                BBRectangleF pathBound = path.GetBounds().ToBB();

                // This is reached only if no exception occurred, so a failed run leaves the
                // builder's bounding box unchanged.
                pPCB.ExtendBoundingBox(pathBound);
            }
            catch (Exception exception)
            {
                // The exception is reported and swallowed, which can leave pPCB holding a partly
                // written path.
                PDFUtil.Report.Err(exception);
            }
            finally
            {
                // Both native-backed objects are released whether drawing succeeded or not.
                if (curve != null)
                {
                    curve.Dispose();
                }
                path.Dispose();
            }
        }
    }
}
