/*
 * Represents a path-painting or clipping operator whose path can be cut by redaction areas and a
 * clip rectangle before it is written out again. The constructor keeps the path only when its
 * transformed bounds hit the include region, or always when no region is given. Redact then drops
 * the item or cuts its path with Polygon or Polyline clipping. For fill-and-stroke operators it
 * instead replaces the item's slot in the command list with a fill item followed by a stroke item.
 * BuildNewCommand ends each change by turning the cut path back into sub commands.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Util.Clipping;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemPath : ParseCommandItemShape
	{
		/// <summary>
		/// Null when the path missed the include region or was removed whole by Redact, and every
		/// later step checks it before use.
		/// </summary>
		private PDFPath m_oPath;
		/// <summary>
		/// Set only when an include region was given and hit; without a region it stays null, and
		/// BuildNewClipPath then does nothing.
		/// </summary>
		private BBMatrix m_oMatrix;
		
		public PDFPath Path
		{
			get { return m_oPath; }
		}

		public BBMatrix Matrix
		{
			get
			{
				return m_oMatrix;
			}
		}

		/// <summary>
		/// The bounding box is computed from the path under pCM, so all later tests against
		/// redaction areas and the clip rectangle use those bounds.
		/// </summary>
		public ParseCommandItemPath(int pCmd, PDFPath pPath, BBMatrix pCM, IHitTester pIncludeRegion)
			: base(pCmd, pPath.GetBounds(pCM))
		{
			m_oPath = null;

			if (pIncludeRegion != null)
			{
				if (pIncludeRegion.HitTest(m_oBBox))
				{
					m_oPath = pPath;
					m_oMatrix = pCM.Clone();
				}
			}
			else
			{
				m_oPath = pPath;
			}
		}

		internal bool IsClip
		{
			get { return (m_iCmd == (int)OperatorEnum.W || m_iCmd == (int)OperatorEnum.WSTAR); }
		}

		/// <summary>
		/// True for a single re, a pair where either command is re, or a start by m or l followed
		/// only by l segments: four commands, five ending in l or h, or six ending in h. Any other
		/// count gives false.
		/// </summary>
		internal bool IsRectangleLike
		{
			get
			{
				switch (m_oSubCmds.Count)
				{
				case 1:
					return m_oSubCmds[0].Command == (int)OperatorEnum.re;
				case 2:
					return ((m_oSubCmds[0].Command == (int)OperatorEnum.re) || (m_oSubCmds[1].Command == (int)OperatorEnum.re));
				case 4:
					if ((m_oSubCmds[0].Command == (int)OperatorEnum.m || m_oSubCmds[0].Command == (int)OperatorEnum.l) &&
																		(m_oSubCmds[1].Command == (int)OperatorEnum.l) &&
																		(m_oSubCmds[2].Command == (int)OperatorEnum.l) &&
																		(m_oSubCmds[3].Command == (int)OperatorEnum.l))
						return true;
					return false;
				case 5:
					if ((m_oSubCmds[0].Command == (int)OperatorEnum.m || m_oSubCmds[0].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[1].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[2].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[3].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[4].Command == (int)OperatorEnum.l || (m_oSubCmds[4].Command == (int)OperatorEnum.h)))
						return true;
					return false;
				case 6:
					if ((m_oSubCmds[0].Command == (int)OperatorEnum.m || m_oSubCmds[0].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[1].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[2].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[3].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[4].Command == (int)OperatorEnum.l) &&
																	(m_oSubCmds[5].Command == (int)OperatorEnum.h))
						return true;
					return false;
				default:
					return false;
				}
			}
		}

		internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, BBRectangleF pClipRect)
		{
			// An area that fully covers the box ends the method at once; otherwise bNeedsRedaction
			// notes whether any area at least overlaps it.
			bool bNeedsRedaction = false;
			bool bNeedsClip = false;

			if (pRedactList != null)
			{
				foreach (RedactItem oRedactItem in pRedactList)
				{
					if (oRedactItem.Contains(m_oBBox))
					{
						m_oPath = null;

						// Fully covered: a clip operator gets the tiny clip path only when the
						// area asks for clip drops, n is left as it is, and every other operator
						// is marked droppable.
						switch (m_iCmd)
						{
							case (int)OperatorEnum.W:
							case (int)OperatorEnum.WSTAR:
								if (oRedactItem.ProcessClipDrop)
									BuildNewClipPath(pClipRect);
								break;
							case (int)OperatorEnum.n:
								break;
							default:
								m_bDroppable = true;
								break;
						}
						return;
					}

					if (!bNeedsRedaction)
						bNeedsRedaction = oRedactItem.IntersectsWith(m_oBBox);
				}
			}

			// An empty clip rectangle skips clip handling, so only redaction applies.
			if (!pClipRect.IsEmpty)
			{
				bNeedsClip = pClipRect.IntersectsWith(m_oBBox);

				if (!bNeedsClip)
				{
					// Wholly outside the clip rectangle: the same rules as full cover, except that
					// a clip operator always gets the tiny clip path.
					m_oPath = null;

					switch (m_iCmd)
					{
						case (int)OperatorEnum.W:
						case (int)OperatorEnum.WSTAR:
							BuildNewClipPath(pClipRect);
							break;
						case (int)OperatorEnum.n:
							break;
						default:
							m_bDroppable = true;
							break;
					}

					return;
				}
				else if (pClipRect.Contains(m_oBBox))
				{
					// Wholly inside the clip rectangle, so only a redaction cut can be needed.
					if (!bNeedsRedaction)
						return;
					bNeedsClip = false;
				}
			}
			
			if (m_oPath != null)
			{
				if (bNeedsRedaction)
				{
					// Each overlapping area is cut in turn. Once b, B, b* or B* is split, m_iCmd
					// holds the fill operator, so later areas in the list take the fill case and
					// cut only this item's path.
					foreach (RedactItem oRedactItem in pRedactList)
					{
						if (oRedactItem.IntersectsWith(m_oBBox))
						{
							switch (m_iCmd)
							{
								case (int)OperatorEnum.n:
									return;
								// Fill-and-stroke operators are split because the fill is cut as a
								// polygon and the stroke as a polyline; the fill item comes first
								// in the inserted pair, matching the PDF rule that fill is painted
								// before stroke.
								case (int)OperatorEnum.b:
									pCmdList[pCmdIndex] = AMinusBSplitCommand((int)OperatorEnum.f, (int)OperatorEnum.s, oRedactItem.PolygonClip);
									break;
								case (int)OperatorEnum.B:
									pCmdList[pCmdIndex] = AMinusBSplitCommand((int)OperatorEnum.F, (int)OperatorEnum.S, oRedactItem.PolygonClip);
									break;
								case (int)OperatorEnum.BSTAR:
								case (int)OperatorEnum.bSTAR:
									pCmdList[pCmdIndex] = AMinusBSplitCommand((int)OperatorEnum.fSTAR, (int)OperatorEnum.s, oRedactItem.PolygonClip);
									break;
								case (int)OperatorEnum.F:
								case (int)OperatorEnum.f:
								case (int)OperatorEnum.fSTAR:
								case (int)OperatorEnum.W:
								case (int)OperatorEnum.WSTAR:
									// A filled region or clip area loses the redaction polygon by
									// AMinusB clipping of the path under m_oMatrix.
									m_oPath = Polygon.Clip(m_oPath, m_oMatrix, oRedactItem.PolygonClip, PolygonClipModeEnu.AMinusB);
									break;
								case (int)OperatorEnum.S:
								case (int)OperatorEnum.s:
									// Strokes are cut as lines rather than areas, with subtraction
									// mode.
									m_oPath = Polyline.Clip(m_oPath, m_oMatrix, oRedactItem.PolygonClip, PolylineClipModeEnu.Subtraction);
									break;
							}
						}
					}
				}

				if (bNeedsClip && m_oPath != null)
				{
					switch (m_iCmd)
					{
						case (int)OperatorEnum.n:
							return;
						case (int)OperatorEnum.WSTAR:
						case (int)OperatorEnum.W:
							// A clip path keeps only its part inside the rectangle. A null result
							// drops the item, and an empty one becomes the tiny clip path; both
							// return before BuildNewCommand runs.
							m_oPath = Polygon.Clip(m_oPath, m_oMatrix, Polygon.FromRectangle(pClipRect), PolygonClipModeEnu.Intersection);

							if (m_oPath == null)
							{
								m_bDroppable = true;
								return;
							}
							else if (m_oPath.CommandCount == 0)
							{
								BuildNewClipPath(pClipRect);
								return;
							}
							break;
						case (int)OperatorEnum.b:
							pCmdList[pCmdIndex] = IntersectionSplitCommand((int)OperatorEnum.f, (int)OperatorEnum.s, pClipRect);
							break;
						case (int)OperatorEnum.B:
							pCmdList[pCmdIndex] = IntersectionSplitCommand((int)OperatorEnum.F, (int)OperatorEnum.S, pClipRect);
							break;
						case (int)OperatorEnum.BSTAR:
						case (int)OperatorEnum.bSTAR:
							pCmdList[pCmdIndex] = IntersectionSplitCommand((int)OperatorEnum.fSTAR, (int)OperatorEnum.s, pClipRect);
							break;
						case (int)OperatorEnum.F:
						case (int)OperatorEnum.f:
						case (int)OperatorEnum.fSTAR:
							m_oPath = Polygon.Clip(m_oPath, m_oMatrix, Polygon.FromRectangle(pClipRect), PolygonClipModeEnu.Intersection);
							break;
						case (int)OperatorEnum.S:
						case (int)OperatorEnum.s:
							m_oPath = Polyline.Clip(m_oPath, m_oMatrix, Polygon.FromRectangle(pClipRect), PolylineClipModeEnu.Intersection);
							break;
					}
				}

				// If neither a cut nor a clip was needed, the original sub commands stay in place.
				if (bNeedsRedaction || bNeedsClip)
					BuildNewCommand();
			}
		}

		/// <summary>
		/// Splits a fill-and-stroke item against the clip rectangle: a clipped clone of the path
		/// goes into a new stroke item, and this item becomes the fill with its own path
		/// intersected as a polygon. Example: B gives this item as F followed by a new S item, and
		/// a null stroke clip leaves only the fill item. The new item is built with no include
		/// region, so its matrix stays null.
		/// </summary>
		private ParseCommandItemInsertCmds IntersectionSplitCommand(int pFillCmd, int pStrokeCmd, BBRectangleF pClipRect)
		{
			if (m_oPath != null)
			{
				PDFPath oNewPath = Polyline.Clip(m_oPath.Clone(), m_oMatrix, Polygon.FromRectangle(pClipRect), PolylineClipModeEnu.Intersection);

				if (oNewPath != null)
				{
					ParseCommandItemPath oAdditionalCmd = new ParseCommandItemPath(pStrokeCmd, oNewPath, m_oMatrix, null);
					// The stroke item is finished here because Redact calls BuildNewCommand only
					// on this item.
					oAdditionalCmd.BuildNewCommand();

					m_oPath = Polygon.Clip(m_oPath, m_oMatrix, Polygon.FromRectangle(pClipRect), PolygonClipModeEnu.Intersection);
					m_iCmd = pFillCmd;

					return new ParseCommandItemInsertCmds(new ParseCommandItem[]{ this, oAdditionalCmd });
				}
			}

			m_oPath = Polygon.Clip(m_oPath, m_oMatrix, Polygon.FromRectangle(pClipRect), PolygonClipModeEnu.Intersection);
			m_iCmd = pFillCmd;
			return new ParseCommandItemInsertCmds(new ParseCommandItem[] { this});
		}

		/// <summary>
		/// Same split as IntersectionSplitCommand but subtracting a redaction polygon; when the
		/// stroke clip yields null, only the fill remains.
		/// </summary>
		private ParseCommandItemInsertCmds AMinusBSplitCommand(int pFillCmd, int pStrokeCmd, Polygon pPolygon)
		{
			PDFPath oNewPath = Polyline.Clip(m_oPath.Clone(), m_oMatrix, pPolygon, PolylineClipModeEnu.Subtraction);
			if (oNewPath == null)
			{
				m_oPath = Polygon.Clip(m_oPath, m_oMatrix, pPolygon, PolygonClipModeEnu.AMinusB);
				m_iCmd = pFillCmd;
				return new ParseCommandItemInsertCmds(new ParseCommandItem[] { this });
			}

			ParseCommandItemPath oAdditionalCmd = new ParseCommandItemPath(pStrokeCmd, oNewPath, m_oMatrix, null);
			oAdditionalCmd.BuildNewCommand();

			m_oPath = Polygon.Clip(m_oPath, m_oMatrix, pPolygon, PolygonClipModeEnu.AMinusB);
			m_iCmd = pFillCmd;

			return new ParseCommandItemInsertCmds(new ParseCommandItem[] { this, oAdditionalCmd });
		}

		/// <summary>
		/// Replaces the sub commands with a closed triangle whose other two corners lie 0.001 left
		/// of and below the clip rectangle's location. The triangle is mapped by the inverse of
		/// m_oMatrix into the path's own space, so the clip keeps only a near-zero area.
		/// </summary>
		private void BuildNewClipPath(BBRectangleF pClipRect)
		{
			if (m_oMatrix == null)
				return;

			m_oSubCmds.Clear();

			BBMatrix oInvertM = m_oMatrix;
			oInvertM.Invert();

			BBPointF[] aPoints = new BBPointF[] { pClipRect.Location, new BBPointF(pClipRect.Location.X - 0.001f, pClipRect.Location.Y), new BBPointF(pClipRect.Location.X, pClipRect.Location.Y - 0.001f) };
			oInvertM.TransformPoints(aPoints);

			m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.m, PDFUtil.PDFNumtoStr(aPoints[0].X), PDFUtil.PDFNumtoStr(aPoints[0].Y) ));
			m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.l, PDFUtil.PDFNumtoStr(aPoints[1].X), PDFUtil.PDFNumtoStr(aPoints[1].Y)));
			m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.l, PDFUtil.PDFNumtoStr(aPoints[2].X), PDFUtil.PDFNumtoStr(aPoints[2].Y)));
			m_oSubCmds.Add(new ParseCommandItem((int)OperatorEnum.h));
		}

		internal void BuildNewCommand()
		{
			// A droppable item, or a path cut to null or to no commands, is dropped rather than
			// written empty.
			if (m_bDroppable || m_oPath == null || m_oPath.CommandCount == 0)
			{
				Droppable = true;
				return;
			}

			// Nonzero-winding fill and clip operators become their even-odd forms and s becomes S,
			// so the rebuilt path uses the even-odd rule and is stroked without an added closing
			// segment.
			switch (m_iCmd)
			{
				case (int)OperatorEnum.b:
					m_iCmd = (int)OperatorEnum.bSTAR;
					break;
				case (int)OperatorEnum.B:
					m_iCmd = (int)OperatorEnum.BSTAR;
					break;
				case (int)OperatorEnum.F:
				case (int)OperatorEnum.f:
					m_iCmd = (int)OperatorEnum.fSTAR;
					break;
				case (int)OperatorEnum.W:
					m_iCmd = (int)OperatorEnum.WSTAR;
					break;
				case (int)OperatorEnum.s:
					m_iCmd = (int)OperatorEnum.S;
					break;
			}
			List<ParseCommandItem> oTempList = m_oPath.BuildParseCommandItemList();
			//insert list into original parseCommandItemPath
			AddSubCmdList(oTempList);
		}
	}
}
