/*
 * Holds one PDF path as an array of path elements plus a terminator that says how it is painted,
 * and offers geometry over that array: transforming, bounds, flattening curves, snapping a point
 * to ends, midpoints, lines or curves, and finding where two paths cross. UpdateCommand turns the
 * path into a GCommand, choosing a compact line, dot or rectangle command when the shape allows it
 * and otherwise building a graphics path through SaveToPDFGraphcisPath and UpdateFillCommand. Most
 * walks over the elements keep a current point and a subpath start point, advanced element by
 * element, so element order matters. Element kinds are recognised by their numeric Cmd code and
 * then cast to the matching element class.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.PathBuilder.Elements;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace DradeZa.PDFGraphics.PathBuilder
{
	public class PDFPath
	{
		/// <summary>
		/// Painting mode of the path; read by PDFFillMode, the closing-segment logic in the
		/// snapping and intersection walks, and the command selection in UpdateCommand.
		/// </summary>
		internal PDFPathTerminatorTypeEnu m_ePathTerminator;

		/// <summary>
		/// Clamped by the constructor to 0, 1, 2 or 3, where any other value, negatives included,
		/// becomes 3. UpdateCommand branches on it, Flatten raises it to 3 and TrySimplifyRect
		/// lowers it to 1.
		/// </summary>
		internal byte m_iPathCount;

		/// <summary>
		/// Stays null when the path was built with a count of 0, which is why most members check it
		/// before use.
		/// </summary>
		internal APDFPathElement[] m_oElements;

		/// <summary>
		/// Yields the elements that should count toward bounds: every element except a
		/// MoveToElement that is last or is directly followed by another MoveToElement. Example:
		/// for [Move, Move, Line] the first Move is skipped and the second kept; a trailing Move,
		/// as in a rectangle followed by a Move, is skipped too.
		/// </summary>
		private IEnumerable<APDFPathElement> m_oBoundaryElements
		{
			get
			{
				for (int i = 0; i < m_oElements.Length; i++)
				{
					APDFPathElement aPDFPathElement = m_oElements[i];
					if (!(aPDFPathElement is MoveToElement) || (i != m_oElements.Length - 1 && !(m_oElements[i + 1] is MoveToElement)))
					{
						yield return aPDFPathElement;
					}
				}
			}
		}

		internal PDFPath(PDFPathTerminatorTypeEnu pPDFPathTerminator, int pPathCount, APDFPathElement[] pElements)
		{
			m_ePathTerminator = pPDFPathTerminator;
			// Only the constructor performs the clamping; a count of 0 returns before the array is
			// stored, so such a path has no elements.
			switch (pPathCount)
			{
			case 0:
				m_iPathCount = 0;
				return;
			case 1:
				m_iPathCount = 1;
				break;
			case 2:
				m_iPathCount = 2;
				break;
			default:
				m_iPathCount = 3;
				break;
			}
			m_oElements = pElements;
		}

		public PDFPath Clone()
		{
			// Each element is cloned through its own Clone, so transforming the copy does not move
			// the original's elements; the stored count is passed back through the constructor
			// unchanged.
			APDFPathElement[] array = null;
			if (m_oElements != null)
			{
				int num = m_oElements.Length;
				array = new APDFPathElement[num];
				for (int i = 0; i < num; i++)
				{
					array[i] = m_oElements[i].Clone();
				}
			}
			return new PDFPath(m_ePathTerminator, m_iPathCount, array);
		}

		/// <summary>
		/// Returns null here; every pattern branch in UpdateCommand and UpdateFillCommand runs only
		/// when an override returns a pattern.
		/// </summary>
		internal virtual APattern Pattern => null;

		/// <summary>
		/// Wraps the raw matrix array in a BBMatrix once and applies it to each element in place.
		/// </summary>
		public void Transform(float[] pMatrix)
		{
			if (m_oElements != null)
			{
				BBMatrix pMatrix2 = new BBMatrix(pMatrix);
				APDFPathElement[] oElements = m_oElements;
				foreach (APDFPathElement aPDFPathElement in oElements)
				{
					aPDFPathElement.Transform(pMatrix2);
				}
			}
		}

		/// <summary>
		/// Applies the matrix to each element in place; a path with no elements is left as it is.
		/// </summary>
		public void Transform(BBMatrix pMatrix)
		{
			if (m_oElements != null)
			{
				APDFPathElement[] oElements = m_oElements;
				foreach (APDFPathElement aPDFPathElement in oElements)
				{
					aPDFPathElement.Transform(pMatrix);
				}
			}
		}

		/// <summary>
		/// Starts the extremes at MaxValue and MinValue and lets each boundary element widen them,
		/// then turns min and max into a rectangle of origin and size. Example: points (2,3) and
		/// (6,9) give X 2, Y 3, width 4, height 6.
		/// </summary>
		public BBRectangleF GetBounds()
		{
			if (m_oElements != null)
			{
				float num = float.MaxValue;
				float num2 = float.MaxValue;
				float num3 = float.MinValue;
				float num4 = float.MinValue;
				foreach (APDFPathElement item in m_oBoundaryElements)
				{
					item.FindBoundingHelper(ref num, ref num2, ref num3, ref num4);
				}
				return new BBRectangleF(num, num2, num3 - num, num4 - num2);
			}
			// A path without elements reports the NotActuallyInfinite rectangle instead of a
			// computed one.
			return BBRectangleF.NotActuallyInfinite;
		}

		/// <summary>
		/// Same as GetBounds() but each element measures itself through the matrix, so the path
		/// stays untransformed.
		/// </summary>
		public BBRectangleF GetBounds(BBMatrix pMatrix)
		{
			if (m_oElements != null)
			{
				float num = float.MaxValue;
				float num2 = float.MaxValue;
				float num3 = float.MinValue;
				float num4 = float.MinValue;
				foreach (APDFPathElement item in m_oBoundaryElements)
				{
					item.FindBoundingHelper(pMatrix, ref num, ref num2, ref num3, ref num4);
				}
				return new BBRectangleF(num, num2, num3 - num, num4 - num2);
			}
			return BBRectangleF.NotActuallyInfinite;
		}

		/// <summary>
		/// Walks this path's straight segments and, for each one whose box padded by pSensitivity
		/// contains pPoint, asks pPath to intersect that segment with its own segments.
		/// pIntersection and pDistance carry the best hit so far and are only replaced by closer
		/// ones, so the caller seeds pDistance, for example with float.MaxValue. num and num2 track
		/// the current point, x and y the subpath start.
		/// </summary>
		internal void FindBestIntersection(BBPointF pPoint, PDFPath pPath, float pSensitivity, ref BBPointF pIntersection, ref float pDistance)
		{
			float num = 0f;
			float num2 = 0f;
			float x = 0f;
			float y = 0f;
			// Padding on both sides, added to each span of the segment box below.
			float num3 = pSensitivity * 2f;
			// Segments whose summed x and y extent does not exceed this are skipped when the
			// preference is on. Example: sensitivity 4 gives a limit of 0.2, so a segment spanning
			// 0.1 by 0.05 is ignored.
			float num4 = (APreferences.Keg.SnapIgnoreTinyLineSegments ? (pSensitivity / 20f) : 0f);
			APDFPathElement[] oElements = m_oElements;
			foreach (APDFPathElement aPDFPathElement in oElements)
			{
				switch (aPDFPathElement.Cmd)
				{
				case 109:
				{
					MoveToElement moveToElement = aPDFPathElement as MoveToElement;
					num = x = (aPDFPathElement as MoveToElement).X;
					y = num2 = moveToElement.Y;
					continue;
				}
				case 108:
				{
					LineToElement lineToElement = aPDFPathElement as LineToElement;
					float x2 = lineToElement.X;
					float y2 = lineToElement.Y;
					float num5 = Math.Abs(num - x2);
					float num6 = Math.Abs(num2 - y2);
					if (num5 + num6 > num4)
					{
						// Box corner lies pSensitivity left of and below the segment; num5 and
						// num6 then become spans plus twice the sensitivity. Example: segment
						// (0,0) to (10,0), sensitivity 2 gives the box from (-2,-2) with size 14
						// by 4.
						float num7 = Math.Min(num, x2) - pSensitivity;
						float num8 = Math.Min(num2, y2) - pSensitivity;
						num5 += num3;
						num6 += num3;
						if (pPoint.X >= num7 && pPoint.X <= num7 + num5 && pPoint.Y >= num8 && pPoint.Y <= num8 + num6)
						{
							pPath.FindBestIntersectionHelper(pPoint, new BBPointF(num, num2), new BBPointF(x2, y2), ref pIntersection, ref pDistance);
						}
					}
					num = x2;
					num2 = y2;
					continue;
				}
				// Curves are not tested for crossings; they only move the current point to their
				// end.
				case 99:
				{
					CurveToElement curveToElement = aPDFPathElement as CurveToElement;
					num = curveToElement.X3;
					num2 = curveToElement.Y3;
					continue;
				}
				case 118:
				{
					CurveToVElement curveToVElement = aPDFPathElement as CurveToVElement;
					num = curveToVElement.X3;
					num2 = curveToVElement.Y3;
					continue;
				}
				case 121:
				{
					CurveToYElement curveToYElement = aPDFPathElement as CurveToYElement;
					num = curveToYElement.X3;
					num2 = curveToYElement.Y3;
					continue;
				}
				// A close element breaks out to the shared code below, which tests the segment
				// from the subpath start back to the current point.
				case 104:
					break;
				default:
					continue;
				}
				BBPointF p = new BBPointF(x, y);
				BBPointF p2 = new BBPointF(num, num2);
				pPath.FindBestIntersectionHelper(pPoint, p, p2, ref pIntersection, ref pDistance);
			}
			// For closing terminators the implicit segment from the subpath start to the last
			// point is tested as well.
			switch (m_ePathTerminator)
			{
			case PDFPathTerminatorTypeEnu.StrokeClose:
			case PDFPathTerminatorTypeEnu.StrokeClosePattern:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
			{
				BBPointF pPoint2 = new BBPointF(x, y);
				BBPointF p3 = new BBPointF(num, num2);
				pPath.FindBestIntersectionHelper(pPoint, pPoint2, p3, ref pIntersection, ref pDistance);
				break;
			}
			}
		}

		/// <summary>
		/// Called on the other path: tests segment p1 to p2 against each of this path's straight
		/// segments, including closing ones, and keeps the crossing nearest pPoint by updating
		/// pIntersection and pDistance only when a hit is closer.
		/// </summary>
		private void FindBestIntersectionHelper(BBPointF pPoint, BBPointF p1, BBPointF p2, ref BBPointF pIntersection, ref float pDistance)
		{
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			APDFPathElement[] oElements = m_oElements;
			foreach (APDFPathElement aPDFPathElement in oElements)
			{
				switch (aPDFPathElement.Cmd)
				{
				case 109:
				{
					MoveToElement moveToElement = aPDFPathElement as MoveToElement;
					num = moveToElement.X;
					num2 = moveToElement.Y;
					num3 = num;
					num4 = num2;
					continue;
				}
				case 108:
				{
					LineToElement lineToElement = aPDFPathElement as LineToElement;
					float num5 = lineToElement.X;
					float num6 = lineToElement.Y;
					float num7 = num;
					float num8 = num2;
					BBPointF pt = new BBPointF(num7, num8);
					BBPointF pt2 = new BBPointF(num5, num6);
					// A segment with the same start and end as p1 and p2 is skipped, so when a
					// path is crossed with itself a segment is not reported as crossing itself.
					if (!GraphicUtil.ComparePoints(pt, p1) || !GraphicUtil.ComparePoints(pt2, p2))
					{
						if (GraphicUtil.LinesCross(pt, pt2, p1, p2, out var pIntersection2))
						{
							float num9 = GraphicUtil.LineLength(pPoint, pIntersection2);
							if (num9 < pDistance)
							{
								pIntersection = pIntersection2;
								pDistance = num9;
							}
						}
					}
					num = num5;
					num2 = num6;
					continue;
				}
				case 99:
				{
					CurveToElement curveToElement = aPDFPathElement as CurveToElement;
					num = curveToElement.X3;
					num2 = curveToElement.Y3;
					continue;
				}
				case 118:
				{
					CurveToVElement curveToVElement = aPDFPathElement as CurveToVElement;
					num = curveToVElement.X3;
					num2 = curveToVElement.Y3;
					continue;
				}
				case 121:
				{
					CurveToYElement curveToYElement = aPDFPathElement as CurveToYElement;
					num = curveToYElement.X3;
					num2 = curveToYElement.Y3;
					continue;
				}
				case 104:
					break;
				default:
					continue;
				}
				BBPointF pt3 = new BBPointF(num3, num4);
				BBPointF pt4 = new BBPointF(num, num2);
				if (!GraphicUtil.ComparePoints(pt3, p1) || !GraphicUtil.ComparePoints(pt4, p2))
				{
					if (GraphicUtil.LinesCross(pt3, pt4, p1, p2, out var pIntersection3))
					{
						float num10 = GraphicUtil.LineLength(pPoint, pIntersection3);
						if (num10 < pDistance)
						{
							pIntersection = pIntersection3;
							pDistance = num10;
						}
					}
				}
			}
			switch (m_ePathTerminator)
			{
			case PDFPathTerminatorTypeEnu.StrokeClose:
			case PDFPathTerminatorTypeEnu.StrokeClosePattern:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
			{
				BBPointF pt5 = new BBPointF(num3, num4);
				BBPointF pt6 = new BBPointF(num, num2);
				if (!GraphicUtil.ComparePoints(pt5, p1) || !GraphicUtil.ComparePoints(pt6, p2))
				{
					if (GraphicUtil.LinesCross(pt5, pt6, p1, p2, out var pIntersection4))
					{
						float num11 = GraphicUtil.LineLength(pPoint, pIntersection4);
						if (num11 < pDistance)
						{
							pIntersection = pIntersection4;
							pDistance = num11;
						}
					}
				}
				break;
			}
			}
		}

		/// <summary>
		/// Finds the snap target nearest pPoint within pSensitivity, tracking two candidates: an
		/// end-type point (flag, pSnapPoint2, num3) and a point on a line or curve (flag2,
		/// pSnapPoint3, num4). Both limits start at pSensitivity and only shrink. An end-type hit
		/// is returned in preference to a line hit, and once one is found later elements skip their
		/// line and curve tests. x and y are the current point, num and num2 the subpath start.
		/// </summary>
		internal bool TrySnapPoint(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out float pDistance)
		{
			pSnapPoint = BBPointF.Empty;
			pEndPoint = true;
			pDistance = float.MaxValue;
			float x = 0f;
			float y = 0f;
			float num = 0f;
			float num2 = 0f;
			BBPointF pSnapPoint2 = BBPointF.Empty;
			float num3 = pSensitivity;
			bool flag = false;
			BBPointF pSnapPoint3 = BBPointF.Empty;
			float num4 = pSensitivity;
			bool flag2 = false;
			APDFPathElement[] oElements = m_oElements;
			foreach (APDFPathElement aPDFPathElement in oElements)
			{
				int cmd = aPDFPathElement.Cmd;
				switch (cmd)
				{
				// Rectangle elements are not snapped to and do not move the current point.
				case 29285:
					continue;
				case 109:
				{
					MoveToElement moveToElement = aPDFPathElement as MoveToElement;
					x = moveToElement.X;
					y = moveToElement.Y;
					num = x;
					num2 = y;
					// End points are snapped to only without an angle constraint and with the
					// preference on; the point must lie in the square window of half-width
					// pSensitivity and then beat the best Euclidean distance. Example: pPoint
					// (10,10), sensitivity 2: the point (11,11.5) is inside the window at distance
					// about 1.80, so it becomes the candidate.
					if (pSnapAngle != PDFVectorDataSnapAngle.None || !APreferences.Keg.SnapToEndPoints || !(x > pPoint.X - pSensitivity) || !(x < pPoint.X + pSensitivity) || !(y > pPoint.Y - pSensitivity) || !(y < pPoint.Y + pSensitivity))
					{
						continue;
					}
					BBPointF bBPointF = new BBPointF(x, y);
					float num8 = GraphicUtil.LineLength(bBPointF, pPoint);
					if (!(num8 < num3))
					{
						continue;
					}
					flag = true;
					pSnapPoint2 = bBPointF;
					num3 = num8;
					continue;
				}
				case 108:
				{
					LineToElement lineToElement = aPDFPathElement as LineToElement;
					float num5 = lineToElement.X;
					float num6 = lineToElement.Y;
					float ax = x;
					float ay = y;
					x = num5;
					y = num6;
					if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && x > pPoint.X - pSensitivity && x < pPoint.X + pSensitivity && y > pPoint.Y - pSensitivity && y < pPoint.Y + pSensitivity)
					{
						BBPointF bBPointF2 = new BBPointF(x, y);
						float num9 = GraphicUtil.LineLength(bBPointF2, pPoint);
						if (num9 < num3)
						{
							flag = true;
							pSnapPoint2 = bBPointF2;
							num3 = num9;
						}
					}
					// Once any end-type candidate exists, line snapping is skipped for this and
					// every later element.
					if (flag)
					{
						continue;
					}
					BBPointF pLineA = new BBPointF(ax, ay);
					BBPointF bBPointF3 = new BBPointF(num5, num6);
					if (TrySnapPointOnLine(pPoint, pSnapAngle, pLineA, bBPointF3, pSensitivity, out var pSnapPoint4, out var pEndPoint2, out var pDistance2))
					{
						// Midpoint snaps come back marked as end points, so they compete with real
						// end points rather than with line hits.
						if (pEndPoint2)
						{
							if (pDistance2 < num3)
							{
								flag = true;
								num3 = pDistance2;
								pSnapPoint2 = pSnapPoint4;
							}
						}
						else if (pDistance2 < num4)
						{
							flag2 = true;
							num4 = pDistance2;
							pSnapPoint3 = pSnapPoint4;
						}
					}
					continue;
				}
				case 99:
				{
					CurveToElement curveToElement = aPDFPathElement as CurveToElement;
					float x2 = curveToElement.X1;
					float y2 = curveToElement.Y1;
					float x3 = curveToElement.X2;
					float y3 = curveToElement.Y2;
					float num7 = curveToElement.X3;
					float num10 = curveToElement.Y3;
					float num11 = x;
					float num12 = y;
					x = num7;
					y = num10;
					if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && x > pPoint.X - pSensitivity && x < pPoint.X + pSensitivity && y > pPoint.Y - pSensitivity && y < pPoint.Y + pSensitivity)
					{
						BBPointF bBPointF4 = new BBPointF(x, y);
						float num13 = GraphicUtil.LineLength(bBPointF4, pPoint);
						if (num13 < num3)
						{
							flag = true;
							pSnapPoint2 = bBPointF4;
							num3 = num13;
						}
					}
					// Curve snapping additionally needs the SnapToCurves preference.
					if (flag || !APreferences.Keg.SnapToCurves)
					{
						continue;
					}
					{
						BBPointF curveStart = new BBPointF(num11, num12);
						BBPointF c = new BBPointF(x2, y2);
						BBPointF d = new BBPointF(x3, y3);
						BBPointF curveEnd = new BBPointF(num7, num10);
						if (TrySnapPointOnCurve(pPoint, pSnapAngle, curveStart, c, d, curveEnd, pSensitivity, out var pSnapPoint5, out var pDistance3) && pDistance3 < num4)
						{
							flag2 = true;
							num4 = pDistance3;
							pSnapPoint3 = pSnapPoint5;
						}
						continue;
					}
				}
				case 118:
				{
					CurveToVElement curveToVElement = aPDFPathElement as CurveToVElement;
					float x4 = curveToVElement.X2;
					float y4 = curveToVElement.Y2;
					float num8 = curveToVElement.X3;
					float num13 = curveToVElement.Y3;
					float ax2 = x;
					float ay2 = y;
					x = num8;
					y = num13;
					if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && x > pPoint.X - pSensitivity && x < pPoint.X + pSensitivity && y > pPoint.Y - pSensitivity && y < pPoint.Y + pSensitivity)
					{
						BBPointF bBPointF5 = new BBPointF(x, y);
						float num14 = GraphicUtil.LineLength(bBPointF5, pPoint);
						if (num14 < num3)
						{
							flag = true;
							pSnapPoint2 = bBPointF5;
							num3 = num14;
						}
					}
					if (flag || !APreferences.Keg.SnapToCurves)
					{
						continue;
					}
					{
						BBPointF curveStart2 = new BBPointF(ax2, ay2);
						// For this curve kind the first control point is the current point,
						// matching how SaveToPDFGraphcisPath builds it.
						BBPointF c2 = new BBPointF(ax2, ay2);
						BBPointF d2 = new BBPointF(x4, y4);
						BBPointF curveEnd2 = new BBPointF(num8, num13);
						if (TrySnapPointOnCurve(pPoint, pSnapAngle, curveStart2, c2, d2, curveEnd2, pSensitivity, out var pSnapPoint6, out var pDistance4) && pDistance4 < num4)
						{
							flag2 = true;
							num4 = pDistance4;
							pSnapPoint3 = pSnapPoint6;
						}
						continue;
					}
				}
				case 121:
				{
					CurveToYElement curveToYElement = aPDFPathElement as CurveToYElement;
					float x5 = curveToYElement.X1;
					float y5 = curveToYElement.Y1;
					float num15 = curveToYElement.X3;
					float y6 = curveToYElement.Y3;
					float ax3 = x;
					float ay3 = y;
					x = num15;
					y = y6;
					if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToEndPoints && x > pPoint.X - pSensitivity && x < pPoint.X + pSensitivity && y > pPoint.Y - pSensitivity && y < pPoint.Y + pSensitivity)
					{
						BBPointF bBPointF6 = new BBPointF(x, y);
						float num16 = GraphicUtil.LineLength(bBPointF6, pPoint);
						if (num16 < num3)
						{
							flag = true;
							pSnapPoint2 = bBPointF6;
							num3 = num16;
						}
					}
					if (flag || !APreferences.Keg.SnapToCurves)
					{
						continue;
					}
					{
						BBPointF curveStart3 = new BBPointF(ax3, ay3);
						BBPointF c3 = new BBPointF(x5, y5);
						// For this curve kind the second control point equals the end point, again
						// matching SaveToPDFGraphcisPath.
						BBPointF d3 = new BBPointF(num15, y6);
						BBPointF curveEnd3 = new BBPointF(num15, y6);
						if (TrySnapPointOnCurve(pPoint, pSnapAngle, curveStart3, c3, d3, curveEnd3, pSensitivity, out var pSnapPoint7, out var pDistance5) && pDistance5 < num4)
						{
							flag2 = true;
							num4 = pDistance5;
							pSnapPoint3 = pSnapPoint7;
						}
						continue;
					}
				}
				case 104:
					break;
				default:
					continue;
				}
				// Close element: snaps to the segment from the subpath start back to the current
				// point, unless an end-type hit already exists.
				if (flag)
				{
					continue;
				}
				BBPointF bBPointF7 = new BBPointF(num, num2);
				BBPointF bBPointF8 = new BBPointF(x, y);
				if (TrySnapPointOnLine(pPoint, pSnapAngle, bBPointF7, bBPointF8, pSensitivity, out var pSnapPoint8, out var pEndPoint3, out var pDistance6))
				{
					if (pEndPoint3)
					{
						if (pDistance6 < num3)
						{
							flag = true;
							num3 = pDistance6;
							pSnapPoint2 = pSnapPoint8;
						}
					}
					else if (pDistance6 < num4)
					{
						flag2 = true;
						num4 = pDistance6;
						pSnapPoint3 = pSnapPoint8;
					}
				}
			}
			// Closing terminators add the same implicit closing segment after the last element.
			switch (m_ePathTerminator)
			{
			case PDFPathTerminatorTypeEnu.StrokeClose:
			case PDFPathTerminatorTypeEnu.StrokeClosePattern:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
			case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
				if (!flag)
				{
					BBPointF bBPointF9 = new BBPointF(num, num2);
					BBPointF bBPointF10 = new BBPointF(x, y);
					if (TrySnapPointOnLine(pPoint, pSnapAngle, bBPointF9, bBPointF10, pSensitivity, out var pSnapPoint9, out var pEndPoint4, out var pDistance7))
					{
						if (pEndPoint4)
						{
							if (pDistance7 < num3)
							{
								flag = true;
								num3 = pDistance7;
								pSnapPoint2 = pSnapPoint9;
							}
						}
						else if (pDistance7 < num4)
						{
							flag2 = true;
							num4 = pDistance7;
							pSnapPoint3 = pSnapPoint9;
						}
					}
				}
				break;
			}
			// End-type result wins over a line result even if the line result is nearer; if
			// neither was found the out values keep their Empty, true and MaxValue defaults.
			if (flag)
			{
				pSnapPoint = pSnapPoint2;
				pEndPoint = true;
				pDistance = num3;
				return true;
			}
			if (flag2)
			{
				pSnapPoint = pSnapPoint3;
				pEndPoint = false;
				pDistance = num4;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the parameter of the nearest point on the cubic curve p1 to p4 at low tolerance
		/// quality, with the angle constraint switched on whenever pSnapAngle is not None, then
		/// evaluates the curve at that parameter to get the snap point and its distance from
		/// pPoint.
		/// </summary>
		private bool TrySnapPointOnCurve(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4, float pSensitivity, out BBPointF pSnapPoint, out float pDistance)
		{
			pSnapPoint = BBPointF.Empty;
			pDistance = float.MaxValue;
			if (GraphicUtil.TryFindNearestPointOnBezier(p1, p2, p3, p4, pPoint, pSnapAngle, CurveToleranceQuality.Low, pSnapAngle != PDFVectorDataSnapAngle.None, pSensitivity, 1f, out var pBezierValue))
			{
				pSnapPoint = GraphicUtil.GetPointAndTangentOfCurve(p1, p2, p3, p4, pBezierValue, out var _);
				pDistance = GraphicUtil.LineLength(pPoint, pSnapPoint);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Projects pPoint onto the line through pLineA and pLineB, either perpendicularly when no
		/// angle is set or along a fixed ray when an angle is set, rejects results at or beyond
		/// pSensitivity or outside the segment, then returns the midpoint, marked as an end point,
		/// or the projected point, marked as a line point.
		/// </summary>
		private bool TrySnapPointOnLine(BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, BBPointF pLineA, BBPointF pLineB, float pSensitivity, out BBPointF pSnapPoint, out bool pEndPoint, out float pDistance)
		{
			pSnapPoint = BBPointF.Empty;
			pDistance = float.MaxValue;
			pEndPoint = false;
			float num;
			BBPointF normalOnLine;
			switch (pSnapAngle)
			{
			case PDFVectorDataSnapAngle.None:
			{
				// Distance from pPoint to the line through the two points, followed by the foot of
				// the perpendicular on that line.
				num = GraphicUtil.DistanceBetweenParallelLines(pPoint, pLineA, pLineB);
				if (num >= pSensitivity)
				{
					return false;
				}
				normalOnLine = GraphicUtil.GetNormalOnLine(pLineA, pLineB, pPoint);
				break;
			}
			case PDFVectorDataSnapAngle.Degree0:
			{
				// Angle snaps cast a ray from pPoint in a fixed direction, here +10 in x, and use
				// where it meets the segment's line as the snap point; the other angles use +y,
				// the +x+y diagonal and the -x+y diagonal.
				BBPointF pt = new BBPointF(pPoint.X + 10f, pPoint.Y);
				if (!GraphicUtil.LinesCross(pPoint, pt, pLineA, pLineB, false, out normalOnLine))
				{
					return false;
				}
				num = GraphicUtil.LineLength(pPoint, normalOnLine);
				if (num >= pSensitivity)
				{
					return false;
				}
				break;
			}
			case PDFVectorDataSnapAngle.Degree90:
			{
				BBPointF pt2 = new BBPointF(pPoint.X, pPoint.Y + 10f);
				if (!GraphicUtil.LinesCross(pPoint, pt2, pLineA, pLineB, false, out normalOnLine))
				{
					return false;
				}
				num = GraphicUtil.LineLength(pPoint, normalOnLine);
				if (num >= pSensitivity)
				{
					return false;
				}
				break;
			}
			case PDFVectorDataSnapAngle.Degree45:
			{
				BBPointF pt3 = new BBPointF(pPoint.X + 10f, pPoint.Y + 10f);
				if (!GraphicUtil.LinesCross(pPoint, pt3, pLineA, pLineB, false, out normalOnLine))
				{
					return false;
				}
				num = GraphicUtil.LineLength(pPoint, normalOnLine);
				if (num >= pSensitivity)
				{
					return false;
				}
				break;
			}
			case PDFVectorDataSnapAngle.DegreeMinus45:
			{
				BBPointF pt4 = new BBPointF(pPoint.X - 10f, pPoint.Y + 10f);
				if (!GraphicUtil.LinesCross(pPoint, pt4, pLineA, pLineB, false, out normalOnLine))
				{
					return false;
				}
				num = GraphicUtil.LineLength(pPoint, normalOnLine);
				if (num >= pSensitivity)
				{
					return false;
				}
				break;
			}
			default:
			{
				num = GraphicUtil.DistanceBetweenParallelLines(pPoint, pLineA, pLineB);
				if (num >= pSensitivity)
				{
					return false;
				}
				normalOnLine = GraphicUtil.GetNormalOnLine(pLineA, pLineB, pPoint);
				break;
			}
			}
			// The projected point lies on the segment only if it is no farther from the midpoint
			// than half the segment length. Example: A (0,0), B (10,0): a foot at (7,0) is 2 from
			// the midpoint (5,0), within 5, and kept; a foot at (12,0) is 7 away and rejected.
			BBPointF bBPointF = GraphicUtil.MidPoint(pLineA, pLineB);
			float num2 = GraphicUtil.LineLength(pLineA, bBPointF);
			float num3 = GraphicUtil.LineLength(normalOnLine, bBPointF);
			if (num3 <= num2)
			{
				// Midpoint snapping needs no angle constraint, the preference on, and the
				// projected point within pSensitivity of the midpoint; the reported distance is
				// then from pPoint to the midpoint.
				if (pSnapAngle == PDFVectorDataSnapAngle.None && APreferences.Keg.SnapToMidPoints && num3 < pSensitivity)
				{
					pSnapPoint = bBPointF;
					pEndPoint = true;
					pDistance = GraphicUtil.LineLength(pPoint, bBPointF);
					return true;
				}
				if (APreferences.Keg.SnapToLines)
				{
					pSnapPoint = normalOnLine;
					pEndPoint = false;
					pDistance = num;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stroke-only terminators, Noop and the winding fills all report Winding; every other
		/// terminator reports Alternate.
		/// </summary>
		public PDFFillMode PDFFillMode
		{
			get
			{
				switch (m_ePathTerminator)
				{
				case PDFPathTerminatorTypeEnu.Stroke:
				case PDFPathTerminatorTypeEnu.StrokeClose:
				case PDFPathTerminatorTypeEnu.StrokePattern:
				case PDFPathTerminatorTypeEnu.StrokeClosePattern:
				case PDFPathTerminatorTypeEnu.FillWinding:
				case PDFPathTerminatorTypeEnu.FillStrokeWinding:
				case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
				case PDFPathTerminatorTypeEnu.Noop:
					break;
				default:
					return PDFFillMode.Alternate;
				}
				return PDFFillMode.Winding;
			}
			// Only fill terminators are switched between their winding and alternate forms;
			// stroke-only and Noop terminators are left unchanged. Example: setting Alternate on
			// FillStrokeCloseWinding gives FillStrokeCloseAlternate.
			set
			{
				switch (value)
				{
				case PDFFillMode.Alternate:
					switch (m_ePathTerminator)
					{
					case PDFPathTerminatorTypeEnu.FillAlternate:
					case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
						break;
					case PDFPathTerminatorTypeEnu.FillWinding:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillAlternate;
						break;
					case PDFPathTerminatorTypeEnu.FillStrokeWinding:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeAlternate;
						break;
					case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate;
						break;
					}
					break;
				case PDFFillMode.Winding:
					switch (m_ePathTerminator)
					{
					case PDFPathTerminatorTypeEnu.FillAlternate:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillWinding;
						break;
					case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeWinding;
						break;
					case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
						m_ePathTerminator = PDFPathTerminatorTypeEnu.FillStrokeCloseWinding;
						break;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Builds the graphics path and copies this path's fill mode onto it only when asked to.
		/// </summary>
		internal IPDFGraphicsPath CreatePDFGraphicsPath(APDFGraphics pPDFGraphics, bool pApplyWinding)
		{
			IPDFGraphicsPath pDFGraphicsPath = CreatePDFGraphicsPath(pPDFGraphics);
			if (pApplyWinding)
			{
				pDFGraphicsPath.FillMode = PDFFillMode;
			}
			return pDFGraphicsPath;
		}

		internal IPDFGraphicsPath CreatePDFGraphicsPath(APDFGraphics pPDFGraphics)
		{
			IPDFGraphicsPath iPDFGraphicsPath = pPDFGraphics.CreateGraphicsPath();
			SaveToPDFGraphcisPath(iPDFGraphicsPath);
			return iPDFGraphicsPath;
		}

		/// <summary>
		/// Replays the elements into the graphics path, keeping the current point in num and num2
		/// and the subpath start in num3 and num4 so that closing returns to the start.
		/// </summary>
		public void SaveToPDFGraphcisPath(IPDFGraphicsPath pPDFGraphicsPath)
		{
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			if (m_oElements == null)
			{
				return;
			}
			APDFPathElement[] oElements = m_oElements;
			foreach (APDFPathElement aPDFPathElement in oElements)
			{
				switch (aPDFPathElement.Cmd)
				{
				case 109:
				{
					MoveToElement moveToElement2 = aPDFPathElement as MoveToElement;
					pPDFGraphicsPath.StartFigure();
					num = moveToElement2.X;
					num2 = moveToElement2.Y;
					num3 = num;
					num4 = num2;
					continue;
				}
				case 108:
				{
					LineToElement lineToElement = aPDFPathElement as LineToElement;
					float num5 = lineToElement.X;
					float y = lineToElement.Y;
					// A zero-length line gets its end y moved by a magnitude-scaled step from
					// Perturb so that the segment has non-zero length; the moved y also becomes
					// the current point.
					if (num5 == num && y == num2)
					{
						y += Perturb(y);
					}
					pPDFGraphicsPath.AddLine(num, num2, num5, y);
					num = num5;
					num2 = y;
					continue;
				}
				case 99:
				{
					CurveToElement curveToElement = aPDFPathElement as CurveToElement;
					float num5 = curveToElement.X3;
					float num6 = curveToElement.Y3;
					pPDFGraphicsPath.AddBezier(num, num2, curveToElement.X1, curveToElement.Y1, curveToElement.X2, curveToElement.Y2, num5, num6);
					num = num5;
					num2 = num6;
					continue;
				}
				case 118:
				{
					CurveToVElement curveToVElement = aPDFPathElement as CurveToVElement;
					float num5 = curveToVElement.X3;
					float num6 = curveToVElement.Y3;
					// The first control point is the current point for this curve kind.
					pPDFGraphicsPath.AddBezier(num, num2, num, num2, curveToVElement.X2, curveToVElement.Y2, num5, num6);
					num = num5;
					num2 = num6;
					continue;
				}
				case 121:
				{
					CurveToYElement curveToYElement = aPDFPathElement as CurveToYElement;
					float num5 = curveToYElement.X3;
					float num6 = curveToYElement.Y3;
					// The second control point is the end point for this curve kind.
					pPDFGraphicsPath.AddBezier(num, num2, curveToYElement.X1, curveToYElement.Y1, num5, num6, num5, num6);
					num = num5;
					num2 = num6;
					continue;
				}
				// Closing resets the current point to the subpath start, as the next segment
				// starts from there.
				case 104:
					pPDFGraphicsPath.CloseFigure();
					num = num3;
					num2 = num4;
					continue;
				case 29285:
					break;
				default:
					continue;
				}
				// A rectangle element becomes its own closed four-point figure, and its first
				// corner becomes the current point.
				BBPointF[] points = (aPDFPathElement as RectangleElement).Points;
				pPDFGraphicsPath.StartFigure();
				pPDFGraphicsPath.AddLine(points[0], points[1]);
				pPDFGraphicsPath.AddLine(points[1], points[2]);
				pPDFGraphicsPath.AddLine(points[2], points[3]);
				pPDFGraphicsPath.CloseFigure();
				num = points[0].X;
				num2 = points[0].Y;
			}
		}

		/// <summary>
		/// Fills pCommand with the command for painting this path and returns false only when a
		/// path with count 0 is dropped. Counts 1, 2 and 3 first try compact forms: a line, dot or
		/// rectangle for count 1, a zero-area rectangle for a back-and-forth fill for count 2, and
		/// a rectangle for a rectangular fill for count 3. Any case that breaks out falls through
		/// to a full graphics path.
		/// </summary>
		internal bool UpdateCommand(APDFGraphics pPDFGraphics, GCommand pCommand)
		{
			float num = 0f;
			float num2 = 0f;
			APattern aPattern = Pattern;
			switch (m_iPathCount)
			{
			case 0:
				// An empty Noop path still yields a Noop command, carrying an empty graphics path.
				if (m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop)
				{
					pCommand.CommandEnum = GCommandEnum.Noop;
					pCommand.CommandData[0] = pPDFGraphics.CreateGraphicsPath();
					return true;
				}
				pCommand.CommandEnum = GCommandEnum.DroppedCommand;
				pCommand.CommandData = null;
				return false;
			case 1:
			{
				APDFPathElement[] oElements = m_oElements;
				foreach (APDFPathElement aPDFPathElement in oElements)
				{
					int cmd = aPDFPathElement.Cmd;
					switch (cmd)
					{
					// A curve leaves the element loop immediately, so the path is emitted as a
					// full graphics path.
					case 99:
					case 118:
					case 121:
						break;
					case 104:
						continue;
					case 109:
					{
						MoveToElement moveToElement2 = aPDFPathElement as MoveToElement;
						num = moveToElement2.X;
						num2 = moveToElement2.Y;
						continue;
					}
					case 108:
					{
						LineToElement lineToElement = aPDFPathElement as LineToElement;
						float x = lineToElement.X;
						float y = lineToElement.Y;
						// Zero-length line: the end y is moved by 0.01% of y or by 0.001,
						// whichever is larger. Example: y 50 moves by 0.005; any y of 10 or below,
						// negatives included, moves by 0.001.
						bool flag = x == num && y == num2;
						if (flag)
						{
							y += Math.Max(y * 0.0001f, 0.001f);
						}
						// The first line element decides the command: stroke terminators give a
						// line or, for zero length, a dot from the current point to the line end.
						switch (m_ePathTerminator)
						{
						case PDFPathTerminatorTypeEnu.Stroke:
						case PDFPathTerminatorTypeEnu.StrokeClose:
						case PDFPathTerminatorTypeEnu.FillStrokeWinding:
						case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
						case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
						case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
						{
							pCommand.CommandEnum = (flag ? GCommandEnum.StrokeDot : GCommandEnum.StrokeLine);
							PDFPathStruct pDFPathStruct2 = default(PDFPathStruct);
							pDFPathStruct2.X1 = num;
							pDFPathStruct2.Y1 = num2;
							pDFPathStruct2.X2 = x;
							pDFPathStruct2.Y2 = y;
							pCommand.CommandData[0] = pDFPathStruct2;
							return true;
						}
						case PDFPathTerminatorTypeEnu.FillWinding:
						case PDFPathTerminatorTypeEnu.FillAlternate:
						{
							BBRectangleF bBRectangleF;
							// A filled vertical or horizontal line becomes a rectangle 0.01 thick;
							// a diagonal line breaks out to the full graphics path.
							if (num == x)
							{
								bBRectangleF = new BBRectangleF(num, Math.Min(num2, y), 0.01f, Math.Abs(y - num2));
							}
							else
							{
								if (num2 != y)
								{
									break;
								}
								bBRectangleF = new BBRectangleF(Math.Min(num, x), num2, Math.Abs(x - num), 0.01f);
							}
							if (aPattern != null)
							{
								pCommand.Reset(GCommandEnum.FillPatternRect, new object[2] { bBRectangleF, aPattern });
							}
							else
							{
								pCommand.ResetSimple(GCommandEnum.FillRect, bBRectangleF);
							}
							return true;
						}
						}
						break;
					}
					case 29285:
					{
						RectangleElement rectangleElement2 = aPDFPathElement as RectangleElement;
						// Only orthogonal rectangles get rectangle commands; others fall through
						// to the full graphics path.
						if (rectangleElement2.IsOrthogonal)
						{
							BBRectangleF bBRectangleF2 = rectangleElement2.RectangleOrthogonal;
							// Negative sizes are flipped so the origin is the minimum corner.
							// Example: X 10, Width -4 becomes X 6, Width 4.
							if (bBRectangleF2.Width < 0f)
							{
								bBRectangleF2.X += bBRectangleF2.Width;
								bBRectangleF2.Width *= -1f;
							}
							if (bBRectangleF2.Height < 0f)
							{
								bBRectangleF2.Y += bBRectangleF2.Height;
								bBRectangleF2.Height *= -1f;
							}
							if (aPattern != null)
							{
								pCommand.CommandData = new object[2] { bBRectangleF2, aPattern };
							}
							else
							{
								pCommand.CommandData[0] = bBRectangleF2;
							}
							switch (m_ePathTerminator)
							{
							// Patterned strokes leave the switch and are handled by widening in
							// the general path below.
							case PDFPathTerminatorTypeEnu.StrokePattern:
							case PDFPathTerminatorTypeEnu.StrokeClosePattern:
								break;
							case PDFPathTerminatorTypeEnu.Stroke:
							case PDFPathTerminatorTypeEnu.StrokeClose:
								pCommand.CommandEnum = GCommandEnum.StrokeRect;
								return true;
							case PDFPathTerminatorTypeEnu.FillWinding:
							case PDFPathTerminatorTypeEnu.FillAlternate:
								if (aPattern == null)
								{
									pCommand.CommandEnum = GCommandEnum.FillRect;
								}
								else
								{
									pCommand.CommandEnum = GCommandEnum.FillPatternRect;
								}
								return true;
							case PDFPathTerminatorTypeEnu.FillStrokeWinding:
							case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
							case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
							case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
								if (aPattern == null)
								{
									pCommand.CommandEnum = GCommandEnum.FillStrokeRect;
								}
								else
								{
									pCommand.CommandEnum = GCommandEnum.FillStrokePatternRect;
								}
								return true;
							case PDFPathTerminatorTypeEnu.Noop:
								pCommand.CommandEnum = GCommandEnum.NoopRect;
								return true;
							// Any other terminator keeps the data just set and leaves the command
							// kind as it was.
							default:
								return true;
							}
						}
						break;
					}
					default:
						continue;
					}
					break;
				}
				break;
			}
			case 2:
				// Three elements of the form move, line, line that return to the start trace one
				// segment there and back; a vertical or horizontal one is filled as a zero-width
				// or zero-height rectangle.
				if ((m_ePathTerminator == PDFPathTerminatorTypeEnu.FillWinding || m_ePathTerminator == PDFPathTerminatorTypeEnu.FillAlternate) && m_oElements.Length == 3 && m_oElements[0].Cmd == 109 && m_oElements[1].Cmd == 108 && m_oElements[2].Cmd == 108)
				{
					MoveToElement oElementA = m_oElements[0] as MoveToElement;
					LineToElement oElementMid = m_oElements[1] as LineToElement;
					LineToElement oElementB = m_oElements[2] as LineToElement;
					if (oElementA.X == oElementB.X && oElementA.Y == oElementB.Y)
					{
						BBRectangleF bBRectangleF4;
						if (oElementA.X == oElementMid.X)
						{
							bBRectangleF4 = new BBRectangleF(oElementA.X, Math.Min(oElementA.Y, oElementMid.Y), 0f, Math.Abs(oElementA.Y - oElementMid.Y));
						}
						else
						{
							if (oElementA.Y != oElementMid.Y)
							{
								break;
							}
							bBRectangleF4 = new BBRectangleF(Math.Min(oElementA.X, oElementMid.X), oElementA.Y, Math.Abs(oElementA.X - oElementMid.X), 0f);
						}
						if (aPattern != null)
						{
							pCommand.CommandData = new object[2] { bBRectangleF4, aPattern };
							pCommand.CommandEnum = GCommandEnum.FillPatternRect;
						}
						else
						{
							pCommand.CommandData[0] = bBRectangleF4;
							pCommand.CommandEnum = GCommandEnum.FillRect;
						}
						return true;
					}
				}
				break;
			case 3:
				// Corners 0 and 2 of a rectangular path are opposite, so their min and abs
				// differences give the rectangle. Example: corners (0,0) and (4,3) give X 0, Y 0,
				// width 4, height 3.
				if (m_ePathTerminator == PDFPathTerminatorTypeEnu.FillAlternate && IsComplexRectangle())
				{
					MoveToElement moveToElement = m_oElements[0] as MoveToElement;
					LineToElement lineToElement2 = m_oElements[2] as LineToElement;
					BBRectangleF bBRectangleF3 = new BBRectangleF(Math.Min(moveToElement.X, lineToElement2.X), Math.Min(moveToElement.Y, lineToElement2.Y), Math.Abs(moveToElement.X - lineToElement2.X), Math.Abs(moveToElement.Y - lineToElement2.Y));
					if (aPattern != null)
					{
						pCommand.CommandData = new object[2] { bBRectangleF3, aPattern };
						pCommand.CommandEnum = GCommandEnum.FillPatternRect;
					}
					else
					{
						pCommand.CommandData[0] = bBRectangleF3;
						pCommand.CommandEnum = GCommandEnum.FillRect;
					}
					return true;
				}
				if (m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop && IsComplexRectangle())
				{
					MoveToElement moveToElement2 = m_oElements[0] as MoveToElement;
					LineToElement lineToElement2 = m_oElements[2] as LineToElement;
					pCommand.CommandData[0] = new BBRectangleF(Math.Min(moveToElement2.X, lineToElement2.X), Math.Min(moveToElement2.Y, lineToElement2.Y), Math.Abs(moveToElement2.X - lineToElement2.X), Math.Abs(moveToElement2.Y - lineToElement2.Y));
					pCommand.CommandEnum = GCommandEnum.NoopRect;
					return true;
				}
				break;
			}
			// General case: the graphics path keeps a reference to this path, and closing
			// terminators close the figure before painting.
			IPDFGraphicsPath iPDFGraphicsPath = CreatePDFGraphicsPath(pPDFGraphics);
			iPDFGraphicsPath.PDFPath = this;
			switch (m_ePathTerminator)
			{
			case PDFPathTerminatorTypeEnu.Stroke:
				pCommand.CommandEnum = GCommandEnum.Stroke;
				pCommand.CommandData[0] = iPDFGraphicsPath;
				break;
			case PDFPathTerminatorTypeEnu.StrokeClose:
				iPDFGraphicsPath.CloseFigure();
				pCommand.CommandEnum = GCommandEnum.Stroke;
				pCommand.CommandData[0] = iPDFGraphicsPath;
				break;
			case PDFPathTerminatorTypeEnu.StrokePattern:
				// Patterned strokes are widened into an outline and then filled; only the closing
				// variant asks for degenerate paths to be drawn.
				pPDFGraphics.WidenPath(iPDFGraphicsPath, pDrawDegenratePath: false);
				UpdateFillCommand(pCommand, iPDFGraphicsPath);
				break;
			case PDFPathTerminatorTypeEnu.StrokeClosePattern:
				iPDFGraphicsPath.CloseFigure();
				pPDFGraphics.WidenPath(iPDFGraphicsPath, pDrawDegenratePath: true);
				UpdateFillCommand(pCommand, iPDFGraphicsPath);
				break;
			case PDFPathTerminatorTypeEnu.FillWinding:
				iPDFGraphicsPath.FillMode = PDFFillMode.Winding;
				UpdateFillCommand(pCommand, iPDFGraphicsPath);
				break;
			case PDFPathTerminatorTypeEnu.FillAlternate:
				iPDFGraphicsPath.FillMode = PDFFillMode.Alternate;
				UpdateFillCommand(pCommand, iPDFGraphicsPath);
				break;
			case PDFPathTerminatorTypeEnu.FillStrokeWinding:
				iPDFGraphicsPath.FillMode = PDFFillMode.Winding;
				UpdateFillCommand(pCommand, iPDFGraphicsPath, pStroke: true);
				break;
			case PDFPathTerminatorTypeEnu.FillStrokeAlternate:
				iPDFGraphicsPath.FillMode = PDFFillMode.Alternate;
				UpdateFillCommand(pCommand, iPDFGraphicsPath, pStroke: true);
				break;
			case PDFPathTerminatorTypeEnu.FillStrokeCloseWinding:
				iPDFGraphicsPath.CloseFigure();
				iPDFGraphicsPath.FillMode = PDFFillMode.Winding;
				UpdateFillCommand(pCommand, iPDFGraphicsPath, pStroke: true);
				break;
			case PDFPathTerminatorTypeEnu.FillStrokeCloseAlternate:
				iPDFGraphicsPath.CloseFigure();
				iPDFGraphicsPath.FillMode = PDFFillMode.Alternate;
				UpdateFillCommand(pCommand, iPDFGraphicsPath, pStroke: true);
				break;
			case PDFPathTerminatorTypeEnu.Noop:
				pCommand.CommandEnum = GCommandEnum.Noop;
				pCommand.CommandData[0] = iPDFGraphicsPath;
				break;
			}
			return true;
		}

		/// <summary>
		/// Returns a y step that grows by a factor of ten per magnitude band. Example: |y| 500
		/// gives 0.01, 50000 gives 1; 100 and below gives 0.001.
		/// </summary>
		private float Perturb(float pBaseY)
		{
			pBaseY = Math.Abs(pBaseY);
			if (pBaseY > 100000f)
			{
				return 10f;
			}
			if (pBaseY > 10000f)
			{
				return 1f;
			}
			if (pBaseY > 1000f)
			{
				return 0.1f;
			}
			if (pBaseY > 100f)
			{
				return 0.01f;
			}
			return 0.001f;
		}

		/// <summary>
		/// With a pattern, paths of more than two points get a pattern command whose data is the
		/// path and the pattern, and smaller ones are dropped; without a pattern the path goes in
		/// the first data slot of a plain fill or fill-and-stroke command.
		/// </summary>
		private void UpdateFillCommand(GCommand pCommand, IPDFGraphicsPath pGraphicsPath, bool pStroke = false)
		{
			APattern aPattern = Pattern;
			if (aPattern != null)
			{
				if (pGraphicsPath.PointCount > 2)
				{
					if (pStroke)
					{
						pCommand.CommandEnum = GCommandEnum.FillStrokePattern;
					}
					else
					{
						pCommand.CommandEnum = GCommandEnum.FillPattern;
					}
					pCommand.CommandData = new object[2] { pGraphicsPath, aPattern };
				}
				else
				{
					pCommand.CommandEnum = GCommandEnum.DroppedCommand;
				}
			}
			else
			{
				if (pStroke)
				{
					pCommand.CommandEnum = GCommandEnum.FillStroke;
				}
				else
				{
					pCommand.CommandEnum = GCommandEnum.Fill;
				}
				pCommand.CommandData[0] = pGraphicsPath;
			}
		}

		/// <summary>
		/// Counts elements, not points; a path without elements reports 0.
		/// </summary>
		public int CommandCount => m_oElements?.Length ?? 0;

		/// <summary>
		/// Collects the points of all elements in order, rectangles contributing their corners;
		/// each point pairs with one entry of PathTypes, so the two must change together.
		/// </summary>
		public BBPointF[] PathPoints
		{
			get
			{
				List<BBPointF> list = new List<BBPointF>();
				if (m_iPathCount > 0)
				{
					APDFPathElement aPDFPathElement = m_oElements[0];
					BBPointF bBPointF = BBPointF.Empty;
					if (aPDFPathElement is MoveToElement)
					{
						bBPointF = (aPDFPathElement as MoveToElement).Point;
					}
					else if (aPDFPathElement is LineToElement)
					{
						bBPointF = (aPDFPathElement as LineToElement).Point;
					}
					else if (aPDFPathElement is CurveToElement)
					{
						bBPointF = (aPDFPathElement as CurveToElement).GetPoints()[0];
					}
					else if (aPDFPathElement is CurveToVElement)
					{
						bBPointF = (aPDFPathElement as CurveToVElement).GetPoints(bBPointF)[0];
					}
					else if (aPDFPathElement is CurveToYElement)
					{
						bBPointF = (aPDFPathElement as CurveToYElement).GetPoints()[0];
					}
					else if (aPDFPathElement is RectangleElement)
					{
						bBPointF = (aPDFPathElement as RectangleElement).Points[0];
					}
					APDFPathElement[] oElements = m_oElements;
					foreach (APDFPathElement aPDFPathElement2 in oElements)
					{
						if (aPDFPathElement2 is MoveToElement)
						{
							list.Add(bBPointF = (aPDFPathElement2 as MoveToElement).Point);
						}
						else if (aPDFPathElement2 is LineToElement)
						{
							list.Add((aPDFPathElement2 as LineToElement).Point);
						}
						else if (aPDFPathElement2 is CurveToElement)
						{
							list.AddRange((aPDFPathElement2 as CurveToElement).GetPoints());
						}
						else if (aPDFPathElement2 is CurveToVElement)
						{
							// This curve kind needs the preceding point, taken from the last point
							// already collected.
							list.AddRange((aPDFPathElement2 as CurveToVElement).GetPoints(list[list.Count - 1]));
						}
						else if (aPDFPathElement2 is CurveToYElement)
						{
							list.AddRange((aPDFPathElement2 as CurveToYElement).GetPoints());
						}
						else if (aPDFPathElement2 is RectangleElement)
						{
							list.AddRange((aPDFPathElement2 as RectangleElement).Points);
						}
					}
				}
				return list.ToArray();
			}
		}

		/// <summary>
		/// Builds one type byte per point in PathPoints: 0 for a start, 1 for a line, 3 for each
		/// curve point, and for rectangles 0, 1, 1 and 129, the last being a line with the 0x80
		/// flag set.
		/// </summary>
		public byte[] PathTypes
		{
			get
			{
				List<byte> list = new List<byte>();
				if (m_iPathCount > 0)
				{
					APDFPathElement[] oElements = m_oElements;
					foreach (APDFPathElement aPDFPathElement in oElements)
					{
						if (aPDFPathElement is MoveToElement)
						{
							list.Add(0);
						}
						else if (aPDFPathElement is LineToElement)
						{
							list.Add(1);
						}
						else if (aPDFPathElement is CurveToElement)
						{
							list.Add(3);
							list.Add(3);
							list.Add(3);
						}
						else if (aPDFPathElement is CurveToVElement)
						{
							list.Add(3);
							list.Add(3);
							list.Add(3);
						}
						else if (aPDFPathElement is CurveToYElement)
						{
							list.Add(3);
							list.Add(3);
							list.Add(3);
						}
						else if (aPDFPathElement is RectangleElement)
						{
							list.Add(0);
							list.Add(1);
							list.Add(1);
							list.Add(129);
						}
						else if (aPDFPathElement is CloseFigureElement)
						{
							// A close element adds no point; it sets the 0x80 flag on the type of
							// the preceding point.
							list[list.Count - 1] |= 0x80;
						}
					}
				}
				return list.ToArray();
			}
		}

		public bool HasCurve
		{
			get
			{
				if (m_oElements != null)
				{
					APDFPathElement[] oElements = m_oElements;
					foreach (APDFPathElement aPDFPathElement in oElements)
					{
						if (aPDFPathElement.IsCurve)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Transforms the elements in place first, so the matrix is applied even when there are no
		/// curves. Then each curve is replaced by the elements its own Flatten returns, starting
		/// from the previous element's last point, and the count is set to 3.
		/// </summary>
		public void Flatten(BBMatrix pMatrix, CurveToleranceQuality pQuality)
		{
			Transform(pMatrix);
			if (!HasCurve)
			{
				return;
			}
			BBPointF startPoint = BBPointF.Empty;
			List<APDFPathElement> list = new List<APDFPathElement>();
			if (m_oElements != null)
			{
				for (int i = 0; i < m_oElements.Length; i++)
				{
					APDFPathElement aPDFPathElement = m_oElements[i];
					if (aPDFPathElement.IsCurve)
					{
						List<APDFPathElement> collection = aPDFPathElement.Flatten(startPoint, pQuality);
						list.AddRange(collection);
						int index = collection.Count - 1;
						// The last produced element supplies the start point for the next curve.
						aPDFPathElement = collection[index];
						m_iPathCount = 3;
					}
					else
					{
						list.Add(aPDFPathElement);
					}
					startPoint = aPDFPathElement.LastPoint;
				}
			}
			m_oElements = list.ToArray();
		}

		/// <summary>
		/// Simplification is delegated to a SegmentCollection built over this path.
		/// </summary>
		internal bool Simplify(BBMatrix pMatrix)
		{
			SegmentCollection segmentCollection = new SegmentCollection(this);
			return segmentCollection.Simplify(pMatrix);
		}

		/// <summary>
		/// Rectangles expand into several parse items; every other element yields one.
		/// </summary>
		internal List<ParseCommandItem> BuildParseCommandItemList()
		{
			List<ParseCommandItem> list = new List<ParseCommandItem>();
			APDFPathElement[] oElements = m_oElements;
			foreach (APDFPathElement aPDFPathElement in oElements)
			{
				if (aPDFPathElement is RectangleElement)
				{
					list.AddRange((aPDFPathElement as RectangleElement).CreateParseCommandItemArr());
				}
				else
				{
					list.Add(aPDFPathElement.CreateParseCommandItem());
				}
			}
			return list;
		}

		/// <summary>
		/// Replaces the array as given; m_iPathCount is left as it was.
		/// </summary>
		internal void UpdateElements(APDFPathElement[] pathElements)
		{
			m_oElements = pathElements;
		}

		/// <summary>
		/// True for a lone rectangle element, or a rectangle followed by a move; GetBounds skips
		/// such a trailing move, so bounds still equal the rectangle.
		/// </summary>
		public bool IsRecangle
		{
			get
			{
				switch (m_oElements.Length)
				{
				case 1:
					return m_oElements[0].Cmd == 29285;
				case 2:
					return m_oElements[0].Cmd == 29285 && m_oElements[1].Cmd == 109;
				default:
					return false;
				}
			}
		}

		/// <summary>
		/// Matches a move plus three lines closed by a close element or by a line back to the
		/// start, or a move plus four lines back to the start and then a close, and then asks
		/// BBMath.IsRecangle whether the four corners form a rectangle.
		/// </summary>
		public bool IsComplexRectangle()
		{
			switch (m_oElements.Length)
			{
			case 5:
				if (m_oElements[0].Cmd == 109 && m_oElements[1].Cmd == 108 && m_oElements[2].Cmd == 108 && m_oElements[3].Cmd == 108)
				{
					MoveToElement moveToElement = m_oElements[0] as MoveToElement;
					LineToElement lineToElement2 = m_oElements[1] as LineToElement;
					LineToElement lineToElement3 = m_oElements[2] as LineToElement;
					LineToElement lineToElement4 = m_oElements[3] as LineToElement;
					if (m_oElements[4].Cmd == 104 || (m_oElements[4].Cmd == 108 && moveToElement.X == (m_oElements[4] as LineToElement).X && moveToElement.Y == (m_oElements[4] as LineToElement).Y))
					{
						return BBMath.IsRecangle(moveToElement.X, moveToElement.Y, lineToElement2.X, lineToElement2.Y, lineToElement3.X, lineToElement3.Y, lineToElement4.X, lineToElement4.Y);
					}
				}
				return false;
			case 6:
				if (m_oElements[0].Cmd == 109 && m_oElements[1].Cmd == 108 && m_oElements[2].Cmd == 108 && m_oElements[3].Cmd == 108 && m_oElements[4].Cmd == 108 && m_oElements[5].Cmd == 104)
				{
					MoveToElement moveToElement = m_oElements[0] as MoveToElement;
					LineToElement lineToElement2 = m_oElements[1] as LineToElement;
					LineToElement lineToElement3 = m_oElements[2] as LineToElement;
					LineToElement lineToElement4 = m_oElements[3] as LineToElement;
					if (moveToElement.X == (m_oElements[4] as LineToElement).X && moveToElement.Y == (m_oElements[4] as LineToElement).Y)
					{
						return BBMath.IsRecangle(moveToElement.X, moveToElement.Y, lineToElement2.X, lineToElement2.Y, lineToElement3.X, lineToElement3.Y, lineToElement4.X, lineToElement4.Y);
					}
				}
				return false;
			default:
				return false;
			}
		}

		/// <summary>
		/// When both paths are simple rectangles, this path's rectangle becomes the overlap of the
		/// two bounds; an empty overlap leaves the path unchanged and returns false.
		/// </summary>
		internal bool IntersectRect(PDFPath pIntersectPath)
		{
			if (IsRecangle && pIntersectPath.IsRecangle)
			{
				BBRectangleF bBRectangleF = GetBounds();
				BBRectangleF rect = pIntersectPath.GetBounds();
				bBRectangleF.Intersect(rect);
				if (!bBRectangleF.IsEmpty)
				{
					m_oElements[0] = new RectangleElement(bBRectangleF);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces a rectangular Noop path with a single rectangle element built from opposite
		/// corners 0 and 2, and sets the count to 1 to match.
		/// </summary>
		internal void TrySimplifyRect()
		{
			if (m_iPathCount == 3 && m_ePathTerminator == PDFPathTerminatorTypeEnu.Noop && IsComplexRectangle())
			{
				MoveToElement moveToElement = m_oElements[0] as MoveToElement;
				LineToElement lineToElement2 = m_oElements[2] as LineToElement;
				BBRectangleF pRect = new BBRectangleF(Math.Min(moveToElement.X, lineToElement2.X), Math.Min(moveToElement.Y, lineToElement2.Y), Math.Abs(moveToElement.X - lineToElement2.X), Math.Abs(moveToElement.Y - lineToElement2.Y));
				m_oElements = new APDFPathElement[1]
				{
					new RectangleElement(pRect)
				};
				m_iPathCount = 1;
			}
		}
	}
}
