/*
 * An interactive mouse tool that draws a plain line, dimension line or arrow markup on a PDF page.
 * A left press records a snapped start point. While the button is held, each mouse move updates a
 * temporary end point, and only the screen area the rubber-band preview covers is invalidated. A
 * left release creates the annotation if the drag spans at least 6 screen pixels on either axis; a
 * shorter drag switches to single-click mode, so the next press keeps the start point. Points are
 * stored in PDF coordinates and converted through the active canvas on every screen read, so the
 * preview follows zoom and scroll. BuildTempAnnotation prepares a template annotation that
 * supplies the preview's colours and line end and is passed in when the real markup is added.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.Helpers;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.View.Input.Add
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// The line kind fixed in the constructor selects the cursor, the preview shapes, the
	/// invalidated area and the annotation type that is created.
	/// </summary>
	public class AddLine : AInteraction, IAddAnnotation
	{
		/// <summary>
		/// True from a left press until the line is created or Reset runs; painting, ProcessPoint,
		/// MouseMove and auto-pan all depend on it.
		/// </summary>
		protected bool m_bGettingLine;

		private BBPointF m_oPDFStartPoint;

		/// <summary>
		/// Current end point of the line being drawn, possibly constrained by Shift; it is replaced
		/// on every processed mouse move and on release.
		/// </summary>
		private BBPointF m_oPDFTempPoint;

		/// <summary>
		/// Start-side end of the dimension line itself, offset 10 scaled units from the measured
		/// line.
		/// </summary>
		private BBPointF m_oPDFStartMidPoint;

		private BBPointF m_oPDFEndMidPoint;

		/// <summary>
		/// Start-side outer end of the dimension extension line, offset 12 scaled units, just
		/// beyond the dimension line.
		/// </summary>
		private BBPointF m_oPDFStartTopPoint;

		private BBPointF m_oPDFEndTopPoint;

		/// <summary>
		/// Most recent snapped mouse position, kept apart from the temp point so releasing Shift
		/// can restore the unconstrained end.
		/// </summary>
		private BBPointF m_oPDFLastPoint;

		protected AnnotationLine.LineTypeEnum m_eLineType;

		/// <summary>
		/// Set when a release lands within 6 pixels of the start, so the following press keeps the
		/// first click's start point instead of replacing it.
		/// </summary>
		protected bool m_bSingleClick;

		/// <summary>
		/// This setter snaps with the default snap arguments, while the screen setter and the other
		/// snapping setters pass true, true, false.
		/// </summary>
		protected BBPointF PDFStartPoint
		{
			get
			{
				return m_oPDFStartPoint;
			}
			set
			{
				m_oPDFStartPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value);
			}
		}

		/// <summary>
		/// Reading converts the stored PDF point to screen space each time; writing converts to PDF
		/// first and then snaps, so the stored value is always in PDF space.
		/// </summary>
		protected BBPointF ScreenStartPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFStartPoint);
			}
			set
			{
				DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
				m_oPDFStartPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
			}
		}

		protected BBPointF PDFTempPoint
		{
			get
			{
				return m_oPDFTempPoint;
			}
			set
			{
				m_oPDFTempPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value, true, true, false);
			}
		}

		protected BBPointF ScreenTempPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFTempPoint);
			}
			set
			{
				DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
				m_oPDFTempPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
			}
		}

		/// <summary>
		/// The mid and top points are stored without snapping because they are derived from the
		/// already snapped start and end points.
		/// </summary>
		protected BBPointF PDFStartMidPoint
		{
			get
			{
				return m_oPDFStartMidPoint;
			}
			set
			{
				m_oPDFStartMidPoint = value;
			}
		}

		protected BBPointF ScreenStartMidPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFStartMidPoint);
			}
			set
			{
				m_oPDFStartMidPoint = ActiveDocumentCanvas.ScreenToPDF(value);
			}
		}

		protected BBPointF PDFEndMidPoint
		{
			get
			{
				return m_oPDFEndMidPoint;
			}
			set
			{
				m_oPDFEndMidPoint = value;
			}
		}

		protected BBPointF ScreenEndMidPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFEndMidPoint);
			}
			set
			{
				m_oPDFEndMidPoint = ActiveDocumentCanvas.ScreenToPDF(value);
			}
		}

		protected BBPointF PDFStartTopPoint
		{
			get
			{
				return m_oPDFStartTopPoint;
			}
			set
			{
				m_oPDFStartTopPoint = value;
			}
		}

		protected BBPointF ScreenStartTopPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFStartTopPoint);
			}
			set
			{
				m_oPDFStartTopPoint = ActiveDocumentCanvas.ScreenToPDF(value);
			}
		}

		protected BBPointF PDFEndTopPoint
		{
			get
			{
				return m_oPDFEndTopPoint;
			}
			set
			{
				m_oPDFEndTopPoint = value;
			}
		}

		protected BBPointF ScreenEndTopPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFEndTopPoint);
			}
			set
			{
				m_oPDFEndTopPoint = ActiveDocumentCanvas.ScreenToPDF(value);
			}
		}

		protected BBPointF PDFLastPoint
		{
			get
			{
				return m_oPDFLastPoint;
			}
			set
			{
				m_oPDFLastPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value, true, true, false);
			}
		}

		protected BBPointF ScreenLastPoint
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(m_oPDFLastPoint);
			}
			set
			{
				DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
				m_oPDFLastPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(value), true, true, false);
			}
		}

		public override string Message => CoreLoc.Translated.StrAddLineMsg;

		public override bool IsMarkup => true;

		public AnnotationLine.LineTypeEnum LineType => m_eLineType;

		/// <summary>
		/// While a line is being dragged, the view auto-pans on mouse move so the end point can be
		/// pulled past the visible edge.
		/// </summary>
		protected override AInteraction.AutoPanTypeEnu AutoPan
		{
			get
			{
				if (m_bGettingLine)
				{
					return AInteraction.AutoPanTypeEnu.MouseMove;
				}
				return base.AutoPan;
			}
		}

		public override Cursor Cursor
		{
			get
			{
				if (m_eLineType == AnnotationLine.LineTypeEnum.LineDimension)
				{
					return CursorManager.Dimension;
				}
				return CursorManager.CrossHair;
			}
		}

		public override bool AllowAnnotationSelection => false;

		/// <summary>
		/// Uses the template annotation's colour when it is a line annotation, otherwise red;
		/// FillColor below follows the same rule for the interior colour.
		/// </summary>
		protected virtual BBColor LineColor
		{
			get
			{
				AnnotationLine tempAnnotation = Redline.Core.TempAnnotation as AnnotationLine;
				if (tempAnnotation != null)
				{
					return tempAnnotation.Color;
				}
				return BBColor.Red;
			}
		}

		protected virtual BBColor FillColor
		{
			get
			{
				AnnotationLine tempAnnotation = Redline.Core.TempAnnotation as AnnotationLine;
				if (tempAnnotation != null)
				{
					return tempAnnotation.InteriorColor;
				}
				return BBColor.Red;
			}
		}

		/// <summary>
		/// Virtual so derived tools can preview with another dash pattern; this class always
		/// previews solid.
		/// </summary>
		protected virtual PDFGraphicsTypes.PDFDashStyle DashStyle => PDFGraphicsTypes.PDFDashStyle.Solid;

		public bool ShowTempAnnotationInProperties => true;

		public AddLine(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, AnnotationLine.LineTypeEnum pLineType)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			m_eLineType = pLineType;
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Missing security flags deny the tool rather than allow it.
			if (pDocSecurityFlags == null)
			{
				return false;
			}
			return pDocSecurityFlags.CanComment;
		}

		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return true;
		}

		/// <summary>
		/// Clears the start, temp, last and mid points and both flags, so the next press begins a
		/// fresh line.
		/// </summary>
		public override void Reset()
		{
			PDFStartMidPoint = BBPoint.Empty;
			PDFEndMidPoint = BBPoint.Empty;
			PDFStartPoint = BBPoint.Empty;
			PDFTempPoint = BBPoint.Empty;
			PDFLastPoint = BBPoint.Empty;
			m_bGettingLine = false;
			m_bSingleClick = false;
			base.Reset();
		}

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// In single-click mode the start from the first click is kept, and this press only
			// resumes the drag.
			if (!m_bSingleClick)
			{
				ScreenStartPoint = new BBPointF(e.X, e.Y);
				PDFTempPoint = PDFStartPoint;
				PDFLastPoint = PDFStartPoint;
			}
			m_bGettingLine = true;
		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// A release without a preceding press in this tool is ignored.
			if (!m_bGettingLine)
			{
				return;
			}
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			// Forces an immediate repaint of the canvas.
			activeDocumentCanvas.Refresh();
			// With Shift held, the release point is constrained to an angle relative to the start,
			// then snapped along that angle.
			if (SHIFTDown)
			{
				BBPointF pPoint = activeDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y));
				PDFVectorDataSnapAngle pAngle;
				BBPointF shiftPoint = GetShiftPoint(pPoint, PDFStartPoint, out pAngle);
				m_oPDFTempPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, shiftPoint, pAngle, true, true, true);
			}
			else
			{
				m_oPDFTempPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, activeDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y)), true, true, true);
			}
			// The 6-pixel test uses the snapped points in screen space. A start at (100,100) and a
			// release at (103,104) gives gaps of 3 and 4, so single-click mode is set. A release
			// at (100,106) gives a Y gap of 6, so the line is created and the tool reset.
			if (Math.Abs(ScreenStartPoint.X - ScreenTempPoint.X) >= 6f || Math.Abs(ScreenStartPoint.Y - ScreenTempPoint.Y) >= 6f)
			{
				CreateLine(ScreenStartPoint, ScreenTempPoint);
				Reset();
			}
			else
			{
				m_bSingleClick = true;
			}
		}

		/// <summary>
		/// Takes screen points and converts them back to PDF space for the annotation. Any line
		/// kind other than the three handled leaves the result null and nothing happens.
		/// </summary>
		protected virtual void CreateLine(BBPointF pStartPoint, BBPointF pEndPoint)
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = activeDocumentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return;
			}
			AnnotationLine annotationLine = null;
			switch (m_eLineType)
			{
			case AnnotationLine.LineTypeEnum.None:
				// Each case passes the template annotation along with the type when adding the
				// annotation to the active page.
				annotationLine = documentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Line, Redline.Core.TempAnnotation as AnnotationLine) as AnnotationLine;
				break;
			case AnnotationLine.LineTypeEnum.LineDimension:
				annotationLine = documentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.LineDimension, Redline.Core.TempAnnotation as AnnotationLine) as AnnotationLine;
				break;
			case AnnotationLine.LineTypeEnum.LineArrow:
				annotationLine = documentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.Arrow, Redline.Core.TempAnnotation as AnnotationLine) as AnnotationLine;
				break;
			}
			if (annotationLine == null)
			{
				return;
			}
			annotationLine.SetLinePoints(activeDocumentCanvas.ScreenToPDF(pStartPoint), activeDocumentCanvas.ScreenToPDF(pEndPoint), false);
			annotationLine.Rebuild();
			// When dynamic defaults are on, the new markup becomes the default for later markups.
			if (Revu.Application.DynamicDefault)
			{
				Revu.Application.DefaultsManager.SetDefaultAnnotation(annotationLine);
			}
			// A dimension line is made active and the tool switches to leader-line text editing.
			// The editor returns to the add-leader-line tool in sticky mode, otherwise to the
			// default interaction.
			if (m_eLineType == AnnotationLine.LineTypeEnum.LineDimension)
			{
				documentContext.ActiveAnnotation = annotationLine;
				InputManager.CurrentInputAnnotation = annotationLine;
				InputManager.SetCurrentInteraction("EditLeaderLineText");
				if (InputManager.CurrentInteraction is AEditRichText aEditRichText)
				{
					if (InputManager.StickyInterractionMode)
					{
						aEditRichText.SetReturnInterractionMode("AddLeaderLine");
					}
					else
					{
						aEditRichText.SetReturnInterractionMode(InputManager.DefaultInterractionMode);
					}
				}
			}
			else if (!InputManager.StickyInterractionMode)
			{
				documentContext.ActiveAnnotation = annotationLine;
				InputManager.SetDefaultInteraction(false);
			}
			else
			{
				documentContext.ActiveAnnotation = annotationLine;
				((IRefreshView)Redline.Core).DoViewRefresh(documentContext.Document, GraphicsUtil.RefreshFlags.PropertiesAndContentChanged);
			}
			// Reports the line style matched to the new annotation to analytics.
			AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(annotationLine), annotationLine, "AddMarkupWithLineStyle");
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			MouseMove(ActiveDocumentCanvas, e, pAnnotation);
		}

		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			// Called on every move, dragging or not; its returned point is not kept.
			UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, true, true, true);
			if (m_bGettingLine)
			{
				// The raw position is stored snapped, and ProcessPoint then applies any Shift
				// constraint to it.
				ScreenLastPoint = new BBPoint(e.X, e.Y);
				ProcessPoint(ScreenLastPoint);
			}
		}

		/// <summary>
		/// Re-processes the current end point so the angle constraint takes effect as soon as Shift
		/// is pressed, without moving the mouse.
		/// </summary>
		protected override void OnSHIFTDown()
		{
			ProcessPoint(ScreenTempPoint);
		}

		/// <summary>
		/// Restores the last unconstrained mouse position as the end point.
		/// </summary>
		protected override void OnSHIFTUp()
		{
			ProcessPoint(ScreenLastPoint);
		}

		/// <summary>
		/// Computes the preview's old screen bounds, updates the end point and the dimension helper
		/// points, computes the new bounds, and invalidates the union of the two so the previous
		/// frame is erased and the new one drawn.
		/// </summary>
		private void ProcessPoint(BBPointF pPoint)
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = activeDocumentCanvas.DocumentContext;
			if (documentContext == null || !m_bGettingLine)
			{
				return;
			}
			BBRectangleF bBRectangleF = BBRectangleF.Empty;
			// With no start yet, the point becomes both start and end and nothing is invalidated.
			if (PDFStartPoint.IsEmpty)
			{
				ScreenStartPoint = pPoint;
				ScreenTempPoint = pPoint;
				return;
			}
			if (m_eLineType == AnnotationLine.LineTypeEnum.LineDimension)
			{
				// The old bounds must be taken before the points are updated below.
				bBRectangleF = GetBoundingBox(ScreenStartPoint, ScreenTempPoint, ScreenStartTopPoint, ScreenEndTopPoint);
			}
			else
			{
				bBRectangleF = GetBoundingBox(ScreenStartPoint, ScreenTempPoint);
			}
			BBRectangleF bBRectangleF2;
			if (SHIFTDown)
			{
				BBPointF pPoint2 = activeDocumentCanvas.ScreenToPDF(pPoint);
				PDFVectorDataSnapAngle pAngle;
				BBPointF shiftPoint = GetShiftPoint(pPoint2, PDFStartPoint, out pAngle);
				m_oPDFTempPoint = UnitsManager.GetSnapPointPDF(activeDocumentCanvas, shiftPoint, pAngle, true, true, true);
			}
			else
			{
				ScreenTempPoint = pPoint;
			}
			if (m_eLineType == AnnotationLine.LineTypeEnum.LineDimension)
			{
				// Offsets scale with zoom: at a combined scale of 2, the dimension line sits 20
				// pixels from the measured line and the extension lines reach 24. The end-side
				// points are computed from the reversed line with the distance negated.
				float scale = documentContext.Scale * Redline.BaseScaleX;
				BBPointF normalFromLine = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenTempPoint, 10f * scale);
				BBPointF normalFromLine2 = GraphicUtil.GetNormalFromLine(ScreenTempPoint, ScreenStartPoint, -10f * scale);
				BBPointF normalFromLine3 = GraphicUtil.GetNormalFromLine(ScreenStartPoint, ScreenTempPoint, 12f * scale);
				BBPointF normalFromLine4 = GraphicUtil.GetNormalFromLine(ScreenTempPoint, ScreenStartPoint, -12f * scale);
				ScreenStartMidPoint = BBPoint.Round(normalFromLine);
				ScreenEndMidPoint = BBPoint.Round(normalFromLine2);
				ScreenStartTopPoint = BBPoint.Round(normalFromLine3);
				ScreenEndTopPoint = BBPoint.Round(normalFromLine4);
				bBRectangleF2 = GetBoundingBox(ScreenStartPoint, ScreenTempPoint, ScreenStartTopPoint, ScreenEndTopPoint);
			}
			else
			{
				bBRectangleF2 = GetBoundingBox(ScreenStartPoint, ScreenTempPoint);
			}
			// Arrow bounds grow 32 pixels on each side to cover the arrowhead, which can reach
			// past the line's bounding box.
			if (m_eLineType == AnnotationLine.LineTypeEnum.LineArrow)
			{
				bBRectangleF.Inflate(32f, 32f);
				bBRectangleF2.Inflate(32f, 32f);
			}
			Region region = new Region(bBRectangleF2.ToGDI());
			// The old area is added only when the new area does not already contain it.
			if (!bBRectangleF2.Contains(bBRectangleF))
			{
				region.Union(bBRectangleF.ToGDI());
			}
			activeDocumentCanvas.Invalidate(region);
			region.Dispose();
		}

		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			// The snap widget is drawn in every state; the line preview only while dragging.
			UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
			if (!m_bGettingLine)
			{
				return;
			}
			IPDFPen iPDFPen = pGraphics.CreatePen(LineColor, 1f);
			iPDFPen.SetDashPattern(DashStyle);
			IPDFBrush brush = pGraphics.CreateBrush(FillColor);
			switch (m_eLineType)
			{
			case AnnotationLine.LineTypeEnum.None:
				pGraphics.DrawLine(iPDFPen, ScreenStartPoint, ScreenTempPoint);
				break;
			case AnnotationLine.LineTypeEnum.LineDimension:
				// A zero-length dimension or arrow draws nothing, since no direction exists for
				// its offsets or head.
				if (!(ScreenStartPoint == ScreenTempPoint))
				{
					// Dimension preview: start-side extension line, the dimension line between the
					// mid points, then the end-side extension line.
					pGraphics.DrawLine(iPDFPen, ScreenStartPoint, ScreenStartTopPoint);
					pGraphics.DrawLine(iPDFPen, ScreenStartMidPoint, ScreenEndMidPoint);
					pGraphics.DrawLine(iPDFPen, ScreenEndTopPoint, ScreenTempPoint);
				}
				break;
			case AnnotationLine.LineTypeEnum.LineArrow:
				if (!(ScreenStartPoint == ScreenTempPoint))
				{
					float scale = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
					LineEndEnum pLineEnd = LineEndEnum.OpenArrow;
					AnnotationLine annotationLine = Redline.Core.TempAnnotation as AnnotationLine;
					float lineEndScale = 1f;
					if (annotationLine != null)
					{
						pLineEnd = annotationLine.EndLine;
						// The head size factor is EndLineScale when positive, otherwise the border
						// width. At scale 1, border width 0.5 and EndLineScale 0, the head size is
						// 3 × 1 × 0.5 = 1.5.
						lineEndScale = ((!(annotationLine.EndLineScale > 0f)) ? annotationLine.BorderWidth : annotationLine.EndLineScale);
					}
					// The head path is placed at the end point, oriented from the start point.
					IPDFGraphicsPath iPDFGraphicsPath = pGraphics.CreateGraphicsPathEndPoint(ScreenTempPoint, ScreenStartPoint, pLineEnd, 3f * scale * lineEndScale);
					pGraphics.DrawLine(iPDFPen, ScreenStartPoint, ScreenTempPoint);
					pGraphics.DrawPath(iPDFPen, iPDFGraphicsPath);
					// Closed head shapes are filled with the fill colour as well as outlined; open
					// ones are only stroked.
					switch (pLineEnd)
					{
					case LineEndEnum.Square:
					case LineEndEnum.Circle:
					case LineEndEnum.Diamond:
					case LineEndEnum.ClosedArrow:
					case LineEndEnum.RClosedArrow:
						pGraphics.FillPath(brush, iPDFGraphicsPath);
						break;
					}
					iPDFGraphicsPath.Dispose();
				}
				break;
			}
			iPDFPen.Dispose();
			brush.Dispose();
		}

		/// <summary>
		/// Does nothing when CheckCleanTempAnnotation returns false. Otherwise it adds a styled
		/// annotation of the matching type to the temporary page, adds a second one from it as the
		/// template, and deletes the first. Only the added copy then remains as the template
		/// annotation.
		/// </summary>
		public void BuildTempAnnotation()
		{
			if (!CheckCleanTempAnnotation<AnnotationLine>())
			{
				return;
			}
			Page page = Redline.Core.TempPage;
			AnnotationTypeEnu pType;
			AnnotationLine annotationLine;
			switch (m_eLineType)
			{
			// Dimension defaults: centred red caption text, caption shown, border width 1.
			case AnnotationLine.LineTypeEnum.LineDimension:
				pType = AnnotationTypeEnu.LineDimension;
				annotationLine = page.Annotations.Add(pType) as AnnotationLine;
				annotationLine.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
				annotationLine.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
				annotationLine.Caption = true;
				annotationLine.BorderWidth = 1f;
				break;
			// Arrow defaults: border width 0.5, red interior and a closed arrow at the end, which
			// the preview fills.
			case AnnotationLine.LineTypeEnum.LineArrow:
				pType = AnnotationTypeEnu.Arrow;
				annotationLine = page.Annotations.Add(pType) as AnnotationLine;
				annotationLine.BorderWidth = 0.5f;
				annotationLine.InteriorColor = BBColor.Red;
				annotationLine.EndLine = LineEndEnum.ClosedArrow;
				break;
			default:
				pType = AnnotationTypeEnu.Line;
				annotationLine = page.Annotations.Add(pType) as AnnotationLine;
				annotationLine.BorderWidth = 1f;
				break;
			}
			annotationLine.Color = BBColor.Red;
			annotationLine.SetSubject();
			annotationLine.Rebuild();
			Redline.Core.TempAnnotation = page.Annotations.Add(pType, annotationLine);
			Redline.Core.TempAnnotation.Rebuild();
			page.Annotations.Delete(annotationLine, false);
		}
	}
}
