/*
 * Implements the abstract PDF graphics surface on top of a System.Drawing Graphics object held in
 * m_oBackgroundGraphics. The drawing, clipping and transform members forward to it after casting
 * the abstract pens, brushes, paths and fonts back to their GDI wrappers. The factory methods hand
 * out those same wrappers, so objects passed back in are expected to come from them. Clip and
 * transform setters clear m_oClipScan, a cached list of clip rectangles that is rebuilt lazily
 * from the current clip and matrix. Most drawing calls return early when m_bOCFlag is false.
 * NewGraphicsLayer makes bitmap-backed child surfaces, FlatenLayer composites them back, and
 * m_iLayerCount tracks the depth between the two.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphicsWin
{
    public class PDFGraphicsGDI : APDFGraphics
    {
        /// <summary>
        /// Smallest stroke width that MinimumLineWidth reports for solid strokes; dashed strokes
        /// use GDI_MINIMUM_LINE_WIDTH_DASHED instead.
        /// </summary>
        private const float GDI_MINIMUM_LINE_WIDTH = 0.04f;
        private const float GDI_MINIMUM_LINE_WIDTH_DASHED = 1.0f;
        /// <summary>
        /// Returned by MinimumRectangleWidth only while printing; on screen the line minimum
        /// applies instead.
        /// </summary>
        private const float MINIMUM_RECTANGLE_WIDTH_PRINTING = 1.0f;

        /// <summary>
        /// The Graphics that the drawing, clipping and quality members work on. It stays null for
        /// inheritors built with the protected constructor until they assign it, and DPI falls back
        /// to 120 in that case.
        /// </summary>
        protected Graphics m_oBackgroundGraphics;
        /// <summary>
        /// Cached clip rectangles from ClipProcess.Rebuild. Null means stale, and the clip and
        /// transform setters in this class set it back to null so that ClipScan rebuilds it on the
        /// next read.
        /// </summary>
        protected BBRectangle[] m_oClipScan;

        #region Protected Constructor for Inheiritors
        /// <summary>
        /// Leaves the Graphics unset and does not call SetupGraphicsState. A subclass must assign
        /// m_oBackgroundGraphics before using the drawing or quality members, because they
        /// dereference it without a null check.
        /// </summary>
        protected PDFGraphicsGDI(APDFGraphicsType pPDFGraphicsType)
            : base(PDFGraphicsFactoryGDI.Instance, pPDFGraphicsType)
        {
            m_oBackgroundGraphics = null;
            m_oClipScan = null;
        }
        #endregion

        /// <summary>
        /// Stores the Graphics before calling SetupGraphicsState, so that setup runs with
        /// m_oBackgroundGraphics already set.
        /// </summary>
        public PDFGraphicsGDI(Graphics g, APDFGraphicsType pPDFGraphicsType)
            : base(PDFGraphicsFactoryGDI.Instance, pPDFGraphicsType)
        {
            m_oBackgroundGraphics = g;
            m_oClipScan = null;
            SetupGraphicsState();
        }
        /// <summary>
        /// Runs the base disposal first, then disposes the wrapped Graphics. The exception is a
        /// PDFGraphicsGDIFlattener instance, which leaves the Graphics undisposed.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);

            if (m_oBackgroundGraphics != null && !(this is PDFGraphicsGDIFlattener))
            {
                m_oBackgroundGraphics.Dispose();
            }
        }

        #region Factory

        /// <summary>
        /// Each factory method returns the GDI wrapper type that the drawing members later cast
        /// back to.
        /// </summary>
        public override IPDFBrush CreateBrush(BBColor pColor)
        {
            return new PDFBrushGDI(pColor);
        }

        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return new PDFBrushGDI(pColor);
        }

        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
        {
            return new PDFBrushLinearGradientGDI(pPoint1, pPoint2, pColor1, pColor2);
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath,
            BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
        {
            return new PDFBrushPathGradientGDI(pGradiantPath, pColor, pSuroundColors, pFocusScales);
        }

        /// <summary>
        /// Builds a tiling texture from the surface's bitmap and scales it by the reciprocal of the
        /// given factors. For example, pXScale 2 and pYScale 4 shrink each tile to half its width
        /// and a quarter of its height. The cast requires a PDFBitmapGDI surface.
        /// </summary>
        public override IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale)
        {
            TextureBrush oTextureBrush = new TextureBrush((Image)((PDFBitmapGDI)pTileBMP).Bitmap, WrapMode.Tile);
            oTextureBrush.ScaleTransform(1f / pXScale, 1f / pYScale);
            return new PDFBrushGDI(oTextureBrush);
        }

        /// <summary>
        /// Uses a width of 1 when no width is given.
        /// </summary>
        public override IPDFPen CreatePen(BBColor pColor)
        {
            return new PDFPenGDI(pColor, 1);
        }

        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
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

        public override IPDFGraphicsPath CreateGraphicsPath(Mirilix.Core.Graphics.BBRectangleF pRect)
        {
            return new PDFGraphicsPathGDI(pRect);
        }

        public override IPDFGraphicsPath CreateGraphicsPath(Mirilix.Core.Graphics.BBPointF[] pPoints, byte[] pTypes)
        {
            return new PDFGraphicsPathGDI(pPoints, pTypes);
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathGDI(pRect, pRadius);
        }

        /// <summary>
        /// Passes this surface to the new state object.
        /// </summary>
        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateGDI(this);
        }      

        #endregion

        #region Properties

        /// <summary>
        /// Reports the horizontal resolution of the Graphics, or 120 when no Graphics is attached.
        /// </summary>
        public override float DPI
        {
            get
            {
                if (m_oBackgroundGraphics == null)
                  return 120f;
                return m_oBackgroundGraphics.DpiX;
            }
        }

        public override object RawGraphics
        {
            get
            {
                return m_oBackgroundGraphics;
            }
        }

        #endregion

        #region Graphic Quality Property

        /// <summary>
        /// Collapses the GDI+ modes onto three values. HighSpeed, HighQuality and Half read back as
        /// Half; Invalid and None read back as None; Default reads back as Default.
        /// </summary>
        public override PDFPixelOffsetMode PixelOffsetMode
        {
            get
            {
                switch (m_oBackgroundGraphics.PixelOffsetMode)
                {                  
                    case PixelOffsetMode.Default:
                        return PDFPixelOffsetMode.Default;
                    case PixelOffsetMode.HighSpeed:
                    case PixelOffsetMode.HighQuality:
                    case PixelOffsetMode.Half:
                        return PDFPixelOffsetMode.Half;
                    case PixelOffsetMode.Invalid:
                    default:
                        return PDFPixelOffsetMode.None;
                }
            }
            // Unknown values are written as None, so only Default, None and Half ever reach the
            // Graphics.
            set
            {
                switch (value)
                {                  
                    case PDFPixelOffsetMode.Default:
                        m_oBackgroundGraphics.PixelOffsetMode = PixelOffsetMode.Default;
                        break;
                    case PDFPixelOffsetMode.None:
                    default:
                        m_oBackgroundGraphics.PixelOffsetMode = PixelOffsetMode.None;
                        break;
                    case PDFPixelOffsetMode.Half:
                        m_oBackgroundGraphics.PixelOffsetMode = PixelOffsetMode.Half;
                        break;
                }
            }
        }

        /// <summary>
        /// Default, HighQuality and AntiAlias read back as AntiAlias, while HighSpeed, None and
        /// Invalid read back as None.
        /// </summary>
        public override PDFSmoothingMode SmoothingMode
        {
            get
            {
                switch (m_oBackgroundGraphics.SmoothingMode)
                {                  
                    case SmoothingMode.Default:
                    case SmoothingMode.HighQuality:
                    case SmoothingMode.AntiAlias:
                        return PDFSmoothingMode.AntiAlias;
                    case SmoothingMode.Invalid:
                    default:
                        return PDFSmoothingMode.None;
                }
            }
            // Only None and AntiAlias are ever written, so a GDI mode such as HighQuality does not
            // survive a round trip through this property.
            set
            {
                switch (value)
                {
                    case PDFSmoothingMode.None:
                    default:
                        m_oBackgroundGraphics.SmoothingMode = SmoothingMode.None;
                        break;
                    case PDFSmoothingMode.AntiAlias:
                        m_oBackgroundGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                        break;
                }
            }
        }

        /// <summary>
        /// Default and both bilinear modes read as Bilinear, and High and both bicubic modes read
        /// as HighQualityBicubic. The rest, such as Low or NearestNeighbor, read as
        /// NearestNeighbor.
        /// </summary>
        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                switch (m_oBackgroundGraphics.InterpolationMode)
                {                 
                    case InterpolationMode.Default:
                    case InterpolationMode.Bilinear:
                    case InterpolationMode.HighQualityBilinear:
                        return PDFInterpolationMode.Bilinear;
                    case InterpolationMode.High:
                    case InterpolationMode.Bicubic:
                    case InterpolationMode.HighQualityBicubic:
                        return PDFInterpolationMode.HighQualityBicubic;
                    case InterpolationMode.Invalid:
                    default:
                        return PDFInterpolationMode.NearestNeighbor;
                }
            }
            // Writes Bilinear or HighQualityBicubic for those two values and NearestNeighbor for
            // any other input.
            set
            {
                switch (value)
                {                 
                    case PDFInterpolationMode.Bilinear:
                        m_oBackgroundGraphics.InterpolationMode = InterpolationMode.Bilinear;
                        break;
                    case PDFInterpolationMode.HighQualityBicubic:
                        m_oBackgroundGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        break;
                    default:
                        m_oBackgroundGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                        break;
                }
            }
        }

        #endregion

        #region Clip

        /// <summary>
        /// Always false in this class. NewGraphicsLayer reads it, so a subclass that returns true
        /// makes each new layer call EnableBlendMode.
        /// </summary>
        public virtual bool BlendModeEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only discards the cached clip scan so that it is rebuilt later; no GDI state changes.
        /// </summary>
        public override void EnableBlendMode()
        {
            m_oClipScan = null;
        }

        /// <summary>
        /// The graphics state records its clip CM first. Then the render bounds and the GDI clip
        /// are replaced by pClipRect, interpreted in the current world transform. The old clip is
        /// dropped rather than intersected.
        /// </summary>
        public override void InitializeClip(Mirilix.Core.Graphics.BBRectangleF pClipRect)
        {
            m_oCurrentGraphicsState.SetClipCM(this);
            m_oRenderBounds = pClipRect;
            m_oBackgroundGraphics.Clip = new System.Drawing.Region(
                WinExtentions.ToGDI(pClipRect));
            m_oClipScan = null;
        }

        /// <summary>
        /// Resets the render bounds to BBRectangleF.NotActuallyInfinite and records the clip CM,
        /// but leaves the GDI clip region as it is.
        /// </summary>
        public override void InitializeClip()
        {
            m_oRenderBounds = BBRectangleF.NotActuallyInfinite;
            m_oCurrentGraphicsState.SetClipCM(this);
            m_oClipScan = null;
        }

        /// <summary>
        /// Setting a region replaces the GDI clip and invalidates the clip scan; read the rebuilt
        /// rectangles through ClipScan afterwards.
        /// </summary>
        public virtual Region Clip
        {
            get
            {
                return m_oBackgroundGraphics.Clip;
            }
            set
            {
                m_oBackgroundGraphics.Clip = value;
                m_oClipScan = null;
            }
        }

        /// <summary>
        /// Bounds of the GDI clip in the current world coordinates, converted to BBRectangleF.
        /// </summary>
        public override Mirilix.Core.Graphics.BBRectangleF ClipBounds
        {
            get
            {
                return WinExtentions.ToBB(m_oBackgroundGraphics.ClipBounds);
            }
        }

        /// <summary>
        /// Narrows the existing clip to pRect in world coordinates and invalidates the cache first.
        /// </summary>
        public override void IntersectClip(Mirilix.Core.Graphics.BBRectangleF pRect)
        {
            m_oClipScan = null;
            m_oBackgroundGraphics.IntersectClip(WinExtentions.ToGDI(pRect));
        }

        /// <summary>
        /// Intersects the clip with a region built from the path's interior. pPDFGraphicsPath must
        /// be a PDFGraphicsPathGDI.
        /// </summary>
        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            m_oBackgroundGraphics.IntersectClip(new Region(((PDFGraphicsPathGDI)pPDFGraphicsPath).GraphicsPath));
        }

        /// <summary>
        /// When the cache is null, rebuilds the rectangle list from the clip region and the six
        /// transform elements, then stores and returns it. Later reads return the same array until
        /// a clip or transform change clears it.
        /// </summary>
        public virtual BBRectangle[] ClipScan
        {
            get
            {
                if (m_oClipScan == null)
                {
                    return m_oClipScan =
                    ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements);
                }
                return m_oClipScan;
            }
        }

        /// <summary>
        /// Does the same rebuild as the ClipScan getter without returning the result, for callers
        /// that only need the cache filled.
        /// </summary>
        protected virtual void UpdateClipScan()
        {
            if (m_oClipScan == null)
            {
                m_oClipScan =
                ClipProcess.Rebuild(m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements);
            }
        }

        /// <summary>
        /// Removes all clipping so the GDI clip becomes unbounded, and invalidates the cache.
        /// </summary>
        public virtual void ResetClip()
        {
            m_oBackgroundGraphics.ResetClip();
            m_oClipScan = null;
        }

        /// <summary>
        /// Squares clip to the device axes in three steps. Its four corners go through the current
        /// transform, their bounding box is taken in device space, and that box is mapped back
        /// through the inverted matrix. With an identity transform the result equals clip. Under a
        /// 45 degree rotation, the device box covers the rotated corners and so is larger than the
        /// rotated rectangle.
        /// </summary>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            BBPointF[] aoClipPoints = new BBPointF[4]
            {
                new BBPointF(clip.X, clip.Y),
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X, clip.Y + clip.Height),
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height),
            };
            BBMatrix oClipMatrix = this.Transform;
            GraphicUtil.TransformPoints(oClipMatrix, aoClipPoints);
            BBRectangleF oTransformedRect = GraphicUtil.FindBoundingBoxPoints(aoClipPoints);
            oClipMatrix.Invert();
            return PDFRectangle.TransformRectangle(oClipMatrix, oTransformedRect);
        }

        #endregion

        #region Transformation Matrix

        /// <summary>
        /// The setter invalidates the clip scan because the cached rectangles are computed with the
        /// transform elements.
        /// </summary>
        public override BBMatrix Transform
        {
            get
            {
                return WinExtentions.ToBB(m_oBackgroundGraphics.Transform);
            }
            set
            {
                m_oClipScan = null;
                m_oBackgroundGraphics.Transform = WinExtentions.ToGDI(value);
            }
        }

        /// <summary>
        /// The six GDI+ matrix elements in the order m11, m12, m21, m22, dx, dy.
        /// </summary>
        public override float[] TransformElements
        {
            get
            {
                return m_oBackgroundGraphics.Transform.Elements;
            }
        }

        /// <summary>
        /// Prepends a scale to the world transform and invalidates the clip scan.
        /// </summary>
        public override void ScaleTransform(float sx, float sy)
        {
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            m_oClipScan = null;
        }

        /// <summary>
        /// Angles of exactly 90, 180 and 270 prepend fixed matrices with exact 0 and ±1 entries.
        /// Computing sines and cosines in float for these angles would leave small residues. Other
        /// angles, including -90 or 360, take the general rotation. Zero returns before the cache
        /// is touched, since nothing changes.
        /// </summary>
        public override void RotateTransform(float angle)
        {
            if (angle == 0)
            {
                return;
            }
            else if (angle == 90)
            {
                m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(0, 1, -1, 0, 0, 0));
            }
            else if (angle == 180)
            {
                m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, 0, 0));
            }
            else if (angle == 270)
            {
                m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(0, -1, 1, 0, 0, 0));
            }
            else
            {
                m_oBackgroundGraphics.RotateTransform(angle);
            }
            m_oClipScan = null;
        }

        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            m_oClipScan = null;
        }

        public override void MultiplyTransform(BBMatrix m)
        {
            m_oBackgroundGraphics.MultiplyTransform(WinExtentions.ToGDI(m));
            m_oClipScan = null;
        }

        /// <summary>
        /// Returns the world transform to identity; the clip region itself is not reset.
        /// </summary>
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            m_oClipScan = null;
        }

        /// <summary>
        /// Keeps two matrices in step: the graphics state's CM gets pMatrix prepended, and the GDI
        /// transform gets the same prepend. NormalizeLineWidths runs last, after both matrices
        /// include pMatrix, and adjusts the stroke pen.
        /// </summary>
        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            m_oCurrentGraphicsState.CM.MultiplyPrepend(pMatrix);
            m_oBackgroundGraphics.MultiplyTransform(WinExtentions.ToGDI(pMatrix));
            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        #endregion

        #region Drawing Lines

        /// <summary>
        /// Draws with the current stroke pen. Like the other drawing calls, it does nothing while
        /// m_bOCFlag is false.
        /// </summary>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// The pen must be a PDFPenGDI, such as one returned by CreatePen, or the cast fails.
        /// </summary>
        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Integer endpoints are passed to the float overload of Graphics.DrawLine.
        /// </summary>
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, x2, y2);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);
        }

        #endregion

        #region Drawing Rectangles

        /// <summary>
        /// Outlines the rectangle with the current stroke pen, in world coordinates.
        /// </summary>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, x, y, width, height);
        }

        public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, x, y, width, height);
        }

        /// <summary>
        /// The integer rectangle is converted with WinExtentions.ToGDI before drawing.
        /// </summary>
        public override void DrawRectangle(BBRectangle pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, WinExtentions.ToGDI(pRect));
        }

        public override void DrawRectangle(IPDFPen p, BBRectangle pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, WinExtentions.ToGDI(pRect));
        }

        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        public override void DrawRectangle(IPDFPen p, BBRectangleF pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        #endregion

        #region Drawing Text

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawString(text, ((BBFontGDI)font).Font, ((PDFBrushGDI)brush).Brush, x, y);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, 
            bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            // Copies GenericTypographic, which lays out text without the extra padding GDI+ adds
            // by default. It then centers the text horizontally and vertically on request. The
            // copy is disposed after drawing.
            StringFormat oFormat = new StringFormat(StringFormat.GenericTypographic);
            oFormat.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
            oFormat.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
            m_oBackgroundGraphics.DrawString(
                text, ((BBFontGDI)font).Font, ((PDFBrushGDI)brush).Brush, WinExtentions.ToGDI(rect), oFormat);
            oFormat.Dispose();
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            // Draws through TextRenderer instead of Graphics.DrawString, using only the brush's
            // color on a transparent background. The flags are cast directly, so BBTextFormatFlags
            // values must match TextFormatFlags numerically.
            TextRenderer.DrawText(m_oBackgroundGraphics, text, ((BBFontGDI)font).Font,
                    WinExtentions.ToGDI(rect), WinExtentions.ToGDIColor(brush.Color), Color.Transparent, (TextFormatFlags)pTextFormatFlags);
        }

        #endregion

        #region Drawing Elipses

        /// <summary>
        /// Cubic Bézier from (x1, y1) to (x2, y2) with control points (cx1, cy1) and (cx2, cy2),
        /// stroked with the current pen.
        /// </summary>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1,
            float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1,
            float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
        }

        /// <summary>
        /// Outlines the ellipse inscribed in rect with the current stroke pen.
        /// </summary>
        public override void DrawEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, WinExtentions.ToGDI(rect));
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, WinExtentions.ToGDI(rect));
        }

        public override void DrawEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, WinExtentions.ToGDI(rect));
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, WinExtentions.ToGDI(rect));
        }

        /// <summary>
        /// Sweeps under one degree in either direction are skipped, even before the m_bOCFlag
        /// check. A sweep of 0.5 draws nothing, while -1 draws.
        /// </summary>
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (Math.Abs(pSweepAngle) < 1)
                return;

            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawArc(((PDFPenGDI)m_oStrokePen).Pen, WinExtentions.ToGDI(rect), pStartAngle, pSweepAngle);
        }

        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (Math.Abs(pSweepAngle) < 1)
                return;

            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, WinExtentions.ToGDI(rect), pStartAngle, pSweepAngle);
        }

        #endregion

        #region Drawing Paths

        /// <summary>
        /// Rewrites a trailing close-subpath flag as an explicit line. When the last type carries
        /// bit 0x80, it searches back for the most recent start point (type 0), clears the flag
        /// with XOR and appends a copy of that start point as a line point (type 1). For types {0,
        /// 1, 0x81}, the result is {0, 1, 1, 1}, with point 0 repeated at the end. With no close
        /// flag or no start point, both lists are left untouched.
        /// </summary>
        private void ReplaceClosePathWithLine(List<byte> pTypes, List<PointF> pPoints)
        {
            // If we close the path then replace close path
            if (pTypes.Count > 0 && (pTypes[pTypes.Count - 1] & 0x80) != 0)
            {
                for (int i = pTypes.Count - 1; i >= 0; i--)
                {
                    if (pTypes[i] == 0)
                    {
                        pTypes[pTypes.Count - 1] = (byte)(pTypes[pTypes.Count - 1] ^ 0x80); // 1000 0000
                        pPoints.Add(pPoints[i]);
                        pTypes.Add(1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Strokes the path with the current pen. Unless printing with PCLVectorCorrection on, the
        /// path goes to GDI+ unchanged.
        /// </summary>
        public override void DrawPath(IPDFGraphicsPath pGraphicsPath)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Splits each subpath into its own drawn path.  
            // This is required to correct a bug when dealing with dots in the PCL driver
            if (IsPrinting && WinPreferencesBase.Keg.PCLVectorCorrection)
            {
                // My way of moving closepath to the beginning of each subpath
                // 1xx xxxx for closepath seems to be the magic bit
                const int closePath = 128;

                // In the splitting branch, a null or empty GDI path draws nothing.
                GraphicsPath oOriginalGraphicsPath = ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath;
            
                if (oOriginalGraphicsPath != null && oOriginalGraphicsPath.PointCount > 0)
                {
                    byte[] aoPathTypes = oOriginalGraphicsPath.PathTypes;
                    PointF[] aoPathPoints = oOriginalGraphicsPath.PathPoints;

                    // iLastIndex marks where the current chunk starts; iNextIndex scans forward to
                    // a close flag or to the last point.
                    int iLastIndex = 0;
                    int iNextIndex = 0;

                    // Example for types {0, 1, 0x81, 0, 1}: at index 2 the close flag ends chunk
                    // 0..2, which is drawn with its closure turned into a line back to point 0.
                    // iLastIndex then becomes 3, and chunk 3..4 is drawn when the scan reaches the
                    // last index. Chunks split only at close flags, so consecutive open subpaths
                    // stay in one drawn path.
                    for (int i = aoPathTypes.Length - 1; iNextIndex <= i; iNextIndex++)
                    {
                        if ((aoPathTypes[iNextIndex] & closePath) == closePath || iNextIndex == i)
                        {
                            // When the first chunk reaches the last point there is nothing to
                            // split, so the original path is drawn as is, close flag included.
                            if (iLastIndex == 0 && iNextIndex == i)
                            {
                                m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, oOriginalGraphicsPath);
                            }
                            else
                            {
                                // for all the subpaths
                                List<byte> aoTypes = new List<byte>();
                                List<PointF> aoPoints = new List<PointF>();

                                int iPathCount = 0;
                                for (int a = iLastIndex; a <= iNextIndex; a++)
                                {
                                    aoTypes.Add(aoPathTypes[a]);
                                    aoPoints.Add(aoPathPoints[a]);
                                    iPathCount++;
                                }
                    
                                //Now Remove Close

                                // If we close the path then replace close path
                                ReplaceClosePathWithLine(aoTypes, aoPoints);

                                // Each chunk becomes a temporary GraphicsPath, which the using
                                // block disposes after the stroke.
                                using (GraphicsPath oGraphicsPath =
                                    new GraphicsPath(aoPoints.ToArray(), aoTypes.ToArray()))
                                { 
                                    m_oBackgroundGraphics.DrawPath(
                                        ((PDFPenGDI)m_oStrokePen).Pen, oGraphicsPath); 
                                }
                                    
                                iLastIndex =  iNextIndex + 1;
                            }
                        }
                    }
                
                    return;
                }
            }
            else
            {
                m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath);
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.DrawPath(((PDFPenGDI)pen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
        }

        /// <summary>
        /// Only DrawImageTiny bitmaps are accepted; any other type throws NotImplementedException.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = new CancellationToken?())
        {
            if (!m_bOCFlag)
            {
                return;
            }
            if (pPDFBitmap is DrawImageTiny)
            {
                ImageAttributes oImageAttr = null;

                // Dim values below 255 turn the image into a lightened grayscale. A value of 255
                // or more draws it unchanged, with no attributes.
                if (pDimValue < 255)
                {
                    // Lift added to each color channel. Dim 128 gives 1 - 128/255 × 1.33, about
                    // 0.33. The lift reaches 0 at about 192, so dim values 192 to 254 give plain
                    // grayscale. Dim 0 gives a lift of 1, which washes the image out to white.
                    float flt_Alpha = 1f - (((float)pDimValue) / 255f) * 1.33f;

                    if (flt_Alpha < 0)
                    {
                        flt_Alpha = 0;
                    }

                    // Each output color channel is 0.3 R + 0.59 G + 0.11 B of the source plus the
                    // lift from the last row, so all three channels become the same gray; source
                    // alpha passes through unchanged.
                    float[][] ptsa = 
                    {   new float[]{ .3f, .3f,  .3f, 0, 0}, // accounting for color 
                        new float[]{ .59f, .59f, .59f, 0, 0},
                        new float[]{ .11f, .11f, .11f, 0, 0},
                        new float[]{  0,  0, 0, 1f, 0}, // Alpha
                        new float[]{  flt_Alpha,  flt_Alpha, flt_Alpha, 0, 1}, // Translation
                    };

                    ColorMatrix colorMatrix = new ColorMatrix(ptsa);

                    oImageAttr = new ImageAttributes();

                    oImageAttr.SetColorMatrix(colorMatrix);
                }

                ((DrawImageTiny)pPDFBitmap).Draw(m_oBackgroundGraphics, m_oBackgroundRect, oImageAttr, pProgressUpdate, pCancel);

            }
            else
            {
                throw new NotImplementedException(
                    "PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }

        }

        /// <summary>
        /// Draws a platform bitmap into the given rectangle, dimmed when a dim value below 255 is given.
        /// </summary>
        public void DrawPlatformBitmap(Bitmap pBitmap, BBRectangle pRectangle, int? pDimValue)
        {
            ImageAttributes oImageAttr = null;

            // A null dim value and a value of 255 or more both skip the color matrix. Below 255,
            // the same grayscale lift as in DrawImage applies; for example, dim 64 gives a lift of
            // about 0.67.
            if (pDimValue != null)
            {
                if (pDimValue < 255)
                {
                    float flt_Alpha = 1f - (((float)pDimValue.Value) / 255f) * 1.33f;

                    if (flt_Alpha < 0)
                    {
                        flt_Alpha = 0;
                    }

                    float[][] ptsa = 
                {   new float[]{ .3f, .3f,  .3f, 0, 0}, // accounting for color 
                    new float[]{ .59f, .59f, .59f, 0, 0},
                    new float[]{ .11f, .11f, .11f, 0, 0},
                    new float[]{  0,  0, 0, 1f, 0}, // Alpha
                    new float[]{  flt_Alpha,  flt_Alpha, flt_Alpha, 0, 1}, // Translation
                };

                    ColorMatrix colorMatrix = new ColorMatrix(ptsa);

                    oImageAttr = new ImageAttributes();

                    oImageAttr.SetColorMatrix(colorMatrix);
                }
            }

            // Scales the whole bitmap, measured in pixels, into pRectangle. This method draws
            // regardless of m_bOCFlag.
            m_oBackgroundGraphics.DrawImage(pBitmap, WinExtentions.ToGDI(pRectangle), 0, 0, pBitmap.Width, pBitmap.Height, GraphicsUnit.Pixel, oImageAttr);
        }

        /// <summary>
        /// Hands the Graphics and m_oBackgroundRect to the bitmap's own Draw, passing progress and
        /// cancellation through. Bitmaps that are not IRenderableBitmapGDI throw.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = new CancellationToken?())
        {
            if (!m_bOCFlag)
            {
                return;
            }
            if (pPDFBitmap is IRenderableBitmapGDI)
            {
                ((IRenderableBitmapGDI)pPDFBitmap).Draw(m_oBackgroundGraphics, m_oBackgroundRect, pProgressUpdate, pCancel);
            }
            else
            {
                throw new NotImplementedException(
                    "PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }

        }

        /// <summary>
        /// A StripedBitmapGDI draws the strip at pIndex. A DrawImageTiny is accepted only for index
        /// 0, so any other index for it, or any other bitmap type, throws. Both receive the current
        /// six transform elements.
        /// </summary>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, int pDimValue)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            if (pPDFBitmap is StripedBitmapGDI)
            {
                ((StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, pDimValue: pDimValue, pIndex: pIndex);
            }
            else if (pPDFBitmap is DrawImageTiny && pIndex == 0)
            {
                ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, pDimValue: pDimValue);
            }
            else
            {
                throw new NotImplementedException(
                    "PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }
        }

        /// <summary>
        /// Same dispatch as the dimmed overload, with no dim value passed on.
        /// </summary>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            if (pPDFBitmap is StripedBitmapGDI)
            {
                ((StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, pIndex: pIndex);
            }
            else if (pPDFBitmap is DrawImageTiny && pIndex == 0)
            {
                ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements);
            }
            else
            {
                throw new NotImplementedException(
                    "PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }
        }

        /// <summary>
        /// Only PDFBitmapGDI surfaces are drawn. Other surface types return silently, before
        /// m_bOCFlag is even checked.
        /// </summary>
        public override void DrawRenderSurface(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface pPDFBitmap,
            float x, float y, float width, float height)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                {
                    return;
                }

                // A fully opaque fill draws directly. Otherwise, an identity color matrix with its
                // alpha scale set to FillOpacity / 255 fades the bitmap, so FillOpacity 128 draws
                // at about 50 percent.
                if (FillOpacity == 255)
                {
                    m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, x, y, width, height);
                }
                else
                {
                    ImageAttributes oAttributes = new ImageAttributes();
                    ColorMatrix oColorMatrix = new ColorMatrix();
                    oColorMatrix.Matrix33 = FillOpacity / 255.0f;

                    oAttributes.SetColorMatrix(oColorMatrix);

                    // GDI+ takes the three destination points as upper-left, upper-right and
                    // lower-left; the fourth corner follows from them.
                    PointF[] aDestinationPoints = new PointF[3]
                    {
                        new PointF(x, y),
                        new PointF(x+width, y),
                        new PointF(x, y+height)
                    };

                    RectangleF oSourceRect = new RectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height);

                    m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, aDestinationPoints, oSourceRect, GraphicsUnit.Pixel, oAttributes);
                    oAttributes.Dispose();

                }
            }
        }

        /// <summary>
        /// Draws the pSourceRect part of the bitmap, measured in pixels, into pDestRect, fading by
        /// FillOpacity like the overload above.
        /// </summary>
        public virtual void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                {
                    return;
                }

                if (FillOpacity == 255)
                {
                    m_oBackgroundGraphics.DrawImage(
                        ((PDFBitmapGDI)pPDFBitmap).Bitmap,
                        WinExtentions.ToGDI(pDestRect),
                        pSourceRect.X,
                        pSourceRect.Y,
                        pSourceRect.Width,
                        pSourceRect.Height,
                        GraphicsUnit.Pixel);
                }
                else
                {
                    ImageAttributes oAttributes = new ImageAttributes();
                    ColorMatrix oColorMatrix = new ColorMatrix();
                    oColorMatrix.Matrix33 = FillOpacity / 255.0f;

                    oAttributes.SetColorMatrix(oColorMatrix);

                    PointF[] aDestinationPoints = new PointF[3]
                    {
                        new PointF(pDestRect.X, pDestRect.Y),
                        new PointF(pDestRect.X+pDestRect.Width, pDestRect.Y),
                        new PointF(pDestRect.X, pDestRect.Y+pDestRect.Height)
                    };

                    // The opacity branch draws the requested source rectangle, like the opaque branch.
                    RectangleF oSourceRect = new RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);

                    m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, aDestinationPoints, oSourceRect, GraphicsUnit.Pixel, oAttributes);
                    oAttributes.Dispose();

                }
            }
        }

        /// <summary>
        /// Draws the whole bitmap onto the parallelogram that destPoints gives in world
        /// coordinates. The points go through the current matrix and are drawn under an identity
        /// transform. The finally block puts the saved matrix back even if drawing throws.
        /// </summary>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (!m_bOCFlag)
                {
                    return;
                }
                BBMatrix m = this.Transform;

                try
                {
                    // Identity is set so that GDI+ does not transform the already-transformed
                    // points a second time.
                    this.Transform = BBMatrix.Identity;
                    m.TransformPoints(destPoints);

                    Bitmap oBitmap = ((PDFBitmapGDI)pPDFBitmap).Bitmap;

                    RectangleF oSource = new RectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height);

                    PointF[] oDest = WinExtentions.ToGDI(destPoints);

                    // Same opaque-or-faded choice as the other DrawRenderSurface overloads.
                    if (FillOpacity == 255)
                    {
                        m_oBackgroundGraphics.DrawImage(oBitmap, oDest, oSource, GraphicsUnit.Pixel);
                    }
                    else
                    {
                        ImageAttributes oAttributes = new ImageAttributes();
                        ColorMatrix oColorMatrix = new ColorMatrix();
                        oColorMatrix.Matrix33 = FillOpacity / 255.0f;

                        oAttributes.SetColorMatrix(oColorMatrix);
                        
                        m_oBackgroundGraphics.DrawImage(oBitmap, oDest, oSource, GraphicsUnit.Pixel, oAttributes);
                        oAttributes.Dispose();
                    }
                }
                finally
                {
                    this.Transform = m;
                }
            }
        }

        /// <summary>
        /// DrawImageBitmap wrappers go to DrawImage with their inner image and the snap mode. Other
        /// surfaces are drawn whole into the orthogonal bounding box of pDrawToRect, snapped
        /// according to pSnapMode.
        /// </summary>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // A drawimage bitmap can determine if it should smooth or not, so we have to catch that
            DrawImageBitmap pDrawImageBitmap = pPDFBitmap as DrawImageBitmap;
            if (pDrawImageBitmap != null)
            {
                DrawImage(pDrawImageBitmap.DrawImage, pDrawToRect, pSnapMode: pSnapMode);
            }
            else
            {
                DrawRenderSurface(pPDFBitmap, pDrawToRect.GetBoundingRectOrthogonal(pSnapMode),
                    new BBRectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height));
            }
        }

        /// <summary>
        /// Unlike the other DrawImage overloads, this one ignores a bitmap that is not
        /// IRenderableBitmapGDI instead of throwing. A GDI bitmap draws itself into pDrawToRect.
        /// </summary>
        public override void DrawImage(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap pPDFBitmap,
            Mirilix.Core.Graphics.BBRectangleF pDrawToRect,
            Action pProgressUpdate = null, CancellationToken? pCancel = new CancellationToken?(),
            DradeZa.PDFTypes.Extended.PixelSnapMode pSnapMode = DradeZa.PDFTypes.Extended.PixelSnapMode.Grow)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            if (pPDFBitmap is IRenderableBitmapGDI)
            {
                ((IRenderableBitmapGDI)pPDFBitmap).Draw(m_oBackgroundGraphics, m_oBackgroundRect, pDrawToRect,
                    pProgressUpdate, pCancel);
            }
        }

        /// <summary>
        /// Draws at the bitmap's own pixel size with its top-left corner at point. Null or non-GDI
        /// surfaces are ignored, and m_bOCFlag is not consulted.
        /// </summary>
        public override void DrawRenderSurfaceUnscaled(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface pPDFBitmap, Mirilix.Core.Graphics.BBPoint point)
        {
            if (pPDFBitmap != null)
            {
                if (pPDFBitmap is PDFBitmapGDI)
                {
                    m_oBackgroundGraphics.DrawImageUnscaled(((PDFBitmapGDI)pPDFBitmap).Bitmap, new Rectangle(point.ToGDI(), pPDFBitmap.Size.ToGDI()));
                }
            }
        }

        /// <summary>
        /// Passes this surface to the bitmap's DrawUnscaled. Null and non-GDI bitmaps are ignored.
        /// </summary>
        public override void DrawImageUnscaled(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap pPDFBitmap, Mirilix.Core.Graphics.BBPoint point)
        {
            if (pPDFBitmap != null)
            {
                if (pPDFBitmap is IRenderableBitmapGDI)
                {
                    ((IRenderableBitmapGDI)pPDFBitmap).DrawUnscaled(this, point);
                }
            }
        }

        #region GDI Only
        /// <summary>
        /// This class applies no masks; the call only reports a failure message.
        /// </summary>
        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            PDFUtil.Report.Msg(@"GDIPDFGraphicsUnbuffered", "ApplyMask failed");
        }
        #endregion

        #endregion

        #region Clearing Methods

        /// <summary>
        /// Clears with the converted color; m_bOCFlag is not consulted.
        /// </summary>
        public override void Clear(BBColor pClearColor)
        {
            m_oBackgroundGraphics.Clear(WinExtentions.ToGDIColor(pClearColor));
        }

        /// <summary>
        /// Always fills opaquely. Alpha 0 becomes white, alpha 255 keeps the color, and any other
        /// alpha keeps the RGB values but forces alpha to 255, so 0x80FF0000 fills as 0xFFFF0000.
        /// The fill goes through FillRectangle, so the current clip and transform apply.
        /// </summary>
        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            Color c = Color.White;

            switch (pClearColor.A)
            {
                case 0:
                    c = Color.White;
                    break;
                case 255:
                    c = pClearColor.ToGDIColor();
                    break;
                default:
                    {
                        // unchecked is needed because 0xff000000 is larger than int.MaxValue.
                        c = Color.FromArgb(pClearColor.ToArgb() | unchecked((int)0xff000000));
                        break;
                    }
            }
            using (SolidBrush oBrush = new SolidBrush(c))
                m_oBackgroundGraphics.FillRectangle(oBrush, pRect.X, pRect.Y, pRect.Width, pRect.Height);
        }

        public override void RemoveTransparency()
        {
        }

        #endregion

        #region FillPath

        /// <summary>
        /// Fills with the current fill brush, which must be a PDFBrushGDI.
        /// </summary>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
        }

        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillPath(((PDFBrushGDI)b).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
        }

        #endregion

        #region FillRectangle

        /// <summary>
        /// m_oFillBrush must be a PDFBrushGDI, or the cast fails.
        /// </summary>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, x, y, width, height);
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)b).Brush, x, y, width, height);
        }

        public override void FillRectangle(BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, WinExtentions.ToGDI(rect));
        }

        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)brush).Brush, WinExtentions.ToGDI(rect));
        }

        #endregion

        #region FillElipse

        /// <summary>
        /// Fills the ellipse inscribed in rect with the current fill brush.
        /// </summary>
        public override void FillEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, WinExtentions.ToGDI(rect));
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, WinExtentions.ToGDI(rect));
        }

        public override void FillEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, WinExtentions.ToGDI(rect));
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, WinExtentions.ToGDI(rect));
        }

        #endregion

        #region FillRegion

        /// <summary>
        /// Declared virtual here rather than as overrides, because these overloads take a GDI
        /// Region.
        /// </summary>
        public virtual void FillRegion(Region pRegion)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)m_oFillBrush).Brush, pRegion);
        }

        public virtual void FillRegion(IPDFBrush b, Region pRegion)
        {
            if (!m_bOCFlag)
            {
                return;
            }
            m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
        }

        #endregion

        #region Graphics Layers

        // Clip Rect is already in render sapce
        public override void FlatenLayer(APDFGraphics topLayer, BBRectangleF pClipRect)
        {
            // ReClip squares pClipRect to the device axes; the resulting rectangle is where the
            // layer's bitmap is drawn back.
            BBRectangleF oRect = ReClip(pClipRect);

            // We now are at a lesser layer
            m_iLayerCount--;

            // The layer count drops before the self check. Each layer returned by NewGraphicsLayer
            // is therefore matched by one call here, even when topLayer is this.
            if (topLayer == this)
            {
                return;
            }
            // Only buffered layers have a bitmap to composite. It is drawn into oRect through
            // DrawRenderSurface, so this surface's current FillOpacity fades the whole layer.
            // Unbuffered layers only produce a report message.
            if (topLayer is PDFGraphicsGDIBuffered)
            {               
                Bitmap oBitmap = ((PDFGraphicsGDIBuffered)topLayer).BackgroundBitmap;
                ((PDFGraphicsGDI)this).DrawRenderSurface(
                    new PDFBitmapGDI(oBitmap),
                    oRect.X, oRect.Y, oRect.Width, oRect.Height);
            }
            else
            {
                PDFUtil.Report.Msg("PDFGraphicsGDI", "Error attempting to flatten unbuffered GDI Layer!");
            }
        }

        /// <summary>
        /// Creates an offscreen surface covering pClipRect. ReClip squares the clip to the device
        /// axes, and its device size, rounded to whole pixels, becomes the bitmap size; for
        /// example, 99.6 by 50.4 gives 100 by 50. The method returns null when the rectangle is
        /// empty before or after rounding.
        /// </summary>
        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            BBRectangleF oOrigionalRect = pClipRect;

            BBRectangleF oBBRect = ReClip(oOrigionalRect);
            // if rendering to empty clip
            if (oBBRect.Width == 0 || oBBRect.Height == 0)
            {
                return null;
            }

            BBRectangleF oTransformRect = DradeZa.PDFTypes.Extended.PDFRectangle.TransformRectangle(TransformElements, oBBRect);

            int iWidth = (int)Math.Round(oTransformRect.Width);
            int iHeight = (int)Math.Round(oTransformRect.Height);
            // Number of degrees to rotate the transform by (must be multiple of 90)
            if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
            {
                // Transposed Dimensions
                int swap = iWidth;
                // MatrixRotationBy90 % 180 == 90 holds for 90 and 270 degree rotations, and only
                // then are the rounded sizes exchanged.
                iWidth = iHeight;
                iHeight = swap;
            }
            
            if (iWidth == 0 || iHeight == 0)
            {
                return null;
            }

            PDFGraphicsGDI oPDFGraphics;
            // check flattener cache
            if (this is PDFGraphicsGDIFlattener && !pBuildSmask)
            {
                // A flattener that is not building a soft mask reuses a surface for layer depth
                // m_iLayerCount + 1 and sets up its graphics state from this surface, so no new
                // bitmap is allocated.
                oPDFGraphics = PDFGraphicsGDIFlattener.FromGraphicsFlattened(
                    (PDFGraphicsGDIFlattener)this, m_iLayerCount + 1);
                oPDFGraphics.SetupGraphicsState(this, false);
            }
            else
            {
                // Otherwise, a new 32-bit ARGB bitmap of the computed size backs the layer.
                PDFBitmapGDI oBitmap = new PDFBitmapGDI(iWidth, iHeight,
                    PDFPixelFormat.Format32bppArgb);

                oPDFGraphics =
                    (PDFGraphicsGDI)APDFGraphics.FromImage(this, false, oBitmap, m_ePDFGraphicsType);

                // The clip is set before the transform, so it covers exactly the bitmap's pixels.
                // The transform then maps oBBRect's corners to (0, 0), (iWidth, 0) and (0,
                // iHeight), so drawing in this surface's coordinates lands inside the bitmap.
                oPDFGraphics.Clip = new Region(new Rectangle(0, 0, iWidth, iHeight));
                oPDFGraphics.Transform = new BBMatrix(oBBRect,
                    new BBPointF(0, 0), new BBPointF(iWidth, 0), new BBPointF(0, iHeight));
                // Resets the new surface's render bounds and records its clip CM, leaving the
                // pixel-space clip in place.
                oPDFGraphics.InitializeClip();
                
            }

            // Incremented only when a layer is returned, which pairs it with the decrement in
            // FlatenLayer.
            m_iLayerCount++;
            
            if (BlendModeEnabled)
            {
                // Reset the clip only
                oPDFGraphics.EnableBlendMode();
            }
            // The layer copies OCFlag but starts with no blend mode, full fill and stroke opacity
            // and no SMask data, so drawing inside it is not faded. FlatenLayer later applies this
            // surface's FillOpacity to the whole result through DrawRenderSurface.
            oPDFGraphics.OCFlag = OCFlag;

            oPDFGraphics.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.None;
            oPDFGraphics.FillOpacity = 255;
            oPDFGraphics.StrokeOpacity = 255;
            oPDFGraphics.SMaskData = null;

            return oPDFGraphics;
        }

        /// <summary>
        /// This surface exposes no render surface and returns null.
        /// </summary>
        public override IRenderSurface GetRenderSurface()
        {
            return null;
        }

        #endregion

        #region Variable Width Lines

        /// <summary>
        /// Any non-solid dash style gets a minimum of 1.0; solid strokes get 0.04.
        /// </summary>
        public override float MinimumLineWidth
        {
            get
            {
                if (m_oCurrentGraphicsState.StrokeDashStyle != PDFDashStyle.Solid)
                {
                    return GDI_MINIMUM_LINE_WIDTH_DASHED;
                }
                return GDI_MINIMUM_LINE_WIDTH;
            }
        }

        /// <summary>
        /// While printing, the minimum is 1.0 regardless of dash style; on screen, it matches
        /// MinimumLineWidth.
        /// </summary>
        public override float MinimumRectangleWidth
        {
            get
            {
                if (!IsPrinting)
                {
                    return MinimumLineWidth;
                }

                return MINIMUM_RECTANGLE_WIDTH_PRINTING;
            }
        }

        #endregion

        #region GraphicsState

        /// <summary>
        /// The token from Graphics.Save is stored on the current state object before base.PushGS
        /// runs, so it belongs to the state being pushed.
        /// </summary>
        public override void PushGS(DradeZa.PDFGraphics.GSCloneEnum pCloneEnum)
        {
            ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).GraphicsState = m_oBackgroundGraphics.Save();
            base.PushGS(pCloneEnum);
        }

        /// <summary>
        /// base.PopGS runs first, and the token then read from the current state goes to
        /// Graphics.Restore. That restores the GDI transform, clip and quality settings saved by
        /// the matching PushGS.
        /// </summary>
        public override void PopGS()
        {
            base.PopGS();
            m_oBackgroundGraphics.Restore(((PDFGraphicsStateGDI)m_oCurrentGraphicsState).GraphicsState);
        }

        #endregion
    }
}
