using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Linq;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.PathBuilder;
using Mirilix.Core.Graphics;
using Mirilix;


namespace DradeZa.PDFGraphicsWin.GDI
{
      /// <summary>
      /// Adapter that exposes a GDI+ GraphicsPath through the engine's IPDFGraphicsPath and
      /// converts it to and from PDFPath.
      /// </summary>
      public class PDFGraphicsPathGDI : IPDFGraphicsPath, IDisposable
      {
           #region "Generic Construction element"

           #region "Cast to CLR GDI GraphicsPath"

           /// <summary>
           /// Lets a wrapper be passed anywhere a GraphicsPath is expected; the result is null
           /// after Dispose.
           /// </summary>
           public static implicit operator GraphicsPath(PDFGraphicsPathGDI pPDFGraphicsPathGDI)
           {
                return pPDFGraphicsPathGDI.GraphicsPath;
           }

           // The wrapped GDI+ path.
           public GraphicsPath GraphicsPath { get; protected set; }
           #endregion
           #region "Constructors"

           // Initializes a new instance of the System.Drawing.Drawing2D.GraphicsPath class.
           public PDFGraphicsPathGDI()
           {
                GraphicsPath = new GraphicsPath();
           }

           // Initializes a new instance of the System.Drawing.Drawing2D.GraphicsPath class
           // containing the specified rectangle.
           public PDFGraphicsPathGDI(BBRectangleF pRect)
           {
                GraphicsPath = new GraphicsPath();
                GraphicsPath.AddRectangle(pRect.ToGDI());
           }

           // Initializes a new instance of the System.Drawing.Drawing2D.GraphicsPath class with
           // the specified array of System.Drawing.PointF structures and array of System.Byte
           // values.
           public PDFGraphicsPathGDI(BBPointF[] pPoints, byte[] pTypes)
           {
                // pTypes must have one GDI+ point-type byte per point, in the same order as
                // pPoints.
                GraphicsPath = new GraphicsPath(pPoints.ToGDI(), pTypes);
           }

           // Initializes a new instance of the System.Drawing.Drawing2D.GraphicsPath class
           // containing a rounded rectangle with the specified corner radius.
           public PDFGraphicsPathGDI(BBRectangleF pRect, float pRadius)
           {
                GraphicsPath = new GraphicsPath();
                AddRoundedRect(pRect, pRadius);
           }

           /// <summary>
           /// Takes ownership of the given path: Dispose on this wrapper disposes it.
           /// </summary>
           public PDFGraphicsPathGDI(GraphicsPath pGraphicsPath)
           {
                GraphicsPath = pGraphicsPath;
           }

           // Create a GDI GraphicsPath equivalent of our converter PDFPath
           public PDFGraphicsPathGDI(PDFPath pPath)
           {
                GraphicsPath = new GraphicsPath();
                // The PDFPath replays its segments into this wrapper, so GraphicsPath must exist
                // before the call.
                pPath.SaveToPDFGraphcisPath(this);
           }
           #endregion
           #region "Dispose"
           #region "Dispose Methods for IPDFGraphicsPath"

           public virtual IPDFGraphicsPath Clone()
           {
                 // The clone gets its own GraphicsPath, so disposing one path leaves the other
                 // usable.
                 return new PDFGraphicsPathGDI((GraphicsPath.Clone() as GraphicsPath));
           }

           //Implementation of IDisposable.Dispose
           public virtual void Dispose()
           {
                if (GraphicsPath != null)
                {
                     GraphicsPath.Dispose();
                }
                
                // Clearing the reference makes a second Dispose call a no-op.
                GraphicsPath = null;
           }
           #endregion
           #endregion
           #endregion
           #region "Properties wrappers for IPDFGraphicsPath"

