/*
 * Wraps the buffered GDI renderer so that every stroke, fill, clear and image call is first put to
 * a GraphicsSizeFilter, and the base drawing runs only when that filter accepts it. Overloads
 * without a pen or brush forward to their pen or brush overloads using the current stroke pen or
 * fill brush, so the check happens in one place for each shape. Vector calls pass the drawing
 * colour with the shape's points or bounding rectangle. Image calls first test the filter's
 * DrawImage flag and then its image bounds check. Fills with non-solid brushes skip the filter
 * entirely.
 */
using System;
using System.Drawing;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix;

namespace DradeZa.PDFGraphicsWin
{
	public class PDFGraphicsGDIBufferedExtended : PDFGraphicsGDIBuffered
	{
		/// <summary>
		/// Created once per graphics object in the constructor and never replaced, so settings made
		/// through Filter stay in force for the object's lifetime.
		/// </summary>
		private GraphicsSizeFilter m_oFilter;

		/// <summary>
		/// The base constructor runs first, and then the filter is built with a reference to this
		/// instance.
		/// </summary>
		public PDFGraphicsGDIBufferedExtended(IRenderSurface pBitmap, APDFGraphicsType pPDFGraphicType) : base(pBitmap, pPDFGraphicType)
		{
			this.m_oFilter = new GraphicsSizeFilter(this);
		}

		/// <summary>
		/// Returns the same filter instance that every draw and fill override consults, so callers
		/// can change its settings between calls.
		/// </summary>
		public GraphicsSizeFilter Filter
		{
			get
			{
				return this.m_oFilter;
			}
		}

		#region Draw Methods

		/// <summary>
		/// Forwards to the pen overload, which is virtual and resolves to this class, so the filter
		/// check runs there once with the stroke pen's colour.
		/// </summary>
		public override void DrawLine(BBPointF p1, BBPointF p2)
		{
			DrawLine(this.m_oStrokePen, p1, p2);
		}

		public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
		{
			// Only the two end points go to the filter, together with the pen colour; if it
			// rejects them, nothing is drawn.
			if (m_oFilter.CheckBounds(pen.Color, new BBPointF[] { p1, p2 }))
			{
				base.DrawLine(pen, p1, p2);
			}
		}

		public override void DrawLine(BBPoint p1, BBPoint p2)
		{
			DrawLine(this.m_oStrokePen, p1, p2);
		}

		public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
		{
			// The integer points are converted to BBPointF only for the check, and the base still
			// receives the original integer points.
			if (m_oFilter.CheckBounds(pen.Color, new BBPointF[] { (BBPointF)p1, (BBPointF)p2 }))
			{
				base.DrawLine(pen, p1, p2);
			}
		}

		public override void DrawLine(float x1, float y1, float x2, float y2)
		{
			DrawLine(this.m_oStrokePen, x1, y1, x2, y2);
		}

		public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
		{
			if (m_oFilter.CheckBounds(pen.Color, new BBPointF[] { new BBPointF(x1, y1), new BBPointF(x2, y2) }))
			{
				base.DrawLine(pen, x1, y1, x2, y2);
			}
		}

		public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			DrawBezier(this.m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
		}

		public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			// All four points, including both control points, are checked, because the curve lies
			// within the hull of its control points and the end points alone could miss part of
			// it.
			if (m_oFilter.CheckBounds(pen.Color, new BBPointF[] { new BBPointF(x1, y1), new BBPointF(cx1, cy1),
					new BBPointF(cx2, cy2), new BBPointF(x2, y2) }))
			{
					base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
			}
		}

		public override void DrawEllipse(BBRectangle rect)
		{
			DrawEllipse(this.m_oStrokePen, rect);
		}

		public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
		{
			// Ellipses and arcs are judged by their bounding rectangle, not by the curve itself.
			if (this.m_oFilter.CheckBounds(pen.Color, rect))
			{
				base.DrawEllipse(pen, rect);
			}
		}

		public override void DrawEllipse(BBRectangleF rect)
		{
			DrawEllipse(this.m_oStrokePen, rect);
		}

		public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
		{
			if (this.m_oFilter.CheckBounds(pen.Color, rect))
			{
				base.DrawEllipse(pen, rect);
			}
		}

