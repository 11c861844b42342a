/*
 * Represents a path element whose start point, segment list and closed flag reuse PathFigure's
 * dependency properties. Points are added by building a new segment list from the old one plus one
 * segment and assigning it. Each addition therefore fires the base change callback and is recorded
 * with the old list as the before value. Point index 0 is the start point and index i is the end
 * of segment i-1. SetPointAtIndex changes segment objects in place, which does not replace the
 * Segments value.
 */
using System;
using System.Windows;
using System.Windows.Media;


namespace Mirilix.Stamp.StampElements
{
    /// <summary>
    /// The StampPath class is analogous to a System.Windows.Controls.Path element. It consists of a 
    /// StartingPoint and a collection of LineSegments. This class constitutes the path which is 
    /// then stroked, in Stamps, or displayed, in PDFs.
    /// </summary>
    public class StampPath : StampElementData
    {
        //Handles the storage and and serialization of data
        public static readonly DependencyProperty StartPointProperty = PathFigure.StartPointProperty.AddOwner(typeof(StampPath));
        /// <summary>
        /// Of the three properties, only Segments is given the base recording callback here.
        /// </summary>
        public static readonly DependencyProperty SegmentsProperty = PathFigure.SegmentsProperty.AddOwner(typeof(StampPath), 
            new System.Windows.FrameworkPropertyMetadata(new PropertyChangedCallback(StampElementData.OnPropertyChanged)));
        public static readonly DependencyProperty IsClosedProperty = PathFigure.IsClosedProperty.AddOwner(typeof(StampPath));

        static StampPath()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StampPath),
                new System.Windows.FrameworkPropertyMetadata(typeof(StampPath)));
        }

        public StampPath()
        {
        }

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public PathSegmentCollection Segments
        {
            get { return (PathSegmentCollection)GetValue(SegmentsProperty); }
            set { SetValue(SegmentsProperty, value); }
        }

        public bool IsClosed
        {
            get { return (bool)GetValue(IsClosedProperty); }
            set { SetValue(IsClosedProperty, value); }
        }

        /// <summary>
        /// Appends a straight segment ending at p. A new list is assigned rather than adding to the
        /// current one, so the property value really changes and the old list remains for the undo
        /// snapshot. Setting Width and Height to NaN also fires their recorded callbacks.
        /// </summary>
        public void AddPoint(Point p)
        {
            if (Segments == null)
            {
                Segments = new PathSegmentCollection();
            }
            PathSegmentCollection psc = new PathSegmentCollection(Segments);
            psc.Add(new LineSegment(p, true));
            Segments = psc;
            //Only resize the path to fit the points
            this.Width = this.Height = Double.NaN;
        }

        /// <summary>
        /// Appends a Bezier segment from the previous point to p. Example: with the start at (0,0),
        /// a line segment to (10,0) and p = (20,5), the new segment is (10,0), (20,5), (20,5).
        /// </summary>
        public void AddBezierPoint(Point p)
        {
            if (Segments == null)
            {
                Segments = new PathSegmentCollection();
            }
            PathSegmentCollection psc = new PathSegmentCollection(Segments);
            // The first control point is the previous point (the path's StartPoint for the first
            // segment); both the second control point and the end point are p.
            Point prev = StartPoint;
            if (psc.Count > 0)
            {
                PathSegment last = psc[psc.Count - 1];
                if (last is LineSegment)
                {
                    prev = (last as LineSegment).Point;
                }
                else if (last is BezierSegment)
                {
                    prev = (last as BezierSegment).Point3;
                }
            }
            psc.Add(new BezierSegment(prev, p, p, true));
            Segments = psc;
            //Only resize the path to fit the points
            this.Width = this.Height = Double.NaN;
        }

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        private int m_iLastPointIndex;

        public int LastPointIndex
        {
            get { return m_iLastPointIndex; }
            set { m_iLastPointIndex = value; }
        }

        /// <summary>
        /// Index 0 moves the start point and, when the first segment is a Bezier, its first control
        /// point too, which keeps the link AddBezierPoint set up. An index i above 0 moves the end
        /// of segment i-1; for a Bezier the second control point moves with it. Example: i = 2
        /// edits Segments[1]. Negative indices do nothing.
        /// </summary>
        public void SetPointAtIndex(Point value, int i)
        {
            if (i == 0)
            {
                StartPoint = value;
                if (Segments != null && Segments.Count > 0)
                {
                    PathSegment ps = Segments[0];
                    if (ps is BezierSegment)
                    {
                        (ps as BezierSegment).Point1 = value;
                    }
                }
            }
            else if (i > 0)
            {
                // Sets the Uid to the number of points, which is the segment count plus the start
                // point.
                Uid = (Segments.Count + 1).ToString();
                PathSegment ps = Segments[i - 1];
                if (ps is LineSegment)
                {
                    (ps as LineSegment).Point = value;
                }
                else if (ps is BezierSegment)
                {
                    (ps as BezierSegment).Point2 = (ps as BezierSegment).Point3 = value;
                }
            }
        }

        public override StampElementData CreateNewInstance()
        {
            return new StampPath();
        }

        //This function removes an instance of a given point
        public void RemoveLastPoint()
        {
            // Removes the last segment in place while keeping at least one, so a path with a
            // single segment is left unchanged. A null segment list ends in the empty catch.
            try
            {
                if (Segments.Count > 1)
                {
                    Segments.RemoveAt(Segments.Count - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        public void WritePoints()
        {
            string xx = string.Format("({0}) ", StartPoint);
            foreach (PathSegment ps in Segments)
            {
                if (ps is LineSegment)
                {
                    xx += string.Format("({0}) ", (ps as LineSegment).Point);
                }
                else if (ps is BezierSegment)
                {
                    // Bezier entries list the end point first and then the two control points.
                    xx += string.Format("({0}) cp1: ({1}) cp2:({2})) ",
                                              (ps as BezierSegment).Point3,
                                               (ps as BezierSegment).Point1,
                                               (ps as BezierSegment).Point2);
                }
            }
        }

        /// <summary>
        /// Copies the given segment's points into a new segment, so the caller's object is never
        /// placed in this path. It is appended through a new list, as AddPoint does.
        /// </summary>
        internal void AddBezierSegment(BezierSegment pSegment)
        {
            if (Segments == null)
            {
                Segments = new PathSegmentCollection();
            }
            PathSegmentCollection psc = new PathSegmentCollection(Segments);

            psc.Add(new BezierSegment(pSegment.Point1, pSegment.Point2, pSegment.Point3, pSegment.IsStroked));
            Segments = psc;
            //Only resize the path to fit the points
            this.Width = this.Height = Double.NaN;

        }
    }//end class StampPath
}//end namespace
