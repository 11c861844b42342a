/*
 * A Skia graphics surface that drops drawing calls the attached GraphicsSizeFilter rejects. Each
 * override builds the shape's extent (points, a rectangle or a path's bounds) and passes it with
 * the stroke or fill color to the filter's CheckBounds; only a true result reaches the base
 * method, and a false one drops the call without raising an error. Overloads without a pen or
 * brush forward the current stroke pen or fill brush to their pen or brush variants, so each
 * signature's check lives in one place. Image and surface calls also need the filter's DrawImage
 * flag, while fills with non-solid brushes skip the filter.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphicsWin
{
    /// <summary>
    /// Every override leaves the drawing itself to the base class; it only decides whether the base
    /// method runs.
    /// </summary>
    public class PDFGraphicsSkiaSizeFiltered : PDFGraphicsSkia
    {
        #region Constructor

        /// <summary>
        /// Set once in the constructor and never reassigned here, so every override consults the
        /// same filter instance.
        /// </summary>
        private GraphicsSizeFilter _filter;
        public PDFGraphicsSkiaSizeFiltered(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType) : base(bitmap, pPDFGraphicType)
        {
            // The filter gets this instance, and that happens only after the base constructor has
            // run with the render surface and graphics type.
            _filter = new GraphicsSizeFilter(this);
        }

        /// <summary>
        /// Callers reach the filter's settings through this property, such as the DrawImage flag
        /// the image overrides test.
        /// </summary>
        public GraphicsSizeFilter Filter
        {
            get { return _filter; }
        }
        #endregion

        #region Overrides

        #region Lines
        /// <summary>
        /// Forwards with the current stroke pen, so the filter check in the pen overload also
        /// covers calls without a pen.
        /// </summary>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            DrawLine(m_oStrokePen, p1, p2);
        }

        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            // Only the pen's color goes to the filter, not its width, so two lines with the same
            // endpoints and color get the same verdict.
            if (_filter.CheckBounds(pen.Color, p1, p2))
            {
                base.DrawLine(pen, p1, p2);
            }
        }

        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            DrawLine(m_oStrokePen, p1, p2);
        }

        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (_filter.CheckBounds(pen.Color, p1, p2))
            {
                base.DrawLine(pen, p1, p2);
            }
        }
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            // The raw coordinates are packed into two points so this overload runs the same
            // two-point check as the point overloads.
            if (_filter.CheckBounds(pen.Color, new BBPointF(x1, y1), new BBPointF(x2, y2)))
            {
                base.DrawLine(pen, x1, y1, x2, y2);
            }
        }
        #endregion

        #region Beziers
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            // All four points are checked, including the two control points, so a curve whose
            // control points reach far past its visible stroke is judged by that wider extent.
            if (_filter.CheckBounds(pen.Color, new BBPointF(x1, y1), new BBPointF(cx1, cy1), new BBPointF(cx2, cy2), new BBPointF(x2, y2)))
            {
                base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2,y2);
            }
        }
        #endregion

        #region Ellipses
        public override void DrawEllipse(BBRectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            // An ellipse is judged by its bounding rectangle, the same check a rectangle of that
            // size gets.
            if (_filter.CheckBounds(pen.Color, rect))
            {
                base.DrawEllipse(pen, rect);
            }
        }

        public override void DrawEllipse(BBRectangleF rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (_filter.CheckBounds(pen.Color, rect))
            {
                base.DrawEllipse(pen, rect);
            }
        }
        #endregion

        #region Arcs
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }

        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // The check uses the whole ellipse rectangle and ignores the start and sweep angles,
            // so a 10-degree arc of a large ellipse passes or fails like the full ellipse.
            if (_filter.CheckBounds(pen.Color, rect))
            {
                base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
            }
        }
        #endregion

        #region Path
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            // This overload has no pen argument, so the color sent to the filter comes from the
            // current stroke pen.
            var color = m_oStrokePen.Color;
            // A path is judged by the rectangle GetBounds returns for it, not by its individual
            // segments.
            if (_filter.CheckBounds(color, gp.GetBounds()))
            {
                base.DrawPath(gp);
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (_filter.CheckBounds(pen.Color, gp.GetBounds()))
            {
                base.DrawPath(pen, gp);
            }
        }
        #endregion

        #region Rectangles

        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            // A transparent clear returns before the filter, so base.ClearRectangle is never
            // called for it and the area is left as it is.
            if (pClearColor == BBColor.Transparent) return;

            if (_filter.CheckBounds(pClearColor, pRect))
            {
                base.ClearRectangle(pClearColor, pRect);
            }
        }

        public override void DrawRectangle(float x, float y, float width, float height)
        {
            DrawRectangle(m_oStrokePen, x, y, width, height);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            // The four floats become one rectangle, so this overload shares the rectangle check
            // with the BBRectangleF overload.
            if (_filter.CheckBounds(pen.Color, new BBRectangleF(x, y, width, height)))
            {
                base.DrawRectangle(pen, x, y, width, height);
            }
        }

        public override void DrawRectangle(BBRectangle pRect)
        {
            DrawRectangle(m_oStrokePen, pRect);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (_filter.CheckBounds(pen.Color, pRect))
            {
                base.DrawRectangle(pen, pRect);
            }
        }

        public override void DrawRectangle(BBRectangleF pRect)
        {
            DrawRectangle(m_oStrokePen, pRect);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (_filter.CheckBounds(pen.Color, pRect))
            {
                base.DrawRectangle(pen, pRect);
            }
        }
        #endregion

        #region Images
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            // The && stops at a false DrawImage flag, so CheckBoundsImage is not called then. The
            // filter gets a copy of DrawPoints, a separate array from the one the base call draws
            // with.
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBitmap.DrawPoints.Clone()))
            {
                base.DrawImage(pPDFBitmap, pProgressUpdate, pCancel);
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, DradeZa.PDFGraphics.DimParams pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBitmap.DrawPoints.Clone()))
            {
                base.DrawImage(pPDFBitmap, pDimValue, pProgressUpdate, pCancel);
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            // This overload checks the destination rectangle it is given, not the bitmap's
            // DrawPoints.
            if (_filter.DrawImage && _filter.CheckBoundsImage(pDrawToRect))
            {
                base.DrawImage(pPDFBitmap, pDrawToRect, pProgressUpdate, pCancel, pSnapMode);
            }
        }

        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DradeZa.PDFGraphics.DimParams pDimValue)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBitmap.DrawPoints.Clone()))
            {
                base.DrawImageIndex(pPDFBitmap, pIndex, pDimValue);
            }
        }

        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBitmap.DrawPoints.Clone()))
            {
                base.DrawImageIndex(pPDFBitmap, pIndex);
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage(new BBRectangleF(x, y, width, height)))
            {
                base.DrawRenderSurface(pPDFBitmap, x, y, width, height);
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            // The copy goes to the filter, and the caller's own destPoints array is what the base
            // call receives.
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])destPoints.Clone()))
            {
                base.DrawRenderSurface(pPDFBitmap, destPoints);
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage(pDrawToRect))
            {
                base.DrawRenderSurface(pPDFBitmap, pDrawToRect, pSnapMode);
            }
        }

        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
        {
            // The check uses the surface size placed at the target point.
            if (_filter.DrawImage && _filter.CheckBoundsImage(new BBRectangleF(new BBPointF(point.X, point.Y), pPDFBmp.Size)))
            {
                base.DrawRenderSurfaceUnscaled(pPDFBmp, point);
            }
        }

        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBmp.DrawPoints.Clone()))
            {
                base.DrawMask(pPDFBmp);
            }
        }

        public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
        {
            // The bitmap's DrawPoints are checked here, not the point argument, unlike
            // DrawRenderSurfaceUnscaled, which builds its rectangle from the point.
            if (_filter.DrawImage && _filter.CheckBoundsImage((BBPointF[])pPDFBmp.DrawPoints.Clone()))
            {
                base.DrawImageUnscaled(pPDFBmp, point);
            }
        }
        #endregion
        #region Fills
        public override void FillPath(IPDFGraphicsPath p)
        {
            // Forwards with the current fill brush, so the solid-brush test below also applies to
            // calls without a brush.
            FillPath(m_oFillBrush, p);
        }

        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
        {
            //short circuit if we dont need to check, or if brush is not a solid brush
            if(brush.IsSolid)
            {
                // Only a solid brush supplies the single color the filter needs.
                var color = brush.Color;
                // A filled path is judged by its GetBounds rectangle, like a stroked path.
                if (_filter.CheckBounds(color, p.GetBounds()))
                {
                    base.FillPath(brush, p);
                }
            }
            else
            {
                // A non-solid brush never reaches the filter, so this fill always draws whatever
                // size it is.
                base.FillPath(brush, p);
            }
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, x, y, width, height);
        }

        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
        {
            //short circuit if we dont need to check, or if brush is not a solid brush
            if (brush.IsSolid)
            {
                // The rectangle built from x, y, width and height is the same one the base fill
                // receives.
                if (_filter.CheckBounds(brush.Color, new BBRectangleF(x, y, width, height)))
                {
                    base.FillRectangle(brush, x, y, width, height);
                }
            }
            else
            {
                // As with paths, a non-solid brush draws with no bounds check.
                base.FillRectangle(brush, x, y, width, height);
            }
        }

        public override void FillRectangle(BBRectangleF pFillRectangle)
        {
            FillRectangle(m_oFillBrush, pFillRectangle);
        }

        public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
        {
            //short circuit if we dont need to check, or if brush is not a solid brush
            if (pBrush.IsSolid)
            {
                // A solid brush's color and the fill rectangle go to the filter together, and only
                // a true result fills.
                if (_filter.CheckBounds(pBrush.Color, pFillRectangle))
                {
                    base.FillRectangle(pBrush, pFillRectangle);
                }
            }
            else
            {
                base.FillRectangle(pBrush, pFillRectangle);
            }
        }

        public override void FillEllipse(BBRectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        /// <summary>
        /// The integer rectangle goes straight to CheckBounds, as in the integer DrawEllipse
        /// overload.
        /// </summary>
        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            //short circuit if we dont need to check, or if brush is not a solid brush
            if (b.IsSolid)
            {
                if (_filter.CheckBounds(b.Color, rect))
                {
                    base.FillEllipse(b, rect);
                }
            }
            else
            {
                // A non-solid brush fills the ellipse without consulting the filter.
                base.FillEllipse(b, rect);
            }
        }

        public override void FillEllipse(BBRectangleF rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            //short circuit if we dont need to check, or if brush is not a solid brush
            if (b.IsSolid)
            {
                // The float rectangle overload follows the same rule: a solid brush is filtered
                // and any other brush draws directly.
                if (_filter.CheckBounds(b.Color, rect))
                {
                    base.FillEllipse(b, rect);
                }
            }
            else
            {
                base.FillEllipse(b, rect);
            }
        }
        #endregion
        #endregion
    }
}
