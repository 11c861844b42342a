/*
 * Lets the user build an arc from three points on the page and draws the circle through them as a
 * guide. The first two left clicks capture the start point and the second point, in PDF
 * coordinates. After that, mouse moves propose the third point, and each proposal is accepted only
 * when GraphicUtil.ArcCenter can find a center for the three points. Paint turns the stored points
 * back into screen space, marks each with a small cross and, once a third point exists, draws both
 * chords, lines from their midpoints to the center, and the full circle. Init must run to start a
 * new measurement.
 */
using System;
using System.Drawing;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using System.Windows.Forms;
using Mirilix.Framework.View.Input;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.View.Input.Measurement
{
  /// <summary>
  /// Arc Length Measurement Tool
  /// </summary>
  public class MeasureArc : AInteraction
  {
    #region Member Variables

    /// <summary>
    /// Points are kept in PDF space and mapped to screen space on each paint, so they stay fixed to
    /// the page when the view changes.
    /// </summary>
    private BBPointF mpStartPoint = BBPointF.Empty;
    private BBPointF mpThirdPoint = BBPointF.Empty;
    private BBPointF mpMovePoint = BBPointF.Empty;
    /// <summary>
    /// Only updated together with mpMovePoint, so both always belong to the same accepted proposal.
    /// </summary>
    private BBPointF mpCenterPoint = BBPointF.Empty;
    /// <summary>
    /// A means no points are placed. B means the start point is placed. C means the first two are
    /// placed and the mouse is tracked.
    /// </summary>
    private PointStateEnum mPointState;

    #endregion

    #region Private Methods

    private enum PointStateEnum
    {
      A,
      B,
      C,
    }
    #endregion

    #region Construction

    /// <summary>
    /// Constructor for Arc Length Measurement's Interaction
    /// </summary>
    /// <param name="pKey">Tool's Key Name</param>
    public MeasureArc(String pKey)
      : base(pKey)
    {

    }
    #endregion

    #region Public Methods

    public override void Init()
    {
      mPointState = PointStateEnum.A;
      // Clearing the move point matters because Paint uses IsEmpty to decide whether to draw the
      // circle. A leftover point would redraw the previous arc. The start and second points need
      // no reset, since the clicks overwrite them before they are read.
      mpMovePoint = BBPointF.Empty;
    }

    public override Boolean ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
      // Every document permission set is accepted, so the tool is never blocked.
      return true;
    }

    public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
    {
      // State C has no case, so further left clicks change nothing until Init.
      switch (mPointState)
      {
        case PointStateEnum.A:
          // first point
          mpStartPoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
          mPointState = PointStateEnum.B;
          ActiveDocumentCanvas.Invalidate();
          break;
        case PointStateEnum.B:
          // second point
          mpThirdPoint = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
          mPointState = PointStateEnum.C;
          ActiveDocumentCanvas.Invalidate();
          break;
      }
    }

    public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
    {
      if (mPointState == PointStateEnum.C)
      {
        BBPointF spt = ActiveDocumentCanvas.ScreenToPDF(e.Location.ToBB());
        BBPointF center;
        // When no center is found, the last accepted point and center stay, and the drawing holds
        // its last valid shape.
        if (DradeZa.Util.GraphicUtil.ArcCenter(mpStartPoint, mpThirdPoint, spt, out center))
        {
          mpMovePoint = spt;
          mpCenterPoint = center;
          ActiveDocumentCanvas.Invalidate();
        }
      }
    }

    public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      IPDFPen selectPen = GetSelectPen(pGraphics);
      switch (mPointState)
      {
        case PointStateEnum.A:
          break;
        case PointStateEnum.B:
          BBPointF tempPoint1 = pDocumentCanvas.PDFToScreen(mpStartPoint);
          pGraphics.DrawLine(selectPen, tempPoint1.X - 2, tempPoint1.Y - 2, tempPoint1.X + 2, tempPoint1.Y + 2);
          pGraphics.DrawLine(selectPen, tempPoint1.X + 2, tempPoint1.Y - 2, tempPoint1.X - 2, tempPoint1.Y + 2);
          break;
        case PointStateEnum.C:
          tempPoint1 = pDocumentCanvas.PDFToScreen(mpStartPoint);
          pGraphics.DrawLine(selectPen, tempPoint1.X - 2, tempPoint1.Y - 2, tempPoint1.X + 2, tempPoint1.Y + 2);
          pGraphics.DrawLine(selectPen, tempPoint1.X + 2, tempPoint1.Y - 2, tempPoint1.X - 2, tempPoint1.Y + 2);
          BBPointF tempPoint2 = pDocumentCanvas.PDFToScreen(mpThirdPoint);
          pGraphics.DrawLine(selectPen, tempPoint2.X - 2, tempPoint2.Y - 2, tempPoint2.X + 2, tempPoint2.Y + 2);
          pGraphics.DrawLine(selectPen, tempPoint2.X + 2, tempPoint2.Y - 2, tempPoint2.X - 2, tempPoint2.Y + 2);
          BBPointF tempPoint3 = pDocumentCanvas.PDFToScreen(mpMovePoint);
          pGraphics.DrawLine(selectPen, tempPoint3.X - 2, tempPoint3.Y - 2, tempPoint3.X + 2, tempPoint3.Y + 2);
          pGraphics.DrawLine(selectPen, tempPoint3.X + 2, tempPoint3.Y - 2, tempPoint3.X - 2, tempPoint3.Y + 2);

          // The construction lines and circle appear only after the first accepted mouse move.
          if (!mpMovePoint.IsEmpty)
          {
            BBPointF tpt1 = pDocumentCanvas.PDFToScreen(mpStartPoint);
            BBPointF tpt2 = pDocumentCanvas.PDFToScreen(mpThirdPoint);
            BBPointF tpt3 = pDocumentCanvas.PDFToScreen(mpMovePoint);
            // The center lies the same distance from both ends of each chord. So each line from a
            // chord's midpoint to c traces that chord's perpendicular bisector.
            BBPointF mp1 = GraphicUtil.MidPoint(tpt1, tpt2);
            BBPointF mp2 = GraphicUtil.MidPoint(tpt2, tpt3);
            BBPointF c = pDocumentCanvas.PDFToScreen(mpCenterPoint);
            pGraphics.DrawLine(selectPen, tpt1, tpt2);
            pGraphics.DrawLine(selectPen, tpt2, tpt3);
            pGraphics.DrawLine(selectPen, mp1, c);
            pGraphics.DrawLine(selectPen, mp2, c);

            // Example: start (0, 0) and center (3, 4) give radius 5 and bounding box (-2, -1, 10,
            // 10).
            float radius = GraphicUtil.LineLength(tpt1, c);
            pGraphics.DrawEllipse(selectPen, new BBRectangleF(c.X - radius, c.Y - radius, radius * 2, radius * 2));
          }
          break;
      }
    }

    #endregion
  }
}
