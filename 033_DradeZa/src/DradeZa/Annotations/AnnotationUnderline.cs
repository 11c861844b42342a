/*
 * Draws underline and squiggly text-markup annotations. The mode comes either from the constructor
 * or from the parsed subtype. RebuildData writes the Subtype and IT entries and records stroke
 * commands into an appearance stream. DrawNoApStream paints the same shapes straight onto a
 * graphics surface. Both paths get the wavy line from BuildSquiggly, which sends its points
 * through move-to and line-to callbacks so a content builder or a graphics path can consume the
 * same geometry.
 */
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Properties;
using System.Collections.Generic;
using System.Drawing;

namespace DradeZa.Annotations
{
	public class AnnotationUnderline : AnnotationTextMarkup
	{
		public enum UnderlineModeEnum
		{
			Underline,
			Squiggly
		}
		public const string NAME = "DradeZa.Annotations.AnnotationUnderline";

		/// <summary>
		/// Set by the mode constructor or by ParseData; otherwise it keeps the enum default,
		/// Underline.
		/// </summary>
		public AnnotationUnderline.UnderlineModeEnum m_eUnderlineMode;

		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.Underline;
			}
		}

		internal AnnotationUnderline(Document pDoc, Page pParent, PDFDictionary pDict) : base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationUnderline(Document pDoc, Page pParent, AnnotationUnderline.UnderlineModeEnum pMode) : base(pDoc, pParent)
		{
			this.m_eUnderlineMode = pMode;
		}

		public override Color DefaultTextColor
		{
			get
			{
				return Color.FromArgb(0, 255, 0);
			}
		}

		public AnnotationUnderline.UnderlineModeEnum Mode
		{
			get
			{
				return this.m_eUnderlineMode;
			}
			set
			{
				this.m_eUnderlineMode = value;
			}
		}

		/// <summary>
		/// Only the two known modes pick a resource string; the result is then encoded as a PDF
		/// text string into the Subj entry.
		/// </summary>
		public override void SetSubject()
		{
			switch (this.m_eUnderlineMode)
			{
			case AnnotationUnderline.UnderlineModeEnum.Underline:
				this.m_sSubject = Resources.MsgSubjectUnderline;
				break;
			case AnnotationUnderline.UnderlineModeEnum.Squiggly:
				this.m_sSubject = Resources.MsgSubjectSquiggly;
				break;
			}
			this.bmc["Subj"] = new PDF.PDFTypes.Extended.PDFTextString(this.m_sSubject).Encode();
		}

		protected override void CreateDefault()
		{
			base.CreateDefault();
			// Starts as Underline; RebuildData rewrites Subtype from the current mode.
			this.bmc["Subtype"] = new PDFName("Underline", false);
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);
			string subType;
			// The mode changes only for the subtypes Underline or Squiggly; any other or a null
			// subtype leaves it as it was.
			if ((subType = this.m_sSubType) != null)
			{
				if (!(subType == "Underline"))
				{
					if (!(subType == "Squiggly"))
					{
						return;
					}
					this.m_eUnderlineMode = AnnotationUnderline.UnderlineModeEnum.Squiggly;
				}
				else
				{
					this.m_eUnderlineMode = AnnotationUnderline.UnderlineModeEnum.Underline;
				}
			}
		}

		protected override void RebuildData()
		{
			HandlerPointF pMoveToHandler = null;
			HandlerPointF pLineToHandler = null;
			// Squiggly writes an IT entry named Underline, while plain underline removes any IT
			// left from an earlier squiggly state.
			switch (this.m_eUnderlineMode)
			{
			case AnnotationUnderline.UnderlineModeEnum.Underline:
				this.bmc["Subtype"] = new PDFName("Underline", false);
				this.bmc.Remove("IT");
				break;
			case AnnotationUnderline.UnderlineModeEnum.Squiggly:
				this.bmc["Subtype"] = new PDFName("Squiggly", false);
				this.bmc["IT"] = new PDFName("Underline", false);
				break;
			}
			bool pContainsXObject;
			FormObject formObject = this.CreateAPObject(out pContainsXObject);
			PDFContentBuilder pDFContentBuilder = new PDFContentBuilder();
			// When opacity is below full, fill and stroke alpha go into an extended graphics
			// state, which the content selects by the name BBGS.
			if (this.m_fOpacity != 1f)
			{
				PDFExtendedGraphicsState pDFExtendedGraphicsState = this.CreateExtendedGraphicsState(formObject);
				pDFExtendedGraphicsState.AlphaFill = this.m_fOpacity;
				pDFExtendedGraphicsState.AlphaStroke = this.m_fOpacity;
				pDFContentBuilder.SetGraphicsState("BBGS");
			}
			pDFContentBuilder.SetStrokeRGB(this.m_oColor);
			float value;
			foreach (PointF[] current in this.m_oQuadPoints)
			{
				// The distance from quad point 0 to point 2 serves as the line height, and 0.1428
				// of it is the offset. For example, a height of 14 gives an offset of about 2.0.
				float num = GraphicUtil.LineLength(current[0], current[2]);
				float num2 = num * 0.1428f;
				switch (this.m_eUnderlineMode)
				{
				case AnnotationUnderline.UnderlineModeEnum.Underline:
				{
					value = num * AnnotationUnderline.LINE_WIDTH_RATIO;
					pDFContentBuilder.SetLineWidth(value);
					// Both endpoints are pushed off the edge from point 2 to point 3 by the
					// offset, giving one straight stroke per quad.
					PointF normalFromLine = GraphicUtil.GetNormalFromLine(current[3], current[2], num2);
					PointF normalFromLine2 = GraphicUtil.GetNormalFromLine(current[2], current[3], -num2);
					pDFContentBuilder.MoveTo(normalFromLine);
					pDFContentBuilder.LineTo(normalFromLine2);
					pDFContentBuilder.Stroke();
					break;
				}
				case AnnotationUnderline.UnderlineModeEnum.Squiggly:
				{
					// The squiggly stroke is one third as wide as the underline stroke and uses
					// round joins and caps.
					float value2 = num * AnnotationUnderline.LINE_WIDTH_RATIO * 0.33333334f;
					pDFContentBuilder.SetLineWidth(value2);
					pDFContentBuilder.SetLineJoin(1);
					pDFContentBuilder.SetLineCap(1);
					pDFContentBuilder.SetMiterLimit(10f);
					// The callbacks are created once, on the first squiggly quad, and reused; they
					// capture the content builder.
					if (pMoveToHandler== null)
					{
						pMoveToHandler = delegate(PointF pPoint)
						{
							pDFContentBuilder.MoveTo(pPoint);
						};
					}
					if (pLineToHandler == null)
					{
						pLineToHandler = delegate(PointF pPoint)
						{
							pDFContentBuilder.LineTo(pPoint);
						};
					}
					AnnotationUnderline.BuildSquiggly(current, num, num2, pMoveToHandler, pLineToHandler);
					pDFContentBuilder.Stroke();
					break;
				}
				}
			}
			// The bounds of the recorded content, with zero padding, become the appearance
			// object's box before the base rebuild runs.
			RectangleF boundingBox = pDFContentBuilder.GetBoundingBox(0f);
			this.InitializeAPObjects(formObject, pContainsXObject, pDFContentBuilder, boundingBox);
			base.RebuildData();
		}

		public static void BuildSquiggly(PointF[] pQuadPoints, float pHeight, float pOffset, HandlerPointF pMoveToHandler, HandlerPointF pLineToHandler)
		{
			// Height 72 gives unit 1, step 18, base amplitude 2.25 and extra amplitude 12 - 2 =
			// 10. Each step draws a low point, a peak half a step on, and a low point a full step
			// on.
			float num = pHeight / 72f;
			float num2 = 0.25f * pHeight;
			float num3 = num * 2f + num / 4f;
			float num4 = 0.16666667f * pHeight - num * 2f;
			float num5 = GraphicUtil.LineLength(pQuadPoints[2], pQuadPoints[3]);
			float num6 = 0f;
			// A height of zero or below makes the step non-positive, and the loop then draws
			// nothing.
			while (num6 < num5 && num2 > 0f)
			{
				// A positive value means this step runs past the end of the edge. It is then
				// turned into the length that remains.
				float num7 = num6 + num2 - num5;
				bool flag = num7 > 0f;
				bool flag2 = false;
				PointF lineIndent = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -num6);
				PointF lineIndent2;
				PointF lineIndent3;
				if (flag)
				{
					num7 = num2 - num7;
					// With an edge of 40 and a step of 18, the step at 36 has 4 left, which is
					// under half a step. It ends at point 3 with a peak scaled by 4/18 and no
					// third point.
					if (num7 < num2 / 2f)
					{
						lineIndent2 = pQuadPoints[3];
						lineIndent3 = PointF.Empty;
						flag2 = true;
					}
					else
					{
						lineIndent2 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(num6 + num2 / 2f));
						lineIndent3 = pQuadPoints[3];
					}
				}
				else
				{
					lineIndent2 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(num6 + num2 / 2f));
					lineIndent3 = GraphicUtil.GetLineIndent(pQuadPoints[2], pQuadPoints[3], -(num6 + num2));
				}
				PointF normalFromLine = GraphicUtil.GetNormalFromLine(lineIndent, pQuadPoints[3], -num3);
				PointF pPoint = PointF.Empty;
				PointF pPoint2 = PointF.Empty;
				if (flag)
				{
					if (flag2)
					{
						float num8 = num7 / num2;
						pPoint = GraphicUtil.GetNormalFromLine(lineIndent2, pQuadPoints[2], num3 + num4 * num8 * 2f);
					}
					else
					{
						float num9 = 1f - num7 / num2;
						pPoint = GraphicUtil.GetNormalFromLine(lineIndent2, pQuadPoints[3], -(num3 + num4));
						pPoint2 = GraphicUtil.GetNormalFromLine(lineIndent3, pQuadPoints[2], num3 + num4 * num9 * 2f);
					}
				}
				else
				{
					pPoint = GraphicUtil.GetNormalFromLine(lineIndent2, pQuadPoints[3], -(num3 + num4));
					pPoint2 = GraphicUtil.GetNormalFromLine(lineIndent3, pQuadPoints[3], -num3);
				}
				// Only the first point of the edge starts a subpath; every later point continues
				// it.
				if (num6 == 0f)
				{
					pMoveToHandler(normalFromLine);
				}
				else
				{
					pLineToHandler(normalFromLine);
				}
				pLineToHandler(pPoint);
				if (!flag2)
				{
					pLineToHandler(pPoint2);
				}
				num6 += num2;
			}
		}

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			Color pColor = pDrawParams.ChangeBlackColor(this.m_oColor);
			if (this.m_fOpacity < 1f)
			{
				// Opacity becomes the alpha byte; for example, 0.5 gives 127.
				pColor = Color.FromArgb((int)((byte)(this.m_fOpacity * 255f)), pColor);
			}
			// A zero border width falls back to 0.01, though each quad then sets the pen width
			// from its own height.
			IPDFPen ipDFPen = g.CreatePen(pColor, (this.m_fBorderWidth == 0f) ? 0.01f : this.m_fBorderWidth);
			float num;
			foreach (PointF[] current in this.m_oQuadPoints)
			{
				num = GraphicUtil.LineLength(current[0], current[2]);
				float num2 = num * 0.1428f;
				switch (this.m_eUnderlineMode)
				{
				case AnnotationUnderline.UnderlineModeEnum.Underline:
				{
					float width = num * AnnotationUnderline.LINE_WIDTH_RATIO;
					ipDFPen.Width = width;
					PointF normalFromLine = GraphicUtil.GetNormalFromLine(current[3], current[2], num2);
					PointF normalFromLine2 = GraphicUtil.GetNormalFromLine(current[2], current[3], -num2);
					g.DrawLine(ipDFPen, normalFromLine, normalFromLine2);
					break;
				}
				case AnnotationUnderline.UnderlineModeEnum.Squiggly:
				{
					bool pFirst = true;
					var pCachePoint = PointF.Empty;

					float width2 = num * AnnotationUnderline.LINE_WIDTH_RATIO * 0.33333334f;
					ipDFPen.Width = width2;
					ipDFPen.MiterLimit = 10f;
					ipDFPen.StrokeLineJoin = PDFLineJoin.Round;
					ipDFPen.StrokeLineCap = PDFLineCap.Round;
					var pPath = g.CreateGraphicsPath();
					// A move closes the figure before it if there is one and caches the new start.
					// Each line adds a segment from the cached point and then advances it.
					HandlerPointF pMoveToHandler = delegate(PointF pPoint)
					{
						if (!pFirst)
						{
							pPath.CloseFigure();
						}
						pFirst = false;
						pCachePoint = pPoint;
					};
					HandlerPointF pLineToHandler =  delegate(PointF pPoint)
					{
						pPath.AddLine(pCachePoint, pPoint);
						pCachePoint = pPoint;
					};
					AnnotationUnderline.BuildSquiggly(current, num, num2, pMoveToHandler, pLineToHandler);
					// A fresh path is built, drawn and disposed for each quad.
					g.DrawPath(ipDFPen, pPath);
					pPath.Dispose();
					break;
				}
				}
			}
			ipDFPen.Dispose();
		}
	}
}
