/*
 * Builds vector paths on a SkiaSharp SKPath for the IPDFGraphicsPath interface. The _inFigure flag
 * tracks whether a figure is open. The Add methods that take a start point issue a MoveTo there
 * through BeginFigureAt only when no figure is open; otherwise they append from the current point.
 * Closing calls and StartFigure clear the flag, so the next segment begins with a move. A private
 * overload decodes parallel point and type arrays into move, line and cubic commands. FillMode is
 * stored on the SKPath's FillType, and CloseAllFigures and Reset carry it over when they replace
 * the SKPath.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;
using System;
using System.Linq;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    internal class PDFGraphicsPathSk : IPDFGraphicsPath, IDisposable
    {
        /// <summary>
        /// Winding direction passed to AddOval and AddRoundedRect. The constructors set it to
        /// Clockwise, and the copy constructor takes the source's value.
        /// </summary>
        private readonly SKPathDirection _direction;
        private SKPath _path;
        /// <summary>
        /// True once a MoveTo has started the current figure. Add methods check it to choose
        /// between opening a figure at their first point and continuing from the path's current
        /// point. It is not read back from the SKPath, so code that edits SKpath directly must keep
        /// it in step.
        /// </summary>
        private bool _inFigure;
        private bool _isRectangle;

        public PDFGraphicsPathSk()
        {
            _path = new SKPath();
            _inFigure = false;
            _isRectangle = false;
            _direction = SKPathDirection.Clockwise;
            this.FillMode = PDFFillMode.Alternate;
        }

        /// <summary>
        /// Copies the source's segments into a new SKPath, so each instance owns and disposes its
        /// own path. The open-figure flag is copied too, so further Add calls on the copy continue
        /// the source's current figure.
        /// </summary>
        public PDFGraphicsPathSk(PDFGraphicsPathSk source)
        {
            _path = new SKPath();
            _path.AddPath(source._path);
            this.FillMode = source.FillMode;
            _inFigure = source._inFigure;
            _isRectangle = source._isRectangle;
            _direction = source._direction;
        }

        /// <summary>
        /// All fields are set before pPDFPath is handed this instance, so anything it appends goes
        /// into an empty path with no open figure and even-odd filling.
        /// </summary>
        public PDFGraphicsPathSk(PDFPath pPDFPath)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            _inFigure = false;
            _isRectangle = false;
            _direction = SKPathDirection.Clockwise;
            pPDFPath.SaveToPDFGraphcisPath(this);
        }

        public PDFGraphicsPathSk(BBRectangleF pRect)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            this.AddRectangle(pRect);
            _inFigure = false;
            _isRectangle = true;
            _direction = SKPathDirection.Clockwise;
        }

        public PDFGraphicsPathSk(BBPointF[] pPoints, byte[] pTypes)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            this.AddPath(pPoints, pTypes);
            _inFigure = false;
            _isRectangle = true;
            _direction = SKPathDirection.Clockwise;
        }

        public PDFGraphicsPathSk(BBRectangleF pRect, float pRadius)
        {
            _path = new SKPath();
            FillMode = PDFFillMode.Alternate;
            this.AddRoundedRect(pRect, pRadius);
            _inFigure = false;
            _isRectangle = true;
            _direction = SKPathDirection.Clockwise;
        }

        /// <summary>
        /// The setter maps Alternate to EvenOdd and Winding to Winding, and ignores any other
        /// value. The getter reports Winding only for SKPathFillType.Winding; EvenOdd and the
        /// inverse fill types all read back as Alternate.
        /// </summary>
        public PDFFillMode FillMode
        {
            get
            {
                return _path.FillType == SKPathFillType.Winding ? PDFFillMode.Winding : PDFFillMode.Alternate;
            }
            set
            {
                if (value == PDFFillMode.Alternate)
                    _path.FillType = SKPathFillType.EvenOdd;
                else if (value == PDFFillMode.Winding)
                    _path.FillType = SKPathFillType.Winding;
            }
        }

        public PDFPath PDFPath
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Hands out the live SKPath held in _path. The setter swaps the reference without
        /// disposing the old path or changing _inFigure. CloseAllFigures and Reset later dispose
        /// whatever path is held here.
        /// </summary>
        public SKPath SKpath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        public int PointCount
        {
            get
            {
                return _path.PointCount;
            }
        }

        public BBPointF[] PathPoints
        {
            get
            {
                // Builds a new array on every read, converting the SKPath points in order, so
                // changing the array does not change the path.
                return (from p in _path.Points select new BBPointF(p.X, p.Y)).ToArray();
            }
        }

        public byte[] PathTypes
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public void AddArc(BBRectangleF rect, float startAngle, float sweepAngle)
        {
            // The move to the rectangle's top-left corner happens only when no figure is open. It
            // sets _inFigure, so a following AddLine continues from the path's current point after
            // the arc.
            if (!_inFigure) BeginFigureAt(rect.X, rect.Y);

            _path.AddArc(rect.ToSKRect(), startAngle, sweepAngle);
        }

        public void AddArc(BBRectangle rect, float startAngle, float sweepAngle)
        {
            if (!_inFigure) BeginFigureAt(rect.X, rect.Y);

            _path.AddArc(rect.ToSKRect(), startAngle, sweepAngle);
        }

        public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
        {
            if (!_inFigure) BeginFigureAt(x, y);

            _path.AddArc(SKRect.Create(x, y, width, height), startAngle, sweepAngle);
        }

        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            if (!_inFigure) BeginFigureAt(x, y);

            _path.AddArc(SKRect.Create(x, y, width, height), startAngle, sweepAngle);
        }

        public void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4)
        {
            // pt1 matters only when no figure is open; otherwise the curve starts at the path's
            // current point. Example: after AddLine(0,0,10,0),
            // AddBezier((50,50),(20,0),(30,10),(40,0)) draws from (10,0) through the controls
            // (20,0) and (30,10) to (40,0), and (50,50) plays no part.
            if (!_inFigure) BeginFigureAt(pt1.X, pt1.Y);

            _path.CubicTo(pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        public void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4)
        {
            if (!_inFigure) BeginFigureAt(pt1.X, pt1.Y);

            _path.CubicTo(pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }

        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            if (!_inFigure) BeginFigureAt(x1, y1);

            _path.CubicTo(x2, y2, x3, y3, x4, y4);
        }

        public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            if (!_inFigure) BeginFigureAt(x1, y1);

            _path.CubicTo(x2, y2, x3, y3, x4, y4);
        }

        public void AddEllipse(BBRectangleF rect)
        {
            // As in the other Add methods, this may first open a figure at the rectangle's corner
            // and mark it open. AddOval then appends the oval itself using _direction.
            if (!_inFigure) BeginFigureAt(rect.X, rect.Y);

            _path.AddOval(rect.ToSKRect(), _direction);
        }

        public void AddEllipse(BBRectangle rect)
        {
            if (!_inFigure) BeginFigureAt(rect.X, rect.Y);

            _path.AddOval(rect.ToSKRect(), _direction);
        }

        public void AddEllipse(int x, int y, int width, int height)
        {
            SKRect rect = SKRect.Create(x, y, width, height);
            if (!_inFigure) BeginFigureAt(rect.Location.X, rect.Location.Y);

            _path.AddOval(rect, SKPathDirection.Clockwise);
        }

        public void AddEllipse(float x, float y, float width, float height)
        {
            SKRect rect = SKRect.Create(x, y, width, height);
            if (!_inFigure) BeginFigureAt(rect.Location.X, rect.Location.Y);

            _path.AddOval(rect, SKPathDirection.Clockwise);
        }

        public void AddLine(BBPointF pt1, BBPointF pt2)
        {
            // As with AddBezier, pt1 only starts a new figure. Inside an open figure, the line
            // runs from the current point to pt2.
            if (!_inFigure) BeginFigureAt(pt1.X, pt1.Y);

            _path.LineTo(pt2.X, pt2.Y);
        }

        public void AddLine(BBPoint pt1, BBPoint pt2)
        {
            if (!_inFigure) BeginFigureAt(pt1.X, pt1.Y);

            _path.LineTo(pt2.X, pt2.Y);
        }

        public void AddLine(int x1, int y1, int x2, int y2)
        {
            if (!_inFigure) BeginFigureAt(x1, y1);

            _path.LineTo(x2, y2);
        }

        public void AddLine(float x1, float y1, float x2, float y2)
        {
            if (!_inFigure) BeginFigureAt(x1, y1);

            _path.LineTo(x2, y2);
        }

        public void AddLines(BBPointF[] points)
        {
            // With no figure open, the first point becomes the move target and the rest become
            // lines. With a figure open, every point, including the first, becomes a LineTo. An
            // empty array adds nothing.
            foreach (BBPointF point in points)
            {
                if (!_inFigure) BeginFigureAt(point.X, point.Y);
                else _path.LineTo(point.X, point.Y);
            }
        }

        public void AddLines(BBPoint[] points)
        {
            foreach (BBPoint point in points)
            {
                // Each integer point goes through the BBPointF conversion before use.
                BBPointF p = point;
                if (!_inFigure) BeginFigureAt(p.X, p.Y);
                else _path.LineTo(p.X, p.Y);
            }
        }

        /// <summary>
        /// Appends the other path's segments onto this SKPath. This path's open-figure flag is not
        /// changed, so the next Add call still follows this path's own state.
        /// </summary>
        public void AddPath(IPDFGraphicsPath addingPath, bool connect)
        {
            PDFGraphicsPathSk skPath = addingPath as PDFGraphicsPathSk;
            _path.AddPath(skPath._path);
        }

        /// <summary>
        /// Decodes parallel arrays index by index. Type 0 moves to the point and opens a figure, 1
        /// draws a line, and 3 collects cubic points. Types 129 and 131 act as 1 and 3 and then
        /// close the figure, and any other type value is skipped. The loop runs over
        /// pPathTypes.Length and reads the point at the same index, so pPathPoints needs at least
        /// that many entries. A null or empty point array returns before anything is added.
        /// </summary>
        private void AddPath(BBPointF[] pPathPoints, byte[] pPathTypes)
        {
            if (pPathPoints == null || pPathPoints.Length == 0)
                return;

            this._isRectangle = false;
            // The rectangle test runs only for four points typed 0,1,1,129, or five points typed
            // 0,1,1,1 with a last type of 1 or 129. Any other shape leaves _isRectangle false.
            switch (pPathPoints.Length)
            {
                case 4:
                    if (pPathTypes[0] == 0 && pPathTypes[1] == 1 && pPathTypes[2] == 1 && pPathTypes[3] == 129)
                        this._isRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                    break;
                case 5:
                    if (pPathTypes[0] == 0 && pPathTypes[1] == 1 && pPathTypes[2] == 1 && pPathTypes[3] == 1)
                    {
                        if (pPathTypes[4] == 1 || pPathTypes[4] == 129)
                        {
                            this._isRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
                            break;
                        }
                        break;
                    }
                    break;
            }
            // bezierCount counts the type-3 points held so far in control1 and control2 (0 to 2).
            // Example: types {0,3,3,3,1} on points A to E give MoveTo A. B and C are then held, D
            // completes CubicTo(B, C, D) and resets the count, and E becomes LineTo E.
            int bezierCount = 0;
            BBPointF control1 = BBPointF.Empty;
            BBPointF control2 = BBPointF.Empty;
            BBPointF endPoint = BBPointF.Empty;
            for (int index = 0; index < pPathTypes.Length; ++index)
            {
                BBPointF p = pPathPoints[index];
                switch (pPathTypes[index])
                {
                    case 0:
                        _path.MoveTo(p.X, p.Y);
                        _inFigure = true;
                        break;
                    case 1:
                        if (!_inFigure) BeginFigureAt(p.X, p.Y);

                        // A line point that arrives while cubic points are pending ends the curve
                        // at p. With one point held, control1 and p are the two controls and p is
                        // the end; with two held, control1 and control2 are used. Each continue
                        // moves on to the next index, just as a break would.
                        switch (bezierCount)
                        {
                            case 0:
                                _path.LineTo(p.X, p.Y);
                                continue;
                            case 1:
                                bezierCount = 0;
                                _path.CubicTo(control1.X, control1.Y, p.X, p.Y, p.X, p.Y);
                                continue;
                            case 2:
                                _path.CubicTo(control1.X, control1.Y, control2.X, control2.Y, p.X, p.Y);
                                bezierCount = 0;
                                continue;
                            default:
                                continue;
                        }
                    case 3:
                        if (!_inFigure) BeginFigureAt(p.X, p.Y);

                        switch (bezierCount)
                        {
                            case 0:
                                control1 = p;
                                bezierCount++;
                                break;
                            case 1:
                                control2 = p;
                                bezierCount++;
                                break;
                            case 2:
                                endPoint = p;
                                _path.CubicTo(control1.X, control1.Y, control2.X, control2.Y, endPoint.X, endPoint.Y);
                                bezierCount = 0;
                                break;
                        }
                        break;
                    case 131:
                        if (!_inFigure) BeginFigureAt(p.X, p.Y);

                        switch (bezierCount)
                        {
                            case 0:
                                // With no pending points, the closing cubic puts both controls on
                                // p, which traces the straight segment to p.
                                endPoint = control2 = control1 = p;
                                break;
                            case 1:
                                control2 = endPoint = p;
                                break;
                            case 2:
                                endPoint = p;
                                break;
                        }
                        _path.CubicTo(control1.X, control1.Y, control2.X, control2.Y, endPoint.X, endPoint.Y);
                        // After closing, the count and the figure flag are reset, so a following
                        // type 1 or 3 point opens a new figure at itself.
                        _path.Close();
                        bezierCount = 0;
                        _inFigure = false;
                        break;
                    case 129:
                        // Unlike types 1 and 3, this case does not call BeginFigureAt when no
                        // figure is open. It ends any pending curve or line at p and then closes.
                        switch (bezierCount)
                        {
                            case 0:
                                _path.LineTo(p.X, p.Y);
                                break;
                            case 1:
                                _path.CubicTo(control1.X, control1.Y, p.X, p.Y, p.X, p.Y);
                                bezierCount = 0;
                                break;
                            case 2:
                                _path.CubicTo(control1.X, control1.Y, control2.X, control2.Y, p.X, p.Y);
                                bezierCount = 0;
                                break;
                        }
                        _path.Close();
                        _inFigure = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Uses pRadius as both the horizontal and the vertical corner radius, and leaves _inFigure
        /// unchanged.
        /// </summary>
        public void AddRoundedRect(BBRectangleF pRect, float pRadius)
        {
            _path.AddRoundedRect(pRect.ToSKRect(), pRadius, pRadius, _direction);
        }

        /// <summary>
        /// points must be non-empty. The closing line back to the first point is added and the
        /// figure is closed, so the next segment starts a new figure.
        /// </summary>
        public void AddPolygon(BBPointF[] points)
        {
            // If a figure is already open, the first point joins the path's current point by a
            // line, and the closing line goes to points[0], not to where that figure began.
            // Example: after AddLine(0,0,5,0), AddPolygon({(10,0),(10,10)}) gives lines (5,0) to
            // (10,0) to (10,10) to (10,0), and Close then returns to (0,0).
            foreach (BBPointF point in points)
            {
                if (!_inFigure) BeginFigureAt(point.X, point.Y);
                else _path.LineTo(point.X, point.Y);
            }

            _path.LineTo(points[0].X, points[0].Y);
            _path.Close();
            _inFigure = false;
        }

        /// <summary>
        /// Same steps as the BBPointF overload, with each point converted to BBPointF. points must
        /// be non-empty because points[0] is read after the loop.
        /// </summary>
        public void AddPolygon(BBPoint[] points)
        {
            foreach (BBPoint point in points)
            {
                BBPointF p = point;
                if (!_inFigure) BeginFigureAt(p.X, p.Y);
                else _path.LineTo(p.X, p.Y);
            }
            _path.LineTo(points[0].X, points[0].Y);
            _path.Close();
            _inFigure = false;
        }

        /// <summary>
        /// SKPath.AddRect appends the rectangle as its own contour, and _inFigure is not changed.
        /// </summary>
        public void AddRectangle(BBRectangleF rect)
        {
            _path.AddRect(rect.ToSKRect());
        }

        public void AddRectangle(BBRectangle rect)
        {
            _path.AddRect(rect.ToSKRect());
        }

        public void AddRectangles(BBRectangleF[] rects)
        {
            foreach (BBRectangleF rect in rects)
                _path.AddRect(rect.ToSKRect());
        }

        public void AddRectangles(BBRectangle[] rects)
        {
            foreach (BBRectangle rect in rects)
            {
                BBRectangleF r = rect;
                _path.AddRect(r.ToSKRect());
            }
        }

        /// <summary>
        /// Only a path with exactly four points is checked; all eight coordinates must lie from
        /// pMin to pMax, bounds included. Example: with pMin 0 and pMax 100, a point at (-1, 5)
        /// gives false. A path with any other point count gives true.
        /// </summary>
        public bool CheckRange(float pMin, float pMax)
        {
            if (this._path.PointCount == 4)
            {
                SKPoint[] points = this._path.Points;
                return points[0].X >= pMin && points[0].Y >= pMin
                    && points[1].X >= pMin && points[1].Y >= pMin
                    && points[2].X >= pMin && points[2].Y >= pMin
                    && points[3].X >= pMin && points[3].Y >= pMin
                    && points[0].X <= pMax && points[0].Y <= pMax
                    && points[1].X <= pMax && points[1].Y <= pMax
                    && points[2].X <= pMax && points[2].Y <= pMax
                    && points[3].X <= pMax && points[3].Y <= pMax;
            }
            return true;
        }

        public IPDFGraphicsPath Clone()
        {
            return new PDFGraphicsPathSk(this);
        }

        /// <summary>
        /// Closes the current contour, then rebuilds the path from an iterator created with
        /// forceClose set, so every contour in the copy ends with a Close. The old SKPath is
        /// disposed and replaced, so a reference taken earlier through SKpath points to a disposed
        /// path afterwards.
        /// </summary>
        public void CloseAllFigures()
        {
            this._path.Close();
            SKPath closed = new SKPath();
            // The fill type is copied first so the rebuilt path fills the same way as the old one.
            closed.FillType = this._path.FillType;
            using (SKPath.Iterator iterator = this._path.CreateIterator(true))
            {
                // Next fills up to four points. For Line, Quad, Conic and Cubic, points[0] repeats
                // the previous end point, so the copy reads from index 1.
                SKPoint[] points = new SKPoint[4];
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
            this._path.Dispose();
            this._path = closed;
            this._inFigure = false;
        }

        /// <summary>
        /// Closes the open contour and clears _inFigure, so the next Add call begins with a MoveTo.
        /// </summary>
        public void CloseFigure()
        {
            this._path.Close();
            this.StartFigure();
        }

        public void Dispose()
        {
            if (_path != null)
            {
                _path.Dispose();
                _path = null;
            }
        }

        public void Flatten()
        {
            _path.Close();
        }

        public void Flatten(BBMatrix matrix)
        {
            _path.Close();
        }

        public void Flatten(BBMatrix matrix, float flatness)
        {
            _path.Close();
        }

        public BBRectangleF GetBounds()
        {
            // The bounds come from SKPath.GetBounds and are converted by ToBBRectF, which gives a
            // width of Right minus Left and a height of Bottom minus Top.
            _path.GetBounds(out var bounds);
            return bounds.ToBBRectF();
        }

        public BBRectangleF GetBounds(BBMatrix matrix)
        {
            // The matrix is applied to a clone that is disposed afterwards, so this path keeps its
            // own coordinates.
            using (IPDFGraphicsPath copy = this.Clone())
            {
                copy.Transform(matrix);
                return copy.GetBounds();
            }
        }

        public BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen)
        {
            return this.GetBounds(matrix);
        }

        public bool IsVisible(BBPointF point)
        {
            // SKPath.Contains applies the path's fill type, so the FillMode setting decides which
            // points inside overlapping contours count as inside.
            return this._path.Contains(point.X, point.Y);
        }

        public bool IsVisible(BBPoint point)
        {
            return this._path.Contains(point.X, point.Y);
        }

        public void Reset()
        {
            // _inFigure is cleared here, so the next segment after Reset starts with a move.
            SKPathFillType fillType = this._path != null ? this._path.FillType : SKPathFillType.EvenOdd;
            if (this._path != null)
                this._path.Dispose();
            this._path = new SKPath();
            this._path.FillType = fillType;
            this._inFigure = false;
        }

        /// <summary>
        /// Only clears the flag. The current contour is left open rather than closed, and the next
        /// Add call begins a new one with a MoveTo.
        /// </summary>
        public void StartFigure()
        {
            this._inFigure = false;
        }

        public void Transform(BBMatrix matrix)
        {
            // Applies the matrix, converted through ToSkMatrix, to the stored points in place;
            // _inFigure stays as it was.
            _path.Transform(matrix.ToSkMatrix());
        }

        public void Widen(IPDFPen pen)
        {
            this.NotImplemented();
        }

        public void Widen(IPDFPen pen, BBMatrix matrix)
        {
            this.NotImplemented();
        }

        public void Widen(IPDFPen pen, BBMatrix matrix, float flatness)
        {
            this.NotImplemented();
        }
        
        /// <summary>
        /// Sets the flag and issues the move together, so every figure opened by the Add methods
        /// leaves _inFigure matching the SKPath.
        /// </summary>
        private void BeginFigureAt(float pX, float pY)
        {
            _inFigure = true;
            _path.MoveTo(pX, pY);
        }

        private void NotImplemented()
        {
        }
    }
}
