/*
 * Wraps the Skia PDF renderer so that stroke, fill, clear and image calls are first put to a
 * GraphicsSizeFilter built with this renderer. Pen-less overloads take the current stroke pen or
 * fill brush and pass the call on to the pen overloads. There the filter gets the pen or brush
 * colour and the shape's points or bounding rectangle, and only a true answer forwards the call to
 * PDFGraphicsSkia. Fills with non-solid brushes skip the filter. Image, mask and surface draws
 * need both the filter's DrawImage flag and a true CheckBoundsImage for the image's destination.
 */
using System;
using System.Threading;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Formats.Vector;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFFileFormats.Catalog;
using DradeZa.PDFContentStreams.Marks;
using DradeZa.PDFContentStreams.Operators;
using DradeZa.PDFContentStreams;
using DradeZa.PDFFileFormats;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa;

namespace Mirilix.Core.PDFGraphicsSkia
{
	// Filtered renderer, that tracks vector lines drawn and only draws images if their occur within the estimate of a drawn vectors bounds.  
	public class PDFGraphicsSkiaSizeFiltered : PDFGraphicsSkia
	{
		/// <summary>
		/// Created once in the constructor and kept for the renderer's lifetime; every override
		/// below consults it, and the Filter property exposes it to callers.
		/// </summary>
		private GraphicsSizeFilter _filter;
		
		public PDFGraphicsSkiaSizeFiltered(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType)
			: base(bitmap, pPDFGraphicType) 
		{
			// The filter is handed this renderer only after the base constructor has run.
			this._filter = new GraphicsSizeFilter(this);
		}


		public GraphicsSizeFilter Filter { get { return this._filter; } }

		#region Drawing-Vectors
		public override void DrawLine(BBPointF p1, BBPointF p2)
		{
			// Pen-less overloads route through the pen overload so the bounds check runs once,
			// with the current stroke pen's colour.
			DrawLine(this.m_oCurrentGraphicsState.StrokePen, p1, p2);
		}
		public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
		{
			// Only the pen colour and the two end points go to the check; a false result drops the
			// line and nothing is drawn.
			if (this._filter.CheckBounds(pen.Color, p1, p2) == true)
				base.DrawLine(pen, p1, p2);
		}

		public override void DrawLine(BBPoint p1, BBPoint p2)
		{
			DrawLine(this.m_oCurrentGraphicsState.StrokePen, p1, p2);
		}
		public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
		{
			if (this._filter.CheckBounds(pen.Color, p1, p2) == true)
				base.DrawLine(pen, p1, p2);
		}

		public override void DrawLine(float x1, float y1, float x2, float y2)
		{
			DrawLine(this.m_oCurrentGraphicsState.StrokePen, x1, y1, x2, y2);
		}
		public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
		{
			// The raw coordinates are packed into points so that the same point-based check is
			// used as for the BBPointF overload.
			if (this._filter.CheckBounds(pen.Color, new BBPointF(x1, y1), new BBPointF(x2, y2)) == true)
				base.DrawLine(pen, x1, y1, x2, y2);
		}

		public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			DrawBezier(this.m_oCurrentGraphicsState.StrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
		}
		public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			// The check receives both control points as well as the end points, so all four are
			// tested, not just where the curve starts and ends.
			if (this._filter.CheckBounds(pen.Color, new BBPointF(x1, y1), new BBPointF(cx1, cy1), new BBPointF(cx2, cy2), new BBPointF(x2, y2)) == true)
				base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
		}

		public override void DrawEllipse(BBRectangle rect)
		{
			DrawEllipse(this.m_oCurrentGraphicsState.StrokePen, rect);
		}
		public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
		{
			// Ellipses are tested by their bounding rectangle, not by the curve itself.
			if (this._filter.CheckBounds(pen.Color, rect) == true)
				base.DrawEllipse(pen, rect);
		}

