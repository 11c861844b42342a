/*
 * Edits a path holding one cubic Bezier segment through four drag thumbs: the start point, the end
 * point (Point3) and the two control points. Each drag adds its delta to one point, and
 * maintainBoundingBox then shifts all four points so their smallest X and Y become zero and passes
 * the change in size to resizeStationary. Because the box spans the control points as well as the
 * ends, it contains the whole curve. OnRender draws dotted tangent lines from each end to its
 * control point, and ArrangeOverride centers the thumbs on their points.
 */
using System;
using Mirilix.Stamp.StampElements;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Mirilix.Stamp.StampEditor2.Adorners
{

  public class BezierAdorner : ResizeRotateMoveAdorner
  {
    private BezierSegment m_oBezier;
    private Thumb m_oControlPoint1 = new Thumb(); // control point for bezier curve
    private Thumb m_oControlPoint2 = new Thumb();
    private Thumb m_oStartPoint = new Thumb();
    private Thumb m_oEndPoint = new Thumb(); // control point for bezier path

    public BezierAdorner(StampPath adornedElement, FrameworkElement parentCanvas)
      : base(adornedElement, parentCanvas)
    {
      // The explicit cast throws InvalidCastException when the first segment is not a
      // BezierSegment; the drags then edit this segment in place.
      m_oBezier = (BezierSegment)BezierElement.Segments[0];
      
      m_oControlPoint1.Style = (Style)m_oResourceDictionary["BezierStyle1"];
      m_oControlPoint1.Cursor = Cursors.Hand;
      m_oControlPoint2.Style = (Style)m_oResourceDictionary["BezierStyle1"];
      m_oControlPoint2.Cursor = Cursors.Hand;
      m_oStartPoint.Style = (Style)m_oResourceDictionary["ResizeThumbStyle"];
      m_oStartPoint.Cursor = Cursors.Hand;
      m_oEndPoint.Style = (Style)m_oResourceDictionary["ResizeThumbStyle"];
      m_oEndPoint.Cursor = Cursors.Hand;

      m_moveThumb.Opacity = 0.1;

      m_moveThumb.Style = (Style)m_oResourceDictionary["BezierMoveThumb"];
      
      // Handle sizes and borders are divided by the parent scale factors so the canvas scale
      // cancels out on screen.
      m_oControlPoint1.Width /= m_oParentScaleTransform.ScaleX;
      m_oControlPoint1.Height /= m_oParentScaleTransform.ScaleY;
      m_oControlPoint1.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
      m_oControlPoint2.Width /= m_oParentScaleTransform.ScaleX;
      m_oControlPoint2.Height /= m_oParentScaleTransform.ScaleY;
      m_oControlPoint2.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
      m_oStartPoint.Width /= m_oParentScaleTransform.ScaleX;
      m_oStartPoint.Height /= m_oParentScaleTransform.ScaleY;
      m_oStartPoint.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
      m_oEndPoint.Width /= m_oParentScaleTransform.ScaleX;
      m_oEndPoint.Height /= m_oParentScaleTransform.ScaleY;
      m_oEndPoint.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);

      visualChildren.Add(m_oStartPoint);
      visualChildren.Add(m_oEndPoint);
      visualChildren.Add(m_oControlPoint1);
      visualChildren.Add(m_oControlPoint2);

      m_oControlPoint1.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(m_oControlPoint1_DragDelta);
      m_oControlPoint2.DragDelta += m_oControlPoint2_DragDelta;
      m_oStartPoint.DragDelta += m_oStartPoint_DragDelta;
      m_oEndPoint.DragDelta += m_oEndPoint_DragDelta;
      // The initial box pass runs with the static ShouldIgnoreChange flag set, which is then
      // restored to its earlier value.
      bool shouldIgnoreChange = StampElementData.ShouldIgnoreChange;
      StampElementData.ShouldIgnoreChange = true;
      maintainBoundingBox();
      StampElementData.ShouldIgnoreChange = shouldIgnoreChange;
    }

    /// <summary>
    /// End-point drags re-arrange the thumbs at once, while the control-point handlers schedule a
    /// layout pass with InvalidateMeasure.
    /// </summary>
    void m_oEndPoint_DragDelta(object sender, DragDeltaEventArgs e)
    {
      m_oBezier.Point3 = Point.Add(m_oBezier.Point3, new Vector(e.HorizontalChange, e.VerticalChange));
      maintainBoundingBox();
      ArrangeOverride(new Size(0, 0));
    }

    void m_oStartPoint_DragDelta(object sender, DragDeltaEventArgs e)
    {
      Point adjStart = BezierElement.StartPoint;
      adjStart = Point.Add(adjStart, new Vector(e.HorizontalChange, e.VerticalChange));
      BezierElement.StartPoint = adjStart;
      maintainBoundingBox();
      ArrangeOverride(new Size(0, 0));
    }
    /// <summary>
    /// Example: start (5,5), Point1 (-10,20), Point2 (30,-4), Point3 (40,40) give minimum (-10,-4)
    /// and maximum (40,40), so the box is 50 by 44 and the points become (15,9), (0,24), (40,0) and
    /// (50,44); neither minimum was zero, so quadrant 2 is passed.
    /// </summary>
    private void maintainBoundingBox()
    {
      Point start = BezierElement.StartPoint;
      // calculate a bounding rect for the bezier path
      double minX = Math.Min(Math.Min(Math.Min(start.X, m_oBezier.Point1.X), m_oBezier.Point2.X),
        m_oBezier.Point3.X);

      double minY = Math.Min(Math.Min(Math.Min(start.Y, m_oBezier.Point1.Y), m_oBezier.Point2.Y),
        m_oBezier.Point3.Y);

      double maxX = Math.Max(Math.Max(Math.Max(start.X, m_oBezier.Point1.X), m_oBezier.Point2.X),
         m_oBezier.Point3.X);

      double maxY = Math.Max(Math.Max(Math.Max(start.Y, m_oBezier.Point1.Y), m_oBezier.Point2.Y),
        m_oBezier.Point3.Y);
      double width = maxX - minX;
      double height = maxY - minY;
      
      // Point is a value type, so the shifted start stays a local copy until it is written back
      // after the quadrant is chosen.
      start.X -= minX;
      start.Y -= minY;
      m_oBezier.Point1 = Point.Add(m_oBezier.Point1, new Vector(-minX, -minY));
      m_oBezier.Point2= Point.Add(m_oBezier.Point2, new Vector(-minX, -minY));
      m_oBezier.Point3 = Point.Add(m_oBezier.Point3, new Vector(-minX, -minY));
      // Numbering matches the corner handlers: 1 top-right, 2 top-left, 3 bottom-left, 4
      // bottom-right; both minima at zero yields 4.
      int quadrant = 0;
      if (minX == 0)
      {
        if (minY == 0)
          quadrant = 4;
        else
          quadrant = 1;
      }
      else if (minY == 0)
        quadrant = 3;
      else
        quadrant = 2;
      BezierElement.StartPoint = start;
      // Passes the growth in width and height relative to the element's actual size.
      resizeStationary(BezierElement, m_Canvas, width - BezierElement.ActualWidth, height - BezierElement.ActualHeight, quadrant);
    }

    void m_oControlPoint1_DragDelta(object sender, DragDeltaEventArgs e)
    {
      m_oBezier.Point1 = Point.Add(m_oBezier.Point1, new Vector(e.HorizontalChange, e.VerticalChange));
      maintainBoundingBox();
      this.InvalidateMeasure();
    }

    void m_oControlPoint2_DragDelta(object sender, DragDeltaEventArgs e)
    {
      m_oBezier.Point2 = Point.Add(m_oBezier.Point2, new Vector(e.HorizontalChange, e.VerticalChange));
      maintainBoundingBox();
      this.InvalidateMeasure();
    }
    public StampPath BezierElement
    {
      get { return AdornedElement as StampPath; }
    }
    protected override void rotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      base.rotateThumb_DragDelta(sender, e);
    }
    protected override void rotateThumb_DragStarted(object sender, DragStartedEventArgs e)
    {
      base.rotateThumb_DragStarted(sender, e);
    }
    protected override void m_moveThumb_DragStarted(object sender, DragStartedEventArgs e)
    {
      System.Console.WriteLine("Move thumb drag started");
      base.m_moveThumb_DragStarted(sender, e);
    }
    protected override void moveThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      base.moveThumb_DragDelta(sender, e);
    }

    /// <summary>
    /// The pen width is divided by the horizontal scale so the dotted guides keep a constant
    /// on-screen width.
    /// </summary>
    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);
      
      var bluebrush = new SolidColorBrush(Colors.Blue);
      Pen bluePen = new Pen(bluebrush, 1 / m_oParentScaleTransform.ScaleX);
      bluePen.DashStyle = DashStyles.Dot;
      
      
      BezierSegment bS = BezierElement.Segments[0] as BezierSegment;
      drawingContext.DrawLine(bluePen, BezierElement.StartPoint, bS.Point1);
      drawingContext.DrawLine(bluePen, bS.Point2, bS.Point3);
    }

    /// <summary>
    /// Stretches the move thumb over the element's desired size, stores the element's center in
    /// canvas coordinates in m_centerRelCanvas, and places the rotate thumb centered horizontally,
    /// m_rotateAdornerOffset above the top after dividing that offset by the vertical scale. The
    /// base arrangement is not invoked; finalSize is returned unchanged.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
      m_oControlPoint1.Arrange(new Rect(m_oBezier.Point1.X - m_oControlPoint1.Width / 2, 
        m_oBezier.Point1.Y - m_oControlPoint1.Height / 2,
          m_oControlPoint1.Width, m_oControlPoint1.Height));
      m_oControlPoint2.Arrange(new Rect(m_oBezier.Point2.X - m_oControlPoint2.Width / 2,
        m_oBezier.Point2.Y - m_oControlPoint2.Height / 2, m_oControlPoint2.Width, m_oControlPoint2.Height));
      Point start = BezierElement.StartPoint;
      m_oStartPoint.Arrange(new Rect(start.X - m_oStartPoint.Width / 2, start.Y - m_oStartPoint.Height / 2, 
        m_oStartPoint.Width, m_oStartPoint.Height));
      m_oEndPoint.Arrange(new Rect(m_oBezier.Point3.X - m_oEndPoint.Width / 2, m_oBezier.Point3.Y - m_oEndPoint.Height / 2,
        m_oEndPoint.Width, m_oEndPoint.Height));
      m_moveThumb.Arrange(new Rect(0, 0, AdornedElement.DesiredSize.Width, AdornedElement.DesiredSize.Height));

      double width = AdornedElement.DesiredSize.Width;

      m_centerRelCanvas = TranslatePoint(new Point(AdornedElement.DesiredSize.Width * 0.5,
                                                  AdornedElement.DesiredSize.Height * 0.5), m_Canvas);

      m_rotateThumb.Arrange(new Rect(width / 2 - m_rotateThumb.Width / 2, -m_rotateAdornerOffset / m_oParentScaleTransform.ScaleY - m_rotateThumb.Height / 2,
        m_rotateThumb.Width, m_rotateThumb.Height));

      return finalSize;
    }
    protected override void EnforceSize(FrameworkElement adornedElement)
    {
      base.EnforceSize(adornedElement);
    }
    /// <summary>
    /// Both overrides expose the base's visualChildren list, which includes the four thumbs added
    /// in the constructor.
    /// </summary>
    protected override int VisualChildrenCount
    {
      get
      {
        return visualChildren.Count;
      }
    }
    protected override Visual GetVisualChild(int index)
    {
      return visualChildren[index];
    }
  }

}
