using System.Drawing;
using DradeZa.Util;

namespace DradeZa.Annotations
{
  /// <summary>
  /// Point item which can have a set of control points, for use in spline drawing.
  /// </summary>
  public class PolyPointItem
  {
    private PointF m_point;
    private PointF m_controlPrev;
    private PointF m_controlNext;

    /// <summary>
    /// Creates an instance of the poly point item given a base point.
    /// </summary>
    /// <param name="pPoint">Main point that defines the poly segment.</param>
    public PolyPointItem(PointF pPoint)
    {
      // Both control points start on the main point, which Has* reads as "no control point". This
      // makes a new item a sharp corner.
      m_point = pPoint;
      m_controlPrev = m_point;
      m_controlNext = m_point;
    }

    /// <summary>
    /// Creates a new instance of the point item at the specified coordinates.
    /// </summary>
    /// <param name="pX">The X-axis value of the point.</param>
    /// <param name="pY">The Y-axis value of the point.</param>
    public PolyPointItem(float pX, float pY)
    {
      m_point = new PointF(pX, pY);
      m_controlPrev = m_point;
      m_controlNext = m_point;
    }

    /// <summary>
    /// Gets or sets the point that defines the poly segment.
    /// </summary>
    public PointF Point
    {
      get
      {
        return m_point;
      }
      set
      {
        // Control points that coincide with the old point move with it, so an item without
        // controls stays without controls. Real controls stay where they are. The Has* checks must
        // run before m_point is assigned, because they compare against the old point.
        if (!HasControlPointPrev)
          m_controlPrev = value;
        if (!HasControlPointNext)
          m_controlNext = value;

        m_point = value;
      }
    }

    /// <summary>
    /// Gets or sets the control point for the previous segment of a spline.
    /// </summary>
    public PointF ControlPointPrev
    {
      get
      {
        return m_controlPrev;
      }
      set
      {
        m_controlPrev = value;
      }
    }