		public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			DrawArc(this.m_oStrokePen, rect, pStartAngle, pSweepAngle);
		}

		public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			if (this.m_oFilter.CheckBounds(pen.Color, rect))
			{
				base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
			}
		}

		public override void DrawPath(IPDFGraphicsPath gp)
		{
			// With no pen given, the colour comes from the current stroke pen, but the base path
			// overload without a pen is called directly rather than the pen overload below.
			BBColor pColor = this.m_oStrokePen.Color;
			// The path's own bounding box is what the filter checks, so a long, thin path is
			// judged by that box.
			if (m_oFilter.CheckBounds(pColor, gp.GetBounds()))
			{
				base.DrawPath(gp);
			}
		}

		public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
		{
			if (m_oFilter.CheckBounds(pen.Color, gp.GetBounds()))
			{
				base.DrawPath(pen, gp);
			}
		}

		public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
		{
			// A transparent clear colour returns before the filter is asked, so the base clear is
			// never called for it.
			if (pClearColor == BBColor.Transparent)
			{
				return;
			}
			if (this.m_oFilter.CheckBounds(pClearColor, pRect))
			{
				base.ClearRectangle(pClearColor, pRect);
			}
		}

		public override void DrawRectangle(float x, float y, float width, float height)
		{
			DrawRectangle(this.m_oStrokePen, x, y, width, height);
		}

		public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
		{
			if (this.m_oFilter.CheckBounds(pen.Color, new BBRectangleF(x, y, width, height)))
			{
				base.DrawRectangle(pen, x, y, width, height);
			}
		}

		public override void DrawRectangle(BBRectangle pRect)
		{
			DrawRectangle(this.m_oStrokePen, pRect);
		}

		public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
		{
			if (this.m_oFilter.CheckBounds(pen.Color, pRect))
			{
				base.DrawRectangle(pen, pRect);
			}
		}

		public override void DrawRectangle(BBRectangleF pRect)
		{
			DrawRectangle(this.m_oStrokePen, pRect);
		}

		public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
		{
			if (this.m_oFilter.CheckBounds(pen.Color, pRect))
			{
				base.DrawRectangle(pen, pRect);
			}
		}

		public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DradeZa.PDFGraphics.DimParams pDimValue)
		{
			// Image calls have two gates: the filter's DrawImage flag turns off all image output,
			// and only then are the image's bounds checked.
			if (m_oFilter.DrawImage)
			{
				// The bitmap's DrawPoints array is cloned so that the filter gets its own array
				// rather than the one held by the bitmap, and the base call then reads the
				// bitmap's points itself.
				if (m_oFilter.CheckBoundsImage(((BBPointF[])pPDFBitmap.DrawPoints.Clone())))
				{
					base.DrawImageIndex(pPDFBitmap, pIndex, pDimValue);
				}
			}
		}

		public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage(((BBPointF[])pPDFBitmap.DrawPoints.Clone())))
				{
						base.DrawImageIndex(pPDFBitmap, pIndex);
				}
			}
		}

		public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null,
				CancellationToken? pCancel = null)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage(((BBPointF[])pPDFBitmap.DrawPoints.Clone())))
				{
					base.DrawImage(pPDFBitmap, pProgressUpdate, pCancel);
				}
			}
		}

		public override void DrawImage(IRenderableBitmap pPDFBitmap, DradeZa.PDFGraphics.DimParams pDimValue, Action pProgressUpdate = null, 
				CancellationToken? pCancel = null)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage(((BBPointF[])pPDFBitmap.DrawPoints.Clone())))
				{
					base.DrawImage(pPDFBitmap, pDimValue, pProgressUpdate, pCancel);
				}
			}
		}

		public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect,
				Action pProgressUpdate = null, CancellationToken? pCancel = null,
				PixelSnapMode pSnapMode = PixelSnapMode.Grow)
		{
			if (m_oFilter.DrawImage)
			{
				// When an explicit target rectangle is given, the filter checks that rectangle
				// instead of the bitmap's DrawPoints.
				if (m_oFilter.CheckBoundsImage(pDrawToRect))
				{
					base.DrawImage(pPDFBitmap, pDrawToRect, pProgressUpdate, pCancel, pSnapMode);
				}
			}
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage(new BBRectangleF(x, y, width, height)))
				{
					base.DrawRenderSurface(pPDFBitmap, x, y, width, height);
				}
			}
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect,
				PixelSnapMode pSnapMode = PixelSnapMode.Grow)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage(pDrawToRect))
				{
					base.DrawRenderSurface(pPDFBitmap, pDrawToRect, pSnapMode);
				}
			}
		}

		public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
		{
			if (m_oFilter.DrawImage)
			{
				// An unscaled surface is checked as a rectangle built from the given point and the
				// surface's own Width and Height. For example, a 100 by 50 surface at (10, 20) is
				// checked as the rectangle (10, 20, 100, 50).
				if (m_oFilter.CheckBoundsImage(new BBRectangleF(point.X, point.Y, pPDFBmp.Width, pPDFBmp.Height)))
				{
					base.DrawRenderSurfaceUnscaled(pPDFBmp, point);
				}
			}
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
		{
			if (m_oFilter.DrawImage)
			{
				// The caller's destPoints array is cloned for the check, so the filter does not
				// receive the array that is passed on to the base call.
				if (m_oFilter.CheckBoundsImage(((BBPointF[])destPoints.Clone())))
				{
					base.DrawRenderSurface(pPDFBitmap, destPoints);
				}
			}
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect,
				BBRectangleF pSourceRect)
		{
			if (m_oFilter.DrawImage)
			{
				if (this.m_oFilter.CheckBoundsImage(pDestRect))
				{
					base.DrawRenderSurface(pPDFBitmap, pDestRect, pSourceRect);
				}
			}
		}

		public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
		{
			if (m_oFilter.DrawImage)
			{
				// The check uses the bitmap's DrawPoints; the point argument is passed only to the
				// base call.
				if (m_oFilter.CheckBoundsImage((BBPointF[])pPDFBmp.DrawPoints.Clone()))
				{
					base.DrawImageUnscaled(pPDFBmp, point);
				}
			}
		}

		public override void DrawMask(IRenderableBitmap pPDFBmp)
		{
			if (m_oFilter.DrawImage)
			{
				if (m_oFilter.CheckBoundsImage((BBPointF[])pPDFBmp.DrawPoints.Clone()))
				{
					base.DrawMask(pPDFBmp);
				}
			}
		}

		#endregion

		#region Fill Methods

		/// <summary>
		/// Fills the path with the Fill brush pre-set in the m_oFillBrush
		/// </summary>
		public override void FillPath(IPDFGraphicsPath p)
		{
			FillPath(this.m_oFillBrush, p);
		}

		/// <summary>
		/// Fills the path with the given brush and path. 
		/// </summary>
		public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
		{
			// Only solid brushes have a single colour to pass to the filter, so only they are
			// filtered. Gradient, pattern or other non-solid brushes fall through and are always
			// filled.
			if (brush.IsSolid)
			{
				BBColor pColor = brush.Color;
				if (m_oFilter.CheckBounds(pColor, p.GetBounds()))
				{
					base.FillPath(brush, p);
				}
				// This return is needed so that a solid fill the filter rejects does not reach the
				// unconditional base call below.
				return;
			}
			base.FillPath(brush, p);
		}

		public override void FillRectangle(float x, float y, float width, float height)
		{
			FillRectangle(this.m_oFillBrush, x, y, width, height);
		}

		public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
		{
			if (brush.IsSolid)
			{
				// The four loose float arguments are wrapped in a BBRectangleF so that the same
				// rectangle check as the other rectangle overloads applies.
				if (m_oFilter.CheckBounds(brush.Color, new BBRectangleF(x, y, width, height)))
				{
					base.FillRectangle(brush, x, y, width, height);
				}
				return;
			}
			base.FillRectangle(brush, x, y, width, height);
		}

		public override void FillRectangle(BBRectangleF pFillRectangle)
		{
			FillRectangle(this.m_oFillBrush, pFillRectangle);
		}

		public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
		{
			if (pBrush.IsSolid)
			{
				if (m_oFilter.CheckBounds(pBrush.Color, pFillRectangle))
				{
					base.FillRectangle(pBrush, pFillRectangle);
				}
				return;
			}
			base.FillRectangle(pBrush, pFillRectangle);
		}

		public override void FillEllipse(BBRectangle rect)
		{
			FillEllipse(this.m_oFillBrush, rect);
		}

		public override void FillEllipse(IPDFBrush b, BBRectangle rect)
		{
			if (b.IsSolid)
			{
				if (m_oFilter.CheckBounds(b.Color, rect))
				{
					base.FillEllipse(b, rect);
				}
				return;
			}
			// Non-solid brushes reach here with no bounds check at all.
			base.FillEllipse(b, rect);

		}

		public override void FillEllipse(BBRectangleF rect)
		{
			FillEllipse(this.m_oFillBrush, rect);
		}

		public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
		{
			if (b.IsSolid)
			{
				if (m_oFilter.CheckBounds(b.Color, rect))
				{
					base.FillEllipse(b, rect);
				}
				return;
			}
			base.FillEllipse(b, rect);

		}

		public override void FillRegion(Region pRegion)
		{
			FillRegion(this.m_oFillBrush, pRegion);
		}

		public override void FillRegion(IPDFBrush b, Region pRegion)
		{
			if (b.IsSolid)
			{
				// The region's bounds are measured against m_oBackgroundGraphics, converted with
				// ToBB, and checked with CheckBoundsTransformed rather than the CheckBounds used
				// by the other fills.
				if (m_oFilter.CheckBoundsTransformed(b.Color,  pRegion.GetBounds(m_oBackgroundGraphics).ToBB()))
				{
					base.FillRegion(b, pRegion);
				}
				return;
			}
			base.FillRegion(b, pRegion);
		}

		#endregion
	}
}
