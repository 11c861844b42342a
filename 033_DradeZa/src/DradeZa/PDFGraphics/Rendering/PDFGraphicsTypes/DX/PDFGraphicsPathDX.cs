/*
 * Builds a Direct2D PathGeometry through the GDI+ style IPDFGraphicsPath interface, so PDF drawing
 * code can describe outlines the same way for either back end. Add methods write figures and
 * segments into the open GeometrySink mSink. The flag mAddFigure records whether a figure is in
 * progress, so each new segment either begins a figure at its first point or is joined to the
 * current point by a line. Members that read the geometry, such as PointCount, GetBounds, Clone
 * and GetPathGeometry, first close the sink through CloseSink, after which mSink is null, so
 * adding must happen before those reads. Flatten with a matrix, Transform and Reset replace the
 * geometry with a new one whose sink is open, so adding can resume after them. AddGraphicsPath
 * turns GDI+ point and type arrays into Direct2D figures and notes when they form a plain
 * rectangle.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX
{
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Util;
    using SharpDX;
    using SharpDX.Direct2D1;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Owns mPath and mSink and releases both in Dispose; the factory is kept only to create new
    /// geometries and is not disposed here.
    /// </summary>
    public class PDFGraphicsPathDX : IPDFGraphicsPath, IDisposable
    {
        private SharpDX.Direct2D1.Factory mFactory2D;
        private PathGeometry mPath;
        /// <summary>
        /// Open sink for mPath while segments can still be added; it is set to null once closed,
        /// and every reader of the geometry closes it first.
        /// </summary>
        private GeometrySink mSink;
        /// <summary>
        /// GDI+ fill mode last passed to the sink; only Alternate and Winding are ever stored.
        /// </summary>
        private System.Drawing.Drawing2D.FillMode mFillMode;
        /// <summary>
        /// True while a figure begun with BeginFigure has not yet been ended; it is only true while
        /// mSink is open, because CloseSink and Dispose end the figure and clear it.
        /// </summary>
        private bool mAddFigure = false;
        private bool isRect2dGeo = false;  // Needed to know if we should use the geometry bounds, or given bounds

        /// <summary>
        /// Creates an empty path with Alternate fill and an open sink, ready for segments.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D)
        {
            mFactory2D = pFactory2D;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mAddFigure = false;
            isRect2dGeo = false;
        }
        /// <summary>
        /// Creates a path holding one closed rectangle figure traced top-left, top-right,
        /// bottom-right, bottom-left, and marks it so IsRectangle reports true.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, System.Drawing.RectangleF pRect)
        {
            mFactory2D = pFactory2D;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mSink.BeginFigure(new Vector2(pRect.X, pRect.Y), FigureBegin.Filled);
            mSink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y));
            mSink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y + pRect.Height));
            mSink.AddLine(new Vector2(pRect.X, pRect.Y + pRect.Height));
            mSink.EndFigure(FigureEnd.Closed);
            mAddFigure = false;
            isRect2dGeo = true;
        }
        /// <summary>
        /// Same rectangle figure as the System.Drawing overload, taking the SharpDX rectangle type.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, SharpDX.RectangleF pRect)
        {
            mFactory2D = pFactory2D;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mSink.BeginFigure(new Vector2(pRect.X, pRect.Y), FigureBegin.Filled);
            mSink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y));
            mSink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y + pRect.Height));
            mSink.AddLine(new Vector2(pRect.X, pRect.Y + pRect.Height));
            mSink.EndFigure(FigureEnd.Closed);
            mAddFigure = false;
            isRect2dGeo = true;
        }

        /// <summary>
        /// Fills the new path from GDI+ style point and type arrays; AddGraphicsPath decides
        /// whether the result counts as a rectangle.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, System.Drawing.PointF[] pPoints, byte[] pTypes)
        {
            mFactory2D = pFactory2D;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mAddFigure = false;
            isRect2dGeo = false;
            AddGraphicsPath(pPoints, pTypes, System.Drawing.Drawing2D.FillMode.Alternate);
        }
        /// <summary>
        /// Creates a path holding one rounded rectangle figure built by AddRoundedRect; it never
        /// counts as a rectangle.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, System.Drawing.RectangleF pRect, float pRadius)
        {
            mFactory2D = pFactory2D;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            AddRoundedRect(pRect, pRadius);
            mAddFigure = false;
            isRect2dGeo = false;

        }
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, System.Drawing.PointF pStartPoint, System.Drawing.PointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
        {
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mFactory2D = pFactory2D;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mAddFigure = false;
            isRect2dGeo = false;
            ReportNotImplemented();
        }
        /// <summary>
        /// Copies an existing GDI+ GraphicsPath, taking its fill mode; a null or empty path leaves
        /// this one empty and not a rectangle.
        /// </summary>
        public PDFGraphicsPathDX(SharpDX.Direct2D1.Factory pFactory2D, System.Drawing.Drawing2D.GraphicsPath pGraphicsPath)
        {
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            mFactory2D = pFactory2D;
            mPath = new PathGeometry(mFactory2D);
            mSink = mPath.Open();
            mAddFigure = false;
            AddGraphicsPath(pGraphicsPath);
        }

        /// <summary>
        /// The clone gets its geometry when this path's closed geometry is streamed into the
        /// clone's still-open sink. The clone can therefore take further segments, while this
        /// instance is left with a closed sink. CloseSink runs before Stream because the geometry
        /// has to be closed before it can be streamed.
        /// </summary>
        public IPDFGraphicsPath Clone()
        {
            var x = new PDFGraphicsPathDX(mFactory2D);
            CloseSink();
            x.mFillMode = mFillMode;
            this.mPath.Stream(x.mSink);
            x.isRect2dGeo = isRect2dGeo;
            return x;
        }

        public System.Drawing.Drawing2D.FillMode FillMode
        {
            get
            {
                return mFillMode;
            }
            set
            {
                // Nothing happens when the value is unchanged; otherwise the matching Direct2D
                // fill mode is sent to the open sink and only then is the field updated, so the
                // field follows what the sink was told.
                if (mFillMode != value)
                {
                    // With the sink already closed the mode cannot be passed on, and the stored
                    // value stays as it was.
                    if (mSink != null)
                    {
                        switch (value)
                        {
                            case System.Drawing.Drawing2D.FillMode.Alternate:
                                mSink.SetFillMode(SharpDX.Direct2D1.FillMode.Alternate);
                                mFillMode = value;
                                break;
                            case System.Drawing.Drawing2D.FillMode.Winding:
                                mSink.SetFillMode(SharpDX.Direct2D1.FillMode.Winding);
                                mFillMode = value;
                                break;
                        }
                    }
                    else
                    {
                        ReportNotImplemented();
                    }
                }
            }
        }

        public int PointCount
        {
            get
            {
                // Closes the sink, then reports Direct2D's segment count for the geometry, which
                // counts segments rather than GDI+ points.
                CloseSink();
                return mPath.SegmentCount;
            }
        }

        /// <summary>
        /// Turns a GDI+ style arc, given as angles on the ellipse inscribed in rect, into a
        /// Direct2D arc segment that needs explicit start and end points. Each point is the centre
        /// plus the cosine and sine of its angle times the half axes. For rect (0,0,100,50), start
        /// 0 and sweep 90, the half axes 50 and 25 give start (100,25) and end (50,50).
        /// </summary>
        public void AddArc(System.Drawing.Rectangle rect, float startAngle, float sweepAngle)
        {
            SharpDX.Direct2D1.ArcSegment arc = new SharpDX.Direct2D1.ArcSegment();

            // A zero or positive sweep runs clockwise. Large is chosen only for sweeps above 180
            // degrees, so exactly 180 counts as Small; with start and end opposite each other,
            // both sizes describe a half ellipse.
            arc.SweepDirection = sweepAngle < 0 ? SweepDirection.CounterClockwise : SweepDirection.Clockwise;
            arc.ArcSize = sweepAngle > 180 ? ArcSize.Large : ArcSize.Small;

            float halfWidth = (float) rect.Width / 2;
            float halfHeight = (float) rect.Height / 2;
            float startRadians = (float)(startAngle * (Math.PI / 180.0));
            float sweepRadians = (float)(sweepAngle * (Math.PI / 180.0));

            float x1 = rect.X + halfWidth + (float)Math.Cos(startRadians) * halfWidth;
            float y1 = rect.Y + halfHeight + (float)Math.Sin(startRadians) * halfHeight;
            float x2 = rect.X + halfWidth + (float)Math.Cos(startRadians + sweepRadians) * halfWidth;
            float y2 = rect.Y + halfHeight + (float)Math.Sin(startRadians + sweepRadians) * halfHeight;

            arc.Size = new Size2F(halfWidth, halfHeight);
            arc.Point = new Vector2(x2, y2);
            // Rotation stays zero because the ellipse axes line up with the rectangle edges.
            arc.RotationAngle = 0.0f;

            // A first segment begins a figure at the arc's start; otherwise a line joins the
            // current point to it, the way GDI+ connects consecutive segments of one figure.
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            mSink.AddArc(arc);
        }
        /// <summary>
        /// Float version of the arc conversion above; the int and float convenience overloads below
        /// both route here.
        /// </summary>
        public void AddArc(System.Drawing.RectangleF rect, float startAngle, float sweepAngle)
        {
            SharpDX.Direct2D1.ArcSegment arc = new SharpDX.Direct2D1.ArcSegment();

            arc.SweepDirection = sweepAngle < 0 ? SweepDirection.CounterClockwise : SweepDirection.Clockwise;
            arc.ArcSize = sweepAngle > 180 ? ArcSize.Large : ArcSize.Small;

            float halfWidth = rect.Width / 2;
            float halfHeight = rect.Height / 2;
            float startRadians = (float)(startAngle * (Math.PI / 180.0));
            float sweepRadians = (float)(sweepAngle * (Math.PI / 180.0));

            float x1 = rect.X + halfWidth + (float)Math.Cos(startRadians) * halfWidth;
            float y1 = rect.Y + halfHeight + (float)Math.Sin(startRadians) * halfHeight;
            float x2 = rect.X + halfWidth + (float)Math.Cos(startRadians + sweepRadians) * halfWidth;
            float y2 = rect.Y + halfHeight + (float)Math.Sin(startRadians + sweepRadians) * halfHeight;

            arc.Size = new Size2F(halfWidth, halfHeight);
            arc.Point = new Vector2(x2, y2);
            arc.RotationAngle = 0.0f;
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            mSink.AddArc(arc);
        }
        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            AddArc(new System.Drawing.RectangleF(x, y, width, height), startAngle, sweepAngle);
        }
        public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
        {
            AddArc(new System.Drawing.RectangleF(x, y, width, height), startAngle, sweepAngle);
        }

        /// <summary>
        /// pt1 is the curve's start, pt2 and pt3 its control points and pt4 its end; the start
        /// either begins a figure or is joined to the current point by a line, and the figure stays
        /// open.
        /// </summary>
        public void AddBezier(System.Drawing.Point pt1, System.Drawing.Point pt2, System.Drawing.Point pt3, System.Drawing.Point pt4)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(pt1.X, pt1.Y), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(pt1.X, pt1.Y));
            }

            // The segment holds only the two controls and the end, because Direct2D takes the
            // start from the current point.
            BezierSegment seg = new BezierSegment();
            seg.Point1 = new Vector2(pt2.X, pt2.Y);
            seg.Point2 = new Vector2(pt3.X, pt3.Y);
            seg.Point3 = new Vector2(pt4.X, pt4.Y);
            mSink.AddBezier(seg);
        }

        public void AddBezier(System.Drawing.PointF pt1, System.Drawing.PointF pt2, System.Drawing.PointF pt3, System.Drawing.PointF pt4)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(pt1.X, pt1.Y), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(pt1.X, pt1.Y));
            }
            BezierSegment seg = new BezierSegment();
            seg.Point1 = new Vector2(pt2.X, pt2.Y);
            seg.Point2 = new Vector2(pt3.X, pt3.Y);
            seg.Point3 = new Vector2(pt4.X, pt4.Y);
            mSink.AddBezier(seg);
        }

        public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            BezierSegment seg = new BezierSegment();
            seg.Point1 = new Vector2(x2, y2);
            seg.Point2 = new Vector2(x3, y3);
            seg.Point3 = new Vector2(x4, y4);
            mSink.AddBezier(seg);
        }
        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            BezierSegment seg = new BezierSegment();
            seg.Point1 = new Vector2(x2, y2);
            seg.Point2 = new Vector2(x3, y3);
            seg.Point3 = new Vector2(x4, y4);
            mSink.AddBezier(seg);
        }

        /// <summary>
        /// The ellipse is built as two arc segments, each swept through 180 degrees.
        /// </summary>
        public void AddEllipse(System.Drawing.Rectangle rect)
        {
            // The first half runs from angle 0, the middle of the right edge, round to 180. The
            // second half starts where the first ended, so its joining line has practically zero
            // length, and it ends back at angle 0. If a figure was already open, the first arc is
            // joined to it by a line, and the figure is left open until a later close.
            AddArc(rect, 0.0f, 180.0f);
            AddArc(rect, 180.0f, 180.0f);
        }
        public void AddEllipse(System.Drawing.RectangleF rect)
        {
            AddArc(rect, 0.0f, 180.0f);
            AddArc(rect, 180.0f, 180.0f);
        }
        public void AddEllipse(float x, float y, float width, float height)
        {
            AddEllipse(new System.Drawing.RectangleF(x, y, width, height));
        }
        public void AddEllipse(int x, int y, int width, int height)
        {
            AddEllipse(new System.Drawing.RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Adds one straight segment; pt1 starts a figure when none is open and is otherwise
        /// reached by a connecting line, so calls in a row draw a connected polyline.
        /// </summary>
        public void AddLine(System.Drawing.Point pt1, System.Drawing.Point pt2)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(pt1.X, pt1.Y), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(pt1.X, pt1.Y));
            }
            mSink.AddLine(new Vector2(pt2.X, pt2.Y));
        }

        public void AddLine(System.Drawing.PointF pt1, System.Drawing.PointF pt2)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(pt1.X, pt1.Y), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(pt1.X, pt1.Y));
            }
            mSink.AddLine(new Vector2(pt2.X, pt2.Y));
        }
        public void AddLine(float x1, float y1, float x2, float y2)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            mSink.AddLine(new Vector2(x2, y2));
        }

        public void AddLine(int x1, int y1, int x2, int y2)
        {
            if (!mAddFigure)
            {
                mSink.BeginFigure(new Vector2(x1, y1), FigureBegin.Filled);
                mAddFigure = true;
            }
            else
            {
                mSink.AddLine(new Vector2(x1, y1));
            }
            mSink.AddLine(new Vector2(x2, y2));
        }
        /// <summary>
        /// Needs at least two points; a null or single-point array adds nothing. The first point
        /// starts or joins the figure, and the rest go to the sink in one AddLines call, leaving
        /// the figure open.
        /// </summary>
        public void AddLines(System.Drawing.Point[] points)
        {
            int i;
            if (points != null && points.Length > 1)
            {
                if (!mAddFigure)
                {
                    mSink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);
                    mAddFigure = true;
                }
                else
                {
                    mSink.AddLine(new Vector2(points[0].X, points[0].Y));
                }
                // pts holds every point after the first, since the first has already been placed
                // by BeginFigure or the joining line.
                Vector2[] pts = new Vector2[points.Length - 1];
                for (i = 1; i < points.Length; i++)
                {
                    pts[i - 1] = new Vector2(points[i].X, points[i].Y);
                }
                mSink.AddLines(pts);
            }
        }
        /// <summary>
        /// Same as the Point overload except that the figure is then ended as closed, which implies
        /// an edge back to the figure's start and makes the next segment begin a new figure.
        /// </summary>
        public void AddLines(System.Drawing.PointF[] points)
        {
            int i;
            if (points != null && points.Length > 1)
            {
                if (!mAddFigure)
                {
                    mSink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);
                    mAddFigure = true;
                }
                else
                {
                    mSink.AddLine(new Vector2(points[0].X, points[0].Y));
                }
                Vector2[] pts = new Vector2[points.Length - 1];
                for (i = 1; i < points.Length; i++)
                {
                    pts[i - 1] = new Vector2(points[i].X, points[i].Y);
                }
                mSink.AddLines(pts);
                mSink.EndFigure(FigureEnd.Closed);
                mAddFigure = false;
            }
        }


        /// <summary>
        /// Streams another path's figures into this sink; a GDI-backed dynamic path is first
        /// converted to a DX path using this factory. Any other implementation only logs a silent
        /// message and adds nothing.
        /// </summary>
        public void AddPath(IPDFGraphicsPath addingPath, bool connect)
        {
            if (addingPath is PDFGraphicsPathDX)
            {
                (addingPath as PDFGraphicsPathDX).mPath.Stream(mSink);
            }
            else if (addingPath is PDFGraphicsPathGDIDynamic)
            {
                // The converted path's GetPathGeometry closes its sink before its geometry is
                // streamed here.
                PDFGraphicsPathDX DXPathWrapper = (addingPath as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(mFactory2D);

                PathGeometry DX2DPath = DXPathWrapper.GetPathGeometry();
                DX2DPath.Stream(mSink);
            }
            else
            {
                PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Found Mismatch AddPath");
            }
        }

        /// <summary>
        /// A polygon is always its own closed figure. Any open figure is ended as closed first,
        /// then the points form a new figure that is closed, which implies the edge from the last
        /// point to the first. At least two points are needed; for (0,0), (10,0), (10,10) the
        /// figure begins at (0,0) and gets lines to (10,0) and (10,10).
        /// </summary>
        public void AddPolygon(System.Drawing.Point[] points)
        {
            if (points != null && points.Length > 1)
            {
                if (mAddFigure)
                {
                    mSink.EndFigure(FigureEnd.Closed);
                }
                mSink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);
                Vector2[] pts = new Vector2[points.Length - 1];
                int i;
                for (i = 1; i < points.Length; i++)
                {
                    pts[i - 1] = new Vector2(points[i].X, points[i].Y);
                }
                mSink.AddLines(pts);
                mSink.EndFigure(FigureEnd.Closed);
                mAddFigure = false;
            }
        }
        public void AddPolygon(System.Drawing.PointF[] points)
        {
            if (points != null && points.Length > 1)
            {
                if (mAddFigure)
                {
                    mSink.EndFigure(FigureEnd.Closed);
                }
                mSink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);
                Vector2[] pts = new Vector2[points.Length - 1];
                int i;
                for (i = 1; i < points.Length; i++)
                {
                    pts[i - 1] = new Vector2(points[i].X, points[i].Y);
                }
                mSink.AddLines(pts);
                mSink.EndFigure(FigureEnd.Closed);
                mAddFigure = false;
            }
        }

        /// <summary>
        /// Ends any open figure as closed and adds the rectangle as a separate closed figure;
        /// unlike the rectangle constructors, it does not mark the path as a rectangle.
        /// </summary>
        public void AddRectangle(System.Drawing.Rectangle rect)
        {
            if (mAddFigure)
            {
                mSink.EndFigure(FigureEnd.Closed);
            }
            mSink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
            mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
            mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
            mSink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
            mSink.EndFigure(FigureEnd.Closed);
            mAddFigure = false;
        }
        public void AddRectangle(System.Drawing.RectangleF rect)
        {
            if (mAddFigure)
            {
                mSink.EndFigure(FigureEnd.Closed);
            }
            mSink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
            mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
            mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
            mSink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
            mSink.EndFigure(FigureEnd.Closed);
            mAddFigure = false;
        }

        /// <summary>
        /// Each rectangle becomes its own closed figure; an empty array only ends an open figure.
        /// </summary>
        public void AddRectangles(System.Drawing.Rectangle[] rects)
        {
            if (mAddFigure)
            {
                mSink.EndFigure(FigureEnd.Closed);
            }
            foreach (System.Drawing.Rectangle rect in rects)
            {
                mSink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
                mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
                mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
                mSink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
                mSink.EndFigure(FigureEnd.Closed);
            }
            mAddFigure = false;
        }
        public void AddRectangles(System.Drawing.RectangleF[] rects)
        {
            if (mAddFigure)
            {
                mSink.EndFigure(FigureEnd.Closed);
            }
            foreach (System.Drawing.RectangleF rect in rects)
            {
                mSink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
                mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
                mSink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
                mSink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
                mSink.EndFigure(FigureEnd.Closed);
            }
            mAddFigure = false;
        }


        /// <summary>
        /// A null or empty GraphicsPath adds nothing; otherwise its points, types and fill mode go
        /// to the array overload.
        /// </summary>
        public void AddGraphicsPath(System.Drawing.Drawing2D.GraphicsPath pGraphicsPath)
        {
            if (pGraphicsPath == null || pGraphicsPath.PointCount == 0)
            {
                return;
            }
            AddGraphicsPath(pGraphicsPath.PathPoints, pGraphicsPath.PathTypes, pGraphicsPath.FillMode);
        }
        /// <summary>
        /// Replays GDI+ path data, whose type bytes follow PathPointType: 0 starts a figure, 1 is a
        /// line point, 3 is a Bezier point, and the 0x80 bit closes the figure after that point.
        /// The loop walks pPathTypes and reads the point at the same index, so pPathPoints must be
        /// at least as long.
        /// </summary>
        public void AddGraphicsPath(System.Drawing.PointF[] pPathPoints, byte[] pPathTypes, System.Drawing.Drawing2D.FillMode pFillMode)
        {
            if (pPathPoints == null || pPathPoints.Length == 0)
            {
                return;
            }
            // Assigning through the property passes the fill mode on to the sink.
            FillMode = pFillMode;
            // The flag is cleared first, so data that is not exactly a rectangle leaves
            // IsRectangle false, even if the path counted as a rectangle before.
            isRect2dGeo = false;

            // A rectangle shows up either as four points typed start, line, line and closing line
            // (0x81, 129), or as five points whose fifth is a line or closing line. Only then is
            // the point geometry passed to PDFRectangle.IsPointFArrayRectangle, whose result
            // decides.
            if (pPathPoints.Length == 4)  // test to see if its a rectangle
            {
                if ((pPathTypes[0] == 0) && (pPathTypes[1] == 1) && (pPathTypes[2] == 1) && (pPathTypes[3] == 129))
                {
                    isRect2dGeo = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                }
            }
            else if (pPathPoints.Length == 5)
            {
                if ((pPathTypes[0] == 0) && (pPathTypes[1] == 1) && (pPathTypes[2] == 1) && (pPathTypes[3] == 1))
                {
                    if ((pPathTypes[4] == 1) || (pPathTypes[4] == 129))
                    {
                        isRect2dGeo = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                    }
                }
            }

            // pBezier collects one cubic curve across loop iterations, and bezierIndex counts how
            // many of its three points, two controls and the end, are already set.
            BezierSegment pBezier = new BezierSegment();
            int bezierIndex = 0;

            for (int i = 0; i < pPathTypes.Length; i++)
            {
                System.Drawing.PointF pPoint = pPathPoints[i];
                // For types 0,3,3,3 with points A,B,C,D: A begins the figure, B and C become
                // Point1 and Point2, and D completes Point3, so one curve from A to D is added.
                switch (pPathTypes[i])
                {
                    // Type 0 starts a new figure. A figure still open from before is first ended
                    // as open.
                    case 0x00:     // move to start new figure
                        if (mAddFigure)
                        {
                            mSink.EndFigure(FigureEnd.Open);
                        }
                        mSink.BeginFigure(new Vector2(pPoint.X, pPoint.Y), FigureBegin.Filled);
                        mAddFigure = true;
                        break;
                    case 0x01:    // line to new point add point to figure
                        // A line point with no figure open begins one at that point before the
                        // segment is added.
                        if (!mAddFigure)
                        {
                            mSink.BeginFigure(new Vector2(pPoint.X, pPoint.Y), FigureBegin.Filled);
                            mAddFigure = true;
                        }
                        // With a curve pending, the line point fills the curve's remaining points
                        // instead of drawing a line, and the collector is reset for the next
                        // curve.
                        switch (bezierIndex)
                        {
                            case 0:
                                mSink.AddLine(new Vector2(pPoint.X, pPoint.Y));
                                break;
                            case 1: // this should not be possible
                                pBezier.Point2 = new Vector2(pPoint.X, pPoint.Y);
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                mSink.AddBezier(pBezier);
                                bezierIndex = 0;
                                pBezier = new BezierSegment();
                                break;
                            case 2:
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                mSink.AddBezier(pBezier);
                                bezierIndex = 0;
                                pBezier = new BezierSegment();
                                break;
                        }
                        break;
                    case 0x81:// 129:   //    line to last point and close 

                        // The closing line point is handled like a plain line point, then the
                        // figure is ended as closed, which adds the edge back to its start.
                        switch (bezierIndex)
                        {
                            case 0:
                                mSink.AddLine(new Vector2(pPoint.X, pPoint.Y));
                                break;
                            case 1: // This should not be possible
                                pBezier.Point2 = new Vector2(pPoint.X, pPoint.Y);
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                mSink.AddBezier(pBezier);
                                bezierIndex = 0;
                                pBezier = new BezierSegment();
                                break;
                            case 2:
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                mSink.AddBezier(pBezier);
                                bezierIndex = 0;
                                pBezier = new BezierSegment();
                                break;
                        }
                        mSink.EndFigure(FigureEnd.Closed);
                        mAddFigure = false;
                        break;
                    // A closing Bezier point completes the pending curve. Normally two points are
                    // already set and this one becomes the end; with fewer set, this point fills
                    // every remaining slot. The curve is then added and the figure closed.
                    case 0x83:    //    PtsBezier point, the cp, end point, wait for 2 more point, cp and end point, close figure
                        if (!mAddFigure)
                        {
                            mSink.BeginFigure(new Vector2(pPoint.X, pPoint.Y), FigureBegin.Filled);
                            mAddFigure = true;
                        }
                        switch (bezierIndex)
                        {
                            case 0:
                                pBezier.Point1 = new Vector2(pPoint.X, pPoint.Y);
                                pBezier.Point2 = new Vector2(pPoint.X, pPoint.Y);
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                break;
                            case 1:
                                pBezier.Point2 = new Vector2(pPoint.X, pPoint.Y);
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                break;
                            case 2:
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                break;
                        }
                        mSink.AddBezier(pBezier);
                        bezierIndex = 0;
                        pBezier = new BezierSegment();
                        mSink.EndFigure(FigureEnd.Closed);
                        mAddFigure = false;
                        break;
                    case 0x03:   //    PtsBezier point, the cp, end point, wait for 2 more points, cp and end point, do not close figure
                        if (!mAddFigure)
                        {
                            mSink.BeginFigure(new Vector2(pPoint.X, pPoint.Y), FigureBegin.Filled);
                            mAddFigure = true;
                        }
                        // An ordinary Bezier point fills the next slot; only the third point, the
                        // end, sends the curve to the sink.
                        switch (bezierIndex)
                        {
                            case 0:
                                pBezier.Point1 = new Vector2(pPoint.X, pPoint.Y);
                                bezierIndex++;
                                break;
                            case 1:
                                pBezier.Point2 = new Vector2(pPoint.X, pPoint.Y);
                                bezierIndex++;
                                break;
                            case 2:
                                pBezier.Point3 = new Vector2(pPoint.X, pPoint.Y);
                                mSink.AddBezier(pBezier);
                                bezierIndex = 0;
                                pBezier = new BezierSegment();
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Builds one figure of four cubic corners, each running from a point radius along one edge
        /// to a point radius along the next, with control points at half the radius from the
        /// corner. The straight edges are the lines AddBezier inserts between corners. For rect
        /// (0,0,100,50) and radius 10, the first corner runs from (0,10) via (0,5) and (5,0) to
        /// (10,0), and a line then leads to (90,0).
        /// </summary>
        public void AddRoundedRect(System.Drawing.RectangleF pRect, float pRadius)
        {
            float radius = pRadius;
            float halfRadius = pRadius / 2f;
            float left = pRect.Left;
            float right = pRect.Right;
            float top = pRect.Top;
            float bottom = pRect.Bottom;

            // Any open figure is ended first, so the rounded rectangle is not joined to earlier
            // segments.
            CloseFigure();
            System.Drawing.PointF pStart = new System.Drawing.PointF(left, top + radius);
            System.Drawing.PointF pcp1 = new System.Drawing.PointF(left, top + halfRadius);
            System.Drawing.PointF pcp2 = new System.Drawing.PointF(left + halfRadius, top);
            System.Drawing.PointF pEnd = new System.Drawing.PointF(left + radius, top);
            this.AddBezier(pStart, pcp1, pcp2, pEnd);
            pStart = new System.Drawing.PointF(right - radius, top);
            pcp1 = new System.Drawing.PointF(right - halfRadius, top);
            pcp2 = new System.Drawing.PointF(right, top + halfRadius);
            pEnd = new System.Drawing.PointF(right, top + radius);
            this.AddBezier(pStart, pcp1, pcp2, pEnd);
            pStart = new System.Drawing.PointF(right, bottom - radius);
            pcp1 = new System.Drawing.PointF(right, bottom - halfRadius);
            pcp2 = new System.Drawing.PointF(right - halfRadius, bottom);
            pEnd = new System.Drawing.PointF(right - radius, bottom);
            this.AddBezier(pStart, pcp1, pcp2, pEnd);
            pStart = new System.Drawing.PointF(left + radius, bottom);
            pcp1 = new System.Drawing.PointF(left + halfRadius, bottom);
            pcp2 = new System.Drawing.PointF(left, bottom - halfRadius);
            pEnd = new System.Drawing.PointF(left, bottom - radius);
            this.AddBezier(pStart, pcp1, pcp2, pEnd);
            // Ending the figure as closed adds the left edge from (left, bottom - radius) back to
            // the first corner's start.
            CloseFigure();
        }

        public void AddString(string s, System.Drawing.FontFamily family, int style, float emSize, System.Drawing.Point origin, System.Drawing.StringFormat format)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }

        public void AddString(string s, System.Drawing.FontFamily family, int style, float emSize, System.Drawing.PointF origin, System.Drawing.StringFormat format)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }

        public void AddString(string s, System.Drawing.FontFamily family, int style, float emSize, System.Drawing.Rectangle layoutRect, System.Drawing.StringFormat format)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }
        public void AddString(string s, System.Drawing.FontFamily family, int style, float emSize, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }

        /// <summary>
        /// Only one figure can be in progress at a time, so ending it as closed closes the only
        /// figure still taking segments; figures already ended as open stay open.
        /// </summary>
        public void CloseAllFigures()
        {
            if (mAddFigure)
            {
                mAddFigure = false;
                mSink.EndFigure(FigureEnd.Closed);
            }
        }
        /// <summary>
        /// Ends the figure in progress as closed, adding the edge back to its start; with no figure
        /// open it does nothing.
        /// </summary>
        public void CloseFigure()
        {
            if (mAddFigure)
            {
                mAddFigure = false;
                mSink.EndFigure(FigureEnd.Closed);
            }
        }
        /// <summary>
        /// Only closes the sink; the segments are left as they are.
        /// </summary>
        public void Flatten()
        {
            CloseSink();
        }

        /// <summary>
        /// Rewrites the geometry through Simplify into a new geometry whose sink stays open, so
        /// more segments can follow. CubicsAndLines lets the output keep cubic curves, and arcs
        /// come back as cubics rather than lines.
        /// </summary>
        public void Flatten(System.Drawing.Drawing2D.Matrix matrix)
        {
            PathGeometry tmpGeo = new PathGeometry(mFactory2D);
            GeometrySink tmpSink = tmpGeo.Open();
            // The old sink has to be closed before Simplify can read mPath.
            CloseSink();
            mPath.Simplify(GeometrySimplificationOption.CubicsAndLines, tmpSink);
            // Dispose releases the old path. It must run after Simplify has finished reading
            // mPath.
            Dispose();
            mPath = tmpGeo;
            mSink = tmpSink;
        }

        /// <summary>
        /// As above, with flatness passed to Simplify as the flattening tolerance.
        /// </summary>
        public void Flatten(System.Drawing.Drawing2D.Matrix matrix, float flatness)
        {
            PathGeometry tmpGeo = new PathGeometry(mFactory2D);
            GeometrySink tmpSink = tmpGeo.Open();
            CloseSink();
            mPath.Simplify(GeometrySimplificationOption.CubicsAndLines, flatness, tmpSink);
            Dispose();
            mPath = tmpGeo;
            mSink = tmpSink;
        }

        /// <summary>
        /// True only after a rectangle constructor or after AddGraphicsPath recognised rectangle
        /// data; the other add methods do not change it, and Reset clears it.
        /// </summary>
        public bool IsRectangle
        {
            get
            {
                return isRect2dGeo;
            }
        }

        /// <summary>
        /// Closes the sink so Direct2D can measure the geometry, then converts the SharpDX
        /// rectangle to the System.Drawing type.
        /// </summary>
        public System.Drawing.RectangleF GetBounds()
        {
            CloseSink();
            SharpDX.RectangleF tmp = mPath.GetBounds();
            return new System.Drawing.RectangleF(tmp.X, tmp.Y, tmp.Width, tmp.Height);
        }
        public SharpDX.RectangleF GetBoundsDX()
        {
            return mPath.GetBounds();
        }

        /// <summary>
        /// The matrix is cloned, and the clone disposed once its six Elements, in the order m11,
        /// m12, m21, m22, dx, dy, are copied into a Matrix3x2 that takes the same order; the
        /// caller's matrix is left untouched.
        /// </summary>
        public System.Drawing.RectangleF GetBounds(System.Drawing.Drawing2D.Matrix matrix)
        {
            System.Drawing.Drawing2D.Matrix tmpmatrix = matrix.Clone();
            SharpDX.Matrix3x2 tmpDXMatrix = new SharpDX.Matrix3x2(tmpmatrix.Elements);
            tmpmatrix.Dispose();

            CloseSink();
            SharpDX.RectangleF tmp = mPath.GetBounds(tmpDXMatrix);
            return new System.Drawing.RectangleF(tmp.X, tmp.Y, tmp.Width, tmp.Height);
        }

        /// <summary>
        /// Bounds of the stroked outline: the pen width and the StrokeStyle of the pen, which is
        /// expected to be a PDFPenDX, widen the geometry under the matrix at the path's own
        /// flattening tolerance.
        /// </summary>
        public System.Drawing.RectangleF GetBounds(System.Drawing.Drawing2D.Matrix matrix, IPDFPen pen)
        {
            System.Drawing.Drawing2D.Matrix tmpMatrix = matrix.Clone();
            SharpDX.Matrix3x2 tmpDXMatrix = new SharpDX.Matrix3x2(tmpMatrix.Elements);
            tmpMatrix.Dispose();

            StrokeStyle tmpStyle = (pen as PDFPenDX).StrokeStyle;
            CloseSink();
            SharpDX.RectangleF tmp = mPath.GetWidenedBounds(pen.Width, tmpStyle, tmpDXMatrix, this.mPath.FlatteningTolerance);
            return new System.Drawing.RectangleF(tmp.X, tmp.Y, tmp.Width, tmp.Height);
        }

        /// <summary>
        /// Hit test against the filled interior, so the fill mode decides whether points in
        /// overlapping regions count.
        /// </summary>
        public bool IsVisible(System.Drawing.Point point)
        {
            return this.mPath.FillContainsPoint(new Vector2(point.X, point.Y));
        }

        public bool IsVisible(System.Drawing.PointF point)
        {
            return this.mPath.FillContainsPoint(new Vector2(point.X, point.Y));
        }

        /// <summary>
        /// The fill mode returns to alternate and isRect2dGeo is cleared. The geometry is replaced
        /// with an empty open one.
        /// </summary>
        public void Reset()
        {
            // Closes sink and path as ready to stream to new sink

            PathGeometry tmpGeo = new PathGeometry(mFactory2D);
            GeometrySink tmpSink = tmpGeo.Open();
            Dispose();
            mPath = tmpGeo;
            mSink = tmpSink;
            mFillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            isRect2dGeo = false;
        }

        /// <summary>
        /// Ends any figure in progress as open, without the closing edge, so the next segment
        /// begins a new figure instead of being joined by a line.
        /// </summary>
        public void StartFigure()
        {
            if (mAddFigure)
            {
                mSink.EndFigure(FigureEnd.Open);
            }
            mAddFigure = false;
        }

        public void Transform(System.Drawing.Drawing2D.Matrix matrix)
        {   // very experimental as it reopens the Geometry and Sink, Might be reworked to use a TransformedGeometry instead (until changes to original needed?)

            PathGeometry tmpGeo = new PathGeometry(mFactory2D);
            GeometrySink tmpSink = tmpGeo.Open();
            // The Direct2D result is the path written out under the matrix. This bakes
            // the transform into a new outline, and curves may come back flattened to the path's
            // tolerance.
            SharpDX.Matrix3x2 tmpDXMatrix = new SharpDX.Matrix3x2(matrix.Elements);

            CloseSink();
            mPath.Simplify(GeometrySimplificationOption.CubicsAndLines, tmpDXMatrix, mPath.FlatteningTolerance, tmpSink);
            // Dispose here only releases the old geometry, because CloseSink has already cleared
            // mSink and mAddFigure; later segments start a new figure on the transformed outline.
            Dispose();
            mPath = tmpGeo;
            mSink = tmpSink;
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX.Transform","Try using TransformedGeometry");
        }

        public void Widen(IPDFPen pen)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }
        public void Widen(IPDFPen pen, System.Drawing.Drawing2D.Matrix matrix)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }
        public void Widen(IPDFPen pen, System.Drawing.Drawing2D.Matrix matrix, float flatness)
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }

        /// <summary>
        /// Any figure in progress is ended as closed before the sink is closed. Both objects are
        /// then released and the fields set to null, so a second call finds nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (mSink != null)
            {
                CloseFigure();
                mSink.Close();
                mSink.Dispose();
            }
            mSink = null;
            if (mPath != null)
            {
                mPath.Dispose();
            }
            mPath = null;
        }

        /// <summary>
        /// Closes the sink and hands out the geometry still owned by this object; it can no longer
        /// be used once this path is disposed or its geometry is replaced by Flatten, Transform or
        /// Reset.
        /// </summary>
        public PathGeometry GetPathGeometry()
        {
            CloseSink();
            return mPath;
        }

        /// <summary>
        /// Unlike Dispose and CloseFigure, this ends an open figure as open, so reading the
        /// geometry adds no closing edge. The sink is then closed and released, so the sink is
        /// never closed with a figure in progress and the geometry can be measured, streamed or
        /// drawn.
        /// </summary>
        private void CloseSink()
        {
            if (mSink != null)
            {
                if (mAddFigure)
                {
                    mAddFigure = false;
                    mSink.EndFigure(FigureEnd.Open);
                }
                mSink.Close();
                mSink.Dispose();
                mSink = null;
            }
        }

        #region interface routines that apear to have no purpose
        public bool CheckRange(float pMin, float pMax)
        {
            float checkrange = this.PointCount;
            return true;  // always return true in DX version
        }

        #endregion

        private void ReportNotImplemented()
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }
    }
}
