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
	public class PDFContentBuilder : MemoryStream
	{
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

		public class WordWrapToken
		{
			public string Token { get; set; }

			public float X { get; set; }

			public float Width { get; set; }

			public int Line { get; set; }
		}

		public delegate bool RowHandler(int pRow, BBRectangleF pRect, object pTag);

		public const float TABLE_PADDING = 4f;

		public const float TABLE_LEADING = 1.15f;

		private float m_fMinX;

		private float m_fMinY;

		private float m_fMaxX;

		private float m_fMaxY;

		private BBPointF m_oCurrent;

		private List<BBPointF> m_oCellLocations = new List<BBPointF>();

		internal const float CLIP_SPACING = 4.5f;

		public const float CURVE_FIT_SCALER = 25400f;

		private static Regex NUMBER_MONEY_REGEX = new Regex("^\\$?[0-9]+(,[0-9]{3})*(\\.[0-9]{2})?$");

		private static readonly float KAPPA;

		static PDFContentBuilder()
		{
			// The circle constant for Bézier quarter arcs: 4*(sqrt2-1)/3 ≈ 0.5523.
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

		public void AppendPCB(PDFContentBuilder pPCB)
		{
			// GetBuffer returns the whole internal buffer, which can be longer than the written
			// Length, so only the written Length is appended.
			byte[] buffer = pPCB.GetBuffer();
			Write(buffer, 0, (int)pPCB.Length);
		}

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

		/// <summary>
		/// Only the corners that spread the extents are checked.
		/// </summary>
		public void ExtendBoundingBox(BBRectangleF pRect)
		{
			CheckBBPoint(pRect.X, pRect.Y);
			CheckBBPoint(pRect.X, pRect.Top);
			CheckBBPoint(pRect.Right, pRect.Top);
			CheckBBPoint(pRect.Right, pRect.Bottom);
		}

		public BBRectangleF GetBoundingBox(float pSpacing = 0)
		{
			// With nothing drawn the extents are still at their sentinels, so an empty rectangle
			// is returned instead of an inverted one.
			if (m_fMinX == float.MaxValue && m_fMinY == float.MaxValue && m_fMaxX == float.MinValue && m_fMaxY == float.MinValue)
			{
				return BBRectangleF.Empty;
			}
			// Pads every side by pSpacing plus CLIP_SPACING. Example: extents 10..110 with spacing
			// 0 give x = 5.5 and width 109.
			return new BBRectangleF(m_fMinX - pSpacing - 4.5f, m_fMinY - pSpacing - 4.5f, m_fMaxX - m_fMinX + (pSpacing + 4.5f) * 2f, m_fMaxY - m_fMinY + (pSpacing + 4.5f) * 2f);
		}

		private void WriteStringNS(string pString)
		{
			byte[] array = PDFUtil.StrToByte(pString);
			Write(array, 0, array.Length);
		}

		/// <summary>
		/// Every operand and operator is followed by a space, which acts as the separator in the
		/// content stream.
		/// </summary>
		public void WriteString(string pString)
		{
			byte[] array = PDFUtil.StrToByte(pString);
			Write(array, 0, array.Length);
			WriteByte(32);
		}

		private void WriteFloat(float pFloat)
		{
			float num = Math.Abs(pFloat);
			string text;
			// Tiny magnitudes are written as 0 to avoid exponent notation.
			if (num < 0.0001f)
			{
				text = "0";
			}
			else if (num >= 1E+07f)
			{
				// Large magnitudes use a whole-number format to avoid exponent notation.
				text = pFloat.ToString(".", PDFUtil.NFI);
			}
			else
			{
				text = pFloat.ToString(PDFUtil.NFI);
			}
			WriteString(text);
		}

		private void WriteInt(int pInt)
		{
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
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("ri");
		}

		public void SetFlatnessTolerance(int pFlat)
		{
			WriteInt(pFlat);
			WriteString("i");
		}

		public void SetGraphicsState(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("gs");
		}

		public void Push()
		{
			WriteString("q");
		}

		public void Pop()
		{
			WriteString("Q");
		}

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
		/// Each segment is filled as a polygon outlining the stroke, its half-width scaled by
		/// pressure over pPressureLevels. pPressure must hold one array per segment.
		/// </summary>
		public void FitCurvePressure(List<BBPointF[]> pSegments, List<int[]> pPressure, int pPressureLevels, float pWidth)
		{
			for (int i = 0; i < pSegments.Count; i++)
			{
				BBPointF[] array = pSegments[i];
				int[] array2 = pPressure[i];
				int num = array.Length;
				bool flag = false;
				bool flag2 = false;
				// Short segments whose extent is smaller than the pen width are drawn as a filled
				// dot so they don't collapse into a sliver.
				if (num > 0 && num < 16)
				{
					int num2 = 0;
					int[] array3 = array2;
					foreach (int num3 in array3)
					{
						if (num3 > num2)
						{
							num2 = num3;
						}
					}
					float num4 = (float)num2 / (float)pPressureLevels * pWidth;
					BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(array);
					if (bBRectangleF.Width < num4 && bBRectangleF.Height < num4)
					{
						BBPointF bBPointF = GraphicUtil.FindCenter(bBRectangleF);
						float val = (float)num2 / (float)pPressureLevels * pWidth / 2f;
						float val2 = Math.Max(bBRectangleF.Width / 2f, bBRectangleF.Height / 2f);
						float pRadius = Math.Max(val, val2);
						Ellipse(bBPointF, pRadius);
						flag2 = true;
						flag = true;
					}
				}
				// A single-point segment has no edge to outline, because the first point also
				// counts as the last, so only the dot above can draw it.
				if (num > 1 && !flag2)
				{
					flag = true;
					int num5 = num * 2;
					BBPointF[] array4 = new BBPointF[num5];
					BBPointF bBPointF2 = BBPointF.Empty;
					BBPointF bBPointF3 = BBPointF.Empty;
					for (int j = 0; j < num; j++)
					{
						float num6 = pWidth / 2f;
						if (j < array2.Length)
						{
							num6 = (float)array2[j] / (float)pPressureLevels * pWidth / 2f;
						}
						bool flag3 = j == 0;
						bool flag4 = j == num - 1;
						BBPointF bBPointF4 = BBPointF.Empty;
						BBPointF bBPointF5 = BBPointF.Empty;
						BBPointF bBPointF6 = array[j];
						if (flag3)
						{
							BBPointF pInP = array[j + 1];
							bBPointF4 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP, 0f - num6);
							bBPointF5 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP, num6);
						}
						else if (flag4)
						{
							BBPointF pInP2 = array[j - 1];
							bBPointF4 = GraphicUtil.GetNormalFromLine(pInP2, bBPointF6, 0f - num6);
							bBPointF5 = GraphicUtil.GetNormalFromLine(pInP2, bBPointF6, num6);
						}
						else
						{
							BBPointF pInP3 = array[j - 1];
							BBPointF pInP4 = array[j + 1];
							if (bBPointF2.IsEmpty)
							{
								bBPointF2 = GraphicUtil.GetNormalFromLine(pInP3, bBPointF6, 0f - num6);
							}
							if (bBPointF3.IsEmpty)
							{
								bBPointF3 = GraphicUtil.GetNormalFromLine(pInP3, bBPointF6, num6);
							}
							BBPointF normalFromLine = GraphicUtil.GetNormalFromLine(bBPointF6, pInP4, 0f - num6);
							BBPointF normalFromLine2 = GraphicUtil.GetNormalFromLine(bBPointF6, pInP4, num6);
							// Interior offsets average the normals of the incoming and outgoing
							// edges to approximate a miter.
							bBPointF4 = GraphicUtil.MidPoint(bBPointF2, normalFromLine);
							bBPointF5 = GraphicUtil.MidPoint(bBPointF3, normalFromLine2);
							bBPointF2 = normalFromLine;
							bBPointF3 = normalFromLine2;
						}
						if (j > 0)
						{
							BBPointF bBPointF7 = array[j - 1];
							BBPointF pInL = array4[(j - 1) * 2];
							BBPointF pInL2 = array4[(j - 1) * 2 + 1];
							// When an offset edge crosses the spine, both ends are pulled to their
							// midpoint to avoid a self-intersecting outline.
							if (GraphicUtil.LinesCross(bBPointF7, pInL, bBPointF6, bBPointF4))
							{
								BBPointF bBPointF8 = GraphicUtil.MidPoint(pInL, bBPointF4);
								bBPointF4 = bBPointF8;
								array4[(j - 1) * 2] = bBPointF8;
							}
							else if (GraphicUtil.LinesCross(bBPointF7, pInL2, bBPointF6, bBPointF5))
							{
								bBPointF5 = GraphicUtil.MidPoint(pInL2, bBPointF5);
								array4[(j - 1) * 2 + 1] = bBPointF5;
							}
						}
						array4[j * 2] = bBPointF4;
						array4[j * 2 + 1] = bBPointF5;
					}
					BBPointF pInP5 = array4[0];
					MoveTo(array4[0]);
					// The outline runs forward along the even-index side, then back along the
					// odd-index side, skipping repeated points.
					for (int k = 2; k < num5; k += 2)
					{
						BBPointF bBPointF9 = array4[k];
						if (!GraphicUtil.ComparePoints(pInP5, bBPointF9))
						{
							LineTo(bBPointF9);
							pInP5 = bBPointF9;
						}
					}
					for (int num7 = num5 - 1; num7 >= 0; num7 -= 2)
					{
						BBPointF bBPointF10 = array4[num7];
						if (!GraphicUtil.ComparePoints(pInP5, bBPointF10))
						{
							LineTo(bBPointF10);
							pInP5 = bBPointF10;
						}
					}
				}
				if (flag)
				{
					ClosePath();
					Fill();
				}
			}
		}

		public void FitCurve(List<BBPointF[]> pSegments, bool pFill, bool pStroke)
		{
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
			Ellipse(pPoint, 1f);
		}

		public void Ellipse(BBPointF pPoint, float pRadius)
		{
			Ellipse(new BBRectangleF(pPoint.X - pRadius, pPoint.Y - pRadius, pRadius * 2f, pRadius * 2f));
		}

		public void Ellipse(BBRectangleF pRect)
		{
			float num = pRect.Width / 2f;
			float num2 = pRect.Height / 2f;
			MoveTo(pRect.X + num, pRect.Y);
			CurveTo(pRect.X + num + num * KAPPA, pRect.Y, pRect.X + pRect.Width, pRect.Y + num2 - num2 * KAPPA, pRect.X + pRect.Width, pRect.Y + num2);
			CurveTo(pRect.X + pRect.Width, pRect.Y + num2 + num2 * KAPPA, pRect.X + num + num * KAPPA, pRect.Y + pRect.Height, pRect.X + num, pRect.Y + pRect.Height);
			CurveTo(pRect.X + num - num * KAPPA, pRect.Y + pRect.Height, pRect.X, pRect.Y + num2 + num2 * KAPPA, pRect.X, pRect.Y + num2);
			CurveTo(pRect.X, pRect.Y + num2 - num2 * KAPPA, pRect.X + num - num * KAPPA, pRect.Y, pRect.X + num, pRect.Y);
			ClosePath();
		}

		/// <summary>
		/// Splits the sweep into pieces of at most 90 degrees, each drawn as one Bézier. A zero or
		/// negative wedge still emits one piece.
		/// </summary>
		public void Arc(BBPointF pCenter, float pRadius, float pStartAngle, float pWedgeAngle, bool pRadians)
		{
			if (!pRadians)
			{
				pStartAngle = (float)(Math.PI / 180.0 * pStartAngle);
				pWedgeAngle = (float)(Math.PI / 180.0 * pWedgeAngle);
			}
			float num = (float)Math.PI / 2f;
			bool flag = true;
			BBPointF bBPointF = BBPointF.Empty;
			do
			{
				float num2 = pWedgeAngle;
				if (pWedgeAngle > num)
				{
					num2 = num;
				}
				float num3 = pStartAngle + num2;
				// Handle length uses tan(a/2) scaled by KAPPA; for a quarter turn tan(45°) = 1,
				// giving the circle constant.
				float num4 = (float)(pRadius * Math.Tan(num2 / 2f));
				if (flag)
				{
					bBPointF = new BBPointF((float)(pRadius * Math.Cos(pStartAngle)) + pCenter.X, (float)(pRadius * Math.Sin(pStartAngle)) + pCenter.Y);
					MoveTo(bBPointF);
					flag = false;
				}
				BBPointF bBPointF2 = new BBPointF((float)(pRadius * Math.Cos(num3)) + pCenter.X, (float)(pRadius * Math.Sin(num3)) + pCenter.Y);
				BBPointF normalFromLine = GraphicUtil.GetNormalFromLine(bBPointF, pCenter, num4);
				BBPointF lineIndent = GraphicUtil.GetLineIndent(bBPointF, normalFromLine, (0f - num4) * KAPPA);
				BBPointF lineIndent2 = GraphicUtil.GetLineIndent(bBPointF2, normalFromLine, (0f - num4) * KAPPA);
				CurveTo(lineIndent.X, lineIndent.Y, lineIndent2.X, lineIndent2.Y, bBPointF2.X, bBPointF2.Y);
				pWedgeAngle -= num;
				pStartAngle += num2;
				bBPointF = bBPointF2;
			}
			while (pWedgeAngle > 0f);
		}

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

		public void Noop()
		{
			WriteString("n");
		}

		public void Clip()
		{
			WriteString("W");
		}

		public void ClipOddEven()
		{
			WriteString("W*");
		}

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

		public void TextShow(string pVal, float pWordSpacing, float pCharSpacing)
		{
			WriteFloat(pWordSpacing);
			WriteFloat(pCharSpacing);
			PDFString pDFString = new PDFString(pVal, PDFStringEncodeEnum.NONE);
			WriteString(pDFString.ToPDFString());
			WriteString("\"");
		}

		public void TextShow(object[] pArray)
		{
			PDFArray pDFArray = new PDFArray();
			object[] array = pArray;
			foreach (object obj in array)
			{
				if (obj is float)
				{
					pDFArray.Add(new PDFNumberFloat((float)obj));
				}
				else if (obj is string)
				{
					pDFArray.Add(new PDFString(obj as string, PDFStringEncodeEnum.NONE));
				}
			}
			WriteString(pDFArray.ToPDFString());
			WriteString("TJ");
		}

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

		public void SetStrokeColor(params float[] pParams)
		{
			float[] array = pParams;
			foreach (float pFloat in array)
			{
				WriteFloat(pFloat);
			}
			WriteString("SC");
		}

		public void SetStrokeColor(string pResource)
		{
			WriteString("/" + pResource);
			WriteString("SCN");
		}

		public void SetFillColor(params float[] pParams)
		{
			float[] array = pParams;
			foreach (float pFloat in array)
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
			WriteFloat(pColor.R / 255f);
			WriteFloat(pColor.G / 255f);
			WriteFloat(pColor.B / 255f);
			WriteString("SCN");
		}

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
		/// Builds a coloured tiling pattern whose cell equals bbox with no gap, then compresses it
		/// and registers it on pDocObject under resourceName. Nothing is written to this stream.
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
		/// Writes only operands; the caller must follow with the pattern name and the colour
		/// operator.
		/// </summary>
		public void SetUncoloredPatternOperands(float pR, float pG, float pB)
		{
			WriteFloat(pR);
			WriteFloat(pG);
			WriteFloat(pB);
		}

		public void SetShading(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("sh");
		}

		public void Do(string pName)
		{
			PDFName pDFName = new PDFName(pName, false);
			WriteString(pDFName.ToPDFString());
			WriteString("Do");
		}

		/// <summary>
		/// Generates a unique XObject name, registers the image, and paints it in the current
		/// transform.
		/// </summary>
		public PDFXRefPtr DoImage(Document pDoc, DocObject pDocObject, PDFBitmap pPDFBmp, string pName, ImageTypeEnum pImageType)
		{
			string resourceName = pDocObject.GenerateUniqueResourceName("XObject", pName);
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

		public void BeginMarkedContent(string pTag)
		{
			WriteString("/" + pTag);
			WriteString("BMC");
		}

		public void EndMarkedContent()
		{
			WriteString("EMC");
		}

		public int DrawTable(PDFFontItem pFontHeader, PDFFontItem pFontCells, string pFontHeaderResource, string pFontCellsResource, float pFontSize, float pX, float pY, float pHeight, float[] pHeaderWidths, string[] pHeaders, string[,] pData, bool pShowLines, bool[] pRightAlignNumbers, int pStartIndex, RowHandler pRowHandler, float pLineHeightFactor = 1f, float pFirstLineFactor = 1f, bool pWordWrapHeaders = true, bool pGrayLines = false, bool pDrawHorzLines = false, bool[] pIsGroupHeader = null, Dictionary<int, float> pExtraRowHeights = null, List<PDFFontItem> pFontItems = null, object pTag = null)
		{
			float num = 0f;
			float[] array = pHeaderWidths;
			foreach (float num2 in array)
			{
				num += num2;
			}
			float headerHeight = GetHeaderHeight(pFontHeader, pFontSize);
			if (pShowLines)
			{
				if (pGrayLines)
				{
					SetStrokeRGB(BBColor.DarkGray);
				}
				BBRectangleF pRect = new BBRectangleF(pX, pY - pHeight, num, pHeight);
				Rectangle(pRect);
				Stroke();
				DrawLine(pX, pY - headerHeight, pX + num, pY - headerHeight);
			}
			float num3 = pY - headerHeight;
			float num4 = pX;
			if (pGrayLines)
			{
				SetStrokeRGB(BBColor.DarkGray);
			}
			for (int j = 0; j < pHeaderWidths.Length; j++)
			{
				float num5 = pHeaderWidths[j];
				string text = pHeaders[j];
				if (!string.IsNullOrEmpty(text))
				{
					BeginText();
					SetTextFont(pFontHeaderResource, pFontSize);
					TextAlignEnum pAlignment = ((pRightAlignNumbers[j] && NUMBER_MONEY_REGEX.IsMatch(text)) ? TextAlignEnum.Right : TextAlignEnum.Left);
					// Cell text width is the column width minus TABLE_PADDING on both sides (2*4).
					float num6 = num5 - 8f;
					List<string> pLines;
					List<bool> pLineReturns;
					if (pWordWrapHeaders)
					{
						WordWrap(text, pFontHeader, pFontSize, num6, 0f, out pLines, out pLineReturns);
					}
					else
					{
						UpdateHeaderText(text, pFontHeader, pFontSize, num5, out pLines, out pLineReturns);
					}
					DrawCell(pLines, pLineReturns, pFontHeader, pFontSize, pAlignment, new BBPointF(num4 + 4f, pY - GetTextOffset(pFontHeader, pFontSize)), num6);
					EndText();
				}
				num4 += num5;
				if (pShowLines && pExtraRowHeights == null && j < pHeaderWidths.Length - 1)
				{
					MoveTo(num4, pY);
					LineTo(num4, pY - pHeight);
					Stroke();
				}
			}
			int num7 = 0;
			if (pData != null)
			{
				num7 = pData.GetUpperBound(0) + 1;
				// Nominal single-line row height. Example: size 10 and factor 1 give 10*1.15+4 =
				// 15.5.
				float num8 = pLineHeightFactor * pFontSize * 1.15f + 4f;
				// Baseline offset below the header line; for size 10 it is 15.5*0.5+4 = 11.75.
				float num9 = num8 * 0.5f + 0.4f * pFontSize;
				float num10 = num3 - num9;
				for (int k = pStartIndex; k < num7; k++)
				{
					List<List<string>> list = new List<List<string>>();
					List<List<bool>> list2 = new List<List<bool>>();
					PDFFontItem pFont = ((pFontItems != null) ? pFontItems[k] : pFontCells);
					int num11 = 1;
					for (int l = 0; l < pHeaderWidths.Length; l++)
					{
						float num12 = pHeaderWidths[l];
						string pText = pData[k, l];
						float num13 = num12 - 8f;
						List<string> pLines3;
						List<bool> pLineReturns3;
						WordWrap(pText, pFont, pFontSize, num13, 0f, out pLines3, out pLineReturns3);
						list.Add(pLines3);
						list2.Add(pLineReturns3);
						if (pLines3.Count > num11)
						{
							num11 = pLines3.Count;
						}
					}
					// Row height is the tallest wrapped cell. Single-line rows use the line-height
					// factor, and multi-line rows get 9 extra points in place of it.
					float num14 = (float)num11 * pFontSize * 1.15f;
					if (num11 == 1)
					{
						num14 *= pLineHeightFactor;
					}
					num14 += 4f;
					if (num11 > 1)
					{
						num14 += 9f;
					}
					float value = 0f;
					if (pExtraRowHeights != null && pExtraRowHeights.TryGetValue(k, out value))
					{
						num14 += value;
					}
					// A page break occurs when the next row would cross the bottom edge pY -
					// pHeight. A group header also needs room for one following row, so it is not
					// left alone at the bottom. The first row is always drawn, so a row taller
					// than the page cannot loop forever.
					if ((k > pStartIndex && num10 - num14 < pY - pHeight) || (pIsGroupHeader != null && pIsGroupHeader[k] && k > pStartIndex && num10 - 2f * num14 < pY - pHeight))
					{
						if (pShowLines && pExtraRowHeights != null)
						{
							num4 = pX;
							for (int m = 0; m < pHeaderWidths.Length; m++)
							{
								if (m < pHeaderWidths.Length - 1)
								{
									num4 += pHeaderWidths[m];
									MoveTo(num4, num10 + num9);
									LineTo(num4, pY - pHeight);
									Stroke();
								}
							}
						}
						// Returns the index of the first row not drawn, so the caller can resume
						// on the next page by passing it as pStartIndex.
						return k;
					}
					num4 = pX + 4f;
					for (int n = 0; n < pHeaderWidths.Length; n++)
					{
						List<string> list3 = list[n];
						List<bool> list4 = list2[n];
						float num15 = pHeaderWidths[n];
						BBPointF point = new BBPointF(num4, num10);
						// A cell of the form %name% draws the named XObject scaled to one text
						// line height, not text.
						if (list3.Count == 1 && list3[0].StartsWith("%") && list3[0].EndsWith("%"))
						{
							string text2 = list3[0].Substring(1, list3[0].Length - 2);
							float num16 = pFontSize * 1.15f;
							Push();
							TransformMatrix(num16 / 72f, 0f, 0f, num16 / 72f, point.X + 2f, point.Y - 2f);
							Do(text2);
							Pop();
						}
						else
						{
							BeginText();
							if (pFontCells == pFont)
							{
								SetTextFont(pFontCellsResource, pFontSize);
							}
							else
							{
								SetTextFont(pFont.ResourceName, pFontSize);
							}
							string text3 = pData[k, n];
							TextAlignEnum pAlignment2 = ((pRightAlignNumbers[n] && NUMBER_MONEY_REGEX.IsMatch(text3)) ? TextAlignEnum.Right : TextAlignEnum.Left);
							DrawCell(list3, list4, pFont, pFontSize, pAlignment2, point, num15 - 8f);
							BBPointF item = new BBPointF(point.X, num3);
							// Cell locations are collected only for the current row so that
							// pRowHandler can query them through GetCellLocation. They are cleared
							// after the handler returns.
							m_oCellLocations.Add(item);
							EndText();
						}
						if (n < pHeaders.Length - 1)
						{
							num4 += num15;
						}
						if (pShowLines && pExtraRowHeights != null && n < pHeaderWidths.Length - 1)
						{
							MoveTo(num4 - 4f, num10 + num9);
							// Vertical separators exclude any extra row height taken from
							// pExtraRowHeights.
							LineTo(num4 - 4f, num10 + num9 - (num14 - value));
							Stroke();
						}
					}
					num3 -= num14;
					if (pDrawHorzLines)
					{
						DrawLine(pX, num3, pX + num, num3);
						if (value > 0f)
						{
							float num17 = num3 + value;
							DrawLine(pX, num17, pX + num, num17);
						}
					}
					// A false return from the handler stops the table; returning the row count
					// marks all rows as done.
					if (pRowHandler != null && !pRowHandler(k, new BBRectangleF(pX, num10 - num14 + pFontSize * 1.15f + GetTextDescent(pFont, pFontSize), num, num14), pTag))
					{
						m_oCellLocations.Clear();
						return num7;
					}
					m_oCellLocations.Clear();
					num10 -= num14;
				}
				if (pShowLines && pExtraRowHeights != null)
				{
					num4 = pX;
					for (int num18 = 0; num18 < pHeaderWidths.Length; num18++)
					{
						if (num18 < pHeaderWidths.Length - 1)
						{
							num4 += pHeaderWidths[num18];
							MoveTo(num4, num10 + num9);
							LineTo(num4, pY - pHeight);
							Stroke();
						}
					}
				}
			}
			return num7;
		}

		/// <summary>
		/// Truncates the header one character at a time and appends "..." until it fits the column
		/// less its padding. If the text is already fitted, it is returned unchanged.
		/// </summary>
		private void UpdateHeaderText(string pText, PDFFontItem pFontHeader, float pFontSize, float pColumnWidth, out List<string> pLines, out List<bool> pLineReturns)
		{
			string text = pText;
			string text2 = pText;
			float num = MeasureString(pText, pFontHeader, pFontSize);
			float num2 = pColumnWidth - 8f;
			while (num > num2 && text.Length > 0)
			{
				text = text.Remove(text.Length - 1, 1);
				text2 = text + "...";
				num = MeasureString(text2, pFontHeader, pFontSize);
			}
			pLines = new List<string>();
			pLines.Add(text2);
			pLineReturns = new List<bool>();
			pLineReturns.Add(true);
		}

		public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, out List<string> pLines, out List<bool> pLineReturns)
		{
			WordWrap(pText, pFont, pFontSize, pWidth, pFirstLineOffset, null, out pLines, out pLineReturns, out List<WordWrapToken> _);
		}

		public void WordWrap(string pText, PDFFontItem pFont, float pFontSize, float pWidth, float pFirstLineOffset, out List<string> pLines, out List<bool> pLineReturns)
		{
			WordWrap(pText, pFont, pFontSize, pWidth, pFirstLineOffset, null, out pLines, out pLineReturns, out List<WordWrapToken> _);
		}

		/// <summary>
		/// Same wrapping rules as the string overloads, without token markers, using per-character
		/// widths from the font-mapped string.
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
			float num = 0f;
			int num2 = 0;
			int num3 = 0;
			for (int i = 0; i < stringWithFonts.Text.Length; i++)
			{
				char c = stringWithFonts.Text[i];
				if (i > 0 && stringWithFonts.Text[i - 1] == ' ')
				{
					num2 = i;
				}
				bool flag = c == '\r';
				if (flag)
				{
					num2 = i;
				}
				float num4 = (float)stringWithFonts.GetCharacterWidth(i) * pFontSize;
				float num5 = num + num4 - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				if (flag || num5 > 0f)
				{
					num = 0f;
					int num6 = -1;
					if (num2 > num3)
					{
						num6 = num2;
					}
					else if (i > 0)
					{
						num6 = i;
					}
					if (num6 > num3)
					{
						FontMappedString item = stringWithFonts.Substring(num3, num6 - num3);
						pLines.Add(item);
						pLineReturns.Add(flag);
						num3 = num6;
						// Rewinds so the text after the break is measured again from zero width.
						i = num6 - 1;
						if (flag)
						{
							num3++;
							i++;
						}
					}
					else
					{
						pLines.Add(new FontMappedString(stringWithFonts.Fonts));
						pLineReturns.Add(flag);
						num3++;
					}
				}
				else
				{
					num += num4;
				}
			}
			if (num3 < stringWithFonts.Text.Length)
			{
				FontMappedString item2 = stringWithFonts.Substring(num3);
				pLines.Add(item2);
				pLineReturns.Add(true);
			}
		}

		public void WordWrap(string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineOffset, string pTokenIdentifier, out List<string> pLines, out List<bool> pLineReturns, out List<WordWrapToken> pTokens)
		{
			pLines = new List<string>();
			pLineReturns = new List<bool>();
			pTokens = new List<WordWrapToken>();
			// A text that both starts and ends with "%" is passed through as one unwrapped line;
			// table cells treat such text as the name of an XObject to draw instead of text.
			if (pText.StartsWith("%") && pText.EndsWith("%"))
			{
				pLines.Add(pText);
				pLineReturns.Add(false);
				return;
			}
			float num = 0f;
			int num2 = 0;
			int num3 = 0;
			bool flag = false;
			int num4 = -1;
			float num5 = 0f;
			for (int i = 0; i < pText.Length; i++)
			{
				char c = pText[i];
				// Token markers are matched by their first character, then the rest of the
				// identifier must repeat that same character; a marker cut short by the end of
				// the text does not match.
				if (!string.IsNullOrEmpty(pTokenIdentifier) && pTokenIdentifier[0] == c)
				{
					bool flag2 = true;
					for (int j = 1; j < pTokenIdentifier.Length; j++)
					{
						if (j + i >= pText.Length || pText[j + i] != pText[i])
						{
							flag2 = false;
							break;
						}
					}
					if (flag2)
					{
						// An opening marker records where the token text starts and the width
						// consumed so far; the closing marker emits the token with its X offset
						// and width measured on the current line.
						if (flag)
						{
							WordWrapToken item = new WordWrapToken
							{
								Token = pText.Substring(num4, i - num4),
								X = num5,
								Width = num - num5,
								Line = pLines.Count
							};
							pTokens.Add(item);
							flag = false;
						}
						else
						{
							num4 = i + pTokenIdentifier.Length;
							num5 = num;
							flag = true;
						}
						// Skips the rest of the marker so it never contributes width or becomes a
						// break point.
						i += pTokenIdentifier.Length - 1;
						continue;
					}
				}
				// A break point is remembered just after each space, so a wrapped line keeps its
				// trailing space and the next line starts on the following word.
				if (i > 0 && pText[i - 1] == ' ')
				{
					num2 = i;
				}
				bool flag3 = c == '\r';
				if (flag3)
				{
					num2 = i;
				}
				float num6 = pFont.GetWidth(c) * pFontSize;
				// The first line is shorter by pFirstLineOffset. Example: width 100 and offset 30
				// give 70 on line one and 100 on the later lines.
				float num7 = num + num6 - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				if (flag3 || num7 > 0f)
				{
					num = 0f;
					int num8 = -1;
					if (num2 > num3)
					{
						// Breaks at the last word boundary on this line; with no boundary the word
						// is split at the current character, so an overlong word is cut mid-word
						// rather than overflowing.
						num8 = num2;
					}
					else if (i > 0)
					{
						num8 = i;
					}
					if (num8 > num3)
					{
						string item2 = pText.Substring(num3, num8 - num3);
						if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(item2))
						{
							item2 = item2.Replace(pTokenIdentifier, "");
						}
						pLines.Add(item2);
						pLineReturns.Add(flag3);
						num3 = num8;
						// Rewinds the loop so the characters after the break are measured again
						// for the new line; the loop increment lands on num8.
						i = num8 - 1;
						// A token opened after the break point is dropped from pending state,
						// because its start belongs to text that is re-scanned on the next line.
						if (flag && i < num4)
						{
							flag = false;
						}
						if (flag3)
						{
							// A carriage return is consumed here so it never appears at the start
							// of the next line.
							num3++;
							i++;
						}
					}
					else
					{
						// When no progress is possible, for example a single character wider than
						// the line, an empty line is emitted and one character is skipped so the
						// loop always advances.
						pLines.Add(string.Empty);
						pLineReturns.Add(flag3);
						num3++;
					}
				}
				else
				{
					num += num6;
				}
			}
			// The remainder after the last break becomes the final line and is flagged as ending
			// in a return.
			if (num3 < pText.Length)
			{
				string text = pText.Substring(num3);
				if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(text))
				{
					text = text.Replace(pTokenIdentifier, "");
				}
				pLines.Add(text);
				pLineReturns.Add(true);
			}
		}

		/// <summary>
		/// Same algorithm as the IBuilderFont overload; keep the two in step when changing the
		/// wrapping rules.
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
			float num = 0f;
			int num2 = 0;
			int num3 = 0;
			bool flag = false;
			int num4 = -1;
			float num5 = 0f;
			for (int i = 0; i < pText.Length; i++)
			{
				char c = pText[i];
				if (!string.IsNullOrEmpty(pTokenIdentifier) && pTokenIdentifier[0] == c)
				{
					bool flag2 = true;
					for (int j = 1; j < pTokenIdentifier.Length; j++)
					{
						if (j + i >= pText.Length || pText[j + i] != pText[i])
						{
							flag2 = false;
							break;
						}
					}
					if (flag2)
					{
						if (flag)
						{
							WordWrapToken item = new WordWrapToken
							{
								Token = pText.Substring(num4, i - num4),
								X = num5,
								Width = num - num5,
								Line = pLines.Count
							};
							pTokens.Add(item);
							flag = false;
						}
						else
						{
							num4 = i + pTokenIdentifier.Length;
							num5 = num;
							flag = true;
						}
						i += pTokenIdentifier.Length - 1;
						continue;
					}
				}
				if (i > 0 && pText[i - 1] == ' ')
				{
					num2 = i;
				}
				bool flag3 = c == '\r';
				if (flag3)
				{
					num2 = i;
				}
				float num6 = (float)pFont.GetWidth(c) * pFontSize;
				float num7 = num + num6 - (float)((pLines.Count == 0) ? (pWidth - pFirstLineOffset) : pWidth);
				if (flag3 || num7 > 0f)
				{
					num = 0f;
					int num8 = -1;
					if (num2 > num3)
					{
						num8 = num2;
					}
					else if (i > 0)
					{
						num8 = i;
					}
					if (num8 > num3)
					{
						string item2 = pText.Substring(num3, num8 - num3);
						if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(item2))
						{
							item2 = item2.Replace(pTokenIdentifier, "");
						}
						pLines.Add(item2);
						pLineReturns.Add(flag3);
						num3 = num8;
						i = num8 - 1;
						if (flag && i < num4)
						{
							flag = false;
						}
						if (flag3)
						{
							num3++;
							i++;
						}
					}
					else
					{
						pLines.Add(string.Empty);
						pLineReturns.Add(flag3);
						num3++;
					}
				}
				else
				{
					num += num6;
				}
			}
			if (num3 < pText.Length)
			{
				string text = pText.Substring(num3);
				if (!string.IsNullOrEmpty(pTokenIdentifier) && !string.IsNullOrEmpty(text))
				{
					text = text.Replace(pTokenIdentifier, "");
				}
				pLines.Add(text);
				pLineReturns.Add(true);
			}
		}

		public float MeasureString(string pText, PDFFontItem pFont, float pFontSize)
		{
			float num = 0f;
			string text = pText;
			for (int i = 0; i < text.Length; i++)
			{
				char pChar = text[i];
				num += (float)pFont.GetWidth(pChar) * pFontSize;
			}
			return num;
		}

		/// <summary>
		/// Draws wrapped lines inside an open text object. Td offsets are relative to the previous
		/// line start, so centred and right-aligned lines pass the difference from the previous x.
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
					float num4 = MeasureString(pText, pFont, pFontSize);
					x2 = x + (pWidth - num4) / 2f;
					TextStartLine(x2, y);
					break;
				}
				case TextAlignEnum.Right:
				{
					float num3 = MeasureString(pText, pFont, pFontSize);
					x2 = x + pWidth - num3;
					TextStartLine(x2, y);
					break;
				}
				}
				for (int i = 0; i < pLines.Count; i++)
				{
					string text = pLines[i];
					_ = pLineReturns[i];
					float num5 = MeasureString(text.Trim(), pFont, pFontSize);
					TextShow(pFont.EncodeStringForContentStream(text));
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
						num5 = MeasureString(pText2, pFont, pFontSize);
						float num2 = x + (pWidth - num5) / 2f;
						TextStartLine(num2 - x2, (0f - pFontSize) * 1.15f);
						x2 = num2;
						break;
					}
					case TextAlignEnum.Right:
					{
						num5 = MeasureString(pText2, pFont, pFontSize);
						float num2 = x + pWidth - num5;
						TextStartLine(num2 - x2, (0f - pFontSize) * 1.15f);
						x2 = num2;
						break;
					}
					}
				}
			}
		}

		private float GetHeaderHeight(PDFFontItem pFont, float pFontSize)
		{
			// Font metrics are in thousandths of an em. The header is one ascent-to-descent band
			// plus 8 points of padding.
			return (pFont.Ascent - pFont.Descent) / 1000f * pFontSize + 8f;
		}

		private float GetTextOffset(PDFFontItem pFont, float pFontSize)
		{
			float num = GetHeaderHeight(pFont, pFontSize);
			float num2 = pFont.Ascent / 1000f * pFontSize;
			// Centres the ascent inside the header band and returns the baseline drop from the
			// top.
			return (num - num2) / 2f + num2;
		}

		private float GetTextDescent(PDFFontItem pFont, float pFontSize)
		{
			return pFont.Descent / 1000f * pFontSize;
		}

		/// <summary>
		/// Valid only inside a pRowHandler callback, because the list is cleared after each row.
		/// </summary>
		public BBPointF GetCellLocation(int idx)
		{
			return m_oCellLocations[idx];
		}
	}
}
