using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix;

namespace DradeZa.Util
{
    public static class WinGraphicUtil
    {
        public static readonly Color BLUE_COLOR = Color.FromArgb(0, 131, 219);

        public static readonly Color FORE_COLOR = Color.Black;

        public static readonly Color CONTROL_DARK_DARK_DARK_COLOR = Color.FromArgb(34, 34, 34);

        /// <summary>
        /// This method takes the given points and a border width to create a
        /// selectable rectangle. This selectable region is big enough to be
        /// touched and dragged without the need to hit the middle of the 
        /// line. This is useful for logs and long thin annotations.
        /// 
        /// --NOTE--
        /// The radius of the region is adjusted based on the current scaling,
        /// with the scale capped at 10.0.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="pBorderWidth"></param>
        /// <param name="pScale"></param>
        /// <returns></returns>
        public static Region GetSelectableRegionFromLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale)
        {
            // Region copies the path geometry, so the path is disposed here. The caller owns the
            // returned region and must dispose it.
            using (GraphicsPath path = GetSelectablePathFromLine(p1, p2, pBorderWidth, pScale))
                return new Region(path);
        }

        // the outline of the selectable rectangle itself (the newer hit tester unions paths); the caller disposes it
        public static GraphicsPath GetSelectablePathFromLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale)
        {
            // use trigonometry to determine top, bottom, left, and right points
            // to outline rectangle.
            float deltaX = p2.X - p1.X;
            float deltaY = p2.Y - p1.Y;
            // When p1 equals p2 the distance is zero, so the line is treated as horizontal to keep
            // the region outline free of NaN coordinates.
            float distance = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            float sineTheta = distance > 0f ? deltaY / distance : 0f;
            float cosineTheta = distance > 0f ? deltaX / distance : 1f;

            // Capping the scale at 10 keeps the hit radius from shrinking below a tenth of
            // SELECTABLE_REGION_RADIUS when zoomed far in. A scale of zero or below gives an
            // infinite or negative radius.
            float maximumScale = Math.Min(pScale, 10f);
            // Dividing by the scale keeps the hit area a steady size on screen. For example, at
            // scale 2 the radius is half of SELECTABLE_REGION_RADIUS in page units, and at scale
            // 20 it is capped to a tenth.
            float adjustedRadius = GraphicUtil.SELECTABLE_REGION_RADIUS * (1.0f / maximumScale);

            // invert delta y for setting top and bottom to 
            // allow for use of additive properties to determine
            // corner points for rectangle
            float f1 = (adjustedRadius + pBorderWidth / 2) * sineTheta;
            float f2 = (adjustedRadius + pBorderWidth / 2) * cosineTheta;

            // create path
            GraphicsPath path = new GraphicsPath();
            // The four edges go around the rectangle in order so that they form one closed
            // outline. The region is filled from this outline.
            path.AddLine(p1.X + f1, p1.Y - f2, p2.X + f1, p2.Y - f2);
            path.AddLine(p2.X + f1, p2.Y - f2, p2.X - f1, p2.Y + f2);
            path.AddLine(p2.X - f1, p2.Y + f2, p1.X - f1, p1.Y + f2);
            path.AddLine(p1.X - f1, p1.Y + f2, p1.X + f1, p1.Y - f2);

            return path;
        }

        /// <summary>
        /// This method takes the given points and a border width to create a
        /// selectable rectangle. This selectable region is big enough to be
        /// touched and dragged without the need to hit the middle of the 
        /// line. This is useful for logs and long thin annotations.
        /// 
        /// --NOTE--
        /// The radius of the region is adjusted based on the current scaling,
        /// with the scale capped at 10.0.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="pBorderWidthA"></param>
        /// <param name="pBorderWidthB"></param>
        /// <param name="pScale"></param>
        /// <returns></returns>
        public static Region GetSelectableRegionFromLine(BBPointF p1, BBPointF p2, float pBorderWidthA, float pBorderWidthB, float pScale)
        {
            using (GraphicsPath path = GetSelectablePathFromLine(p1, p2, pBorderWidthA, pBorderWidthB, pScale))
                return new Region(path);
        }

        // the outline of the lopsided selectable rectangle itself; the caller disposes it
        public static GraphicsPath GetSelectablePathFromLine(BBPointF p1, BBPointF p2, float pBorderWidthA, float pBorderWidthB, float pScale)
        {
            // use trigonometry to determine top, bottom, left, and right points
            // to outline rectangle.
            float deltaX = p2.X - p1.X;
            float deltaY = p2.Y - p1.Y;
            float distance = (float)Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            float sineTheta = distance > 0f ? deltaY / distance : 0f;
            float cosineTheta = distance > 0f ? deltaX / distance : 1f;

            float maximumScale = Math.Min(pScale, 10f);
            float adjustedRadius = GraphicUtil.SELECTABLE_REGION_RADIUS * (1.0f / maximumScale);

            // Unlike the single-width overload, each border width here is added whole rather than
            // halved. Width A offsets the side along (sin, -cos) and width B offsets the opposite
            // side, which allows the region to be lopsided.
            float f1 = (adjustedRadius + pBorderWidthA) * sineTheta;
            float f2 = (adjustedRadius + pBorderWidthA) * cosineTheta;
            float f3 = (adjustedRadius + pBorderWidthB) * sineTheta;
            float f4 = (adjustedRadius + pBorderWidthB) * cosineTheta;

            GraphicsPath path = new GraphicsPath();
            path.AddLine(p1.X + f1, p1.Y - f2, p2.X + f1, p2.Y - f2);
            path.AddLine(p2.X + f1, p2.Y - f2, p2.X - f3, p2.Y + f4);
            path.AddLine(p2.X - f3, p2.Y + f4, p1.X - f3, p1.Y + f4);
            path.AddLine(p1.X - f3, p1.Y + f4, p1.X + f1, p1.Y - f2);

            return path;
        }

        #region -- Graphic Path Utils --

        /// <summary>
        /// Builds a rectangle path with rounded corners.
        /// </summary>
        /// <param name="pRectangle"></param>
        /// <param name="pRadius"></param>
        /// <returns></returns>
        public static GraphicsPath BuildRoundedRectangle(BBRectangleF pRectangle, float pRadius)
        {
            float l = pRectangle.X;
            float t = pRectangle.Y;
            float w = pRectangle.Width;
            float h = pRectangle.Height;
            var path = new GraphicsPath();
            // This edge stops at w - 2r rather than w - r, so a straight segment joins it to the
            // arc start. The path is never explicitly closed, and GDI+ connects the last arc back
            // to the first line only when the path is filled.
            path.AddLine(l + pRadius, t, l + w - (pRadius * 2), t); // Line
            path.AddArc(l + w - (pRadius * 2), t, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(l + w, t + pRadius, l + w, t + h - (pRadius * 2)); // Line
            // Each arc's bounding box is 2r square and sits in its own corner. The sweep angles
            // run clockwise from 270 (top) around to 180 (left).
            path.AddArc(l + w - (pRadius * 2), t + h - (pRadius * 2), pRadius * 2, pRadius * 2, 0, 90); // Corner
            path.AddLine(l + w - (pRadius * 2), t + h, l + pRadius, t + h); // Line
            path.AddArc(l, t + h - (pRadius * 2), pRadius * 2, pRadius * 2, 90, 90); // Corner
            path.AddLine(l, t + h - (pRadius * 2), l, t + pRadius); // Line
            path.AddArc(l, t, pRadius * 2, pRadius * 2, 180, 90); // Corner
            return path;
        }

        /// <summary>
        /// Creates rounded flag rectangles from a bb rectangle. The following example produces a flag: 
        /// 
        ///  1                X
        ///                  
        ///  
        ///  
        ///  X  2                       3
        /// 
        ///                          X
        ///                    X
        ///              4 X
        ///  
        /// 1 is the x, y coordinates of the given rectangle.
        /// 2 is the point (x, h / 2 + y)
        /// 3 is the point (x + w, h + y)
        /// 4 is the point (x + (w - r), h + y)
        /// </summary>
        /// <param name="pRectangle"></param>
        /// <param name="pRadius"></param>
        /// <returns></returns>
        public static GraphicsPath BuildRoundedFlag(BBRectangleF pRectangle, float pRadius)
        {
            float left = pRectangle.X;
            float top = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;
            // The point's depth equals half the height, so the two slanted edges meet at 45
            // degrees. For example, with a height of 20 the tip reaches 10 units in from the left
            // edge.
            float tip = height / 2;

            var path = new GraphicsPath();
            path.AddLine(left, top + tip, left + tip, top); // Line
            path.AddLine(left + tip, top, left + width - (pRadius * 2), top); // Line
            path.AddArc(left + width - (pRadius * 2), top, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(left + width, top + pRadius, left + width, top + height - (pRadius * 2)); // Line
            path.AddArc(left + width - (pRadius * 2), top + height - (pRadius * 2), pRadius * 2, pRadius * 2, 0, 90); // Corner
            // Only the right side has rounded corners. The left end is the pointed tip, which
            // CloseFigure joins back to the start point.
            path.AddLine(left + width - (pRadius * 2), top + height, left + tip, top + height); // Line
            path.AddLine(left + tip, top + height, left, top + tip); // Line
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Tab with rounded top corners
        /// </summary>
        /// <param name="pRectangle"></param>
        /// <param name="pRadius"></param>
        /// <returns></returns>
        public static GraphicsPath BuildRoundedTab(BBRectangleF pRectangle, float pRadius)
        {
            float left = pRectangle.X;
            float top = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            var path = new GraphicsPath();
            path.AddLine(left + pRadius, top, left + width - (pRadius * 2), top); // Line
            path.AddArc(left + width - (pRadius * 2), top, pRadius * 2, pRadius * 2, 270, 90); // Corner
            // Only the top corners are rounded. The right, bottom and left edges run straight down
            // to the full height.
            path.AddLine(left + width, top + pRadius, left + width, top + height); // Line
            path.AddLine(left + width, top + height, left, top + height); // Line
            path.AddLine(left, top + height, left, top + pRadius); // Line
            path.AddArc(left, top, pRadius * 2, pRadius * 2, 180, 90); // Corner
            return path;
        }

        /// <summary>
        /// This tab has both left corners rounded and square corners on the right, so it suits a
        /// tab attached at its right side.
        /// </summary>
        public static GraphicsPath BuildRoundedTabVertical(BBRectangleF pRectangle, float pRadius)
        {
            float left = pRectangle.X;
            float top = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            var path = new GraphicsPath();
            path.AddLine(left + pRadius, top, left + width, top); // Line
            path.AddLine(left + width, top, left + width, top + height); // Line
            path.AddLine(left + width, top + height, left + pRadius, top + height); // Line
            path.AddArc(left, top + height - (pRadius * 2), pRadius * 2, pRadius * 2, 90, 90); // Corner
            path.AddLine(left, top + height - pRadius, left, top + pRadius); // Line
            path.AddArc(left, top, pRadius * 2, pRadius * 2, 180, 90); // Corner
            return path;
        }

        /// <summary>
        /// This tab has both right corners rounded and square corners on the left, so it suits a
        /// tab attached at its left side.
        /// </summary>
        public static GraphicsPath BuildRoundedTabVerticalRight(BBRectangleF pRectangle, float pRadius)
        {
            float left = pRectangle.X;
            float top = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            var path = new GraphicsPath();
            path.AddLine(left, top, left + width - (pRadius * 2), top); // Line
            path.AddArc(left + width - (pRadius * 2), top, pRadius * 2, pRadius * 2, 270, 90); // Corner
            path.AddLine(left + width, top + pRadius, left + width, top + height - (pRadius * 2)); // Line
            path.AddArc(left + width - (pRadius * 2), top + height - (pRadius * 2), pRadius * 2, pRadius * 2, 0, 90); // Corner
            path.AddLine(left + width - (pRadius * 2), top + height, left, top + height); // Line
            path.AddLine(left, top + height, left, top); // Line
            return path;
        }

        public static GraphicsPath BuildLightning(this BBRectangleF pRectangle)
        {
            float left = pRectangle.X;
            float top = pRectangle.Y;
            float width = pRectangle.Width;
            float height = pRectangle.Height;

            var path = new GraphicsPath();
            // The six vertices are fractions of the bounding box, so the bolt scales with the
            // rectangle. It runs from the bottom-left corner up to the top-right corner.
            var points = new[] { 
            new PointF(left, top + height), 
            new PointF(left + (width * 0.4375f), top + (height * 0.5f)), 
            new PointF(left + (width * 0.25f), top + (height * 0.3125f)), 
            new PointF(left + width, top), 
            new PointF(left + (width * 0.5625f), top + (height * 0.4375f)), 
            new PointF(left + (width * 0.75f), top + (height * 0.625f)), 
        };
            path.AddLines(points);
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// This method takes a list of points and creates a smoothed line based on the polygon path the points produce.
        /// </summary>
        /// <param name="pPoints"></param>
        /// <returns></returns>
        public static GraphicsPath CreateCurvedPath(List<PolyPointItem> pPoints,
            HandlerPointFRetPointF pPointProcessor)
        {
            var path = new GraphicsPath();

            // validate point count
            if (pPoints.Count > 1)
            {
                // declare points needing to be drawn to 
                PolyPointItem point1 = pPoints[0];
                PolyPointItem point2;

                for (int i = 1; i < pPoints.Count; i++)
                {
                    // assign second point
                    point2 = pPoints[i];

                    // add point based on control point states
                    if (point1.HasControlPointNext && point2.HasControlPointPrev)
                    {
                        // Every point goes through pPointProcessor before conversion to GDI. As a
                        // result, the path is built in the processor's output space, not in page
                        // space.
                        path.AddBezier(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point1.ControlPointNext).ToGDI(),
                            pPointProcessor(point2.ControlPointPrev).ToGDI(),
                            pPointProcessor(point2.Point).ToGDI());
                    }
                    else if (!point1.HasControlPointNext && point2.HasControlPointPrev)
                    {
                        path.AddBezier(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point2.ControlPointPrev).ToGDI(),
                            pPointProcessor(point2.Point).ToGDI());
                    }
                    else if (point1.HasControlPointNext && !point2.HasControlPointPrev)
                    {
                        path.AddBezier(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point1.ControlPointNext).ToGDI(),
                            pPointProcessor(point2.Point).ToGDI(),
                            pPointProcessor(point2.Point).ToGDI());
                    }
                    else
                    {
                        path.AddLine(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point2.Point).ToGDI());
                    }

                    // move current anchor to new position
                    point1 = point2;
                }

                // add closing spline if first point has control point prev
                PolyPointItem first = pPoints[0];
                if (first.HasControlPointPrev)
                {
                    // handle point 1 control point logic
                    if (point1.HasControlPointNext)
                    {
                        path.AddBezier(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point1.ControlPointNext).ToGDI(),
                            pPointProcessor(first.ControlPointPrev).ToGDI(),
                            pPointProcessor(first.Point).ToGDI());
                    }
                    else
                    {
                        path.AddBezier(
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(point1.Point).ToGDI(),
                            pPointProcessor(first.ControlPointPrev).ToGDI(),
                            pPointProcessor(first.Point).ToGDI());
                    }
                }
                else if (point1.HasControlPointNext)
                {
                    // add final curve based on control points (if any)
                    path.AddBezier(
                        pPointProcessor(point1.Point).ToGDI(),
                        pPointProcessor(point1.ControlPointNext).ToGDI(),
                        pPointProcessor(first.Point).ToGDI(),
                        pPointProcessor(first.Point).ToGDI());
                }
            }

            return path;
        }
        #endregion

        public static PointF[] Convert(BBPointF[] bbPts)
        {
            var pts = new PointF[bbPts.Length];
            for (int i = 0; i < bbPts.Length; i++)
                pts[i] = new PointF(bbPts[i].X, bbPts[i].Y);
            return pts;
        }

        public static BBPointF[] Convert(PointF[] pts)
        {
            var bbPts = new BBPointF[pts.Length];
            for (int i = 0; i < pts.Length; i++)
                bbPts[i] = new BBPointF(pts[i].X, pts[i].Y);
            return bbPts;
        }
        public static BBRectangleF[] Convert(RectangleF[] rectangleF)
        {
            var bbRects = new BBRectangleF[rectangleF.Length];
            for (int i = 0; i < rectangleF.Length; i++)
                bbRects[i] = new BBRectangleF(rectangleF[i].X, rectangleF[i].Y,
                                              rectangleF[i].Width, rectangleF[i].Height);
            return bbRects;
        }

        public static PDFBitmap MoveToPDFBitmap(this Bitmap gdiBmp)
        {
            // The data is copied out before the source is disposed. The caller must not use gdiBmp
            // after this call.
            PDFBitmap toret = ToPDFBitmap(gdiBmp);

            gdiBmp.Dispose();

            return toret;
        }


        /// <summary>
        /// Converts the GDIBitmap to a PDFBitmap and moves the raw data over.
        /// </summary>
        /// <param name="gdiBmp"></param>
        /// <returns></returns>
        public static PDFBitmap ToPDFBitmap(this Bitmap gdiBmp)
        {
            return ToPDFBitmap(new PDFBitmapGDI(gdiBmp));
        }

        /// <summary>
        /// This overload disposes the wrapper that is passed in, not just a copy of it.
        /// </summary>
        public static PDFBitmap MoveToPDFBitmap(this PDFBitmapGDI gdiBmp)
        {
            PDFBitmap toret = ToPDFBitmap(gdiBmp);
            gdiBmp.Dispose();
            return toret;
        }

        public static PDFBitmap ToPDFBitmap(this PDFBitmapGDI gdiBmp)
        {
            // The pixel bytes are taken while the bits are locked, then the bits are unlocked at
            // once.
            byte[] raw = gdiBmp.LockBitsByteArr();
            gdiBmp.UnlockBitsByteArr();
            // The palette is carried across as an int array so that indexed pixel formats keep
            // their colours.
            int[] colorPalette = PDFBitmapGDI.PaletteToIntArray(gdiBmp.Bitmap.Palette);
            return new PDFBitmap(gdiBmp.Width, gdiBmp.Height, gdiBmp.PDFPixelFormat, colorPalette, raw);
        }

        /// <summary>
        /// Converts the GDIBitmap to a Multi-API supported 
        /// </summary>
        /// <param name="gdiBmp"></param>
        /// <param name="factory"></param>
        /// <returns></returns>
        public static IRenderableBitmap ToRenderableBitmap(this Bitmap gdiBmp, IPDFGraphicsFactory factory)
        {
            var pdfBitmap = ToPDFBitmap(gdiBmp);
            return factory.CreateRenderableBitmap(pdfBitmap);
        }

        public static IPDFGraphicsPath ToPDFPath(this GraphicsPath gp, APDFGraphics pGraphics)
        {
            // PathPoints and PathData.Types come from the same path and line up by index. The type
            // bytes use the GDI+ point-type encoding.
            BBPointF[] points = gp.PathPoints.ToBB();
            byte[] pathTypes = gp.PathData.Types;
            var toret = pGraphics.CreateGraphicsPath(points, pathTypes);
            // All figures are closed on the result, even if the source path left some of them
            // open.
            toret.CloseAllFigures();
            return toret;
        }
    }
}
