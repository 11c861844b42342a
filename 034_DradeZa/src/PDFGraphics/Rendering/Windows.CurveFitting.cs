/*
 * Turns lists of points into path commands on a content builder and widens the builder's bounding
 * box to cover what was drawn. Each segment becomes its own subpath, followed by a fill, a stroke
 * or both, as the flags ask. When the Microsoft.Ink API is available, segments of four or more
 * points are smoothed into cubic Béziers by it; otherwise they are drawn as straight lines. A
 * GraphicsPath mirrors every command so its bounds can be measured at the end. Errors are reported
 * rather than thrown, and the ink object and path are disposed in every case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using DradeZa.Util;
using Microsoft.Ink;
using Mirilix;

namespace DradeZa.PDFGraphics.Rendering
{
    public class WinCurveFitter : ICurveFitter
    {
        public void FitCurve(DradeZa.PDFGraphics.PDFContentBuilder pPCB, List<Mirilix.Core.Graphics.BBPointF[]> pSegments,
            bool pFill, bool pStroke)
        {
            // Stays null when the tablet SDK is missing, which sends every long segment to the
            // straight-line fallback.
            Ink ink = null;

            if (Util.TabletUtil.SupportsTabletSDK)
            {
                ink = new Ink();
            }

            GraphicsPath gp = new GraphicsPath();

            try
            {
                foreach (Mirilix.Core.Graphics.BBPointF[] seg in pSegments)
                {
                    gp.StartFigure();

                    int numPoints = seg.Length;
                    bool figureAdded = false;

                    switch (numPoints)
                    {
                        case 1:
                            Mirilix.Core.Graphics.BBPointF pt = seg[0];

                            pPCB.MoveTo(pt);
                            // A single point is drawn as a one-unit diagonal line so it still has
                            // length to paint; for example, (10,20) becomes a line to (11,21).
                            pPCB.LineTo(new Mirilix.Core.Graphics.BBPointF(pt.X + 1.0f, pt.Y + 1.0f));
                            gp.AddLine(pt.X, pt.Y, pt.X + 1.0f, pt.Y + 1.0f);
                            figureAdded = true;

                            break;
                        case 2:
                            pPCB.MoveTo(seg[0]);
                            pPCB.LineTo(seg[1]);
                            gp.AddLine(seg[0].X, seg[0].Y, seg[1].X, seg[1].Y);

                            figureAdded = true;
                            break;
                        case 3:
                            pPCB.MoveTo(seg[0]);
                            // Three points form one cubic curve whose two control points are both
                            // the middle point.
                            pPCB.CurveTo(seg[1], seg[1], seg[2]);
                            gp.AddBezier(seg[0].X, seg[0].Y, seg[1].X, seg[1].Y, seg[1].X, seg[1].Y, seg[2].X,
                                seg[2].Y);

                            figureAdded = true;
                            break;
                        // No commands are written and figureAdded stays false, so no paint
                        // operator follows.
                        case 0:
                            //This is an error case, just early out.
                            break;
                        default:
                            bool didInkFail = true;
                            if (ink != null)
                            {
                                try
                                {
                                    // Set to false first, so only an exception in the fitting
                                    // below switches to the fallback.
                                    didInkFail = false;

                                    Point[] points = new Point[numPoints];
                                    for (int i = 0; i < numPoints; i++)
                                    {
                                        // Coordinates are scaled by 25400 and truncated because
                                        // CreateStroke takes integer points; 0.5 becomes 12700,
                                        // and every result is divided by 25400.0 afterwards.
                                        points[i] = new Point((int) (seg[i].X * 25400), (int) (seg[i].Y * 25400));
                                    }

                                    Stroke inkStroke = ink.CreateStroke(points);
                                    Point[] bezierPoints = inkStroke.BezierPoints;
                                    var previousMiddlePoint = new Mirilix.Core.Graphics.BBPointF(bezierPoints[0].X / 25400.0f, bezierPoints[0].Y / 25400.0f);

                                    pPCB.MoveTo(previousMiddlePoint);

                                    // BezierPoints holds a start point, then three points per
                                    // curve (two controls and an end), so i walks the end points:
                                    // with 7 points, i = 3 and i = 6 yield two CurveTo calls.
                                    for (int i = 3; i < bezierPoints.Length; i += 3)
                                    {
                                        Mirilix.Core.Graphics.BBPointF p1 = new Mirilix.Core.Graphics.BBPointF(bezierPoints[i - 2].X / 25400.0f,
                                            bezierPoints[i - 2].Y / 25400.0f);
                                        Mirilix.Core.Graphics.BBPointF p2 = new Mirilix.Core.Graphics.BBPointF(bezierPoints[i - 1].X / 25400.0f,
                                            bezierPoints[i - 1].Y / 25400.0f);
                                        Mirilix.Core.Graphics.BBPointF pt_end = new Mirilix.Core.Graphics.BBPointF(bezierPoints[i].X / 25400.0f,
                                            bezierPoints[i].Y / 25400.0f);

                                        pPCB.CurveTo(p1, p2, pt_end);
                                    }

                                    PointF[] gdiPoints = new PointF[bezierPoints.Length];
                                    for (int i = 0; i < bezierPoints.Length; i++)
                                    {
                                        gdiPoints[i] = new PointF(bezierPoints[i].X / 25400.0f, bezierPoints[i].Y / 25400.0f);
                                    }

                                    // AddBeziers reads the same rescaled points in the same layout
                                    // of a start point plus triples.
                                    gp.AddBeziers(gdiPoints);
                                }
                                catch (Exception e)
                                {
                                    didInkFail = true;
                                    PDFUtil.Report.Err(e);
                                    // Logs the coordinates of every segment in the call, not just
                                    // the one that failed.
                                    foreach (Mirilix.Core.Graphics.BBPointF[] badSeg in pSegments)
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        sb.Append("Segment: ");
                                        foreach (Mirilix.Core.Graphics.BBPointF badPt in badSeg)
                                        {
                                            sb.Append("x: ");
                                            sb.Append(badPt.X.ToString());
                                            sb.Append("y: ");
                                            sb.Append(badPt.Y.ToString());
                                            sb.Append(",");
                                        }

                                        PDFUtil.Report.Msg(sb.ToString());
                                    }
                                }
                            }

                            if (didInkFail)
                            {
                                // Fallback: the raw points as a polyline, from seg[0] through each
                                // later point.
                                pPCB.MoveTo(seg[0]);
                                Mirilix.Core.Graphics.BBPointF previous_pt = seg[0];
                                for (int i = 1; i < numPoints; i++)
                                {
                                    pPCB.LineTo(seg[i]);
                                    gp.AddLine(previous_pt.X, previous_pt.Y, seg[i].X, seg[i].Y);
                                    previous_pt = seg[i];
                                }
                            }

                            figureAdded = true;
                            break;
                    }

                    if (figureAdded)
                    {
                        gp.StartFigure();
                        // Paint is issued per segment, so each subpath is filled or stroked on its
                        // own; with both flags false, no paint operator is written.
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

                // Curves are turned into line segments before the bounds are read for
                // ExtendBoundingBox.
                gp.Flatten();

                RectangleF boundingBox = gp.GetBounds();

                pPCB.ExtendBoundingBox(boundingBox.ToBB());
            }
            catch (Exception e)
            {
                // A failure is only reported; the builder keeps whatever commands were already
                // written.
                PDFUtil.Report.Err(e);
            }
            finally
            {
                if (ink != null)
                {
                    ink.Dispose();
                }

                gp.Dispose();
            }
        }
    }
}
