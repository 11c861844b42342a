/*
 * Builds a Direct2D path geometry from the drawing calls of a GDI+-style path interface, so that
 * PDF outlines can be filled, stroked, measured and hit-tested by Direct2D. Every constructor
 * opens a geometry sink, and the Add methods write figures into that sink while m_IsAFigure
 * records whether a figure is currently open. Most Add methods join a new piece to an open figure
 * with a straight line; the rectangle, polygon and closing-point paths end their figure as closed.
 * Reading the geometry (bounds, segment count, cloning, streaming) first runs Flatten2, which ends
 * the open figure and closes the sink. Flatten, Transform and Reset replace the geometry with a
 * new one that has a fresh open sink, and Dispose releases both objects.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Types.Core.Enums;
using SharpDX;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct2D1;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	/// <summary>
	/// Direct2D implementation of IPDFGraphicsPath, built on a path geometry and its geometry sink.
	/// </summary>
	public class PDFGraphicsPathDX : IPDFGraphicsPath, IDisposable
	{
		private readonly Factory m_Direct2DFactory;
		/// <summary>
		/// The geometry being built; only readable by Direct2D once its sink has been closed by
		/// Flatten2 or Dispose.
		/// </summary>
		private PathGeometry m_PathGeometry;
		/// <summary>
		/// Open sink of m_PathGeometry while the path is being built; null after Flatten2 or
		/// Dispose, and replaced by a new open sink in Reset, Flatten and Transform.
		/// </summary>
		private GeometrySink m_Sink;
		/// <summary>
		/// Last fill mode set through FillMode; the sink is only told when the value changes.
		/// </summary>
		private PDFFillMode m_EvenOdd;
		/// <summary>
		/// True between a BeginFigure and its EndFigure; decides whether the next segment starts a
		/// new figure or is joined to the current one by a line. It is only true while m_Sink is
		/// open.
		/// </summary>
		private bool m_IsAFigure;
		/// <summary>
		/// Set when the path was built as an axis-aligned rectangle, either by a rectangle
		/// constructor or by the shape test in AddGraphicsPath.
		/// </summary>
		private bool m_IsRectangle;

		#region constructor
		/// <summary>
		/// Creates an empty path with an open sink and no open figure, ready for Add calls.
		/// </summary>
		public PDFGraphicsPathDX(Factory pFactory2D)
		{
			m_Direct2DFactory = pFactory2D;
			m_EvenOdd = PDFFillMode.Winding;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
			m_IsAFigure = false;
			m_IsRectangle = false;
		}

		/// <summary>
		/// Opens the sink before handing itself to the PDFPath, so everything that call writes goes
		/// into this geometry.
		/// </summary>
		public PDFGraphicsPathDX(Factory pFactory2D,PDFPath pPDFPath)
		{
			m_Direct2DFactory = pFactory2D;
			m_EvenOdd = PDFFillMode.Winding;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
			m_IsAFigure = false;
			m_IsRectangle = false;
			pPDFPath.SaveToPDFGraphcisPath(this);
		}

		/// <summary>
		/// Writes the rectangle as one closed four-corner figure, so m_IsAFigure stays false and
		/// the next Add starts a new figure.
		/// </summary>
		public PDFGraphicsPathDX(Factory pFactory2D, BBRectangleF pRect)
		{
			m_Direct2DFactory = pFactory2D;
			m_EvenOdd = PDFFillMode.Winding;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
            m_Sink.BeginFigure(new Vector2(pRect.X, pRect.Y), FigureBegin.Filled);
            m_Sink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y));
            m_Sink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y + pRect.Height));
            m_Sink.AddLine(new Vector2(pRect.X, pRect.Y + pRect.Height));
            m_Sink.EndFigure(FigureEnd.Closed);
            m_IsAFigure = false;
			m_IsRectangle = true;
		}
        public PDFGraphicsPathDX(Factory pFactory2D, SharpDX.RectangleF pRect)
        {
            m_Direct2DFactory = pFactory2D;
            m_EvenOdd = PDFFillMode.Winding;
            m_PathGeometry = new PathGeometry(m_Direct2DFactory);
            m_Sink = m_PathGeometry.Open();
            m_Sink.BeginFigure(new Vector2(pRect.X, pRect.Y), FigureBegin.Filled);
            m_Sink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y));
            m_Sink.AddLine(new Vector2(pRect.X + pRect.Width, pRect.Y + pRect.Height));
            m_Sink.AddLine(new Vector2(pRect.X, pRect.Y + pRect.Height));
            m_Sink.EndFigure(FigureEnd.Closed);
            m_IsAFigure = false;
            m_IsRectangle = true;
        }

		/// <summary>
		/// Reads the points through AddGraphicsPath with types in GDI+ path-point form; the types
		/// array runs in step with the points.
		/// </summary>
		public PDFGraphicsPathDX(Factory pFactory2D, BBPointF[] pPoints, byte[] pTypes)
		{
			m_Direct2DFactory = pFactory2D;
			m_EvenOdd = PDFFillMode.Winding;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
			m_IsAFigure = false;
			m_IsRectangle = false;
			AddGraphicsPath(pPoints, pTypes, PDFFillMode.Winding);
		}

		/// <summary>
		/// m_IsAFigure is read by AddRoundedRect before it is assigned here, which relies on the
		/// field's default of false.
		/// </summary>
		public PDFGraphicsPathDX(Factory pFactory2D, BBRectangleF pRect, float pRadius)
		{
			m_Direct2DFactory = pFactory2D;
			m_EvenOdd = PDFFillMode.Winding;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
			AddRoundedRect(pRect, pRadius);
			m_IsAFigure = false;
			m_IsRectangle = false;
		}

        public PDFGraphicsPathDX(Factory pFactory2D, BBPointF pStartPoint, BBPointF pEndPoint, LineEndEnum pLineEnd, float pScale)
        {
            m_EvenOdd = PDFFillMode.Winding;
            m_Direct2DFactory = pFactory2D;
            m_PathGeometry = new PathGeometry(m_Direct2DFactory);
            m_Sink = m_PathGeometry.Open();
            m_IsAFigure = false;
            m_IsRectangle = false;

            NOTIMPLEMENTED();
        }

        /// <summary>
        /// m_IsRectangle keeps its default of false unless AddGraphicsPath finds a rectangle shape.
        /// </summary>
        public PDFGraphicsPathDX(Factory pFactory2D, GraphicsPath pGraphicsPath)
		{
			m_EvenOdd = PDFFillMode.Winding;

			m_Direct2DFactory = pFactory2D;
			m_PathGeometry = new PathGeometry(m_Direct2DFactory);
			m_Sink = m_PathGeometry.Open();
			m_IsAFigure = false;

			AddGraphicsPath(pGraphicsPath);
		}
		#endregion

		/// <summary>
		/// Clone this object
		/// </summary>
		/// <returns></returns>
        public IPDFGraphicsPath Clone()
		{
			// The copy gets its own factory-bound geometry and an open sink, so it can still be
			// extended after cloning.
			PDFGraphicsPathDX returnThis = new PDFGraphicsPathDX(m_Direct2DFactory);
            // Stream needs a closed geometry, so this path's sink is closed first; after cloning,
            // this path cannot be extended further.
            Flatten2();

			returnThis.m_EvenOdd = m_EvenOdd;
			// Replays every figure of this geometry into the copy's open sink.
			m_PathGeometry.Stream(returnThis.m_Sink);
            returnThis.m_IsRectangle = m_IsRectangle;
			
			return returnThis;
		}
		#region Public Properties and methods
		/// <summary>
		/// The setter passes a changed value to the open sink; when the sink is already closed the
		/// stored mode is left as it was.
		/// </summary>
		public PDFFillMode FillMode
		{
            get { return m_EvenOdd; }
			set
			{
                // Setting the current value again does nothing, so a fresh path still set to
                // Winding never calls SetFillMode.
                if(m_EvenOdd != value)
                {
                    if(m_Sink != null)
                    {
                        switch(value)
                        {
                            case PDFFillMode.Alternate: m_Sink.SetFillMode(SharpDX.Direct2D1.FillMode.Winding); m_EvenOdd = value; break;
                            case PDFFillMode.Winding:
                            default: m_Sink.SetFillMode(SharpDX.Direct2D1.FillMode.Alternate); m_EvenOdd = value; break;
                        }
                    }
                    else
                    {
                        NOTIMPLEMENTED();
                    }
                }			
			}
		}

		/// <summary>
		/// Returns the Direct2D segment count of the geometry, which closes the sink as a side
		/// effect.
		/// </summary>
		public int PointCount
		{
			get
			{
				Flatten2();
				return m_PathGeometry.SegmentCount;
			}
		}

		/// <summary>
		/// Converts a GDI+-style arc (bounding box, start angle, sweep in degrees) into a Direct2D
		/// arc segment between two computed points on the ellipse.
		/// </summary>
		public void AddArc(BBRectangle rect, float startAngle, float sweepAngle)
		{
			ArcSegment arcSeg = new ArcSegment();
			// Positive sweeps run clockwise, matching increasing angles in y-down coordinates.
			arcSeg.SweepDirection = (sweepAngle < 0) ? SharpDX.Direct2D1.SweepDirection.CounterClockwise : SharpDX.Direct2D1.SweepDirection.Clockwise;
			// Large is chosen only for sweeps over 180 degrees; exactly 180 gives Small, which for
			// opposite points of the ellipse gives the same half.
			arcSeg.ArcSize = (sweepAngle > 180) ? SharpDX.Direct2D1.ArcSize.Large : SharpDX.Direct2D1.ArcSize.Small;

			float rad_x = rect.Width/2;
			float rad_y = rect.Height/2;
			// Angles arrive in degrees and are turned into radians for Math.Cos and Math.Sin.
			float start_rad = startAngle * (float)(Math.PI / 180);
			float sweep_rad = sweepAngle * (float) (Math.PI / 180);

			// For rect (0,0,100,50), start 0 and sweep 90: radii are 50 and 25, the start point is
			// (100,25) and the end point is (50,50).
			float endpoint_x1 = rect.X+rad_x+(float)Math.Cos(start_rad) * rad_x;
			float endpoint_y1 = rect.Y+rad_y+(float)Math.Sin(start_rad) * rad_y;


			float endpoint_x2 = rect.X + rad_x + (float)Math.Cos(start_rad + sweep_rad) * rad_x;
			float endpoint_y2 = rect.Y + rad_y + (float)Math.Sin(start_rad + sweep_rad) * rad_y;

			arcSeg.Size = new Size2F(rad_x, rad_y);
			arcSeg.Point = new Vector2(endpoint_x2, endpoint_y2);
			arcSeg.RotationAngle = 0;

			// With no open figure the arc starts one at its own start point; otherwise a line is
			// drawn from the current point to the arc's start.
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(
					new Vector2(endpoint_x1, endpoint_y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2(endpoint_x1, endpoint_y1));
			}

			m_Sink.AddArc(arcSeg);
		}

		public void AddArc(BBRectangleF rect, float startAngle, float sweepAngle)
		{
			ArcSegment arcSeg = new ArcSegment();
			arcSeg.SweepDirection = (sweepAngle < 0) ? SharpDX.Direct2D1.SweepDirection.CounterClockwise : SharpDX.Direct2D1.SweepDirection.Clockwise;
			arcSeg.ArcSize = (sweepAngle > 180) ? SharpDX.Direct2D1.ArcSize.Large : SharpDX.Direct2D1.ArcSize.Small;

			float rad_x = rect.Width / 2;
			float rad_y = rect.Height / 2;
			float start_rad = startAngle * (float)(Math.PI / 180);
			float sweep_rad = sweepAngle * (float)(Math.PI / 180);

			// Same end-point calculation as the integer overload.
			float endpoint_x1 = rect.X + rad_x + (float)Math.Cos(start_rad) * rad_x;
			float endpoint_y1 = rect.Y + rad_y + (float)Math.Sin(start_rad) * rad_y;


			float endpoint_x2 = rect.X + rad_x + (float)Math.Cos(start_rad + sweep_rad) * rad_x;
			float endpoint_y2 = rect.Y + rad_y + (float)Math.Sin(start_rad + sweep_rad) * rad_y;

			arcSeg.Size = new Size2F(rad_x, rad_y);
			arcSeg.Point = new Vector2(endpoint_x2, endpoint_y2);
			arcSeg.RotationAngle = 0;

			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(
					new Vector2(endpoint_x1, endpoint_y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2(endpoint_x1, endpoint_y1));
			}

			m_Sink.AddArc(arcSeg);
		}

		public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			AddArc(new BBRectangleF(x, y, width, height), startAngle, sweepAngle);
		}

		public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle)
		{
			AddArc(new BBRectangleF(x, y, width, height), startAngle, sweepAngle);
		}

		/// <summary>
		/// Same joining rule as the arcs: the first point starts a figure or is reached by a line,
		/// and the next three points form the cubic segment.
		/// </summary>
		public void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)pt1.X, (float)pt1.Y), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)pt1.X, (float)pt1.Y));
			}

			BezierSegment bezSeg = new BezierSegment();
			bezSeg.Point1 = new Vector2((float)pt2.X, (float)pt2.Y);
			bezSeg.Point2 = new Vector2((float)pt3.X, (float)pt3.Y);
			bezSeg.Point3 = new Vector2((float)pt4.X, (float)pt4.Y);

			m_Sink.AddBezier(bezSeg);
		}

		public void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)pt1.X, (float)pt1.Y), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)pt1.X, (float)pt1.Y));
			}

			BezierSegment bezSeg = new BezierSegment();
			bezSeg.Point1 = new Vector2((float)pt2.X, (float)pt2.Y);
			bezSeg.Point2 = new Vector2((float)pt3.X, (float)pt3.Y);
			bezSeg.Point3 = new Vector2((float)pt4.X, (float)pt4.Y);

			m_Sink.AddBezier(bezSeg);
		}

		public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)x1, (float)y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)x1, (float)y1));
			}

			BezierSegment bezSeg = new BezierSegment();
			bezSeg.Point1 = new Vector2((float)x2, (float)y2);
			bezSeg.Point2 = new Vector2((float)x3, (float)y3);
			bezSeg.Point3 = new Vector2((float)x4, (float)y4);

			m_Sink.AddBezier(bezSeg);
		}

		public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)x1, (float)y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)x1, (float)y1));
			}

			BezierSegment bezSeg = new BezierSegment();
			bezSeg.Point1 = new Vector2((float)x2, (float)y2);
			bezSeg.Point2 = new Vector2((float)x3, (float)y3);
			bezSeg.Point3 = new Vector2((float)x4, (float)y4);

			m_Sink.AddBezier(bezSeg);
		}

		public void AddEllipse(BBRectangle rect)
		{
			// An ellipse is two arcs of 180 degrees each, since an arc whose start and end points
			// coincide draws nothing.
			AddArc(rect, 0, 180);
			// The second half starts where the first ended, so the joining line has zero length;
			// the figure is left open for later segments.
			AddArc(rect, 180, 180);
		}

		public void AddEllipse(BBRectangleF rect)
		{
			AddArc(rect, 0, 180);
			AddArc(rect, 180, 180);
		}

		public void AddEllipse(float x, float y, float width, float height)
		{
			AddEllipse(new BBRectangleF(x, y, width,height));
		}

		public void AddEllipse(int x, int y, int width, int height)
		{
			AddEllipse(new BBRectangleF(x,y,width,height));
		}

		/// <summary>
		/// Starts a figure at pt1 or draws a line to it, then draws the line to pt2, leaving the
		/// figure open.
		/// </summary>
		public void AddLine(BBPoint pt1, BBPoint pt2)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)pt1.X, (float)pt1.Y), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)pt1.X, (float)pt1.Y));
			}

			m_Sink.AddLine(new Vector2((float)pt2.X, (float)pt2.Y));
		}

		public void AddLine(BBPointF pt1, BBPointF pt2)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)pt1.X, (float)pt1.Y), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)pt1.X, (float)pt1.Y));
			}

			m_Sink.AddLine(new Vector2((float)pt2.X, (float)pt2.Y));
		}

		public void AddLine(float x1, float y1, float x2, float y2)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)x1, (float)y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)x1, (float)y1));
			}

			m_Sink.AddLine(new Vector2((float)x2, (float)y2));
		}

		public void AddLine(int x1, int y1, int x2, int y2)
		{
			if (!m_IsAFigure)
			{
				m_Sink.BeginFigure(new Vector2((float)x1, (float)y1), FigureBegin.Filled);
				m_IsAFigure = true;
			}
			else
			{
				m_Sink.AddLine(new Vector2((float)x1, (float)y1));
			}

			m_Sink.AddLine(new Vector2((float)x2, (float)y2));
		}

		/// <summary>
		/// Null arrays or arrays with fewer than two points add nothing; otherwise the first point
		/// starts or joins the figure and the rest go to the sink in one AddLines call.
		/// </summary>
		public void AddLines(BBPoint[] points)
		{
			if (points != null)
			{
				if (points.Length > 1)
				{
					if (!m_IsAFigure)
					{
						m_Sink.BeginFigure(new Vector2((float)points[0].X, (float)points[0].Y), FigureBegin.Filled);
						m_IsAFigure = true;
					}
					else
					{
						m_Sink.AddLine(new Vector2((float)points[0].X, (float)points[0].Y));
					}

					// Holds every point after the first; for 4 points, 3 line ends.
					RawVector2[] lines = new RawVector2[points.Length - 1];

					for (int i = 1; i < points.Length; i++)
					{
						lines[i - 1] = new Vector2((float)points[i].X, (float)points[i].Y);
					}

					m_Sink.AddLines(lines);
				}
			}
		}

		public void AddLines(BBPointF[] points)
		{
			if (points != null)
			{
				if (points.Length > 1)
				{
					if (!m_IsAFigure)
					{
						m_Sink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);
						m_IsAFigure = true;
					}
					else
					{
						m_Sink.AddLine(new Vector2(points[0].X, points[0].Y));
					}

					RawVector2[] lines = new RawVector2[points.Length - 1];

					for (int i = 1; i < points.Length; i++)
					{
                        lines[i - 1] = new Vector2(points[i].X, points[i].Y);
					}

					m_Sink.AddLines(lines);

                    // Unlike the integer overload, this one ends the figure as closed, so the next
                    // Add starts a new figure.
                    m_Sink.EndFigure(FigureEnd.Closed);
                    m_IsAFigure = false;
				}
			}
		}

		/// <summary>
		/// Appends the specified path to this path with an optional connect flag.
		/// </summary>
		/// <param name="addingPath"></param>
		/// <param name="connect"></param>
		public void AddPath(IPDFGraphicsPath addingPath, bool connect)
		{
            // The connect flag is not read; the added geometry's figures are streamed into this
            // sink as they are.
            if (addingPath is PDFGraphicsPathDX)
            { (addingPath as PDFGraphicsPathDX).m_PathGeometry.Stream(m_Sink);}
            else if (addingPath is PDFGraphicsPathGDIDynamic)
            {
                // A GDI-backed path is first converted to a Direct2D path on the same factory, and
                // GetPathGeometry closes its sink so it can be streamed.
                PDFGraphicsPathDX dxpath = (addingPath as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(m_Direct2DFactory);
                PathGeometry pathGeometry = dxpath.GetPathGeometry();
                pathGeometry.Stream(m_Sink);
            }
            else
            {PDFUtil.Report.MsgSilent("PDFGraphicsPathDX","Found Mismatch AddPath");}
		}

		/// <summary>
		/// Any open figure is ended as closed first, then the polygon is written as its own closed
		/// figure; for a triangle p0,p1,p2 the figure begins at p0 with lines to p1 and p2 and
		/// closes back to p0.
		/// </summary>
		public void AddPolygon(BBPoint[] points)
		{
			if (points != null)
			{
				if (points.Length > 1)
				{
                    if (m_IsAFigure)
                    {
                        m_Sink.EndFigure(FigureEnd.Closed);
                    }
                    m_Sink.BeginFigure(new Vector2((float)points[0].X, (float)points[0].Y), FigureBegin.Filled);

					RawVector2[] lines = new RawVector2[points.Length - 1];

					for (int i = 1; i < points.Length; i++)
					{
						lines[i - 1] = new Vector2((float)points[i].X, (float)points[i].Y);
					}

					m_Sink.AddLines(lines);
                    m_Sink.EndFigure(FigureEnd.Closed);
                    m_IsAFigure = false;
				}
			}
		}

		public void AddPolygon(BBPointF[] points)
		{
			if (points != null)
			{
				if (points.Length > 1)
				{
                    if (m_IsAFigure)
                    {
                        m_Sink.EndFigure(FigureEnd.Closed);
                    }
                    m_Sink.BeginFigure(new Vector2(points[0].X, points[0].Y), FigureBegin.Filled);

					RawVector2[] lines = new RawVector2[points.Length - 1];

					for (int i = 1; i < points.Length; i++)
					{
						lines[i - 1] = new Vector2(points[i].X, points[i].Y);
					}

					m_Sink.AddLines(lines);
                    m_Sink.EndFigure(FigureEnd.Closed);
                    m_IsAFigure = false;
				}
			}
		}

		/// <summary>
		/// Ends any open figure as closed, then writes the rectangle clockwise from its top-left
		/// corner in y-down coordinates as one closed figure.
		/// </summary>
		public void AddRectangle(BBRectangle rect)
		{
            if (m_IsAFigure)
            {
                m_Sink.EndFigure(FigureEnd.Closed);
            }

            m_Sink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
			m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
			m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
			m_Sink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
			m_Sink.EndFigure(FigureEnd.Closed);

			m_IsAFigure = false;
		}

		public void AddRectangle(BBRectangleF rect)
		{
            if (m_IsAFigure)
            {
                m_Sink.EndFigure(FigureEnd.Closed);
            }

            m_Sink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
			m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
			m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
			m_Sink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
			m_Sink.EndFigure(FigureEnd.Closed);

			m_IsAFigure = false;
		}

		/// <summary>
		/// Each rectangle becomes its own closed figure; an empty array only ends the open figure.
		/// </summary>
		public void AddRectangles(BBRectangle[] rects)
		{
            if (m_IsAFigure)
            {
                m_Sink.EndFigure(FigureEnd.Closed);
            }

            foreach (BBRectangle rect in rects)
			{
				m_Sink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
				m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
				m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
				m_Sink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
				m_Sink.EndFigure(FigureEnd.Closed);
			}

			m_IsAFigure = false;
		}

		public void AddRectangles(BBRectangleF[] rects)
		{
            if (m_IsAFigure)
            {
                m_Sink.EndFigure(FigureEnd.Closed);
            }

            foreach (BBRectangleF rect in rects)
			{
				m_Sink.BeginFigure(new Vector2(rect.X, rect.Y), FigureBegin.Filled);
				m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y));
				m_Sink.AddLine(new Vector2(rect.X + rect.Width, rect.Y + rect.Height));
				m_Sink.AddLine(new Vector2(rect.X, rect.Y + rect.Height));
				m_Sink.EndFigure(FigureEnd.Closed);
			}

			m_IsAFigure = false;
		}

		/// <summary>
		/// Copies a System.Drawing GraphicsPath into this geometry by converting its points and
		/// reusing its point types.
		/// </summary>
		public void AddGraphicsPath(GraphicsPath pGraphicsPath)
		{
            // Null or empty paths add nothing and leave the fill mode unchanged.
            if (pGraphicsPath == null || pGraphicsPath.PointCount == 0)
                return;

		    PDFFillMode fillMode = PDFFillMode.Winding;
			// A GDI+ Winding path is passed on as PDFFillMode.Alternate, which the FillMode setter
			// sends to the sink as Direct2D Winding; an Alternate path maps to
			// PDFFillMode.Winding.
			if (pGraphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Winding)
			{
				fillMode = PDFFillMode.Alternate;
			}

			// ToBB converts the System.Drawing points to the path's own point type.
			AddGraphicsPath(pGraphicsPath.PathPoints.ToBB(), pGraphicsPath.PathTypes, fillMode);
		}

        /// <summary>
        /// Adds the given points, interpreted by their path point types, to this path.
        /// </summary>
        /// <param name="pPathPoints"></param>
        /// <param name="pPathTypes"></param>
        /// <param name="pFillMode"></param>
        public void AddGraphicsPath(BBPointF[] pPathPoints, byte[] pPathTypes, PDFFillMode pFillMode)
		{
            // The loop runs over pPathTypes and indexes pPathPoints with the same index, so the
            // types must not outnumber the points.
            if (pPathPoints == null || pPathPoints.Length == 0)
                return;

			// set fill mode
			FillMode = pFillMode;
			// determine if the path is a rectangle
			m_IsRectangle = false;
			// Four points with types start, line, line and closing line can describe a rectangle;
			// IsPointFArrayRectangle then decides from the coordinates.
			if (pPathPoints.Length == 4)
			{
				if(pPathTypes[0] == (byte)PDFGraphicsPathConstant.KPointTypeStart && pPathTypes[1] == (byte)PDFGraphicsPathConstant.KPointTypeLine && pPathTypes[2] == (byte)PDFGraphicsPathConstant.KPointTypeLine && pPathTypes[3] == (byte)PDFGraphicsPathConstant.KPointTypeLine+(byte)PDFGraphicsPathConstant.KPathTypeCloseSubpath)
				{
                    m_IsRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
				}
			}
			else if (pPathPoints.Length == 5)
			{
				// Five points count when the last repeats the corner back to the start, with or
				// without the close flag; any other length or type pattern leaves m_IsRectangle
				// false.
				if(pPathTypes[0] == (byte)PDFGraphicsPathConstant.KPointTypeStart && pPathTypes[1] == (byte)PDFGraphicsPathConstant.KPointTypeLine && pPathTypes[2] == (byte)PDFGraphicsPathConstant.KPointTypeLine && pPathTypes[3] == (byte)PDFGraphicsPathConstant.KPointTypeLine)
				{
                    if (pPathTypes[4] == (byte)PDFGraphicsPathConstant.KPointTypeLine || pPathTypes[4] == (byte)PDFGraphicsPathConstant.KPointTypeLine + (byte)PDFGraphicsPathConstant.KPathTypeCloseSubpath)
				    {
                        m_IsRectangle = PDFRectangle.IsPointFArrayRectangle(pPathPoints);
				    }
				}
			}

			// number of bezier control points collected so far
			int controlValue = 0;
			// Collects the points of one cubic until the third arrives; controlValue counts how
			// many are stored.
			BezierSegment bezSeg = new BezierSegment();

			// go through path types, KPointTypeStart = 0, KPointTypeLine = 1, KPointTypeBezier = 3, KPointTypeCloseSubpath 128(%80)
			for (int i = 0; i < pPathTypes.Length; i++)
			{
				// With the listed constants, a closing line point has type 129 and a closing
				// Bézier point 131; type values matching no case are skipped without drawing.
				BBPointF point = pPathPoints[i];
				switch ((PDFGraphicsPathConstant)pPathTypes[i])
				{
					// if it is a start point
					case PDFGraphicsPathConstant.KPointTypeStart:
                    {
                        // A start point ends any open figure as open before beginning a new one at
                        // this point.
                        StartFigure();
                        m_Sink.BeginFigure(new Vector2(point.X, point.Y), FigureBegin.Filled);
                        m_IsAFigure = true;
                        break;
                    }

					// if point is a line
					case PDFGraphicsPathConstant.KPointTypeLine:
                    {
                        if (!m_IsAFigure)
                        {
                            m_Sink.BeginFigure(new Vector2(point.X, point.Y), FigureBegin.Filled);
                            m_IsAFigure = true;
                        }

                        // A line point arriving while Bézier points are pending finishes that
                        // curve instead of drawing a straight line.
                        switch (controlValue)
                        {
                            // no control point for this point
                            case 0: { m_Sink.AddLine(new Vector2(point.X, point.Y)); break; }
                            // one control point
                            case 1:
                                {
                                    // With only one stored control point the line point serves as
                                    // both second control point and end point.
                                    bezSeg.Point2 = new Vector2(point.X, point.Y);
                                    bezSeg.Point3 = new Vector2(point.X, point.Y);
                                    m_Sink.AddBezier(bezSeg);
                                    controlValue = 0;
                                    bezSeg = new BezierSegment();
                                    break;
                                }
                            // two control points
                            case 2: { bezSeg.Point3 = new Vector2(point.X, point.Y); m_Sink.AddBezier(bezSeg); controlValue = 0; bezSeg = new BezierSegment(); break; }
                            default: { break; }
                        }
                        break;
                    }

					// if it is a close path line
					case PDFGraphicsPathConstant.KPointTypeLine | PDFGraphicsPathConstant.KPathTypeCloseSubpath:
                    {
                        // Same finishing rules as a plain line point, after which the figure is
                        // ended as closed.
                        switch (controlValue)
                        {
                            // no control point for this point
                            case 0: { m_Sink.AddLine(new Vector2(point.X, point.Y)); break; }
                            // one control point
                            case 1:
                                {
                                    bezSeg.Point2 = new Vector2(point.X, point.Y);
                                    bezSeg.Point3 = new Vector2(point.X, point.Y);
                                    m_Sink.AddBezier(bezSeg);
                                    controlValue = 0;
                                    bezSeg = new BezierSegment();
                                    break;
                                }
                            // two control points
                            case 2: { bezSeg.Point3 = new Vector2(point.X, point.Y); m_Sink.AddBezier(bezSeg); controlValue = 0; bezSeg = new BezierSegment(); break; }
                            default: { break; }
                        }

                        // Direct2D closes the figure with a line back to its start point, as the
                        // GDI+ close flag does.
                        m_Sink.EndFigure(FigureEnd.Closed);
                        m_IsAFigure = false;
                        break;
                    }

					// if it is a close path line Bezier Finisher
					case PDFGraphicsPathConstant.KPointTypeBezier | PDFGraphicsPathConstant.KPathTypeCloseSubpath:
                    {
                        // A closing Bézier point normally completes a cubic; for types 0,3,3,131
                        // the points fill Point1, Point2 and then Point3 here before the figure is
                        // closed.
                        if (!m_IsAFigure)
                        {
                            m_Sink.BeginFigure(new Vector2(point.X, point.Y), FigureBegin.Filled);
                            m_IsAFigure = true;
                        }

                        switch (controlValue)
                        {
                            // no control point for this point
                            case 0:
                                {
                                    // With nothing stored, all three points of the segment are
                                    // this point, giving a straight path to it.
                                    bezSeg.Point1 = new Vector2(point.X, point.Y);
                                    bezSeg.Point2 = new Vector2(point.X, point.Y);
                                    bezSeg.Point3 = new Vector2(point.X, point.Y);
                                    break;
                                }
                            //control point for this point
                            case 1:
                                {
                                    bezSeg.Point2 = new Vector2(point.X, point.Y);
                                    bezSeg.Point3 = new Vector2(point.X, point.Y);
                                    break;
                                }
                            // end control point
                            case 2:
                                {
                                    bezSeg.Point3 = new Vector2(point.X, point.Y);
                                    break;
                                }
                        }

                        // The segment is always written and the buffer reset before closing, so no
                        // stored points carry into the next figure.
                        m_Sink.AddBezier(bezSeg); controlValue = 0; bezSeg = new BezierSegment();
                        m_Sink.EndFigure(FigureEnd.Closed);
                        m_IsAFigure = false;
                        break;
                    }

					// if it is a bezier, do a normal bezier callback
					case PDFGraphicsPathConstant.KPointTypeBezier:
                    {
                        if (!m_IsAFigure)
                        {
                            m_Sink.BeginFigure(new Vector2(point.X, point.Y), FigureBegin.Filled);
                            m_IsAFigure = true;
                        }

                        // Each Bézier point fills the next free slot; the third slot writes the
                        // segment and starts a new buffer.
                        switch (controlValue)
                        {
                            // no control point for this point
                            case 0: { bezSeg.Point1 = new Vector2(point.X, point.Y); controlValue++; break; }
                            //control point for this point
                            case 1: { bezSeg.Point2 = new Vector2(point.X, point.Y); controlValue++; break; }
                            // end control point
                            case 2: { bezSeg.Point3 = new Vector2(point.X, point.Y); m_Sink.AddBezier(bezSeg); controlValue = 0; bezSeg = new BezierSegment(); break; }
                            default: { break; }
                        }
                        break;
                    }
				}
			}
		}

		/// <summary>
		/// Builds a rounded rectangle from four corner curves joined by straight edges and closed
		/// at the end.
		/// </summary>
		public void AddRoundedRect(BBRectangleF pRect, float pRadius)
		{
			// d is how far each corner reaches along both edges, and d/2 places the control
			// points; pRadius is used as-is.
			float d = pRadius;
			float d_over_2 = pRadius/2;
			float left = pRect.Left;
			float right = pRect.Right;
			float top = pRect.Top;
			float bottom = pRect.Bottom;

			// Closes any open figure so the rounded rectangle starts a figure of its own.
			CloseFigure();

			BBPointF controlPoint1 = new BBPointF(left, top + d);
			BBPointF controlPoint2 = new BBPointF(left, top + d_over_2);
			BBPointF controlPoint3 = new BBPointF(left + d_over_2, top);
			BBPointF controlPoint4 = new BBPointF(left + d, top);
			// For rect (0,0)-(100,50) with radius 10, the top-left corner runs from (0,10) via
			// (0,5) and (5,0) to (10,0).
			AddBezier(controlPoint1, controlPoint2, controlPoint3, controlPoint4);

			// Each later corner starts away from the previous corner's end, so AddBezier draws the
			// straight edge between them, e.g. the top edge from (10,0) to (90,0).
			controlPoint1 = new BBPointF(right - d, top);
			controlPoint2 = new BBPointF(right - d_over_2, top);
			controlPoint3 = new BBPointF(right, top + d_over_2);
			controlPoint4 = new BBPointF(right, top + d);
			this.AddBezier(controlPoint1, controlPoint2, controlPoint3, controlPoint4);

			controlPoint1 = new BBPointF(right, bottom - d);
			controlPoint2 = new BBPointF(right, bottom - d_over_2);
			controlPoint3 = new BBPointF(right - d_over_2, bottom);
			controlPoint4 = new BBPointF(right - d, bottom);
			AddBezier(controlPoint1, controlPoint2, controlPoint3, controlPoint4);

			controlPoint1 = new BBPointF(left + d, bottom);
			controlPoint2 = new BBPointF(left + d_over_2, bottom);
			controlPoint3 = new BBPointF(left, bottom - d_over_2);
			controlPoint4 = new BBPointF(left, bottom - d);
			AddBezier(controlPoint1, controlPoint2, controlPoint3, controlPoint4);

			// Closing adds the left edge from the last corner's end (0,40) back to the start
			// (0,10).
			CloseFigure();
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBPoint origin, StringFormat format)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}
		public void AddString(string s, FontFamily family, int style, float emSize, BBPointF origin, StringFormat format)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}
		public void AddString(string s, FontFamily family, int style, float emSize, BBRectangle layoutRect, StringFormat format)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBRectangleF layoutRect, StringFormat format)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}

		/// <summary>
		/// Only one figure can be open at a time, so this ends it as closed just like CloseFigure.
		/// </summary>
		public void CloseAllFigures()
		{
			if(m_IsAFigure)
			{
				m_IsAFigure=false;
				m_Sink.EndFigure(FigureEnd.Closed);
			}
		}

		/// <summary>
		/// Does nothing when no figure is open, so it is safe to call repeatedly.
		/// </summary>
		public void CloseFigure()
		{
			if(m_IsAFigure)
			{
				m_IsAFigure=false;
				m_Sink.EndFigure(FigureEnd.Closed);
			}
		}

        /// <summary>
        /// Only closes the sink; curves are kept as they are.
        /// </summary>
        public void Flatten()
        {
            Flatten2();
        }

        /// <summary>
        /// The matrix is not applied; the geometry is simplified to cubics and lines into a new
        /// geometry whose sink stays open for further Add calls.
        /// </summary>
        public void Flatten(BBMatrix matrix)
        {
            PathGeometry holdGeo = new PathGeometry(m_Direct2DFactory);
            GeometrySink holdSink = holdGeo.Open();
            Flatten2();
            // Simplify reads the old geometry, so the sink has to be closed first by Flatten2.
            m_PathGeometry.Simplify(GeometrySimplificationOption.CubicsAndLines, holdSink);
            // Dispose releases the old geometry before the simplified geometry is adopted; the
            // open figure flag is left cleared.
            Dispose();
            m_PathGeometry = holdGeo;
            m_Sink = holdSink;
        }

        /// <summary>
        /// As the overload above, but with the given flattening tolerance; the matrix is again not
        /// applied.
        /// </summary>
        public void Flatten(BBMatrix matrix, float flatness)
        {
            PathGeometry holdGeo = new PathGeometry(m_Direct2DFactory);
            GeometrySink holdSink = holdGeo.Open();
            Flatten2();
            m_PathGeometry.Simplify(GeometrySimplificationOption.CubicsAndLines, flatness, holdSink);
			Dispose();
			m_PathGeometry = holdGeo;
			m_Sink = holdSink;
		}

		public bool IsRectangle { get { return m_IsRectangle; } }

		/// <summary>
		/// Closes the sink, then returns the untransformed fill bounds of the geometry.
		/// </summary>
		public BBRectangleF GetBounds()
		{
		    Flatten2();
			var rect = m_PathGeometry.GetBounds().ToRectangleF();
			return new BBRectangleF(rect.X,rect.Y,rect.Width,rect.Height);
		}

        public SharpDX.RectangleF GetBoundsDX()
        {
            return m_PathGeometry.GetBounds().ToRectangleF();
        }

		/// <summary>
		/// Returns the bounds after the matrix built from matrix.Elements is applied; the path
		/// itself is not changed.
		/// </summary>
		public BBRectangleF GetBounds(BBMatrix matrix)
		{
			var mat = new Matrix3x2(matrix.Elements);
            Flatten2();
			var rect = m_PathGeometry.GetBounds(mat).ToRectangleF();
			return new BBRectangleF(rect.X,rect.Y,rect.Width,rect.Height);
		}

		/// <summary>
		/// Returns the bounds of the stroked outline under the matrix, using the pen width, the
		/// pen's stroke style and the geometry's default flattening tolerance.
		/// </summary>
		public BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen)
		{
			var mat = new Matrix3x2(matrix.Elements);
			// The pen must be a PDFPenDX, since only that type supplies the Direct2D stroke style.
			var strokeStyle = (pen as PDFPenDX).StrokeStyle;
			Flatten2();
			var rect = m_PathGeometry.GetWidenedBounds(pen.Width, strokeStyle, mat, m_PathGeometry.FlatteningTolerance).ToRectangleF();
			return new BBRectangleF(rect.X,rect.Y,rect.Width,rect.Height);
		}

		/// <summary>
		/// Tests against the filled area using the geometry's fill mode; the point is converted to
		/// float.
		/// </summary>
		public bool IsVisible(BBPoint point)
		{
			return m_PathGeometry.FillContainsPoint(new Vector2((float) point.X, (float) point.Y));
		}

		public bool IsVisible(BBPointF point)
		{
			return m_PathGeometry.FillContainsPoint(new Vector2(point.X, point.Y));
		}

		/// <summary>
		/// The new geometry and sink are created before the old ones are released, and Dispose ends
		/// any open figure so m_IsAFigure is cleared.
		/// </summary>
		public void Reset()
		{
            PathGeometry holdGeo = new PathGeometry(m_Direct2DFactory);
			GeometrySink holdSink = holdGeo.Open();
			Dispose();
			m_PathGeometry = holdGeo;
			m_Sink = holdSink;
			// Only the stored mode is reset; the new sink is not given a fill mode until FillMode
			// changes it.
			m_EvenOdd = PDFFillMode.Winding;
			m_IsRectangle = false;
		}

		/// <summary>
		/// Ends any open figure as open and begins a new one at the point.
		/// </summary>
		public void MoveTo(BBPointF pPoint)
		{
			// StartFigure ends the current figure as open, so a move leaves the previous subpath
			// unclosed.
			StartFigure();
			m_Sink.BeginFigure(new Vector2(pPoint.X, pPoint.Y), FigureBegin.Filled);
			m_IsAFigure = true;
		}

		/// <summary>
		/// Ends the current figure without a closing line and clears the flag, so the next Add
		/// starts a new figure.
		/// </summary>
		public void StartFigure()
		{
			if(m_IsAFigure)
			{
				m_Sink.EndFigure(FigureEnd.Open);
			}
			m_IsAFigure = false;
		}

		/// <summary>
		/// Rewrites the geometry with the matrix applied through Simplify into a new geometry,
		/// keeping cubics and lines, and leaves the new sink open for further Add calls.
		/// </summary>
		public void Transform(BBMatrix matrix)
		{
			var holdGeo = new PathGeometry(m_Direct2DFactory);
			GeometrySink holdSink = holdGeo.Open();
            var mat = new Matrix3x2(matrix.Elements);
            Flatten2();
            // The geometry is written under the matrix into a new sink, which holds the
            // transformed outline.
            m_PathGeometry.Simplify(GeometrySimplificationOption.CubicsAndLines, mat, m_PathGeometry.FlatteningTolerance, holdSink);
			Dispose();
			m_PathGeometry = holdGeo;
			m_Sink = holdSink;
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX.Transform", "Try using TransformedGeometry"); 
		}

		public void Widen(IPDFPen pen, bool closeFigure = false)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}

		public void Widen(IPDFPen pen)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}

		public void Widen(IPDFPen pen, BBMatrix matrix)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}

		public void Widen(IPDFPen pen, BBMatrix matrix, float flatness)
		{
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
		}



		#endregion
		#region Pseudo Destructor


		/// <summary>
		/// Ends any open figure as closed, closes and releases the sink, then releases the
		/// geometry; both fields are nulled, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			// After Flatten2 the sink is already null, so only the geometry is released here.
			if (m_Sink != null)
			{
				CloseFigure();
				m_Sink.Close();
				m_Sink.Dispose();
			}
			m_Sink = null;
			if (m_PathGeometry != null)
			{
				m_PathGeometry.Dispose();
			}
			m_PathGeometry = null;
		}

		/// <summary>
		/// Use this method when calling member methods of Direct2D
		/// </summary>
		/// <returns></returns>
		public PathGeometry GetPathGeometry()
		{
			// Closes the sink so callers can hand the geometry to Direct2D; no more figures can be
			// added to this geometry afterwards.
			Flatten2();
			return m_PathGeometry;
		}

		/// <summary>
		/// Ends an open figure as open, closes and releases the sink and sets it to null; later
		/// calls find no sink and do nothing.
		/// </summary>
		private void Flatten2()
		{
			if (m_Sink != null)
			{
				if (m_IsAFigure)
				{
					m_IsAFigure = false;
					// Direct2D requires every figure to be ended before the sink can be closed.
					m_Sink.EndFigure(FigureEnd.Open);
				}
				m_Sink.Close();
				m_Sink.Dispose();
			}
			m_Sink = null;
		}
		#endregion

        #region Added
        
        public bool CheckRange(float pMin, float pMax)
        {
            int count = PointCount;
            return true;
        }
        #endregion

        #region NOTIMPLMENTED

        private void NOTIMPLEMENTED()
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsPathDX", "Not Implemented");
        }

        /// <summary>
        /// Setting a path rebuilds the geometry from it, as the constructor taking a PDFPath does.
        /// </summary>
        public PDFPath PDFPath
        {
            get
            {
                NOTIMPLEMENTED();
                return null;
            }
            set
            {
                // Clears the geometry and fill mode first so the PDFPath replaces the old content
                // instead of adding to it.
                Reset();
                value.SaveToPDFGraphcisPath(this);
            }
        }

        /// <summary>
        /// A Direct2D geometry does not hand back its points, so these are empty.
        /// </summary>
        public BBPointF[] PathPoints
        {
            get
            {
                NOTIMPLEMENTED();
                return new BBPointF[0];
            }
        }

        public byte[] PathTypes
        {
            get
            {
                NOTIMPLEMENTED();
                return new byte[0];
            }
        }

        #endregion
	}
}
