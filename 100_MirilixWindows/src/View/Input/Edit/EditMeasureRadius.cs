using System;
using System.Drawing;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

using Region = System.Drawing.Region;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.View.Input.Edit
{
  /// <summary>
  ///   Interaction for editing Measure Radius Annotations
  /// </summary>
  public class EditMeasureRadius : EditPoly
  {
    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pInputManager">A link to the input manager.</param>
    public EditMeasureRadius(InputManager pInputManager, UnitsManager pUnitsManager,
      BatchAnnotationManager pBatchAnnotationManager, string pKey)
      : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
    }

    #endregion

    #region Public Implementation

    /// <summary>
    /// ValidateSecurity.
    /// </summary>
    /// <param name="pDocSecurityFlags">pDocSecurityFlags</param>
    /// <returns>
    /// True if commenting is allowed on the document.
    /// </returns>
    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
      // Without security flags editing is refused.
      if (pDocSecurityFlags == null)
        return false;

      // this is a comment operation
      return pDocSecurityFlags.CanComment;
    }

    #endregion

    #region ASplineEditor Overrides

    /// <summary>
    /// Keeps the aspect ratio so the arc stays circular while its box is resized.
    /// </summary>
    protected override bool ForceAspectRatio { get { return true; } }

    /// <summary>
    /// Calculates the maximum rectangle which bounds this annotation on the screen.
    /// </summary>
    /// <returns>
    /// A rectangle which bounds this annotation on the screen.
    /// </returns>
    protected override BBRectangle GetRectangle()
    {
      // Points are start, center and end; any other count gives an empty rect.
      if (m_oPoints != null && m_oPoints.Count == 3)
      {
        DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
        BBPointF oStart = oDocumentCanvas.PDFToScreen(m_oPoints[0].Point);
        BBPointF oEnd = oDocumentCanvas.PDFToScreen(m_oPoints[1].Point);

        double oDistance = GraphicUtil.LineLength(oStart, oEnd);
        // A square with side twice the start-to-center distance, centered on the center point;
        // e.g. center (100, 100), radius 10 gives (90, 90, 20, 20), then 2 px are added on each
        // side for the outline.
        BBRectangleF oRectF = new BBRectangleF((float) (oEnd.X - oDistance), (float) (oEnd.Y - oDistance),
          (float) (oDistance * 2), (float) (oDistance * 2));
        oRectF.Inflate(2, 2);
        return BBRectangle.Round(oRectF);
      }

      return BBRectangle.Empty;
    }

    /// <summary>
    /// Normalize the shape created when the a points changes
    /// </summary>
    /// <param name="pAnn">annotation</param>
    /// <param name="pControlPoint">The point that is moved. </param>
    /// <param name="pScreenPoint">Destination point.</param>
    /// <param name="pIndex">Index.</param>
    /// <param name="pInvalidate">Indicates if screen should be redraw</param>
    /// <returns>Normalized result.</returns>
    protected override BBPointF ProcessPointNorm(AnnotationPolyBase pAnn, ControlPoint pControlPoint,
      BBPointF pScreenPoint, int pIndex, bool pInvalidate)
    {
      // The old bounds are taken before the point moves so the area left behind is redrawn.
      BBRectangle oOldScrnRect = pInvalidate ? GetRectangle() : BBRectangle.Empty;

      AnnotationMeasureRadius oAnnotationMeasureRadius = pAnn as AnnotationMeasureRadius;
      DocumentCanvas oCanvas = ActiveDocumentCanvas;
      BBPointF oPdfPoint = oCanvas.ScreenToPDF(pScreenPoint);

      // Endpoints move only around the circle, keeping the center and radius fixed; any other
      // point moves along the line through the center.
      if (pControlPoint == oAnnotationMeasureRadius.ControlPointStart ||
          pControlPoint == oAnnotationMeasureRadius.ControlPointEnd)
      {
        // Figure out where the mouse is
        BBPointF oCenterP = m_oPoints[1].Point; // Old center position
        float fRadius = oAnnotationMeasureRadius.Radius;
        BBPointF oRightP = new BBPointF(oCenterP.X + fRadius, oCenterP.Y);
        // Puts the mouse on the current circle so the angle depends only on the mouse's direction
        // from the center.
        BBPointF oMouseP = oCenterP.GetLineIndent(oPdfPoint, -fRadius); // level the mouse to the old center
        float fAngle = GraphicUtil.AngleCircle(oRightP, oCenterP, oMouseP);

        if (SHIFTDown)
        {
          // Shift snaps to the nearest 15 degrees; e.g. 37 becomes 30 and 38 becomes 45.
          fAngle = 15 * (int) (fAngle / 15 + 0.5f);
        }
        
        // An angle equal to either end angle is refused with an empty point, leaving the arc
        // unchanged.
        if (BBMath.Equals(fAngle, oAnnotationMeasureRadius.Angle1) ||
            BBMath.Equals(fAngle, oAnnotationMeasureRadius.Angle2))
        {
          return BBPointF.Empty;
        }

        // convert the angle back
        double angleInRadians = fAngle * Math.PI / 180;
        // Dividing both parts by the same radius keeps the direction, so Atan2 returns the same
        // angle in radians.
        double angleRad = Math.Atan2(Math.Sin(angleInRadians) / fRadius, Math.Cos(angleInRadians) / fRadius);

        // find the point on the new line 
        float deltaX = (float)(fRadius * Math.Cos(angleRad)); 
        float deltaY = (float)(fRadius * Math.Sin(angleRad));
        oPdfPoint = new BBPointF((oCenterP.X + deltaX), (oCenterP.Y + deltaY));
      }
      else
      {
        BBPointF oStartP = m_oPoints[0].Point;
        BBPointF oEndP = m_oPoints[2].Point;
        // The middle of the chord and the old center set the line the center-side point may slide
        // along.
        BBPointF oMid1P = oStartP.MidPoint(oEndP); // the new extended mid1 position
        BBPointF oMid2P = m_oPoints[1].Point; // old mid2 position

        // level the mouse to the mid1 mid2 line
        oPdfPoint = GraphicUtil.GetNormalOnLine(oMid1P, oMid2P, oPdfPoint);
      }

      PolyPointItem oPointToMove = m_oPoints[pIndex];
      float deltaX2 = oPdfPoint.X - oPointToMove.Point.X;
      float deltaY2 = oPdfPoint.Y - oPointToMove.Point.Y;
      // The point is moved by an offset rather than replaced.
      oPointToMove.Offset(deltaX2, deltaY2);

      if (pInvalidate)
      {
        BBRectangle oNewScrnRect = GetRectangle();
        // If the new bounds hold the old ones, one rect is redrawn; otherwise the union is, so no
        // old pixels remain.
        if (oNewScrnRect.Contains(oOldScrnRect))
        {
          oCanvas.Invalidate(oNewScrnRect.ToGDI());
        }
        else
        {
          // Region wraps a GDI object, so it is disposed once used.
          Region oRegion = new Region(oOldScrnRect.ToGDI());
          oRegion.Union(oNewScrnRect.ToGDI());
          oCanvas.Invalidate(oRegion);
          oRegion.Dispose();
        }
      }

      // The caller gets the point in screen coordinates.
      return oCanvas.PDFToScreen(oPdfPoint);
    }

    /// <summary>
    /// Paint a single control point for the Spline.
    /// </summary>
    /// <remarks>
    /// Override this method if a spline edit has custom control points.
    /// </remarks>
    /// <param name="pGraphics">
    /// The graphics implementation.
    /// </param>
    /// <param name="pControlPoint">
    /// The control point being painted.
    /// </param>
    public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
    {
      if (m_oPoints != null)
      {
        DocumentCanvas oCanvas = ActiveDocumentCanvas;
        BBPointF oP1 = m_oPoints[0].Point;
        BBPointF oP3 = m_oPoints[2].Point;
        
        //get points for the minor arc
        BBPointF oCenter = m_oPoints[1].Point;
        // The radius comes from the start point, so the arc runs through the start and may miss
        // the end if their distances differ.
        float fRadius = GraphicUtil.LineLength(oP1, oCenter);
        BBPointF oPoint = new BBPointF(oCenter.X + fRadius, oCenter.Y);
        // Angles are measured from the horizontal on the right of the center, matching how the
        // endpoints are placed.
        float nStart = GraphicUtil.AngleCircle(oPoint, oCenter, oP1);
        float nSweep = GraphicUtil.AngleCircle(oPoint, oCenter, oP3);
        ArcBuilder oArc = new ArcBuilder(oCenter, fRadius, fRadius, nStart, nSweep);

        // The Bezier segments start at the last drawn point, so the move callback has to set this
        // first.
        BBPointF oLast = BBPointF.Empty;
        PDFGraphicsTypes.IPDFPen oCtrlPen = pGraphics.CreatePen(PDFColors.Black);

        //apply the path to build the arc and draw it
        oArc.BuildPath(
          (p1) => { oLast = oCanvas.PDFToScreen(p1); },
          (p2, p3, p4) =>
          {
            BBPointF p2_ = oCanvas.PDFToScreen(p2);
            BBPointF p3_ = oCanvas.PDFToScreen(p3);
            BBPointF p4_ = oCanvas.PDFToScreen(p4);
            pGraphics.DrawBezier(oCtrlPen, oLast.X,
                                         oLast.Y,
                                         p2_.X, 
                                         p2_.Y,
                                         p3_.X, 
                                         p3_.Y, 
                                         p4_.X, 
                                         p4_.Y);
            // Each segment's end becomes the next segment's start.
            oLast = p4_;
          });

        //draw the control lines
        BBPointF pScreenStart = oCanvas.PDFToScreen(oP1);
        BBPointF pScreenEnd = oCanvas.PDFToScreen(oP3);
        BBPointF pScreenCenter = oCanvas.PDFToScreen(oCenter);
        // Guide lines from each end to the center show the radius while dragging.
        pGraphics.DrawLine(oCtrlPen, pScreenStart, pScreenCenter);
        pGraphics.DrawLine(oCtrlPen, pScreenEnd, pScreenCenter);
      }
    }
    #endregion // ASplineEditor Overrides
  }
}