    /// <summary>
    /// Gets or sets the control point for the next segment of the spline.
    /// </summary>
    public PointF ControlPointNext
    {
      get
      {
        return m_controlNext;
      }
      set
      {
        m_controlNext = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the control points are adjacent or coincident, meaning the segment between then may not use spline drawing.
    /// </summary>
    public bool IsSmooth
    {
      get
      {
        // Smoothness requires both controls to exist and to lie on one line through the main
        // point. A single control never counts as smooth.
        if (HasControlPointPrev && HasControlPointNext)
          return GraphicUtil.IsColiniear(new PointF[] { m_controlPrev, m_point, m_controlNext });
        else
          return false;
      }
    }

    /// <summary>
    /// Determines if the previous control point is valid, meaning the point is not coincident with the main point, resulting in a point spline segment.
    /// </summary>
    public bool HasControlPointPrev
    {
      // Coincidence is decided by GraphicUtil.ComparePoints, so any tolerance it applies also
      // decides whether a control exists.
      get { return !GraphicUtil.ComparePoints(m_point, m_controlPrev); }
    }

    /// <summary>
    /// Determines if the next control point is valid, meaning the point is not coincident with the main point, resulting in a point spline segment.
    /// </summary>
    public bool HasControlPointNext
    {
      get { return !GraphicUtil.ComparePoints(m_point, m_controlNext); }
    }

    /// <summary>
    /// Determines if at least one control point is valid, meaning the segment is drawn with a spline and not a point.
    /// </summary>
    public bool HasControlPoints
    {
      get { return HasControlPointPrev || HasControlPointNext; }
    }

    /// <summary>
    /// Create smooth control points given a point.
    /// This is used to be able to build a smooth spline freehand drawing, by setting the first control point to the base point.
    /// </summary>
    /// <param name="pPoint">Main reference point for the smooth segment.</param>
    /// <param name="pIsFirst">True if this is the first point in a collection.</param>
    public void SetControlPointSmooth(PointF pPoint, bool pIsFirst)
    {
      if (pIsFirst)
      {
        // The first point has no earlier segment, so its previous control collapses onto the point
        // itself.
        m_controlPrev = m_point;
      }
      else
      {
        // The previous control mirrors pPoint through the main point. It is placed on the line
        // from the point away from pPoint, at the same distance as pPoint, which keeps the tangent
        // continuous.
        m_controlPrev = GraphicUtil.GetLineIndent(m_point, pPoint, GraphicUtil.LineLength(pPoint, m_point));
      }

      m_controlNext = pPoint;
    }

    /// <summary>
    /// Sets the control points using absolute values.
    /// </summary>
    /// <param name="pPrev">The control point that results in a previous curve segment.</param>
    /// <param name="pNext">The control point that resutls in a next curve segment.</param>
    public void SetControlPoints(PointF pPrev, PointF pNext)
    {
      m_controlPrev = pPrev;
      m_controlNext = pNext;
    }

    /// <summary>
    /// Sets the control points using absolute values.
    /// </summary>
    /// <param name="pXPrev">The X-axis value of the control point that results in a previous curve segment.</param>
    /// <param name="pYPrev">The Y-axis value of the control point that results in a previous curve segment.</param>
    /// <param name="pXNext">The X-axis value of the control point that results in a next curve segment.</param>
    /// <param name="pYNext">The Y-axis value of the control point that results in a next curve segment.</param>
    public void SetControlPoints(float pXPrev, float pYPrev, float pXNext, float pYNext)
    {
      m_controlPrev = new PointF(pXPrev, pYPrev);
      m_controlNext = new PointF(pXNext, pYNext);
    }

    /// <summary>
    /// Resets the control points so that the spline segment is no longer drawn.
    /// </summary>
    public void ClearControlPoint()
    {
      // Controls go onto the main point, so after this the Has* properties report false.
      m_controlPrev = m_point;
      m_controlNext = m_point;
    }

    /// <summary>
    /// The handler runs on the main point and on both controls alike, so controls that coincide
    /// with the point stay coincident under any point-wise mapping.
    /// </summary>
    public void ProcessPoints(GraphicUtil.PointFHandler pHandler)
    {
      m_point = pHandler(m_point);
      m_controlPrev = pHandler(m_controlPrev);
      m_controlNext = pHandler(m_controlNext);
    }

    /// <summary>
    /// Moves all points by a given X and Y distance.
    /// </summary>
    /// <param name="pDeltaX">Amount to modify the X-axis coordinate by.</param>
    /// <param name="pDeltaY">Amount to modify the Y-axis coordinate by.</param>
    public void Offset(float pDeltaX, float pDeltaY)
    {
      m_point = new PointF(m_point.X + pDeltaX, m_point.Y + pDeltaY);
      m_controlPrev = new PointF(m_controlPrev.X + pDeltaX, m_controlPrev.Y + pDeltaY);
      m_controlNext = new PointF(m_controlNext.X + pDeltaX, m_controlNext.Y + pDeltaY);
    }

    /// <summary>
    /// Creates a new instance which matches the current one.
    /// </summary>
    /// <returns>New instance with the same values as the current one.</returns>
    public PolyPointItem Clone()
    {
      // The object initializer can set the private fields because it runs inside the same class.
      // The constructor's default controls are then overwritten with this item's controls.
      PolyPointItem pointNew = new PolyPointItem(m_point)
      {
        m_controlPrev = m_controlPrev,
        m_controlNext = m_controlNext
      };

      return pointNew;
    }

    /// <summary>
    /// Applies a transform to the point and its control points.
    /// </summary>
    /// <param name="pMatrix">Transform to apply.</param>
    public void Transform(System.Drawing.Drawing2D.Matrix pMatrix)
    {
      m_point = GraphicUtil.TransformPoint(pMatrix, m_point);
      m_controlPrev = GraphicUtil.TransformPoint(pMatrix, m_controlPrev);
      m_controlNext = GraphicUtil.TransformPoint(pMatrix, m_controlNext);
    }
  }
}