           public PDFFillMode FillMode
           {
                get
                {
                     switch (GraphicsPath.FillMode)
                     {
                     case System.Drawing.Drawing2D.FillMode.Alternate:
                           return PDFFillMode.Alternate;
                     case System.Drawing.Drawing2D.FillMode.Winding:
                         return PDFFillMode.Winding;
                     default:
                           // Both GDI+ fill modes are mapped above; this branch only satisfies the
                           // compiler.
                           return PDFFillMode.Alternate;
                     }
                }
                set
                {
                     switch (value)
                     {
                     case PDFFillMode.Alternate:
                           GraphicsPath.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                           break;
                     case PDFFillMode.Winding:
                         GraphicsPath.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                         break;
                     }
                }
           }

           //Gets the System.Drawing.Drawing2D.GraphicsPath.PathData object that
           // encapsulates both an array of points and an array of point types.
           public PathData PathData { get { return GraphicsPath.PathData; } }

           //Gets an array of System.Drawing.PointF structures that represent the points in
           //the path.
           public BBPointF[] PathPoints
           {
                get
                {
                     // An empty path gives null rather than an empty array, so callers must check
                     // for null.
                     if(PointCount > 0)
                     {
                        return GraphicsPath.PathPoints.ToBB();
                     }
                    return null;
                }
           }

           // Gets an array of bytes that specifies the type of each corresponding point
           // in the System.Drawing.Drawing2D.GraphicsPath.PathPoints array.
           public byte[] PathTypes
           {
                get
                {
                     // Same null-on-empty rule as PathPoints.
                     if (PointCount > 0)
                     {
                        return GraphicsPath.PathTypes;
                     }
                     return null;
                }
           }

           //Gets an integer that specifies the number of elements in the System.Drawing.Drawing2D.GraphicsPath.PathPoints
           //or System.Drawing.Drawing2D.GraphicsPath.PathTypes array.
           public int PointCount { get { return GraphicsPath.PointCount; } }
           #endregion
           #region "Methods wrappers for IPDFGraphicsPath"

           // Gets the bounding rectangle for this path.
           public BBRectangleF GetBounds()
           {
                return GraphicsPath.GetBounds().ToBB();
           }

           // Applies the specified transform to this System.Drawing.Drawing2D.GraphicsPath.
           public void Transform (BBMatrix pMatrix)
           {
                GraphicsPath.Transform(pMatrix.ToGDI());
           }

           //Adds an elliptical arc to the current path.
           public void AddArc(BBRectangle rect, float startAngle, float sweepAngle)
           {
                GraphicsPath.AddArc(rect.ToGDI(), startAngle, sweepAngle);
           }

           //Adds an elliptical arc to the current path.
           public void AddArc(BBRectangleF rect, float startAngle, float sweepAngle)
           {
                GraphicsPath.AddArc(rect.ToGDI(), startAngle, sweepAngle);
           }

           //Adds an elliptical arc to the current path.
           public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
           {
                GraphicsPath.AddArc(x, y, width, height, startAngle, sweepAngle);
           }

           // Adds an elliptical arc to the current path.
           public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
           {
                GraphicsPath.AddArc(x, y, width, height, startAngle, sweepAngle);
           }

           //Adds a Bézier spline to the current path.
           public void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4)
           {
                GraphicsPath.AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
           }

