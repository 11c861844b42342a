/*
 * Implements the GDI+ back end of APDFGraphics by forwarding drawing, filling, clipping and
 * transform calls to the System.Drawing.Graphics held in m_oBackgroundGraphics. The Create methods
 * return GDI wrappers (PDFBrushGDI, PDFPenGDI, PDFGraphicsPathGDI, PDFClipPathGDI), and the draw
 * and fill methods cast those wrappers back with "as" to reach the underlying GDI+ objects. Most
 * draw and fill calls do nothing unless m_bOCFlag is set. Every clip or transform change sets
 * m_oClipScan to null, so the scan rectangles are recomputed on the next read. NewGraphicsLayer
 * renders onto a separate bitmap layer, and FlatenLayer draws that layer back onto this surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using BBUtility = DradeZa.Util.BBUtility;
using GraphicUtil = DradeZa.Util.GraphicUtil;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.FormsData;
using DradeZa.Graphics;
using DradeZa.PDFCmaps;
using DradeZa.PDFCommonObjects;
using DradeZa.PDFContent;
using DradeZa.PDFForms;
using DradeZa.PDFFunctions;
using DradeZa.PDFTypes.Extended;
using Point = System.Drawing.Point;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;

namespace DradeZa.PDFGraphics.Rendering
{
    public class PDFGraphicsGDI : APDFGraphics
    {
        /// <summary>
        /// The GDI+ surface that all output goes to. It is null after the protected constructor,
        /// and DPI then falls back to 120.
        /// </summary>
        protected System.Drawing.Graphics m_oBackgroundGraphics;
        /// <summary>
        /// Cached result of ClipProcess.GetScanRectangles for the current clip and transform
        /// elements. Null means stale: every clip or transform mutator resets it, and ClipScan or
        /// UpdateClipScan refill it lazily.
        /// </summary>
        protected Rectangle[] m_oClipScan;

        #region Constructors
        /// <summary>
        /// Leaves the surface null, so a derived class has to assign m_oBackgroundGraphics before
        /// any member that dereferences it is used.
        /// </summary>
        protected PDFGraphicsGDI(APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
        {
            m_oBackgroundGraphics = null;
            m_oClipScan = null;
        }
        /// <summary>
        /// Wraps a caller-supplied Graphics. The field is assigned before SetupGraphicsState runs.
        /// </summary>
        internal PDFGraphicsGDI(Graphics g, APDFGraphicsType pPDFGraphicsType)
            : base(pPDFGraphicsType)
        {
            m_oBackgroundGraphics = g;
            m_oClipScan = null;
            SetupGraphicsState();
        }


        #endregion

        #region Dispose
        /// <summary>
        /// The wrapped Graphics is disposed along with the base resources, so the Graphics given to
        /// the constructor cannot be used after this call.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);
            // PDFGraphicsGDIFlattener does this itself when the CreateBitmap is called
            if (((object)m_oBackgroundGraphics != null) && (!((object)this is PDFGraphicsGDIFlattener)))
                m_oBackgroundGraphics.Dispose();
        }

        #endregion

        #region Create

        /// <summary>
        /// Each Create method returns a new GDI-backed wrapper. The draw and fill methods below
        /// cast their arguments to these exact wrapper types.
        /// </summary>
        public override IPDFBrush CreateBrush(Color pColor)
        {
            return new PDFBrushGDI(pColor);
        }

        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return new PDFBrushGDI(pColor);
        }

        public override IPDFBrush CreateBrush(Point pPoint1, Point pPoint2, Color pColor1, Color pColor2)
        {
            return new PDFBrushLinearGradientGDI(pPoint1, pPoint2, pColor1, pColor2);
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, Color pColor, Color[] pSuroundColors, PointF pFocusScales)
        {
            return new PDFBrushPathGradientGDI(pGradiantPath, pColor, pSuroundColors, pFocusScales);
        }

        /// <summary>
        /// The pen width is 1 when no width is given.
        /// </summary>
        public override IPDFPen CreatePen(Color pColor)
        {
            return new PDFPenGDI(pColor, 1);
        }
        public override IPDFPen CreatePen(Color pColor, float pWidth)
        {
            return new PDFPenGDI(pColor, pWidth);
        }

        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return new PDFPenGDI(pColor);
        }
        public override IPDFGraphicsPath CreateGraphicsPath()
        {
            return new PDFGraphicsPathGDI();
        }
        public override IPDFGraphicsPath CreateGraphicsPath(RectangleF pRect)
        {
            return new PDFGraphicsPathGDI(pRect);
        }
        public override IPDFGraphicsPath CreateGraphicsPath(PointF[] pPoints, byte[] pTypes)
        {
            return new PDFGraphicsPathGDI(pPoints, pTypes);
        }
        public override IPDFGraphicsPath CreateGraphicsPath(GraphicsPath pGraphicsPath)
        {
            return new PDFGraphicsPathGDI(pGraphicsPath);
        }
        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(RectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathGDI(pRect, pRadius);
        }
        public override IPDFGraphicsPath CreateGraphicsPathEndPoint(PointF pStartPoint, PointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
        {
            return new PDFGraphicsPathGDI(pStartPoint, pEndPoint, pLineEnd, pScale);
        }

        /// <summary>
        /// Every clip path is built with this instance, tying it to this surface.
        /// </summary>
        public override IPDFClipPath CreateClipPath()
        {
            return new PDFClipPathGDI(this);
        }
        public override IPDFClipPath CreateClipPath(RectangleF pRect)
        {
            return new PDFClipPathGDI(this, pRect);
        }
        public override IPDFClipPath CreateClipPath(IPDFGraphicsPath pPath)
        {
            return new PDFClipPathGDI(this, pPath);
        }
        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateGDI(this);
        }

        #endregion

        #region Clip and Transform Methods

        /// <summary>
        /// Delegates entirely to the clip path, so the bounds come from the path's own region and
        /// not from the live GDI clip.
        /// </summary>
        public override RectangleF GetBounds(IPDFClipPath pClipPath)
        {
            return pClipPath.GetBounds();
        }
        /// <summary>
        /// Uses only the horizontal resolution of the surface, and returns 120 when no surface is
        /// attached.
        /// </summary>
        public override float DPI
        {
            get
            {
                if (m_oBackgroundGraphics == null)
                    return 120.0f;
                return m_oBackgroundGraphics.DpiX;
            }
        }

        public override Graphics RawGraphics { get { return m_oBackgroundGraphics; } }

        /// <summary>
        /// Must be paired with ReleaseHdc before any further drawing through this object, because
        /// GDI+ blocks its Graphics while the device context is checked out.
        /// </summary>
        public override IntPtr GetHdc()
        {
            return m_oBackgroundGraphics.GetHdc();
        }

        public override void ReleaseHdc(IntPtr pHdc)
        {
            m_oBackgroundGraphics.ReleaseHdc(pHdc);
        }

        /// <summary>
        /// These rendering-quality properties read and write the wrapped Graphics directly, with no
        /// state kept here.
        /// </summary>
        public override PixelOffsetMode PixelOffsetMode
        {
            get { return m_oBackgroundGraphics.PixelOffsetMode; }
            set { m_oBackgroundGraphics.PixelOffsetMode = value; }
        }
        public override SmoothingMode SmoothingMode
        {
            get { return m_oBackgroundGraphics.SmoothingMode; }
            set { m_oBackgroundGraphics.SmoothingMode = value; }
        }
        public override InterpolationMode InterpolationMode
        {
            get { return m_oBackgroundGraphics.InterpolationMode; }
            set { m_oBackgroundGraphics.InterpolationMode = value; }
        }
        /// <summary>
        /// In this back end, enabling blending only invalidates the scan cache.
        /// </summary>
        public override void EnableBlendMode()
        {
            m_oClipScan = null;
        }

        /// <summary>
        /// The order matters: SetClipCM records the current matrices first, then the clip path is
        /// built from the rectangle in the current coordinates, and only then is its Region pushed
        /// into the GDI clip.
        /// </summary>
        public override void InitializeClip(RectangleF pClipRect)
        {
            // We want to clip the whole page when there isn't any clip, but also save the graphic matrices as they are now.
            m_oCurrentGraphicsState.SetClipCM(this);
            m_oCurrentGraphicsState.ClipPath = CreateClipPath(pClipRect);
            // We re-set the ClipPath above in case there is some variance from the calling clip and the initialized clip.
            m_oBackgroundGraphics.Clip = ((m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI)).Region;
            // The GDI clip has just changed, so the cached scan rectangles are stale.
            m_oClipScan = null;
        }

        /// <summary>
        /// Records the clip matrices but leaves both the GDI clip and the stored clip path
        /// unchanged.
        /// </summary>
        public override void InitializeClip()
        {
            m_oCurrentGraphicsState.SetClipCM(this);
            m_oClipScan = null;
        }

        /// <summary>
        /// Each read wraps the Region returned by Graphics.Clip, which GDI+ hands out as a new
        /// Region expressed in the current world coordinates. So the result reflects the transform
        /// in force at the time of the read.
        /// </summary>
        public override IPDFClipPath ClipPath
        {
            get
            {
                return new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);
            }
            set
            {
                // Keeps the graphics state and the GDI surface in step by storing the path first
                // and then applying its Region.
                m_oCurrentGraphicsState.ClipPath = value;
                m_oBackgroundGraphics.Clip = ((m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI)).Region;
                m_oClipScan = null;
            }
        }
        /// <summary>
        /// Intersects the stored clip path and then reapplies its whole Region to the surface, so
        /// the GDI clip always mirrors the state's path and is never intersected separately.
        /// </summary>
        public override void ClipPathIntersect(RectangleF pRect)
        {
            m_oClipScan = null;
            m_oCurrentGraphicsState.ClipPath.Intersect(pRect);
            m_oBackgroundGraphics.Clip = ((m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI)).Region;
        }
        public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            m_oCurrentGraphicsState.ClipPath.Intersect(pPDFGraphicsPath);
            m_oBackgroundGraphics.Clip = ((m_oCurrentGraphicsState.ClipPath as PDFClipPathGDI)).Region;
        }

        // virtual only to allow lazy calculation in PDFGraphicsGDIFromGraphicsMutable
        public virtual Rectangle[] ClipScan { get { if (m_oClipScan == null) return m_oClipScan = ClipProcess.GetScanRectangles(m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements); else return m_oClipScan; } }

        /// <summary>
        /// Performs the same lazy computation as ClipScan without returning the result, and does
        /// nothing when a cached value exists.
        /// </summary>
        protected virtual void UpdateClipScan()
        {
            if (m_oClipScan == null)
                m_oClipScan = ClipProcess.GetScanRectangles(m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements);
        }

        /// <summary>
        /// Clears only the GDI clip. m_oCurrentGraphicsState.ClipPath is left as it was, so the two
        /// differ until the next clip assignment.
        /// </summary>
        public override void ResetClip()
        {
            m_oBackgroundGraphics.ResetClip();
            m_oClipScan = null;
        }
        /// <summary>
        /// Maps the four corners through the current transform and takes their axis-aligned
        /// bounding box, then maps that box back through the inverse. The resulting rectangle in
        /// current user space covers the clip even under rotation. For example, a 45-degree
        /// rotation turns a 10 by 10 square into a diamond whose device box is about 14.14 on each
        /// side.
        /// </summary>
        public override RectangleF ReClip(RectangleF clip)
        {
            //First take clip into current coordinate space
            //(note: can't just use RectangleF.TransformRect() due to rotations)
            PointF[] corners = new PointF[4]
                                   {
                                       new PointF(clip.X, clip.Y),
                                       new PointF(clip.X + clip.Width, clip.Y),
                                       new PointF(clip.X, clip.Y + clip.Height),
                                       new PointF(clip.X + clip.Width, clip.Y + clip.Height)
                                   };

            // Graphics.Transform returns a new Matrix, so inverting pTransform below does not
            // alter the surface's transform.
            Matrix pTransform = Transform;
            GraphicUtil.TransformPoints(pTransform, corners);
            RectangleF out_clip = GraphicUtil.FindBoundingBoxPoints(corners);

            //Then take into new space
            pTransform.Invert();
            return PDFRectangle.TransformRectangle(pTransform, out_clip);
        }

        /// <summary>
        /// The getter returns a fresh copy, so changing the returned Matrix has no effect until it
        /// is assigned back. The setter invalidates the scan cache.
        /// </summary>
        public override Matrix Transform
        {
            get
            {
                return m_oBackgroundGraphics.Transform;
            }
            set
            {
                m_oClipScan = null;
                m_oBackgroundGraphics.Transform = value;
            }
        }
        /// <summary>
        /// Read from a fresh matrix copy on each access.
        /// </summary>
        public override float[] TransformElements
        {
            get
            {
                return m_oBackgroundGraphics.Transform.Elements;
            }
        }
        public override void ScaleTransform(float sx, float sy)
        {
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            m_oClipScan = null;
        }
        /// <summary>
        /// Exact multiples of 90 are applied as literal matrices in the same prepend order as
        /// RotateTransform, so the elements stay exactly 0 and plus or minus 1 rather than computed
        /// sine and cosine values. An angle of 0 returns early and keeps the scan cache.
        /// </summary>
        public override void RotateTransform(float angle)
        {
            if (angle == 0.0f)
                return;
            else if (angle == 90.0f)
                m_oBackgroundGraphics.MultiplyTransform(new Matrix(0.0f, 1.0f, -1.0f, 0.0f, 0.0f, 0.0f));
            else if (angle == 180.0f)
                m_oBackgroundGraphics.MultiplyTransform(new Matrix(-1.0f, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f));
            else if (angle == 270.0f)
                m_oBackgroundGraphics.MultiplyTransform(new Matrix(0.0f, -1.0f, 1.0f, 0.0f, 0.0f, 0.0f));
            else
                m_oBackgroundGraphics.RotateTransform(angle);
            m_oClipScan = null;
        }
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            m_oClipScan = null;
        }
        public override void MultiplyTransform(Matrix m)
        {
            m_oBackgroundGraphics.MultiplyTransform(m);
            m_oClipScan = null;
        }
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            m_oClipScan = null;
        }
        /// <summary>
        /// Drops the saved clip matrix and applies the same matrix both to the state's CM and to
        /// the GDI transform. The GDI clip is then re-read into the state's ClipPath after the
        /// transform changes, so the stored path is expressed in the new coordinate space.
        /// </summary>
        public override void PDFMultiplyTransform(Matrix pMatrix)
        {
            m_oCurrentGraphicsState.DisposeClipCM();
            m_oCurrentGraphicsState.CM.Multiply(pMatrix);
            m_oBackgroundGraphics.MultiplyTransform(pMatrix);
            m_oClipScan = null;
            m_oCurrentGraphicsState.ClipPath = ClipPath;
        }
        #endregion

        #region Draw
        /// <summary>
        /// Overloads without a pen stroke with the current m_oStrokePen. Overloads with a pen use
        /// the given one and leave the stored pen alone.
        /// </summary>
        public override void DrawLine(PointF p1, PointF p2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((m_oStrokePen as PDFPenGDI)).Pen, p1, p2);
        }
        public override void DrawLine(IPDFPen pen, PointF p1, PointF p2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((pen as PDFPenGDI)).Pen, p1, p2);
        }
        public override void DrawLine(Point p1, Point p2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((m_oStrokePen as PDFPenGDI)).Pen, p1, p2);
        }
        public override void DrawLine(IPDFPen pen, Point p1, Point p2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((pen as PDFPenGDI)).Pen, p1, p2);
        }
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((m_oStrokePen as PDFPenGDI)).Pen, x1, y1, x2, y2);
        }
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawLine(((pen as PDFPenGDI)).Pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Same pattern for rectangles: the current stroke pen is used when no pen is passed, and
        /// nothing is drawn unless m_bOCFlag is set.
        /// </summary>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((m_oStrokePen as PDFPenGDI)).Pen, x, y, width, height);
        }

        public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((p as PDFPenGDI)).Pen, x, y, width, height);
        }

        public override void DrawRectangle(Rectangle pRect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((m_oStrokePen as PDFPenGDI)).Pen, pRect);
        }

        public override void DrawRectangle(IPDFPen p, Rectangle pRect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((p as PDFPenGDI)).Pen, pRect);
        }

        /// <summary>
        /// Graphics.DrawRectangle has no RectangleF overload, so the rectangle is passed as four
        /// floats.
        /// </summary>
        public override void DrawRectangle(RectangleF pRect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((m_oStrokePen as PDFPenGDI)).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        public override void DrawRectangle(IPDFPen p, RectangleF pRect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawRectangle(((p as PDFPenGDI)).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Drawn by GDI+ with the Brush of the PDFBrushGDI wrapper, so gradient brushes work here.
        /// </summary>
        public override void DrawString(string text, Font font, IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawString(text, font, ((brush as PDFBrushGDI)).Brush, x, y);
        }

        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, StringFormat pStringFormat)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawString(text, font, ((brush as PDFBrushGDI)).Brush, rect, pStringFormat);
        }

        /// <summary>
        /// Uses GDI TextRenderer rather than GDI+, and passes only brush.Color on a transparent
        /// background. Any gradient or texture on the brush is reduced to its single colour.
        /// </summary>
        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, TextFormatFlags pTextFormatFlags)
        {
            if (m_bOCFlag)
                TextRenderer.DrawText(m_oBackgroundGraphics, text, font, rect, brush.Color, Color.Transparent, pTextFormatFlags);
        }


        /// <summary>
        /// Cubic Bezier from (x1,y1) to (x2,y2) with the two control points in between, stroked
        /// with the current pen.
        /// </summary>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawBezier(((m_oStrokePen as PDFPenGDI)).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawBezier(((pen as PDFPenGDI)).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        /// <summary>
        /// Ellipse inscribed in the rectangle. The overloads differ only in the pen source and in
        /// integer or float bounds.
        /// </summary>
        public override void DrawEllipse(Rectangle rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.DrawEllipse(((m_oStrokePen as PDFPenGDI)).Pen, rect);
            }
        }

        public override void DrawEllipse(IPDFPen pen, Rectangle rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawEllipse(((pen as PDFPenGDI)).Pen, rect);
        }
        public override void DrawEllipse(RectangleF rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawEllipse(((m_oStrokePen as PDFPenGDI)).Pen, rect);
        }
        public override void DrawEllipse(IPDFPen pen, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.DrawEllipse(((pen as PDFPenGDI)).Pen, rect);
            }
        }

        /// <summary>
        /// The sweep test runs before the m_bOCFlag check. A sweep of 0.5 or -0.5 is skipped, while
        /// 1 or -1 is drawn.
        /// </summary>
        public override void DrawArc(RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (Math.Abs(pSweepAngle) < 1) // GDI can't draw arcs smaller than 1 degree; trying to do so hangs the program
                return;
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.DrawArc(((m_oStrokePen as PDFPenGDI)).Pen, rect, pStartAngle, pSweepAngle);
            }
        }

        public override void DrawArc(IPDFPen pen, RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (Math.Abs(pSweepAngle) < 1) // GDI can't draw arcs smaller than 1 degree; trying to do so hangs the program
                return;
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.DrawArc(((pen as PDFPenGDI)).Pen, rect, pStartAngle, pSweepAngle);
            }
        }

        /// <summary>
        /// When printing with PreferenceKeg.PCLVectorCorrection, the path is split at every point
        /// carrying the close bit, and each piece is stroked as its own GraphicsPath. Otherwise the
        /// path is drawn in one call.
        /// </summary>
        public override void DrawPath(IPDFGraphicsPath pGraphicsPath)
        {
            if (m_bOCFlag)
            {
                if (IsPrinting && PreferenceKeg.PCLVectorCorrection)
                {
                    // in GraphicsPath, the kCloseSubpath bit marks the last point of a closed sub-path
                    // see http://msdn.microsoft.com/en-us/library/system.drawing.drawing2d.graphicspath.pathtypes.aspx
                    const int kCloseSubpath = 128;

                    var pPath = (pGraphicsPath as PDFGraphicsPathGDI).GraphicsPath;

                    // empty paths are not drawn
                    if (pPath == null || pPath.PointCount == 0)
                        return;

                    // PathTypes and PathPoints each return array copies, so they are read once
                    // here instead of inside the loop.
                    var pTypes = pPath.PathTypes;
                    var pPoints = pPath.PathPoints;

                    // Separate all included sub-paths and draw them individually
                    var iSubPathStart = 0;
                    // PathTypes and PathPoints have the same length, so this index bounds both
                    // arrays.
                    var iLast = pTypes.Length - 1;   // last index of points
                    for (var i = 0; i <= iLast; i++)
                    {
                        var bEndOfSubPath = ((pTypes[i] & kCloseSubpath) == kCloseSubpath);
                        var bEndOfPath = (i == iLast);
                        if (bEndOfSubPath || bEndOfPath)
                        {
                            // This is true only when no earlier close bit caused a split. For
                            // example, a single closed square with types 0,1,1,129 reaches here at
                            // its last point and is drawn whole.
                            if (iSubPathStart == 0 && bEndOfPath)
                            {
                                // the path holds only one sub-path, draw it as it is
                                m_oBackgroundGraphics.DrawPath(((m_oStrokePen as PDFPenGDI)).Pen, pPath);
                            }
                            else
                            {
                                // For two closed squares with types 0,1,1,129,0,1,1,129, the first
                                // copy covers indices 0 to 3 (count 4) and the second covers 4 to
                                // 7. Trailing points after the last close bit are drawn as a final
                                // piece because the end-of-path test also triggers.
                                var iCount = i - iSubPathStart + 1;  // this point should be included, so +1
                                var pSubPathTypes = new byte[iCount];
                                var pSubPathPoints = new PointF[iCount];
                                var j = iSubPathStart; var k = 0;
                                for (; j <= i; j++)
                                {
                                    pSubPathTypes[k] = pTypes[j];
                                    pSubPathPoints[k++] = pPoints[j];
                                }
                                using (var pSubPath = new GraphicsPath(pSubPathPoints, pSubPathTypes))
                                {
                                    m_oBackgroundGraphics.DrawPath(((m_oStrokePen as PDFPenGDI)).Pen, pSubPath);
                                }
                                // The next piece starts after this point.
                                iSubPathStart = i + 1;  // the next sub-path starts after this point
                            }
                        }
                    }
                    return;
                }
                // The ordinary path: the whole path is stroked with the current pen in one call.
                m_oBackgroundGraphics.DrawPath(((m_oStrokePen as PDFPenGDI)).Pen, (pGraphicsPath as PDFGraphicsPathGDI).GraphicsPath);
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.DrawPath(((pen as PDFPenGDI)).Pen, (gp as PDFGraphicsPathGDI).GraphicsPath);
        }

        /// <summary>
        /// When opacity is below 255, Matrix33 scales each pixel's alpha. For example, FillOpacity
        /// 128 gives a factor of about 0.502. The three destination points are the upper-left,
        /// upper-right and lower-left corners that GDI+ uses to place the image.
        /// </summary>
        public override void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            if (this.FillOpacity == 255)
            {
                // optimization for case of full opacity, exception 0x8007000E can fail in System.Drawing.Graphics DrawImage which is avoided below in the else
                m_oBackgroundGraphics.DrawImage(image, x, y, width, height);
            }
            else
            {
                ImageAttributes ia = new ImageAttributes();
                ColorMatrix cm = new ColorMatrix();
                cm.Matrix33 = this.FillOpacity / 255f;
                ia.SetColorMatrix(cm);
                PointF[] destPoints = new PointF[] { new PointF(x, y), new PointF(x + width, y), new PointF(x, y + height) };
                RectangleF srcRect = new RectangleF(0, 0, image.Width, image.Height);
                m_oBackgroundGraphics.DrawImage(image, destPoints, srcRect, GraphicsUnit.Pixel, ia);
                ia.Dispose();
            }
        }
        /// <summary>
        /// Maps destPoints through the current transform into device space, draws with an identity
        /// transform, and restores the saved matrix in finally. The caller's array is transformed
        /// in place, so it holds device coordinates afterwards.
        /// </summary>
        public override void DrawImage(Image image, PointF[] destPoints)
        {
            if (m_bOCFlag)
            {
                Matrix pMatrix = this.Transform;
                try
                {
                    this.Transform = new Matrix();
                    pMatrix.TransformPoints(destPoints);
                    RectangleF srcRect = new RectangleF(0.0f, 0.0f, image.Width, image.Height);
                    m_oBackgroundGraphics.DrawImage(image, destPoints, srcRect, GraphicsUnit.Pixel);
                }
                finally
                {
                    this.Transform = pMatrix;
                }
            }
        }
        /// <summary>
        /// The ADrawImage overloads hand the raw surface and m_oBackgroundRect to the image object,
        /// which does the drawing itself.
        /// </summary>
        public override void DrawImage(DradeZa.PDFGraphics.DrawImage.ADrawImage pDrawImage, ImageAttributes ia, int pDimValue)
        {
            if (m_bOCFlag)
                pDrawImage.Draw(m_oBackgroundGraphics, m_oBackgroundRect, ia);
        }
        public override void DrawImage(DradeZa.PDFGraphics.DrawImage.ADrawImage pDrawImage)
        {
            if (m_bOCFlag)
                pDrawImage.Draw(m_oBackgroundGraphics, m_oBackgroundRect);
        }
        public override void DrawImage(DradeZa.PDFGraphics.DrawImage.ADrawImage pDrawImage, RectangleF pDrawToRect, bool pWidenRect = true)
        {
            if (m_bOCFlag)
                pDrawImage.Draw(m_oBackgroundGraphics, m_oBackgroundRect, pDrawToRect);
        }
        /// <summary>
        /// Only PDFBitmapGDI is drawn; any other IPDFBitmap is ignored silently. The opacity
        /// handling matches DrawImage(Image, ...).
        /// </summary>
        public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag) return;
                if (this.FillOpacity == 255)
                {
                    // optimization for case of full opacity, exception 0x8007000E can fail in System.Drawing.Graphics DrawImage which is avoided below in the else
                    m_oBackgroundGraphics.DrawImage(((pPDFBitmap as PDFBitmapGDI)).Bitmap, x, y, width, height);
                }
                else
                {
                    ImageAttributes ia = new ImageAttributes();
                    ColorMatrix cm = new ColorMatrix();
                    cm.Matrix33 = this.FillOpacity / 255f;
                    ia.SetColorMatrix(cm);
                    PointF[] destPoints = new PointF[] { new PointF(x, y), new PointF(x + width, y), new PointF(x, y + height) };
                    RectangleF srcRect = new RectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height);
                    m_oBackgroundGraphics.DrawImage(((pPDFBitmap as PDFBitmapGDI)).Bitmap, destPoints, srcRect, GraphicsUnit.Pixel, ia);
                    ia.Dispose();
                }
            }
        }
        /// <summary>
        /// Both the full-opacity and the opacity path draw the pSourceRect part of the
        /// bitmap.
        /// </summary>
        public override void DrawImage(IPDFBitmap pPDFBitmap, Rectangle pDestRect, RectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag) return;
                if (this.FillOpacity == 255)
                {
                    // optimization for case of full opacity, exception 0x8007000E can fail in System.Drawing.Graphics DrawImage which is avoided below in the else
                    m_oBackgroundGraphics.DrawImage(((pPDFBitmap as PDFBitmapGDI)).Bitmap, pDestRect, pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    ImageAttributes ia = new ImageAttributes();
                    ColorMatrix cm = new ColorMatrix();
                    cm.Matrix33 = this.FillOpacity / 255f;
                    ia.SetColorMatrix(cm);
                    // The integer destination rectangle becomes the three-point parallelogram that
                    // the ImageAttributes overload of DrawImage requires.
                    PointF[] destPoints = new PointF[] {
                                                          new PointF(pDestRect.X, pDestRect.Y),
                                                          new PointF(pDestRect.X + pDestRect.Width, pDestRect.Y),
                                                          new PointF(pDestRect.X, pDestRect.Y + pDestRect.Height)
                                                      };
                    RectangleF srcRect = pSourceRect;
                    m_oBackgroundGraphics.DrawImage(((pPDFBitmap as PDFBitmapGDI)).Bitmap, destPoints, srcRect, GraphicsUnit.Pixel, ia);
                    ia.Dispose();
                }
            }
        }
        /// <summary>
        /// Ignores m_bOCFlag. The image is drawn at its own pixel size at the given point, and a
        /// null image draws nothing.
        /// </summary>
        public override void DrawImageUnscaled(Image image, Point point)
        {
            if (image != null)
                m_oBackgroundGraphics.DrawImageUnscaled(image, new Rectangle(point, image.Size));
        }
        /// <summary>
        /// Passes this wrapper rather than the raw Graphics, so the image draws through this
        /// object's members. A null image draws nothing.
        /// </summary>
        public override void DrawImageUnscaled(DradeZa.PDFGraphics.DrawImage.ADrawImage pDrawImage, Point point)
        {
            if (pDrawImage != null)
                pDrawImage.DrawUnscaled(this, point);
        }

        /// <summary>
        /// Masks are not applied in this back end: the call only logs a silent message and draws
        /// nothing.
        /// </summary>
        public override void DrawMask(DradeZa.PDFGraphics.DrawImage.ADrawImage pDrawImage)
        {
            DradeZa.Util.PDFUtil.Report.MsgSilent("GDIPDFGraphicsUnbuffered", "ApplyMask failed");
        }

        /// <summary>
        /// Ignores m_bOCFlag and fills with the given colour directly.
        /// </summary>
        public override void Clear(Color pClearColor)
        {
            m_oBackgroundGraphics.Clear(pClearColor);
        }
        /// <summary>
        /// The temporary SolidBrush is disposed as soon as the fill completes.
        /// </summary>
        public override void ClearRectangle(Color pClearColor, RectangleF pRect)
        {
            // This fill ignores m_bOCFlag.
            using (SolidBrush pClearBrush = new SolidBrush(pClearColor))
                m_oBackgroundGraphics.FillRectangle(pClearBrush, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        /// <summary>
        /// Fill overloads without a brush use the current m_oFillBrush, and those with a brush use
        /// the given one.
        /// </summary>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillPath(((m_oFillBrush as PDFBrushGDI)).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
        }
        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillPath(((b as PDFBrushGDI)).Brush, (p as PDFGraphicsPathGDI).GraphicsPath);
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillRectangle(((m_oFillBrush as PDFBrushGDI)).Brush, x, y, width, height);
        }
        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillRectangle(((b as PDFBrushGDI)).Brush, x, y, width, height);
        }
        public override void FillRectangle(RectangleF rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillRectangle(((m_oFillBrush as PDFBrushGDI)).Brush, rect);
        }
        public override void FillRectangle(IPDFBrush brush, RectangleF rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillRectangle(((brush as PDFBrushGDI)).Brush, rect);
        }

        public override void FillEllipse(Rectangle rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillEllipse(((m_oFillBrush as PDFBrushGDI)).Brush, rect);
        }

        public override void FillEllipse(IPDFBrush b, Rectangle rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillEllipse(((b as PDFBrushGDI)).Brush, rect);
        }
        public override void FillEllipse(RectangleF rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillEllipse(((m_oFillBrush as PDFBrushGDI)).Brush, rect);
        }

        public override void FillEllipse(IPDFBrush b, RectangleF rect)
        {
            if (m_bOCFlag)
                m_oBackgroundGraphics.FillEllipse(((b as PDFBrushGDI)).Brush, rect);
        }

        /// <summary>
        /// Fills the Region held by the clip path wrapper rather than a GraphicsPath.
        /// </summary>
        public override void FillRegion(IPDFClipPath pPath)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillRegion(((m_oFillBrush as PDFBrushGDI)).Brush, ((pPath as PDFClipPathGDI)).Region);
            }
        }

        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillRegion(((b as PDFBrushGDI)).Brush, ((pPath as PDFClipPathGDI)).Region);
            }
        }

        /// <summary>
        /// The target rectangle is computed, and m_iLayerCount decremented, before the early
        /// return, so the count drops even when topLayer is this object or an unbuffered layer. A
        /// buffered layer's bitmap is drawn with this object's FillOpacity and then disposed.
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer, RectangleF pClipRect)
        {
            RectangleF flatClip = ReClip(pClipRect);
            m_iLayerCount -= 1;
            if ((object)topLayer == (object)this)
                return;
            if ((object)topLayer is PDFGraphicsGDIBuffered)
            {
                Image tLayerImage = (topLayer as PDFGraphicsGDIBuffered).CreateBitmap();
                this.DrawImage(tLayerImage, flatClip.X, flatClip.Y, flatClip.Width, flatClip.Height);
                tLayerImage.Dispose();
            }
            else
            {
                DradeZa.Util.PDFUtil.Report.MsgSilent("PDFGraphicsGDI", "Error attempting to flatten unbuffered GDI Layer!");
            }
        }

        /// <summary>
        /// Builds a bitmap layer covering the clip in device pixels. It returns null, without
        /// changing m_iLayerCount, when the clip collapses to zero width or height either before or
        /// after rounding.
        /// </summary>
        public override APDFGraphics NewGraphicsLayer(RectangleF pClipRect, Page pPage, bool pBuildSmask)
        {
            RectangleF clip = pClipRect;
            RectangleF mClip = ReClip(clip);
            if (mClip.Width == 0 || mClip.Height == 0)
                return null;
            RectangleF xClip = PDFRectangle.TransformRectangle(TransformElements, mClip);
            // g_height starts as the rounded device width and g_width as the rounded device
            // height. For example, a 200.4 by 99.6 device box gives 200 and 100, and
            // Bitmap(g_height, g_width) is then 200 pixels wide.
            int g_height = (int)Math.Round(xClip.Width);
            int g_width = (int)Math.Round(xClip.Height);
            int temp;
            // For rotations of 90 or 270 degrees the two sizes are swapped, so the same example
            // yields a 100 by 200 bitmap.
            if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
            {
                temp = g_height;
                g_height = g_width;
                g_width = temp;
            }
            if (g_height == 0 || g_width == 0)
                return null;
            APDFGraphics newLayer;
            // A flattener that is not building a soft mask creates its next layer through
            // PDFGraphicsGDIFlattener.FromGraphicsFlattened instead of allocating a bitmap.
            if (((object)this is PDFGraphicsGDIFlattener) && !pBuildSmask)
            {
                newLayer = PDFGraphicsGDIFlattener.FromGraphicsFlattened((this as PDFGraphicsGDIFlattener), m_iLayerCount + 1);
                (newLayer as PDFGraphicsGDI).SetupGraphicsState(this, false);
            }
            else
            {
                Bitmap graphicsBitmap = new Bitmap(g_height, g_width);
                newLayer = APDFGraphics.FromImage(this, false, graphicsBitmap, m_ePDFGraphicsType);
                // The layer clip covers the whole bitmap. The three-point Matrix maps mClip's
                // upper-left, upper-right and lower-left corners to (0,0), (g_height,0) and
                // (0,g_width), which places the clip region exactly onto the bitmap.
                newLayer.ClipPath = CreateClipPath(new RectangleF(0, 0, g_height, g_width));
                newLayer.Transform = new Matrix(mClip,
                    new[] { new PointF(0, 0), new PointF(g_height, 0), new PointF(0, g_width) }); //mClip in whitepaper, 3-point version
            }
            // Incremented only for a layer that was actually created, and decremented again by
            // FlatenLayer.
            m_iLayerCount += 1;
            if (pPage.EnableBlending)
                newLayer.EnableBlendMode();
            // The layer copies the settings but starts with normal blending, full opacity and no
            // soft mask. Opacity is applied once, when FlatenLayer draws the layer back using this
            // object's FillOpacity.
            newLayer.SetGraphicsSettings(GetGraphicsSettings());
            newLayer.BlendMode = Mirilix.Utilities.Redline.BlendModeEnum.BLEND_MODE_NORMAL;
            newLayer.FillOpacity = 255;
            newLayer.StrokeOpacity = 255;
            newLayer.SMaskData = null;
            return newLayer;
        }
        #endregion
    }
}
