/*
 * Defines the strike-out text markup annotation: it sets the PDF subtype and subject, and draws
 * one line through each quadrilateral of marked text. RebuildData writes those lines into a form
 * object as the stored appearance. DrawNoApStream paints the same lines directly onto an
 * APDFGraphics target. Both read the color, opacity and quad point fields, so their geometry must
 * stay matched.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Drawing;

namespace DradeZa.Annotations
{
	public class AnnotationStrikeOut : AnnotationTextMarkup
	{
		public const string NAME = "DradeZa.Annotations.AnnotationStrikeOut";

		public override AnnotationTypeEnu TYPE {
			get { return AnnotationTypeEnu.StrikeOut;}
		}

		internal AnnotationStrikeOut(Document pDoc, Page pParent, PDFDictionary pDict):base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationStrikeOut(Document pDoc, Page pParent):base(pDoc, pParent)
		{
		}

		public override Color DefaultTextColor {
			get { return Color.Red;}	
		}

		public override void SetSubject ()
		{
			m_sSubject = Mirilix.Properties.Resources.MsgSubjectCrossOut;
			bmc ["Subj"] = new PDFTextString (m_sSubject).Encode ();
		}

		protected override void CreateDefault()
		{
			base.CreateDefault ();
			// Subtype is assigned after the base defaults, so it replaces any Subtype value set
			// there.
			bmc["Subtype"] = new PDFName("StrikeOut", false);
		}

		protected override void RebuildData ()
		{
			bmc["Subtype"] = new PDFName("StrikeOut", false);
			// IT is written only when this annotation replies to a caret; otherwise any earlier IT
			// entry is removed, so the dictionary follows the current reply target.
			if(m_oInReplyTo is AnnotationCaret)
			{
				bmc["IT"] = new PDFName("StrikeOutTextEdit", false);
			} else {
				bmc.Remove("IT");
			}
			bool bGenLayer;
			FormObject xForm = GetBaseFormObject(out bGenLayer);
			
			PDFContentBuilder cb = new PDFContentBuilder();			
			PDFExtendedGraphicsState gstate;
			// The extended graphics state and its BBGS reference are added only when the
			// annotation is not fully opaque.
			if(m_fOpacity != 1f)
			{
				gstate = AddOpacity(xForm);
				gstate.AlphaFill = m_fOpacity;
				gstate.AlphaStroke = m_fOpacity;
				cb.SetGraphicsState("BBGS");
			}
			cb.SetStrokeRGB(m_oColor);

			foreach(PointF[] quad in m_oQuadPoints)
			{
				// Line width and offset both scale with the quad[0]–quad[2] length: for a length
				// of 14, the spacer is 14 × 0.4286 ≈ 6.0, so larger quads get thicker,
				// proportionally placed lines.
				float fLength = GraphicUtil.LineLength(quad[0], quad[2]);
				float fWidth = fLength * LINE_WIDTH_RATIO;
				float fSpacer = fLength * 0.4286f; //3/7
				cb.SetLineWidth(fWidth);
				PointF ptStart = GraphicUtil.GetNormalFromLine(quad[3], quad[2], fSpacer);
				PointF ptEnd = GraphicUtil.GetNormalFromLine(quad[2], quad[3], -fSpacer);
				cb.MoveTo(ptStart);
				cb.LineTo(ptEnd);
				cb.Stroke();
			}

			// The box is taken from the stroked content with a zero margin and stored with the
			// stream before the base rebuild runs.
			RectangleF bounds = cb.GetBoundingBox(0f);
			SetDataAndBBox(xForm, bGenLayer, cb, bounds);
			base.RebuildData();
		}

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			Color color = pDrawParams.AdjustColour(m_oColor);

			if (m_fOpacity < 1f)
				color = Color.FromArgb((int)(byte)(m_fOpacity * 255f), color);
			IPDFPen oPen = g.CreatePen(color, m_fBorderWidth == 0f ? 0.01f : m_fBorderWidth);

			foreach(PointF[] quad in m_oQuadPoints)
			{
				// This repeats the RebuildData geometry, so direct drawing lines up with the
				// stored appearance.
				float fLength = GraphicUtil.LineLength(quad[0], quad[2]);
				float fWidth = fLength * LINE_WIDTH_RATIO;
				float fSpacer = fLength*0.4286f; //3/7
				oPen.Width = fWidth;
				PointF ptStart = GraphicUtil.GetNormalFromLine(quad[3], quad[2], fSpacer);
				PointF ptEnd = GraphicUtil.GetNormalFromLine(quad[2], quad[3], -fSpacer);
				g.DrawLine(oPen, ptStart, ptEnd);
			}
			oPen.Dispose();
		}
	}
}
