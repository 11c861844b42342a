using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Annotations
{
	/// <summary>
	/// The polyline annontation is very similar to the polygon annotation except
	/// that it allows the specification of different line end caps.
	/// </summary>
	public class AnnotationPolyline : AnnotationPolyBase
	{
		public const string NAME = "DradeZa.Annotations.AnnotationPolyline";

		protected const string KEY_LINE_END = "LE"; // (optional) (PDF 1.5+) Array [first second] two names
		protected const string KEY_LINE_END_SCALE = "LES"; // (optional) (PDF 1.6+) Array -- scale for line ends drawn as slash, square, diamond or circle

		protected Annotation.LineEndEnum m_eStartLine;
		/// <summary>
		/// The LE array allows specification of line ending styles.
		/// </summary>
		protected Annotation.LineEndEnum m_eEndLine;

		/// <summary>
		/// The LES array specifies the scale for line endings drawn as slashes, squares, diamonds, or circles.
		/// </summary>
		protected float m_fStartLineScale;
		/// <summary>
		/// The LES array specifies the scale for line endings drawn as slashes, squares, diamonds, or circles.
		/// </summary>
		protected float m_fEndLineScale;

		/// <summary>
		/// returns the type of this annotation
		/// </summary>
		public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Polyline; } }

		/// <summary>
		/// cannot create. Used when parsing an existing document
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pParent"></param>
		/// <param name="pDict"></param>
		internal AnnotationPolyline(Document pDoc, Page pParent, PDFDictionary pDict) : base(pDoc, pParent, pDict)
		{ }


		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="pDoc">parent/owner document</param>
		/// <param name="pParent">parent/owner page</param>
		internal AnnotationPolyline(Document pDoc, Page pParent) : base(pDoc, pParent) { }

		/// <summary>
		/// get string representation of the annotation.
		/// </summary>
		/// <param name="pDict"></param>
		/// <param name="pGetDataFlgs">subset of data, or all data</param>
		/// <returns></returns>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataEntry(pDict, KEY_LINE_END);
			GetDataEntry(pDict, KEY_LINE_END_SCALE);
			string s = base.GetData(pDict, pGetDataFlgs);

			return s;
		}

		internal override void SetData(PDFDictionary pDict)
		{
			SetDataEntry(pDict, KEY_LINE_END);

			SetDataEntry(pDict, KEY_LINE_END_SCALE);

			base.SetData(pDict);
		}
		//---------------------
		//
		//	Public/Internal properties
		//
		//---------------------

		/// <summary>
		/// Starting line ending style, or LineEndEnum.None if none
		/// </summary>
		public Annotation.LineEndEnum StartLine
		{
			get { return m_eStartLine; }
			set {
				// Only Slash triggers the 1.6 version check here; other styles are accepted as
				// they are.
				if (value == Annotation.LineEndEnum.Slash)
				{
					m_oDoc.CheckVersion(1.6f);
				}
				m_eStartLine = value; }
		}

		/// <summary>
		/// Ending line ending style, or LineEndEnum.None if none
		/// </summary>
		public Annotation.LineEndEnum EndLine
		{
			get { return m_eEndLine; }
			set {
				if (value == Annotation.LineEndEnum.Slash)
				{
					m_oDoc.CheckVersion(1.6f);
				}
				m_eEndLine = value; }
		}

		/// <summary>
		/// scale factor for start line ending 
		/// </summary>
		public float StartLineScale
		{
			get { return m_fStartLineScale; }
			set { m_fStartLineScale = value; }
		}

		/// <summary>
		/// scale factor for end line ending 
		/// </summary>
		public float EndLineScale
		{
			get { return m_fEndLineScale; }
			set { m_fEndLineScale = value; }
		}
		
		/// <summary>
		/// returns true if this is a measurement type annotation (distance etc)
		/// </summary>
		public override bool IsMeasure
		{
			get { return false; }
		}

		/// <summary>
		/// returns true if annotation is an opened or closed polygon/polyline
		/// </summary>
		public override bool IsClosed
		{
			get { return false; }
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale );

			PDFArray arrLineEnd = m_oDoc.ResolveDirect(bmc[KEY_LINE_END]) as PDFArray;
			if (arrLineEnd != null)
			{
				// The first name in the LE array is the start cap and the second the end cap, each
				// mapped through LineEndStrToEnum. A missing or non-name entry gives no cap.
				PDFName leStart = arrLineEnd.Length > 0 ? m_oDoc.ResolveDirect(arrLineEnd[0]) as PDFName : null;
				PDFName leEnd = arrLineEnd.Length > 1 ? m_oDoc.ResolveDirect(arrLineEnd[1]) as PDFName : null;
				m_eStartLine = leStart != null ? LineEndStrToEnum(leStart.Value) : Annotation.LineEndEnum.None;
				m_eEndLine = leEnd != null ? LineEndStrToEnum(leEnd.Value) : Annotation.LineEndEnum.None;
			}
			else
			{
				// Without an LE entry both caps default to None, which also keeps RebuildData from
				// writing the key back.
				m_eStartLine = Annotation.LineEndEnum.None;
				m_eEndLine = Annotation.LineEndEnum.None;
			}

			PDFArray arrLineEndScale = m_oDoc.ResolveDirect(bmc[KEY_LINE_END_SCALE]) as PDFArray;
			if (arrLineEndScale != null)
			{
				// LES is read in the same order as LE: index 0 scales the start cap and index 1
				// the end cap. A missing or non-number entry gives zero.
				PDFNumber lesStart = arrLineEndScale.Length > 0 ? m_oDoc.ResolveDirect(arrLineEndScale[0]) as PDFNumber : null;
				PDFNumber lesEnd = arrLineEndScale.Length > 1 ? m_oDoc.ResolveDirect(arrLineEndScale[1]) as PDFNumber : null;
				m_fStartLineScale = lesStart != null ? lesStart.ValueFloat : 0.0f;
				m_fEndLineScale = lesEnd != null ? lesEnd.ValueFloat : 0.0f;
			}
			else
			{
				// A scale of zero means no LES was given; rendering then sizes the caps from the
				// border width.
				m_fStartLineScale = 0.0f;
				m_fEndLineScale = 0.0f;
			}

			// The selectable region is rebuilt only after the base has parsed the points, so it
			// matches the stored vertices.
			CreateSelectableRegion(m_fCachedSelectRegionScale);
		}

		/// <summary>
		/// Returns the properties this annotation supports.  Used, for example, to enable
		/// certain UI in the hosting application.  Overriding
		/// subclasses should add to the return value of the base method.
		/// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return AnnotationPropertyEnu.Color
				| AnnotationPropertyEnu.ColorFill
				| AnnotationPropertyEnu.Opacity
				| AnnotationPropertyEnu.LineWidth
				| AnnotationPropertyEnu.LineStyle
				| AnnotationPropertyEnu.LineStart
				| AnnotationPropertyEnu.LineEnd
				| AnnotationPropertyEnu.Rotation
				| AnnotationPropertyEnu.LayoutLocation
				| AnnotationPropertyEnu.LayoutSize
				| AnnotationPropertyEnu.Mirror
				| AnnotationPropertyEnu.BlendMode
				| AnnotationPropertyEnu.LineStyleCustom
				| AnnotationPropertyEnu.LineStartScale
				| AnnotationPropertyEnu.LineEndScale;

			}
		}

		/// <summary>
		/// Sets the subject for this polyline annotation.
		/// Subclasses should override and set the appropriate 
		/// string.
		/// </summary>
		public override void SetSubject()
		{
			m_sSubject = POLYLINE_SUBJECT;
			bmc["Subj"] = new PDFTextString(m_sSubject).Encode();			
		}


		/// <summary>
		/// Used for moving the group bounding box
		/// </summary>
		/// <param name="pGroupBox">Group bounding box</param>
		/// <param name="pOffsetX">offset x for selected group</param>
		/// <param name="pOffsetY">offset y for selected group</param>
		/// <param name="pScaleX">scale x for selected group</param>
		/// <param name="pScaleY">scale y for selected group</param>
		public override void MoveToBoundingBox(RectangleF pGroupBox, 
			float pOffsetX, 
			float pOffsetY,
			float pScaleX,
			float pScaleY)
		{
			// Edit precedes the point change, and Rebuild follows it so the stored appearance
			// matches the moved points.
			Edit();
			AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints);
			Rebuild();
		}

		protected override void CreateDefault()
		{
			base.CreateDefault();

			//create the annotation dictionary
			bmc["Subtype"] = new PDFName(POLYLINE_SUBJECT, false);

			//add the points to the vertices array as a simple line.
			PDFArray arrVertices = new PDFArray();
			// The default shape is one straight segment from (0,0) to (100,100).
			arrVertices.Add(new PDFNumber(0));
			arrVertices.Add(new PDFNumber(0));
			arrVertices.Add(new PDFNumber(100));
			arrVertices.Add(new PDFNumber(100));
			bmc[KEY_VERTICES] = arrVertices;

			m_oInteriorColor = Color.Red;
			bmc[KEY_INTERIOR_COLOR] = EncodeColor(m_oInteriorColor);			
		}

		/// <summary>
		/// draws a representative sample of the properties of this measurement.
		/// </summary>
		/// <param name="pPDFGraphics">APDFGraphics to use to draw to bitmap</param>
		/// <param name="pRect">Rectangle into which to draw</param>
		public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
		{
			// A zero border width draws no preview at all, caps included.
			if (m_fBorderWidth != 0)
			{
				IPDFPen pen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					UpdateBorderPattern();
					pen.DashPattern = m_fBorderPatternScaled;
				}

				Point[] pts = new Point[3];
				// For a 100x40 rect at (0,0), integer division gives the points (8,10), (46,32)
				// and (92,10), a V shape.
				pts[0] = new Point(pRect.X + 8, pRect.Y + pRect.Height / 4);
				pts[1] = new Point(pRect.X + (pRect.Width - 8) / 2, pRect.Y + pRect.Height / 5 * 4); 
				pts[2] = new Point(pRect.X + (pRect.Width - 8), pRect.Y + pRect.Height / 4);

				IPDFGraphicsPath gr = pPDFGraphics.CreateGraphicsPath();
				gr.AddLines(pts);
				pPDFGraphics.DrawPath(pen, gr);

				// Both caps are aimed toward the middle point, so each follows the direction of
				// its own segment.
				IPDFGraphicsPath line_path_start = pPDFGraphics.CreateGraphicsPathEndPoint(pts[0], pts[1], m_eStartLine, m_fBorderWidth);
				IPDFGraphicsPath line_path_end = pPDFGraphics.CreateGraphicsPathEndPoint(pts[2], pts[1], m_eEndLine, m_fBorderWidth);

				// Caps are filled before they are outlined, so the outline stays on top of the
				// fill.
				if (!IsColorTransparent(m_oInteriorColor))
				{
					using (IPDFBrush Brush = pPDFGraphics.CreateBrush(m_oInteriorColor))
					{
						pPDFGraphics.FillPath(Brush, line_path_start);
						pPDFGraphics.FillPath(Brush, line_path_end);
					}
				}

				pPDFGraphics.DrawPath(pen, line_path_start);
				pPDFGraphics.DrawPath(pen, line_path_end);
				gr.Dispose();
				line_path_start.Dispose();
				line_path_end.Dispose();
				pen.Dispose();
			}
		}

		/// <summary>
		/// Lets subclasses run the base rebuild without this class building its appearance.
		/// </summary>
		protected void BaseRebuildData()
		{
			base.RebuildData();
		}

		/// <summary>
		/// Rebuilds the string representation of the polygon annotation.  This is done
		/// any time the points change for a measurement/polygon/polyline annotation.
		/// </summary>
		protected override void RebuildData()
		{
			bmc["Subtype"] = new PDFName("PolyLine", false);

			// LE is written only when at least one cap is set; otherwise the key is removed so no
			// stale caps remain.
			if (m_eEndLine != Annotation.LineEndEnum.None || m_eStartLine != Annotation.LineEndEnum.None)
			{
				PDFArray a = new PDFArray();
				a.Add(new PDFName(LineEndEnumToStr(m_eStartLine), false));
				a.Add(new PDFName(LineEndEnumToStr(m_eEndLine), false));

				bmc[KEY_LINE_END] = a;
			}
			else 
			{ //no line endings -> remove key
				bmc.Remove(KEY_LINE_END);
			}

			// LES is kept only when a scale differs from zero under CompareFloat; two zeros drop
			// the key.
			if (!PDFUtil.CompareFloat(m_fStartLineScale, 0f) || !PDFUtil.CompareFloat(m_fEndLineScale, 0f))
			{
				PDFArray a = new PDFArray();
				a.Add(m_fStartLineScale);
				a.Add(m_fEndLineScale);
				bmc[KEY_LINE_END_SCALE] = a;
			}
			else
			{//scale=0 same as scale=1 -> remove key 
				bmc.Remove(KEY_LINE_END_SCALE);
			}

			bool bPreBlended = m_eBlendMode != Mirilix.Utilities.Redline.BlendModeEnum.Normal;

			FormObject frm, frmBlend;
			bool bHasFrm, bHasBlend;
			BuildFormObjects(bPreBlended, out frm, out frmBlend, 
							out bHasFrm, out bHasBlend);

			PDFContentBuilder pCont = new PDFContentBuilder();

			//set opacity and graphic state
			if (m_fOpacity != 1.0f)
			{
				// Opacity goes into the form's BBGS graphics state; when fully opaque, an existing
				// BBGS entry is cleared so an old opacity does not persist.
				PDFExtendedGraphicsState pGs = GetExtGState(frm);
				pGs.AlphaFill = m_fOpacity;
				pGs.AlphaStroke = m_fOpacity;
				pCont.SetGraphicsState("BBGS");
			}
			else
			{
				PDFDictionary pGStateDict = frm.ResGet(RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
				if (pGStateDict!=null)
				{
					frm.ResSet(RES_KEY_EXTGSTATE, "BBGS", null);
				}
			}

			//set fill and stroke colors

			pCont.SetStrokeRGB(m_oColor);
			// A fill color is set only for a visible interior; it colors the filled caps.
			if (!IsColorTransparent(m_oInteriorColor))
			{
				pCont.SetFillRGB(m_oInteriorColor);
			}

			pCont.SetLineWidth(m_fBorderWidth);
			
			PointF fControlPoint, fLastControlPoint;

			// At least two points are needed for a path and cap directions; with fewer, only the
			// bounding box and base rebuild run.
			if(m_oPoints.Count > 1)
			{
				PolyPointItem
					ppFirst = m_oPoints[0],
					ppNext = m_oPoints[1],
					ppLast =  m_oPoints[m_oPoints.Count-1],
					ppLast2 = m_oPoints[m_oPoints.Count-2];
				// ppStart keeps the first point, because ppFirst is reused as the running previous
				// point in the loop below.
				PolyPointItem ppStart = ppFirst;

				//	Get controls for the head and tails.
				if(ppFirst.HasControlPointNext)
					fControlPoint = ppFirst.ControlPointNext;
				else if(ppNext.HasControlPointPrev)
					fControlPoint = ppNext.ControlPointPrev;
				else 
					fControlPoint = ppNext.Point;

				// The end cap direction comes from the last point's incoming control, then the
				// previous point's outgoing control, then the previous point.
				if(ppLast.HasControlPointPrev)
					fLastControlPoint = ppLast.ControlPointPrev;
				else if(ppLast2.HasControlPointNext)
					fLastControlPoint = ppLast2.ControlPointNext;
				else 
					fLastControlPoint = ppLast2.Point;

				//cloudy is drawn for entire polyline not a single vertex
				if (m_oLineStyleData != null)
				{
					// Line style data draws the whole polyline in one go, not per vertex; the caps
					// are still added afterwards.
					m_oLineStyleData.CreateAppearanceStream(m_oPage, frm, pCont, m_oPoints, false, m_oColor, m_fBorderWidth, m_fOpacity, m_fOpacityFill);
				}
				else
				{
					// Dashing applies to the path only and is reset after the stroke, so the caps
					// are drawn solid.
					if (m_eBorderStyle == BorderStyleEnu.Dashed)
						pCont.SetDashPattern(m_fBorderPatternUnscaled, 0f);

					pCont.MoveTo(ppFirst.Point);
					for(int i = 1; i < m_oPoints.Count; ++i)
					{
						PolyPointItem
							ppPrev = ppFirst,
							ppCur = m_oPoints[i];

						// Where one control is missing, the adjacent end point stands in for it,
						// so the segment is still written as a curve.
						if(ppPrev.HasControlPointNext && ppCur.HasControlPointPrev)
							pCont.CurveTo(ppPrev.ControlPointNext, ppCur.ControlPointPrev, ppCur.Point);
						else if(!ppPrev.HasControlPointNext && ppCur.HasControlPointPrev)
							pCont.CurveTo(ppPrev.Point, ppCur.ControlPointPrev, ppCur.Point);
						else if(ppPrev.HasControlPointNext && !ppCur.HasControlPointPrev)
							pCont.CurveTo(ppPrev.ControlPointNext, ppCur.Point, ppCur.Point);
						else
							pCont.LineTo(ppCur.Point);

						ppFirst = ppCur;

					}
					// The open path is only stroked and never filled or closed.
					pCont.Stroke();

					if (m_eBorderStyle == BorderStyleEnu.Dashed)
						pCont.SetDashPattern(new float[0], 0f);
				}

				//in case we draw line endings then we scale them by our line width
				//this heuristics reflect the same implementation as Acrobat.. at least in version 7.
				float StartLineScale = (m_fStartLineScale > 0) ? (m_fStartLineScale * 3) : (m_fBorderWidth * 3);
				float EndLineScale = (m_fEndLineScale > 0) ? (m_fEndLineScale * 3) : (m_fBorderWidth * 3);
				DrawPointEnd(pCont, ppStart.Point, fControlPoint, m_eStartLine, StartLineScale, m_oInteriorColor);
				DrawPointEnd(pCont, ppLast.Point, fLastControlPoint, m_eEndLine, EndLineScale, m_oInteriorColor);
			}
			//draw the border so its enclosed
			//draw 'full' bounding box, required for refreshing graphics
			RectangleF bBox = pCont.GetBoundingBox(m_fBorderWidth);
			// The points are shifted by the offset BuildAppearanceStream returns, and the base
			// rebuild runs last, so it sees the shifted points.
			PointF p = BuildAppearanceStream(frm, frmBlend, bHasFrm, bHasBlend, pCont, bBox, "N", m_eBlendMode, 1.0f, 1.0f);

			foreach (PolyPointItem pt in m_oPoints)
			{
				pt.Offset(p.X, p.Y);
			}

			base.RebuildData();
		}

		//rendeing vector appearance when NewAP is NOT supported
		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			// Both colors go through the draw params first; the annotation's own opacity is
			// applied on top of them below.
			Color borderColor = pDrawParams.ModifyColorForOpacity(m_oColor);
			Color interiorColor = pDrawParams.ModifyColorForOpacity(m_oInteriorColor);

			bool bInteriorTransparent = IsColorTransparent(interiorColor);

			if(m_oPoints.Count > 1)
			{
				PolyPointItem ppFirst = m_oPoints[0], ppNext  = m_oPoints[1];
				PointF ControlPoint;

				//	Get controls for the head and tail.
				if(ppFirst.HasControlPointNext)
					ControlPoint = ppFirst.ControlPointNext;
				else if(ppNext.HasControlPointPrev)
					ControlPoint = ppNext.ControlPointPrev;
				else 
					ControlPoint = ppNext.Point;

				PolyPointItem ppStart = ppFirst;
				PolyPointItem ppLast = m_oPoints[m_oPoints.Count-1];
				PolyPointItem ppLast2 = m_oPoints[m_oPoints.Count-2];
				PointF LastControlPoint;

				if(ppLast.HasControlPointPrev)
					LastControlPoint = ppLast.ControlPointPrev;
				else if(ppLast2.HasControlPointNext)
					LastControlPoint = ppLast2.ControlPointNext;
				else 
					LastControlPoint = ppLast2.Point;

				IPDFBrush Brush = null;

				if(!bInteriorTransparent)
				{
					//fill opacity is applied when m_preBlend==false
					if (m_fOpacity < 1.0f)
					{
						// Alpha is opacity times 255, truncated: an opacity of 0.5 gives 127.
						interiorColor = Color.FromArgb((Byte)(m_fOpacity*(float)255), interiorColor);
					}
					Brush = Brush = g.CreateBrush(interiorColor);
				}
				//set opacity and graphic state
				if (m_fOpacity < 1.0f)
				{
					borderColor = Color.FromArgb((Byte)(m_fOpacity * (float)255), borderColor);
				}
				// A zero border width still gets a 0.01 pen, so the path has a stroke to draw.
				IPDFPen Pen = g.CreatePen(borderColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth);
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					Pen.DashPattern = m_fBorderPatternUnscaled;
				}

				// Non-Normal blend modes set both stroke and fill alpha from the same opacity.
				if (m_eBlendMode != Mirilix.Utilities.Redline.BlendModeEnum.Normal)
				{
					g.EnableBlendMode();
					g.SetTransparencyState(m_eBlendMode, (Byte)(m_fOpacity*255), (Byte)(m_fOpacity * 255));
				}

				IPDFGraphicsPath GraphicsPath = g.CreateGraphicsPath();

				for(int i = 1; i < m_oPoints.Count; ++i)
				{
					PolyPointItem ppTmp = m_oPoints[i];

					if(ppFirst.HasControlPointNext && ppTmp.HasControlPointPrev)
						GraphicsPath.AddBezier(ppFirst.Point, ppFirst.ControlPointNext, ppTmp.ControlPointPrev,ppTmp.Point);
					else if(!ppFirst.HasControlPointNext && ppTmp.HasControlPointPrev)
						GraphicsPath.AddBezier(ppFirst.Point, ppFirst.Point,ppTmp.ControlPointPrev,ppTmp.Point);
					else if(ppFirst.HasControlPointNext && !ppTmp.HasControlPointPrev)
						GraphicsPath.AddBezier(ppFirst.Point, ppFirst.ControlPointNext,ppTmp.Point,ppTmp.Point);
					else
						GraphicsPath.AddLine(ppFirst.Point, ppTmp.Point);

					ppFirst = ppTmp;
				}
				g.DrawPath(Pen, GraphicsPath);
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					// Dashing is cleared before the caps so they are drawn solid with the same
					// pen.
					Pen.DashPattern = null;
				}

				//in case we draw line endings then we scale them by our line width
				//this heuristics reflect the same implementation as Acrobat.. at least in version 7.
				float StartLineScale = (m_fStartLineScale > 0) ? (m_fStartLineScale * 3) : (m_fBorderWidth * 3);
				float EndLineScale = (m_fEndLineScale > 0) ? (m_fEndLineScale * 3) : (m_fBorderWidth * 3);
				DrawPointEnd(g, ppStart.Point, ControlPoint, m_eStartLine, StartLineScale, Pen, Brush);
				DrawPointEnd(g, ppLast.Point, LastControlPoint, m_eEndLine, EndLineScale, Pen, Brush);
				// Pen and brush are released only after both caps have used them.
				GraphicsPath.Dispose();
				Pen.Dispose();
				if(Brush != null)
						Brush.Dispose();
			}

		}

		public static readonly string POLYLINE_SUBJECT = Mirilix.Properties.Resources.MsgSubjectPolyline;
	}
}
