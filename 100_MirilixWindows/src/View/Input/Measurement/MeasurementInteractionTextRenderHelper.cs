/*
 * Formats measurement values (distance, area, volume, angle) through a Measure and draws them as
 * black text labels on an APDFGraphics surface. Area, volume and angle labels go through one
 * overload that centres the label on a single screen point. Distance labels go through another
 * overload that picks a font, turns the text to the line's angle and places up to two labels along
 * the segment. Every drawing path builds its transform from scratch and calls ResetTransform
 * afterwards, so no transform carries over to the next draw.
 */
using System;
using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Dependencies;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.View.Input.Measurement
{
	public static class MeasurementInteractionTextRenderHelper
	{
		/// <summary>
		/// Draw distance text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint1">pScreenPoint1</param>
		/// <param name="pScreenPoint2">pScreenPoint2</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pLength">pLength</param>
		/// <param name="pTotalSegmentLength">pTotalSegmentLength</param>
		/// <returns>BBPointF</returns>
		internal static BBPointF DrawDistanceText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure, float pLength,
			float pTotalSegmentLength = 0f)
		{
			string lengthText = pMeasure.FormatDistanceScaled(pLength);
			// A zero total is treated as "no total", so only the segment label is drawn and the
			// returned point stays BBPointF.Empty.
			string totalLengthText = (pTotalSegmentLength == 0f) ? null : pMeasure.FormatDistanceScaled(pTotalSegmentLength);
			return DrawText(pGraphics, pScreenPoint1, pScreenPoint2, pMeasure, lengthText, totalLengthText);
		}

		/// <summary>
		/// Draw area text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint">pScreenPoint</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pArea">pArea</param>
		/// <returns>BBRectangleF</returns>
		internal static BBRectangleF DrawAreaText(APDFGraphics pGraphics, BBPointF pScreenPoint, Measure pMeasure, float pArea)
		{
			string pText = pMeasure.FormatAreaScaled(pArea);
			return DrawText(pGraphics, pScreenPoint, pMeasure, pText);
		}

		/// <summary>
		/// Draw volume text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint">pScreenPoint</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pArea">pArea</param>
		/// <param name="pDepth">pDepth</param>
		/// <returns>BBRectangleF</returns>
		internal static BBRectangleF DrawVolumeText(APDFGraphics pGraphics, BBPointF pScreenPoint, Measure pMeasure, float pArea,
			float pDepth)
		{
			string pText = pMeasure.FormatVolumeScaled(pArea, pDepth);
			return DrawText(pGraphics, pScreenPoint, pMeasure, pText);
		}

		/// <summary>
		/// Draw angle text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint">pScreenPoint</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pAngle">pAngle</param>
		/// <returns>BBRectangleF</returns>
		internal static BBRectangleF DrawAngleText(APDFGraphics pGraphics, BBPointF pScreenPoint, Measure pMeasure, float pAngle)
		{
			string pText = pMeasure.FormatAngleScaled(pAngle);
			return DrawText(pGraphics, pScreenPoint, pMeasure, pText);
		}

		/// <summary>
		/// Draw text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint">pScreenPoint</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pText">pText</param>
		/// <returns>BBRectangleF</returns>
		private static BBRectangleF DrawText(APDFGraphics pGraphics, BBPointF pScreenPoint, Measure pMeasure, string pText)
		{
			int fontSize = 16;
			AFont font = PDFFactory.Worker.GetFontCache().Helvetica.Font;
			// MeasureStringWidth is multiplied by the font size here, so it gives a width per unit
			// of font size; at size 16 a value of 3.5 becomes 56 pixels.
			float textWidth = FontRenderer.MeasureStringWidth(font, pText, fontSize) * (float)fontSize;
			// The label is shifted left by half its width to centre it on the point, and down by
			// fontSize / 2, which is integer division (16 / 2 = 8).
			BBPointF bBPointF = new BBPointF(pScreenPoint.X - textWidth / 2f, pScreenPoint.Y + (float)(fontSize / 2));
			pGraphics.TranslateTransform(bBPointF.X, bBPointF.Y);
			// Scaling by the font size lets the glyphs be drawn in unit coordinates; the origin
			// was already moved by the earlier translate, so the two calls must stay in this
			// order.
			pGraphics.ScaleTransform((float)fontSize, (float)fontSize);
			BBRectangleF result = FontRenderer.DrawString(pGraphics, font, pGraphics.CreateBrush(PDFColors.Black), pText, fontSize);
			pGraphics.ResetTransform();
			return result;
		}

		/// <summary>
		/// Draw text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint1">pScreenPoint1</param>
		/// <param name="pScreenPoint2">pScreenPoint2</param>
		/// <param name="pMeasure">pMeasure</param>
		/// <param name="pText">pText</param>
		/// <param name="pTotalSegmentLengthText">pTotalSegmentLengthText</param>
		/// <returns>BBPointF</returns>
		private static BBPointF DrawText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, Measure pMeasure,
			string pText, string pTotalSegmentLengthText = null)
		{
			// Builds a reference point at point 1's height, one unit to the left or right of point
			// 2. When the X values differ, the side follows the X order. When the line is
			// vertical, the side follows the Y order instead. The angle below is measured against
			// this point.
			BBPointF bBPointF = (!BBMath.Equals(pScreenPoint1.X, pScreenPoint2.X)) ? ((!(pScreenPoint2.X < pScreenPoint1.X)) ? new BBPointF(pScreenPoint2.X + 1f, pScreenPoint1.Y) : new BBPointF(pScreenPoint2.X - 1f, pScreenPoint1.Y)) : ((!(pScreenPoint1.Y < pScreenPoint2.Y)) ? new BBPointF(pScreenPoint2.X + 1f, pScreenPoint1.Y) : new BBPointF(pScreenPoint2.X - 1f, pScreenPoint1.Y));
			float pAngle = 360f - GraphicUtil.AngleCircle(pScreenPoint2, pScreenPoint1, bBPointF);
			int fontSize = 16;
			AFontItem cBItem = PDFFactory.Worker.GetFontCache().Helvetica;
			// Collects each distinct character once, so the font lookup runs once per character
			// rather than once per occurrence.
			HashSet<char> hashSet = new HashSet<char>();
			foreach (char c in pText)
			{
				if (!hashSet.Contains(c))
				{
					hashSet.Add(c);
				}
			}
			foreach (char pChar in hashSet)
			{
				AFontItem foundFont;
				// Only the first character for which the cache offers a better font changes the
				// font. The loop then stops, so the whole label uses that one font. Which
				// character counts as first depends on the HashSet's enumeration order.
				if (PDFFactory.Worker.GetFontCache().TryFindBetterFont(cBItem, pChar, out foundFont))
				{
					cBItem = foundFont;
					break;
				}
			}
			AFont font = cBItem.Font;
			float textWidth = FontRenderer.MeasureStringWidth(font, pText, fontSize) * (float)fontSize;
			float lineLength = GraphicUtil.LineLength(pScreenPoint1, pScreenPoint2);
			BBPointF result = BBPointF.Empty;
			// At size 16 the gap kept between label and line end is 24 pixels.
			float indent = (float)fontSize * 1.5f;
			// Labels are drawn only when they fit. A 60-pixel text needs a line longer than 84
			// pixels; shorter lines draw nothing and return BBPointF.Empty.
			if (textWidth + indent < lineLength)
			{
				if (pTotalSegmentLengthText != null)
				{
					// The returned point lies one more text width past the total label's position.
					// It is set only when a total is shown.
					result = GraphicUtil.GetLineIndent(pScreenPoint1, pScreenPoint2, 0f - lineLength - textWidth / 2f - indent - textWidth);
				}
				DrawText(pGraphics, pScreenPoint1, pScreenPoint2, pText, pIsTotalSegmentLength: false, lineLength, textWidth, indent, fontSize, pAngle, font);
				if (pTotalSegmentLengthText != null)
				{
					// The total label is placed using the width of the segment text, not its own
					// width.
					DrawText(pGraphics, pScreenPoint1, pScreenPoint2, pTotalSegmentLengthText, pIsTotalSegmentLength: true, lineLength, textWidth, indent, fontSize, pAngle, font);
				}
			}
			return result;
		}

		/// <summary>
		/// Draw Text
		/// </summary>
		/// <param name="pGraphics">pGraphics</param>
		/// <param name="pScreenPoint1">pScreenPoint1</param>
		/// <param name="pScreenPoint2">pScreenPoint2</param>
		/// <param name="pText">pText</param>
		/// <param name="pIsTotalSegmentLength">pIsTotalSegmentLength</param>
		/// <param name="pScreenLength">pScreenLength</param>
		/// <param name="pTextWidth">pTextWidth</param>
		/// <param name="pIndent">pIndent</param>
		/// <param name="pFontSize">pFontSize</param>
		/// <param name="pAngle">pAngle</param>
		/// <param name="pFont">pFont</param>
		private static void DrawText(APDFGraphics pGraphics, BBPointF pScreenPoint1, BBPointF pScreenPoint2, string pText,
			bool pIsTotalSegmentLength, float pScreenLength, float pTextWidth, float pIndent, int pFontSize, float pAngle, AFont pFont)
		{
			// The two labels sit at mirrored offsets. With line length 200, width 60 and indent
			// 24, the segment label gets -146 and the total label gets -254.
			float pIndent2 = (pIsTotalSegmentLength ? ((0f - pScreenLength) - pTextWidth / 2f - pIndent) : ((0f - pScreenLength) + pTextWidth / 2f + pIndent));
			BBPointF lineIndent = GraphicUtil.GetLineIndent(pScreenPoint1, pScreenPoint2, pIndent2);
			pGraphics.TranslateTransform(lineIndent.X, lineIndent.Y);
			pGraphics.ScaleTransform((float)pFontSize, (float)pFontSize);
			pGraphics.RotateTransform(pAngle);
			// This runs after the scale and rotate, so the offsets are in font units along the
			// rotated axes. Half the width in font units centres the text on the anchor, and -0.1
			// lifts it by 1.6 pixels at size 16.
			pGraphics.TranslateTransform((0f - (pTextWidth / (float)pFontSize)) / 2f, -0.1f);
			FontRenderer.DrawString(pGraphics, pFont, pGraphics.CreateBrush(PDFColors.Black), pText, pFontSize);
			pGraphics.ResetTransform();
		}
	}
}
