/*
 * Lets a user reshape a path made of a start point and line segments by dragging one thumb per
 * vertex, and resize it from the inherited corner handles. Each vertex drag rewrites one point,
 * moves all points so the smallest X and Y become zero, and passes the change in bounding size to
 * resizeStationary. Corner drags scale every point about the origin instead. Subclasses write
 * points through setPointAtIndex, where index 0 is the start point and index i is the end of
 * segment i-1, and ArrangeOverride centers each thumb on its point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Stamp.StampElements;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;
using System.Windows.Media;
using System.Windows.Controls;


using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  public abstract class APolyBaseAdorner : ResizeRotateMoveAdorner
  {

    public APolyBaseAdorner(FrameworkElement adornedElement, FrameworkElement parentCanvas)
      : base(adornedElement, parentCanvas)
    {
      // The first thumb, index 0, always stands for the path's start point; later indices advance
      // only when a line segment gets a thumb.
      int index = 0;
      var elem = AdornedElement as StampPath;
      var thumb = new PolyPointThumb(index);
      index++;
      thumb.Style = (Style)ResizeRotateMoveAdorner.m_oResourceDictionary["ResizeThumbStyle"];
      // Border and size are divided by the parent scale factors so the canvas scale cancels out
      // and the handles keep one on-screen size.
      thumb.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
      thumb.Width /= m_oParentScaleTransform.ScaleX;
      thumb.Height /= m_oParentScaleTransform.ScaleY;
      thumb.DragDelta += controlPoint_DragDelta;
      visualChildren.Add(thumb);
      m_oControlPoints.Add(thumb);

      // Segments other than LineSegment get no thumb and are only logged.
      foreach (var seg in elem.Segments)
      {
        if (seg is LineSegment)
        {
          thumb = new PolyPointThumb(index);
          index++;
          thumb.Style = (Style)ResizeRotateMoveAdorner.m_oResourceDictionary["ResizeThumbStyle"];
          thumb.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
          thumb.BorderThickness = new Thickness(1 / m_oParentScaleTransform.ScaleX);
          thumb.Width /= m_oParentScaleTransform.ScaleX;
          thumb.Height /= m_oParentScaleTransform.ScaleY;
          thumb.DragDelta += controlPoint_DragDelta;
          visualChildren.Add(thumb);
          m_oControlPoints.Add(thumb);
        }
        else
          WindowStampEditor.log.Debug("APolyBaseAdorner", "APolyBaseAdorner constructed with non-line segment");
      }
      // The zero-length drag below changes no vertex but runs the re-basing and resize pass once,
      // with the static ShouldIgnoreChange flag set for its duration and then restored to its
      // earlier value.
      bool shouldIgnoreChange = StampElementData.ShouldIgnoreChange;
      StampElementData.ShouldIgnoreChange = true;
      controlPoint_DragDelta(m_oControlPoints[0], new DragDeltaEventArgs(0.0, 0.0));
      StampElementData.ShouldIgnoreChange = shouldIgnoreChange;
    }
    /// <summary>
    /// Thumbs in creation order; element 0 is the start-point thumb, which ArrangeOverride reads
    /// unconditionally.
    /// </summary>
    public List<PolyPointThumb> m_oControlPoints = new List<PolyPointThumb>();

    /// <summary>
    /// Moves the dragged vertex by the drag delta, then re-bases the whole path. Example: start
    /// (10,10), one segment to (50,30), start dragged by (-15,0): the start becomes (-5,10), the
    /// minimum is (-5,10) and the maximum (50,30), so the size is 55 by 20 and the points become
    /// (0,0) and (55,20); neither minimum was zero, so quadrant 2 is passed.
    /// </summary>
    private void controlPoint_DragDelta(object sender, DragDeltaEventArgs e)
    {
      var thumb = sender as PolyPointThumb;
      if (thumb == null)
        return;
      Point adjs;
      PathSegment prevSeg = null;
      // For index 0 a placeholder LineSegment acts as the previous segment so the type checks
      // below pass.
      if (thumb.Index == 0)
      {
        adjs = AdornedPathElement.StartPoint;
        prevSeg = new LineSegment();
      }
      else
      {
        prevSeg = AdornedPathElement.Segments[thumb.Index - 1];
        if(prevSeg is LineSegment)
          adjs = (prevSeg as LineSegment).Point;
        else
        {
          adjs = new Point(0, 0);
          WindowStampEditor.log.Debug("controlPoint_DragDelta", "non-line segment in APolyBaseAdorner");
        }
      }
      adjs.X += e.HorizontalChange;
      adjs.Y += e.VerticalChange;
      if(!(prevSeg is LineSegment))
        WindowStampEditor.log.Debug("controlPoint_DragDelta", "setpointAtIndex in controlPoint_DragDelta expected LineSegment");
      setPointAtIndex(adjs, thumb.Index);
      double width = AdornedPathElement.ActualWidth;
      double height = AdornedPathElement.ActualHeight;
      // The minimum, held in width and height, starts at the current actual size and the maximum
      // at zero, so the minimum never exceeds that size and the maximum never drops below zero.
      double maxX = 0;
      double maxY = 0;

      if (AdornedPathElement.StartPoint.X < width)
        width = AdornedPathElement.StartPoint.X;
      if (AdornedPathElement.StartPoint.Y < height)
        height = AdornedPathElement.StartPoint.Y;
      if (AdornedPathElement.StartPoint.X > maxX)
        maxX = AdornedPathElement.StartPoint.X;
      if (AdornedPathElement.StartPoint.Y > maxY)
        maxY = AdornedPathElement.StartPoint.Y;
      foreach (PathSegment seg in AdornedPathElement.Segments)
      {
        Point temp;
        // Only segment end points count toward the box: Point3 for a Bezier segment, the origin
        // for any other kind.
        if (seg is LineSegment)
          temp = (seg as LineSegment).Point;
        else if (seg is BezierSegment)
          temp = (seg as BezierSegment).Point3;
        else
          temp = new Point();
        if (temp.X < width)
          width = temp.X;
        if (temp.Y < height)
          height = temp.Y;
        if (temp.X > maxX)
          maxX = temp.X;
        if (temp.Y > maxY)
          maxY = temp.Y;
      }
      double path_actW = maxX - width;
      double path_actH = maxY - height;
      Point tempP = AdornedPathElement.StartPoint;
      tempP = AdornedPathElement.StartPoint;
      // Subtracting the minimum from every point moves the top-left of the box to (0,0).
      tempP.X -= width;
      tempP.Y -= height;
      setPointAtIndex(tempP, 0);
      if (prevSeg is BezierSegment)
        WindowStampEditor.log.Debug("controlPoint_DragDelta", "bezier segment unexpected here");
      for (int i = 1; i <= AdornedPathElement.Segments.Count; i++)
      {
        Point temp2 = (AdornedPathElement.Segments[i-1] as LineSegment).Point;
        temp2.X -= width;
        temp2.Y -= height;
        setPointAtIndex(temp2, i);
      }
      // Same numbering as the corner handlers: 1 top-right, 2 top-left, 3 bottom-left, 4
      // bottom-right; a zero minimum on both axes means nothing shifted and yields 4.
      int quadrant = 0;
      if (width == 0)
      {
        if (height == 0)
          quadrant = 4;
        else
          quadrant = 1;
      }
      else if (height == 0)
        quadrant = 3;
      else
        quadrant = 2;
      // Passes the growth in width and height; ArrangeOverride is then called directly so the
      // thumbs follow the new points during the drag.
      resizeStationary(AdornedPathElement, m_Canvas, path_actW - AdornedPathElement.ActualWidth, path_actH - AdornedPathElement.ActualHeight, quadrant);   
      ArrangeOverride(new Size(0, 0));
    }

    public virtual StampPath AdornedPathElement
    {
      get { return AdornedElement as StampPath; }
    }
    protected abstract void setPointAtIndex(Point value, int i);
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
      base.m_moveThumb_DragStarted(sender, e);
    }
    protected override void moveThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      base.moveThumb_DragDelta(sender, e);
    }
    /// <summary>
    /// Scales every point by the ratio of new to old size. Left handles (2, 3) negate the
    /// horizontal change so dragging left grows the width; top handles (1, 2) negate the vertical
    /// change likewise. Example: width 100, bottom-right dragged by +20 gives a factor of 1.2, so x
    /// = 50 becomes 60.
    /// </summary>
    protected void resizeThumbHelper(int quadrant, Thumb hitThumb, double horizChange, double vertChange)
    {
      if (hitThumb == null)
        return;
      double width = AdornedPathElement.ActualWidth;
      double height = AdornedPathElement.ActualHeight;
      double newWidth = 0.0;
      double newHeight = 0.0;
      if (quadrant == 2 || quadrant == 3)
        newWidth = -horizChange;
      else
        newWidth = horizChange;
      if (quadrant == 1 || quadrant == 2)
        newHeight = -vertChange;
      else
        newHeight = vertChange;
      // A change that would leave a side at 3 units or less is dropped, so the shape keeps a
      // minimum size.
      if (AdornedPathElement.ActualWidth + newWidth <= 3)
        newWidth = 0;
      if (AdornedPathElement.ActualHeight + newHeight <= 3)
        newHeight = 0;
      double scaleRatioInc = 1 + newWidth / width;
      double scaleHeightInc = 1 + newHeight / height;
      Point start = AdornedPathElement.StartPoint;
      start.X *= scaleRatioInc;
      start.Y *= scaleHeightInc;
      setPointAtIndex(start, 0);
      for (int i = 1; i <= AdornedPathElement.Segments.Count; i++)
      {
        start = (AdornedPathElement.Segments[i-1] as LineSegment).Point;
        start.X *= scaleRatioInc;
        start.Y *= scaleHeightInc;
        setPointAtIndex(start, i);
      }
      resizeStationary(AdornedPathElement, m_Canvas, newWidth, newHeight, quadrant);
    }
    /// <summary>
    /// Each corner handler only maps its corner to a quadrant number for resizeThumbHelper.
    /// </summary>
    protected override void HandleBottomRight(object sender, DragDeltaEventArgs e)
    {
      Thumb hitThumb = sender as Thumb;
      resizeThumbHelper(4, hitThumb, e.HorizontalChange, e.VerticalChange);
    }
    protected override void HandleBottomLeft(object sender, DragDeltaEventArgs e)
    {
      Thumb hitThumb = sender as Thumb;
      resizeThumbHelper(3, hitThumb, e.HorizontalChange, e.VerticalChange);
    }
    protected override void HandleTopRight(object sender, DragDeltaEventArgs e)
    {
      Thumb hitThumb = sender as Thumb;
      resizeThumbHelper(1, hitThumb, e.HorizontalChange, e.VerticalChange);
    }
    protected override void HandleTopLeft(object sender, DragDeltaEventArgs e)
    {
      Thumb hitThumb = sender as Thumb;
      resizeThumbHelper(2, hitThumb, e.HorizontalChange, e.VerticalChange);
    }
    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);
    }
    /// <summary>
    /// Looks up each thumb's segment through its Index rather than its list position, then lets the
    /// base arrange its own handles.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
      StampPath p = AdornedElement as StampPath;
      PolyPointThumb control = m_oControlPoints[0];
      Point pt = p.StartPoint;
      control.Arrange(new Rect(pt.X - control.Width / 2, pt.Y - control.Height / 2, control.Width,
        control.Height));
     
      for (int i = 1; i < m_oControlPoints.Count; i++)
      {
        control = m_oControlPoints[i];
        var pS = p.Segments[control.Index - 1] as LineSegment;
        if(pS == null)
          WindowStampEditor.log.Debug("ArrangeOverride", "line segment was null");
        pt = pS.Point;
        control.Arrange(new Rect(pt.X - control.Width / 2, pt.Y - control.Height / 2, control.Width,
          control.Height));
      }

      return base.ArrangeOverride(finalSize);
    }
    protected override void EnforceSize(FrameworkElement adornedElement)
    {
      base.EnforceSize(adornedElement);
    }
    /// <summary>
    /// Both overrides expose the base's visualChildren list, which includes the vertex thumbs added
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
