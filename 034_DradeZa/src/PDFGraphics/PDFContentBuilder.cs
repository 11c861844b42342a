/*
 * Accumulates a PDF content stream as text in this memory stream. Each public method writes its
 * operands and then its operator keyword, and every token is followed by a space. The path methods
 * (MoveTo, LineTo, the curves and Rectangle) also widen running min/max extents through
 * CheckBBPoint, and GetBoundingBox later reports those extents. Higher-level helpers build
 * ellipses and arcs from cubic Béziers and outline pressure-varying strokes as filled polygons.
 * DrawTable lays out word-wrapped text tables by combining WordWrap, DrawCell and the font metric
 * helpers. Nothing here checks operator order, so the caller keeps text calls between BeginText
 * and EndText, and paints or ends each path after building it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts.Builders;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// The builder's own stream buffer holds the finished content bytes, which is why
	/// AddColoredTilingPattern can hand a fresh builder straight to PDFStream.Compress.
	/// </summary>
	public class PDFContentBuilder : MemoryStream
	{
		/// <summary>
		/// Each value maps to the device colour space name that SetStrokeColorSpace and
		/// SetFillColorSpace write, with the same spelling after a slash.
		/// </summary>
		public enum ColorSpaceEnu
		{
			DeviceGray,
			DeviceRGB,
			DeviceCMYK,
			Pattern
		}

		public enum TextAlignEnum
		{
			Left,
			Center,
			Right
		}

		/// <summary>
		/// Describes one marked span found by WordWrap. X is the measured width of the current line
		/// before the span, Width is the span's measured width, and Line is the number of lines
		/// already emitted when the closing marker was read. All widths are glyph width times font
		/// size, and the marker characters are not measured.
		/// </summary>
		public class WordWrapToken
		{
			public string Token { get; set; }

			public float X { get; set; }

			public float Width { get; set; }

			public int Line { get; set; }
		}

		/// <summary>
		/// DrawTable calls this after each row it draws, passing the row index, the row rectangle
		/// and the caller's tag. Returning false ends the table, and DrawTable then returns the
		/// full row count.
		/// </summary>
		public delegate bool RowHandler(int pRow, BBRectangleF pRect, object pTag);

		/// <summary>
		/// DrawTable and DrawCell use the literal 4f for this amount. Text is inset by it on the
		/// left, and a cell's text width is the column width minus twice it (8f).
		/// </summary>
		public const float TABLE_PADDING = 4f;

		/// <summary>
		/// Line spacing as a multiple of font size; the table code writes it as the literal 1.15f,
		/// e.g. size 10 gives 11.5 between baselines.
		/// </summary>
		public const float TABLE_LEADING = 1.15f;

		/// <summary>
		/// The four extents start at opposite sentinels (MaxValue for minimums, MinValue for
		/// maximums), so the first recorded point sets all of them. GetBoundingBox treats that
		/// untouched state as "nothing drawn".
		/// </summary>
		private float m_fMinX;

		private float m_fMinY;

		private float m_fMaxX;

		private float m_fMaxY;

		/// <summary>
		/// Holds the end point of the last path segment written by MoveTo, LineTo, the curve
		/// methods or Rectangle.
		/// </summary>
		private BBPointF m_oCurrent;

		/// <summary>
		/// DrawTable fills this with one (cell x, row top) entry per text cell of the row it is
		/// drawing and clears it after each row. GetCellLocation indices are therefore meaningful
		/// only inside a RowHandler call.
		/// </summary>
		private List<BBPointF> m_oCellLocations = new List<BBPointF>();

		/// <summary>
		/// This is the same 4.5 that GetBoundingBox adds as a literal on every side.
		/// </summary>
		internal const float CLIP_SPACING = 4.5f;

		public const float CURVE_FIT_SCALER = 25400f;

		/// <summary>
		/// Matches a whole string: an optional leading "$", digits with optional comma-separated
		/// groups of three, and an optional two-digit decimal part. "$1,234.56" and "42" match,
		/// while "1234.5" and "-3" do not. DrawTable right-aligns a cell only when its column flag
		/// is set and the text matches.
		/// </summary>
		private static Regex NUMBER_MONEY_REGEX = new Regex("^\\$?[0-9]+(,[0-9]{3})*(\\.[0-9]{2})?$");

		private static readonly float KAPPA;

		static PDFContentBuilder()
		{
			// Evaluates to about 0.5523, the fraction of the radius used for the Bézier control
			// handles that approximate a quarter circle in Ellipse and Arc.
			KAPPA = (float)(4.0 * ((Math.Sqrt(2.0) - 1.0) / 3.0));
		}

		public PDFContentBuilder()
		{
			m_fMinX = float.MaxValue;
			m_fMinY = float.MaxValue;
			m_fMaxX = float.MinValue;
			m_fMaxY = float.MinValue;
			m_oCurrent = BBPointF.Empty;
		}

		/// <summary>
		/// Only the written bytes are copied. The other builder's bounding-box extents and cell
		/// locations are not merged into this one.
		/// </summary>
		public void AppendPCB(PDFContentBuilder pPCB)
		{
			// GetBuffer returns the whole internal buffer, which can be longer than the written
			// Length, so only the written Length is appended.
			byte[] buffer = pPCB.GetBuffer();
			Write(buffer, 0, (int)pPCB.Length);
		}

		/// <summary>
		/// Widens each axis on its own. After (10,20) and then (5,30), the minimum is (5,20) and
		/// the maximum is (10,30).
		/// </summary>
		private void CheckBBPoint(float pX, float pY)
		{
			if (pX > m_fMaxX)
			{
				m_fMaxX = pX;
			}
			if (pX < m_fMinX)
			{
				m_fMinX = pX;
			}
			if (pY > m_fMaxY)
			{
				m_fMaxY = pY;
			}
			if (pY < m_fMinY)
			{
				m_fMinY = pY;
			}
		}

		public void ExtendBoundingBox(BBPointF pPoint)
		{
			CheckBBPoint(pPoint.X, pPoint.Y);
		}

		public void ExtendBoundingBox(BBRectangleF pRect)
		{
			// Feeds corner coordinates made from X, Y, Top, Right and Bottom through the same
			// min/max logic as path points.
			CheckBBPoint(pRect.X, pRect.Y);
			CheckBBPoint(pRect.X, pRect.Top);
			CheckBBPoint(pRect.Right, pRect.Top);
			CheckBBPoint(pRect.Right, pRect.Bottom);
		}

		public BBRectangleF GetBoundingBox(float pSpacing = 0)
		{
			// All four sentinels still being in place means no point was ever recorded, so Empty
			// is returned instead of a huge inverted rectangle.
			if (m_fMinX == float.MaxValue && m_fMinY == float.MaxValue && m_fMaxX == float.MinValue && m_fMaxY == float.MinValue)
			{
				return BBRectangleF.Empty;
			}
			// Pads every side by pSpacing plus 4.5. Extents x 10..110 and y 20..70 with spacing 0
			// give the rectangle (5.5, 15.5, 109, 59).
			return new BBRectangleF(m_fMinX - pSpacing - 4.5f, m_fMinY - pSpacing - 4.5f, m_fMaxX - m_fMinX + (pSpacing + 4.5f) * 2f, m_fMaxY - m_fMinY + (pSpacing + 4.5f) * 2f);
		}

		private void WriteStringNS(string pString)
		{
			byte[] bytes = PDFUtil.StrToByte(pString);
			Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// The trailing space separates tokens, so successive calls produce text such as "1 0 0 RG
		/// " without any extra work.
		/// </summary>
		public void WriteString(string pString)
		{
			byte[] bytes = PDFUtil.StrToByte(pString);
			Write(bytes, 0, bytes.Length);
			WriteByte(32);
		}

		private void WriteFloat(float pFloat)
		{
			// Near-zero values are written as "0" (0.00005 becomes "0"), and very large magnitudes
			// take a separate format string. Both cases avoid the default float formatting, which
			// writes exponent notation that PDF number syntax lacks.
			float magnitude = Math.Abs(pFloat);
			string formatted;
			if (magnitude < 0.0001f)
			{
				formatted = "0";
			}
			else if (magnitude >= 1E+07f)
			{
				formatted = pFloat.ToString(".", PDFUtil.NFI);
			}
			else
			{
				formatted = pFloat.ToString(PDFUtil.NFI);
			}
			WriteString(formatted);
		}

		private void WriteInt(int pInt)
		{
			// Integers are formatted with the current culture's default ToString, unlike floats,
			// which use PDFUtil.NFI.
			string pString = pInt.ToString();
			WriteString(pString);
		}

		public void SetLineWidth(float pWidth)
		{
			WriteFloat(pWidth);
			WriteString("w");
		}

		public void SetLineCap(int pCap)
		{
			WriteInt(pCap);
			WriteString("J");
		}

		public void SetLineJoin(int pJoin)
		{
			WriteInt(pJoin);
			WriteString("j");
		}

		public void SetMiterLimit(float pMiter)
		{
			WriteFloat(pMiter);
			WriteString("M");
		}

		/// <summary>
		/// Writes the dash array, then the phase, then "d". Under PDF rules, an empty array gives a
		/// solid line.
		/// </summary>
		public void SetDashPattern(float[] pPattern, float pPhase = 0)
		{
			PDFArray pDFArray = new PDFArray();
			foreach (float item in pPattern)
			{
				pDFArray.Add(new PDFNumberFloat(item));
			}
			WriteString(pDFArray.ToPDFString());
			WriteFloat(pPhase);
			WriteString("d");
		}

		public void SetRenderIntent(string pName)
		{
			// The false argument is passed to PDFName as given. The resulting name syntax is
			// followed by the "ri" operator.
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("ri");
		}

		public void SetFlatnessTolerance(int pFlat)
		{
			WriteInt(pFlat);
			WriteString("i");
		}

		/// <summary>
		/// The name must be a key in the ExtGState resources of the object that owns this content;
		/// the stream refers to it only by name.
		/// </summary>
		public void SetGraphicsState(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("gs");
		}

		public void Push()
		{
			// Saves the graphics state. Each q must be matched by a later Pop, and nothing here
			// counts the nesting.
			WriteString("q");
		}

		public void Pop()
		{
			WriteString("Q");
		}

		/// <summary>
		/// Needs at least six entries that are PDFNumber. Any other entry makes the "as" cast yield
		/// null, and reading ValueFloat then throws NullReferenceException.
		/// </summary>
		internal void TransformMatrix(PDFArray pMatrixArray)
		{
			WriteFloat((pMatrixArray[0] as PDFNumber).ValueFloat);
			WriteFloat((pMatrixArray[1] as PDFNumber).ValueFloat);
			WriteFloat((pMatrixArray[2] as PDFNumber).ValueFloat);
			WriteFloat((pMatrixArray[3] as PDFNumber).ValueFloat);
			WriteFloat((pMatrixArray[4] as PDFNumber).ValueFloat);
			WriteFloat((pMatrixArray[5] as PDFNumber).ValueFloat);
			WriteString("cm");
		}

		/// <summary>
		/// "cm" multiplies onto the current transformation matrix rather than replacing it. For
		/// example, 1 0 0 1 50 100 shifts everything after it by (50,100) until the next Pop.
		/// </summary>
		public void TransformMatrix(float pA, float pB, float pC, float pD, float pE, float pF)
		{
			WriteFloat(pA);
			WriteFloat(pB);
			WriteFloat(pC);
			WriteFloat(pD);
			WriteFloat(pE);
			WriteFloat(pF);
			WriteString("cm");
		}

		public void TransformMatrix(BBMatrix pMatrix)
		{
			WriteFloat(pMatrix.Elements[0]);
			WriteFloat(pMatrix.Elements[1]);
			WriteFloat(pMatrix.Elements[2]);
			WriteFloat(pMatrix.Elements[3]);
			WriteFloat(pMatrix.Elements[4]);
			WriteFloat(pMatrix.Elements[5]);
			WriteString("cm");
		}

		public void MoveTo(BBPointF pPoint)
		{
			MoveTo(pPoint.X, pPoint.Y);
		}

		/// <summary>
		/// Extents are recorded in the coordinates passed in, regardless of any "cm" written
		/// earlier, so the bounding box is only right for untransformed drawing.
		/// </summary>
		public void MoveTo(float pX, float pY)
		{
			WriteFloat(pX);
			WriteFloat(pY);
			WriteString("m");
			CheckBBPoint(pX, pY);
			m_oCurrent = new BBPointF(pX, pY);
		}

		public void LineTo(BBPointF pPoint)
		{
			LineTo(pPoint.X, pPoint.Y);
		}

		public void LineTo(float pX, float pY)
		{
			WriteFloat(pX);
			WriteFloat(pY);
			WriteString("l");
			CheckBBPoint(pX, pY);
			m_oCurrent = new BBPointF(pX, pY);
		}

		/// <summary>
		/// Builds and strokes one segment with whatever stroke colour and width are current.
		/// </summary>
		public void DrawLine(float pX0, float pY0, float pX1, float pY1)
		{
			MoveTo(pX0, pY0);
			LineTo(pX1, pY1);
			Stroke();
		}

		public void CurveTo(BBPointF p1, BBPointF p2, BBPointF p3)
		{
			CurveTo(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
		}

		/// <summary>
		/// The control points also go into the extents. The box therefore can reach past the curve
		/// itself, but it always contains it.
		/// </summary>
		public void CurveTo(float pX1, float pY1, float pX2, float pY2, float pX3, float pY3)
		{
			WriteFloat(pX1);
			WriteFloat(pY1);
			WriteFloat(pX2);
			WriteFloat(pY2);
			WriteFloat(pX3);
			WriteFloat(pY3);
			WriteString("c");
			CheckBBPoint(pX1, pY1);
			CheckBBPoint(pX2, pY2);
			CheckBBPoint(pX3, pY3);
			m_oCurrent = new BBPointF(pX3, pY3);
		}

		/// <summary>
		/// Under PDF rules, "v" uses the current point as the first control point, so only the
		/// second control point and the end point are written and recorded.
		/// </summary>
		public void CurveToV(float pX2, float pY2, float pX3, float pY3)
		{
			WriteFloat(pX2);
			WriteFloat(pY2);
			WriteFloat(pX3);
			WriteFloat(pY3);
			WriteString("v");
			CheckBBPoint(pX2, pY2);
			CheckBBPoint(pX3, pY3);
			m_oCurrent = new BBPointF(pX3, pY3);
		}

		/// <summary>
		/// Under PDF rules, "y" uses the end point as the second control point.
		/// </summary>
		public void CurveToY(float pX1, float pY1, float pX3, float pY3)
		{
			WriteFloat(pX1);
			WriteFloat(pY1);
			WriteFloat(pX3);
			WriteFloat(pY3);
			WriteString("y");
			CheckBBPoint(pX1, pY1);
			CheckBBPoint(pX3, pY3);
			m_oCurrent = new BBPointF(pX3, pY3);
		}

		/// <summary>
		/// Each pSegments[i] is paired with pPressure[i], so both lists need the same length. A
		/// short stroke that fits inside its own pen width becomes a filled circle. Otherwise each
		/// point gets two offsets across the stroke direction, sized by that point's pressure. The
		/// offsets are stored interleaved (even indices on one side, odd on the other) and traced
		/// as one closed polygon that is filled. A segment with no points writes nothing.
		/// </summary>
		public void FitCurvePressure(List<BBPointF[]> pSegments, List<int[]> pPressure, int pPressureLevels, float pWidth)
		{
			for (int i = 0; i < pSegments.Count; i++)
			{
				BBPointF[] points = pSegments[i];
				int[] pressures = pPressure[i];
				int pointCount = points.Length;
				bool needsFill = false;
				bool isDot = false;
				// Worked example: 1024 levels, width 4 and a maximum pressure of 512 give a
				// dotSize of 2. Points spanning 1.5 by 1 then fit, so the stroke is drawn as a
				// circle.
				if (pointCount > 0 && pointCount < 16)
				{
					int maxPressure = 0;
					foreach (int pressure in pressures)
					{
						if (pressure > maxPressure)
						{
							maxPressure = pressure;
						}
					}
					float dotSize = (float)maxPressure / (float)pPressureLevels * pWidth;
					BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(points);
					if (bBRectangleF.Width < dotSize && bBRectangleF.Height < dotSize)
					{
						BBPointF bBPointF = GraphicUtil.FindCenter(bBRectangleF);
						float val = (float)maxPressure / (float)pPressureLevels * pWidth / 2f;
						float val2 = Math.Max(bBRectangleF.Width / 2f, bBRectangleF.Height / 2f);
						// The radius is the larger of half the pen size and half the points'
						// extent, so the circle covers every point. In the example, max(1, 0.75) =
						// 1.
						float pRadius = Math.Max(val, val2);
						Ellipse(bBPointF, pRadius);
						isDot = true;
						needsFill = true;
					}
				}
				// A single-point segment has no edge to outline, because the first point also
				// counts as the last, so only the dot above can draw it.
				if (pointCount > 1 && !isDot)
				{
					needsFill = true;
					int outlineCount = pointCount * 2;
					BBPointF[] outline = new BBPointF[outlineCount];
					BBPointF bBPointF2 = BBPointF.Empty;
					BBPointF bBPointF3 = BBPointF.Empty;
					for (int j = 0; j < pointCount; j++)
					{
						float halfWidth = pWidth / 2f;
						// Points beyond the end of the pressure array fall back to the full
						// half-width. Otherwise, pressure 256 of 1024 at width 8 gives a
						// half-width of 1.
						if (j < pressures.Length)
						{
							halfWidth = (float)pressures[j] / (float)pPressureLevels * pWidth / 2f;
						}
						bool isFirst = j == 0;
						bool isLast = j == pointCount - 1;
						BBPointF bBPointF4 = BBPointF.Empty;
						BBPointF bBPointF5 = BBPointF.Empty;
						BBPointF bBPointF6 = points[j];
						// An endpoint has only one neighbouring segment, so its offsets are simply
						// the normals of that segment.
						if (isFirst)
						{
							BBPointF pInP = points[j + 1];
							bBPointF4 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP, 0f - halfWidth);
							bBPointF5 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP, halfWidth);
						}
						else if (isLast)
						{
							BBPointF pInP2 = points[j - 1];
							bBPointF4 = GraphicUtil.GetNormalFromLine(pInP2, bBPointF6, 0f - halfWidth);
							bBPointF5 = GraphicUtil.GetNormalFromLine(pInP2, bBPointF6, halfWidth);
						}
						else
						{
							// An interior point averages the offsets from its incoming and
							// outgoing segments to make a mitred join. The outgoing normals are
							// carried in bBPointF2 and bBPointF3, so the next point reuses them as
							// its incoming normals instead of computing them again.
							BBPointF pInP3 = points[j - 1];
							BBPointF pInP4 = points[j + 1];
							if (bBPointF2.IsEmpty)
							{
								bBPointF2 = GraphicUtil.GetNormalFromLine(pInP3, bBPointF6, 0f - halfWidth);
							}
							if (bBPointF3.IsEmpty)
							{
								bBPointF3 = GraphicUtil.GetNormalFromLine(pInP3, bBPointF6, halfWidth);
							}
							BBPointF normalFromLine = GraphicUtil.GetNormalFromLine(bBPointF6, pInP4, 0f - halfWidth);
							BBPointF normalFromLine2 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP4, halfWidth);
							bBPointF4 = GraphicUtil.MidPoint(bBPointF2, normalFromLine);
							bBPointF5 = GraphicUtil.MidPoint(bBPointF3, normalFromLine2);
							bBPointF2 = normalFromLine;
							bBPointF3 = normalFromLine2;
						}
						// When the line from the previous point to its stored offset crosses the
						// line from this point to its new offset, the two offsets are replaced by
						// their midpoint in both places. Because of the else-if, at most one side
						// is adjusted at each point.
						if (j > 0)
						{
							BBPointF bBPointF7 = points[j - 1];
							BBPointF pInL = outline[(j - 1) * 2];
							BBPointF pInL2 = outline[(j - 1) * 2 + 1];
							if (GraphicUtil.LinesCross(bBPointF7, pInL, bBPointF6, bBPointF4))
							{
								BBPointF bBPointF8 = GraphicUtil.MidPoint(pInL, bBPointF4);
								bBPointF4 = bBPointF8;
								outline[(j - 1) * 2] = bBPointF8;
							}
							else if (GraphicUtil.LinesCross(bBPointF7, pInL2, bBPointF6, bBPointF5))
							{
								bBPointF5 = GraphicUtil.MidPoint(pInL2, bBPointF5);
								outline[(j - 1) * 2 + 1] = bBPointF5;
							}
						}
						outline[j * 2] = bBPointF4;
						outline[j * 2 + 1] = bBPointF5;
					}
					// Traces the even-indexed side forward, then the odd-indexed side backward,
					// and skips any point equal to the last one emitted. With three points, the
					// order is 0, 2, 4, 5, 3, 1.
					BBPointF pInP5 = outline[0];
					MoveTo(outline[0]);
					for (int k = 2; k < outlineCount; k += 2)
					{
						BBPointF bBPointF9 = outline[k];
						if (!GraphicUtil.ComparePoints(pInP5, bBPointF9))
						{
							LineTo(bBPointF9);
							pInP5 = bBPointF9;
						}
					}
					for (int index = outlineCount - 1; index >= 0; index -= 2)
					{
						BBPointF bBPointF10 = outline[index];
						if (!GraphicUtil.ComparePoints(pInP5, bBPointF10))
						{
							LineTo(bBPointF10);
							pInP5 = bBPointF10;
						}
					}
				}
				// Both the dot and the outline are closed and filled with the nonzero rule. Each
				// segment is painted on its own.
				if (needsFill)
				{
					ClosePath();
					Fill();
				}
			}
		}

		public void FitCurve(List<BBPointF[]> pSegments, bool pFill, bool pStroke)
		{
			// The fitter writes its path operators back into this builder through the reference
			// passed to it.
			ICurveFitter curveFitter = new WinCurveFitter();
			curveFitter.FitCurve(this, pSegments, pFill, pStroke);
		}

		public void ClosePath()
		{
			WriteString("h");
		}

		public void Rectangle(BBRectangleF pRect)
		{
			Rectangle(pRect.X, pRect.Y, pRect.Width, pRect.Height);
		}

		/// <summary>
		/// "re" takes the origin and size. All four corners are recorded, so a negative width or
		/// height still gives correct extents. The current point is set to (x, y + height).
		/// </summary>
		public void Rectangle(float pX, float pY, float pWidth, float pHeight)
		{
			WriteFloat(pX);
			WriteFloat(pY);
			WriteFloat(pWidth);
			WriteFloat(pHeight);
			WriteString("re");
			CheckBBPoint(pX, pY);
			CheckBBPoint(pX + pWidth, pY);
			CheckBBPoint(pX, pY + pHeight);
			CheckBBPoint(pX + pWidth, pY + pHeight);
			m_oCurrent = new BBPointF(pX, pY + pHeight);
		}

		public void Ellipse(BBPointF pPoint)
		{
			// A bare point becomes a circle of radius 1.
			Ellipse(pPoint, 1f);
		}

		public void Ellipse(BBPointF pPoint, float pRadius)
		{
			Ellipse(new BBRectangleF(pPoint.X - pRadius, pPoint.Y - pRadius, pRadius * 2f, pRadius * 2f));
		}

		/// <summary>
		/// Draws four Bézier quarters from (X + rx, Y) through (X + W, Y + ry), (X + rx, Y + H) and
		/// (X, Y + ry), then closes the path. Handles are offset by radius times KAPPA. For the
		/// rectangle (0,0,20,10), the first curve ends at (20,5) with controls (15.52,0) and
		/// (20,2.24). The path is closed but not painted.
		/// </summary>
		public void Ellipse(BBRectangleF pRect)
		{
			float radiusX = pRect.Width / 2f;
			float radiusY = pRect.Height / 2f;
			MoveTo(pRect.X + radiusX, pRect.Y);
			CurveTo(pRect.X + radiusX + radiusX * KAPPA, pRect.Y, pRect.X + pRect.Width, pRect.Y + radiusY - radiusY * KAPPA, pRect.X + pRect.Width, pRect.Y + radiusY);
			CurveTo(pRect.X + pRect.Width, pRect.Y + radiusY + radiusY * KAPPA, pRect.X + radiusX + radiusX * KAPPA, pRect.Y + pRect.Height, pRect.X + radiusX, pRect.Y + pRect.Height);
			CurveTo(pRect.X + radiusX - radiusX * KAPPA, pRect.Y + pRect.Height, pRect.X, pRect.Y + radiusY + radiusY * KAPPA, pRect.X, pRect.Y + radiusY);
			CurveTo(pRect.X, pRect.Y + radiusY - radiusY * KAPPA, pRect.X + radiusX - radiusX * KAPPA, pRect.Y, pRect.X + radiusX, pRect.Y);
			ClosePath();
		}

		/// <summary>
		/// Angles are measured from the +x axis towards +y. The sweep is split into pieces of at
		/// most a quarter turn, and each piece becomes one cubic. A 200° wedge gives pieces of 90°,
		/// 90° and 20°. Because the loop is do-while, a zero or negative wedge still writes a
		/// MoveTo and one curve of that sweep. The arc is neither closed nor painted.
		/// </summary>
		public void Arc(BBPointF pCenter, float pRadius, float pStartAngle, float pWedgeAngle, bool pRadians)
		{
			if (!pRadians)
			{
				pStartAngle = (float)(Math.PI / 180.0 * pStartAngle);
				pWedgeAngle = (float)(Math.PI / 180.0 * pWedgeAngle);
			}
			float quarterTurn = (float)Math.PI / 2f;
			bool isFirst = true;
			BBPointF bBPointF = BBPointF.Empty;
			do
			{
				float sweep = pWedgeAngle;
				if (pWedgeAngle > quarterTurn)
				{
					sweep = quarterTurn;
				}
				float endAngle = pStartAngle + sweep;
				// The handle length is r·tan(sweep/2), which is 1·r for a 90° piece. It is then
				// scaled by KAPPA when the control points are placed.
				float handleLength = (float)(pRadius * Math.Tan(sweep / 2f));
				if (isFirst)
				{
					bBPointF = new BBPointF((float)(pRadius * Math.Cos(pStartAngle)) + pCenter.X, (float)(pRadius * Math.Sin(pStartAngle)) + pCenter.Y);
					MoveTo(bBPointF);
					isFirst = false;
				}
				BBPointF bBPointF2 = new BBPointF((float)(pRadius * Math.Cos(endAngle)) + pCenter.X, (float)(pRadius * Math.Sin(endAngle)) + pCenter.Y);
				BBPointF normalFromLine = GraphicUtil.GetNormalFromLine(bBPointF, pCenter, handleLength);
				BBPointF lineIndent = GraphicUtil.GetLineIndent(bBPointF, normalFromLine, (0f - handleLength) * KAPPA);
				BBPointF lineIndent2 = GraphicUtil.GetLineIndent(bBPointF2, normalFromLine, (0f - handleLength) * KAPPA);
				CurveTo(lineIndent.X, lineIndent.Y, lineIndent2.X, lineIndent2.Y, bBPointF2.X, bBPointF2.Y);
				pWedgeAngle -= quarterTurn;
				pStartAngle += sweep;
				bBPointF = bBPointF2;
			}
			while (pWedgeAngle > 0f);
		}

		/// <summary>
		/// Painting operators end the current path under PDF rules, so the next shape must start
		/// with MoveTo, Rectangle or Ellipse.
		/// </summary>
		public void Stroke()
		{
			WriteString("S");
		}

		public void CloseStroke()
		{
			WriteString("s");
		}

		public void Fill()
		{
			WriteString("f");
		}

		/// <summary>
		/// The "*" variants use the even-odd rule, so overlapping sub-paths leave holes where the
		/// nonzero rule would fill them.
		/// </summary>
		public void FillOddEven()
		{
			WriteString("f*");
		}

		public void FillStroke()
		{
			WriteString("B");
		}

		public void FillOddEvenStroke()
		{
			WriteString("B*");
		}

		public void CloseFillStroke()
		{
			WriteString("b");
		}

		public void CloseFillOddEvenStroke()
		{
			WriteString("b*");
		}

		/// <summary>
		/// "n" ends the path without painting. After Clip or ClipOddEven it is what makes the clip
		/// take effect with nothing drawn.
		/// </summary>
		public void Noop()
		{
			WriteString("n");
		}

		/// <summary>
		/// "W" only marks the current path as the new clip. Under PDF rules it takes effect at the
		/// next painting operator or Noop.
		/// </summary>
		public void Clip()
		{
			WriteString("W");
		}

		public void ClipOddEven()
		{
			WriteString("W*");
		}

		/// <summary>
		/// Under PDF rules the text matrix is reset to identity at each BT. This is why DrawCell's
		/// first Td, right after BeginText, positions text absolutely.
		/// </summary>
		public void BeginText()
		{
			WriteString("BT");
		}

		public void EndText()
		{
			WriteString("ET");
		}

		public void SetTextCharSpace(float pVal)
		{
			WriteFloat(pVal);
			WriteString("Tc");
		}

		public void SetTextWordSpace(float pVal)
		{
			WriteFloat(pVal);
			WriteString("Tw");
		}

		public void SetTextHoriScale(float pVal)
		{
			WriteFloat(pVal);
			WriteString("Tz");
		}

		public void SetTextLeading(float pVal)
		{
			WriteFloat(pVal);
			WriteString("TL");
		}

		/// <summary>
		/// pName is the key of a Font resource, not a font family name. pSize scales the glyph
		/// widths that MeasureString and WordWrap also multiply by.
		/// </summary>
		public void SetTextFont(string pName, float pSize)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteFloat(pSize);
			WriteString("Tf");
		}

		public void SetTextRenderMode(int pMode)
		{
			WriteInt(pMode);
			WriteString("Tr");
		}

		public void SetTextRise(float pVal)
		{
			WriteFloat(pVal);
			WriteString("Ts");
		}

		/// <summary>
		/// "Td" moves relative to the start of the current line, not to absolute page coordinates.
		/// DrawCell relies on this when it steps from one line to the next.
		/// </summary>
		public void TextStartLine(float pTx, float pTy)
		{
			WriteFloat(pTx);
			WriteFloat(pTy);
			WriteString("Td");
		}

		public void TextStartLineWithLeading(float pTx, float pTy)
		{
			WriteFloat(pTx);
			WriteFloat(pTy);
			WriteString("TD");
		}

		public void TextMatrix(float pA, float pB, float pC, float pD, float pE, float pF)
		{
			WriteFloat(pA);
			WriteFloat(pB);
			WriteFloat(pC);
			WriteFloat(pD);
			WriteFloat(pE);
			WriteFloat(pF);
			WriteString("Tm");
		}

		public void TextNextLine()
		{
			WriteString("T*");
		}

		/// <summary>
		/// The string is wrapped with no encoding applied, so callers pass text already encoded for
		/// the font. DrawCell uses EncodeStringForContentStream for this.
		/// </summary>
		public void TextShow(string pVal)
		{
			PDFString pDFString = new PDFString(pVal, PDFStringEncodeEnum.NONE);
			WriteString(pDFString.ToPDFString());
			WriteString("Tj");
		}

		public void TextShowNextLine(string pVal)
		{
			PDFString pDFString = new PDFString(pVal, PDFStringEncodeEnum.NONE);
			WriteString(pDFString.ToPDFString());
			WriteString("'");
		}

		/// <summary>
		/// The quote operator sets word spacing and character spacing, moves to the next line and
		/// then shows the string, all in one step.
		/// </summary>
		public void TextShow(string pVal, float pWordSpacing, float pCharSpacing)
		{
			WriteFloat(pWordSpacing);
			WriteFloat(pCharSpacing);
			PDFString pDFString = new PDFString(pVal, PDFStringEncodeEnum.NONE);
			WriteString(pDFString.ToPDFString());
			WriteString("\"");
		}

		/// <summary>
		/// Floats become positioning adjustments and strings become text runs. Anything else, such
		/// as an int 100 or a double, is skipped without notice, so adjustments must be boxed
		/// floats.
		/// </summary>
		public void TextShow(object[] pArray)
		{
			PDFArray pDFArray = new PDFArray();
			foreach (object element in pArray)
			{
				if (element is float)
				{
					pDFArray.Add(new PDFNumberFloat((float)element));
				}
				else if (element is string)
				{
					pDFArray.Add(new PDFString(element as string, PDFStringEncodeEnum.NONE));
				}
			}
			WriteString(pDFArray.ToPDFString());
			WriteString("TJ");
		}

		/// <summary>
		/// "d0" and "d1" give the glyph metrics in a Type 3 glyph procedure.
		/// </summary>
		public void SetType3Width(float pWx, float pWy)
		{
			WriteFloat(pWx);
			WriteFloat(pWy);
			WriteString("d0");
		}

		public void SetType3WidthBBox(float pWx, float pWy, float pLlx, float pLly, float pUrx, float pUry)
		{
			WriteFloat(pWx);
			WriteFloat(pWy);
			WriteFloat(pLlx);
			WriteFloat(pLly);
			WriteFloat(pUrx);
			WriteFloat(pUry);
			WriteString("d1");
		}

		public void SetStrokeColorSpace(ColorSpaceEnu pSpace)
		{
			// Values outside the enum return early, so no stray "CS" operator is written without
			// an operand.
			switch (pSpace)
			{
			case ColorSpaceEnu.DeviceGray:
				WriteString("/DeviceGray");
				break;
			case ColorSpaceEnu.DeviceRGB:
				WriteString("/DeviceRGB");
				break;
			case ColorSpaceEnu.DeviceCMYK:
				WriteString("/DeviceCMYK");
				break;
			case ColorSpaceEnu.Pattern:
				WriteString("/Pattern");
				break;
			default:
				return;
			}
			WriteString("CS");
		}

		public void SetFillColorSpace(ColorSpaceEnu pSpace)
		{
			switch (pSpace)
			{
			case ColorSpaceEnu.DeviceGray:
				WriteString("/DeviceGray");
				break;
			case ColorSpaceEnu.DeviceRGB:
				WriteString("/DeviceRGB");
				break;
			case ColorSpaceEnu.DeviceCMYK:
				WriteString("/DeviceCMYK");
				break;
			case ColorSpaceEnu.Pattern:
				WriteString("/Pattern");
				break;
			default:
				return;
			}
			WriteString("cs");
		}

		/// <summary>
		/// The name gets a slash prefix with no PDFName handling, so it must already be valid name
		/// syntax. It is either a device space or a ColorSpace resource key.
		/// </summary>
		public void SetStrokeColorSpace(string pSpace)
		{
			WriteString("/" + pSpace);
			WriteString("CS");
		}

		public void SetFillColorSpace(string pSpace)
		{
			WriteString("/" + pSpace);
			WriteString("cs");
		}

		/// <summary>
		/// The operand count must match the current stroke colour space: 1 for gray, 3 for RGB, 4
		/// for CMYK.
		/// </summary>
		public void SetStrokeColor(params float[] pParams)
		{
			foreach (float pFloat in pParams)
			{
				WriteFloat(pFloat);
			}
			WriteString("SC");
		}

		/// <summary>
		/// Writes a pattern name for "SCN". It has effect only after the stroke colour space was
		/// set to Pattern.
		/// </summary>
		public void SetStrokeColor(string pResource)
		{
			WriteString("/" + pResource);
			WriteString("SCN");
		}

		public void SetFillColor(params float[] pParams)
		{
			foreach (float pFloat in pParams)
			{
				WriteFloat(pFloat);
			}
			WriteString("sc");
		}

		public void SetFillColor(string pResource)
		{
			WriteString("/" + pResource);
			WriteString("scn");
		}

		/// <summary>
		/// Selects the RGB stroke space and sets the colour for stroking with SCN.
		/// </summary>
		public void SetStrokeNoCSPattern(BBColor pColor)
		{
			SetStrokeColorSpace(ColorSpaceEnu.DeviceRGB);
			// Byte channels are scaled to 0..1, so (255, 128, 0) becomes 1, 0.502 and 0. Alpha is
			// not used.
			WriteFloat(pColor.R / 255f);
			WriteFloat(pColor.G / 255f);
			WriteFloat(pColor.B / 255f);
			WriteString("SCN");
		}

		/// <summary>
		/// Selects the DeviceRGB fill space and sets the colour with "scn", mirroring
		/// SetStrokeNoCSPattern.
		/// </summary>
		public void SetFillNoCSPattern(BBColor pColor)
		{
			SetFillColorSpace(ColorSpaceEnu.DeviceRGB);
			WriteFloat(pColor.R / 255f);
			WriteFloat(pColor.G / 255f);
			WriteFloat(pColor.B / 255f);
			WriteString("scn");
		}

		public void SetStrokeGray(float pGray)
		{
			WriteFloat(pGray);
			WriteString("G");
		}

		public void SetFillGray(float pGray)
		{
			WriteFloat(pGray);
			WriteString("g");
		}

		public void SetStrokeRGB(BBColor pColor)
		{
			// Channels are scaled to 0..1 and alpha is ignored. The same applies in
			// SetFillRGB(BBColor).
			float pR = pColor.R / 255f;
			float pG = pColor.G / 255f;
			float pB = pColor.B / 255f;
			SetStrokeRGB(pR, pG, pB);
		}

		public void SetStrokeRGB(float pR, float pG, float pB)
		{
			WriteFloat(pR);
			WriteFloat(pG);
			WriteFloat(pB);
			WriteString("RG");
		}

		public void SetFillRGB(BBColor pColor)
		{
			float pR = pColor.R / 255f;
			float pG = pColor.G / 255f;
			float pB = pColor.B / 255f;
			SetFillRGB(pR, pG, pB);
		}

		public void SetFillRGB(float pR, float pG, float pB)
		{
			WriteFloat(pR);
			WriteFloat(pG);
			WriteFloat(pB);
			WriteString("rg");
		}

		public void SetStrokeCMYK(float pC, float pM, float pY, float pK)
		{
			WriteFloat(pC);
			WriteFloat(pM);
			WriteFloat(pY);
			WriteFloat(pK);
			WriteString("K");
		}

		public void SetFillCMYK(float pC, float pM, float pY, float pK)
		{
			WriteFloat(pC);
			WriteFloat(pM);
			WriteFloat(pY);
			WriteFloat(pK);
			WriteString("k");
		}

		/// <summary>
		/// Builds a tiling pattern dictionary: PatternType 1, coloured paint (PaintType 1) and
		/// TilingType 2. The X and Y steps equal the bbox size, so tiles abut. buildAction draws
		/// one cell into a fresh builder, which is Flate-compressed and registered under
		/// resourceName in the Pattern resources. Nothing is written to this builder; the caller
		/// selects the pattern with SetFillColorSpace(Pattern) and SetFillColor(resourceName).
		/// </summary>
		public void AddColoredTilingPattern(DocObject pDocObject, string resourceName, BBRectangleF bbox, Action<PDFContentBuilder, DocObject> buildAction)
		{
			PDFStream pDFStream = new PDFStream();
			pDFStream["Type"] = new PDFName("Pattern", false);
			pDFStream["PatternType"] = new PDFNumberInt(1);
			pDFStream["PaintType"] = new PDFNumberInt(1);
			pDFStream["TilingType"] = new PDFNumberInt(2);
			pDFStream["BBox"] = PDFRectangle.RectangleFToArray(bbox);
			pDFStream["XStep"] = new PDFNumberFloat(bbox.Width);
			pDFStream["YStep"] = new PDFNumberFloat(bbox.Height);
			pDFStream["Matrix"] = PDFArray.FromMatrix(BBMatrix.Identity);
			PDFContentBuilder pDFContentBuilder = new PDFContentBuilder();
			buildAction(pDFContentBuilder, pDocObject);
			pDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
			pDFStream.Compress(pDocObject.Document, pDFContentBuilder);
			pDocObject.AddResource("Pattern", resourceName, pDFStream);
		}

		/// <summary>
		/// Writes three colour operands with no operator. They become the leading operands of the
		/// "SCN" or "scn" that the next SetStrokeColor(string) or SetFillColor(string) writes after
		/// the pattern name.
		/// </summary>
		public void SetUncoloredPatternOperands(float pR, float pG, float pB)
		{
			WriteFloat(pR);
			WriteFloat(pG);
			WriteFloat(pB);
		}

		/// <summary>
		/// "sh" paints the named Shading resource over the whole current clip region, with no path
		/// involved.
		/// </summary>
		public void SetShading(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("sh");
		}

		/// <summary>
		/// Paints the named XObject. Under PDF rules an image fills the unit square of the current
		/// matrix, so a preceding "cm" sets its size and position.
		/// </summary>
		public void Do(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("Do");
		}

		public PDFXRefPtr DoImage(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType)
		{
			// The unique name keeps repeated images on one object from overwriting each other's
			// XObject resource entry.
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
			// The returned pointer identifies the added image object. That is the kind of value
			// DoSMaskedImage takes as pMask.
			PDFXRefPtr pDFXRefPtr = pDoc.AddImage(pDocObject, pPDFBmp, resourceName, pImageType).PDFXRefPtr;
			Do(resourceName);
			return pDFXRefPtr;
		}

		public void DoImage(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType, BBColor pMaskColor, float pMaskTolerance)
		{
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
			pDoc.AddImage(pDocObject, pPDFBmp, resourceName, pImageType, pMaskColor, pMaskTolerance);
			Do(resourceName);
		}

		public void DoImageMask(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType)
		{
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
			pDoc.AddImageMask(pDocObject, pPDFBmp, resourceName, pImageType);
			Do(resourceName);
		}

		public void DoMaskedImage(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType, PDFBitmap pMask)
		{
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
			pDoc.AddMaskedImage(pDocObject, pPDFBmp, resourceName, pImageType, pMask);
			Do(resourceName);
		}

		public void DoSMaskedImage(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType, PDFXRefPtr pMask)
		{
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
			pDoc.AddSMaskedImage(pDocObject, pPDFBmp, resourceName, pImageType, pMask);
			Do(resourceName);
		}

		/// <summary>
		/// BMC and EMC must pair, and each BeginMarkedContent needs its own EndMarkedContent.
		/// </summary>
		public void BeginMarkedContent(string pTag)
		{
			WriteString("/" + pTag);
			WriteString("BMC");
		}

		public void EndMarkedContent()
		{
			WriteString("EMC");
		}

		/// <summary>
		/// Draws a header row, then data rows starting at pStartIndex, going downward from pY, for
		/// as many rows as fit in pHeight. It returns the index of the first row that did not fit,
		/// so a caller can call again with that index on a new page. It returns the total row count
		/// when every row was drawn or the row handler stopped early.
		/// </summary>
		public int DrawTable(PDFFontItem pFontHeader, PDFFontItem pFontCells, string pFontHeaderResource, string pFontCellsResource, float pFontSize, float pX, float pY, float pHeight, float[] pHeaderWidths, string[] pHeaders, string[,] pData, bool pShowLines, bool[] pRightAlignNumbers, int pStartIndex, RowHandler pRowHandler, float pLineHeightFactor = 1f, float pFirstLineFactor = 1f, bool pWordWrapHeaders = true, bool pGrayLines = false, bool pDrawHorzLines = false, bool[] pIsGroupHeader = null, Dictionary<int, float> pExtraRowHeights = null, List<PDFFontItem> pFontItems = null, object pTag = null)
		{
			float tableWidth = 0f;
			foreach (float width in pHeaderWidths)
			{
				tableWidth += width;
			}
			// Header height is the font's ascent minus its descent, in thousandths of the size,
			// plus 8. Ascent 900, descent -200 and size 10 give 11 + 8 = 19.
			float headerHeight = GetHeaderHeight(pFontHeader, pFontSize);
			if (pShowLines)
			{
				// The gray stroke colour is never restored with Push and Pop, so it stays in
				// effect for later drawing on this builder.
				if (pGrayLines)
				{
					SetStrokeRGB(BBColor.DarkGray);
				}
				BBRectangleF pRect = new BBRectangleF(pX, pY - pHeight, tableWidth, pHeight);
				Rectangle(pRect);
				Stroke();
				DrawLine(pX, pY - headerHeight, pX + tableWidth, pY - headerHeight);
			}
			float rowTop = pY - headerHeight;
			float cellX = pX;
			if (pGrayLines)
			{
				SetStrokeRGB(BBColor.DarkGray);
			}
			// Full-height column separators are drawn here only when there are no extra row
			// heights; in that mode the separators are drawn per row further down.
			for (int j = 0; j < pHeaderWidths.Length; j++)
			{
				float headerWidth = pHeaderWidths[j];
				string headerText = pHeaders[j];
				if (!string.IsNullOrEmpty(headerText))
				{
					BeginText();
					SetTextFont(pFontHeaderResource, pFontSize);
					TextAlignEnum pAlignment = ((pRightAlignNumbers[j] && NUMBER_MONEY_REGEX.IsMatch(headerText)) ? TextAlignEnum.Right : TextAlignEnum.Left);
					// Leaves 4 on each side of the column for padding.
					float headerTextWidth = headerWidth - 8f;
					List<string> pLines;
					List<bool> pLineReturns;
					if (pWordWrapHeaders)
					{
						WordWrap(headerText, pFontHeader, pFontSize, headerTextWidth, 0f, out pLines, out pLineReturns);
					}
					else
					{
						// Without wrapping, the header is cut to one line ending in "...".
						UpdateHeaderText(headerText, pFontHeader, pFontSize, headerWidth, out pLines, out pLineReturns);
					}
					// The baseline offset centres the ascent inside the header height. With the
					// numbers above, (19 − 9) / 2 + 9 = 14 below pY.
					DrawCell(pLines, pLineReturns, pFontHeader, pFontSize, pAlignment, new BBPointF(cellX + 4f, pY - GetTextOffset(pFontHeader, pFontSize)), headerTextWidth);
					EndText();
				}
				cellX += headerWidth;
				if (pShowLines && pExtraRowHeights == null && j < pHeaderWidths.Length - 1)
				{
					MoveTo(cellX, pY);
					LineTo(cellX, pY - pHeight);
					Stroke();
				}
			}
			int rowCount = 0;
			if (pData != null)
			{
				// The first dimension of pData counts rows. The second must have at least as many
				// entries as pHeaderWidths.
				rowCount = pData.GetUpperBound(0) + 1;
				// The nominal height and offset only place the first baseline. With factor 1 and
				// size 10, the height is 15.5 and the offset 7.75 + 4 = 11.75.
				float nominalRowHeight = pLineHeightFactor * pFontSize * 1.15f + 4f;
				float baselineOffset = nominalRowHeight * 0.5f + 0.4f * pFontSize;
				// baselineY and rowTop both fall by rowHeight after each row, so baselineY +
				// baselineOffset is always the current row's top.
				float baselineY = rowTop - baselineOffset;
				for (int k = pStartIndex; k < rowCount; k++)
				{
					List<List<string>> list = new List<List<string>>();
					List<List<bool>> list2 = new List<List<bool>>();
					// pFontItems, when given, must have an entry for every row index.
					PDFFontItem pFont = ((pFontItems != null) ? pFontItems[k] : pFontCells);
					int maxLineCount = 1;
					for (int l = 0; l < pHeaderWidths.Length; l++)
					{
						float cellWidth = pHeaderWidths[l];
						string pText = pData[k, l];
						float cellTextWidth = cellWidth - 8f;
						List<string> pLines3;
						List<bool> pLineReturns3;
						// Wraps every cell first, so the tallest cell sets the row height before
						// anything is drawn.
						WordWrap(pText, pFont, pFontSize, cellTextWidth, 0f, out pLines3, out pLineReturns3);
						list.Add(pLines3);
						list2.Add(pLineReturns3);
						if (pLines3.Count > maxLineCount)
						{
							maxLineCount = pLines3.Count;
						}
					}
					// Row height is lines × size × 1.15. The line-height factor applies only to
					// single-line rows; then 4 is added, plus 9 more when there is more than one
					// line. Two lines at size 10 give 23 + 4 + 9 = 36, and one line with factor
					// 1.5 gives 17.25 + 4 = 21.25.
					float rowHeight = (float)maxLineCount * pFontSize * 1.15f;
					if (maxLineCount == 1)
					{
						rowHeight *= pLineHeightFactor;
					}
					rowHeight += 4f;
					if (maxLineCount > 1)
					{
						rowHeight += 9f;
					}
					float value = 0f;
					if (pExtraRowHeights != null && pExtraRowHeights.TryGetValue(k, out value))
					{
						rowHeight += value;
					}
					// Stops when the row would drop below the table bottom. The first row of each
					// call is always drawn, so repeated calls still advance. A group-header row
					// needs room for twice its height, so it is moved on unless one more row of
					// the same height also fits.
					if ((k > pStartIndex && baselineY - rowHeight < pY - pHeight) || (pIsGroupHeader != null && pIsGroupHeader[k] && k > pStartIndex && baselineY - 2f * rowHeight < pY - pHeight))
					{
						// Before returning, the per-row column separators are carried from the
						// current row top down to the table bottom.
						if (pShowLines && pExtraRowHeights != null)
						{
							cellX = pX;
							for (int m = 0; m < pHeaderWidths.Length; m++)
							{
								if (m < pHeaderWidths.Length - 1)
								{
									cellX += pHeaderWidths[m];
									MoveTo(cellX, baselineY + baselineOffset);
									LineTo(cellX, pY - pHeight);
									Stroke();
								}
							}
						}
						return k;
					}
					cellX = pX + 4f;
					for (int n = 0; n < pHeaderWidths.Length; n++)
					{
						List<string> list3 = list[n];
						List<bool> list4 = list2[n];
						float columnWidth = pHeaderWidths[n];
						BBPointF point = new BBPointF(cellX, baselineY);
						// A cell whose single line is "%name%" draws the XObject "name" instead of
						// text. It is scaled so 72 units span one line height, e.g. 11.5/72 at
						// size 10, and offset by 2 from the baseline point. WordWrap returns such
						// text unbroken, which is what makes this test possible. No cell location
						// is recorded for these cells.
						if (list3.Count == 1 && list3[0].StartsWith("%") && list3[0].EndsWith("%"))
						{
							string xObjectName = list3[0].Substring(1, list3[0].Length - 2);
							float lineHeight = pFontSize * 1.15f;
							Push();
							TransformMatrix(lineHeight / 72f, 0f, 0f, lineHeight / 72f, point.X + 2f, point.Y - 2f);
							Do(xObjectName);
							Pop();
						}
						else
						{
							BeginText();
							// Compares fonts by reference. The shared cell font uses the caller's
							// resource name, and a per-row font uses its own ResourceName.
							if (pFontCells == pFont)
							{
								SetTextFont(pFontCellsResource, pFontSize);
							}
							else
							{
								SetTextFont(pFont.ResourceName, pFontSize);
							}
							string cellText = pData[k, n];
							TextAlignEnum pAlignment2 = ((pRightAlignNumbers[n] && NUMBER_MONEY_REGEX.IsMatch(cellText)) ? TextAlignEnum.Right : TextAlignEnum.Left);
							DrawCell(list3, list4, pFont, pFontSize, pAlignment2, point, columnWidth - 8f);
							BBPointF item = new BBPointF(point.X, rowTop);
							// Records the cell's left x and the row top, which the row handler can
							// read through GetCellLocation.
							m_oCellLocations.Add(item);
							EndText();
						}
						if (n < pHeaders.Length - 1)
						{
							cellX += columnWidth;
						}
						// In the extra-height mode, each separator runs from the row top for the
						// row height minus the extra height. cellX carries the 4 padding, which is
						// why 4 is subtracted.
						if (pShowLines && pExtraRowHeights != null && n < pHeaderWidths.Length - 1)
						{
							MoveTo(cellX - 4f, baselineY + baselineOffset);
							LineTo(cellX - 4f, baselineY + baselineOffset - (rowHeight - value));
							Stroke();
						}
					}
					rowTop -= rowHeight;
					// The horizontal rule goes under the row. When the row has extra height, a
					// second rule marks the top of that extra space.
					if (pDrawHorzLines)
					{
						DrawLine(pX, rowTop, pX + tableWidth, rowTop);
						if (value > 0f)
						{
							float extraLineY = rowTop + value;
							DrawLine(pX, extraLineY, pX + tableWidth, extraLineY);
						}
					}
					// The rectangle's bottom is found from the baseline: baselineY − rowHeight +
					// one line height + the font descent. Its width is the whole table. A false
					// result clears the locations and returns rowCount, so the caller sees the
					// table as finished.
					if (pRowHandler != null && !pRowHandler(k, new BBRectangleF(pX, baselineY - rowHeight + pFontSize * 1.15f + GetTextDescent(pFont, pFontSize), tableWidth, rowHeight), pTag))
					{
						m_oCellLocations.Clear();
						return rowCount;
					}
					// Clearing after every row makes GetCellLocation indices restart at 0 for each
					// row.
					m_oCellLocations.Clear();
					baselineY -= rowHeight;
				}
				// Once all rows are drawn, the column separators are extended from below the last
				// row down to the table bottom.
				if (pShowLines && pExtraRowHeights != null)
				{
					cellX = pX;
					for (int column = 0; column < pHeaderWidths.Length; column++)
					{
						if (column < pHeaderWidths.Length - 1)
						{
							cellX += pHeaderWidths[column];
							MoveTo(cellX, baselineY + baselineOffset);
							LineTo(cellX, pY - pHeight);
							Stroke();
						}
					}
				}
			}
			// Returns 0 when pData is null, with only the header drawn.
			return rowCount;
		}

		private void UpdateHeaderText(string pText, PDFFontItem pFontHeader, float pFontSize, float pColumnWidth, out List<string> pLines, out List<bool> pLineReturns)
		{
			string truncated = pText;
			string displayText = pText;
			// Text that already fits is returned unchanged, since the first measurement has no
			// "..." added.
			float textWidth = MeasureString(pText, pFontHeader, pFontSize);
			float availableWidth = pColumnWidth - 8f;
			// Drops one character at a time and remeasures with "..." attached. An over-wide text
			// cut down to nothing becomes "..." even if that is still too wide.
			while (textWidth > availableWidth && truncated.Length > 0)
			{
				truncated = truncated.Remove(truncated.Length - 1, 1);
				displayText = truncated + "...";
				textWidth = MeasureString(displayText, pFontHeader, pFontSize);
			}
			// Always returns exactly one line, flagged true, in the same shape WordWrap produces.
			pLines = new List<string>();
			pLines.Add(displayText);
			pLineReturns = new List<bool>();
			pLineReturns.Add(true);
		}

		public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, out List<string> pLines, out List<bool> pLineReturns)
		{
			// Uses no token identifier and discards the token list.
			WordWrap(pText, pFont, pFontSize, pWidth, pFirstLineOffset, null, out pLines, out pLineReturns, out List<WordWrapToken> _);
		}

		public void WordWrap(string pText, PDFFontItem pFont, float pFontSize, float pWidth, float pFirstLineOffset, out List<string> pLines, out List<bool> pLineReturns)
		{
			WordWrap(pText, pFont, pFontSize, pWidth, pFirstLineOffset, null, out pLines, out pLineReturns, out List<WordWrapToken> _);
		}

		/// <summary>
		/// Uses the same greedy breaking as the string overloads. Widths come from the mapped
		/// string's per-character fonts, and token markers are not supported.
		/// </summary>
		public void WordWrap(FontMappedString stringWithFonts, float pFontSize, float pWidth, float pFirstLineOffset, out List<FontMappedString> pLines, out List<bool> pLineReturns)
		{
			pLines = new List<FontMappedString>();
			pLineReturns = new List<bool>();
			if (stringWithFonts.Text.StartsWith("%") && stringWithFonts.Text.EndsWith("%"))
			{
				pLines.Add(stringWithFonts);
				pLineReturns.Add(false);
				return;
			}
			float lineWidth = 0f;
			int breakIndex = 0;
			int lineStart = 0;
			for (int i = 0; i < stringWithFonts.Text.Length; i++)
			{
				char c = stringWithFonts.Text[i];
				if (i > 0 && stringWithFonts.Text[i - 1] == ' ')
				{
					breakIndex = i;
				}
				bool isReturn = c == '\r';
				if (isReturn)
				{
					breakIndex = i;
				}
				float charWidth = (float)stringWithFonts.GetCharacterWidth(i) * pFontSize;
				float overflow = lineWidth + charWidth - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				if (isReturn || overflow > 0f)
				{
					lineWidth = 0f;
					int lineEnd = -1;
					if (breakIndex > lineStart)
					{
						lineEnd = breakIndex;
					}
					else if (i > 0)
					{
						lineEnd = i;
					}
					if (lineEnd > lineStart)
					{
						FontMappedString item = stringWithFonts.Substring(lineStart, lineEnd - lineStart);
						pLines.Add(item);
						pLineReturns.Add(isReturn);
						lineStart = lineEnd;
						i = lineEnd - 1;
						if (isReturn)
						{
							lineStart++;
							i++;
						}
					}
					else
					{
						pLines.Add(new FontMappedString(stringWithFonts.Fonts));
						pLineReturns.Add(isReturn);
						lineStart++;
					}
				}
				else
				{
					lineWidth += charWidth;
				}
			}
			if (lineStart < stringWithFonts.Text.Length)
			{
				FontMappedString item2 = stringWithFonts.Substring(lineStart);
				pLines.Add(item2);
				pLineReturns.Add(true);
			}
		}

		/// <summary>
		/// Breaks text greedily, character by character. breakIndex follows the latest position
		/// just after a space, or a '\r'. When the next character would overflow the width (the
		/// first line is narrower by pFirstLineOffset), or is '\r', the text from lineStart to the
		/// break becomes a line. With no usable break, the line is cut mid-word at the current
		/// character. Only '\r' forces a break, so '\n' is measured like any other character.
		/// </summary>
		public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, string pTokenIdentifier, out List<string> pLines, out List<bool> pLineReturns, out List<WordWrapToken> pTokens)
		{
			pLines = new List<string>();
			pLineReturns = new List<bool>();
			pTokens = new List<WordWrapToken>();
			// Text wrapped in "%" is returned whole as one line flagged false, which DrawTable
			// reads as an XObject reference.
			if (pText.StartsWith("%") && pText.EndsWith("%"))
			{
				pLines.Add(pText);
				pLineReturns.Add(false);
				return;
			}
			float lineWidth = 0f;
			int breakIndex = 0;
			int lineStart = 0;
			bool inToken = false;
			int tokenStart = -1;
			float tokenX = 0f;
			for (int i = 0; i < pText.Length; i++)
			{
				char c = pText[i];
				// Token markers are matched by their first character, then the rest of the
				// identifier must repeat that same character; a marker cut short by the end of
				// the text does not match.
				if (!string.IsNullOrEmpty(pTokenIdentifier) && pTokenIdentifier[0] == c)
				{
					bool isMarker = true;
					for (int j = 1; j < pTokenIdentifier.Length; j++)
					{
						if (j + i >= pText.Length || pText[j + i] != pText[i])
						{
							isMarker = false;
							break;
						}
					}
					if (isMarker)
					{
						// A closing marker finishes the token, taking the text between the
						// markers. The continue below skips measuring the marker characters, so X
						// and Width cover only the token text.
						if (inToken)
						{
							WordWrapToken item = new WordWrapToken
							{
								Token = pText.Substring(tokenStart, i - tokenStart),
								X = tokenX,
								Width = lineWidth - tokenX,
								Line = pLines.Count
							};
							pTokens.Add(item);
							inToken = false;
						}
						else
						{
							tokenStart = i + pTokenIdentifier.Length;
							tokenX = lineWidth;
							inToken = true;
						}
						i += pTokenIdentifier.Length - 1;
						continue;
					}
				}
				if (i > 0 && pText[i - 1] == ' ')
				{
					breakIndex = i;
				}
				bool isReturn = c == '\r';
				if (isReturn)
				{
					breakIndex = i;
				}
				// Width is glyph width times font size, the same measure used by MeasureString and
				// DrawTable.
				float charWidth = pFont.GetWidth(c) * pFontSize;
				float overflow = lineWidth + charWidth - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				// Worked example: width 30, every character 10 wide, text "ab cd". At 'c', 30 + 10
				// − 30 > 0 and breakIndex is 3, so "ab " (trailing space kept) is emitted with
				// false. The scan resumes at 'c', and "cd" is emitted last with true.
				if (isReturn || overflow > 0f)
				{
					lineWidth = 0f;
					int lineEnd = -1;
					if (breakIndex > lineStart)
					{
						lineEnd = breakIndex;
					}
					else if (i > 0)
					{
						lineEnd = i;
					}
					if (lineEnd > lineStart)
					{
						// The token identifier is removed from every emitted line, so lines hold
						// only visible text.
						string item2 = pText.Substring(lineStart, lineEnd - lineStart);
						if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(item2))
						{
							item2 = item2.Replace(pTokenIdentifier, "");
						}
						pLines.Add(item2);
						pLineReturns.Add(isReturn);
						lineStart = lineEnd;
						// Rewinds the loop so the characters after the break are measured again
						// for the new line; the loop increment lands on lineEnd.
						i = lineEnd - 1;
						// When the rewind lands before the open token's first character, the token
						// is cleared. The re-scanned opening marker then starts it afresh on the
						// new line instead of being read as a closing marker.
						if (inToken && i < tokenStart)
						{
							inToken = false;
						}
						// For a '\r', the line ends before it and both lineStart and i skip past
						// it, so the return character never appears in any line.
						if (isReturn)
						{
							lineStart++;
							i++;
						}
					}
					else
					{
						// Nothing could be taken (a single character wider than the line, or a
						// '\r' right at lineStart), so an empty line is emitted and lineStart
						// moves forward by one.
						pLines.Add(string.Empty);
						pLineReturns.Add(isReturn);
						lineStart++;
					}
				}
				else
				{
					lineWidth += charWidth;
				}
			}
			// The remaining text is always flagged true, like a line ended by a return.
			if (lineStart < pText.Length)
			{
				string lastLine = pText.Substring(lineStart);
				if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(lastLine))
				{
					lastLine = lastLine.Replace(pTokenIdentifier, "");
				}
				pLines.Add(lastLine);
				pLineReturns.Add(true);
			}
		}

		/// <summary>
		/// Uses the same algorithm as the IBuilderFont overload; only the width source,
		/// PDFFontItem.GetWidth, differs.
		/// </summary>
		public void WordWrap(string pText, PDFFontItem pFont, float pFontSize, float pWidth, float pFirstLineOffset, string pTokenIdentifier, out List<string> pLines, out List<bool> pLineReturns, out List<WordWrapToken> pTokens)
		{
			pLines = new List<string>();
			pLineReturns = new List<bool>();
			pTokens = new List<WordWrapToken>();
			if (pText.StartsWith("%") && pText.EndsWith("%"))
			{
				pLines.Add(pText);
				pLineReturns.Add(false);
				return;
			}
			float lineWidth = 0f;
			int breakIndex = 0;
			int lineStart = 0;
			bool inToken = false;
			int tokenStart = -1;
			float tokenX = 0f;
			for (int i = 0; i < pText.Length; i++)
			{
				char c = pText[i];
				if (!string.IsNullOrEmpty(pTokenIdentifier) && pTokenIdentifier[0] == c)
				{
					bool isMarker = true;
					for (int j = 1; j < pTokenIdentifier.Length; j++)
					{
						if (j + i >= pText.Length || pText[j + i] != pText[i])
						{
							isMarker = false;
							break;
						}
					}
					if (isMarker)
					{
						if (inToken)
						{
							WordWrapToken item = new WordWrapToken
							{
								Token = pText.Substring(tokenStart, i - tokenStart),
								X = tokenX,
								Width = lineWidth - tokenX,
								Line = pLines.Count
							};
							pTokens.Add(item);
							inToken = false;
						}
						else
						{
							tokenStart = i + pTokenIdentifier.Length;
							tokenX = lineWidth;
							inToken = true;
						}
						i += pTokenIdentifier.Length - 1;
						continue;
					}
				}
				if (i > 0 && pText[i - 1] == ' ')
				{
					breakIndex = i;
				}
				bool isReturn = c == '\r';
				if (isReturn)
				{
					breakIndex = i;
				}
				float charWidth = (float)pFont.GetWidth(c) * pFontSize;
				float overflow = lineWidth + charWidth - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				if (isReturn || overflow > 0f)
				{
					lineWidth = 0f;
					int lineEnd = -1;
					if (breakIndex > lineStart)
					{
						lineEnd = breakIndex;
					}
					else if (i > 0)
					{
						lineEnd = i;
					}
					if (lineEnd > lineStart)
					{
						string item2 = pText.Substring(lineStart, lineEnd - lineStart);
						if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(item2))
						{
							item2 = item2.Replace(pTokenIdentifier, "");
						}
						pLines.Add(item2);
						pLineReturns.Add(isReturn);
						lineStart = lineEnd;
						i = lineEnd - 1;
						if (inToken && i < tokenStart)
						{
							inToken = false;
						}
						if (isReturn)
						{
							lineStart++;
							i++;
						}
					}
					else
					{
						pLines.Add(string.Empty);
						pLineReturns.Add(isReturn);
						lineStart++;
					}
				}
				else
				{
					lineWidth += charWidth;
				}
			}
			if (lineStart < pText.Length)
			{
				string lastLine = pText.Substring(lineStart);
				if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(lastLine))
				{
					lastLine = lastLine.Replace(pTokenIdentifier, "");
				}
				pLines.Add(lastLine);
				pLineReturns.Add(true);
			}
		}

		/// <summary>
		/// Sums per-character widths times size with no kerning. Three characters of width 0.5 at
		/// size 10 measure 15.
		/// </summary>
		public float MeasureString(string pText, PDFFontItem pFont, float pFontSize)
		{
			float totalWidth = 0f;
			string text = pText;
			for (int i = 0; i < text.Length; i++)
			{
				char pChar = text[i];
				totalWidth += (float)pFont.GetWidth(pChar) * pFontSize;
			}
			return totalWidth;
		}

		/// <summary>
		/// Must be called between BeginText and EndText. The first line is placed with an absolute
		/// Td and each later line with a relative one. Centre and right alignment measure each line
		/// as WordWrap left it, including any trailing space.
		/// </summary>
		private void DrawCell(List<string> pLines, List<bool> pLineReturns, PDFFontItem pFont, float pFontSize, TextAlignEnum pAlignment, BBPointF pLocation, float pWidth)
		{
			float x = pLocation.X;
			float y = pLocation.Y;
			if (pLines.Count > 0)
			{
				string pText = pLines[0];
				float x2 = x;
				switch (pAlignment)
				{
				case TextAlignEnum.Left:
					TextStartLine(x, y);
					break;
				case TextAlignEnum.Center:
				{
					float textWidth = MeasureString(pText, pFont, pFontSize);
					x2 = x + (pWidth - textWidth) / 2f;
					TextStartLine(x2, y);
					break;
				}
				case TextAlignEnum.Right:
				{
					float textWidth = MeasureString(pText, pFont, pFontSize);
					// Right alignment puts the line's end at x + pWidth. With pWidth 100 and a
					// 40-wide line, the text starts at x + 60.
					x2 = x + pWidth - textWidth;
					TextStartLine(x2, y);
					break;
				}
				}
				for (int i = 0; i < pLines.Count; i++)
				{
					string line = pLines[i];
					_ = pLineReturns[i];
					float lineTextWidth = MeasureString(line.Trim(), pFont, pFontSize);
					// Each line is encoded by the font before it is shown, because TextShow writes
					// the string without encoding it.
					TextShow(pFont.EncodeStringForContentStream(line));
					if (i >= pLines.Count - 1)
					{
						continue;
					}
					string pText2 = pLines[i + 1];
					switch (pAlignment)
					{
					case TextAlignEnum.Left:
						TextStartLine(0f, (0f - pFontSize) * 1.15f);
						break;
					case TextAlignEnum.Center:
					{
						lineTextWidth = MeasureString(pText2, pFont, pFontSize);
						float lineX = x + (pWidth - lineTextWidth) / 2f;
						// The Td offset is the change from the previous line start. With right
						// alignment, widths 40 then 60 give Td −20 −11.5 at size 10.
						TextStartLine(lineX - x2, (0f - pFontSize) * 1.15f);
						x2 = lineX;
						break;
					}
					case TextAlignEnum.Right:
					{
						lineTextWidth = MeasureString(pText2, pFont, pFontSize);
						float lineX = x + pWidth - lineTextWidth;
						TextStartLine(lineX - x2, (0f - pFontSize) * 1.15f);
						x2 = lineX;
						break;
					}
					}
				}
			}
		}

		private float GetHeaderHeight(PDFFontItem pFont, float pFontSize)
		{
			// Ascent and descent are in thousandths of the font size. The 8 adds padding above and
			// below the text.
			return (pFont.Ascent - pFont.Descent) / 1000f * pFontSize + 8f;
		}

		private float GetTextOffset(PDFFontItem pFont, float pFontSize)
		{
			float headerHeight = GetHeaderHeight(pFont, pFontSize);
			float ascent = pFont.Ascent / 1000f * pFontSize;
			// Returns the distance from the header top down to the baseline, which centres the
			// ascent in the header height.
			return (headerHeight - ascent) / 2f + ascent;
		}

		private float GetTextDescent(PDFFontItem pFont, float pFontSize)
		{
			// Converts the font descent to user units. A descent of −200 at size 10 gives −2.
			return pFont.Descent / 1000f * pFontSize;
		}

		public BBPointF GetCellLocation(int idx)
		{
			// Valid only inside a RowHandler call, for indices below the number of text cells in
			// that row. Any other index throws ArgumentOutOfRangeException.
			return m_oCellLocations[idx];
		}
	}
}
