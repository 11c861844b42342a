/*
 * Edits line annotations interactively, in three ways. Dragging the lower-left or upper-right
 * control point moves that end of the line, with snapping, and with an angle constraint while
 * SHIFT is held. Dragging any other control point changes the leader length. A SHIFT-click inside
 * a caption's text region drags the caption. Control-point drags keep the line ends and leader
 * points in PDF-space fields, which ProcessPoint updates and PaintControlPoint draws as a black
 * preview; MouseUpControlPoint writes them to the annotation between Edit and Rebuild, and Reset
 * clears them. A caption drag runs MouseDownLeft, MouseMoveLeft, Paint and MouseUpLeft while
 * m_bMovingCaption is set; otherwise those handlers defer to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
	using PDF = DradeZa;
	/// <summary>
	/// Line annotation editor built on EditMarkup: caption moves and control-point drags are
	/// handled here, and every other mouse interaction falls through to the base class.
	/// </summary>
	public class EditLine : EditMarkup
	{
		#region Enumerations
		/// <summary>
		/// Which part of the line a control-point drag changes: start for the lower-left control
		/// point, end for the upper-right, and mid for any other control point, which changes the
		/// leader length instead of a position.
		/// </summary>
		private enum EditLineSelPoint { start, mid, end };
		#endregion

		#region Constructors
		public EditLine(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
		}
		#endregion

		#region Overridden Properties
		/// <summary> 
		/// Validate the document security.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Missing flags deny editing; otherwise commenting permission alone decides.
			if (pDocSecurityFlags == null)
				return false;
			return pDocSecurityFlags.CanComment;
		}
		#endregion

		#region Overridden Methods
		/// <summary>
		/// Reset the editing
		/// </summary>
		public override void Reset()
		{
            // Empty ends mark the line as not yet captured, so the next MouseMoveControlPoint
            // reloads them from the annotation, and PaintControlPoint draws nothing while either
            // end is empty.
            m_oLineStartPointPDF = BBPointF.Empty;
            m_oLineEndPointPDF = BBPointF.Empty;
            m_oStartMidPointPDF = BBPointF.Empty;
            m_oEndMidPointPDF = BBPointF.Empty;
            m_oStartTopPointPDF = BBPointF.Empty;
            m_oEndTopPointPDF = BBPointF.Empty;
            m_oLastPoint = BBPointF.Empty;
            m_bLeaderLine = false;
            m_eProcessStart = EditLineSelPoint.start;
            // MouseMoveControlPoint treats 10 as "not loaded yet" and replaces it with the
            // annotation's own leader length on the first move of a drag.
            m_fLeaderHeight = 10;
            m_bMeasureLine = false;
			base.Reset();
		}

		/// <summary>
		/// Handle a left mouse down event
		/// </summary>
		/// <param name="e">progvided event arg</param>
		/// <param name="pAnnotation">provided annotation</param>
		public override void MouseDownLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
		{
			DocumentCanvas documentCanvas = ActiveDocumentCanvas;
            if (documentCanvas.DocumentContext == null)
				return;

			// Check for SHIFT down and edit the text
            if (SHIFTDown && TryGetControlPoint(pAnnotation, e.Location.ToBB()) == null)
            {
                // Only a SHIFT-click that misses every control point can start a caption move; a
                // plain click, a click on a control point, or a click on an annotation that is not
                // an AnnotationLine goes to the base handler.
                m_oCaptionAnnLine = pAnnotation as AnnotationLine;
                if (m_oCaptionAnnLine != null)
                {
                    // Without comment permission, or on a read-only or locked line, the
                    // interaction falls back to the default and the base handler is not called
                    // either.
                    if (!m_oCaptionAnnLine.Document.DocSecurityFlags.CanComment)
                    {
                        InputManager.SetDefaultInteraction(false);
                        return;
                    }

                    if (m_oCaptionAnnLine.ReadOnly || m_oCaptionAnnLine.Locked)
					{
						InputManager.SetDefaultInteraction(false);
						return;
					}

                    // A drag starts only when the caption is shown, has rich text, and the click
                    // lands inside its text region; any other SHIFT-click still reaches the base
                    // handler.
                    if (m_oCaptionAnnLine.RichText != null && m_oCaptionAnnLine.Caption == true)
                    {
                        BBPoint oClickPos = e.Location.ToBB();
                        BBPointF oTextPos = documentCanvas.ScreenToPDF(oClickPos);

                        if (m_oCaptionAnnLine.TextRegion != null && m_oCaptionAnnLine.TextRegion.HitTest(oTextPos) == true)
                        {
                            m_bMovingCaption = true;

                            // An unbounded layout rectangle with wrapping only at line returns
                            // yields the caption's natural size. GetTextRect, IsTextOnLine and
                            // Paint use that size to centre the text.
                            BBRectangleF oRect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                            DeviceRTRenderer oRenderer = new DeviceRTRenderer(m_oCaptionAnnLine.RichText, oRect,
                                ARTRenderer.DisplayModeEnu.LeaderLine,
                                ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                            m_oCaptionSize = oRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

                            // The grab offset is the click minus the caption position, both in PDF
                            // space, and is subtracted from the cursor on every move, so the text
                            // keeps its place under the cursor. For example, clicking 3 units
                            // right of the caption gives an X offset of 3.
                            BBPointF oMarkupTextPos = m_oCaptionAnnLine.ThroughTheAAMatrix(m_oCaptionAnnLine.CaptionPosition);
                            m_oCaptionGrabOffset = new BBPointF(oTextPos.X - oMarkupTextPos.X, oTextPos.Y - oMarkupTextPos.Y);
                            // Both points start at the click, so the drag begins with no
                            // displacement.
                            StartPoint = oClickPos;
                            EndPoint = oClickPos;

                            // Invalidate the entire area for now
                            BBRectangle oRectText = BBRectangle.Round(GetTextRect());
                            oRectText.Inflate(10, 10);
                            ActiveDocumentCanvas.Invalidate(oRectText.ToGDI());

                            return;
                        }
                    }
                }
            }

            base.MouseDownLeft(e, pAnnotation);
		}

        /// <summary>
        /// Turn off selection, then handle a left mouse move event.
        /// </summary>
        /// <param name="e">progvided event arg</param>
        public override void MouseMoveLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
        {
			if (m_bMovingCaption == true)
			{
                // The union of the caption's old and new screen rectangles, padded by 10 pixels,
                // is repainted so the previous position leaves no trace.
                BBRectangleF oTextRectOld = GetTextRect();
                EndPoint = e.Location.ToBB();

                BBRectangleF oTextRectNew = GetTextRect();

                BBRectangle oBBT = BBRectangle.Round(GraphicUtil.FindBoundingBoxRectangles(oTextRectOld, oTextRectNew));
                oBBT.Inflate(10, 10);
                ActiveDocumentCanvas.Invalidate(oBBT.ToGDI());
			}
            else
                base.MouseMoveLeft(e, pAnnotation);
        }

        /// <summary>
        /// Cleanup at the left mouse up event
        /// </summary>
        /// <param name="e">progvided event arg</param>
        public override void MouseUpLeft(MouseEventArgs e, PDF.Annotations.Annotation pAnnotation)
        {
			if (m_bMovingCaption == true)
			{
                // The final cursor position is recorded before it is converted back into the
                // caption's own space.
                EndPoint = e.Location.ToBB();

				m_bMovingCaption = false;

                Document oDoc = m_oCaptionAnnLine.Document;
                // The dropped text point goes back through the inverse of the matrix used on mouse
                // down. The offset is stored as default minus new position; for example, a default
                // of (50,20) and a drop at (45,25) give (5,-5).
                BBPointF oNewPosition = m_oCaptionAnnLine.BackThroughTheAAMatrix(new BBPointF(m_oEndPointPDF.X - m_oCaptionGrabOffset.X,
                    m_oEndPointPDF.Y - m_oCaptionGrabOffset.Y));
                BBPointF oDefaultPosition = m_oCaptionAnnLine.CaptionDefaultPosition;
                BBPointF oNewOffset = new BBPointF(oDefaultPosition.X - oNewPosition.X, oDefaultPosition.Y - oNewPosition.Y);

                float fXDiff = Math.Abs(oNewOffset.X - m_oCaptionAnnLine.CaptionOffset.X);
                float fYDiff = Math.Abs(oNewOffset.Y - m_oCaptionAnnLine.CaptionOffset.Y);

                // If neither axis moved by more than 0.01, the annotation is left untouched, so a
                // click without a drag records no edit.
                if (fXDiff > .01 || fYDiff > .01)
                {
                    m_oCaptionAnnLine.Edit();
                    m_oCaptionAnnLine.CaptionOffset = oNewOffset;
                    m_oCaptionAnnLine.Rebuild();
                }
                
                // The cleanup from here on runs whether or not the offset changed.
                m_oCaptionAnnLine = null;

				// Reset the cursor
				InputManager.SetDocumentViewCursor(DefaultCursor);

                // Pop the interaction
                InputManager.PopInteraction();

				// Reset the unitsmanager
				UnitsManager.Reset(ActiveDocumentCanvas);

				// Refresh
				((IRefreshView)Redline.Core).DoViewRefresh(oDoc, GraphicsUtil.RefreshFlags.OnlyRefreshView);
			}
			else
				base.MouseUpLeft(e, pAnnotation);
        }

        /// <summary>
        /// Builds the caption rectangle in PDF units, centred on the cursor minus the grab offset,
        /// converts it to screen space and pads it by 8 pixels. It relies on m_oCaptionSize and
        /// m_oCaptionGrabOffset, which MouseDownLeft sets.
        /// </summary>
        private BBRectangleF GetTextRect()
        {
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

            // Convert to movement point in pdf coordinates
            BBPointF oPdfTextPoint = new BBPointF(m_oEndPointPDF.X - m_oCaptionGrabOffset.X, m_oEndPointPDF.Y - m_oCaptionGrabOffset.Y);

            BBRectangleF oTextRectPdf = new BBRectangleF(
                oPdfTextPoint.X - m_oCaptionSize.Width / 2,
                oPdfTextPoint.Y - m_oCaptionSize.Height / 2,
                m_oCaptionSize.Width, m_oCaptionSize.Height);

            BBRectangleF oTextRect = oDocumentCanvas.PDFToScreen(oTextRectPdf);
            oTextRect.Inflate(8, 8);

            return oTextRect;
        }

        /// <summary>
        /// Shifts the caption's stored rectangle by the current drag displacement and asks the line
        /// whether it intersects it. Paint uses the result to pick the rotation. It needs
        /// m_oCaptionAnnLine to be set.
        /// </summary>
        private bool IsTextOnLine
        {
            get
            {
                BBPointF oCaptionPos = m_oCaptionAnnLine.CaptionPosition;
                BBRectangleF oTextRect = new BBRectangleF(
                    oCaptionPos.X - m_oCaptionSize.Width / 2,
                    oCaptionPos.Y - m_oCaptionSize.Height / 2,
                    m_oCaptionSize.Width, m_oCaptionSize.Height);

                oTextRect.Offset(m_oEndPointPDF.X - m_oStartPointPDF.X, m_oEndPointPDF.Y - m_oStartPointPDF.Y);

                return m_oCaptionAnnLine.CaptionIsIntersectingLine(oTextRect);
            }

        }

        /// <summary>
        /// Edit a control point
        /// </summary>
        /// <param name="pControlPoint">control point to edit</param>
        /// <param name="pScreenPoint">control point movement location</param>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;

            // The unsnapped PDF cursor position is kept so OnSHIFTUp can replay it when SHIFT is
            // released.
            m_oLastPoint = oDocumentCanvas.ScreenToPDF(pScreenPoint);
            AnnotationLine oAnnotationLine = pControlPoint.Annotation as AnnotationLine;
            // Leader geometry is computed only for dimension lines.
            m_bLeaderLine = oAnnotationLine.LineType == AnnotationLine.LineTypeEnum.LineDimension;
            m_bMeasureLine = oAnnotationLine.IsMeasure;

            // The line ends come from the annotation only on the first move after Reset; later
            // moves keep the values that ProcessPoint has been editing.
            if (m_oLineEndPointPDF.IsEmpty)
                m_oLineEndPointPDF = oAnnotationLine.ControlPointUpperRight.PointF;
            if (m_oLineStartPointPDF.IsEmpty)
                m_oLineStartPointPDF = oAnnotationLine.ControlPointLowerLeft.PointF;
            if (m_fLeaderHeight == 10)
                m_fLeaderHeight = oAnnotationLine.LeaderLength;

            if (pControlPoint == oAnnotationLine.ControlPointLowerLeft)
                m_eProcessStart = EditLineSelPoint.start;
            else if (pControlPoint == oAnnotationLine.ControlPointUpperRight)
                m_eProcessStart = EditLineSelPoint.end;
            else
                m_eProcessStart = EditLineSelPoint.mid;

            // The drag is processed with invalidation, so each move repaints the preview.
            ProcessPoint(oDocumentCanvas.ScreenToPDF(pScreenPoint), m_eProcessStart);
        }

        /// <summary>
        /// Finish editing a control point
        /// </summary>
        /// <param name="pControlPoint">control point to finish editing</param>
        /// <param name="pScreenPoint">control point movement location</param>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
                return;

            AnnotationLine oAnnotationLine = pControlPoint.Annotation as AnnotationLine;

            // We need to handle special case for mid point
            if (m_eProcessStart == EditLineSelPoint.mid)
            {
                // For a leader drag, the accumulated leader length and the line ends are written
                // back in one edit. ProcessPoint may have swapped the ends when the cursor crossed
                // the line.
                oAnnotationLine.Edit();
                oAnnotationLine.LeaderLength = m_fLeaderHeight;
                oAnnotationLine.SetLinePoints(m_oLineStartPointPDF, m_oLineEndPointPDF, false);
            }
            else
            {
                // The moved end is recomputed with snapping but without repainting, which gives
                // the position to commit.
                BBPointF oPendPDF = ProcessPoint(oDocumentCanvas.ScreenToPDF(pScreenPoint), m_eProcessStart, false);

                // If the new point equals either current end, the drag is discarded: the state is
                // reset and the view refreshed without calling Edit or Rebuild.
                if (GraphicUtil.ComparePoints(oAnnotationLine.StartPoint, oPendPDF) == true ||
                    GraphicUtil.ComparePoints(oAnnotationLine.EndPoint, oPendPDF) == true)
                {
                    Reset();
                    ((IRefreshView)Redline.Core).DoViewRefresh(oDocumentContext.Document, GraphicsUtil.RefreshFlags.OnlyRefreshView);
                    return;
                }

                oAnnotationLine.Edit();
                oAnnotationLine.MoveControlPoint(pControlPoint, oPendPDF);
            }
            // Rebuild follows both branches, and the Reset after it clears the drag state for the
            // next edit.
            oAnnotationLine.Rebuild();
            Reset();
            ((IRefreshView)Redline.Core).DoViewRefresh(oDocumentContext.Document, GraphicsUtil.RefreshFlags.OnlyRefreshView);
        }

		/// <summary>
		/// Paint the bounding box and the line in the line editing
		/// </summary>
		/// <param name="pGraphics">apdf graphics</param>
		/// <param name="pControlPoint">control point to paint</param>
		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
            // Snap feedback is drawn first, so the preview line lies over it.
            UnitsManager.DrawSnapContentWidget(ActiveDocumentCanvas, pGraphics);

            // Nothing is previewed until a control-point move has captured both ends.
            if (m_oLineStartPointPDF != BBPointF.Empty && m_oLineEndPointPDF != BBPointF.Empty)
            {
                IPDFPen oPen = pGraphics.CreatePen(PDFColors.Black);
                // A dimension line is previewed as an extension line from each end to its top
                // point, plus the dimension line between the mid points. A zero-length line draws
                // nothing.
                if (m_bLeaderLine)
                {
                    if (m_oLineStartPointPDF != m_oLineEndPointPDF)
                    {
                        pGraphics.DrawLine(oPen, ActiveDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), ActiveDocumentCanvas.PDFToScreen(m_oStartTopPointPDF));
                        pGraphics.DrawLine(oPen, ActiveDocumentCanvas.PDFToScreen(m_oStartMidPointPDF), ActiveDocumentCanvas.PDFToScreen(m_oEndMidPointPDF));
                        pGraphics.DrawLine(oPen, ActiveDocumentCanvas.PDFToScreen(m_oEndTopPointPDF), ActiveDocumentCanvas.PDFToScreen(m_oLineEndPointPDF));
                    }
                }
                else
                {
                    pGraphics.DrawLine(oPen, ActiveDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), ActiveDocumentCanvas.PDFToScreen(m_oLineEndPointPDF));
                }
            }
		}

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
			// During a caption move the base class does not paint; only the caption's rich text is
			// drawn at the cursor, and the saved transform is restored afterwards.
			if (m_bMovingCaption == true && m_oCaptionAnnLine != null)
			{
                DocumentContext documentContext = pDocumentCanvas.DocumentContext;
                if (documentContext == null)
					return;

				// Get the current transform and save it
				BBMatrix transform = pGraphics.Transform;

                // Create a text rich text to draw
                PDFRichText oMovingRichText = m_oCaptionAnnLine.RichText;

                // Draw if we have rich text
                if (oMovingRichText != null)
                {
                    BBPointF oTextPos = pDocumentCanvas.PDFToScreen(new BBPointF(m_oEndPointPDF.X - m_oCaptionGrabOffset.X, m_oEndPointPDF.Y - m_oCaptionGrabOffset.Y));

                    // Rotate and scale the text by the document's rotation settings
                    float fScaleX = documentContext.Scale * Redline.BaseScaleX;
                    float fScaleY = documentContext.Scale * Redline.BaseScaleY;

                    // Determine rotation
                    float fRotation = 0;
                    // Any CaptionRotation value other than 9999 is applied as is. Otherwise the
                    // text is turned against the line angle, but only when the moved caption
                    // overlaps the line.
                    if (m_oCaptionAnnLine.CaptionRotation != 9999)
                        fRotation = m_oCaptionAnnLine.CaptionRotation;
                    else if (IsTextOnLine == true)
                        fRotation = -m_oCaptionAnnLine.LineAngle;

                    // The matrix combines a translation to the caption's top-left around the
                    // cursor point, a rotation about the caption centre, the zoom scale and the
                    // page rotation. Rendering into a rectangle at the origin then places the
                    // text.
                    BBMatrix transMatrix = BBMatrix.Identity;
                    transMatrix.Translate(oTextPos.X - m_oCaptionSize.Width / 2 * fScaleX, oTextPos.Y - m_oCaptionSize.Height / 2 * fScaleY);
                    transMatrix.RotateAt(fRotation, new BBPointF(m_oCaptionSize.Width / 2 * fScaleX, m_oCaptionSize.Height / 2 * fScaleY));
                    transMatrix.Scale(fScaleX, fScaleY);
                    transMatrix.Rotate((float)documentContext.Rotation);
                    pGraphics.MultiplyTransform(transMatrix);

                    BBRectangleF oRect = new BBRectangleF(0, 0, m_oCaptionSize.Width, m_oCaptionSize.Height);
                    oMovingRichText.Render(pGraphics, oRect, ARTRenderer.RenderModeEnu.Normal, ARTRenderer.DisplayModeEnu.LeaderLine);
                }

                // Reset the transform
                pGraphics.Transform = transform;
			}
			else
				base.Paint(pDocumentCanvas, pGraphics);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Get the rectangle based off the three points
		/// </summary>
		private BBRectangleF GetRectangle()
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			// Screen-space bounds of the preview. For a dimension line the bounds include both top
			// points, which lie farthest from the line; otherwise they cover only the two ends.
			// ProcessPoint uses these bounds to repaint.
			if (m_bLeaderLine == true)
            {
                BBPointF[] oPointArray = { oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF),
                                             oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF),
                                             oDocumentCanvas.PDFToScreen(m_oStartTopPointPDF),
                                             oDocumentCanvas.PDFToScreen(m_oEndTopPointPDF) };
                return GetBoundingBox(oPointArray);
            }
			else
            {
                BBPointF[] oPointArray = { oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF) };
                return GetBoundingBox(oPointArray);
            }
		}

		/// <summary>
		/// Resize the annotation based on the passed in point
		/// </summary>
		/// <param name="pPdfPoint">point to base the resize on</param>
		private BBPointF ProcessPoint(BBPointF pPdfPoint, EditLineSelPoint pProcessStart)
		{
			// Overload for live drags that always repaints.
			return ProcessPoint(pPdfPoint, pProcessStart, true);
		}

        /// <summary>
		/// Resize the annotation based on the passed in point
		/// </summary>
		/// <param name="pPDFPoint">point to base the resize on</param>
		/// <param name="pInvalidate">indicates whether or not to invalidate</param>
		private BBPointF ProcessPoint(BBPointF pPdfPoint, EditLineSelPoint pProcessStart, bool pInvalidate)
		{
            // Returns the snapped position of the moved end for start and end, the unchanged input
            // point for mid, and Empty when no document is loaded.
            BBPointF oPendPDF = pPdfPoint;

			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null)
				return BBPointF.Empty;

            // The old bounds are taken before any state changes, so the repaint also covers where
            // the preview was.
            BBRectangleF oOldBB = (pInvalidate ? GetRectangle() : BBRectangle.Empty);

			// Record the rotation value
			float fRotationValue = 1;
			// Leader lengths are kept in PDF units, and this factor converts them to screen
			// pixels; for a plain line it stays 1.
			if (m_bLeaderLine == true)
				fRotationValue = oDocumentContext.Scale * Redline.BaseScaleX;

			switch (pProcessStart)
			{
                case EditLineSelPoint.start:
                    // With SHIFT held, GetShiftPoint constrains the start relative to the fixed
                    // end, and the snap angle it reports is passed on to snapping.
                    if (SHIFTDown == true)
                    {
                        PDFVectorDataSnapAngle eLastSnapAngle;
                        BBPointF oShiftPointPdf = GetShiftPoint(pPdfPoint, m_oLineEndPointPDF, out eLastSnapAngle);
                        m_oLineStartPointPDF = UnitsManager.GetSnapPointPDF(oDocumentCanvas, oShiftPointPdf, eLastSnapAngle, true, true, pInvalidate);
                    }
                    else
                    {
                        m_oLineStartPointPDF = UnitsManager.GetSnapPointPDF(oDocumentCanvas, pPdfPoint, true, true, pInvalidate);
                    }

                    oPendPDF = m_oLineStartPointPDF;
                    break;

                case EditLineSelPoint.mid:
                    // The leader length can change only once mid points exist, and ProcessPoint
                    // computes them only for dimension lines.
                    if (m_oStartMidPointPDF.IsEmpty == false)
                    {
                        BBPointF oStart = oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF);
                        BBPointF oEnd = oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF);
                        BBPointF oStartMid = oDocumentCanvas.PDFToScreen(m_oStartMidPointPDF);
                        BBPointF oEndMid = oDocumentCanvas.PDFToScreen(m_oEndMidPointPDF);

                        BBPointF oOldMidPoint = new BBPointF(((oStart.X + oEnd.X) / 2), ((oStart.Y + oEnd.Y) / 2));
                        BBPointF oNewMidPoint = new BBPointF(((oStartMid.X + oEndMid.X) / 2), ((oStartMid.Y + oEndMid.Y) / 2));
                        // GetNormalLength takes the midpoints of the line and of the current
                        // leader together with the cursor, all in screen space. Dividing its
                        // result by the factor gives PDF units; for example, 30 pixels at a factor
                        // of 1.5 gives 20.
                        m_fLeaderHeight = GraphicUtil.GetNormalLength(oOldMidPoint, oNewMidPoint, oDocumentCanvas.PDFToScreen(pPdfPoint)) / fRotationValue;

                        // When OverTheLine reports the cursor against the line, start and end are
                        // swapped, which reverses the direction used by the normals below.
                        if (GraphicUtil.OverTheLine(oStart, oEnd, oDocumentCanvas.PDFToScreen(pPdfPoint)))
                        {
                            BBPointF oTemp = m_oLineStartPointPDF;
                            m_oLineStartPointPDF = m_oLineEndPointPDF;
                            m_oLineEndPointPDF = oTemp;
                        }
                    }
                    break;

                case EditLineSelPoint.end:
                    // The end is constrained the same way as the start, relative to the fixed
                    // start.
                    if (SHIFTDown == true)
                    {
                        PDFVectorDataSnapAngle eLastSnapAngle;
                        BBPointF oShiftPointPdf = GetShiftPoint(pPdfPoint, m_oLineStartPointPDF, out eLastSnapAngle);
                        m_oLineEndPointPDF = UnitsManager.GetSnapPointPDF(oDocumentCanvas, oShiftPointPdf, eLastSnapAngle, true, true, pInvalidate);
                    }
                    else
                    {
                        m_oLineEndPointPDF = UnitsManager.GetSnapPointPDF(oDocumentCanvas, pPdfPoint, true, true, pInvalidate);
                    }

                    oPendPDF = m_oLineEndPointPDF;
                    break;
			}

			// We have leaders, set the points 
			if (m_bLeaderLine == true)
			{
				// Each mid point lies at the leader length along the normal from its end. Each top
				// point lies 2 units further out, and every distance is scaled to screen. The
				// calls for the end side pass negated lengths because the line direction is
				// reversed for them.
				BBPointF oLeaderPointStart = GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF),
					oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF), m_fLeaderHeight * fRotationValue);
				BBPointF oLeaderPointEnd = GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF),
					oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), -m_fLeaderHeight * fRotationValue);
				BBPointF oStartTop = GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF),
					oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF), (m_fLeaderHeight + 2) * fRotationValue);
				BBPointF oEndTop = GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF),
					oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), (-m_fLeaderHeight - 2) * fRotationValue);

				m_oStartMidPointPDF = oDocumentCanvas.ScreenToPDF(oLeaderPointStart);
				m_oEndMidPointPDF = oDocumentCanvas.ScreenToPDF(oLeaderPointEnd);
                // For a negative leader length the extra 2 units go the other way, so the top
                // points still lie beyond the mid points; for example, a length of -10 puts the
                // start top at -12 instead of -8.
                if (m_fLeaderHeight >= 0)
                {
                    m_oStartTopPointPDF = oDocumentCanvas.ScreenToPDF(oStartTop);
                    m_oEndTopPointPDF = oDocumentCanvas.ScreenToPDF(oEndTop);
                }
                else
                {
                    m_oEndTopPointPDF = oDocumentCanvas.ScreenToPDF(GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF),
					    oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF), (-m_fLeaderHeight + 2) * fRotationValue));
				    m_oStartTopPointPDF = oDocumentCanvas.ScreenToPDF(GraphicUtil.GetNormalFromLine(oDocumentCanvas.PDFToScreen(m_oLineStartPointPDF),
					    oDocumentCanvas.PDFToScreen(m_oLineEndPointPDF), (m_fLeaderHeight - 2) * fRotationValue));
                }
			}

            // Invalidate
            if (pInvalidate == true)
            {
                BBRectangleF oNewBB = GetRectangle();
                // If the new bounds contain the old ones, only the new bounds are repainted;
                // otherwise the union of both is.
                if (oNewBB.Contains(oOldBB))
                {
                    using (Region oNewRegion = new Region(oNewBB.ToGDI()))
                        oDocumentCanvas.Invalidate(oNewRegion);
                }
                else
                {
                    Region oRegion = new Region(oOldBB.ToGDI());
                    oRegion.Union(oNewBB.ToGDI());
                    oDocumentCanvas.Invalidate(oRegion);
                    oRegion.Dispose();
                }
            }

            return oPendPDF;
        }

        protected override void OnSHIFTDown()
        {
            // Pressing SHIFT re-processes the current end at once, so the angle constraint applies
            // without waiting for a move. A leader drag is unaffected.
            switch (m_eProcessStart)
            {
                case EditLineSelPoint.start: ProcessPoint(m_oLineStartPointPDF, m_eProcessStart); break;
                case EditLineSelPoint.end: ProcessPoint(m_oLineEndPointPDF, m_eProcessStart); break;
            }
        }

        protected override void OnSHIFTUp()
        {
            // Releasing SHIFT replays the last raw cursor position, which drops the angle
            // constraint.
            ProcessPoint(m_oLastPoint, m_eProcessStart);
        }
		#endregion

		#region Members
        BBPointF m_oLineStartPointPDF;                   // start point of the line in PDF
        BBPointF m_oLineEndPointPDF;                     // end point of the line in PDF
        BBPointF m_oStartMidPointPDF;                    // start point of the leader line in PDF
        BBPointF m_oEndMidPointPDF;                      // end point of the leader line in PDF
        BBPointF m_oStartTopPointPDF;                    // start top point of the leader line in PDF
        BBPointF m_oEndTopPointPDF;                      // end top point of the leader line in PDF
        /// <summary>
        /// Last unsnapped cursor position in PDF space; OnSHIFTUp replays it.
        /// </summary>
        BBPointF m_oLastPoint;
        bool m_bLeaderLine;                             // leader line
        EditLineSelPoint m_eProcessStart;                // start process point
        float m_fLeaderHeight;                          // leader height for all selected annotations
        bool m_bMeasureLine;                            // is this a measure line or not so we can catch when it changes
        /// <summary>
        /// Set only between a caption-grabbing MouseDownLeft and the next MouseUpLeft. While it is
        /// set, the move, up and paint handlers bypass the base class.
        /// </summary>
        bool m_bMovingCaption = false;
        /// <summary>
        /// Click point minus caption position in PDF space, fixed for the whole caption move.
        /// </summary>
        BBPointF m_oCaptionGrabOffset;
        /// <summary>
        /// Line whose caption is being moved; MouseUpLeft clears it.
        /// </summary>
        AnnotationLine m_oCaptionAnnLine;
        /// <summary>
        /// Unwrapped size of the caption's rich text, measured on mouse down.
        /// </summary>
        BBSizeF m_oCaptionSize;

        #endregion
    }
}
