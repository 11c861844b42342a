/*
 * Filters GDI drawing calls in two phases. After InitializeMeasureMode, which is the constructor's
 * starting state, each shape's transformed bounding box is tested against the bitmap rectangle,
 * and the colors and a tolerance-scaled largest side of in-bounds shapes are recorded, along with
 * whether any image lands on the bitmap. After InitializeDrawLimitMode is given those results,
 * shapes with an unrecorded color or a box side above that maximum are skipped, and images pass
 * only if the measurement found one. Line, curve, outline, clear and solid-fill calls go through
 * IsValidDrawing and most image calls through IsInBound, both of which first map points through
 * the background graphics transform. The DrawString overrides and non-solid fills are passed to
 * the base class unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DradeZa.PDFGraphics.DrawImage;

using DradeZa.PDFGraphics.DrawString;
using DradeZa.PDFGraphics.Text;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
    using PointF = System.Drawing.PointF;


    /// <summary>
    /// A GDIPDFGraphics that measures the drawing on a bitmap, or skips drawing that is exterior or neglectable.
    /// </summary>
    public class GDIPDFGraphicsBufferedExtended : GDIPDFGraphicsBuffered
    {
        /// <summary>
        /// True between InitializeMeasureMode and InitializeDrawLimitMode, and decides whether the
        /// checks record measurements or enforce them.
        /// </summary>
        private bool m_bMeasurementMode;
        /// <summary>
        /// In measurement mode it collects colors of accepted shapes; in limit mode it holds the
        /// allowed colors, and a null set turns the color check off.
        /// </summary>
        private HashSet<Color> m_oMeasureColorSet;
        private float m_fMeasureWidthMin;
        private float m_fMeasureHeightMin;
        private float m_fMeasureWidthMax;
        private float m_fMeasureHeightMax;
        /// <summary>
        /// In measurement mode it grows to the largest scaled width or height seen; in limit mode
        /// it is the ceiling that both sides of a box must not exceed.
        /// </summary>
        private float m_fMaxLength;
        /// <summary>
        /// In measurement mode it becomes true once any checked image box intersects the bitmap; in
        /// limit mode a false value makes IsInBound reject every image.
        /// </summary>
        protected bool m_bHasImage;
        /// <summary>
        /// The bitmap area, with its origin at the top-left, that transformed boxes are compared
        /// against.
        /// </summary>
        private RectangleF m_oImageRectangle;
        /// <summary>
        /// When false, every DrawImage and DrawImageUnscaled override skips drawing.
        /// </summary>
        protected bool m_bDrawImage = true;
        /// <summary>
        /// Starts in measurement mode with a tolerance ratio of 1.6 and with both bound checking
        /// and color collection turned on.
        /// </summary>
        public GDIPDFGraphicsBufferedExtended(Bitmap pBitmap, APDFGraphicsType pPDFGraphicType)
            : base(pBitmap, pPDFGraphicType)
        {
            ToleranceRatio = 1.6f;
            CheckBound = true;
            FilterColors = true;
            m_oImageRectangle = new RectangleF(Point.Empty, pBitmap.Size);
            InitializeMeasureMode();
        }

        #region Public methods

        /// <summary>
        /// Check m_MeasureMinSize to get an overall of drawing size
        /// </summary>
        public SizeF MeasureMinSize { get { return new SizeF(m_fMeasureWidthMin, m_fMeasureHeightMin); } }

        /// <summary>
        /// Check m_MeasureMaxSize to get an overall of drawing size
        /// </summary>
        public SizeF MeasureMaxSize { get { return new SizeF(m_fMeasureWidthMax, m_fMeasureHeightMax); } }

        /// <summary>
        /// Longest diagonal length of a rendered path in limited mode.
        /// </summary>
        public float MaxLength { get { return m_fMaxLength; } }

        /// <summary>
        /// Check if the page has image
        /// </summary>
        public bool HasImage { get { return m_bHasImage; } }

        /// <summary>
        /// Check m_oMeasureColorSet to get an overall of all used colors
        /// </summary>
        public HashSet<Color> MeasureColorSet { get { return m_oMeasureColorSet; } }

        /// <summary>
        /// By default, measure drawing size fit to the area defined in m_oImageRectangle. Set CheckBound to false to disable this behaviour.
        /// </summary>
        public bool CheckBound { get; set; }


        /// <summary>
        /// By default, all outter bound drawing are filtered in color measurement. Set FilterColors to false to disable this behaviour.
        /// </summary>
        public bool FilterColors { get; set; }


        /// <summary>
        /// A measured size smaller than max length by this ratio will be allowed in drawing limitation.
        /// </summary>
        public float ToleranceRatio { get; set; }


        /// <summary>
        /// Initialize measurement with the first drawing on graphics
        /// </summary>
        public void InitializeMeasureMode()
        {
            // Minimums start at float.MaxValue and maximums at 0; MeasureMinSize and
            // MeasureMaxSize return these fields as they stand.
            m_fMeasureWidthMin = float.MaxValue;
            m_fMeasureHeightMin = float.MaxValue;
            m_fMeasureWidthMax = 0;
            m_fMeasureHeightMax = 0;

            m_fMaxLength = 0.0f;
            m_bHasImage = false;
            // A new set is allocated so that colors from an earlier measurement do not carry over.
            m_oMeasureColorSet = new HashSet<Color>();
            m_bMeasurementMode = true;
        }

        /// <summary>
        /// Initialize drawing limitation with the results of a measurement
        /// </summary>
        public void InitializeDrawLimitMode(float fMaxLength, HashSet<Color> pLimitColorSet, bool hasImage)
        {
            // The set is stored by reference, so later changes the caller makes to it change which
            // colors pass.
            m_fMaxLength = fMaxLength;
            m_bHasImage = hasImage;
            m_oMeasureColorSet = pLimitColorSet;
            m_bMeasurementMode = false;
        }

        #endregion

        #region Specialization to prevent drawing that is exterior or neglectable

        /// <summary>
        /// Transforms the points in place and takes their bounding box; in limit mode without a
        /// measured image it returns false at once, and otherwise IsIntersectingImage decides,
        /// which in limit mode always says true. Callers pass clones or fresh params arrays because
        /// of the in-place change.
        /// </summary>
        private bool IsInBound(params PointF[] pDrawPoints)
        {
            if (!m_bMeasurementMode && !m_bHasImage) return false;
            using (var oTransform = m_oBackgroundGraphics.Transform)
                oTransform.TransformPoints(pDrawPoints);
            var inBounds = IsIntersectingImage(GraphicUtil.FindBoundingBoxPoints(pDrawPoints));
            if (m_bMeasurementMode) m_bHasImage |= inBounds;
            return inBounds;
        }
        /// <summary>
        /// Converts the rectangle to a point array and then follows the same steps as the point
        /// overload.
        /// </summary>
        private bool IsInBound(RectangleF pRect)
        {
            if (!m_bMeasurementMode && !m_bHasImage) return false;
            PointF[] oDrawPoints = PDFTypes.Extended.PDFRectangle.RectangleFToPointFArray(pRect);
            using (var oTransform = m_oBackgroundGraphics.Transform)
                oTransform.TransformPoints(oDrawPoints);
            var inBounds = IsIntersectingImage(GraphicUtil.FindBoundingBoxPoints(oDrawPoints));
            if (m_bMeasurementMode) m_bHasImage |= inBounds;
            return inBounds;
        }
        /// <summary>
        /// Limit mode always counts as intersecting, so there the only gate on images is
        /// m_bHasImage.
        /// </summary>
        private bool IsIntersectingImage(RectangleF pDrawRect)
        {
            return !m_bMeasurementMode || m_oImageRectangle.IntersectsWith(pDrawRect);
        }

        /// <summary>
        /// In limit mode a color outside a non-null set is rejected before any transform work;
        /// otherwise the transformed bounding box is judged by IsValidBoundingBox. The array is
        /// modified in place.
        /// </summary>
        private bool IsValidDrawing(Color pColor, params PointF[] pDrawPoints)
        {
            if (!m_bMeasurementMode && m_oMeasureColorSet != null &&
                !m_oMeasureColorSet.Contains(pColor)) return false;
            using (var oTransform = m_oBackgroundGraphics.Transform)
                oTransform.TransformPoints(pDrawPoints);
            return IsValidBoundingBox(pColor, GraphicUtil.FindBoundingBoxPoints(pDrawPoints));
        }

        private bool IsValidDrawing(Color pColor, RectangleF pRect)
        {
            if (!m_bMeasurementMode && m_oMeasureColorSet != null &&
                !m_oMeasureColorSet.Contains(pColor)) return false;
            PointF[] oDrawPoints = PDFTypes.Extended.PDFRectangle.RectangleFToPointFArray(pRect);
            using (var oTransform = m_oBackgroundGraphics.Transform)
                oTransform.TransformPoints(oDrawPoints);
            return IsValidBoundingBox(pColor, GraphicUtil.FindBoundingBoxPoints(oDrawPoints));
        }

        /// <summary>
        /// In measurement mode it records data and returns whether the box touches the bitmap at
        /// all; in limit mode it returns true only for an allowed color and a box no wider or
        /// taller than m_fMaxLength.
        /// </summary>
        private bool IsValidBoundingBox(Color pColor, RectangleF pDrawRect)
        {
            if (m_bMeasurementMode)
            {
                // With CheckBound on, only boxes wholly inside the bitmap feed the measurements;
                // with it off, every box does.
                bool isInside = m_oImageRectangle.Contains(pDrawRect) || !CheckBound;
                if (isInside)
                {
                    // A color is recorded only when FilterColors is on; with CheckBound off, the
                    // box must also truly overlap the bitmap, because RectangleF.IntersectsWith is
                    // false for boxes that only touch.
                    if (!m_oMeasureColorSet.Contains(pColor) && FilterColors)
                        if (CheckBound || m_oImageRectangle.IntersectsWith(pDrawRect))//avoid mere common edge
                            m_oMeasureColorSet.Add(pColor);
                    // Without CheckBound the ceiling becomes float.MaxValue, so a later limit pass
                    // drops no shape for its size.
                    if (CheckBound)
                    {
                        // The larger scaled side sets the ceiling: a 100 by 40 box with ratio 1.6
                        // raises m_fMaxLength to 160 unless it is already larger, and the limit
                        // pass then accepts boxes up to 160 on each side.
                        if (m_fMaxLength < pDrawRect.Width * ToleranceRatio)
                            m_fMaxLength = (float)(pDrawRect.Width * ToleranceRatio);
                        if (m_fMaxLength < pDrawRect.Height * ToleranceRatio)
                            m_fMaxLength = (float)(pDrawRect.Height * ToleranceRatio);
                    }
                    else
                        m_fMaxLength = float.MaxValue;
                }
                // In measurement mode, drawing goes ahead for any box that overlaps the bitmap,
                // even one that was not counted because it sticks out.
                return m_oImageRectangle.IntersectsWith(pDrawRect);
            }
            // A null set lets every color through.
            if (m_oMeasureColorSet != null && !m_oMeasureColorSet.Contains(pColor)) return false;
            // Both sides are compared inclusively against the same ceiling.
            return pDrawRect.Width <= m_fMaxLength && pDrawRect.Height <= m_fMaxLength;
        }

        /// <summary>
        /// From here on, each override forwards to the base only when its check passes; the params
        /// arrays are built fresh, so the in-place transform does not touch caller data.
        /// </summary>
        public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            PointF p1 = new PointF(x1, y1),
                p2 = new PointF(x2, y2);
            if (IsValidDrawing(pen.Color, p1, p2))
                base.DrawLine(pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// The control points are included, so the box can be larger than the drawn curve.
        /// </summary>
        public override void DrawBezier(Pen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            PointF p1 = new PointF(x1, y1),
                p2 = new PointF(cx1, cy1),
                p3 = new PointF(cx2, cy2),
                p4 = new PointF(x2, y2);
            if (IsValidDrawing(pen.Color, p1, p2, p3, p4))
                base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        public override void DrawEllipse(Pen pen, Rectangle rect)
        {
            if (IsValidDrawing(pen.Color, rect))
                base.DrawEllipse(pen, rect);
        }

        public override void DrawEllipse(Pen pen, RectangleF rect)
        {
            if (IsValidDrawing(pen.Color, rect))
                base.DrawEllipse(pen, rect);
        }

        public override void DrawArc(Pen pen, RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (IsValidDrawing(pen.Color, rect))
                base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
        }

        public override void DrawPath(Pen pen, System.Drawing.Drawing2D.GraphicsPath gp)
        {
            // The path bounds are taken before the transform and are then transformed like any
            // other rectangle.
            if (IsValidDrawing(pen.Color, gp.GetBounds()))
                base.DrawPath(pen, gp);
        }

        /// <summary>
        /// The clear color takes part in the color checks in the same way as a pen color.
        /// </summary>
        public override void ClearRectangle(Color pClearColor, RectangleF pRect)
        {
            if (IsValidDrawing(pClearColor, pRect))
                base.ClearRectangle(pClearColor, pRect);

        }

        public override void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            if (IsValidDrawing(pen.Color, new RectangleF(x, y, width, height)))
                base.DrawRectangle(pen, x, y, width, height);
        }

        public override void DrawRectangle(Pen pen, Rectangle pRect)
        {
            if (IsValidDrawing(pen.Color, pRect))
                base.DrawRectangle(pen, pRect);
        }

        public override void DrawRectangle(Pen pen, RectangleF pRect)
        {
            if (IsValidDrawing(pen.Color, pRect))
                base.DrawRectangle(pen, pRect);
        }

        /// <summary>
        /// Text is neither filtered nor measured, and both overloads forward directly.
        /// </summary>
        public override void DrawString(string text, Font font, Brush brush, float x, float y)
        {
            base.DrawString(text, font, brush, x, y);
        }

        public override void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat pStringFormat)
        {
            base.DrawString(text, font, brush, rect, pStringFormat);
        }

        /// <summary>
        /// The draw points are cloned because IsInBound transforms its array in place, while the
        /// image object keeps using its own points.
        /// </summary>
        public override void DrawImage(ADrawImage pDrawImage)
        {
            if (m_bDrawImage && IsInBound((PointF[])pDrawImage.DrawPoints.Clone()))
                base.DrawImage(pDrawImage);
        }

        public override void DrawImage(ADrawImage pDrawImage, System.Drawing.Imaging.ImageAttributes ia, int pDimValue)
        {
            if (m_bDrawImage && IsInBound((PointF[])pDrawImage.DrawPoints.Clone()))
                base.DrawImage(pDrawImage, ia, pDimValue);
        }

        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect)
        {
            if (m_bDrawImage && IsInBound((PointF[])pDrawImage.DrawPoints.Clone()))
                base.DrawImage(pDrawImage, pDrawToRect);
        }

        public override void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (m_bDrawImage && IsInBound(new RectangleF(x, y, width, height)))
                base.DrawImage(image, x, y, width, height);
        }

        /// <summary>
        /// Cloning keeps the caller's destPoints untransformed for the base call.
        /// </summary>
        public override void DrawImage(Image image, PointF[] destPoints)
        {
            if (m_bDrawImage && IsInBound((PointF[])destPoints.Clone()))
                base.DrawImage(image, destPoints);
        }

        public override void DrawImage(Image image, Rectangle rect, float x, float y, float width, float height,
                                       GraphicsUnit gu, System.Drawing.Imaging.ImageAttributes ia)
        {
            if (m_bDrawImage && IsInBound(rect))
                base.DrawImage(image, rect, x, y, width, height, gu, ia);
        }

        public override void DrawImage(Image image, RectangleF rect, System.Drawing.Imaging.ImageAttributes ia)
        {
            if (m_bDrawImage && IsInBound(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height)))
                base.DrawImage(image, rect, ia);
        }

        public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point)
        {
            if (m_bDrawImage && IsInBound((PointF[])pDrawImage.DrawPoints.Clone()))
                base.DrawImageUnscaled(pDrawImage, point);
        }

        /// <summary>
        /// Only m_bDrawImage gates this overload; no bound check and no image flag apply.
        /// </summary>
        public override void DrawImageUnscaled(Image image, Point point)
        {
            if (m_bDrawImage)
                base.DrawImageUnscaled(image, point);
        }

        #endregion

        #region Filled shape

        /// <summary>
        /// Only a solid brush has a single color to check, so any other brush draws without being
        /// checked or measured.
        /// </summary>
        public override void FillPath(Brush brush, System.Drawing.Drawing2D.GraphicsPath p)
        {
            if (brush is SolidBrush)
            {
                Color color = (brush as SolidBrush).Color;
                if (IsValidDrawing(color, p.GetBounds()))
                    base.FillPath(brush, p);
            }
            else
                base.FillPath(brush, p);
        }

        public override void FillRectangle(Brush brush, float x, float y, float width, float height)
        {
            if (brush is SolidBrush)
            {
                if (IsValidDrawing((brush as SolidBrush).Color, new RectangleF(x, y, width, height)))
                    base.FillRectangle(brush, x, y, width, height);
            }
            else
                base.FillRectangle(brush, x, y, width, height);
        }

        public override void FillRectangle(Brush pBrush, RectangleF pFillRectangle)
        {
            if (pBrush is SolidBrush)
            {
                if (IsValidDrawing((pBrush as SolidBrush).Color, pFillRectangle))
                    base.FillRectangle(pBrush, pFillRectangle);
            }
            else
                base.FillRectangle(pBrush, pFillRectangle);
        }

        public override void FillEllipse(Brush b, Rectangle rect)
        {
            if (b is SolidBrush)
            {
                if (IsValidDrawing((b as SolidBrush).Color, rect))
                    base.FillEllipse(b, rect);
            }
            else
                base.FillEllipse(b, rect);
        }

        public override void FillEllipse(Brush b, RectangleF rect)
        {
            if (b is SolidBrush)
            {
                if (IsValidDrawing((b as SolidBrush).Color, rect))
                    base.FillEllipse(b, rect);
            }
            else
                base.FillEllipse(b, rect);
        }
        /// <summary>
        /// Skips the transform step used by the other overloads and passes the region bounds
        /// straight to IsValidBoundingBox, whose own color check covers limit mode.
        /// </summary>
        public override void FillRegion(Brush b, Region reg)
        {
            if (b is SolidBrush)
            {
                if (IsValidBoundingBox((b as SolidBrush).Color, reg.GetBounds(m_oBackgroundGraphics)))
                    base.FillRegion(b, reg);
            }
            else
                base.FillRegion(b, reg);
        }


        #endregion
    }

}
