/*
 * Wraps the buffered GDI renderer so that every stroke, fill, clear and image call is tested
 * against the page first, and optionally against a color and size limit, before it reaches the
 * base drawing method. It works in two phases over shared fields. After construction or
 * InitializeMeasureMode, each call records which colors appear, how long objects get and whether
 * any image touches the page, while still drawing whatever overlaps the page.
 * InitializeDrawLimitMode then takes such results back in, and later calls are drawn only when
 * their color is allowed, their transformed box fits the length limit, and images were reported
 * present.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;

using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Replacing;
using DradeZa.PDFFilters.Images;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.Rendering {
    public class PDFGraphicsGDIBufferedExtended : PDFGraphicsGDIBuffered {
        /// <summary>
        /// Each RGB component must be strictly above this value for a color to count as white under
        /// KeepWhiteObjects, so (251,251,251) qualifies and (250,255,255) does not; alpha is
        /// ignored.
        /// </summary>
        protected const byte WHITE_THRESHOLD = 250;

        #region Measure Mode
            #region Data fields
            /// <summary>
            /// True between InitializeMeasureMode and InitializeDrawLimitMode; it decides whether
            /// the Validate methods collect data or enforce limits.
            /// </summary>
            private bool mvar_bMeasureMode = false;
            /// <summary>
            /// In measure mode this holds the colors collected from drawn shapes; in draw-limit
            /// mode it holds the allowed colors as passed in, where null turns the color check off
            /// and an empty set rejects every color-checked shape.
            /// </summary>
            private HashSet<Color> mvar_lMeasuredColors = null;
            /// <summary>
            /// The min fields start at float.MaxValue and the max fields at zero, and
            /// InitializeMeasureMode resets them together; in draw-limit mode mvar_fMaxLength is
            /// the largest transformed box side allowed.
            /// </summary>
            private float mvar_fMinWidth = float.MaxValue, 
                mvar_fMinHeight = float.MaxValue, 
                mvar_fMaxWidth = 0f, 
                mvar_fMaxHeight = 0f, 
                mvar_fMaxLength = 0f;
            /// <summary>
            /// Bitmap bounds in pixels at the origin, set once in the constructor; transformed
            /// boxes are tested against it for containment and intersection.
            /// </summary>
            private RectangleF m_rPageSize;
            #endregion

            #region Properties
            public SizeF MeasureMinSize { 
                get { return new SizeF(mvar_fMinWidth, mvar_fMinHeight); } 
            }
            public SizeF MeasureMaxSize {
                get { return new SizeF(mvar_fMaxWidth, mvar_fMaxHeight); } 
            }
            public float MaxLength {
                get { return mvar_fMaxLength; } 
            }
            public bool HasImage { 
                get { return m_bHasImage; } 
            }
            /// <summary>
            /// Returns the live set rather than a copy, so callers see later additions and can pass
            /// it straight to InitializeDrawLimitMode.
            /// </summary>
            public HashSet<Color> MeasureColorSet { 
                get { return mvar_lMeasuredColors; } 
            }
            // Set to true to enable keepping White objects
            private bool mvar_bKeepWhiteObjects = false;
            /// <summary>
            /// Read only in draw-limit mode, where a near-white shape skips the size check; it
            /// still needs an allowed color whenever a color set is present.
            /// </summary>
            public bool KeepWhiteObjects {
                get { return mvar_bKeepWhiteObjects; }
                set { mvar_bKeepWhiteObjects = value; }
            }
            private bool mvar_bCheckBound = false;
            /// <summary>
            /// When true, measure mode learns colors and MaxLength only from boxes wholly inside
            /// the page; when false, any color-checked call in measure mode sets MaxLength to
            /// float.MaxValue, which turns the later size check off.
            /// </summary>
            public bool CheckBound {
                get { return mvar_bCheckBound; }
                set { mvar_bCheckBound = value; }
            }
            private bool mvar_bFilterColors = false;
            /// <summary>
            /// When false, measure mode adds no colors, so MeasureColorSet stays empty.
            /// </summary>
            public bool FilterColors {
                get { return mvar_bFilterColors; }
                set { mvar_bFilterColors = value; }
            }
            private float mvar_fToleranceRatio = 1.6f;
            /// <summary>
            /// Multiplier applied to a measured box side before it raises MaxLength: with the
            /// default 1.6, a 100 by 20 box on the page lifts MaxLength to at least 160.
            /// </summary>
            public float ToleranceRatio { 
                get { return mvar_fToleranceRatio; }
                set { mvar_fToleranceRatio = value; }
            }
            #endregion
            #region Methods
                #region Dimension & Color
                /// <summary>
                /// Starts a fresh set, so a set returned earlier by MeasureColorSet stops receiving
                /// updates.
                /// </summary>
                public void InitializeMeasureMode() {
                    mvar_fMinWidth = mvar_fMinHeight = float.MaxValue; 
                    mvar_fMaxWidth = mvar_fMaxHeight = mvar_fMaxLength = 0f;

                    mvar_lMeasuredColors = new HashSet<Color>();
                    m_bHasImage = false;
                    mvar_bMeasureMode = true;
                }
                /// <summary>
                /// Switches to enforcing limits, for example with MaxLength, MeasureColorSet and
                /// HasImage from a measuring pass; the set is stored by reference, and hasImage
                /// false blocks every image call that goes through ValidateRange.
                /// </summary>
                public void InitializeDrawLimitMode(float fMaxLength, HashSet<Color> pLimitColorSet, bool hasImage) {
                    mvar_fMaxLength = fMaxLength;
                    m_bHasImage = hasImage;

                    mvar_lMeasuredColors = pLimitColorSet; // Allowed Colors
                    mvar_bMeasureMode = false;
                }
                #endregion
                #region InBound methods
                /// <summary>
                /// Used for images, which carry no color. The points are transformed in place,
                /// which is why callers pass clones, and a pass during measuring marks HasImage.
                /// </summary>
                private bool ValidateRange(params PointF[] points) {
                    // Outside measure mode, images are drawn only if InitializeDrawLimitMode set
                    // HasImage to true.
                    if (!mvar_bMeasureMode && !m_bHasImage) return false;
                    using (var oTransform = m_oBackgroundGraphics.Transform)
                        oTransform.TransformPoints(points);

                    // In draw-limit mode ValidateContentBound always returns true, so images face
                    // no page or size check there.
                    bool pPass = ValidateContentBound(GraphicUtil.FindBoundingBoxPoints(points));
                    // The |= keeps HasImage true once any image has touched the page during
                    // measuring.
                    if (mvar_bMeasureMode) m_bHasImage |= pPass;
                    return pPass;
                }
                private bool ValidateRange(RectangleF pRect) {
                    if (!mvar_bMeasureMode && !m_bHasImage) return false;
                    // The rectangle is turned into points so it can be transformed the same way as
                    // the point overload.
                    PointF[] points = PDFRectangle.RectangleFToPointFArray(pRect);
                    using (var oTransform = m_oBackgroundGraphics.Transform)
                        oTransform.TransformPoints(points);

                    bool pPass = ValidateContentBound(GraphicUtil.FindBoundingBoxPoints(points));
                    if (mvar_bMeasureMode) m_bHasImage |= pPass;
                    return pPass;
                }
                private bool ValidateContentBound(RectangleF pBoundBox) {
                    return !mvar_bMeasureMode || m_rPageSize.IntersectsWith(pBoundBox);
                }
                #endregion
                #region InBound & Color methods
                /// <summary>
                /// Rejects a disallowed color before any transform work; in measure mode the check
                /// is skipped and the color may be recorded later instead.
                /// </summary>
                private bool ValidateRange(Color pColor, params PointF[] points) {
                    if (!mvar_bMeasureMode && mvar_lMeasuredColors != null && !mvar_lMeasuredColors.Contains(pColor))
                        return false;
                    using (var oTransform = m_oBackgroundGraphics.Transform)
                        oTransform.TransformPoints(points);
                    return ValidateContentBound(pColor, GraphicUtil.FindBoundingBoxPoints(points));
                }
                private bool ValidateRange(Color pColor, RectangleF pRect) {
                    if (!mvar_bMeasureMode && mvar_lMeasuredColors != null && !mvar_lMeasuredColors.Contains(pColor))
                        return false;
                    PointF[] points = PDFRectangle.RectangleFToPointFArray(pRect);
                    using (var oTransform = m_oBackgroundGraphics.Transform)
                        oTransform.TransformPoints(points);
                    return ValidateContentBound(pColor, GraphicUtil.FindBoundingBoxPoints(points));
                }
                /// <summary>
                /// In measure mode it updates colors and MaxLength and returns whether the box
                /// touches the page; in draw-limit mode it applies the color set, the white
                /// exception and the size limit, with no page test.
                /// </summary>
                private bool ValidateContentBound(Color pColor, RectangleF pBoundBox) {
                    if (mvar_bMeasureMode) {
                        // With CheckBound on, only boxes wholly inside the page are learned from;
                        // with it off, every box is.
                        if (m_rPageSize.Contains(pBoundBox) || !mvar_bCheckBound) {
                            if (!mvar_lMeasuredColors.Contains(pColor) && mvar_bFilterColors) {
                                // With CheckBound off, a color is recorded only if its box touches
                                // the page.
                                if (mvar_bCheckBound || m_rPageSize.IntersectsWith(pBoundBox)) 
                                    mvar_lMeasuredColors.Add(pColor);
                            }

                            if (mvar_bCheckBound) {
                                // Raises MaxLength to the larger side times the ratio, so a 50 by
                                // 120 box gives 192 at 1.6.
                                if (mvar_fMaxLength < pBoundBox.Width * mvar_fToleranceRatio)
                                    mvar_fMaxLength = (float)(pBoundBox.Width * mvar_fToleranceRatio);
                                if (mvar_fMaxLength < pBoundBox.Height * mvar_fToleranceRatio)
                                    mvar_fMaxLength = (float)(pBoundBox.Height * mvar_fToleranceRatio);
                            }
                            else mvar_fMaxLength = float.MaxValue;
                        }
                        // Anything overlapping the page is still drawn in measure mode, including
                        // boxes partly outside it that were not measured.
                        return m_rPageSize.IntersectsWith(pBoundBox);
                    }
                    if (mvar_lMeasuredColors != null && !mvar_lMeasuredColors.Contains(pColor)) return false;

                    if (mvar_bKeepWhiteObjects &&
                        pColor.R > WHITE_THRESHOLD && pColor.G > WHITE_THRESHOLD && pColor.B > WHITE_THRESHOLD)
                        return true;

                    // Both sides must fit, and equality passes: with MaxLength 160, a 150 by 170
                    // box is rejected.
                    return pBoundBox.Width <= mvar_fMaxLength && pBoundBox.Height <= mvar_fMaxLength;
                }
                #endregion
            #endregion
        #endregion
        /// <summary>
        /// Gates every image overload; nothing in this class changes it.
        /// </summary>
        protected bool m_bDrawImage = true;
        /// <summary>
        /// Shared by both modes: measuring sets it, or InitializeDrawLimitMode supplies it, and the
        /// point and rectangle ValidateRange overloads read it.
        /// </summary>
        protected bool m_bHasImage = false;

        #region Constructor
        /// <summary>
        /// Sets the page bounds from the bitmap and starts in measure mode with bound checking and
        /// color filtering on.
        /// </summary>
        public PDFGraphicsGDIBufferedExtended(Bitmap pBitmap, APDFGraphicsType pPDFGraphicType)
            : base(pBitmap, pPDFGraphicType) {
                KeepWhiteObjects = false;
                mvar_fToleranceRatio = 1.6f;
                mvar_bCheckBound = true;
                mvar_bFilterColors = true;
                m_rPageSize = new RectangleF(Point.Empty, pBitmap.Size);
                InitializeMeasureMode();
        }
        #endregion

        #region PDFGraphicsInterface Methodes
        #region DrawLine methods
        /// <summary>
        /// Overloads without a pen use the current stroke pen, so the stroke pen's color is what
        /// gets validated.
        /// </summary>
        public override void DrawLine(PointF p1, PointF p2) { DrawLine(m_oStrokePen, p1, p2); }
        public override void DrawLine(IPDFPen pen, PointF p1, PointF p2) {
            if (ValidateRange(pen.Color, p1, p2)) base.DrawLine(pen, p1, p2);
        }
        public override void DrawLine(Point p1, Point p2) { DrawLine(m_oStrokePen, p1, p2); }
        public override void DrawLine(IPDFPen pen, Point p1, Point p2) {
            if (ValidateRange(pen.Color, (PointF)p1, (PointF)p2)) base.DrawLine(pen, p1, p2);
        }
        public override void DrawLine(float x1, float y1, float x2, float y2) {
            DrawLine(m_oStrokePen, x1, y1, x2, y2);
        }
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2) {
            if (ValidateRange(pen.Color, new PointF(x1, y1), new PointF(x2, y2))) 
                base.DrawLine(pen, x1, y1, x2, y2);
        }
        #endregion
        #region DrawBezier method
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2) {
            DrawBezier(m_oStrokePen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }
        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2) {
            // Control points are included, so the box is that of the control polygon, which can be
            // larger than the curve itself.
            if (ValidateRange(pen.Color,
                new PointF(x1, y1), new PointF(cx1, cy1), new PointF(cx2, cy2), new PointF(x2, y2)))
                base.DrawBezier(pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }
        #endregion
        #region DrawEllipse methods
        public override void DrawEllipse(Rectangle rect) { DrawEllipse(m_oStrokePen, rect); }
        public override void DrawEllipse(IPDFPen pen, Rectangle rect) {
            if (ValidateRange(pen.Color, rect)) base.DrawEllipse(pen, rect);
        }
        public override void DrawEllipse(RectangleF rect) { DrawEllipse(m_oStrokePen, rect); }
        public override void DrawEllipse(IPDFPen pen, RectangleF rect) {
            if (ValidateRange(pen.Color, rect)) base.DrawEllipse(pen, rect);
        }
        #endregion
        #region DrawArc methods
        public override void DrawArc(RectangleF rect, float pStartAngle, float pSweepAngle) { DrawArc(m_oStrokePen, rect, pStartAngle, pSweepAngle); }
        public override void DrawArc(IPDFPen pen, RectangleF rect, float pStartAngle, float pSweepAngle) {
            if (ValidateRange(pen.Color, rect)) base.DrawArc(pen, rect, pStartAngle, pSweepAngle);
        }
        #endregion
        #region DrawPath methods
            public override void DrawPath(IPDFGraphicsPath gp) {
                Color pColor = m_oStrokePen.Color;
                // The path bounds from GetBounds are untransformed; ValidateRange applies the
                // transform before the page and size tests.
                if (ValidateRange(pColor, gp.GetBounds())) base.DrawPath(gp);
            }
            public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp) {
                if (ValidateRange(pen.Color, gp.GetBounds())) base.DrawPath(pen, gp);
            }
        #endregion
        #region ClearRectangle method
        public override void ClearRectangle(Color pClearColor, RectangleF pRect) {
            // A clear in Color.Transparent is dropped in either mode and never reaches validation.
            if (pClearColor == Color.Transparent) return;
            if (ValidateRange(pClearColor, pRect)) base.ClearRectangle(pClearColor, pRect);
        }
        #endregion
        #region DrawRectangle methods
        public override void DrawRectangle(float x, float y, float width, float height) {
            DrawRectangle(m_oStrokePen, x, y, width, height);
        }
        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height) {
            if (ValidateRange(pen.Color, new RectangleF(x, y, width, height))) base.DrawRectangle(pen, x, y, width, height);
        }
        public override void DrawRectangle(Rectangle pRect) { DrawRectangle(m_oStrokePen, pRect); }
        public override void DrawRectangle(IPDFPen pen, Rectangle pRect) {
            if (ValidateRange(pen.Color, pRect)) base.DrawRectangle(pen, pRect);
        }
        public override void DrawRectangle(RectangleF pRect) { DrawRectangle(m_oStrokePen, pRect); }
        public override void DrawRectangle(IPDFPen pen, RectangleF pRect) {
            if (ValidateRange(pen.Color, pRect)) base.DrawRectangle(pen, pRect);
        }
        #endregion
        #region DrawString methods
        /// <summary>
        /// Text is passed through with no page, color or size check.
        /// </summary>
        public override void DrawString(string text, Font font, IPDFBrush brush, float x, float y) { base.DrawString(text, font, brush, x, y); }
        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, StringFormat pStringFormat) { base.DrawString(text, font, brush, rect, pStringFormat); }
        #endregion
        #region DrawImage methods
            public override void DrawImage(ADrawImage pDrawImage) {
                // DrawPoints is cloned because ValidateRange transforms the array in place.
                if (m_bDrawImage && ValidateRange((PointF[])pDrawImage.DrawPoints.Clone())) 
                    base.DrawImage(pDrawImage);
            }
            public override void DrawImage(ADrawImage pDrawImage, ImageAttributes ia, int pDimValue) {
                if (m_bDrawImage && ValidateRange((PointF[])pDrawImage.DrawPoints.Clone())) 
                    base.DrawImage(pDrawImage, ia, pDimValue);
            }
            public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect, bool pWidenRect = true) {
                if (m_bDrawImage && ValidateRange((PointF[])pDrawImage.DrawPoints.Clone())) 
                    base.DrawImage(pDrawImage, pDrawToRect, pWidenRect);
            }
            public override void DrawImage(Image image, float x, float y, float width, float height) {
                if (m_bDrawImage && ValidateRange(new RectangleF(x, y, width, height)))
                    base.DrawImage(image, x, y, width, height);
            }
            public override void DrawImage(Image image, PointF[] destPoints) {
                if (m_bDrawImage && ValidateRange((PointF[])destPoints.Clone())) 
                    base.DrawImage(image, destPoints);
            }
            public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point) {
                if (m_bDrawImage && ValidateRange((PointF[]) pDrawImage.DrawPoints.Clone()))
                    base.DrawImageUnscaled(pDrawImage, point);
            }
            public override void DrawImageUnscaled(Image image, Point point) {
                // This overload skips ValidateRange, so neither HasImage nor the page test affects
                // it.
                if (m_bDrawImage) base.DrawImageUnscaled(image, point);
            }
        #endregion
        #region FillPath & Rectangle methods
        public override void FillPath(IPDFGraphicsPath p) { FillPath(m_oFillBrush, p); }
        public override void FillPath(IPDFBrush brush, IPDFGraphicsPath p) {
            // Only solid brushes have a single color to check; other brushes are drawn without
            // validation in either mode.
            if (brush.IsSolid) {
                Color pColor = brush.Color;
                if (ValidateRange(pColor, p.GetBounds())) base.FillPath(brush, p);
            }
            else base.FillPath(brush, p);
        }
        public override void FillRectangle(float x, float y, float width, float height) {
            FillRectangle(m_oFillBrush, x, y, width, height);
        }
        public override void FillRectangle(IPDFBrush brush, float x, float y, float width, float height) {
            if (brush.IsSolid) {
                Color pColor = brush.Color;
                if (ValidateRange(pColor, new RectangleF(x, y, width, height))) base.FillRectangle(brush, x, y, width, height);
            }
            else base.FillRectangle(brush, x, y, width, height);
        }
        public override void FillRectangle(RectangleF pFillRectangle) { FillRectangle(m_oFillBrush, pFillRectangle); }
        public override void FillRectangle(IPDFBrush pBrush, RectangleF pFillRectangle) {
            if (pBrush.IsSolid) {
                if (ValidateRange(pBrush.Color, pFillRectangle)) base.FillRectangle(pBrush, pFillRectangle);
            }
            else base.FillRectangle(pBrush, pFillRectangle); 
        }
        #endregion
        #region FillEllipse methods
        public override void FillEllipse(Rectangle rect) { FillEllipse(m_oFillBrush, rect); }
        public override void FillEllipse(IPDFBrush b, Rectangle rect) {
            if (b.IsSolid) {
                if (ValidateRange(b.Color, rect)) base.FillEllipse(b, rect);
            }
            else base.FillEllipse(b, rect);
        }
        #endregion
        #region FillEllipse methods
        public override void FillEllipse(RectangleF rect) { FillEllipse(m_oFillBrush, rect); }
        public override void FillEllipse(IPDFBrush b, RectangleF rect) {
            if (b.IsSolid) {
                if (ValidateRange(b.Color, rect)) base.FillEllipse(b, rect);
            }
            else base.FillEllipse(b, rect);
        }
        #endregion
        #region FillRegion methods
        public override void FillRegion(IPDFClipPath pPath) { FillRegion(m_oFillBrush, pPath); }
        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath) {
            if (b.IsSolid) {
                // Calls ValidateContentBound directly, so the clip bounds are used without the
                // transform and without the early color rejection; the color set still applies in
                // draw-limit mode.
                if (ValidateContentBound(b.Color, pPath.GetBounds())) base.FillRegion(b, pPath);
            }
            else base.FillRegion(b, pPath);
        }
        #endregion
        #endregion
    }
}
