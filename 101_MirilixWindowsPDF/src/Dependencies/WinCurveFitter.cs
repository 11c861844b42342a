/*
 * Turns point segments into PDF path operators on a content builder and also rebuilds the same
 * shapes in a GDI+ path. The flattened bounds of that GDI+ path extend the builder's bounding box.
 * Segments of one, two or three points are drawn directly. Longer segments are smoothed into cubic
 * Beziers through an ink stroke when the Tablet SDK is available, and are otherwise drawn as a
 * polyline. Each non-empty segment is then filled, stroked, both or neither, according to the two
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Redline.Markup;
using Mirilix.Windows.PDF.Util;

using Microsoft.Ink;
using System.Drawing.Drawing2D;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinCurveFitter : ICurveFitter
	{
		public void FitCurve(PDFGraphics.PDFContentBuilder pPCB, List<BBPointF[]> pSegments, bool pFill, bool pStroke)
		{
			// The ink object exists only when the Tablet SDK is supported; a null value sends
			// every long segment to the polyline branch.
			Ink tempInk = null;
			if (TabletUtil.SupportsTabletSDK)
				tempInk = new Ink();
			using (GraphicsPath path = new GraphicsPath())
			{
				try
				{
					foreach (var segment in pSegments)
					{
						path.StartFigure();
						var count = segment.Length;
						bool close = false;
						switch (count)
						{
							case 1:
								var p = segment[0];
								pPCB.MoveTo(p);
								// A single point becomes a one-unit diagonal line so that it still
								// leaves a visible mark.
								pPCB.LineTo(new BBPointF(p.X + 1, p.Y + 1));
								path.AddLine(p.X, p.Y, p.X + 1, p.Y + 1);
								close = true;
								break;
							case 2:
								pPCB.MoveTo(segment[0]);
								pPCB.LineTo(segment[1]);
								path.AddLine(segment[0].X, segment[0].Y, segment[1].X, segment[1].Y);
								close = true;
								break;
							case 3:
								pPCB.MoveTo(segment[0]);
								// Three points become a cubic Bezier whose two control points are
								// both the middle point.
								pPCB.CurveTo(segment[1], segment[1], segment[2]);
								path.AddBezier(segment[0].X, segment[0].Y, segment[1].X, segment[1].Y,
									segment[1].X, segment[1].Y, segment[2].X, segment[2].Y);
								close = true;
								break;
							case 0:
								break;
							default:
								bool useLineAndSmooth = true;
								if (tempInk != null)
									try
									{
										useLineAndSmooth = false;

										var points = new System.Drawing.Point[count];
										for (int i = 0; i < count; i++)
											points[i] = new System.Drawing.Point((int)(segment[i].X * 254000 / 10), (int)(segment[i].Y * 254000 / 10));

										var stroke = tempInk.CreateStroke(points);
										var bezierPoints = stroke.BezierPoints;
										BBPointF start = new BBPointF(bezierPoints[0].X / (254000 / 10f), bezierPoints[0].Y / (254000 / 10f));

										pPCB.MoveTo(start);
										// BezierPoints holds a start point followed by groups of
										// three (two controls and an end), so i steps by 3 from
										// index 3; seven points emit two curves.
										for (int i = 3; i < bezierPoints.Length; i += 3)
										{
											var p1 = new BBPointF(bezierPoints[i - 2].X / (254000 / 10f), bezierPoints[i - 2].Y / (254000 / 10f));
											var p2 = new BBPointF(bezierPoints[i - 1].X / (254000 / 10f), bezierPoints[i - 1].Y / (254000 / 10f));
											var p3 = new BBPointF(bezierPoints[i].X / (254000 / 10f), bezierPoints[i].Y / (254000 / 10f));
											pPCB.CurveTo(p1, p2, p3);
										}

										var pts = new System.Drawing.PointF[bezierPoints.Length];
										for (int i = 0; i < bezierPoints.Length; i++)
											pts[i] = new System.Drawing.PointF(bezierPoints[i].X / (254000 / 10f), bezierPoints[i].Y / (254000 / 10f));

										path.AddBeziers(pts);
									}
									catch (Exception e)
									{
										useLineAndSmooth = true;
										PDFUtil.Report.Err(e);
										// On failure every segment of the call, not just this one,
										// is logged with its coordinates, and this segment falls
										// back to the polyline.
										foreach (var s in pSegments)
										{
											StringBuilder b = new StringBuilder();
											b.Append("Segment: ");
											foreach (var i in s)
											{
												b.Append("x: ");
												b.Append(i.X.ToString());
												b.Append("y: ");
												b.Append(i.Y.ToString());
												b.Append(",");
											}
											PDFUtil.Report.MsgSilent(b.ToString());
										}
									}

								if (useLineAndSmooth)
								{
									pPCB.MoveTo(segment[0]);
									var last = segment[0];
									for (int i = 1; i < count; ++i)
									{
										pPCB.LineTo(segment[i]);
										path.AddLine(last.X, last.Y, segment[i].X, segment[i].Y);
										last = segment[i];
									}
								}

								close = true;
								break;
						}
						if (close)
						{
							// A new figure keeps the next segment from joining this one in the
							// GDI+ path, and the paint call makes each segment its own PDF path.
							path.StartFigure();
							if (pFill && pStroke)
								pPCB.FillStroke();
							else if (pFill)
								pPCB.Fill();
							else if (pStroke)
								pPCB.Stroke();
						}
					}

					// Curves are flattened into line segments before the bounds are measured.
					path.Flatten();

					var bounds = path.GetBounds().ToBB();
					pPCB.ExtendBoundingBox(bounds);
				}
				catch (Exception e)
				{
					// Errors are logged and swallowed, and the bounding box is then left
					// unextended.
					PDFUtil.Report.Err(e);
				}
				finally
				{
					if (tempInk != null)
						tempInk.Dispose();
				}
			}
		}
	}
}
