/*
 * A disposable path contract whose members follow System.Drawing's GraphicsPath. Figures are built
 * with StartFigure, MoveTo, the Add overloads and the Close calls. The finished path can then be
 * measured, hit-tested, flattened, widened or transformed, while FillMode and a PDFPath value are
 * carried alongside. PathPoints and PathTypes expose the stored geometry to callers that walk the
 * path themselves.
 */
using System;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IPDFGraphicsPath : IDisposable
    {
        IPDFGraphicsPath Clone();
        /// <summary>
        /// Alternate, the default zero value, is the even-odd rule, and Winding is the nonzero
        /// rule, so the same overlapping figures can fill differently.
        /// </summary>
        PDFFillMode FillMode { get; set; }
        int PointCount { get; }
        PDFPath PDFPath { get; set; }

        void AddArc(BBRectangle rect, float startAngle, float sweepAngle);
        void AddArc(BBRectangleF rect, float startAngle, float sweepAngle);
        void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle);
        void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle);
        void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4);
        void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4);
        void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4);
        void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4);
        void AddEllipse(BBRectangle rect);
        void AddEllipse(BBRectangleF rect);
        void AddEllipse(float x, float y, float width, float height);
        void AddEllipse(int x, int y, int width, int height);
        void AddLine(BBPoint pt1, BBPoint pt2);
        void AddLine(BBPointF pt1, BBPointF pt2);
        void AddLine(float x1, float y1, float x2, float y2);
        void AddLine(int x1, int y1, int x2, int y2);
        void AddLines(BBPoint[] points);
        void AddLines(BBPointF[] points);
        void AddPath(IPDFGraphicsPath addingPath, bool connect);
        void AddPolygon(BBPoint[] points);
        void AddPolygon(BBPointF[] points);
        void AddRectangle(BBRectangle rect);
        void AddRectangle(BBRectangleF rect);
        void AddRectangles(BBRectangle[] rects);
        void AddRectangles(BBRectangleF[] rects);
        void AddRoundedRect(BBRectangleF rect, float radius);
        void CloseAllFigures();
        void CloseFigure();
        void Flatten();
        void Flatten(BBMatrix matrix);
        /// <summary>
        /// Flatness sets how far the straight segments that replace curves may stray, and a larger
        /// value gives fewer, coarser segments.
        /// </summary>
        void Flatten(BBMatrix matrix, float flatness);
        BBRectangleF GetBounds();
        BBRectangleF GetBounds(BBMatrix matrix);
        /// <summary>
        /// The pen overload can include stroke width, so the bounds it returns may exceed the bare
        /// geometry's.
        /// </summary>
        BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen);
        bool IsVisible(BBPoint point);
        bool IsVisible(BBPointF point);
        void Reset();
        void StartFigure();
        /// <summary>
        /// Starts the current figure at pPoint (a PDF "m"), before any segment is added.
        /// </summary>
        void MoveTo(BBPointF pPoint);
        void Transform(BBMatrix matrix);
        void Widen(IPDFPen pen, bool closeFigure = false);

        bool CheckRange(float pMin, float pMax);

        /// <summary>
        /// Both arrays come back from properties, so read them together without changing the path
        /// in between.
        /// </summary>
        BBPointF[] PathPoints { get; }
        byte[] PathTypes { get; }
    }
}
