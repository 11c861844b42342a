/*
 * Lets the user edit perimeter measurement annotations, and lets them drag the caption text when
 * Shift is held. A Shift+left-press that misses every control point but lands on the caption text
 * region starts a caption drag instead of shape editing. That press sets m_bMovingCaption and
 * m_oCaptionAnnPerimeter, and MouseMoveLeft, Paint and MouseUpLeft then take their caption
 * branches. MouseUpLeft commits the new text offset only if the mouse moved far enough, and then
 * clears the drag state. Every other press and release goes to the EditPoly base.
 */
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
  using Redline = Mirilix.Framework.Redline;

  /// <summary>
  ///   Interaction for editing measure perimeter annotations.
  /// </summary>
  public class EditMeasurePerimeter : EditPoly
  {
    /// <summary>
    /// If TRUE, the annotation's caption is being moved by the user
    /// </summary>
    private bool m_bMovingCaption;

    /// <summary>
    /// The annotation on which the user is moving the caption
    /// </summary>
    private AnnotationMeasurePerimeter m_oCaptionAnnPerimeter;

    /// <summary>
    /// The annotation clicked most recently; clicking a different one clears the cached segment
    /// indices and text commands, so hits from the previous annotation are not reused.
    /// </summary>
    private Annotation m_oAnnotation;

    /// <summary>
    /// Routines to work on annotations produced by measurement tools.
    /// </summary>
    public EditMeasurePerimeter(InputManager pInputManager, UnitsManager pUnitsManager,
      BatchAnnotationManager pBatchAnnotationManager, string pKey)
      : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
      m_oAnnotation = null;
    }

    #region IAnnotationInteraction

    /// <summary>
    /// Root method when a left mouse-down operation detected
    /// </summary>
    /// <param name="e">Mouse event arguments</param>
    /// <param name="pAnnotation">Click annotation</param>
    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      DocumentCanvas oCanvas = ActiveDocumentCanvas;
      if (oCanvas.DocumentContext == null)
        return;

      if (pAnnotation != m_oAnnotation)
      {
        m_oAnnotation = pAnnotation;
        m_oMouseSegmentIndices.Clear();
        m_oMouseTextCommands.Clear();
      }
      // Segment indices are refreshed from the current mouse position before the press is sent to
      // either the caption drag or the base editor.
      UpdateMouseSegmentIndices(e, pAnnotation);
      // Shift over a control point still falls through to base editing, so Shift on its own does
      // not mean a caption move.
      if (SHIFTDown && TryGetControlPoint(pAnnotation, e.Location.ToBB()) == null)
      {
        // The "as" cast gives null for other annotation types, and those go to the base handler.
        m_oCaptionAnnPerimeter = pAnnotation as AnnotationMeasurePerimeter;

        if (m_oCaptionAnnPerimeter != null)
        {
          // Don't allow the user to move it around without permissions
          if (!m_oCaptionAnnPerimeter.Document.DocSecurityFlags.CanComment)
          {
            // Returning here also skips base.MouseDownLeft, so a press without comment permission
            // edits nothing.
            InputManager.SetDefaultInteraction(false);
            return;
          }

          // Don't allow the user to move it around if it's read-only or locked
          if (m_oCaptionAnnPerimeter.ReadOnly || m_oCaptionAnnPerimeter.Locked)
          {
            InputManager.SetDefaultInteraction(false);
            return;
          }

          BBPoint oScreenPoint = e.Location.ToBB();
          BBPointF oPDFScreenPoint = oCanvas.ScreenToPDF(oScreenPoint);

          if (m_oCaptionAnnPerimeter.TextRegion != null &&
              m_oCaptionAnnPerimeter.TextRegion.HitTest(oPDFScreenPoint))
          {
            //first update the mouse text dragging things
            m_oCaptionAnnPerimeter.UpdateMouseText(oPDFScreenPoint);

            //then check if we are over dragging text
            m_oDragRichText = m_oCaptionAnnPerimeter.DragRichText;
            MeasurementHelpers.UpdateDragCommand(oPDFScreenPoint, m_oCaptionAnnPerimeter.RichText, m_oCaptionAnnPerimeter.TextData, m_oCaptionAnnPerimeter, null,
              ref m_oMouseTextCommand, ref m_iMouseSegmentIndex);

            // If no draggable text is found, the press falls through to base editing even though
            // Shift is held.
            if (m_oDragRichText != null)
            {
              m_bMovingCaption = true;
              m_oCaptionAnnPerimeter.Moving = true;

              UpdateCaptionSize(m_oCaptionAnnPerimeter.TextData, m_oCaptionAnnPerimeter.RichText);

              var oFrontText = MeasurementHelpers.GetDragCaptionPosition(m_iMouseSegmentIndex,
                m_oCaptionAnnPerimeter, m_oCaptionAnnPerimeter.CaptionPosition, m_oMouseTextCommand);

              // The grab offset keeps the caption at the same position relative to the cursor; for
              // example, a mouse at (100,50) and a caption front at (90,40) give (10,10).
              m_oCaptionGrabOffset = new BBPointF(oPDFScreenPoint.X - oFrontText.X, oPDFScreenPoint.Y - oFrontText.Y);

              // Start and end begin equal, so MovedMinimumDistance is false until the mouse
              // actually travels.
              StartPoint = oScreenPoint;
              EndPoint = oScreenPoint;

              return;
            }
          }
        }
      }

      base.MouseDownLeft(e, pAnnotation);
    }

    public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      // Empty is passed when no caption drag has been started.
      BBPointF oCaptionOffset =
        m_oCaptionAnnPerimeter == null ? BBPointF.Empty : m_oCaptionAnnPerimeter.CaptionPosition;

      DoMouseMoveLeft(e, pAnnotation, m_bMovingCaption, oCaptionOffset);
    }

    /// <summary>
    /// Falls back to the document's active annotation when the clicked one is not a perimeter
    /// measurement; -1 and null mean that no segment or text command was hit.
    /// </summary>
    private void UpdateMouseSegmentIndices(MouseEventArgs e, Annotation pAnnotation)
    {
      var pDocumentContext = Redline.Core.ActiveDocumentContext;

      if (pDocumentContext == null)
        return;

      var ann = pAnnotation as AnnotationMeasurePerimeter ??
                pDocumentContext.ActiveAnnotation as AnnotationMeasurePerimeter;

      if (ann == null)
        return;

      APDFTextCommand pMouseTextCommand = null;
      int pSegmentIndex = -1;

      // See if the mouse is within the bounds of any TextCommand
      BBPoint oScreenPoint = e.Location.ToBB();
      BBPointF oPDFScreenPoint = ActiveDocumentCanvas.ScreenToPDF(oScreenPoint);

      MeasurementHelpers.UpdateDragCommand(oPDFScreenPoint, ann.RichText, ann.TextData,
        ann, null, ref pMouseTextCommand, ref pSegmentIndex);
      DoUpdateMouseSegmentIndices(pSegmentIndex, pMouseTextCommand);
    }

    public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      // For a normal edit, the base handler finishes first and the hit caches are cleared
      // afterwards.
      if (!m_bMovingCaption)
      {
        base.MouseUpLeft(e, pAnnotation);
        m_oMouseSegmentIndices.Clear();
        m_oMouseTextCommands.Clear();
        return;
      }

      EndPoint = e.Location.ToBB();

      m_bMovingCaption = false;
      m_oCaptionAnnPerimeter.Moving = false;
      var oDocument = m_oCaptionAnnPerimeter.Document;
      // The offset is computed here but applied only when the minimum drag distance is met.
      var oPDFOffset = GetCaptionOffset(m_oCaptionAnnPerimeter,
                                        m_oCaptionAnnPerimeter.CaptionPositionDefault,
                                        IsDraggingSegmentText);

      if (MovedMinimumDistance)
      {
        // Edit is called before any change, so the offset updates that follow can be undone.
        m_oCaptionAnnPerimeter.Edit(); // Ensure undoable
        // Each drag-info entry gets its own offset update, keyed by item.Item1, before a single
        // Rebuild.
        foreach (var item in GetMouseDragInfo())
        {
          m_oCaptionAnnPerimeter.UpdateTextOffset(oPDFOffset, IsDraggingSegmentText, item.Item1);
        }
        m_oCaptionAnnPerimeter.Rebuild();
        m_oMouseSegmentIndices.Clear();
        m_oMouseTextCommands.Clear();
      }

      // EndMove and the null reset run even for a too-short drag, so the next mouse move uses an
      // Empty caption offset.
      m_oCaptionAnnPerimeter.EndMove();
      m_oCaptionAnnPerimeter = null;

      InputManager.SetDocumentViewCursor(DefaultCursor);
      InputManager.PopInteraction();
      UnitsManager.Reset(ActiveDocumentCanvas);
      ((IRefreshView)Redline.Core).DoViewRefresh(oDocument, GraphicsUtil.RefreshFlags.Refresh);
    }

    #endregion // IAnnotationInteraction

    #region IPaint

    /// <summary>
    /// Paint the interaction on the graphics implementation.
    /// </summary>
    /// <param name="pDocumentCanvas">
    /// The document canvas.
    /// </param>
    /// <param name="pGraphics">
    /// The graphics implementation.
    /// </param>
    public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      if (m_bMovingCaption)
      {
        var pDocumentContext = pDocumentCanvas.DocumentContext;

        if (pDocumentContext == null)
          return;

        // The original transform is saved, because the rotation setup below changes
        // pGraphics.Transform.
        var oTransform = pGraphics.Transform;
        pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, m_oCaptionAnnPerimeter);
        if (m_oDragRichText != null)
        {
          foreach (var item in GetMouseDragInfo())
          {
            DoPaint(pDocumentCanvas, pGraphics, pDocumentContext, item.Item1, item.Item2,
              m_oCaptionAnnPerimeter, m_oCaptionAnnPerimeter.CaptionPosition,
              m_oCaptionAnnPerimeter.Rotation, DragCaptionRotation, m_oCaptionAnnPerimeter.TextData,
              m_oCaptionAnnPerimeter.RichText, m_bMovingCaption);
            
            // The transform is restored and the rotation reapplied after each item, so every
            // DoPaint starts from the same rotated state.
            pGraphics.Transform = oTransform;
            pDocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, m_oCaptionAnnPerimeter);
          }
        }
        
        pGraphics.Transform = oTransform;
      }
      else
      {
        base.Paint(pDocumentCanvas, pGraphics);
      }
    }

    #endregion // IPaint

    /// <summary>
    /// Converts from screen coordinates to PDF coordinates
    /// </summary>
    /// <returns>Offset from the original position converted to PDF</returns>
    private BBPointF GetCaptionOffset()
    {
      BBPointF oPDFOrigin;
      BBPointF oPDFPoint;

      // With a rotated annotation, the drag points are un-rotated around its on-screen centre, so
      // the delta is measured in the annotation's own frame.
      if (m_oCaptionAnnPerimeter.Rotation != 0.0)
      {
        BBPointF oCenter = GraphicUtil.FindCenter(ActiveDocumentCanvas.PDFToScreen(m_oCaptionAnnPerimeter.Rect));
        BBPointF[] oPoints = { StartPoint, EndPoint };

        BBMatrix oMatrix = BBMatrix.Identity;
        oMatrix.RotateAt(-m_oCaptionAnnPerimeter.Rotation, oCenter);
        oMatrix.TransformPoints(oPoints);

        // Mapping the origin and subtracting it converts the screen delta as a vector, which
        // removes the translation part of ScreenToPDF.
        oPDFOrigin = ActiveDocumentCanvas.ScreenToPDF(BBPointF.Empty);
        oPDFPoint =
          ActiveDocumentCanvas.ScreenToPDF(new BBPointF(oPoints[1].X - oPoints[0].X,
            oPoints[1].Y - oPoints[0].Y));
      }
      else
      {
        oPDFOrigin = ActiveDocumentCanvas.ScreenToPDF(BBPointF.Empty);
        oPDFPoint = ActiveDocumentCanvas.ScreenToPDF(new BBPointF(EndPoint.X - StartPoint.X,
          EndPoint.Y - StartPoint.Y));
      }

      BBPointF oPDFOffset = new BBPointF(oPDFPoint.X - oPDFOrigin.X, oPDFPoint.Y - oPDFOrigin.Y);
      // The result is the annotation's current CaptionOffset plus the PDF-space drag delta.
      return new BBPointF(m_oCaptionAnnPerimeter.CaptionOffset.X + oPDFOffset.X,
        m_oCaptionAnnPerimeter.CaptionOffset.Y + oPDFOffset.Y);
    }

    private float DragCaptionRotation
    {
      get
      {
        // Segment text uses the reverse of its command rotation, so 30 becomes 330; otherwise the
        // caption's own rotation is used.
        var rotation = IsDraggingSegmentText
                         ? 360f - m_oMouseTextCommand.Rotation
                         : m_oCaptionAnnPerimeter.CaptionRotation;

        return rotation;
      }
    }
  }
}
