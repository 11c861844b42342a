#region using

using System;
using System.Linq;
using SkiaSharp;

using Mirilix.Core.Graphics;

using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;

// ReSharper disable InconsistentNaming
using PathDirection = SkiaSharp.SKPathDirection;
using Mirilix;

#endregion

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    ///     SkiaSharp implementation of a GraphicsPath.
    /// </summary>
    public class PDFGraphicsPathSk : IPDFGraphicsPath, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Default constructor. Creates a new empty path.
        /// </summary>
        public PDFGraphicsPathSk()
        {
            _path = new SKPath();
            _inFigure = false;
            _isRectangle = false;
            _direction = PathDirection.Clockwise;
            FillMode = PDFFillMode.Alternate;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source"> Source path to copy from. </param>
        public PDFGraphicsPathSk(PDFGraphicsPathSk source)
        {
            // Copies the geometry into a new SKPath so the copy can be transformed or disposed on
            // its own. PDFPath is shared by reference, not copied.
            _path = new SKPath();
            _path.AddPath(source._path);
            FillMode = source.FillMode;
            _inFigure = source._inFigure;
            _isRectangle = source._isRectangle;
            _direction = source._direction;
            PDFPath = source.PDFPath;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="pPDFPath"> Source path to copy from. </param>
        public PDFGraphicsPathSk(PDFPath pPDFPath)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            _inFigure = false;
            _isRectangle = false;
            _direction = PathDirection.Clockwise;

            // The PDFPath writes its own segments into this path through the public Add* methods,
            // so the fields above must be set first; FillMode also has to be set before, since it
            // lives on _path.
            pPDFPath.SaveToPDFGraphcisPath(this);

            PDFPath = pPDFPath;
        }

        /// <summary>
        /// Constructor with rectangle.
        /// </summary>
        /// <param name="pRect"> Rectangle of the path. </param>
        public PDFGraphicsPathSk(BBRectangleF pRect)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            // AddRectangle is called before _isRectangle is set to true, so the flag reflects the
            // constructor's intent and not anything AddRectangle works out.
            AddRectangle(pRect);
            _inFigure = false;
            _isRectangle = true;
            _direction = PathDirection.Clockwise;
        }

        /// <summary>
        /// Constructor with path.
        /// </summary>
        /// <param name="pPoints"> Points of the path. </param>
        /// <param name="pTypes"> Path types of the path. </param>
        /// <param name="pFillMode"> Fill mode of the path. </param>
        public PDFGraphicsPathSk(BBPointF[] pPoints, byte[] pTypes, PDFFillMode pFillMode = PDFFillMode.Alternate)
        {
            _path = new SKPath();
            FillMode = pFillMode;
            // AddPath works out _isRectangle from the points, but line 276 then overwrites it with
            // true whatever shape was passed.
            AddPath(pPoints, pTypes);
            _inFigure = false;
            _isRectangle = true;
            _direction = PathDirection.Clockwise;
        }

        /// <summary>
        /// Constructor with rect and radius.
        /// </summary>
        /// <param name="pRect"> Rectangle of the path. </param>
        /// <param name="pRadius">  </param>
        public PDFGraphicsPathSk(BBRectangleF pRect, float pRadius)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            AddRoundedRect(pRect, pRadius);
            _inFigure = false;
            _isRectangle = true;
            _direction = PathDirection.Clockwise;
        }

        #endregion

        #region variables

        /// <summary>
        /// Winding direction used for ovals, rectangles, rounded rectangles and arcs-by-rect; it is
        /// always Clockwise because every constructor sets it that way.
        /// </summary>
        private readonly PathDirection _direction;

        private SKPath _path;

        /// <summary>
        /// True while a figure has a current start point. Add* methods call BeginFigureAt when it
        /// is false, so the first segment after StartFigure or a close gets its own MoveTo.
        /// </summary>
        private bool _inFigure;
        private bool _isRectangle;

        #endregion

        /// <summary>
        /// Gets/Sets the fill mode.
        /// </summary>
        public PDFFillMode FillMode
        {
            // Only Winding and EvenOdd are ever set through this property. Any other Skia fill
            // type (inverse types set through SKpath) reads back as Alternate.
            get
            {
                if (_path.FillType == SKPathFillType.Winding)
                {
                    return PDFFillMode.Winding;
                }

                switch (_path.FillType)
                {
                    case SKPathFillType.EvenOdd:
                    default:
                        return PDFFillMode.Alternate;
                }
            }
            // Fill mode is stored on the SKPath itself, so replacing the path through SKpath or
            // Reset puts the new path's own fill type in its place.
            set
            {
                switch (value)
                {
                    case PDFFillMode.Alternate:
                        _path.FillType = SKPathFillType.EvenOdd;
                        break;

                    case PDFFillMode.Winding:
                        _path.FillType = SKPathFillType.Winding;
                        break;
                }
            }
        }

        public PDFPath PDFPath { get; set; }

        public SKPath SKpath
        {
            get => _path;
            set => _path = value;
        }

        /// <summary>
        /// Returns the number of points in the path.
        /// </summary>
        public int PointCount => _path.PointCount;

        /// <summary>
        /// Gets the array of points that make up the lines in this path.
        /// </summary>
        public BBPointF[] PathPoints => _path.Points.Select(p => new BBPointF(p.X, p.Y)).ToArray();

        /// <summary>
        /// Get the types of the path.
        /// </summary>
        public byte[] PathTypes => PDFPath?.PathTypes;

        /// <summary>
        /// Appends an arc to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the arc. </param>
        /// <param name="startAngle"> </param>
        /// <param name="sweepAngle"> </param>
        public void AddArc(BBRectangleF rect, float startAngle, float sweepAngle)
        {
            if (!_inFigure)
            {
                // Starts a figure at the rect's top-left corner and not at the arc's start; Skia
                // then draws a connecting line from there to where the arc begins.
                BeginFigureAt(rect.X, rect.Y);
            }

            _path.AddArc(rect.ToSKRect(), startAngle, sweepAngle);
        }

        /// <summary>
        /// Appends an arc to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the arc. </param>
        /// <param name="startAngle"> </param>
        /// <param name="sweepAngle"> </param>
        public void AddArc(BBRectangle rect, float startAngle, float sweepAngle)
        {
            if (!_inFigure)
            {
                BeginFigureAt(rect.X, rect.Y);
            }

            _path.AddArc(rect.ToSKRect(), startAngle, sweepAngle);
        }

        /// <summary>
        /// Appends an arc to the current part of the path.
        /// </summary>
        /// <param name="x"> X position. </param>
        /// <param name="y"> Y position. </param>
        /// <param name="width"> Width of the arc. </param>
        /// <param name="height"> Height of the arc. </param>
        /// <param name="startAngle"> </param>
        /// <param name="sweepAngle"> </param>
        public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x, y);
            }

            _path.AddArc(SKRect.Create(x, y, width, height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Appends an arc to the current part of the path.
        /// </summary>
        /// <param name="x"> X position. </param>
        /// <param name="y"> Y position. </param>
        /// <param name="width"> Width of the arc. </param>
        /// <param name="height"> Height of the arc. </param>
        /// <param name="startAngle"> </param>
        /// <param name="sweepAngle"> </param>
        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x, y);
            }

            _path.AddArc(SKRect.Create(x, y, width, height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Appends a bezier piont with two control points to the current part of the path.
        /// </summary>
        /// <param name="pt1"> Start point of the path. </param>
        /// <param name="pt2"> Control point 1. </param>
        /// <param name="pt3"> Control point 2. </param>
        /// <param name="pt4"> End point of the path. </param>
        public void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4)
        {
            if (!_inFigure)
            {
                // pt1 only acts as the start point when no figure is open; otherwise the curve
                // runs from the current point and pt1 is ignored.
                BeginFigureAt(pt1.X, pt1.Y);
            }

            _path.CubicTo(pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        /// <summary>
        /// Appends a bezier piont with two control points to the current part of the path.
        /// </summary>
        /// <param name="pt1"> Start point of the path. </param>
        /// <param name="pt2"> Control point 1. </param>
        /// <param name="pt3"> Control point 2. </param>
        /// <param name="pt4"> End point of the path. </param>
        public void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4)
        {
            if (!_inFigure)
            {
                BeginFigureAt(pt1.X, pt1.Y);
            }

            _path.CubicTo(pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        /// <summary>
        /// Appends a bezier piont with two control points to the current part of the path.
        /// </summary>
        /// <param name="x1"> X of the start point of the path. </param>
        /// <param name="y1"> Y of the start point of the path. </param>
        /// <param name="x2"> X of the control point 1. </param>
        /// <param name="y2"> Y of the control point 1. </param>
        /// <param name="x3"> X of the control point 2. </param>
        /// <param name="y3"> Y of the control point 2. </param>
        /// <param name="x4"> X of the end point of the path. </param>
        /// <param name="y4"> Y of the end point of the path. </param>
        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x1, y1);
            }

            _path.CubicTo(x2, y2, x3, y3, x4, y4);
        }
        /// <summary>
        /// Appends a bezier piont with two control points to the current part of the path.
        /// </summary>
        /// <param name="x1"> X of the start point of the path. </param>
        /// <param name="y1"> Y of the start point of the path. </param>
        /// <param name="x2"> X of the control point 1. </param>
        /// <param name="y2"> Y of the control point 1. </param>
        /// <param name="x3"> X of the control point 2. </param>
        /// <param name="y3"> Y of the control point 2. </param>
        /// <param name="x4"> X of the end point of the path. </param>
        /// <param name="y4"> Y of the end point of the path. </param>
        public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x1, y1);
            }

            _path.CubicTo(x2, y2, x3, y3, x4, y4);
        }

        /// <summary>
        /// Appends an ellipse to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the ellipse. </param>
        public void AddEllipse(BBRectangleF rect)
        {
            if (!_inFigure)
            {
                // Begins at the bounding box corner; AddOval starts its own contour, so the MoveTo
                // issued here leaves only a lone move point before the oval.
                BeginFigureAt(rect.X, rect.Y);
            }

            _path.AddOval(rect.ToSKRect(), _direction);
        }

        /// <summary>
        /// Appends an ellipse to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the ellipse. </param>
        public void AddEllipse(BBRectangle rect)
        {
            if (!_inFigure)
            {
                BeginFigureAt(rect.X, rect.Y);
            }

            _path.AddOval(rect.ToSKRect(), _direction);
        }
        /// <summary>
        /// Appends an ellipse to the current part of the path.
        /// </summary>
        /// <param name="x"> X position. </param>
        /// <param name="y"> Y position. </param>
        /// <param name="width"> Width of the ellipse. </param>
        /// <param name="height"> Height of the ellipse. </param>
        public void AddEllipse(int x, int y, int width, int height)
        {
            var rect = SKRect.Create(x, y, width, height);

            if (!_inFigure)
            {
                BeginFigureAt(rect.Location.X, rect.Location.Y);
            }

            // Uses Clockwise directly; it matches _direction only because _direction is always
            // Clockwise.
            _path.AddOval(rect, PathDirection.Clockwise);
        }

        /// <summary>
        /// Appends an ellipse to the current part of the path.
        /// </summary>
        /// <param name="x"> X position. </param>
        /// <param name="y"> Y position. </param>
        /// <param name="width"> Width of the ellipse. </param>
        /// <param name="height"> Height of the ellipse. </param>
        public void AddEllipse(float x, float y, float width, float height)
        {
            var rect = SKRect.Create(x, y, width, height);

            if (!_inFigure)
            {
                BeginFigureAt(rect.Location.X, rect.Location.Y);
            }

            _path.AddOval(rect, PathDirection.Clockwise);
        }

        /// <summary>
        /// Adds a line to the current path.
        /// </summary>
        /// <param name="pt1"> Start point of the line. </param>
        /// <param name="pt2"> End point of the line. </param>
        public void AddLine(BBPointF pt1, BBPointF pt2)
        {
            if (!_inFigure)
            {
                BeginFigureAt(pt1.X, pt1.Y);
            }

            _path.LineTo(pt2.X, pt2.Y);
        }

        /// <summary>
        /// Adds a line to the current path.
        /// </summary>
        /// <param name="pt1"> Start point of the line. </param>
        /// <param name="pt2"> End point of the line. </param>
        public void AddLine(BBPoint pt1, BBPoint pt2)
        {
            if (!_inFigure)
            {
                BeginFigureAt(pt1.X, pt1.Y);
            }

            _path.LineTo(pt2.X, pt2.Y);
        }

        /// <summary>
        /// Adds a line to the current path.
        /// </summary>
        /// <param name="x1"> X of the start point of the line. </param>
        /// <param name="y1"> Y of the start point of the line. </param>
        /// <param name="x2"> X of the end point of the line. </param>
        /// <param name="y2"> Y of the end point of the line. </param>
        public void AddLine(int x1, int y1, int x2, int y2)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x1, y1);
            }

            _path.LineTo(x2, y2);
        }

        /// <summary>
        /// Adds a line to the current path.
        /// </summary>
        /// <param name="x1"> X of the start point of the line. </param>
        /// <param name="y1"> Y of the start point of the line. </param>
        /// <param name="x2"> X of the end point of the line. </param>
        /// <param name="y2"> Y of the end point of the line. </param>
        public void AddLine(float x1, float y1, float x2, float y2)
        {
            if (!_inFigure)
            {
                BeginFigureAt(x1, y1);
            }

            _path.LineTo(x2, y2);
        }

        /// <summary>
        /// Adds a series of connected lines to the current path.
        /// </summary>
        /// <param name="points"> The points of the lines. </param>
        public void AddLines(BBPointF[] points)
        {
            // The first point of an unopened figure only moves the pen; each later point draws a
            // line. For three points and no open figure this gives MoveTo, LineTo, LineTo.
            foreach (var point in points)
            {
                if (!_inFigure)
                {
                    BeginFigureAt(point.X, point.Y);
                }
                else
                {
                    _path.LineTo(point.X, point.Y);
                }
            }
        }

        /// <summary>
        /// Adds a series of connected lines to the current path.
        /// </summary>
        /// <param name="points"> The points of the lines. </param>
        public void AddLines(BBPoint[] points)
        {
            foreach (var point in points)
            {
                if (!_inFigure)
                {
                    BeginFigureAt(point.X, point.Y);
                }
                else
                {
                    _path.LineTo(point.X, point.Y);
                }
            }
        }

        /// <summary>
        /// Appends a path to this path using the specified COMBINE mode.
        /// </summary>
        /// <param name="addingPath"> The path to add to this path. </param>
        /// <param name="connect"> DOES NOT DO ANYTHING YET </param>
        public void AddPath(IPDFGraphicsPath addingPath, bool connect)
        {
            // The cast needs the argument to be a PDFGraphicsPathSk; any other implementation
            // gives null and then throws on the next line. connect is not used.
            var pathSk = addingPath as PDFGraphicsPathSk;

            _path.AddPath(pathSk._path);
        }

        /// <summary>
        /// Rebuilds a Skia path from GDI-style point and type arrays: 0 start, 1 line, 3 Bezier
        /// control or end point, 129 close after a line (1 | 0x80), 131 close after a Bezier (3 |
        /// 0x80). Types are expected to be at least as long as points on the first check, and
        /// points at least as long as types in the loop.
        /// </summary>
        private void AddPath(BBPointF[] pPathPoints, byte[] pPathTypes)
        {
            //Return if invalid path
            if (pPathPoints == null || pPathPoints.Length == 0)
            {
                return;
            }

            // Reset first so any shape that does not match a rectangle pattern below comes out as
            // not a rectangle.
            _isRectangle = false;

            switch (pPathPoints.Length)
            {
                // Four points of move, line, line, close-line is a closed outline with four
                // corners; the closing segment back to the start is implied.
                case 4:
                    // Most square paths
                    // {MoveTo, LineTo, LineTo, Close}
                    if (pPathTypes[0] == 0 &&
                        pPathTypes[1] == 1 &&
                        pPathTypes[2] == 1 &&
                        pPathTypes[3] == 129)
                    {
                        _isRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                    }

                    break;

                // Five points whose last is a plain or closing line is a rectangle that repeats
                // its start point explicitly.
                case 5:
                    // Some rects have {MoveTo, LineTo, LineTo, LineTo, LineType } types
                    if (pPathTypes[0] == 0 &&   // Start Point
                        pPathTypes[1] == 1 &&   // Plain Line
                        pPathTypes[2] == 1 &&   // Plain Line
                        pPathTypes[3] == 1)     // Plain Line
                    {
                        if (pPathTypes[4] == 1 ||   // Plain Line
                            pPathTypes[4] == 129)   // Closing Point
                        {
                            _isRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                        }
                    }

                    break;
            }

            // Bezier points iterator
            var iter = 0;

            var bz0 = BBPointF.Empty;
            var bz1 = BBPointF.Empty;
            var bz2 = BBPointF.Empty;

            for (var i = 0; i < pPathTypes.Length; ++i)
            {
                var pt = pPathPoints[i];
                switch (pPathTypes[i])
                {
                    case 0:
                        // Starting point
                        _path.MoveTo(pt.X, pt.Y);
                        _inFigure = true;
                        break;

                    case 1:
                        // Plain line
                        if (!_inFigure)
                        {
                            BeginFigureAt(pt.X, pt.Y);
                        }

                        // A line reached while Bezier points are pending finishes the curve at
                        // this point, so no buffered control points are lost; with one pending,
                        // the point also serves as the second control point.
                        switch (iter)
                        {
                            case 0:
                                _path.LineTo(pt.X, pt.Y);
                                break;

                            case 1:
                                iter = 0;
                                _path.CubicTo(bz0.X, bz0.Y, pt.X, pt.Y, pt.X, pt.Y);
                                break;

                            case 2:
                                _path.CubicTo(bz0.X, bz0.Y, bz1.X, bz1.Y, pt.X, pt.Y);
                                iter = 0;
                                break;
                        }

                        break;

                    case 129:
                        // Line close
                        switch (iter)
                        {
                            case 0:
                                _path.LineTo(pt.X, pt.Y);
                                break;

                            case 1:
                                _path.CubicTo(bz0.X, bz0.Y, pt.X, pt.Y, pt.X, pt.Y);
                                iter = 0;
                                break;

                            case 2:
                                _path.CubicTo(bz0.X, bz0.Y, bz1.X, bz1.Y, pt.X, pt.Y);
                                iter = 0;
                                break;
                        }

                        // After the close the next segment must start with its own MoveTo, so
                        // _inFigure is cleared.
                        _path.Close();
                        _inFigure = false;
                        break;

                    case 131:
                        // Bezier closing point (should only occur in the load /save scenario)
                        if (!_inFigure)
                        {
                            BeginFigureAt(pt.X, pt.Y);
                        }

                        // Points missing from the three-point group are filled with this point.
                        // With nothing pending, all three become pt and the curve comes down to a
                        // point at pt before the close.
                        switch (iter)
                        {
                            case 0:
                                bz0 = bz1 = bz2 = pt;
                                break;

                            case 1:
                                bz1 = bz2 = pt;
                                break;

                            case 2:
                                bz2 = pt;
                                break;
                        }

                        _path.CubicTo(bz0.X, bz0.Y, bz1.X, bz1.Y, bz2.X, bz2.Y);
                        _path.Close();
                        iter = 0;
                        _inFigure = false;
                        break;

                    case 3:
                        // Bezier point
                        if (!_inFigure)
                        {
                            BeginFigureAt(pt.X, pt.Y);
                        }

                        switch (iter)
                        {
                            case 0:
                                bz0 = pt;
                                ++iter;
                                break;

                            case 1:
                                bz1 = pt;
                                ++iter;
                                break;

                            // The third Bezier point is the end point; the curve is written and
                            // the counter is cleared for the next group of three.
                            case 2:
                                bz2 = pt;
                                _path.CubicTo(bz0.X, bz0.Y, bz1.X, bz1.Y, bz2.X, bz2.Y);
                                iter = 0;
                                break;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Appends a rectangle with rounded corners to the current part of the path.
        /// </summary>
        /// <param name="pRect"> Rectanlge in the path. </param>
        /// <param name="pRadius">  </param>
        public void AddRoundedRect(BBRectangleF pRect, float pRadius)
        {
            // The same radius is used on both axes, so corners are always circular arcs. This does
            // not look at or set _inFigure.
            _path.AddRoundRect(pRect.ToSKRect(), pRadius, pRadius, _direction);
        }

        /// <summary>
        /// Appends a polygon to the current part of the path.
        /// </summary>
        /// <param name="points"> Points in the path. </param>
        public void AddPolygon(BBPointF[] points)
        {
            foreach (var point in points)
            {
                if (!_inFigure)
                {
                    BeginFigureAt(point.X, point.Y);
                }
                else
                {
                    _path.LineTo(point.X, point.Y);
                }
            }

            // Adds a closing line back to the first point and closes the figure, so the next
            // segment starts a new figure. An empty array throws here.
            _path.LineTo(points[0].X, points[0].Y);
            CloseFigure();
        }

        /// <summary>
        /// Appends a polygon to the current part of the path.
        /// </summary>
        /// <param name="points"> Points in the path. </param>
        public void AddPolygon(BBPoint[] points)
        {
            foreach (var point in points)
            {
                if (!_inFigure)
                {
                    BeginFigureAt(point.X, point.Y);
                }
                else
                {
                    _path.LineTo(point.X, point.Y);
                }
            }

            _path.LineTo(points[0].X, points[0].Y);
            CloseFigure();
        }

        /// <summary>
        /// Appends a rectangle to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the path. </param>
        public void AddRectangle(BBRectangleF rect)
        {
            _path.AddRect(rect.ToSKRect(), _direction);
        }

        /// <summary>
        /// Appends a rectangle to the current part of the path.
        /// </summary>
        /// <param name="rect"> Rectangle of the path. </param>
        public void AddRectangle(BBRectangle rect)
        {
            _path.AddRect(rect.ToSKRect(), _direction);
        }

        /// <summary>
        /// Appends a collection of rectangles to the current part of the path.
        /// </summary>
        /// <param name="rects"> Rectangles in the path. </param>
        public void AddRectangles(BBRectangleF[] rects)
        {
            foreach (var rect in rects)
            {
                _path.AddRect(rect.ToSKRect(), _direction);
            }
        }

        /// <summary>
        /// Appends a collection of rectangles to the current part of the path.
        /// </summary>
        /// <param name="rects"> Rectangles in the path. </param>
        public void AddRectangles(BBRectangle[] rects)
        {
            foreach (var rectI in rects)
            {
                var rect = (BBRectangleF)rectI;
                _path.AddRect(rect.ToSKRect(), _direction);
            }
        }

        /// <summary>
        /// Checks if the points in the path are within range.
        /// </summary>
        /// <param name="pMin"> Minimum range. </param>
        /// <param name="pMax"> Maximum range. </param>
        /// <returns> True if within range. </returns>
        public bool CheckRange(float pMin, float pMax)
        {
            // Only paths with exactly four points are checked; every other point count returns
            // true whatever its coordinates are.
            if (_path.PointCount == 4)
            {
                var points = _path.Points;

                return points[0].X >= pMin &&
                       points[0].Y >= pMin &&
                       points[1].X >= pMin &&
                       points[1].Y >= pMin &&
                       points[2].X >= pMin &&
                       points[2].Y >= pMin &&
                       points[3].X >= pMin &&
                       points[3].Y >= pMin &&
                       points[0].X <= pMax &&
                       points[0].Y <= pMax &&
                       points[1].X <= pMax &&
                       points[1].Y <= pMax &&
                       points[2].X <= pMax &&
                       points[2].Y <= pMax &&
                       points[3].X <= pMax &&
                       points[3].Y <= pMax;
            }

            return true;
        }

        /// <summary>
        /// Creates a copy of the GraphicsPath.
        /// </summary>
        /// <returns> A new copy of this GraphicsPath. </returns>
        public IPDFGraphicsPath Clone()
        {
            return new PDFGraphicsPathSk(this);
        }

        /// <summary>
        /// Closes all open figures in this path and starts a new figure.
        /// </summary>
        public void CloseAllFigures()
        {
            // Skia closes only the current contour, so the path is copied through an iterator
            // that closes every contour.
            var closed = new SKPath();
            closed.FillType = _path.FillType;
            using (var iterator = _path.CreateIterator(true))
            {
                var points = new SKPoint[4];
                SKPathVerb verb;
                while ((verb = iterator.Next(points)) != SKPathVerb.Done)
                {
                    switch (verb)
                    {
                        case SKPathVerb.Move:
                            closed.MoveTo(points[0]);
                            break;
                        case SKPathVerb.Line:
                            closed.LineTo(points[1]);
                            break;
                        case SKPathVerb.Quad:
                            closed.QuadTo(points[1], points[2]);
                            break;
                        case SKPathVerb.Conic:
                            closed.ConicTo(points[1], points[2], iterator.ConicWeight());
                            break;
                        case SKPathVerb.Cubic:
                            closed.CubicTo(points[1], points[2], points[3]);
                            break;
                        case SKPathVerb.Close:
                            closed.Close();
                            break;
                    }
                }
            }
            _path.Dispose();
            _path = closed;
            _inFigure = false;
        }

        /// <summary>
        /// Closes the current figure.
        /// </summary>
        public void CloseFigure()
        {
            _path.Close();
            // StartFigure clears _inFigure, so the next Add* call issues its own MoveTo instead of
            // going on from the closed contour.
            StartFigure();
        }

        /// <summary>
        /// Performs the required disposal of a disposable object.
        /// </summary>
        public void Dispose()
        {
            _path?.Dispose();
            _path = null;
        }

        /// <summary>
        /// Applies a transform matrix to the path and any anti-aliasing scaling.
        /// </summary>
        public void Flatten()
        {
            // All Flatten overloads only close the current contour; the matrix and flatness are
            // ignored and curves are not turned into lines.
            _path.Close();
        }

        /// <summary>
        /// Applies a transform matrix to the path and any anti-aliasing scaling.
        /// </summary>
        /// <param name="matrix"> </param>
        public void Flatten(BBMatrix matrix)
        {
            _path.Close();
        }

        /// <summary>
        /// Applies a transform matrix to the path and any anti-aliasing scaling.
        /// </summary>
        /// <param name="matrix"> </param>
        /// <param name="flatness"> </param>
        public void Flatten(BBMatrix matrix, float flatness)
        {
            _path.Close();
        }

        /// <summary>
        /// Returns the bounding rectangle of the path.
        /// </summary>
        /// <returns> The area of the bounding rectangle. </returns>
        public BBRectangleF GetBounds()
        {
            _path.GetBounds(out var rect);
            return rect.ToBBRectF();
        }

        /// <summary>
        /// Returns the bounding rectangle of the path.
        /// </summary>
        /// <param name="matrix"> A <see cref="T:System.Drawing.Drawing2D.Matrix" /> object that contains a transformation matrix. </param>
        /// <returns> The area of the bounding rectangle. </returns>
        public BBRectangleF GetBounds(BBMatrix matrix)
        {
            // Transforms a clone so this path keeps its coordinates; the clone is disposed
            // afterwards.
            using (var p = Clone())
            {
                p.Transform(matrix);
                return p.GetBounds();
            }
        }

        /// <summary>
        /// Returns the bounding rectangle of the path.
        /// </summary>
        /// <param name="matrix"> A <see cref="T:System.Drawing.Drawing2D.Matrix" /> object that contains a transformation matrix. </param>
        /// <param name="pen"> A <see cref="T:System.Drawing.Pen" /> object. </param>
        /// <returns> The area of the bounding rectangle. </returns>
        public BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen)
        {
            // The pen is ignored, so the bounds do not include stroke width.
            return this.GetBounds(matrix);
        }

        /// <summary>
        /// Replaces the path with curves that enclose the area that would be filled by the specified pen
        /// </summary>
        /// <param name="pen">
        /// The <see cref="IPDFPen" /> that would be used to draw the path.<para />
        /// If the <see cref="IPDFPen.Alignment" /> property of the pen is <see cref="PDFPenAlignment.Inset" />, the path will widen on the inside of the path.<para />
        /// If the <see cref="IPDFPen.Alignment" /> property of the pen is <see cref="PDFPenAlignment.Center" />, the path will widen in both directions from the path.<para />
        /// If the <see cref="IPDFPen.Alignment" /> property of the pen is <see cref="PDFPenAlignment.Outset" />, the path will widen on the outside of the path wider than the input path.<para />
        /// </param>
        /// <param name="closeFigure"> </param>
        public void Widen(IPDFPen pen, bool closeFigure = false)
        {
            // Widening works from the PDFPath source, not the Skia geometry; with no PDFPath the
            // path is left unchanged.
            if (PDFPath == null)
            {
                return;
            }

            // Widening is done with System.Drawing because it gives back GDI points and types that
            // AddPath can read. Pen alignment is not passed on, so the stroke is always centred.
            var gdiPen = new System.Drawing.Pen(pen.Color.ToGDIColor(), pen.Width);
            var gdiFillMode = FillMode == PDFFillMode.Winding ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate;

            var path = new System.Drawing.Drawing2D.GraphicsPath(PDFPath.PathPoints.ToGDI(), PDFPath.PathTypes, gdiFillMode);

            if (closeFigure)
            {
                path.CloseAllFigures();
            }
            path.Widen(gdiPen);

            // The widened outline replaces the geometry. Reset keeps the same SKPath object, so
            // its fill type stays in place, and PDFPath still holds the unwidened source.
            _path.Reset();
            AddPath(path.PathPoints.ToBB(), path.PathTypes);
            path.Dispose();
            gdiPen.Dispose();
        }

        /// <summary>
        /// Determines if the specified point is within the visible clip bounds of the graphics context.
        /// </summary>
        /// <param name="point"> The <see cref="BBPointF" /> to test. </param>
        /// <returns> </returns>
        public bool IsVisible(BBPointF point)
        {
            // The test uses the path's fill type, so with even-odd a point inside two overlapping
            // shapes counts as outside.
            return _path.Contains(point.X, point.Y);
        }

        /// <summary>
        /// Determines if the specified point is within the visible clip bounds of the graphics context.
        /// </summary>
        /// <param name="point"> The <see cref="BBPoint" /> to test. </param>
        /// <returns> </returns>
        public bool IsVisible(BBPoint point)
        {
            return _path.Contains(point.X, point.Y);
        }

        /// <summary>
        /// Resets the path to empty.
        /// </summary>
        public void Reset()
        {
            // Makes a new SKPath with the previous fill type. _inFigure is cleared, so the next
            // Add* issues its own MoveTo; _isRectangle is left as it was.
            var fillType = _path != null ? _path.FillType : SKPathFillType.EvenOdd;
            _path?.Dispose();
            _path = new SKPath();
            _path.FillType = fillType;
            _inFigure = false;
        }

        /// <summary>
        /// Starts a new figure without closing the current figure.
        /// </summary>
        public void MoveTo(BBPointF pPoint)
        {
            BeginFigureAt(pPoint.X, pPoint.Y);
        }

        public void StartFigure()
        {
            // No Close is issued; the open contour stays open and the next Add* starts a separate
            // one.
            _inFigure = false;
        }

        /// <summary>
        /// Applies a transformation matrix to the path.
        /// </summary>
        /// <param name="matrix"> A <see cref="T:System.Drawing.Drawing2D.Matrix" /> object that contains a transformation matrix. </param>
        public void Transform(BBMatrix matrix)
        {
            // Changes this path's coordinates in place; PDFPath is not transformed, so PathTypes
            // and a later Widen still use the untransformed source.
            _path.Transform(matrix.ToSkMatrix());
        }

        /// <summary>
        /// Begin a figure at the specified coordinates.
        /// </summary>
        /// <param name="pX"> X Coordinate. </param>
        /// <param name="pY"> Y Coordinate. </param>
        public void BeginFigureAt(float pX, float pY)
        {
            _inFigure = true;
            _path.MoveTo(pX, pY);
        }

        /// <summary>
        /// Creates a curve defined by two points that passes through the start point and the end point.
        /// </summary>
        /// <param name="pX"> X position. </param>
        /// <param name="pY"> Y position. </param>
        /// <param name="eX"> X position. </param>
        /// <param name="eY"> Y position. </param>
        public void AddQuad(float pX, float pY, float eX, float eY)
        {
            if (!_inFigure)
            {
                BeginFigureAt(pX, pY);
            }

            // The start point is reused as the control point, so when a figure was just begun here
            // the curve is a straight line to the end point.
            _path.QuadTo(pX, pY, eX, eY);
        }
    }
}
