/*
 * Filters and measures every vector and image draw call before it reaches the buffered GDI
 * renderer, working in two modes. In measure mode (the default after construction) each
 * solid-colour primitive's transformed bounding box is compared with the bitmap bounds: inside
 * primitives add their colour to a set and raise a largest-size limit, and images that touch the
 * bounds set a flag. In draw-limit mode, set by InitializeDrawLimitMode, a primitive is drawn only
 * if its colour is in the supplied set and its box fits the supplied length, and images are drawn
 * only when the flag is true. MaxLength, MeasureColorSet and HasImage have the same types as the
 * InitializeDrawLimitMode parameters, so a measure pass can feed a later draw-limit pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    /// <summary>
    /// Overrides the stroke, fill, clear and image calls so each one passes a mode-dependent check
    /// before calling the base implementation; text and non-solid brushes are passed through
    /// without any check.
    /// </summary>
    public class PDFGraphicsGDIBufferedExtended : PDFGraphicsGDIBuffered
    {
        /// <summary>
        /// A colour counts as white when each of its R, G and B channels is above this value, so
        /// 251 to 255 qualify and 250 does not.
        /// </summary>
        protected const byte WHITE_THRESHOLD = 250;
        /// <summary>
        /// True selects measure mode and false selects draw-limit mode; the constructor and
        /// InitializeMeasureMode set it to true.
        /// </summary>
        bool m_bMeassureMode = false;

        /// <summary>
        /// In measure mode this collects the colours found; in draw-limit mode it holds the
        /// caller's allowed colours, and null there turns the colour filter off.
        /// </summary>
        HashSet<BBColor> m_MeasuredColors = null;
        float m_fMinMeasureWidth = 0.0f;
        float m_fMinMeasureHeight = 0.0f;
        float m_fMaxMeasureWidth = 0.0f;
        float m_fMaxMeasureHeight = 0.0f;
        /// <summary>
        /// Holds the largest measured width or height multiplied by ToleranceRatio, or
        /// float.MaxValue when CheckBound is off; in draw-limit mode it is the largest width and
        /// height a primitive may have.
        /// </summary>
        float m_fBigRectMultiplier = 0.0f;

        /// <summary>
        /// Measurement: an image was drawn inside the bounds
        /// DrawLimit: true means one or more images were drawn
        /// </summary>
        protected bool m_bHasImage = false;
        /// <summary>
        /// When false, each DrawImage override and DrawImageUnscaled skips both the base call and
        /// the image check.
        /// </summary>
        protected bool m_bDrawImage = true;
        /// <summary>
        /// The bitmap area starting at the origin; measure mode tests transformed boxes against it
        /// for containment and intersection.
        /// </summary>
        private BBRectangleF boundryRect;
        private bool keepWhiteObjects;
        private bool checkBound;
        private bool filterColors;
        private float toleranceRatio;

        /// <summary>
        /// Sets the defaults, builds the bounds from the bitmap size, and starts in measure mode
        /// with fresh accumulators.
        /// </summary>
        public PDFGraphicsGDIBufferedExtended(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap pBitmap, APDFGraphicsType pPDFGraphicType) : base(pBitmap, pPDFGraphicType)
        {
            KeepWhiteObjects = false;
            ToleranceRatio = 1.6f;
            CheckBound = true;
            FilterColors = true;
            boundryRect = new BBRectangleF((BBPointF)BBPoint.Empty, (BBSizeF)pBitmap.Size);
            InitializeMeasureMode();
        }

        /// <summary>
        /// Returns fields that InitializeMeasureMode sets to float.MaxValue, so it reads back as
        /// float.MaxValue in both dimensions unless other code assigns them.
        /// </summary>
        public SizeF MeasureMinSize
        {
            get { return new SizeF(m_fMinMeasureWidth, m_fMinMeasureHeight); }
        }

        /// <summary>
        /// Returns fields that InitializeMeasureMode sets to zero.
        /// </summary>
        public SizeF MeasureMaxSize
        {
            get { return new SizeF(m_fMaxMeasureWidth, m_fMaxMeasureHeight); }
        }

        /// <summary>
        /// After a measure pass this is the measured size limit, the value meant for the fMaxLength
        /// parameter of InitializeDrawLimitMode.
        /// </summary>
        public float MaxLength
        {
            get { return this.m_fBigRectMultiplier; }
        }

        public bool HasImage
        {
            get { return this.m_bHasImage; }
        }

        /// <summary>
        /// Returns the live set, not a copy, so colours added during drawing appear in it at once.
        /// </summary>
        public HashSet<BBColor> MeasureColorSet
        {
            get { return this.m_MeasuredColors; }
        }

        /// <summary>
        /// When true, draw-limit mode draws near-white primitives whose colour is in the allowed
        /// set (or with no set), whatever their size.
        /// </summary>
        public bool KeepWhiteObjects
        {
            get
            {
                return this.keepWhiteObjects;
            }
            set
            {
                this.keepWhiteObjects = value;
            }
        }

        /// <summary>
        /// When true, measure mode counts only primitives that lie fully inside the bitmap and
        /// grows the size limit from them; when false, every primitive counts and the limit becomes
        /// float.MaxValue.
        /// </summary>
        public bool CheckBound
        {
            get
            {
                return this.checkBound;
            }
            set
            {
                this.checkBound = value;
            }
        }

        /// <summary>
        /// When false, measure mode adds no colours, so MeasureColorSet stays empty.
        /// </summary>
        public bool FilterColors
        {
            get
            {
                return this.filterColors;
            }
            set
            {
                this.filterColors = value;
            }
        }

        /// <summary>
        /// Scales measured sizes into the limit; with the default of 1.6, a box of 100 by 40 gives
        /// a limit of 160.
        /// </summary>
        public float ToleranceRatio
        {
            get
            {
                return this.toleranceRatio;
            }
            set
            {
                this.toleranceRatio = value;
            }
        }

        /// <summary>
        /// Min fields start at float.MaxValue and max fields at zero so that any real value would
        /// replace them, and the size limit starts at zero so the first counted primitive sets it.
        /// </summary>
        public void InitializeMeasureMode()
        {
            m_fMinMeasureHeight = float.MaxValue;
            m_fMinMeasureWidth = float.MaxValue;
            m_fMaxMeasureHeight = 0;
            m_fMaxMeasureWidth = 0;
            m_fBigRectMultiplier = 0;
            this.m_bHasImage = false;
            // A new set is created instead of clearing the old one, so a set handed to
            // InitializeDrawLimitMode earlier is left unchanged.
            this.m_MeasuredColors = new HashSet<BBColor>();
            this.m_bMeassureMode = true;
        }

        /// <summary>
        /// Switches to draw-limit mode and stores the set by reference, so later changes to it by
        /// the caller affect filtering.
        /// </summary>
        public void InitializeDrawLimitMode(
            float fMaxLength, HashSet<BBColor> pLimitColorSet, bool hasImage)
        {
            this.m_fBigRectMultiplier = fMaxLength;
            this.m_bHasImage = hasImage;
            this.m_MeasuredColors = pLimitColorSet;
            this.m_bMeassureMode = false;
        }

        #region For DrawImage
        /// <summary>
        /// Decides whether an image given by its corner points is drawn; in measure mode it also
        /// records whether any image touched the bitmap.
        /// </summary>
        bool ResetLimitImageAndCheckDrawZone(params BBPointF[] b)
        {
            // In draw-limit mode with the flag false, every image is rejected before the points
            // are transformed.
            if (!m_bMeassureMode && !m_bHasImage)
            {
                return false;
            }

            // The points are transformed into device space before the bounding box is taken, and
            // the array passed in is then read back, which is why callers pass a copy.
            Transform.TransformPoints(b);

            // In draw-limit mode CheckDrawZone always returns true, so once the flag is set every
            // image is drawn regardless of position.
            bool p = CheckDrawZone(GraphicUtil.FindBoundingBoxPoints(b));
            // In the measure pass the flag collects the result across all images and is never
            // cleared here. InitializeMeasureMode resets it at the start of the pass.
            if (m_bMeassureMode)
            {
                this.m_bHasImage |= p;
            }
            return p;
        }

        /// <summary>
        /// Same check as the point version, with the rectangle first turned into its corner points
        /// so rotated or skewed transforms give the right box.
        /// </summary>
        bool ResetLimitImageAndCheckDrawZone(BBRectangleF b)
        {
            if (!m_bMeassureMode && !m_bHasImage)
            {
                return false;
            }

            BBPointF[] bb = PDFRectangle.RectangleFToPointFArray(b);
            Transform.TransformPoints(bb);
            bool p = CheckDrawZone(GraphicUtil.FindBoundingBoxPoints(bb));
            if (m_bMeassureMode)
            {
                this.m_bHasImage |= p;
            }
            return p;
        }

        /// <summary>
        /// Outside measure mode every zone is accepted; in measure mode a partial overlap with the
        /// bitmap is enough.
        /// </summary>
        bool CheckDrawZone(BBRectangleF b)
        {
            return !this.m_bMeassureMode || this.boundryRect.IntersectsWith(b);
        }
        #endregion

        /// <summary>
        /// Screens a stroke or fill by colour and size, using the transformed bounding box of the
        /// given points.
        /// </summary>
        bool MeasureLimitDrawColorAndCheckDrawSize(BBColor b, params BBPointF[] c)
        {
            // In draw-limit mode a colour outside the allowed set is rejected before any
            // transforming; with a null set this step is skipped.
            if (!m_bMeassureMode
                && m_MeasuredColors != null
                && !m_MeasuredColors.Contains(b))
            {
                return false;
            }

            // The points are transformed in place; callers build these arrays for the call, so no
            // caller data is altered.
            Transform.TransformPoints(c);

            return CheckDrawColorAndSize(b, GraphicUtil.FindBoundingBoxPoints(c));
        }

        bool MeasureLimitDrawColorAndCheckDrawSize(BBColor b, BBRectangleF c)
        {
            if (!m_bMeassureMode
                && m_MeasuredColors != null
                && !m_MeasuredColors.Contains(b))
            {
                return false;
            }

            BBPointF[] cc = PDFRectangle.RectangleFToPointFArray(c);
            Transform.TransformPoints(cc);
            return CheckDrawColorAndSize(b, GraphicUtil.FindBoundingBoxPoints(cc));
        }

        /// <summary>
        /// Measure mode records colours and sizes and returns whether the box touches the bitmap;
        /// draw-limit mode returns whether the primitive passes the colour, white and size rules.
        /// </summary>
        bool CheckDrawColorAndSize(BBColor b, BBRectangleF c)
        {
            if (m_bMeassureMode)
            {
                // A box only partly inside the bitmap is neither counted nor measured while
                // CheckBound is on, but it can still be drawn through the intersection test below.
                if (this.boundryRect.Contains(c) || !CheckBound)
                {
                    if (!m_MeasuredColors.Contains(b) && FilterColors)
                    {
                        // With CheckBound on, the enclosing test already proved containment; with
                        // it off, a colour is recorded only if its box at least overlaps the
                        // bitmap.
                        if ((CheckBound || this.boundryRect.IntersectsWith(c)))
                        {
                            m_MeasuredColors.Add(b);
                        }
                    }
                    // The larger of the scaled width and height wins: with a ratio of 1.6, a 50 by
                    // 120 box gives 192, which replaces a limit of 160.
                    if (CheckBound)
                    {
                        if (m_fBigRectMultiplier < c.Width * ToleranceRatio)
                        {
                            m_fBigRectMultiplier = (float)(c.Width * ToleranceRatio);
                        }

                        if (m_fBigRectMultiplier < c.Height * ToleranceRatio)
                        {
                            m_fBigRectMultiplier = (float)(c.Height * ToleranceRatio);
                        }
                    }
                    else
                    {
                        // With bounds checking off, the size limit is removed entirely, so a later
                        // draw-limit pass rejects nothing by size.
                        m_fBigRectMultiplier = float.MaxValue;
                    }
                }
                return this.boundryRect.IntersectsWith(c);
            }
            // This repeats the caller's colour test because FillRegion calls this method directly.
            if (m_MeasuredColors != null
                && !m_MeasuredColors.Contains(b))
            {
                return false;
            }
            if (this.KeepWhiteObjects)
            {
                // All three channels must pass: (255, 255, 250) fails because blue is not above
                // 250.
                if (b.R > WHITE_THRESHOLD && b.G > WHITE_THRESHOLD && b.B > WHITE_THRESHOLD)
                {
                    return true;
                }
            }
            // Both dimensions must fit: with a limit of 160, a 150 by 170 box is rejected, and
            // with the initial limit of zero only zero-size boxes pass.
            return (c.Width <= m_fBigRectMultiplier &&
                    c.Height <= m_fBigRectMultiplier);
        }

        #region PDF Graphic Override Implementations
        /// <summary>
        /// Overloads without a pen use the current stroke pen and go through the pen overload, so
        /// the filter runs once.
        /// </summary>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            DrawLine(m_oStrokePen, p1, p2);
        }

        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, p1, p2))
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
            // Integer points are converted to float points, which are new values, so the in-place
            // transform leaves p1 and p2 unchanged.
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, (BBPointF)p1, (BBPointF)p2))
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
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color,
                                                        new BBPointF(x1, y1),
                                                        new BBPointF(x2, y2)))
            {
                base.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            // The control points are included, so the box bounds the whole control polygon and can
            // be larger than the drawn curve.
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color,
                                                        new BBPointF(x1, y1),
                                                        new BBPointF(cx1, cy1),
                                                        new BBPointF(cx2, cy2),
                                                        new BBPointF(x2, y2)))
            {
                base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            }
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            DrawEllipse(m_oStrokePen, rect);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, (BBRectangleF)rect))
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
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, rect))
            {
                base.DrawEllipse(pen, rect);
            }
        }

        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle);
        }

        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, rect))
            {
                base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
            }
        }

        /// <summary>
        /// Uses the current stroke pen's colour, with the path's own bounds turned into corner
        /// points and transformed.
        /// </summary>
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            BBColor b = m_oStrokePen.Color;
            if (MeasureLimitDrawColorAndCheckDrawSize(b, gp.GetBounds()))
            {
                base.DrawPath(gp);
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, gp.GetBounds()))
            {
                base.DrawPath(pen, gp);
            }
        }

        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            // Transparent clears are skipped before any check, so they neither draw nor add a
            // colour in measure mode.
            if (pClearColor == BBColor.Transparent)
            {
                return;
            }
            if (MeasureLimitDrawColorAndCheckDrawSize(pClearColor, pRect))
            {
                base.ClearRectangle(pClearColor, pRect);
            }
        }

        #region DrawRectangles
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            DrawRectangle(m_oStrokePen, x, y, width, height);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, new BBRectangleF(x, y, width, height)))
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
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, (BBRectangleF)pRect))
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
            if (MeasureLimitDrawColorAndCheckDrawSize(pen.Color, pRect))
            {
                base.DrawRectangle(pen, pRect);
            }
        }
        #endregion

        /// <summary>
        /// Text is drawn in both modes without colour or size checks.
        /// </summary>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            base.DrawString(text, font, brush, x, y);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            base.DrawString(text, font, brush, rect, pTextAlignmentCenter, pLineAlignmentCenter);
        }

        /// <summary>
        /// The draw points are copied because the check transforms its array.
        /// </summary>
        public override void DrawImage(IPDFBitmap pPDFBitmap)
        {
            // The draw points are taken from the bitmap itself, whatever its concrete
            // type.
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(pPDFBitmap.DrawPoints.Clone() as BBPointF[]))
            {
                base.DrawImage(pPDFBitmap);
            }
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, int pDimValue)
        {
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(pPDFBitmap.DrawPoints.Clone() as BBPointF[]))
            {
                base.DrawImage(pPDFBitmap, pDimValue);
            }
        }

        /// <summary>
        /// Only the destination rectangle is checked; pWidenRect is passed to the base call
        /// unchanged.
        /// </summary>
        public override void DrawImage(IPDFBitmap pPDFBitmap,
                                        BBRectangleF pDrawToRect, bool pWidenRect = true)
        {
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(pDrawToRect))
            {
                base.DrawImage(pPDFBitmap, pDrawToRect, pWidenRect);
            }
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
        {
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(new BBRectangleF(x, y, width, height)))
            {
                base.DrawImage(pPDFBitmap, x, y, width, height);
            }
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap,
                                        BBPointF[] destPoints)
        {
            // destPoints is copied so that the untransformed points reach the base call.
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(destPoints.Clone() as BBPointF[]))
            {
                base.DrawImage(pPDFBitmap, destPoints);
            }
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone((BBRectangleF)pDestRect))
            {
                base.DrawImage(pPDFBitmap, pDestRect, pSourceRect);
            }
        }

        /// <summary>
        /// The bitmap's own draw points decide the check, not the point argument.
        /// </summary>
        public override void DrawImageUnscaled(IPDFBitmap pPDFBmp, BBPoint point)
        {
            if (m_bDrawImage && ResetLimitImageAndCheckDrawZone(pPDFBmp.DrawPoints.Clone() as BBPointF[]))
            {
                base.DrawImageUnscaled(pPDFBmp, point);
            }
        }

        #region Fill Region Methods

        #region Fill Path
        public override void FillPath(IPDFGraphicsPath p)
        {
            FillPath(m_oFillBrush, p);
        }

        /// <summary>
        /// Only solid brushes have one colour to test, so gradient or texture fills skip both the
        /// colour and size rules and are always drawn.
        /// </summary>
        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p)
        {
            if (brush.IsSolid)
            {
                BBColor b = brush.Color;
                if (MeasureLimitDrawColorAndCheckDrawSize(b, p.GetBounds()))
                {
                    base.FillPath(brush, p);
                }
            }
            else
            {
                base.FillPath(brush, p);
            }
        }
        #endregion

        #region Fill Rectangle
        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, x, y, width, height);
        }

        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height)
        {
            if (brush.IsSolid)
            {
                if (MeasureLimitDrawColorAndCheckDrawSize(brush.Color, new BBRectangleF(x, y, width, height)))
                {
                    base.FillRectangle(brush, x, y, width, height);
                }
            }
            else
            {
                base.FillRectangle(brush, x, y, width, height);
            }
        }

        public override void FillRectangle(BBRectangleF pFillRectangle)
        {
            FillRectangle(m_oFillBrush, pFillRectangle);
        }

        public override void FillRectangle(IPDFBrush pBrush, BBRectangleF pFillRectangle)
        {
            if (pBrush.IsSolid)
            {
                if (MeasureLimitDrawColorAndCheckDrawSize(pBrush.Color, pFillRectangle))
                {
                    base.FillRectangle(pBrush, pFillRectangle);
                }
            }
            else
            {
                base.FillRectangle(pBrush, pFillRectangle);
            }
        }
        #endregion

        #region Fill Ellipse
        public override void FillEllipse(BBRectangle rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (b.IsSolid)
            {
                if (MeasureLimitDrawColorAndCheckDrawSize(b.Color, (BBRectangleF)rect))
                {
                    base.FillEllipse(b, rect);
                }
            }
            else
            {
                base.FillEllipse(b, rect);
            }
        }

        public override void FillEllipse(BBRectangleF rect)
        {
            FillEllipse(m_oFillBrush, rect);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (b.IsSolid)
            {
                if (MeasureLimitDrawColorAndCheckDrawSize(b.Color, rect))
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

        #region Fill Region
        public override void FillRegion(IPDFClipPath pPath)
        {
            FillRegion(m_oFillBrush, pPath);
        }

        /// <summary>
        /// Solid fills go straight to the colour and size test with the clip path's bounds as
        /// returned, without passing them through Transform first.
        /// </summary>
        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            if (b.IsSolid)
            {
                if (CheckDrawColorAndSize(b.Color, pPath.GetBounds()))
                {
                    base.FillRegion(b, pPath);
                }
            }
            else
            {
                base.FillRegion(b, pPath);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