		public override void DrawEllipse(BBRectangleF rect)
		{
			DrawEllipse(this.m_oCurrentGraphicsState.StrokePen, rect);
		}
		public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
		{
			if (this._filter.CheckBounds(pen.Color, rect) == true)
				base.DrawEllipse(pen, rect);
		}


		public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			DrawArc(this.m_oCurrentGraphicsState.StrokePen, rect, pStartAngle, pSweepAngle);
		}
		public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			// An arc is tested with the rectangle of its whole ellipse; the start and sweep angles
			// play no part in the check.
			if (this._filter.CheckBounds(pen.Color, rect) == true)
				base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
		}

		public override void DrawPath(IPDFGraphicsPath gp)
		{
			// With no pen given, the current stroke pen's colour is used for the check, and the
			// call then goes to the pen-less base method.
			BBColor pen = this.m_oCurrentGraphicsState.StrokePen.Color;
			if (this._filter.CheckBounds(pen, gp.GetBounds()) == true)
				base.DrawPath(gp);
		}
		public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
		{
			// The path's bounds are computed only for the check; the path itself is passed to the
			// base unchanged.
			if (this._filter.CheckBounds(pen.Color, gp.GetBounds()) == true)
				base.DrawPath(pen, gp);
		}
		#endregion Drawing-Vectors

		public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
		{
			// A transparent clear returns at once, so the filter is never asked about it and
			// nothing is cleared.
			if (pClearColor == BBColor.Transparent)
				return;
			if (this._filter.CheckBounds(pClearColor, pRect) == true)
				base.ClearRectangle(pClearColor, pRect);
		}

		#region Drawing-Vectors
		public override void DrawRectangle(float x, float y, float width, float height)
		{
			DrawRectangle(this.m_oCurrentGraphicsState.StrokePen, x, y, width, height);
		}
		public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
		{
			// Width and height are turned into a rectangle at (x, y), so this overload is checked
			// the same way as the rectangle overloads.
			if (this._filter.CheckBounds(pen.Color, new BBRectangleF(x, y, width, height)) == true)
				base.DrawRectangle(pen, x, y, width, height);
		}

		public override void DrawRectangle(BBRectangle pRect)
		{
			DrawRectangle(m_oCurrentGraphicsState.StrokePen, pRect);
		}
		public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
		{
			if (this._filter.CheckBounds(pen.Color, pRect) == true)
				base.DrawRectangle(pen, pRect);
		}

		public override void DrawRectangle(BBRectangleF pRect)
		{
			DrawRectangle(m_oCurrentGraphicsState.StrokePen, pRect);
		}
		public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
		{
			if (this._filter.CheckBounds(pen.Color, pRect) == true)
				base.DrawRectangle(pen, pRect);
		}
		#endregion

		#region Draw-Images
		public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null)
		{
			// The && short-circuits, so with DrawImage false the bounds test never runs. The
			// filter gets a copy of the DrawPoints array, not the bitmap's own array.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBitmap.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawImage(pPDFBitmap, pProgressUpdate, pCancel);
		}
		public override void DrawImage(IRenderableBitmap pPDFBitmap, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null)
		{
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBitmap.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawImage(pPDFBitmap, pDimValue, pProgressUpdate, pCancel);
		}
		public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.CeilPixelBounds)
		{
			// This overload tests the caller's target rectangle rather than the bitmap's
			// DrawPoints.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pDrawToRect) == true))
				base.DrawImage(pPDFBitmap, pDrawToRect, pProgressUpdate, pCancel, pSnapMode);
		}
		public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, int pDimValue)
		{
			// Index draws are tested on the bitmap's DrawPoints; pIndex and pDimValue take no part
			// in the check.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBitmap.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawImageIndex(pPDFBitmap, pIndex, pDimValue);
		}
		public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
		{
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBitmap.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawImageIndex(pPDFBitmap, pIndex);
		}
		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
		{
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(new BBRectangleF(x, y, width, height)) == true))
				base.DrawRenderSurface(pPDFBitmap, x, y, width, height);
		}
		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
		{
			// The caller's destination points are copied before the check, so the array given to
			// the filter is not the one passed on to the base.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(destPoints.Clone() as BBPointF[]) == true))
				base.DrawRenderSurface(pPDFBitmap, destPoints);
		}
		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.CeilPixelBounds)
		{
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pDrawToRect) == true))
				base.DrawRenderSurface(pPDFBitmap, pDrawToRect, pSnapMode);
		}
		public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
		{
			// The surface's size, placed at the draw position in point, is tested.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(new BBRectangleF(new BBPointF(point.X, point.Y), pPDFBmp.Size)) == true))
				base.DrawRenderSurfaceUnscaled(pPDFBmp, point);
		}
		public override void DrawMask(IRenderableBitmap pPDFBmp)
		{
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBmp.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawMask(pPDFBmp);
		}
		public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
		{
			// The check uses the bitmap's DrawPoints; unlike DrawRenderSurfaceUnscaled, the point
			// argument is not part of it.
			if ((this._filter.DrawImage == true) && (this._filter.CheckBoundsImage(pPDFBmp.DrawPoints.Clone() as BBPointF[]) == true))
				base.DrawImageUnscaled(pPDFBmp, point);
		}
		#endregion

		public override void FillPath(IPDFGraphicsPath p)
		{
			// Pen-less fills take the m_oFillBrush field as their brush.
			FillPath(this.m_oFillBrush, p);
		}
		public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
		{
			// Only a solid brush supplies the single colour the filter needs; any other brush is
			// drawn with no check at all.
			if (brush.IsSolid == true)
			{
				BBColor pen = brush.Color;
				if (this._filter.CheckBounds(pen, p.GetBounds()) == true)
					base.FillPath(brush, p);
			}
			else
				base.FillPath(brush, p);
		}

		public override void FillRectangle(float x, float y, float width, float height)
		{
			FillRectangle(this.m_oFillBrush, x, y, width, height);
		}
		/// <summary>
		/// Same rule as FillPath: a solid brush is checked against the rectangle built from x, y,
		/// width and height, and any other brush is drawn straight away.
		/// </summary>
		public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
		{
			if (brush.IsSolid == true)
			{
				if (this._filter.CheckBounds(brush.Color, new BBRectangleF(x, y, width, height)) == true)
					base.FillRectangle(brush, x, y, width, height);
			}
			else
				base.FillRectangle(brush, x, y, width, height);
		}

		public override void FillRectangle(BBRectangleF pFillRectangle)
		{
			FillRectangle(this.m_oFillBrush, pFillRectangle);
		}
		public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
		{
			if (pBrush.IsSolid == true)
			{
				if (this._filter.CheckBounds(pBrush.Color, pFillRectangle) == true)
					base.FillRectangle(pBrush, pFillRectangle);
			}
			else
				base.FillRectangle(pBrush, pFillRectangle);
		}

		public override void FillEllipse(BBRectangle rect)
		{
			FillEllipse(this.m_oFillBrush, rect);
		}
		public override void FillEllipse(IPDFBrush b, BBRectangle rect)
		{
			if (b.IsSolid == true)
			{
				if (this._filter.CheckBounds(b.Color, rect) == true)
					base.FillEllipse(b, rect);
			}
			else
				base.FillEllipse(b, rect);
		}

		public override void FillEllipse(BBRectangleF rect)
		{
			FillEllipse(this.m_oFillBrush, rect);
		}
		/// <summary>
		/// Solid brushes are checked by colour and rectangle; other brushes fall through to the
		/// base fill.
		/// </summary>
		public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
		{
			if (b.IsSolid == true)
			{
				if (this._filter.CheckBounds(b.Color, rect) == true)
					base.FillEllipse(b, rect);
			}
			else
				base.FillEllipse(b, rect);
		}
	}
}
