/*
 * Wraps a GDI+ GraphicsPath behind IPDFGraphicsPath. It can be built empty, from a rectangle, from
 * matching point and type arrays, as a rounded rectangle, as a line-end shape, from an existing
 * GraphicsPath it takes over, or from a PDFPath that is given this object to write into. Most
 * members forward to the GraphicsPath after converting BB types with ToGDI and results with ToBB;
 * pens and paths are cast to their GDI classes. The PDFPath property goes the other way: it walks
 * the point and type arrays, replays them into a PDFPathBuilder and groups Bezier points into
 * cubic curves. Dispose releases the GraphicsPath and sets it to null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.Util;
using PDFPath = DradeZa.PDFGraphics.PathBuilder.PDFPath;
using StringFormat = System.Drawing.StringFormat;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	using DradeZa.Annotations;

    /// <summary>
    /// Windows GDI object that represents a path.
    /// </summary>
    public class PDFGraphicsPathGDI : IPDFGraphicsPath
    {
        /// <summary>
        /// Gets and sets the graphics path.
        /// </summary>
        public GraphicsPath GraphicsPath { get; protected set; }
        
        /// <summary>
        /// Allows an implicit conversion of PDFGraphicsPathGDI to GraphicsPath.
        /// </summary>
        public static implicit operator GraphicsPath(PDFGraphicsPathGDI pPDFGraphicsPathGDI)
        {
        		// Returns the wrapped instance itself, so disposing the result also invalidates
        		// this wrapper.
        		return pPDFGraphicsPathGDI.GraphicsPath;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFGraphicsPathGDI"/> class.
		/// </summary>
        public PDFGraphicsPathGDI()
		{
			GraphicsPath = new GraphicsPath();
		}
		
		/// <summary>
		/// Initializes a new instance of the class PDFGraphicsPathGDI 
		/// </summary>
		/// <param name="pRect">
		/// Rectangle that the path encompasses.
		/// </param>
		public PDFGraphicsPathGDI(BBRectangleF pRect)
		{
			GraphicsPath = new GraphicsPath();
			GraphicsPath.AddRectangle(pRect.ToGDI());
		}



    /// <summary>
    /// Initializes a new instance of the <see cref="PDFGraphicsPathGDI"/> class.
    /// </summary>
    /// <param name="pPoints">
    /// Points behind the path.
    /// </param>
    /// <param name="pTypes">
    /// Points types.
    /// </param>
    public PDFGraphicsPathGDI(BBPointF[] pPoints, byte[] pTypes)
		{
			// The type bytes use the PathPointType encoding and are paired with the points by
			// index.
			GraphicsPath = new GraphicsPath(pPoints.ToGDI(), pTypes);
		}
		
		public PDFGraphicsPathGDI(BBRectangleF pRect, float pRadius )
		{
			GraphicsPath = Mirilix.Utilities.GUI.Support.DrawingUtil.BuildRoundedRectangle(pRect.ToGDI(), pRadius);
		}
		
		public PDFGraphicsPathGDI(GraphicsPath pGraphicsPath)
		{
			// The given path is adopted, not copied; this object's Dispose will dispose it.
			GraphicsPath = pGraphicsPath;
		}
		
		/// <summary>
		/// Initializes a new instance of the class PDFGraphicsPathGDI 
		/// </summary>
		/// <param name="pStartPoint">
		/// Start point of the path.
		/// </param>
		/// <param name="pEndPoint">
		/// End point of the path.
		/// </param>
		/// <param name="pLineEnd">
		/// Line end type.
		/// </param>
		public PDFGraphicsPathGDI(BBPointF pStartPoint, BBPointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
		{
			GraphicsPath = WinGraphicUtil.BuildEndPoint(
				pStartPoint, pEndPoint, pLineEnd, pScale);
		}
		
		public PDFGraphicsPathGDI(PDFPath pPath)
		{
			GraphicsPath = new GraphicsPath();
			// GraphicsPath is created first because pPath writes into this object, which forwards
			// to GraphicsPath.
			pPath.SaveToPDFGraphcisPath(this);
		}

		/// <summary>
		/// Returns a copy of the path.
		/// </summary>
		/// <returns>
		/// A copy of the path.
		/// </returns>
		public virtual IPDFGraphicsPath Clone()
		{
			// GraphicsPath.Clone returns object, hence the cast. The copy is independent, so it
			// can be changed or disposed separately.
			return new PDFGraphicsPathGDI(GraphicsPath.Clone() as GraphicsPath);
		}

	    /// <summary>
	    /// Dispose of the path.
	    /// </summary>
	    public virtual void Dispose()
	    {
	        if (GraphicsPath != null)
	        {
	            GraphicsPath.Dispose();
	        }

	        GraphicsPath = null;
	    }

	    	    
	    public PDFFillMode FillMode
	    {
	    	get
	    	{
	    	    // GDI+ has only these two modes, so any value other than Winding maps to
	    	    // Alternate.
	    	    return GraphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Winding
	    	        ? PDFFillMode.Winding : PDFFillMode.Alternate;
	    	}
	    	
	    	set
	    	{
	    		// A value matching neither case leaves the current fill mode unchanged.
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

	    /// <summary>
	    /// Path data for the path.
	    /// </summary>
	    public PathData PathData
	    {
	    	get
	    	{
	    	    return GraphicsPath.PathData;
	    	}
	    }

	    /// <summary>
	    /// Array of BBPointF structures that represents the points in the path.
	    /// </summary>
	    public BBPointF[] PathPoints
	    {
	    	get
	    	{
	    	    // Each read copies and converts the whole point array, so a caller iterating over
	    	    // it should read it once.
	    	    return GraphicsPath.PathPoints.ToBB();
	    	}
	    }

	    /// <summary>
	    /// Array of bytes that specifies the type of each corresponding point in the PathPoints array.
	    /// </summary>
	    public byte[] PathTypes
	    {
	    	get
	    	{
	    	    return GraphicsPath.PathTypes;
	    	}
	    }
		
		public int PointCount
		{
			get
			{
				return GraphicsPath.PointCount;
			}
		}

		#region PDFGraphicsPath Implementation
		public BBRectangleF GetBounds()
		{
			return GraphicsPath.GetBounds().ToBB();
		}

		
		public void Transform(BBMatrix pMatrix)
		{
			GraphicsPath.Transform(pMatrix.ToGDI());
		}
		#endregion

		public void AddArc(BBRectangle rect, float startAngle, float sweepAngle)
		{
			GraphicsPath.AddArc(rect.ToGDI(), startAngle, sweepAngle);
		}
		
		public void AddArc(BBRectangleF rect, float startAngle, float sweepAngle)
		{
			GraphicsPath.AddArc(rect.ToGDI(), startAngle, sweepAngle);
		}
		
		public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
			GraphicsPath.AddArc(x, y, width, height, startAngle, sweepAngle);
		}
		
		public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle) 
		{
			GraphicsPath.AddArc(x, y, width, height, startAngle, sweepAngle);
		}
		
		public void AddBezier(BBPoint pt1, BBPoint pt2, BBPoint pt3, BBPoint pt4)
		{
			GraphicsPath.AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
		}
		
		public void AddBezier(BBPointF pt1, BBPointF pt2, BBPointF pt3, BBPointF pt4)
		{
			GraphicsPath.AddBezier(pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
		}
		
		public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
		{
			GraphicsPath.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
		}
		
		public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
		{
			GraphicsPath.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
		}
		
		public void AddEllipse(BBRectangle rect)
		{
			GraphicsPath.AddEllipse(rect.ToGDI());
		}
		
		public void AddEllipse(BBRectangleF rect)
		{
			GraphicsPath.AddEllipse(rect.ToGDI());
		}
		
		public void AddEllipse(float x, float y, float width, float height)
		{
			GraphicsPath.AddEllipse(x, y, width, height);
		}
		
		public void AddEllipse(int x, int y, int width, int height)
		{
			GraphicsPath.AddEllipse(x, y, width, height);
		}
		
		public void AddLine(BBPoint pt1, BBPoint pt2)
		{
			GraphicsPath.AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
		}
		
		public void AddLine(BBPointF pt1, BBPointF pt2)
		{
			GraphicsPath.AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
		}

		public void AddLine(float x1, float y1, float x2, float y2)
		{
			GraphicsPath.AddLine(x1, y1, x2, y2);
		}
		
		public void AddLine(int x1, int y1, int x2, int y2)
		{
			GraphicsPath.AddLine(x1, y1, x2, y2);
		}
		
		public void AddLines(BBPoint[] points)
		{
			GraphicsPath.AddLines(points.ToGDI());
		}
		
		public void AddLines(BBPointF[] points)
		{
			GraphicsPath.AddLines(points.ToGDI());
		}

		public void AddPath(IPDFGraphicsPath addingPath, bool connect)
		{
			GraphicsPath.AddPath((addingPath as PDFGraphicsPathGDI).GraphicsPath, connect);
		}

		public void AddPolygon(BBPoint[] points)
		{
			GraphicsPath.AddPolygon(points.ToGDI());
		}

		public void AddPolygon(BBPointF[] points)
		{
			GraphicsPath.AddPolygon(points.ToGDI());
		}

		public void AddRectangle(BBRectangle rect)
		{
			GraphicsPath.AddRectangle(rect.ToGDI());
		}

		public void AddRectangle(BBRectangleF rect)
		{
			GraphicsPath.AddRectangle(rect.ToGDI());
		}
		
		public void AddRectangles(BBRectangle[] rects)
		{
			GraphicsPath.AddRectangles(rects.ToGDI());
		}
		
		public void AddRectangles(BBRectangleF[] rects)
		{
			GraphicsPath.AddRectangles(rects.ToGDI());
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBPoint origin, StringFormat format)
		{
			GraphicsPath.AddString(s, family, style, emSize, origin.ToGDI(), format);
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBPointF origin, StringFormat format)
		{
			GraphicsPath.AddString(s, family, style, emSize, origin.ToGDI(), format);
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBRectangle layoutRect, StringFormat format)
		{
			GraphicsPath.AddString(s, family, style, emSize, layoutRect.ToGDI(), format);
		}

		public void AddString(string s, FontFamily family, int style, float emSize, BBRectangleF layoutRect, StringFormat format)
		{
			GraphicsPath.AddString(s, family, style, emSize, layoutRect.ToGDI(), format);
		}

		public void CloseAllFigures()
		{
			GraphicsPath.CloseAllFigures();
		}
		
		public void CloseFigure()
		{
			GraphicsPath.CloseFigure();
		}

		public void Flatten()
		{
			GraphicsPath.Flatten();
		}
		
		public void Flatten(BBMatrix matrix)
		{
			GraphicsPath.Flatten(matrix.ToGDI());
		}
		
		public void Flatten(BBMatrix matrix, float flatness)
		{
			GraphicsPath.Flatten(matrix.ToGDI(), flatness);
		}

		public BBRectangleF GetBounds(BBMatrix matrix)
		{
			return GraphicsPath.GetBounds(matrix.ToGDI()).ToBB();
		}

		public BBRectangleF GetBounds(BBMatrix matrix, IPDFPen pen)
		{
			return GraphicsPath.GetBounds(matrix.ToGDI(), (pen as PDFPenGDI).Pen).ToBB();
		}

		public bool IsVisible(BBPoint point)
		{
			return GraphicsPath.IsVisible(point.ToGDI());
		}

		public bool IsVisible(BBPointF point)
		{
			return GraphicsPath.IsVisible(point.ToGDI());
		}

		public void Reset()
		{
			GraphicsPath.Reset();
		}

		public void StartFigure()
		{
			GraphicsPath.StartFigure();
		}
		
		public void Widen(IPDFPen pen)
		{
			GraphicsPath.Widen((pen as PDFPenGDI).Pen);
		}
		
		public void Widen(IPDFPen pen, BBMatrix matrix)
		{
			GraphicsPath.Widen((pen as PDFPenGDI).Pen, matrix.ToGDI());
		}
		
		public void Widen(IPDFPen pen, BBMatrix matrix, float flatness)
		{
			GraphicsPath.Widen((pen as PDFPenGDI).Pen, matrix.ToGDI(), flatness);
		}

		public bool CheckRange(float pMin, float pMax)
		{
			// Only four-point paths, such as a single AddRectangle, are checked. Any other point
			// count returns true without testing.
			if (GraphicsPath.PointCount == 4)
			{
				var lPoints = GraphicsPath.PathPoints;
				// Every coordinate must lie within [pMin, pMax] inclusive. For example, the points
				// (0,0), (10,0), (10,10), (0,10) with a range of 0 to 5 fail because X = 10
				// exceeds 5.
				return  lPoints[0].X >= pMin && lPoints[0].Y >= pMin &&
						lPoints[1].X >= pMin && lPoints[1].Y >= pMin &&
						lPoints[2].X >= pMin && lPoints[2].Y >= pMin &&
						lPoints[3].X >= pMin && lPoints[3].Y >= pMin &&
						lPoints[0].X <= pMax && lPoints[0].Y <= pMax &&
						lPoints[1].X <= pMax && lPoints[1].Y <= pMax &&
						lPoints[2].X <= pMax && lPoints[2].Y <= pMax &&
						lPoints[3].X <= pMax && lPoints[3].Y <= pMax;
			}

			return true;
		}

		public PDFPath PDFPath
		{
			get
			{
				var lPathBuilder = new PDFPathBuilder();
				
				// An empty path yields an empty result with the alternate fill, whatever FillMode
				// says.
				if (GraphicsPath.PointCount == 0)
				{
					return lPathBuilder.CreateFillAlternate();
				}
				// The points and types are read once here because each property read returns a
				// fresh array.
				var lPoints = GraphicsPath.PathPoints;
				byte[] lTypes = GraphicsPath.PathTypes;

				bool lIsFigureAdded = false;
                // lCurveCount counts how many Bezier control points (0 to 2) are buffered in
                // lFirstPoint and lSecondPoint while waiting for the point that completes a cubic
                // segment.
                int lCurveCount = 0;

				BBPointF lFirstPoint = BBPointF.Empty, lSecondPoint = BBPointF.Empty, lEndPoint = BBPointF.Empty;

				for (int i = 0; i < lTypes.Length; ++i)
				{
					BBPointF lPoint = lPoints[i].ToBB();
					// The match is on the exact byte. A type carrying any other flag, such as
					// PathMarker, matches no case, and that point is skipped.
					switch(lTypes[i])
					{
						case (byte)PathPointType.Start:
							lPathBuilder.MoveTo(lPoint);
							lIsFigureAdded = true;
							break;
						
						case (byte)PathPointType.Line:
							if (!lIsFigureAdded)
							{
								lIsFigureAdded = true;
							}
							
							// A line point arriving while control points are still buffered
							// flushes them as one curve ending at this point. With one buffered
							// point P, the curve is P, then this point, then this point again.
							switch (lCurveCount)
							{
								case 0:
									lPathBuilder.LineTo(lPoint);
									break;
								
								case 1:
									lCurveCount = 0;
									lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, 
									                     lPoint.X, lPoint.Y, 
									                     lPoint.X, lPoint.Y);
									break;
								
								case 2:
									lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, 
									                     lSecondPoint.X, lSecondPoint.Y,
									                     lPoint.X, lPoint.Y);

									lCurveCount = 0;
									break;
							}
							break;

						// A value of 0x81 (CloseSubpath with Line) draws to the point exactly as a
						// plain line does, and then closes the figure.
						case (byte)(PathPointType.CloseSubpath | PathPointType.Line):
							switch (lCurveCount)
							{
								case 0:
									lPathBuilder.LineTo(lPoint);
									break;
								
								case 1:
									lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, 
									                     lPoint.X, lPoint.Y, 
									                     lPoint.X, lPoint.Y);
									lCurveCount = 0;
									break;
								
								case 2:
									lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, 
									                     lSecondPoint.X, lSecondPoint.Y,
									                     lPoint.X, lPoint.Y);

									lCurveCount = 0;
									break;
							}
							lPathBuilder.CloseFigure();								
							lIsFigureAdded = false;
							break;
						
						case (byte)PathPointType.Bezier3:
							if (!lIsFigureAdded)
							{
								lIsFigureAdded = true;
							}
							
							// GDI+ stores a cubic segment as three Bezier3 points following its
							// start point: two control points, then the end. The count goes 0, 1,
							// 2, and the third point emits CurveTo.
							switch (lCurveCount)
							{
								case 0:
									lFirstPoint = lPoint;
									++lCurveCount;
									break;
								
								case 1:
									lSecondPoint = lPoint;
									++lCurveCount;
									break;
								
								case 2:
									lEndPoint = lPoint;
									lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, 
									                     lSecondPoint.X, lSecondPoint.Y, 
									                     lEndPoint.X, lEndPoint.Y);
									lCurveCount = 0;
									break;
							}
							break;

						// A closing Bezier point is normally the third of its triple, when the
						// count is 2. If fewer points are buffered, the missing ones are filled
						// with this point. For example, at a count of 0, all three curve points
						// equal this point.
						case (byte)(PathPointType.CloseSubpath | PathPointType.Bezier3):
							if (!lIsFigureAdded)
							{
								lIsFigureAdded = true;
							}
							
							switch (lCurveCount)
							{
								case 0:
									lEndPoint = lSecondPoint = lFirstPoint = lPoint;
									break;
								
								case 1:
									lSecondPoint = lEndPoint = lPoint;
									break;
								
								case 2:
									lEndPoint = lPoint;
									break;
							}
							// The curve is always emitted before closing, so the closing point
							// ends the figure. The count is then reset for the next figure.
							lPathBuilder.CurveTo(lFirstPoint.X, lFirstPoint.Y, lSecondPoint.X, lSecondPoint.Y, lEndPoint.X, lEndPoint.Y);									

							lPathBuilder.CloseFigure();
							lCurveCount = 0;
							lIsFigureAdded = false;
							break;
					}
				}
				
				// The builder's fill rule follows the GDI path: Alternate gives
				// CreateFillAlternate, and Winding gives CreateFillWinding.
				if (GraphicsPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate)
				{
					return lPathBuilder.CreateFillAlternate();
				}
				else
				{
					return lPathBuilder.CreateFillWinding();
				}
			}

		}
    }
}
