/*
 * Declares the drawing objects that PDF graphics code works through: bitmap, brush, clip region,
 * path, graphics state, matrix and pen, each one IDisposable. It also declares the dash, cap and
 * join enums they share. Most members follow System.Drawing's GraphicsPath, Region, Matrix and
 * Pen, with points, rectangles and fonts in System.Drawing types. Several members take a plain
 * Drawing2D Matrix rather than IPDFMatrix. The graphics state ties the others together: it holds a
 * clip region and stroke settings, and Apply hands it a brush and pen along with an APDFGraphics
 * surface. Paths also take a pen in GetBounds and Widen.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
  /// <summary>
  /// A bitmap used by PDF graphics
  /// </summary>
  public interface IPDFBitmap : IDisposable
  {
    IPDFBitmap Clone();
    Size Size { get; }
    int Width { get; }
    int Height { get; }
    float RenderedScale { get; set; }
  }

  /// <summary>
  /// A brush used by PDF graphics
  /// </summary>
  public interface IPDFBrush : IDisposable
  {
    /// <summary>
    /// IsSolid is read-only while Color is settable, so this interface offers no way to switch a
    /// brush between solid and other kinds.
    /// </summary>
    bool IsSolid { get; }
    Color Color { get; set; }
  }

  /// <summary>
  /// A clipping region used by PDF graphics
  /// </summary>
  public interface IPDFClipPath : IDisposable
  {
    IPDFClipPath Clone();
    /// <summary>
    /// This overload is separate from object.Equals. It is chosen only when the argument is typed
    /// as IPDFClipPath, so a call made through an object-typed reference goes to object.Equals
    /// instead.
    /// </summary>
    bool Equals(IPDFClipPath pClipPath);
    RectangleF GetBounds();
    /// <summary>
    /// Takes a Drawing2D Matrix, not an IPDFMatrix, like the Transform members of this interface
    /// and of the path interface.
    /// </summary>
    RectangleF[] GetRegionScans(Matrix matrix);
    /// <summary>
    /// Each set operation comes in three overloads, taking a path, a rectangle or another clip
    /// region. All of them return void, so any change they make is to this region itself.
    /// </summary>
    void Complement(IPDFGraphicsPath path);
    void Complement(RectangleF rect);
    void Complement(IPDFClipPath pPath);
    void Exclude(IPDFGraphicsPath path);
    void Exclude(RectangleF rect);
    void Exclude(IPDFClipPath pPath);
    void Intersect(IPDFGraphicsPath path);
    void Intersect(RectangleF rect);
    void Intersect(IPDFClipPath pPath);
    bool IsEmpty();
    bool IsInfinite();
    bool IsVisible(Point point);
    bool IsVisible(PointF point);
    bool IsVisible(RectangleF rect);
    bool IsVisible(float x, float y);
    void MakeEmpty();
    void MakeInfinite();
    void Transform(Matrix matrix);
    /// <summary>
    /// With two int arguments, C# overload resolution picks the int Translate. Mixed or float
    /// arguments, such as Translate(1, 2.5f), pick the float one.
    /// </summary>
    void Translate(float dx, float dy);
    void Translate(int dx, int dy);
    void Union(IPDFGraphicsPath path);
    void Union(RectangleF rect);
    void Union(IPDFClipPath pPath);
    void Xor(IPDFGraphicsPath path);
    void Xor(RectangleF rect);
    void Xor(IPDFClipPath pPath);
  }

  /// <summary>
  /// A graphics path used by PDF graphics
  /// </summary>
  public interface IPDFGraphicsPath : IDisposable
  {
    IPDFGraphicsPath Clone();
    /// <summary>
    /// FillMode is the Drawing2D enum, Alternate or Winding, and it is settable on the path itself.
    /// </summary>
    FillMode FillMode { get; set; }
    int PointCount { get; }
    void AddArc(Rectangle rect, float startAngle, float sweepAngle);
    void AddArc(RectangleF rect, float startAngle, float sweepAngle);
    void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle);
    void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle);
    void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4);
    void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4);
    void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4);
    void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4);
    void AddEllipse(Rectangle rect);
    void AddEllipse(RectangleF rect);
    void AddEllipse(float x, float y, float width, float height);
    void AddEllipse(int x, int y, int width, int height);
    void AddLine(Point pt1, Point pt2);
    void AddLine(PointF pt1, PointF pt2);
    void AddLine(float x1, float y1, float x2, float y2);
    void AddLine(int x1, int y1, int x2, int y2);
    void AddLines(Point[] points);
    void AddLines(PointF[] points);
    void AddPath(IPDFGraphicsPath addingPath, bool connect);
    void AddPolygon(Point[] points);
    void AddPolygon(PointF[] points);
    void AddRectangle(Rectangle rect);
    void AddRectangle(RectangleF rect);
    void AddRectangles(Rectangle[] rects);
    void AddRectangles(RectangleF[] rects);
    void AddString(string s, FontFamily family, int style, float emSize, Point origin, StringFormat format);
    void AddString(string s, FontFamily family, int style, float emSize, PointF origin, StringFormat format);
    void AddString(string s, FontFamily family, int style, float emSize, Rectangle layoutRect, StringFormat format);
    void AddString(string s, FontFamily family, int style, float emSize, RectangleF layoutRect, StringFormat format);
    void CloseAllFigures();
    void CloseFigure();
    void Flatten();
    void Flatten(Matrix matrix);
    void Flatten(Matrix matrix, float flatness);
    RectangleF GetBounds();
    RectangleF GetBounds(Matrix matrix);
    RectangleF GetBounds(Matrix matrix, IPDFPen pen);
    bool IsVisible(Point point);
    bool IsVisible(PointF point);
    void Reset();
    void StartFigure();
    void Transform(Matrix matrix);
    void Widen(IPDFPen pen);
    void Widen(IPDFPen pen, Matrix matrix);
    void Widen(IPDFPen pen, Matrix matrix, float flatness);
    bool CheckRange(float pMin, float pMax);
  }

  /// <summary>
  /// A graphics state used by PDF graphics
  /// </summary>
  public interface IPDFGraphicsState : IDisposable
  {
    /// <summary>
    /// pCloneEnum takes one of the seven GSCloneEnum values, None through FullwText. That enum is
    /// not marked Flags, so MatrixValue (3) is its own member rather than Matrix (2) combined with
    /// Value (1), even though the numbers match.
    /// </summary>
    IPDFGraphicsState Clone(GSCloneEnum pCloneEnum);
    void Initialize(APDFGraphics pPDFGraphics);
    void SetClipCM(APDFGraphics pGraphics);
    void DisposeClipCM();
    /// <summary>
    /// CM is a System.Drawing.Drawing2D Matrix rather than an IPDFMatrix, the same type the path
    /// and clip interfaces take for their matrix parameters.
    /// </summary>
    Matrix CM { get; set; }
    IPDFClipPath ClipPath { get; set; }
    BlendModeEnum BlendMode { get; set; }
    bool IsBlendModeNormal { get; }
    byte[] SMaskData { get; set; }
    int FillOpacity { get; set; }
    int StrokeOpacity { get; set; }
    Color FillColor { get; set; }
    Color StrokeColor { get; set; }
    float StrokeWidth { get; set; }
    float StrokeMiterLimit { get; set; }
    PDFLineCap StrokeLineCap { get; set; }
    PDFLineJoin StrokeLineJoin { get; set; }
    /// <summary>
    /// PDFDashStyle mixes preset patterns 0 to 5, Custom at 6 and GDI styles numbered from 100. A
    /// check such as value &lt;= Custom therefore separates Solid through Custom from GDI_Dash
    /// (100) through GDI_Dot (103).
    /// </summary>
    PDFDashStyle StrokeDashStyle { get; set; }
    float StrokeDashOffset { get; set; }
    float[] StrokeDashPattern { get; set; }
    void NonDashedLineWidthSave();
    void NonDashedLineWidthRestore();
    void NonDashedLineWidthReset();
    /// <summary>
    /// Apply is where the state meets the other interfaces: it receives the APDFGraphics surface,
    /// the pUpdateGraphics flag, and the IPDFBrush and IPDFPen to work with.
    /// </summary>
    void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen);
    bool CompareTransparency(IPDFGraphicsState pOther);
  }

  /// <summary>
  /// A transformation matrix used by PDF graphics
  /// </summary>
  public interface IPDFMatrix : IDisposable
  {
    IPDFMatrix Clone();
    float[] Elements { get; }
    bool IsIdentity { get; }
    bool IsInvertible { get; }
    /// <summary>
    /// IsInvertible sits beside Invert so a caller can test a matrix before inverting it. Invert
    /// returns void, so it changes this matrix rather than producing a new one.
    /// </summary>
    void Invert();
    void Multiply(IPDFMatrix matrix);
    /// <summary>
    /// MatrixOrder is the Drawing2D enum: Prepend applies the given matrix before this one, and
    /// Append applies it after. The one-argument overload takes no order.
    /// </summary>
    void Multiply(IPDFMatrix matrix, MatrixOrder order);
    void Reset();
    void Rotate(float angle);
    void RotateAt(float angle, PointF point);
    void Scale(float scaleX, float scaleY);
    void TransformPoints(Point[] pts);
    void TransformPoints(PointF[] pts);
    void Translate(float offsetX, float offsetY);
    float GetScale();
  }

  /// <summary>
  /// A pen used by PDF graphics
  /// </summary>
  public interface IPDFPen : IDisposable
  {
    /// <summary>
    /// Each pen property has a counterpart on IPDFGraphicsState, such as Color and StrokeColor,
    /// Width and StrokeWidth, and MiterLimit and StrokeMiterLimit. A new stroke setting therefore
    /// belongs on both interfaces for them to stay in step.
    /// </summary>
    Color Color { get; set; }
    float Width { get; set; }
    PDFLineCap StrokeLineCap { get; set; }
    PDFLineJoin StrokeLineJoin { get; set; }
    float MiterLimit { get; set; }
    float DashOffset { get; set; }
    float[] DashPattern { get; set; }
    PDFDashStyle DashStyle { get; set; }
  }

  /// <summary>
  /// Dash styles
  /// </summary>
  public enum PDFDashStyle
  {
    /// <summary>
    /// Solid
    /// </summary>
    Solid = 0,

    /// <summary>
    /// 3 on, 3 off
    /// </summary>
    Dash3On3Off = 1,

    /// <summary>
    /// 1 on, 2 off, 2 on
    /// </summary>
    Dash1On2Off2On = 2,

    /// <summary>
    /// 2 on, 1 off
    /// </summary>
    Dash2On1Off = 3,

    /// <summary>
    /// 2 off, 3 on
    /// </summary>
    Dash2Off3On = 4,

    /// <summary>
    /// 1 on, 3 off, 2 on
    /// </summary>
    Dash1On3Off2On = 5,

    /// <summary>
    /// Custom
    /// </summary>
    Custom = 6,

    /// <summary>
    /// GDI dash
    /// </summary>
    GDI_Dash = 100,

    /// <summary>
    /// GDI dash dot
    /// </summary>
    GDI_DashDot = 101,

    /// <summary>
    /// GDI dash dot dot
    /// </summary>
    GDI_DashDotDot = 102,

    /// <summary>
    /// GDI dot
    /// </summary>
    GDI_Dot = 103
  }

  /// <summary>
  /// Line caps
  /// </summary>
  public enum PDFLineCap
  {
    /// <summary>
    /// Butt
    /// </summary>
    Butt = 0,

    /// <summary>
    /// Round
    /// </summary>
    Round = 1,

    /// <summary>
    /// Square
    /// </summary>
    Square = 2
  }

  /// <summary>
  /// Line joins
  /// </summary>
  public enum PDFLineJoin
  {
    /// <summary>
    /// Miter
    /// </summary>
    Miter = 0,

    /// <summary>
    /// Round
    /// </summary>
    Round = 1,

    /// <summary>
    /// Bevel
    /// </summary>
    Bevel = 2
  }
}
