/*
 * Handles resizing of ink annotations by dragging a control point. ControlPointInit records the
 * annotation's border-free rectangle, and GetShiftPoint keeps that rectangle's height-to-width
 * ratio unless Shift is held. During a drag, MouseMoveControlPoint rebuilds a screen-space preview
 * path from the resized strokes and invalidates its old and new bounds. PaintControlPoint draws
 * that path. MouseUpControlPoint disposes it, applies the move to the annotation and refreshes the
 * view. One lock object guards the preview path across these three methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Edit;
using PDFColor = DradeZa.PDFGraphics.Rendering.PDFColors;
using PdfRichText = DradeZa.Fonts.RichText.PDFRichText;
using SysColor = System.Windows.Media.Color;
using BBColor = Mirilix.Core.Graphics.BBColor;
using Point = Mirilix.Core.Graphics.BBPointF;
using PdfPoint = Mirilix.Core.Graphics.BBPointF;
using Rectangle = Mirilix.Core.Graphics.BBRectangleF;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Rectangle2 = System.Drawing.Rectangle;
using Region = System.Drawing.Region;
using Size = Mirilix.Core.Graphics.BBSizeF;
using RectangleF = System.Drawing.Rectangle;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit;
using Redline = Mirilix.Framework.Redline;

public class EditInk : EditRectangle
{
    /// <summary>
    /// Guards m_oTempPath, which mouse moves create and dispose, release disposes, and painting
    /// reads.
    /// </summary>
    private readonly object m_oPathSyncRoot = new();

    // Used when dragging control points
    private IPDFGraphicsPath m_oTempPath;
    /// <summary>
    /// The rectangle at drag start; its ratio constrains every point of the drag, not the current
    /// shape's ratio.
    /// </summary>
    private Rectangle m_rInitRect;

    public EditInk(InputManager pInputManager, UnitsManager pUnitsManager,
        BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
        pBatchAnnotationManager, pKey)
    {
        m_oTempPath = null;
    }

    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
        if (pDocSecurityFlags == null)
            return false;

        return pDocSecurityFlags.CanComment;
    }

    public override bool SupportSnapToContent => false;

    protected override Point GetShiftPoint(Point pPoint, Point pStartPoint)
    {
        // Only the first active annotation is used. A null annotation or a zero starting width
        // returns the point unchanged, which keeps the division below from running.
        var activeAnno = m_oActiveAnnotations[0];

        if (activeAnno == null || m_rInitRect.Width == 0)
            return pPoint;

        pPoint = activeAnno.BackThroughTheAAMatrix(pPoint);
        pStartPoint = activeAnno.BackThroughTheAAMatrix(pStartPoint);

        // Example: a starting rect 40 wide and 20 high gives slope 0.5; start (0,0) and point
        // (-8,-2) keep it positive, giving X = -9/1.25 = -7.2 and Y = -4.5/1.25 = -3.6, still 2:1.
        float slope = m_rInitRect.Height / m_rInitRect.Width;
        float deltaX = pPoint.X - pStartPoint.X;
        float deltaY = pPoint.Y - pStartPoint.Y;

        // The sign is positive when both deltas are positive or both are not, and negative when
        // they differ, so the line runs into the drag's quadrant.
        if (deltaX > 0)
        {
            if (deltaY <= 0)
                slope = -slope;
        }
        else
        {
            if (deltaY > 0)
                slope = -slope;
        }

        float slopeSquared = slope*slope;
        // Orthogonal projection of pPoint onto the line through pStartPoint with that slope,
        // mapped back through the annotation matrix afterwards.
        float finalPointX = ((slopeSquared*pStartPoint.X) + pPoint.X - (slope*pStartPoint.Y) + (slope*pPoint.Y))/
                            (1 + slopeSquared);
        float finalPointY = ((-slope*pStartPoint.X) + (slope*pPoint.X) + pStartPoint.Y + (slopeSquared*pPoint.Y))/
                            (1 + slopeSquared);

        Point result = new Point(finalPointX, finalPointY);
        return activeAnno.ThroughTheAAMatrix(result);
    }

    public override void ControlPointInit()
    {
        var annotation = m_oControlPoint.Annotation as AnnotationInk;

        if (annotation != null)
        {
            // Only ink annotations update the rectangle; for other types it keeps its previous
            // value.
            m_rInitRect = annotation.RectBoxNoBorder;
        }
    }

    public override void MouseMoveControlPoint(ControlPoint pControlPoint, PdfPoint pScreenPoint)
    {
        m_oCachedScreenPoint = pScreenPoint;

        lock (m_oPathSyncRoot)
        {
            // The old preview's bounds are captured before it is replaced, so the invalidated
            // region covers both where the preview was and where it will be.
            Region invalidRegion = null;
            if (m_oTempPath != null)
                invalidRegion = new Region(CreateInvalidRect(m_oTempPath.GetBounds()).ToGDI());

            var documentCanvas = ActiveDocumentCanvas;
            var annotation = pControlPoint.Annotation as AnnotationInk;
            // The screen point becomes a PDF point shifted by the control point's offset, is
            // snapped, and is then held to the starting ratio against the opposite control point
            // unless Shift is down.
            PdfPoint pPdfPoint = documentCanvas.ScreenToPDF(pScreenPoint) + pControlPoint.Offset;
            ControlPoint oppoCP = annotation.GetOppositeControlPoint(pControlPoint);
            pPdfPoint = UnitsManager.GetSnapPointPDF(documentCanvas, pPdfPoint);


            if (!SHIFTDown)
                pPdfPoint = GetShiftPoint(pPdfPoint, oppoCP.PointF);

            // CalculateNewInk returns the resized strokes as point arrays; the annotation itself
            // is not changed during the drag.
            List<PdfPoint[]> resizedInkPoints = annotation.CalculateNewInk(pControlPoint, pPdfPoint);

            if (m_oTempPath != null)
            {
                m_oTempPath.Dispose();
                m_oTempPath = null;
            }

            var factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            m_oTempPath = factory.CreateGraphicsPath();

            foreach (var ink in resizedInkPoints)
            {
                // Each pair of consecutive points adds one line, mapped through the annotation
                // matrix and then to screen, so a stroke with fewer than two points adds none;
                // StartFigure keeps strokes from joining.
                for (int i = 0; i < (ink.Length - 1); ++i)
                {
                    PdfPoint start = documentCanvas.PDFToScreen(annotation.ThroughTheAAMatrix(ink[i]));
                    PdfPoint end = documentCanvas.PDFToScreen(annotation.ThroughTheAAMatrix(ink[i + 1]));
                    m_oTempPath.AddLine(start, end);
                }

                m_oTempPath.StartFigure();
            }

            // For the invalid rects, it's i ofter the Path GetBounds because we're dragging a
            // control point, thus it's smaller than the original Rect
            if (invalidRegion != null)
                invalidRegion.Union(CreateInvalidRect(m_oTempPath.GetBounds()).ToGDI());
            else
                invalidRegion = new Region(CreateInvalidRect(m_oTempPath.GetBounds()).ToGDI());

            documentCanvas.Invalidate(invalidRegion);
            invalidRegion.Dispose();
        }
    }

    /// <summary>
    /// Pads 2 units on each side: (10,10,100,50) becomes (8,8,104,54).
    /// </summary>
    private Rectangle CreateInvalidRect(Rectangle pRect)
    {
        return new Rectangle(pRect.X - 2, pRect.Y - 2, pRect.Width + 4, pRect.Height + 4);
    }

    public override void MouseUpControlPoint(ControlPoint pControlPoint, PdfPoint pScreenPoint)
    {
        var documentCanvas = ActiveDocumentCanvas;
        var documentContext = documentCanvas.DocumentContext;
        // Without a document context nothing is done, including disposing the preview.
        if (documentContext == null)
            return;

        // The preview is disposed under the lock first, so a paint running at the same time cannot
        // draw a disposed path.
        lock (m_oPathSyncRoot)
        {
            // ensures no more gdi are referenced.
            if (m_oTempPath != null)
            {
                m_oTempPath.Dispose();
                m_oTempPath = null;
            }
        }

        var annotation = pControlPoint.Annotation as AnnotationInk;
        // The release point goes through the same offset, snap and ratio steps as during moves.
        PdfPoint pPdfPoint = documentCanvas.ScreenToPDF(pScreenPoint) + pControlPoint.Offset;
        pPdfPoint = UnitsManager.GetSnapPointPDF(documentCanvas, pPdfPoint);


        ControlPoint oppoCP = annotation.GetOppositeControlPoint(pControlPoint);
        
        if(!SHIFTDown)
            pPdfPoint = GetShiftPoint(pPdfPoint, oppoCP.PointF);

        var width = annotation.RectBoxNoBorder.Width;
        var height = annotation.RectBoxNoBorder.Height;

        // The flag is set for a zero-width ink whose new Y differs from the opposite point's by
        // more than 0.1, or a zero-height ink whose X differs likewise; a set flag skips the
        // CompareWidthOrHeight check.
        var flag = false;
        if (BBMath.IsZero(width) && !BBMath.Equals(pPdfPoint.Y, oppoCP.PointF.Y, 0.1f))
                    flag = true;
        if (BBMath.IsZero(height) && !BBMath.Equals(pPdfPoint.X, oppoCP.PointF.X, 0.1f))
                    flag = true;

        if(flag == false && GraphicUtil.CompareWidthOrHeight(pPdfPoint, oppoCP.PointF))
            return;

        // The move is applied to the annotation, and then the document's annotations are
        // refreshed.
        annotation.MoveControlPoint(pControlPoint, pPdfPoint);
        ((IRefreshView)Redline.Core).DoViewRefresh(documentContext.Document, GraphicsUtil.RefreshFlags.Annotations);
    }

    #region Painting

    public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
    {
        lock (m_oPathSyncRoot)
        {
            // A path exists only during a drag, so outside one this draws nothing.
            if (m_oTempPath != null)
                pGraphics.DrawPath(pGraphics.CreatePen(PDFColor.BB_SELECT), m_oTempPath);
        }
    }

    #endregion
}
