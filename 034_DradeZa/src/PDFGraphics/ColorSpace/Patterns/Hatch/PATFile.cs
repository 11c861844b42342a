/*
 * Reads hatch-pattern definition files and turns each pattern into line segments. Load splits a
 * file into blocks that each begin with a '*' header line, and Parse reads a block into a name, a
 * description and PATLine families of angle, origin, offsets and dash lengths. BuildHatchPattern
 * sizes a repeating cell with FindPatternRectangle, steps each family both ways by the offset from
 * CalculateOffsets, and lets ProcessLine walk the dashes; segments touching the cell are scaled to
 * unit size and added to a HatchPattern. Draw uses the same walk to stroke lines on a graphics
 * object.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

using Mirilix.Core.Graphics;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
	public class PATFile
	{
		/// <summary>
		/// One family of parallel dashed lines: angle in degrees, origin, offsets between copies,
		/// then dash lengths where a value of zero or more is drawn and a negative value is a gap.
		/// </summary>
		private class PATLine
		{
			private float m_fAngle;
			private float m_fXOrigin;
			private float m_fYOrigin;
			private float m_fXOffset;
			private float m_fYOffset;
			private float[] m_fDashPattern;

			/// <summary>
			/// Needs at least five values, or indexing throws; the rest become the dash pattern,
			/// e.g. {45, 0, 0, 0, 0.125, 0.25, -0.125} gives dashes {0.25, -0.125}.
			/// </summary>
			public PATLine(float[] pData)
			{
				m_fAngle = pData[0];
				m_fXOrigin = pData[1];
				m_fYOrigin = pData[2];
				m_fXOffset = pData[3];
				m_fYOffset = pData[4];

				m_fDashPattern = null;

				int nSize = pData.Length;
				if (nSize > 5)
				{
					int nNewSize = nSize - 5;
					m_fDashPattern = new float[nNewSize];
					for (int i = 0; i < nNewSize; i++)
					{
						m_fDashPattern[i] = pData[i + 5];
					}
				}
				else
				{
					// Simple hatch pattern with a line for each increment
					// This is the easiest case and simplifies other code
					m_fDashPattern = new float[1];
					// A single dash of 1 makes ProcessLine draw a continuous line in unit steps.
					m_fDashPattern[0] = 1f;
				}
			}

			public float Angle
			{
				get { return m_fAngle; }
			}

			public float XOrigin
			{
				get { return m_fXOrigin; }
			}

			public float YOrigin
			{
				get { return m_fYOrigin; }
			}

			public float XOffset
			{
				get { return m_fXOffset; }
			}

			public float YOffset
			{
				get { return m_fYOffset; }
			}

			public float[] DashPattern
			{
				get { return m_fDashPattern; }
			}
		}

		private string m_sName;
		private string m_sDescription;
		private List<PATLine> m_oLines;

		/// <summary>
		/// Returns one PATFile per '*' block in file order. Comment and empty lines are dropped
		/// before grouping, and a block whose parse throws is left out silently, so one bad pattern
		/// does not stop the rest.
		/// </summary>
		static public List<PATFile> Load(string pFileName)
		{
			using (System.IO.Stream oFileStream = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false).OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Open, Mirilix.Core.Utilities.IO.BBFileAccess.Read, Mirilix.Core.Utilities.IO.BBFileShare.Read))
			{
				System.IO.StreamReader oReader = new System.IO.StreamReader(oFileStream);
				List<PATFile> oFileDef = new List<PATFile>();

				StringBuilder sbData = new StringBuilder();

				while (!oReader.EndOfStream)
				{
					string sLine = oReader.ReadLine();
					if (sLine.StartsWith(";") || sLine == string.Empty) continue;
					if (!string.IsNullOrEmpty(sLine) && sLine.StartsWith("*"))
					{
						// Lines before the first header form a block too; Parse rejects it for
						// lacking a header, so it is dropped.
						if (sbData.Length > 0)
						{
							try
							{
								oFileDef.Add(new PATFile(sbData.ToString()));
							}
							catch { }
						}
						// Clearing before appending keeps the '*' line first in the new block,
						// which Parse requires.
						sbData.Length = 0;
					}
					sbData.AppendLine(sLine);
				}

				// The last block has no later header to close it, so it is parsed here.
				if (sbData.Length > 0)
				{
					try
					{
						oFileDef.Add(new PATFile(sbData.ToString()));
					}
					catch { }
				}

				return oFileDef;
			}
		}

		private PATFile(string pData)
		{
			m_sName = null;
			m_sDescription = null;
			m_oLines = new List<PATLine>();

			Parse(pData);
		}

		public string Name
		{
			get { return m_sName; }
		}

		public string Description
		{
			get { return m_sDescription; }
		}

		/// <summary>
		/// Returns null for an empty cell; hatchName only decides the cell doubling in
		/// FindPatternRectangle.
		/// </summary>
		public HatchPattern BuildHatchPattern(string hatchName)
		{
			BBRectangleF bbox = FindPatternRectangle(hatchName);
			if (bbox.Height < 0)
			{
				bbox.Height = -bbox.Height;
			}
			if (bbox.Width < 0)
			{
				bbox.Width = -bbox.Width;
			}
			// FindPatternRectangle returns BBRectangleF.Empty when either extent stays zero, and
			// no pattern is built from that.
			if (bbox.IsEmpty)
			{
				return null;
			}

			HatchPattern oHatch = new HatchPattern(m_sName, m_sDescription);
			oHatch.HatchSize = HatchPattern.HatchSizeEnu.HalfInch;
			oHatch.LineWidth = .5f;

			//The scale factors are calculated here to make the points in the
			//rectangle of 0,0, 1,1 (height, width) for use by the HatchPattern
			//class
			float width = bbox.Width;
			float height = bbox.Height;
			// These map cell points to 0..1 per axis, e.g. a 0.5 by 0.25 cell gives scaleX 2 and
			// scaleY 4.
			float scaleX = 1f/width;
			float scaleY = 1f/height;
			// The longer side scales to 1 and the shorter to its fraction of it, e.g. 0.5 by 0.25
			// gives SetScale(1, 0.5); a square cell leaves the scale as it was.
			if (width < height)
			{
				oHatch.SetScale(width*scaleY, 1f);
			}
			else if (width > height)
			{
				oHatch.SetScale(1f, height*scaleX);
			}

			foreach (PATLine oPATLine in m_oLines)
			{
				double fAngleRadians = 0.01745329251994329576923690768489 * oPATLine.Angle;
				double nSin = Math.Sin(fAngleRadians);
				double nCos = Math.Cos(fAngleRadians);
				
				float fXOffset, fYOffset;
				CalculateOffsets(oPATLine, out fXOffset, out fYOffset);

				float xOffset = 0f;
				float yOffset = 0f;
				// A fixed count of copies ends the loop even for a tiny or zero offset; with zero
				// offset all copies coincide and AddHatchLine keeps just one.
				const int kMaxDashes = 100; // some pathalogical cases can be bound to produce an infinite number of dashes in a small space.
				for (int i=0; i < kMaxDashes; ++i)
				{
					ProcessLine(oPATLine, bbox, nSin, nCos, oPATLine.XOrigin, oPATLine.YOrigin, xOffset, yOffset,
							   delegate(BBPointF pPoint1, BBPointF pPoint2)
							   {
								   if (Intersects(bbox, pPoint1, pPoint2))
								   {
									   AddHatchLine(oHatch, pPoint1, pPoint2, scaleX, scaleY);
								   }
							   });
					xOffset += fXOffset;
					yOffset += fYOffset;
				}

				// Second pass goes the negative way; copy zero is processed again and its repeats
				// are dropped by AddHatchLine.
				xOffset = 0f;
				yOffset = 0f;
				for (int i=0; i < kMaxDashes; ++i)
				{
					ProcessLine(oPATLine, bbox, nSin, nCos, oPATLine.XOrigin, oPATLine.YOrigin, xOffset, yOffset,
								delegate(BBPointF pPoint1, BBPointF pPoint2)
								{
									if (Intersects(bbox, pPoint1, pPoint2))
									{
										AddHatchLine(oHatch, pPoint1, pPoint2, scaleX, scaleY);
									}
								}
						);
					xOffset -= fXOffset;
					yOffset -= fYOffset;
				}
			}

			return oHatch;
		}

		/// <summary>
		/// Scales both points into the unit cell, snaps values within 0.0001 of zero to 0, and
		/// skips a segment already present in either direction; the scan makes each add linear in
		/// the pattern size.
		/// </summary>
		private void AddHatchLine(HatchPattern pHatch, BBPointF pPoint1, BBPointF pPoint2, float pScaleX, float pScaleY)
		{
			float p1x = pPoint1.X*pScaleX;
			float p1y = pPoint1.Y*pScaleY;

			// Snapping stops trigonometric residue such as -1e-7 from leaving a point just off the
			// zero edge.
			if (Math.Abs(p1x) < 0.0001f)
			{
				p1x = 0;
			}

			if (Math.Abs(p1y) < 0.0001f)
			{
				p1y = 0;
			}

			float p2x = pPoint2.X*pScaleX;
			float p2y = pPoint2.Y*pScaleY;

			if (Math.Abs(p2x) < 0.0001f)
			{
				p2x = 0;
			}

			if (Math.Abs(p2y) < 0.0001f)
			{
				p2y = 0;
			}

			BBPointF pt1 = new BBPointF(p1x, p1y);
			BBPointF pt2 = new BBPointF(p2x, p2y);

			foreach (HatchPattern.HatchElement iElement in pHatch)
			{
				HatchPattern.HatchLine pElement = iElement as HatchPattern.HatchLine;
				if (pElement != null && 
					(GraphicUtil.ComparePoints(pElement.Start, pt1) && GraphicUtil.ComparePoints(pElement.End, pt2) ||
					 GraphicUtil.ComparePoints(pElement.End, pt1) && GraphicUtil.ComparePoints(pElement.Start, pt2)))
				{
					return;// Line has already been added and we are drawing on top of it
				}
			}

			pHatch.AddLine(pt1, pt2);
		}

		/// <summary>
		/// True if either endpoint lies in the rectangle grown by 0.001, or the segment crosses any
		/// of its four edges; the margin lets segments lying on an edge count.
		/// </summary>
		private bool Intersects(BBRectangleF pRectangle, BBPointF pPoint1, BBPointF pPoint2)
		{
			BBRectangleF oRectNew = pRectangle;
			oRectNew.Inflate(.001f, .001f);
			
			if (oRectNew.Contains(pPoint1))
				return true;

			if (oRectNew.Contains(pPoint2))
				return true;

			if (GraphicUtil.LinesCross(
				new BBPointF(oRectNew.X, oRectNew.Y),
				new BBPointF(oRectNew.X, oRectNew.Y + oRectNew.Height),
				pPoint1, pPoint2))
			{
				return true;
			}

			if (GraphicUtil.LinesCross(
				new BBPointF(oRectNew.X, oRectNew.Y),
				new BBPointF(oRectNew.X + oRectNew.Width, oRectNew.Y),
				pPoint1, pPoint2))
			{
				return true;
			}

			if (GraphicUtil.LinesCross(
				new BBPointF(oRectNew.X + oRectNew.Width, oRectNew.Y),
				new BBPointF(oRectNew.X + oRectNew.Width, oRectNew.Y+oRectNew.Height),
				pPoint1, pPoint2))
			{
				return true;
			}

			if (GraphicUtil.LinesCross(
				new BBPointF(oRectNew.X, oRectNew.Y+oRectNew.Height),
				new BBPointF(oRectNew.X+oRectNew.Width, oRectNew.Y+oRectNew.Height),
				pPoint1, pPoint2))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Takes the cell size as the largest per-family extent on each axis, each found from dash
		/// length and offsets according to the angle.
		/// </summary>
		public BBRectangleF FindPatternRectangle(string hatchName)
		{
			float fMaxX = 0f;
			float fMaxY = 0f;

			for (int i =0; i < m_oLines.Count; ++i)
			{
				PATLine oLine = m_oLines[i];

				// Only one wrap is applied, so -30 becomes 330 but 720 becomes 360, which falls to
				// the default case.
				float angle = oLine.Angle;
				if (angle < 0)
					angle += 360;
				else if (angle > 360)
					angle -= 360;

				if (oLine.DashPattern == null)
					continue;

				// Full repeat length with gaps counted by size, e.g. {0.25, -0.125} gives 0.375.
				float dashLength = 0;
				foreach (float f in oLine.DashPattern)
				{
					dashLength += Math.Abs(f);
				}

				float xOffset = oLine.XOffset;
				float yOffset = oLine.YOffset;

				// The cast truncates, so 0.9 counts as 0 and 45.5 goes to the default case.
				switch ((int)angle)
				{
					case 0:
					case 180:
						// Finds the first n from 1 to 9 where n dash lengths span a whole number
						// of x shifts, so the cell repeats both dash and shift. E.g. dashLength
						// 0.375, xOffset 0.125: n=1 gives 3, width 0.375, height 3*|yOffset|. If
						// no n fits, this family adds nothing.
						if (xOffset != 0)
						{
							for (int nIndex =1; nIndex < 10; ++nIndex)
							{
								float fPos = dashLength*nIndex/xOffset;
								int nPos = (int) fPos;
								if (Math.Abs(fPos - nPos) < .001f)
								{
									float fNewX = Math.Abs(fPos*xOffset);
									float fNewY = Math.Abs(fPos*yOffset);

									IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
									break;
								}
							}
						}
						else
						{
							// Without a shift, the cell is one dash cycle long and one spacing
							// across.
							float fNewX = dashLength;
							float fNewY = Math.Abs(yOffset);

							IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
						}
						break;
					case 90:
					case 270:
						if (xOffset != 0)
						{
							for (int nIndex =1; nIndex < 10; ++nIndex)
							{
								float fPos = dashLength*nIndex/xOffset;
								int nPos = (int) fPos;
								if (Math.Abs(fPos - nPos) < .001f)
								{
									float fNewX = Math.Abs(fPos*yOffset);
									float fNewY = Math.Abs(fPos*xOffset);

									IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
									break;
								}
							}
						}
						else
						{
							float fNewX = Math.Abs(yOffset);
							float fNewY = dashLength;

							IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
						}
						break;
					default:
						// Extent is where the spacing meets each axis, e.g. 45 degrees with
						// yOffset 0.125 gives about 0.177 both ways.
						if (yOffset != 0)
						{
							double nYAngle = 0.01745329251994329576923690768489 * angle;
							float fNewX = Math.Abs((float)(yOffset / Math.Sin(nYAngle)));
							float fNewY = Math.Abs((float)(yOffset / Math.Cos(nYAngle)));
							IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
						}
						else
						{
							// This length figure is true for angles of 45 and 225.
							float fNewX = dashLength / (float) Math.Sqrt(2);
							float fNewY = dashLength / (float) Math.Sqrt(2);
							IncreaseRectangle(ref fMaxX, ref fMaxY, fNewX, fNewY);
						}
						break;
				}
			}

            // These four exact, case-sensitive names get a cell twice as large on both axes.
            bool bUseDouble = (hatchName == "DOLMIT" || hatchName == "HEX" || hatchName == "STARS" ||
                               hatchName == "AR-HBONE");

            if (fMaxX != 0 && fMaxY != 0)
			{
                if (bUseDouble)
                {
                    return new BBRectangleF(0, 0, fMaxX * 2, fMaxY * 2);
                }

                return new BBRectangleF(0, 0, fMaxX, fMaxY);
			}
			
			return BBRectangleF.Empty;
		}

		/// <summary>
		/// Each extent keeps its own maximum, so width and height may come from different families.
		/// </summary>
		private static void IncreaseRectangle(ref float width, ref float height, float newWidth, float newHeight)
		{
			if (newWidth > width)
			{
				width = newWidth;
			}

			if (newHeight > height)
			{
				height = newHeight;
			}
		}

		/// <summary>
		/// Turns offsets given along and across the line into an x/y step between copies. The
		/// along-line shift is XOffset rotated by the angle; when it is zero the step is YOffset
		/// along the normal, e.g. angle 0 with offsets (0, 0.125) gives about (0, 0.125). Otherwise
		/// GraphicUtil.GetNormalFromLine combines both, with YOffset's sign flipped for a negative
		/// XOffset.
		/// </summary>
		private void CalculateOffsets(PATLine pLine, out float pXOffset, out float pYOffset)
		{
			double nAngleRadians = 0.01745329251994329576923690768489 * pLine.Angle;
			double nAngleNormalRadians = 0.01745329251994329576923690768489 * (pLine.Angle+90);
			double nSin = Math.Sin(nAngleRadians);
			double nCos = Math.Cos(nAngleRadians);
			double nSinNormal = Math.Sin(nAngleNormalRadians);
			double nCosNormal = Math.Cos(nAngleNormalRadians);

			pXOffset = (float) (nCos * pLine.XOffset);
			pYOffset = (float) (nSin * pLine.XOffset);

			if (pXOffset == 0 && pYOffset == 0)
			{
				pXOffset = (float) (nCosNormal * pLine.YOffset);
				pYOffset = (float) (nSinNormal * pLine.YOffset);
				return;
			}

			float fSign = pLine.XOffset < 0 ? -1 : 1;
			BBPointF oPt = GraphicUtil.GetNormalFromLine(new BBPointF(pXOffset, pYOffset), new BBPointF(0, 0), fSign*pLine.YOffset);
			pXOffset = oPt.X;
			pYOffset = oPt.Y;
		}

		/// <summary>
		/// Same walk as BuildHatchPattern, but with no clipping or duplicate check, so strokes may
		/// reach past pRectangle, which only decides when ProcessLine stops.
		/// </summary>
		public void Draw(APDFGraphics pGraphics, BBRectangleF pRectangle, float pLineWidth)
		{
			PDFGraphicsTypes.IPDFPen graphicPen = pGraphics.CreatePen(BBColor.Gray, pLineWidth);

			foreach (PATLine oPATLine in m_oLines)
			{
				double fAngleRadians = 0.01745329251994329576923690768489 * oPATLine.Angle;
				double nSin = Math.Sin(fAngleRadians);
				double nCos = Math.Cos(fAngleRadians);
				
				float fXOffset, fYOffset;
				CalculateOffsets(oPATLine, out fXOffset, out fYOffset);

				float xOffset = 0f;
				float yOffset = 0f;
				const int kMaxDashes = 100; //fix up for patalogical cases
				for (int i=0; i < kMaxDashes; ++i)
				{
					ProcessLine(oPATLine, pRectangle, nSin, nCos, oPATLine.XOrigin, oPATLine.YOrigin, xOffset, yOffset,
							   delegate(BBPointF pPoint1, BBPointF pPoint2)
							   {
								   pGraphics.DrawLine(graphicPen, pPoint1, pPoint2);
							   });
					xOffset += fXOffset;
					yOffset += fYOffset;
				}

				xOffset = 0f;
				yOffset = 0f;
				for (int i=0; i < kMaxDashes; ++i)
				{
					ProcessLine(oPATLine, pRectangle, nSin, nCos, oPATLine.XOrigin, oPATLine.YOrigin, xOffset, yOffset,
								delegate(BBPointF pPoint1, BBPointF pPoint2)
								{
									pGraphics.DrawLine(graphicPen, pPoint1, pPoint2);
								}
						);
					xOffset -= fXOffset;
					yOffset -= fYOffset;
				}
			}

			graphicPen.Dispose();
		}

		/// <summary>
		/// Receives each drawn dash as its start and end point.
		/// </summary>
		private delegate void LineHandler(BBPointF pPoint1, BBPointF pPoint2);

		/// <summary>
		/// Walks one copy from origin plus offset, first forward through the dashes and then
		/// backward in reverse order, calling pLineHandler for each entry of zero or more; each way
		/// repeats whole cycles until it passes the edge it moves toward.
		/// </summary>
		private void ProcessLine(PATLine pLine, BBRectangleF pRectangle, double pSin, double pCos, float pOriginX, float pOriginY, float pOffsetX, float pOffsetY, LineHandler pLineHandler)
		{
			if (pLine.DashPattern != null)
			{
				float fX = pOriginX + pOffsetX;
				float fY = pOriginY + pOffsetY;

				bool bDone = true;
				do
				{
					for (int i = 0; i < pLine.DashPattern.Length; ++i)
					{
						float fDashPattern = pLine.DashPattern[i];
						float fOffsetX = (float) (pCos*Math.Abs(fDashPattern));
						float fOffsetY = (float) (pSin*Math.Abs(fDashPattern));
						float fNewX = fX + fOffsetX;
						float fNewY = fY + fOffsetY;

						if (fDashPattern >= 0)
						{
							pLineHandler(new BBPointF(fX, fY),
								new BBPointF(fNewX, fNewY));
						}
						fX = fNewX;
						fY = fNewY;
					}

					//Check to see if out of range
					if (((pCos > 0 && fX > pRectangle.Right) ||
						(pCos < 0 && fX < pRectangle.Left)) ||
						(pSin > 0 && fY > pRectangle.Bottom)
						)
					{
						// Tested only after a full cycle, so the last one overshoots: angle 0,
						// dashes {0.25, -0.125}, rectangle 0..0.375 ends cycles at 0.375 (kept)
						// then 0.75 (stop).
						bDone = true;
					}
					else
					{
						bDone = false;
					}

				} while (!bDone && !(pSin < 0 && fY < pRectangle.Top));

				// Restarts at the same point and subtracts steps, taking entries last to first, so
				// the dash sequence continues behind the origin.
				fX = pOriginX + pOffsetX;
				fY = pOriginY + pOffsetY;

				do
				{
					for (int i = pLine.DashPattern.Length - 1; i >= 0; --i)
					{
						float fDashPattern = pLine.DashPattern[i];
						float fOffsetX = (float) (pCos*Math.Abs(fDashPattern));
						float fOffsetY = (float) (pSin*Math.Abs(fDashPattern));
						float fNewX = fX - fOffsetX;
						float fNewY = fY - fOffsetY;

						if (fDashPattern >= 0)
						{
							pLineHandler(new BBPointF(fX, fY),
								new BBPointF(fNewX, fNewY));
						}
						fX = fNewX;
						fY = fNewY;
					}

					//Check to see if out of range
					if (((pCos > 0 && fX < pRectangle.Left) ||
						(pCos < 0 && fX > pRectangle.Right)) ||
						(pSin < 0 && fY > pRectangle.Bottom)
						)
					{
						bDone = true;
					}
					else
					{
						bDone = false;
					}

				} while (!bDone && !(pSin > 0 && fY < pRectangle.Top));
			}
		}

		/// <summary>
		/// The first non-comment line must start with '*' and gives name and description; each
		/// later line becomes a PATLine, and a following line with fewer than five fields is
		/// appended to it as a continuation.
		/// </summary>
		private void Parse(string pData)
		{
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream(PDFUtil.StrToByte(pData)))
			{
				System.IO.StreamReader oReader = new System.IO.StreamReader(ms);

				while (!oReader.EndOfStream)
				{
					string sLine = oReader.ReadLine();

					if (string.IsNullOrEmpty(sLine))
						throw new Exception("Invalid PAT File");

					if (sLine.StartsWith("*"))
					{
						sLine = sLine.Substring(1);

						// Empty fields are removed, so '*,text' makes text the name; any commas in
						// the description cut it short.
						string[] aNameDescription =
							sLine.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

						m_sName = aNameDescription[0].Trim();
						if (aNameDescription.Length > 1)
						{
							m_sDescription = aNameDescription[1].Trim();
						}

						break;
					}
					else if (sLine.StartsWith(";"))
						continue;
					else
						throw new Exception("Invalid PAT File, Missing Header");
				}

				string sBuf = null;
				string[] aChars = null;

				// sBuf holds a read-ahead line, so the loop goes on at end of stream while one is
				// pending.
				while (!oReader.EndOfStream || sBuf != null)
				{
					string sLine = (sBuf != null) ? sBuf : oReader.ReadLine();
					
					// 0x1A is the end-of-file control character; a trailing one is trimmed.
					if (sLine.EndsWith(new String((char)0x1A, 1)))
					{
						// This fixes an issue where (why) the control character is at the end
						// of the last line of some pattern files
						sLine = sLine.Substring(0, sLine.Length - 1);
					}

					if (sLine.StartsWith(";"))
						continue;

					if (sLine.Length == 1 && sLine[0] == (char) 26)
					{
						// We found the terminating control character
						return;
					}

					string[] aChars1 = null;
					// Reuses the read-ahead line's split so it is not split twice.
					if (aChars != null)
						aChars1 = aChars;
					else
						aChars1 = sLine.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

					int nSize = aChars1.Length;

					if (nSize < 5)
						throw new Exception("Invalid PAT File, Not Enough Line Data");

					sBuf = oReader.ReadLine();

					for (; !oReader.EndOfStream && sBuf.StartsWith(";"); sBuf = oReader.ReadLine())
					{
						// Skip over comments
					}

					if (sBuf != null)
					{
						if (sBuf.EndsWith(new String((char)0x1A, 1)))
						{
							// This fixes an issue where (why) the control character is at the end
							// of the line
							sBuf = sBuf.Substring(0, sBuf.Length - 1);
						}

						aChars = sBuf.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
						// E.g. '45,0,0,0,0.125' then '0.25,-0.125' merge into seven values; the
						// read-ahead is cleared so the next line is read fresh.
						if (aChars.Length < 5)
						{
							// Need to concatenate the lines unfortunately
							string[] aNewChars1 = new string[nSize + aChars.Length];
							for (int i = 0; i < nSize; ++i)
							{
								aNewChars1[i] = aChars1[i];
							}
							for (int i = 0; i < aChars.Length; ++i)
							{
								aNewChars1[i + nSize] = aChars[i];
							}
							aChars1 = aNewChars1;
							nSize = aChars1.Length;

							sBuf = null;
							aChars = null;
						}
					}

					nSize = aChars1.Length;
					if (aChars1.Length < 5)
						throw new Exception("Invalid PAT File, Not Enough Line Data");

					float[] aData = new float[nSize];

					for (int i = 0; i < nSize; ++i)
					{
						// The numbers are parsed with a decimal point whatever the current
						// culture.
						aData[i] = float.Parse(aChars1[i].Trim(), PDFUtil.NFI);
					}

					m_oLines.Add(new PATLine(aData));
				}
			}
		}
	}
}