           // Adds a Bézier spline to the current path.
           public void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4)
           {
                GraphicsPath.AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
           }

           //Adds a Bézier spline to the current path.
           public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
           {
                GraphicsPath.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
           }

           //Adds a Bézier spline to the current path.
           public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
           {
                GraphicsPath.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
           }

           // Adds an ellipse to the current path.
           public void AddEllipse(BBRectangle rect)
           {
                GraphicsPath.AddEllipse(rect.ToGDI());
           }

           //Adds an ellipse to the current path.
           public void AddEllipse(BBRectangleF rect)
           {
                GraphicsPath.AddEllipse(rect.ToGDI());
           }

           //Adds an ellipse to the current path.
           public void AddEllipse(float x, float y, float width, float height)
           {
                GraphicsPath.AddEllipse(x, y, width, height);
           }

           //Adds an ellipse to the current path.
           public void AddEllipse(int x, int y, int width, int height)
           {
                GraphicsPath.AddEllipse(x, y, width, height);
           }

           //Appends a line segment to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLine(BBPoint pt1, BBPoint pt2)
           {
                GraphicsPath.AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
           }

           //Appends a line segment to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLine(BBPointF pt1, BBPointF pt2)
           {
                GraphicsPath.AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
           }

           // Appends a line segment to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLine(float x1, float y1, float x2, float y2)
           {
                GraphicsPath.AddLine(x1, y1, x2, y2);
           }

           //Appends a line segment to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLine(int x1, int y1, int x2, int y2)
           {
                GraphicsPath.AddLine(x1, y1, x2, y2);
           }

           //Appends a series of connected line segments to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLines(BBPoint[] points)
           {
                GraphicsPath.AddLines(points.ToGDI());
           }

           //Appends a series of connected line segments to this System.Drawing.Drawing2D.GraphicsPath object.
           public void AddLines(BBPointF[] points)
           {
                GraphicsPath.AddLines(points.ToGDI());
           }

           //Appends another System.Drawing.Drawing2D.GraphicsPath object to this path.
           public void AddPath(IPDFGraphicsPath addingPath, bool connect)
           {
                // Only PDFGraphicsPathGDI instances can be appended; the implicit conversion
                // unwraps them to their GraphicsPath.
                GraphicsPath.AddPath(addingPath as PDFGraphicsPathGDI, connect);
           }

           //Appends a polygon to this path.
           public void AddPolygon(BBPoint[] points)
           {
                GraphicsPath.AddPolygon(points.ToGDI());
           }

           // Appends a polygon to this path.
           public void AddPolygon(BBPointF[] points)
           {
                GraphicsPath.AddPolygon(points.ToGDI());
           }

           // Adds a rectangle to this path.
           public void AddRectangle(BBRectangle rect)
           {
                GraphicsPath.AddRectangle(rect.ToGDI());
           }

           // Adds a rectangle to this path.
           public void AddRectangle(BBRectangleF rect)
           {
                GraphicsPath.AddRectangle(rect.ToGDI());
           }

           // Adds a series of rectangles to this path.
           public void AddRectangles(BBRectangle[] rects)
           {
                GraphicsPath.AddRectangles(rects.ToGDI());
           }

           // Adds a series of rectangles to this path.
           public void AddRectangles(BBRectangleF[] rects)
           {
                GraphicsPath.AddRectangles(rects.ToGDI());
           }

           // Adds the outline of a string to this path.
           public void AddString(string s, FontFamily family, int style, float emSize, BBPoint origin, StringFormat format)
           {
                GraphicsPath.AddString(s, family, style, emSize, origin.ToGDI(), format);
           }

           // Adds the outline of a string to this path.
           public void AddString(string s, FontFamily family, int style, float emSize, BBPointF origin, StringFormat format)
           {
                GraphicsPath.AddString(s, family, style, emSize, origin.ToGDI(), format);
           }

           // Adds the outline of a string to this path.
           public void AddString(string s, FontFamily family, int style, float emSize, BBRectangle layoutRect, StringFormat format)
           {
                GraphicsPath.AddString(s, family, style, emSize, layoutRect.ToGDI(), format);
           }

           // Adds the outline of a string to this path.
           public void AddString(string s, FontFamily family, int style, float emSize, BBRectangleF layoutRect, StringFormat format)
           {
                GraphicsPath.AddString(s, family, style, emSize, layoutRect.ToGDI(), format);
           }

           // Closes all open figures in this path and starts a new figure. Closes each open
           // figure by connecting a line from its endpoint to its starting point.
           public void CloseAllFigures()
           {
                GraphicsPath.CloseAllFigures();
           }

           // Closes the current figure and starts a new figure. If the current figure contains a sequence of connected lines and curves,
           // the method closes the loop by connecting a line from the endpoint to the
           // starting point.
           public void CloseFigure()
           {
                GraphicsPath.CloseFigure();
           }

           // Converts each curve in this path into a sequence of connected line segments.
           public void Flatten()
           {
                GraphicsPath.Flatten();
           }

           // Converts each curve in this path into a sequence of connected line segments.
           // Applies a transform before flattening.
           public void Flatten(BBMatrix matrix)
           {
                GraphicsPath.Flatten(matrix.ToGDI());
           }

           // Converts each curve in this path into a sequence of connected line segments.
           public void Flatten(BBMatrix matrix, float flatness)
           {
                GraphicsPath.Flatten(matrix.ToGDI(), flatness);
           }

           // Gets the bounding rectangle for this path transformed by the specified matrix.
           public BBRectangleF GetBounds(BBMatrix matrix)
           {
                return GraphicsPath.GetBounds(matrix.ToGDI()).ToBB();
           }

           // Gets the bounding rectangle for this path transformed by the specified matrix.
           // Uses a specified pen to determine the width of the path.
           public BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen)
           {
                // The pen must be a PDFPenGDI; the bounds then include the pen width.
                return GraphicsPath.GetBounds(matrix.ToGDI(), (pen as PDFPenGDI).Pen).ToBB();
           }

           //Returns a value indicating whether the specified point is inside this System.Drawing.Drawing2D.GraphicsPath.
           //true if this System.Drawing.Drawing2D.GraphicsPath contains the specified point;
           //otherwise, false.
           public bool IsVisible(BBPoint point)
           {
                return GraphicsPath.IsVisible(point.ToGDI());
           }

           // Returns a value indicating whether the specified point is inside this System.Drawing.Drawing2D.GraphicsPath.
           // true if this System.Drawing.Drawing2D.GraphicsPath contains the specified point;
           public bool IsVisible(BBPointF point)
           {
                return GraphicsPath.IsVisible(point.ToGDI());
           }

           // Clears the path data and the path markers from this System.Drawing.Drawing2D.GraphicsPath.
           public void Reset()
           {
                GraphicsPath.Reset();
           }

           // Starts a new figure without closing the current figure. All subsequent points
           // added to this path are added to this new figure.
           /// <summary>
           /// A GDI+ path has no current point: a figure begins at the first point of its next segment, so a move
           /// only starts a new figure.
           /// </summary>
           public void MoveTo(BBPointF pPoint)
           {
                GraphicsPath.StartFigure();
           }

           public void StartFigure()
           {
                GraphicsPath.StartFigure();
           }

           // Replaces this path with curves that enclose the area that is filled when this
           // path is drawn by a specified pen. The area is filled when the pen draws on
           // the exact outline of the path, one half of the area falling outside the path,
           // and one half inside.
           public void Widen(IPDFPen pen, bool closeFigure = false )
           {
                // closeFigure is accepted for the interface but not passed to GDI+.
                GraphicsPath.Widen((pen as PDFPenGDI).Pen);
           }

           // Replaces this path with curves that enclose the area that is filled when this
           // path is drawn by a specified pen. The area is filled when the pen draws on
           // the exact outline of the path, one half of the area falling outside the path,
           // and one half inside. An affine transform is also specified.
           public void Widen(IPDFPen pen, BBMatrix matrix)
           {
                GraphicsPath.Widen((pen as PDFPenGDI).Pen, matrix.ToGDI());
           }

           // Replaces this path with curves that enclose the area that is filled when this
           // path is drawn by a specified pen. The area is filled when the pen draws on
           // the exact outline of the path, one half of the area falling outside the path,
           // and one half inside. The curves also have a specified flatness.
           public void Widen(IPDFPen pen, BBMatrix matrix, float flatness)
           {
                GraphicsPath.Widen((pen as PDFPenGDI).Pen, matrix.ToGDI(), flatness);
           }
           #endregion
           #region "Class Extension for PDFGraphicsPath"

         /// <summary>
         /// Checks only paths of exactly four points, such as one added rectangle: every X and Y
         /// must lie in [pMin, pMax]. Any other point count passes unchecked.
         /// </summary>
         public bool CheckRange(float pMin, float pMax)
         {
              if (GraphicsPath.PointCount == 4)
              {
                   PointF[] points = GraphicsPath.PathPoints;
                   return (points[0].X >= pMin && points[0].Y >= pMin && points[1].X >= pMin && points[1].Y >= pMin && points[2].X >= pMin && points[2].Y >= pMin && points[3].X >= pMin && points[3].Y >= pMin &&      //min
                           points[0].X <= pMax && points[0].Y <= pMax && points[1].X <= pMax && points[1].Y <= pMax && points[2].X <= pMax && points[2].Y <= pMax && points[3].X <= pMax && points[3].Y <= pMax);  //max                                                                            
              }
              return true;
         }

         //Convert this path to a PDFPath
         public PDFPath PDFPath
         {
              // Walks the GDI+ point types and rebuilds the figures as move, line and cubic curve
              // commands for PDFPath.
              get
              {
                   PDFPathBuilder pdfPathBuilder = new PDFPathBuilder();
                   // An empty path gives an empty alternate-fill PDFPath, not null.
                   if (GraphicsPath.PointCount == 0)
                   {
                        return pdfPathBuilder.CreateFillAlternate();
                   }
                   PointF[] lPointF = GraphicsPath.PathPoints;
                   byte[] lTypes = GraphicsPath.PathTypes;
                   bool lPathStarted = false;
                   // lPointCount is how many Bezier points of the current segment are buffered (0
                   // to 2); lCs1, lCs2 and lCe hold the two control points and the end point.
                   int lPointCount = 0;
                   BBPointF lCs1 = BBPointF.Empty;
                   BBPointF lCs2 = BBPointF.Empty;
                   BBPointF lCe = BBPointF.Empty;
                   for (int lIndex = 0; lIndex < lTypes.Length; lIndex++)
                   {
                        BBPointF lPoint = lPointF[lIndex].ToBB();
                        switch (lTypes[lIndex])
                        {
                        // Start begins a new subpath; the type is compared as a whole byte, so a
                        // start point carrying extra flag bits matches no case and is dropped.
                        case (byte)PathPointType.Start:
                              {
                                   pdfPathBuilder.MoveTo(lPoint);
                                   lPathStarted = true;
                                   continue;
                              }
                        case (byte)PathPointType.Line:
                              {
                                   if (!lPathStarted)
                                        lPathStarted = true;
                                   // A line point arriving while Bezier points are buffered ends
                                   // the pending curve at this point, so no buffered point is
                                   // lost.
                                   switch (lPointCount)
                                   {
                                   case 0:
                                        pdfPathBuilder.LineTo(lPoint);
                                        break;
                                       
                                   case 1:
                                        lPointCount = 0;
                                        // With one control point buffered, the point serves as
                                        // both the second control point and the end.
                                        pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lPoint.X, lPoint.Y, lPoint.X, lPoint.Y);
                                        break;
                                       
                                   case 2:
                                        pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lCs2.X, lCs2.Y, lPoint.X, lPoint.Y);
                                        lPointCount = 0;
                                        break;
                                   }
                                   break;
                              }
                        // A closing line point ends the figure; any buffered curve is finished
                        // first so the close joins the right end point.
                        case (byte)PathPointType.Line + (byte)PathPointType.CloseSubpath:
                              {
                                   switch (lPointCount)
                                   {
                                   case 0:
                                        pdfPathBuilder.LineTo(lPoint);
                                        break;
                                       
                                   case 1:
                                        pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lPoint.X, lPoint.Y, lPoint.X, lPoint.Y);
                                        lPointCount = 0;
                                        break;
                                       
                                   case 2:
                                        pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lCs2.X, lCs2.Y, lPoint.X, lPoint.Y);
                                        lPointCount = 0;
                                        break;
                                   }
                                   pdfPathBuilder.CloseFigure();
                                   lPathStarted = false;
                                   break;
                              }
                        // A closing Bezier point is always the end of a curve; missing control
                        // points are filled with it. For example, with only lCs1 buffered, lCs2
                        // and lCe both become this point.
                        case (byte)PathPointType.Bezier + (byte)PathPointType.CloseSubpath:
                              {
                                   if (!lPathStarted)
                                        lPathStarted = true;
                                   switch (lPointCount)
                                   {
                                   case 0:
                                        lCe = lCs2 = lCs1 = lPoint;
                                        break;
                                       
                                   case 1:
                                        lCs2 = lCe = lPoint;
                                        break;
                                       
                                   case 2:
                                        lCe = lPoint;
                                        break;
                                   }
                                   // The curve is emitted before CloseFigure so that the closing
                                   // line starts at the curve's end.
                                   pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lCs2.X, lCs2.Y, lCe.X, lCe.Y);
                                   pdfPathBuilder.CloseFigure();
                                   lPointCount = 0;
                                   lPathStarted = false;
                                   break;
                              }
                        // GDI+ stores each cubic segment as three Bezier points after the current
                        // point: two control points, then the end.
                        case (byte)PathPointType.Bezier:
                              {
                                   if (!lPathStarted)
                                        lPathStarted = true;
                                   switch (lPointCount)
                                   {
                                   case 0:
                                        lCs1 = lPoint;
                                        lPointCount += 1;
                                        break;
                                       
                                   case 1:
                                        lCs2 = lPoint;
                                        lPointCount += 1;
                                        break;
                                       
                                   case 2:
                                        lCe = lPoint;
                                        // The third point completes the segment; the counter
                                        // resets so the next three points form a new curve.
                                        pdfPathBuilder.CurveTo(lCs1.X, lCs1.Y, lCs2.X, lCs2.Y, lCe.X, lCe.Y);
                                        lPointCount = 0;
                                        break;
                                   }
                                   break;
                              }
                        }
                   }
                   // The GDI+ fill mode decides which PDF fill rule the result uses.
                   if (GraphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate)
                        return pdfPathBuilder.CreateFillAlternate();
                   else
                         return pdfPathBuilder.CreateFillWinding();
              }
              // Setting has no effect; a path is loaded from a PDFPath only through the
              // constructor.
              set
              {
              }
         }

          #region "Round rect implementation"

         /// <summary>
         /// Traces the outline clockwise from the top edge, with the four corner arcs in the order
         /// 270, 0, 90 and 180 degrees, each sweeping 90 degrees.
         /// </summary>
         public void AddRoundedRect(BBRectangleF rect, float radius)
         {
              float x = rect.X;
              float y = rect.Y;
              float w = rect.Width;
              float h = rect.Height;
              // Arcs use a square of side 2 × radius; for example, radius 5 on a 100-wide
              // rectangle at x = 0 puts the top-right arc box at x = 90, width 10.
              GraphicsPath.AddLine(x + radius, y, x + w - (radius * 2f), y);
              GraphicsPath.AddArc(x + w - (radius * 2f), y, radius * 2f, radius * 2f, 270f, 90f);
              // The right edge ends at y + h - 2 × radius, not y + h - radius; GDI+ joins the
              // consecutive segments, so the path stays connected either way.
              GraphicsPath.AddLine(x + w, y + radius, x + w, y + h - (radius * 2f));
              GraphicsPath.AddArc(x + w - (radius * 2f), y + h - (radius * 2f), radius * 2f, radius * 2f, 0f, 90f);
              GraphicsPath.AddLine(x + w - (radius * 2f), y + h, x + radius, y + h);
              GraphicsPath.AddArc(x, y + h - (radius * 2f), radius * 2f, radius * 2f, 90f, 90f);
              GraphicsPath.AddLine(x, y + h - (radius * 2f), x, y + radius);
              GraphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
         }
          #endregion
          #endregion
     }
}
