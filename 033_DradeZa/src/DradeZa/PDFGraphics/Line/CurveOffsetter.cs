/*
 * Builds a path that runs a fixed distance beside a polyline or Bézier path of PolyPointItem, and
 * returns the result as new PolyPointItem anchors. OffsetPath2 works in stages over one shared
 * list of LineOperation chords. First each input segment becomes offset chords: sampled along the
 * normal for curves, one chord for straight edges. Then neighbouring chords are clipped where they
 * cross, gaps get connector chords, and the span between two non-adjacent crossing chords around a
 * connector is cut out. Finally, runs of curve chords are refitted to cubics by CurveFitter.
 * GetBezierPoint and GetBezierTangent evaluate a cubic and its derivative from power-form
 * coefficients for the sampling stage.
 */
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.PDFGraphics.Line
{
	/// <summary>
	/// Has only static members and private operation classes, so the debugDraw flag is the only
	/// state that outlives a call.
	/// </summary>
	public class CurveOffsetter
	{
		/// <summary>
		/// An empty pPoints yields an empty result. With pClosed false, the last point has no
		/// outgoing segment, so at least two points are needed for any output.
		/// </summary>
		public static List<PolyPointItem> OffsetPath2(List<PolyPointItem> pPoints, float pOffset, PDFContentBuilder pPCB, bool pClosed)
		{
			// The sign flip ties the offset side to winding, so a given pOffset moves the path to
			// the same side of the shape whichever way the points run.
			if (DradeZa.Util.GraphicUtil.IsPolygonClockWise(pPoints))
			{
				pOffset *= -1f;
			}
			if (CurveOffsetter.debugDraw)
			{
				pPCB.Push();
				pPCB.SetStrokeRGB(Color.HotPink);
				pPCB.SetLineWidth(0.1f);
			}
			// Each entry is one straight chord; the later stages clip, insert and remove entries
			// in this one list.
			List<CurveOffsetter.LineOperation> operations = new List<CurveOffsetter.LineOperation>();
			// Holds the last offset sample of the current curve run; it chains chords across
			// segments while joins are smooth, and is cleared otherwise so the next segment starts
			// unconnected.
			PointF? previousPoint = null;
			// A closed path has Count segments, the last one wrapping from the final point back to
			// index 0 through the modulo below; an open path has Count - 1.
			for (int i = 0; i < (pClosed ? pPoints.Count : (pPoints.Count - 1)); i++)
			{
				int nextIndex = (i + 1) % pPoints.Count;
				PolyPointItem startItem = pPoints[i];
				PolyPointItem endItem = pPoints[nextIndex];
				// A segment counts as a curve if either end carries a handle; a missing handle
				// falls back to its anchor, giving a cubic whose control point coincides with that
				// end.
				if (startItem.HasControlPointNext || endItem.HasControlPointPrev)
				{
					PointF control1 = startItem.HasControlPointNext ? startItem.ControlPointNext : startItem.Point;
					PointF control2 = endItem.HasControlPointPrev ? endItem.ControlPointPrev : endItem.Point;
					float x0 = startItem.Point.X;
					float y0 = startItem.Point.Y;
					float x1 = control1.X;
					float y1 = control1.Y;
					float x2 = control2.X;
					float y2 = control2.Y;
					float x3 = endItem.Point.X;
					float y3 = endItem.Point.Y;
					// These are the power-form coefficients of the cubic, B(t) = a t³ + b t² + c t
					// + d, expanded from the Bernstein form; t = 0 gives d = P0 and t = 1 gives a
					// + b + c + d = P3.
					float ax = -x0 + 3f * x1 - 3f * x2 + x3;
					float ay = -y0 + 3f * y1 - 3f * y2 + y3;
					float bx = 3f * x0 - 6f * x1 + 3f * x2;
					float by = 3f * y0 - 6f * y1 + 3f * y2;
					float cx = -3f * x0 + 3f * x1;
					float cy = -3f * y0 + 3f * y1;
					float dx = x0;
					float dy = y0;
					// About 100 samples per curve, evenly spaced from just after t = 0 to just
					// before t = 1, so the samples reach the segment end.
					for (int s = 0; s <= 100; s++)
					{
						// s = 0 gives t = 0.001 and s = 100 gives t = 0.999. Staying inside the
						// ends matters when a handle equals its anchor: the tangent at exactly t =
						// 0 is then c = 0, and at t = 1 it is 3(P3 - P2) = 0, which is a zero
						// vector with no direction.
						float t = 0.001f + (float)s * 0.00998f;
						PointF curvePoint = CurveOffsetter.GetBezierPoint(ax, ay, bx, by, cx, cy, dx, dy, t);
						PointF tangent = CurveOffsetter.GetBezierTangent(ax, ay, bx, by, cx, cy, t);
						// Subtracting π/2 turns the tangent a quarter turn clockwise in y-up axes.
						// For tangent (1, 0) the normal angle is -π/2, so pOffset 2 moves a sample
						// at (5, 5) to (5, 3); the tangent's length plays no part.
						double normalAngle = Math.Atan2((double)tangent.Y, (double)tangent.X) - 1.5707963267948966;
						float offsetX = curvePoint.X + (float)(Math.Cos(normalAngle) * (double)pOffset);
						float offsetY = curvePoint.Y + (float)(Math.Sin(normalAngle) * (double)pOffset);
						PointF offsetPoint = new PointF(offsetX, offsetY);
						// The first sample of an unconnected run only seeds previousPoint, so 101
						// samples give 100 chords; after a smooth join it also links to the
						// previous segment's last sample.
						if (previousPoint != null)
						{
							// Curve chords are flagged IsBezier so the output stage refits them,
							// and they are not trim candidates.
							operations.Add(new CurveOffsetter.LineOperation(previousPoint.Value, offsetPoint, true, false));
						}
						previousPoint = new PointF?(offsetPoint);
					}
					// At a corner the chain breaks; the gap to the next segment's first offset
					// point is bridged later by a connector.
					if (!endItem.IsSmooth)
					{
						previousPoint = null;
					}
				}
				else
				{
					// Both ends come from GraphicUtil.GetNormalFromLine, once from each end with
					// the direction reversed and the offset negated, yielding a single chord for
					// the straight edge.
					PointF normalFromLine = GraphicUtil.GetNormalFromLine(startItem.Point, endItem.Point, pOffset);
					PointF normalFromLine2 = GraphicUtil.GetNormalFromLine(endItem.Point, startItem.Point, -pOffset);
					operations.Add(new CurveOffsetter.LineOperation(normalFromLine, normalFromLine2, false, false));
					// A straight edge never chains into the following curve's samples.
					previousPoint = null;
					if (CurveOffsetter.debugDraw)
					{
						pPCB.Rectangle(normalFromLine2.X - 0.25f, normalFromLine2.Y - 0.25f, 0.5f, 0.5f);
					}
				}
			}
			// Joins each chord to its successor, wrapping to the first only when the path is
			// closed. When the two cross, the angle at the crossing, normalised to 0–360, decides
			// whether both are cut back to the crossing point.
			for (int k = 0; k < (pClosed ? operations.Count : (operations.Count - 1)); k++)
			{
				CurveOffsetter.LineOperation current = operations[k];
				CurveOffsetter.LineOperation next = operations[(k + 1) % operations.Count];
				PointF crossPoint;
				if (GraphicUtil.LinesCross(current.StartPoint, current.EndPoint, next.StartPoint, next.EndPoint, false, out crossPoint))
				{
					float angle = GraphicUtil.AngleCircle(current.EndPoint, crossPoint, next.StartPoint);
					if (angle < 0f)
					{
						angle += 360f;
					}
					// With pOffset 1, an angle of 270 clips both chords and 90 leaves them; with
					// pOffset -1 the reverse holds. An angle of exactly 180, or a zero offset,
					// never clips.
					if ((pOffset > 0f && angle > 180f) || (pOffset < 0f && angle < 180f))
					{
						current.UpdateEndPoint(crossPoint);
						next.UpdateStartPoint(crossPoint);
					}
				}
			}
			// Wherever a chord's end misses the next chord's start, a connector flagged
			// TrimPotential is inserted, and the pre-increment steps past it. The check also wraps
			// from the last operation to the first for open paths, so a closing connector can be
			// appended at the end.
			for (int l = 0; l < operations.Count; l++)
			{
				CurveOffsetter.LineOperation current = operations[l];
				CurveOffsetter.LineOperation next = operations[(l + 1) % operations.Count];
				if (!GraphicUtil.ComparePoints(current.EndPoint, next.StartPoint))
				{
					CurveOffsetter.LineOperation connector = new CurveOffsetter.LineOperation(current.EndPoint, next.StartPoint, false, true);
					operations.Insert(++l, connector);
				}
			}
			// For each connector, before walks backward and after walks forward from m, both
			// wrapping, until a pair of non-adjacent operations is found that cross with m between
			// them. That pair is clipped to its crossing, and every operation between them, the
			// connector included, is removed.
			for (int m = 0; m < operations.Count; m++)
			{
				CurveOffsetter.LineOperation operation = operations[m];
				if (operation.TrimPotential)
				{
					bool trimmed = false;
					int before = m;
					do
					{
						before--;
						if (before < 0)
						{
							before = operations.Count - 1;
						}
						CurveOffsetter.LineOperation beforeOperation = operations[before];
						int after = m;
						do
						{
							after++;
							if (after >= operations.Count)
							{
								after = 0;
							}
							CurveOffsetter.LineOperation afterOperation = operations[after];
							PointF intersection;
							if (Math.Abs(before - after) > 1 && GraphicUtil.LinesCross(beforeOperation.StartPoint, beforeOperation.EndPoint, afterOperation.StartPoint, afterOperation.EndPoint, out intersection))
							{
								bool enclosesCurrent = false;
								// m counts as enclosed when it lies strictly between before and
								// after going forward (e.g. before 5, after 9, m 7). When after
								// has wrapped below before, m counts when it is past before or
								// short of after (e.g. before 9, after 2, m 11 or m 1).
								if (after > before)
								{
									if (m > before && m < after)
									{
										enclosesCurrent = true;
									}
								}
								else if (m > before || m < after)
								{
									enclosesCurrent = true;
								}
								if (enclosesCurrent)
								{
									if (CurveOffsetter.debugDraw)
									{
										pPCB.SetStrokeRGB(Color.Purple);
										pPCB.Rectangle(intersection.X - 0.5f, intersection.Y - 0.5f, 1f, 1f);
										pPCB.Stroke();
									}
									trimmed = true;
									beforeOperation.UpdateEndPoint(intersection);
									afterOperation.UpdateStartPoint(intersection);
									// m becomes one past beforeOperation's new index, so the
									// for-loop increment resumes after the operation that now
									// follows it.
									m = before + 1;
									if (before < after)
									{
										// For example, before 5 and after 9 removes indices 6, 7
										// and 8, leaving afterOperation at index 6.
										operations.RemoveRange(before + 1, after - before - 1);
									}
									else
									{
										// In the wrapped case, e.g. 12 operations with before 9
										// and after 2, indices 10 and 11 go first, then 0 and 1;
										// this moves beforeOperation to index 7 and m to 8.
										operations.RemoveRange(before + 1, operations.Count - before - 1);
										if (after > 0)
										{
											operations.RemoveRange(0, after);
											m -= after;
										}
									}
								}
							}
						}
						while (after != m && !trimmed);
					}
					while (before != m && !trimmed);
				}
			}
			// The debug view strokes connectors green and the other chords blue.
			if (CurveOffsetter.debugDraw)
			{
				foreach (CurveOffsetter.LineOperation operation in operations)
				{
					pPCB.SetLineWidth(0.1f);
					if (operation.TrimPotential)
					{
						pPCB.SetStrokeRGB(Color.Green);
					}
					else
					{
						pPCB.SetStrokeRGB(Color.Blue);
					}
					foreach (KeyValuePair<CurveOffsetter.LineOperation, PointF> intersection in operation.Intersections)
					{
						pPCB.Rectangle(intersection.Value.X - 0.25f, intersection.Value.Y - 0.25f, 0.5f, 0.5f);
					}
					pPCB.MoveTo(operation.StartPoint);
					pPCB.LineTo(operation.EndPoint);
					pPCB.Stroke();
				}
			}
			// Turns the chords back into anchors, skipping any operation that does not start where
			// the last emitted anchor ends; an open path leaves out the final operation.
			List<PolyPointItem> offsetCurve = new List<PolyPointItem>();
			PolyPointItem lastPoint = null;
			CurveFitter.BezierHandler bezierHandler = null;
			for (int n = 0; n < (pClosed ? operations.Count : (operations.Count - 1)); n++)
			{
				CurveOffsetter.LineOperation operation = operations[n];
				if (lastPoint == null || GraphicUtil.ComparePoints(operation.StartPoint, lastPoint.Point))
				{
					if (operation.IsBezier)
					{
						List<PointF> pointList = new List<PointF>();
						pointList.Add(operation.StartPoint);
						pointList.Add(operation.EndPoint);
						// Gathers the run of consecutive curve chords into one point sequence and
						// advances n past it, so the outer loop resumes after the run.
						int following = n + 1;
						if (following < operations.Count)
						{
							while (following < operations.Count && operations[following].IsBezier)
							{
								pointList.Add(operations[following].EndPoint);
								n = following;
								following++;
							}
						}
						if (bezierHandler == null)
						{
							// The handler is created once and reused. It captures lastPoint and
							// offsetCurve, so each fitted cubic shares its start anchor with the
							// point emitted before it and appends its own end anchor; it acts only
							// on four-point results.
							bezierHandler = delegate(List<PointF> pFitPoints)
							{
								if (pFitPoints.Count == 4)
								{
									if (lastPoint != null)
									{
										lastPoint.ControlPointNext = pFitPoints[1];
									}
									else
									{
										lastPoint = new PolyPointItem(pFitPoints[0]);
										lastPoint.ControlPointNext = pFitPoints[1];
										offsetCurve.Add(lastPoint);
									}
									lastPoint = new PolyPointItem(pFitPoints[3]);
									lastPoint.ControlPointPrev = pFitPoints[2];
									offsetCurve.Add(lastPoint);
								}
							};
						}
						new CurveFitter(bezierHandler).FitCurve(pointList, 0.25f);
					}
					else
					{
						// A straight chord emits its start only as the very first point; after
						// that, its start is the previous end.
						if (lastPoint == null)
						{
							offsetCurve.Add(new PolyPointItem(operation.StartPoint));
						}
						lastPoint = new PolyPointItem(operation.EndPoint);
						offsetCurve.Add(lastPoint);
					}
				}
			}
			if (CurveOffsetter.debugDraw)
			{
				pPCB.Pop();
			}
			return offsetCurve;
		}

		/// <summary>
		/// Evaluates the power-form cubic term by term; for example, at t = 0.5 each axis is a/8 +
		/// b/4 + c/2 + d.
		/// </summary>
		internal static PointF GetBezierPoint(float pAx, float pAy, float pBx, float pBy, float pCx, float pCy, float pDx, float pDy, float pT)
		{
			float tSquared = pT * pT;
			float tCubed = tSquared * pT;
			float x = pAx * tCubed + pBx * tSquared + pCx * pT + pDx;
			float y = pAy * tCubed + pBy * tSquared + pCy * pT + pDy;
			return new PointF(x, y);
		}

		/// <summary>
		/// Returns B'(t) = 3a t² + 2b t + c without normalising it; only its direction is used,
		/// through Atan2.
		/// </summary>
		private static PointF GetBezierTangent(float pAx, float pAy, float pBx, float pBy, float pCx, float pCy, float pT)
		{
			float tSquared = pT * pT;
			float x = 3f * pAx * tSquared + 2f * pBx * pT + pCx;
			float y = 3f * pAy * tSquared + 2f * pBy * pT + pCy;
			return new PointF(x, y);
		}

		/// <summary>
		/// When true, intermediate geometry is stroked into the caller's content builder, all of it
		/// between one Push and one Pop.
		/// </summary>
		private static bool debugDraw;

		/// <summary>
		/// Gives the operation kinds a common read-only start and end.
		/// </summary>
		private abstract class AOperation
		{
			public abstract PointF StartPoint { get; }

			public abstract PointF EndPoint { get; }

			protected AOperation()
			{
			}
		}

		/// <summary>
		/// A mutable chord: UpdateStartPoint and UpdateEndPoint change the object in place, so
		/// clipping through a local variable changes the entry in the shared operations list.
		/// </summary>
		private class LineOperation : CurveOffsetter.AOperation
		{
			internal LineOperation(PointF pStartPoint, PointF pEndPoint, bool pIzBezier, bool pTrimPotential)
			{
				this.startPoint = pStartPoint;
				this.endPoint = pEndPoint;
				this.isBezier = pIzBezier;
				this.intersections = new Dictionary<CurveOffsetter.LineOperation, PointF>();
				this.isStartConnected = false;
				this.isEndConnected = false;
				this.trimPotential = pTrimPotential;
			}

			public override PointF StartPoint
			{
				get
				{
					return this.startPoint;
				}
			}

			public override PointF EndPoint
			{
				get
				{
					return this.endPoint;
				}
			}

			public Dictionary<CurveOffsetter.LineOperation, PointF> Intersections
			{
				get
				{
					return this.intersections;
				}
			}

			public bool IsStartConnected
			{
				get
				{
					return this.isStartConnected;
				}
				set
				{
					this.isStartConnected = value;
				}
			}

			public bool IsEndConnected
			{
				get
				{
					return this.isEndConnected;
				}
				set
				{
					this.isEndConnected = value;
				}
			}

			public bool IsBezier
			{
				get
				{
					return this.isBezier;
				}
			}

			public bool TrimPotential
			{
				get
				{
					return this.trimPotential;
				}
			}

			public void UpdateStartPoint(PointF pStartPoint)
			{
				this.startPoint = pStartPoint;
			}

			public void UpdateEndPoint(PointF pEndPoint)
			{
				this.endPoint = pEndPoint;
			}

			/// <summary>
			/// Produces diagnostic text such as 1,2-3,4, CanTrim=False; the numbers are formatted
			/// in the current culture.
			/// </summary>
			public override string ToString()
			{
				return string.Concat(new string[]
				{
					this.startPoint.X.ToString(),
					",",
					this.startPoint.Y.ToString(),
					"-",
					this.endPoint.X.ToString(),
					",",
					this.endPoint.Y.ToString(),
					", CanTrim=",
					this.trimPotential.ToString()
				});
			}

			private PointF startPoint;

			private PointF endPoint;

			private bool isBezier;

			private bool trimPotential;

			private Dictionary<CurveOffsetter.LineOperation, PointF> intersections;

			private bool isStartConnected;

			private bool isEndConnected;
		}

		/// <summary>
		/// Holds a full cubic segment of two anchors and two handles, all read-only after
		/// construction.
		/// </summary>
		private class BezierOperation : CurveOffsetter.AOperation
		{
			internal BezierOperation(PointF pStartPoint, PointF pControlPoint1, PointF pControlPoint2, PointF pEndPoint)
			{
				this.startPoint = pStartPoint;
				this.controlPoint1 = pControlPoint1;
				this.controlPoint2 = pControlPoint2;
				this.endPoint = pEndPoint;
			}

			public override PointF StartPoint
			{
				get
				{
					return this.startPoint;
				}
			}

			public override PointF EndPoint
			{
				get
				{
					return this.endPoint;
				}
			}

			public PointF ControlPoint1
			{
				get
				{
					return this.controlPoint1;
				}
			}

			public PointF ControlPoint2
			{
				get
				{
					return this.controlPoint2;
				}
			}

			private PointF startPoint;

			private PointF controlPoint1;

			private PointF controlPoint2;

			private PointF endPoint;
		}
	}
}
