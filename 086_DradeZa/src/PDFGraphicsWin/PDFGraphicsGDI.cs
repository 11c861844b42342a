using System;
using System.Threading;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphicsWin.DrawImage;

#region Using directives

using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Logger;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix;

#endregion

namespace DradeZa.PDFGraphicsWin
{
    public class PDFGraphicsGDI : APDFGraphics
    {
                /// <summary>
        /// Since we snap to device space on certain calculations, we can draw one pixel wide indiscriminantly. The larger width makes it more clear on
        /// 2xLegacy GPS devices.
        /// </summary>
        private const float GDI_MINIMUM_LINE_WIDTH = 0.04f;

        /// <summary>
        /// Lines with dashed substyles are not as simple as using the 
        /// DashPattern property of a Pen. The DashPattern is the length 
        /// of each only in PenWidth step. When the DashStyle type is 
        /// Custom, Our DashPattern[] may actually contain Zero lenth
        /// patterns that create dash dots. Since GDI+ Pen width, even one, is 
        /// relatively wide we need to separate custom dash style lines and give
        /// them a reduced width than what DashPattern implies.
        /// </summary>
        private const float GDI_MINIMUM_LINE_WIDTH_DASHED = 0.5f;

        /// <summary>
        /// When printing, we will adjust up the width fo the pen when the calculated hairline size is under this value.
        /// </summary>
        private const float MINIMUM_RECTANGLE_WIDTH_PRINTING = 1;

        /// <summary>
        /// The GDI Graphics object.
        /// </summary>
        protected System.Drawing.Graphics m_oBackgroundGraphics;             // This is the actual Graphics object for the Tab

        /// <summary>
        /// A precalculated scanline algorithm based on the current Graphics.Clip region when particular
        /// blend modes are used.
        /// </summary>
        protected BBRectangle[] m_oClipScan;

        /// <summary>
        /// Constructor
        /// </summary>
        protected PDFGraphicsGDI(APDFGraphicsType pPDFGraphicsType)
                : base(PDFGraphicsFactoryGDI.Instance, pPDFGraphicsType)
        {
            m_oBackgroundGraphics = null;
            m_oClipScan = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PDFGraphicsGDI(System.Drawing.Graphics g, APDFGraphicsType pPDFGraphicsType) 
			: base(PDFGraphicsFactoryGDI.Instance, pPDFGraphicsType)
        {
			// This object takes ownership of g, which Dispose releases unless this is a Flattener.
			m_oBackgroundGraphics = g;
            m_oClipScan = null;
			SetupGraphicsState();
        }

        #region Disposal

        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);

            // A PDFGraphicsGDIFlattener never disposes the Graphics. Every other instance disposes
            // the one passed to its constructor, so callers must not use that Graphics after
            // Dispose. The protected constructor leaves the field null, and then nothing is
            // disposed.
            if (m_oBackgroundGraphics != null && (!(this is PDFGraphicsGDIFlattener)))
            {
                // we don't own or dispose of the background image buffer.
                m_oBackgroundGraphics.Dispose();
            }
        }
        #endregion

        #region Brush, Pen, GraphicsPath

        public override IPDFBrush CreateBrush(BBColor pColor)
        {
            return (new PDFBrushGDI(pColor));
        }

        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return (new PDFBrushGDI(pColor));
        }

        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
        {
            return (new PDFBrushLinearGradientGDI(pPoint1, pPoint2, pColor1, pColor2));
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
        {
            return (new PDFBrushPathGradientGDI(pGradiantPath, pColor, pSuroundColors, pFocusScales));
        }

        public override IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale)
        {
            // pTileBMP must be a PDFBitmapGDI; any other type leaves pdfTile null, and the next
            // line throws.
            PDFBitmapGDI pdfTile = (pTileBMP as PDFBitmapGDI);

            System.Drawing.TextureBrush oBrush = new System.Drawing.TextureBrush(pdfTile.Bitmap, System.Drawing.Drawing2D.WrapMode.Tile);
            // The brush is scaled by the reciprocal of the tile scale. A pXScale of 2 shrinks the
            // tile to half width in user space.
            oBrush.ScaleTransform(1 / pXScale, 1 / pYScale);
            return (new PDFBrushGDI(oBrush));
        }

        public override IPDFPen CreatePen(BBColor pColor)
        {
            return (new PDFPenGDI(pColor, 1));
        }

        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
        {
            return (new PDFPenGDI(pColor, pWidth));
        }

        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return (new PDFPenGDI(pColor));
        }

        public override IPDFGraphicsPath CreateGraphicsPath()
        {
            return (new PDFGraphicsPathGDI());
        }

        public override IPDFGraphicsPath CreateGraphicsPath(BBRectangleF pRect)
        {
            return (new PDFGraphicsPathGDI(pRect));
        }

        public override IPDFGraphicsPath CreateGraphicsPath(BBPointF[] pPoints, byte[] pTypes)
        {
            return (new PDFGraphicsPathGDI(pPoints, pTypes));
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return (new PDFGraphicsPathGDI(pRect, pRadius));
        }

        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateGDI(this);
        }

        #endregion

        #region Properties GDI Specific 

        /// <summary>
        /// Read only access to the DPI of the 
        /// underlying graphics object.
        /// </summary>
        public override float DPI
        {
            get
            {
                if (m_oBackgroundGraphics == null)
                        return 120;  // Temporary override required for distance tool only

                return m_oBackgroundGraphics.DpiX;
            }
        }

        /// <summary>
        /// Provides access to the raw graphics m_oBackgroundGraphics used at the time of
        /// of construction. Please take caution here as manipulation of 
        /// the graphics object's state may adversely effect the functionality of the entire 
        /// graphics wrapper object.
        /// </summary>
        public override object RawGraphics
        {
            get
            {
                return m_oBackgroundGraphics;
            }
        }

        public override PDFPixelOffsetMode PixelOffsetMode
        {
            get
            {
                System.Drawing.Drawing2D.PixelOffsetMode pixelOffsetModeMap = m_oBackgroundGraphics.PixelOffsetMode;
                switch (pixelOffsetModeMap)
                {
                    case System.Drawing.Drawing2D.PixelOffsetMode.Default: return PDFPixelOffsetMode.Default;
                    case System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed: return PDFPixelOffsetMode.Half;
                    case System.Drawing.Drawing2D.PixelOffsetMode.HighQuality: return PDFPixelOffsetMode.Half;
                    case System.Drawing.Drawing2D.PixelOffsetMode.None: return PDFPixelOffsetMode.None;
                    case System.Drawing.Drawing2D.PixelOffsetMode.Half: return PDFPixelOffsetMode.Half;
                    default: return PDFPixelOffsetMode.None;
                }
            }
            set
            {
                switch (value)
                {
                    // Values not listed fall back to None, and the getter reports HighSpeed and
                    // HighQuality as Half.
                    case PDFPixelOffsetMode.Default: m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
                                                      break;
                    case PDFPixelOffsetMode.None: m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                                                      break;
                    case PDFPixelOffsetMode.Half: m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                                                      break;
                    default: m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None; 
                                                      break;
                }
            }
        }

        public override PDFSmoothingMode SmoothingMode
        {
            get
            {
                System.Drawing.Drawing2D.SmoothingMode smoothingModeMap = m_oBackgroundGraphics.SmoothingMode;
                switch (smoothingModeMap)
                {
                    case System.Drawing.Drawing2D.SmoothingMode.Default: return PDFSmoothingMode.AntiAlias;
                    case System.Drawing.Drawing2D.SmoothingMode.HighSpeed: return PDFSmoothingMode.None;
                    case System.Drawing.Drawing2D.SmoothingMode.HighQuality: return PDFSmoothingMode.AntiAlias;
                    case System.Drawing.Drawing2D.SmoothingMode.None: return PDFSmoothingMode.None;
                    case System.Drawing.Drawing2D.SmoothingMode.AntiAlias: return PDFSmoothingMode.AntiAlias;
                    default: return PDFSmoothingMode.None;
                }
            }
            
            set
            {
                switch (value)
                {
                    // Only None and AntiAlias are set directly; any other value becomes None.
                    case PDFSmoothingMode.None: m_oBackgroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                                      break;
                    case PDFSmoothingMode.AntiAlias: m_oBackgroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                                      break;
                    default: m_oBackgroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None; 
                                                      break;
                }
            }
        }

        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                System.Drawing.Drawing2D.InterpolationMode interpolationModeMap = m_oBackgroundGraphics.InterpolationMode;
                switch (interpolationModeMap)
                {
                    case System.Drawing.Drawing2D.InterpolationMode.Default: return PDFInterpolationMode.Bilinear;
                    case System.Drawing.Drawing2D.InterpolationMode.Low: return PDFInterpolationMode.NearestNeighbor;
                    case System.Drawing.Drawing2D.InterpolationMode.High: return PDFInterpolationMode.HighQualityBicubic;
                    case System.Drawing.Drawing2D.InterpolationMode.Bilinear: return PDFInterpolationMode.Bilinear;
                    case System.Drawing.Drawing2D.InterpolationMode.Bicubic: return PDFInterpolationMode.HighQualityBicubic;
                    case System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor: return PDFInterpolationMode.NearestNeighbor;
                    case System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear: return PDFInterpolationMode.Bilinear;
                    case System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic: return PDFInterpolationMode.HighQualityBicubic;
                    default:
                        return PDFInterpolationMode.NearestNeighbor;
                }
            }
            set
            {
                switch (value)
                {
                    // Only three modes are set directly; any other value becomes NearestNeighbor.
                    case PDFInterpolationMode.NearestNeighbor: m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                                                      break;
                    case PDFInterpolationMode.Bilinear: m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                                                      break;
                    case PDFInterpolationMode.HighQualityBicubic: m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                                      break;
                    default:   m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; 
                                                      break;
                }
            }
        }

        /// <summary>
        /// Whether blend modes are applied on this graphics object.
        /// </summary>
        public virtual bool BlendModeEnabled
        {
            get
            {
                return false;
            }
        }

        #endregion Properties GDI Specific 

        #region Overloaded Functions GDI Specific

        /// <summary>
        /// The blend modes are applied to GDI graphics via a scan-line algorithm applied to the target
        /// graphics background. If the graphics Clip region is changed this algorithm must be applied
        /// anew. This function provides a mechanism by which the this algorithm will be triggered to
        /// recalculate through resetting a cached class variable.
        /// </summary>
        public override void EnableBlendMode()
        {
            // Setting the cache to null makes the next ClipScan or UpdateClipScan call rebuild the
            // scan from the current clip.
            m_oClipScan = null;
        }

        /// <summary>
        /// Initialize the clip field and the background image buffer.
        /// </summary>
        /// <param name="pClipRect"></param>
        public override void InitializeClip(BBRectangleF pClipRect)
        {
            // The initial clip is stored in the current state before the render bounds and GDI
            // clip are replaced with pClipRect.
            m_oCurrentGraphicsState.SetClipCM(this);	// Store initial clip in CM

            m_oRenderBounds = pClipRect;
            SetClip(m_oBackgroundGraphics, pClipRect, System.Drawing.Drawing2D.CombineMode.Replace);
            m_oClipScan = null;
        }

        /// <summary>
        /// Initialize the clip field and the background image buffer.
        /// </summary>
        public override void InitializeClip()
        {
            // The render bounds become BBRectangleF.NotActuallyInfinite, and the GDI clip keeps
            // whatever the caller already set.
            m_oRenderBounds = BBRectangleF.NotActuallyInfinite;
            m_oCurrentGraphicsState.SetClipCM(this);	// Store initial clip in CM
            // Do not reset m_oBackgroundGraphics.Clip -- which SHOULD have coordinates the same as clip RECTANGLE
            m_oClipScan = null;
        }

        /// <summary>
        /// Set or the current clip.
        /// </summary>
        public virtual System.Drawing.Region Clip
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
        /// Get the bounding rectangle of the current clip region, of positive width and height.
        /// libgdiplus maps the clip's corners back through the transform, which gives a negative
        /// height under a page's flipping transform.
        /// </summary>
        public override BBRectangleF ClipBounds
        {
            get
            {
                BBRectangleF lBounds = m_oBackgroundGraphics.ClipBounds.ToBB();
                return new BBRectangleF(lBounds.TopLeft, lBounds.BottomRight);
            }
        }

        /// <summary>
        /// Gets a scan order representation of the current Graphics.Clip as represented
        /// in device space. This is used to apply compensation for blendModes.
        /// </summary>
        public virtual BBRectangle[] ClipScan
        {
            get
            {
                // The scan is built lazily from the current clip and transform, and it is reused
                // until a clip, transform or blend-mode change sets it back to null.
                if (m_oClipScan == null)
                {
                    return m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics);
                }
                else
                {
                    return m_oClipScan;
                }
            }
        }

        protected virtual void UpdateClipScan()
        {
            if (m_oClipScan == null)
            {
                m_oClipScan = ClipProcess.Rebuild(m_oBackgroundGraphics);
            }
        }

        /// <summary>
        /// Intersect the current clip with the new rectangle
        /// </summary>
        /// <param name="pRect">The new rectangle to intersect the current clipping path with</param>
        public override void IntersectClip(BBRectangleF pRect)
        {
            m_oClipScan = null;
            SetClip(m_oBackgroundGraphics, pRect, System.Drawing.Drawing2D.CombineMode.Intersect);
        }

        /// <summary>
        /// Intersect the current clip with the new path
        /// </summary>
        /// <param name="IPDFGraphicsPath">The new path to intersect the current clipping path with</param>
        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            m_oClipScan = null;
            // pPDFGraphicsPath must be a PDFGraphicsPathGDI. The cached clip scan is dropped
            // before the clip changes.
            m_oBackgroundGraphics.IntersectClip(ClipRegion(pPDFGraphicsPath));
        }

        /// <summary>
        /// The region a clip path encloses, each subpath closed as for a fill: libgdiplus takes a
        /// path whose last figure is open for an empty region when it intersects clips. The path
        /// itself is left open (a cached path may be stroked again).
        /// </summary>
        protected static System.Drawing.Region ClipRegion(IPDFGraphicsPath pPDFGraphicsPath)
        {
            System.Drawing.Drawing2D.GraphicsPath lPath = (System.Drawing.Drawing2D.GraphicsPath)((PDFGraphicsPathGDI)pPDFGraphicsPath).GraphicsPath.Clone();
            lPath.CloseAllFigures();
            return new System.Drawing.Region(lPath);
        }

        /// <summary>
        /// Reset the current clipping area to infinity.
        /// </summary>
        public override void ResetClip()
        {
            m_oBackgroundGraphics.ResetClip();
            m_oClipScan = null;
        }

        /// <summary>
        /// Reclip the given rectange to the translation and scale transform
        /// </summary>
        /// <param name="clip">The clip to use</param>
        /// <returns>The reclip rectangle</returns>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            // We must construct a boundign box of the source rectangle because the user translation or rotation matrix may exist,
            // and we must only map into the untranslated space.
            BBPointF[] aPoints =
            {
                new BBPointF(clip.X, clip.Y),
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X, clip.Y + clip.Height),
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height),
            };

            // The four corners go through the current transform, and an axis-aligned box is taken
            // around them in device space. Only then is the matrix inverted to map that box back.
            // With a scale of 2 and a translation of (10, 0), the clip (0, 0, 5, 5) has corners
            // (10,0), (20,0), (10,10), (20,10). The box is (10, 0, 10, 10) and maps back to (0, 0,
            // 5, 5). Under a 45-degree rotation the returned rectangle is larger than the input.
            BBMatrix TransformInv = Transform;
            GraphicUtil.TransformPoints(TransformInv, aPoints);
            BBRectangleF reclip = GraphicUtil.FindBoundingBoxPoints(aPoints);
            TransformInv.Invert();

            return PDFRectangle.TransformRectangle(TransformInv, reclip);      
        }

        #endregion Overloaded Functions GDI Specific

        #region Overriden Methods

        // transforms

        /// <summary>
        /// Get or set the current transform.
        /// </summary>
        public override BBMatrix Transform
        {
            get
            {
                using (System.Drawing.Drawing2D.Matrix lMatrix = m_oBackgroundGraphics.Transform)
                    return lMatrix.ToBB();
            }
            set
            {
                // The clip scan is built in device space from the transform elements, so every
                // transform change must discard it. Any new code that alters the clip or the
                // transform of m_oBackgroundGraphics must set m_oClipScan to null in the same way.
                m_oClipScan = null;
                m_oBackgroundGraphics.Transform = value.ToGDI();
            }
        }

        /// <summary>
        /// Returns the matrix Elements
        /// </summary>
        public override float[] TransformElements
        {
            get
            {
                return m_oBackgroundGraphics.Transform.Elements;
            }
        }

        /// <summary>
        /// Apply a scaling factor to the transform matrix.
        /// </summary>
        /// <param name="sx">The x scaling factor.</param>
        /// <param name="sy">The y scaling factor.</param>
        /// <remarks>
        /// Only a single distance calculation is made to account for how well the
        /// device handles rotation in the resolution.
        /// </remarks>
        public override void ScaleTransform(float sx, float sy)
        {
            // Scaling changes how wide pens appear on the device, so line widths are renormalized
            // afterwards. This must run after the transform change, so that the new transform is
            // the one measured. Translation leaves widths unchanged and does not renormalize.
            m_oBackgroundGraphics.ScaleTransform(sx, sy);
            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        /// <summary>
        /// Apply a rotation factor to the transform matrix.
        /// </summary>
        /// <param name="angle">The rotation angle in degrees.</param>
        public override void RotateTransform(float angle)
        {
            // A zero angle changes nothing, so the clip scan is kept.
            if (angle == 0)
            {
                return;
            }
            else if (angle == 90)
            {
                // Right angles use exact matrices. They match what RotateTransform builds (cos,
                // sin, -sin, cos), but avoid the float sine and cosine error that would leave tiny
                // nonzero terms. Like RotateTransform, MultiplyTransform prepends by default.
                // Other multiples, such as -90 or 450, go through the general path.
                PrependTransform(m_oBackgroundGraphics, new System.Drawing.Drawing2D.Matrix( 0,  1, -1, 0, 0, 0));
            }
            else if (angle == 180)
            {
                PrependTransform(m_oBackgroundGraphics, new System.Drawing.Drawing2D.Matrix(-1,  0,  0,-1, 0, 0));
            }
            else if (angle == 270)
            {
                PrependTransform(m_oBackgroundGraphics, new System.Drawing.Drawing2D.Matrix( 0, -1,  1, 0, 0, 0));
            }
            else
            {
                m_oBackgroundGraphics.RotateTransform(angle);
            }

            m_oClipScan = null;
        }

        /// <summary>
        /// Apply a translation factor to the transform matrix.
        /// </summary>
        /// <param name="dx">The x translation distance</param>
        /// <param name="dy">The y translation distance</param>
        public override void TranslateTransform(float dx, float dy)
        {
            m_oBackgroundGraphics.TranslateTransform(dx, dy);
            m_oClipScan = null;
        }

        /// <summary>
        /// Apply a BBMatrix factor to the transform matrix.
        /// </summary>
        /// <param name="m">The matrix to multiply the transform matrix by</param>
        public override void MultiplyTransform(BBMatrix m)
        {
            PrependTransform(m_oBackgroundGraphics, m.ToGDI());
            m_oClipScan = null;

            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        /// <summary>
        /// Prepends pMatrix to the graphics' transform, as Graphics.MultiplyTransform does, by
        /// setting the product whole: libgdiplus moves the clip the wrong way on
        /// MultiplyTransform, which clips away what is drawn under the new transform.
        /// </summary>
        protected static void PrependTransform(System.Drawing.Graphics pGraphics, System.Drawing.Drawing2D.Matrix pMatrix)
        {
            System.Drawing.Drawing2D.Matrix lTransform = pGraphics.Transform;
            lTransform.Multiply(pMatrix);
            pGraphics.Transform = lTransform;
        }

        /// <summary>
        /// Replaces or intersects the graphics' clip with pRect, as Graphics.SetClip does. libgdiplus
        /// maps a rectangle through a transform that turns an axis over (as a page's transform
        /// does) to one of negative height or width, which it takes for empty when it intersects or
        /// scans clips; under a transform without rotation or with a quarter turn, which keep a
        /// rectangle a rectangle, the rectangle is mapped here and set in device space.
        /// </summary>
        protected static void SetClip(System.Drawing.Graphics pGraphics, BBRectangleF pRect, System.Drawing.Drawing2D.CombineMode pMode)
        {
            System.Drawing.Drawing2D.Matrix lTransform = pGraphics.Transform;
            float[] lElements = lTransform.Elements;
            if (lElements[1] == 0 && lElements[2] == 0 || lElements[0] == 0 && lElements[3] == 0)
            {
                pRect = PDFRectangle.TransformRectangle(lElements, pRect);
                pGraphics.ResetTransform();
            }
            pGraphics.SetClip(pRect.ToGDI(), pMode);
            pGraphics.Transform = lTransform;
        }

        /// <summary>
        /// Reset the world transform.
        /// </summary>
        public override void ResetTransform()
        {
            m_oBackgroundGraphics.ResetTransform();
            m_oClipScan = null;

            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            // Unlike MultiplyTransform, this also prepends the matrix to the current state's CM,
            // keeping that CM in step with the GDI transform. Both use prepend order, so the two
            // stay consistent.
            m_oCurrentGraphicsState.CM.MultiplyPrepend(pMatrix);
            PrependTransform(m_oBackgroundGraphics, pMatrix.ToGDI());
            m_oClipScan = null;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        // Drawing

        /// <summary>
        /// Draw a line using the current stroke pen.
        /// </summary>
        /// <param name="p1">The start point of the line.</param>
        /// <param name="p2">The end point of the line.</param>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            // Drawing calls do nothing while m_bOCFlag is false, which hides content whose
            // optional content is not visible.
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draw a line.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the line.</param>
        /// <param name="p1">The start point of the line.</param>
        /// <param name="p2">The end point of the line.</param>
        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draw a line using the current stroke pen.
        /// </summary>
        /// <param name="p1">The start point of the line.</param>
        /// <param name="p2">The end point of the line.</param>
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draw a line.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the line.</param>
        /// <param name="p1">The start point of the line.</param>
        /// <param name="p2">The end point of the line.</param>
        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        /// <summary>
        /// Draw a line using the current stroke pen.
        /// </summary>
        /// <param name="x1">The x-coordinate of the first point.</param>
        /// <param name="y1">The y-coordinate of the first point.</param>
        /// <param name="x2">The x-coordinate of the second point.</param>
        /// <param name="y2">The y-coordinate of the second point.</param>
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draw a line.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the line.</param>
        /// <param name="x1">The x-coordinate of the first point.</param>
        /// <param name="y1">The y-coordinate of the first point.</param>
        /// <param name="x2">The x-coordinate of the second point.</param>
        /// <param name="y2">The y-coordinate of the second point.</param>
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draw a rectangle using the current stroke pen.
        /// </summary>
        /// <param name="x">The top left x-coordinate of the rectangle.</param>
        /// <param name="y">The top left y-coordinate of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, x, y, width, height);
            }
        }

        /// <summary>
        /// Draw a rectangle.
        /// </summary>
        /// <param name="p">The pen to use when drawing the rectangle.</param>
        /// <param name="x">The top left x-coordinate of the rectangle.</param>
        /// <param name="y">The top left y-coordinate of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, x, y, width, height);
            }
        }

        /// <summary>
        /// Draw a rectangle using the current stroke pen.
        /// </summary>
        /// <param name="rect">The rectangle to draw.</param>
        public override void DrawRectangle(BBRectangle pRect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.ToGDI());
            }
        }

        /// <summary>
        /// Draw a rectangle.
        /// </summary>
        /// <param name="p">The pen to use when drawing the rectangle.</param>
        /// <param name="rect">The rectangle to draw.</param>
        public override void DrawRectangle(IPDFPen p, BBRectangle pRect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, pRect.ToGDI());
            }
        }

        /// <summary>
        /// Draw a rectangle using the current stroke pen.
        /// </summary>
        /// <param name="rect">The rectangle to draw.</param>
        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
            }
        }

        /// <summary>
        /// Draw a rectangle.
        /// </summary>
        /// <param name="p">The pen to use when drawing the rectangle.</param>
        /// <param name="rect">The rectangle to draw.</param>
        public override void DrawRectangle(IPDFPen p, BBRectangleF pRect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
            }
        }

        /// <summary>
        /// Draws the specified text string at the specified location with the specified Brush and Font objects.
        /// Format followed in parameters after Graphics object
        /// </summary>
        /// <param name="text">The text to be drawn</param>
        /// <param name="font">The font with which the text will be drawn</param>
        /// <param name="brush">The brush with which the text will be drawn</param>
        /// <param name="x">The x coordinate</param>
        /// <param name="y">The y coordinate</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawString(text, ((BBFontGDI)font).Font, ((PDFBrushGDI)brush).Brush, x, y);
            }
        }

        /// <summary>
        /// Draws the specified text string within the specified rectangle.
        /// </summary>
        /// <param name="text">The string to draw</param>
        /// <param name="font">The font with which the text will be drawn</param>
        /// <param name="brush">The brush with which the text will be drawn</param>
        /// <param name="rect">The rectangle to which the string will be drawn</param>
        /// <param name="pTextAlignmentCenter">Whether the text should be aligned at the center factoring in left and right paddings</param>
        /// <param name="pLineAlignmentCenter">Whether the text should be aligned at the center factoring in the top and bottom paddings</param>
        public override void DrawString(String text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (m_bOCFlag == true)
            {
				// GenericTypographic drops the extra padding GDI+ adds around strings, so
				// centering uses the string's own extent.
				System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
				format.Alignment = (pTextAlignmentCenter ? System.Drawing.StringAlignment.Center : System.Drawing.StringAlignment.Near);
				format.LineAlignment = (pLineAlignmentCenter ? System.Drawing.StringAlignment.Center : System.Drawing.StringAlignment.Near);
                m_oBackgroundGraphics.DrawString(text, ((BBFontGDI)font).Font, ((PDFBrushGDI)brush).Brush, rect.ToGDI(), format);
                format.Dispose();
            }
        }

        public override void DrawString(String text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (m_bOCFlag == true)
            {
                // TextRenderer draws with GDI, so only the brush's single color is used, and
                // gradient or texture brushes become a flat color. The background is transparent,
                // so only the glyphs are painted.
                System.Windows.Forms.TextRenderer.DrawText(m_oBackgroundGraphics, text, ((BBFontGDI)font).Font, rect.ToGDI(), brush.Color.ToGDIColor(), System.Drawing.Color.Transparent, (System.Windows.Forms.TextFormatFlags)pTextFormatFlags);
            }
        }

        /// <summary>
        /// Draw a bezier curve using the stroke pen.
        /// </summary>
        /// <param name="x1">The x-coordinate of the start point of the curve.</param>
        /// <param name="y1">The y-coordinate of the start point of the curve.</param>
        /// <param name="cx1">The x-coordinate of the first control point of the curve.</param>
        /// <param name="cy1">The y-coordinate of the first control point of the curve.</param>
        /// <param name="cx2">The x-coordinate of the second control point of the curve.</param>
        /// <param name="cy2">The y-coordinate of the second control point of the curve.</param>
        /// <param name="x2">The x-coordinate of the end point of the curve.</param>
        /// <param name="y2">The y-coordinate of the end point of the curve.</param>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            }
        }

        /// <summary>
        /// Draw a bezier curve.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the line.</param>
        /// <param name="x1">The x-coordinate of the start point of the curve.</param>
        /// <param name="y1">The y-coordinate of the start point of the curve.</param>
        /// <param name="cx1">The x-coordinate of the first control point of the curve.</param>
        /// <param name="cy1">The y-coordinate of the first control point of the curve.</param>
        /// <param name="cx2">The x-coordinate of the second control point of the curve.</param>
        /// <param name="cy2">The y-coordinate of the second control point of the curve.</param>
        /// <param name="x2">The x-coordinate of the end point of the curve.</param>
        /// <param name="y2">The y-coordinate of the end point of the curve.</param>
        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            }
        }

        /// <summary>
        /// Draw an ellipse using the currentstroke pen.
        /// </summary>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse.</param>
        public override void DrawEllipse(BBRectangle rect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI());
            }
        }//DrawEllipse

        /// <summary>
        /// Draw an ellipse.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the ellipse.</param>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse.</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
            }
        }//DrawEllipse

        /// <summary>
        /// Draw an ellipse using the current stroke pen.
        /// </summary>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse.</param>
        public override void DrawEllipse(BBRectangleF rect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI());
            }
        }//DrawEllipse

        /// <summary>
        /// Draw an ellipse.
        /// </summary>
        /// <param name="pen">The pen to use when drawing the ellipse.</param>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse.</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
            }
        }//DrawEllipse

        /// <summary>
        /// Draw an arc using the current stroke pen
        /// </summary>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse</param>
        /// <param name="pStartAngle">The starting angle for the arc in degrees</param>
        /// <param name="pSweepAngle">The arc angle in degrees</param>
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // Sweeps under one degree in magnitude, including 0 and -0.5, draw nothing.
            if (Math.Abs(pSweepAngle) < 1)
                return;

            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawArc(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
            }
        }

        /// <summary>
        /// Draw an arc in the current context.
        /// </summary>
        /// <param name="pen">The pen to use to draw the arc</param>
        /// <param name="rect">The rectangle that defines the bounds of the ellipse</param>
        /// <param name="pStartAngle">The starting angle for the arc in degrees</param>
        /// <param name="pSweepAngle">The arc angle in degrees</param>
        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // Same rule as the overload above: an arc sweeping less than one degree either way is
            // skipped.
            if (Math.Abs(pSweepAngle) < 1)
                return;

            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
            }
        }

        /// <summary>
        /// Converts a moveto to a lineto if the previous moveto was also a lineto
        /// </summary>
        /// <param name="pTypes"></param>
        /// <param name="pPoints"></param>
        private void ReplaceClosePathWithLine(List<byte> pTypes, List<System.Drawing.PointF> pPoints)
        {
            // Only a piece whose last point has the CloseSubpath flag is changed. The scan goes
            // back to the nearest point whose type byte is exactly Start. The close flag is
            // cleared with XOR, which is safe because it is known to be set, and a copy of the
            // start point is appended as a Line point, so the figure is closed by a real segment.
            // An empty list, or one with no Start point, is left untouched.
            if (pTypes.Count > 0)
            {
                if ((pTypes[pTypes.Count - 1] & (int)System.Drawing.Drawing2D.PathPointType.CloseSubpath) != 0)
                {
                    for (int i = pTypes.Count - 1; i >= 0; i--)
                    {
                        if (pTypes[i] == (int)System.Drawing.Drawing2D.PathPointType.Start)
                        {
                            pTypes[pTypes.Count - 1] ^= (byte)System.Drawing.Drawing2D.PathPointType.CloseSubpath;
                            pPoints.Add(pPoints[i]);

                            pTypes.Add((byte)System.Drawing.Drawing2D.PathPointType.Line);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw a Path using the current stroke pen
        /// </summary>
        /// <param name="pGraphicsPath">The path to draw using the current stroke pen</param>
        public override void DrawPath(IPDFGraphicsPath pGraphicsPath)
        {
            if (m_bOCFlag == true)
            {
                //Internal Clink 713
                //Need to convert all the subpath(move to) to lines

                //if we are printing then we are going to see if any part of the selected graphic path is a stroke.  If so, we will break it down into just strokes.

                if (IsPrinting && WinPreferencesBase.Keg.PCLVectorCorrection == true)
                {


                    byte pClosePathType = (byte)System.Drawing.Drawing2D.PathPointType.CloseSubpath;
                    var wPath = ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath;
                    if (wPath != null && wPath.PointCount > 0)
                    {
                        byte[] pathTypes = wPath.PathTypes;
                        System.Drawing.PointF[] pathPoints = wPath.PathPoints;

                        int start = 0;
                        // j walks every point and i is fixed at the last index. A piece ends at a
                        // close flag or at the last point. For types [Start, Line, Line|Close,
                        // Start, Line, Line|Close], the pieces are points 0..2 and 3..5. Subpaths
                        // that have no close flag between them stay together in one piece.
                        for (int i = pathTypes.Length - 1, j = 0; j <= i; j++)
                        {
                            if ((pathTypes[j] & pClosePathType) == pClosePathType || j == i)
                            {
                                // When the first piece runs to the last point, the path had at
                                // most one close flag, and only at its end. The original path is
                                // then stroked unchanged, without the close-to-line conversion.
                                if (start == 0 && j == i)
                                {
                                    m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, wPath);
                                }
                                else
                                {
                                    List<byte> tempTypes = new List<byte>();
                                    List<System.Drawing.PointF> tempPoints = new List<System.Drawing.PointF>();

                                    for (int k = start, v = 0; k <= j; k++, v++)
                                    {
                                        tempTypes.Add(pathTypes[k]);
                                        tempPoints.Add(pathPoints[k]);
                                    }

                                    ReplaceClosePathWithLine(tempTypes, tempPoints);
                                    using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(tempPoints.ToArray(), tempTypes.ToArray()))
                                    {
                                        m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, graphicsPath);
                                    }
                                    // The next piece starts after the point that ended this one.
                                    start = j + 1;
                                }
                            }
                        }
                    }
                }
                else
                    m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath);
            }
        }

        /// <summary>
        /// Draw a Path using the passed pen
        /// </summary>
        /// <param name="pen">The pen to use</param>
        /// <param name="gp">The path to draw</param>
        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.DrawPath(((PDFPenGDI)pen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
            }
        }

        /// <summary>
        /// Method for drawing images
        /// </summary>
        /// <param name="pPDFBitmap"></param>
        /// <param name="pDimParams">The dim properties to apply to this MaskedBitmap</param>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?))
        {
            if (m_bOCFlag == true)
            {
                System.Drawing.Imaging.ImageAttributes oAttr = null;

                switch (pDimParams.DimType)
                {
                    case DimType.BlackAndWhite:
                        // In a ColorMatrix each row is an input channel (R, G, B, A, then a
                        // constant) and each column an output channel. Rows 0 to 2 give every
                        // output channel 0.30R + 0.59G + 0.11B, and the identity alpha row leaves
                        // transparency untouched.
                        float[][] grayMatrix = 
                        {
                            new float[] {0.30f, 0.30f, 0.30f, 0, 0},
                            new float[] {0.59f, 0.59f, 0.59f, 0, 0},
                            new float[] {0.11f, 0.11f, 0.11f, 0, 0},
                            new float[] {  0,  0,  0, 1, 0},
                            new float[] {  0,  0,  0, 0, 1}
                        };
                        oAttr = new System.Drawing.Imaging.ImageAttributes();
                        oAttr.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(grayMatrix));
                        break;
                                    

                    case DimType.ValueBased:
                        if (pDimParams.Value < 255)
                        {
                            // The ColorMatrix below turns the image gray using the 0.30/0.59/0.11
                            // luminance weights, then adds dim to every channel as a translation,
                            // which lifts the image toward white. The 1.33 factor makes the offset
                            // reach zero before Value reaches 255. Value 0 gives dim 1, so the
                            // image is fully white. Value 128 gives 1 - 0.502 * 1.33 ≈ 0.33. Value
                            // 192 gives about -0.0015, which Math.Max clamps to 0, so the image is
                            // gray with no lift. Value 255 or above skips the matrix and leaves
                            // oAttr null, so the image keeps its colors.
                            float dim = Math.Max(0, 1 - (pDimParams.Value / 255f * 1.33f));
                            float[][] valueMatrix = 
                            {
                                new float[] {0.30f, 0.30f, 0.30f, 0, 0},
                                new float[] {0.59f, 0.59f, 0.59f, 0, 0},
                                new float[] {0.11f, 0.11f, 0.11f, 0, 0},
                                new float[] {  0,  0,  0, 1, 0},
                                new float[] {dim,dim,dim, 0, 1}
                            };
                            oAttr = new System.Drawing.Imaging.ImageAttributes();
                            oAttr.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(valueMatrix));
                        }
                        break;

                    case DimType.ColorBased:
                        // This is the same formula as the value-based case, but with one offset
                        // per channel. A color of (255, 0, 0) gives offsets (0, 1, 1): green and
                        // blue saturate to full, and only red keeps the gray value.
                        float dimR = Math.Max(0, 1 - (pDimParams.Color.R / 255f * 1.33f));
                        float dimG = Math.Max(0, 1 - (pDimParams.Color.G / 255f * 1.33f));
                        float dimB = Math.Max(0, 1 - (pDimParams.Color.B / 255f * 1.33f));
                        float[][] colorMatrix = 
                        {
                            new float[] {0.30f, 0.30f, 0.30f, 0, 0},
                            new float[] {0.59f, 0.59f, 0.59f, 0, 0},
                            new float[] {0.11f, 0.11f, 0.11f, 0, 0},
                            new float[] {  0,  0,  0, 1, 0},
                            new float[] { dimR, dimG, dimB,   0, 1}
                        };
                        oAttr = new System.Drawing.Imaging.ImageAttributes();
                        oAttr.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(colorMatrix));
                        break;

                    case DimType.Dim50:
                        // Halves each color channel and translates it by half, so the image goes
                        // halfway toward white; alpha is kept.
                        float[][] dim50Matrix = 
                        {
                            new float[] {0.5f,    0,    0, 0, 0},
                            new float[] {   0, 0.5f,    0, 0, 0},
                            new float[] {   0,    0, 0.5f, 0, 0},
                            new float[] {   0,    0,    0, 1, 0},
                            new float[] {0.5f, 0.5f, 0.5f, 0, 1}
                        };
                        oAttr = new System.Drawing.Imaging.ImageAttributes();
                        oAttr.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(dim50Matrix));
                        break;
                }

                // Any DimType not handled above leaves oAttr null, and the bitmap is drawn with
                // its own colors. Only DrawImageTiny and StripedBitmapGDI are accepted here; any
                // other bitmap type throws NotImplementedException.
                DrawImageTiny oDrawTiny = pPDFBitmap as DrawImageTiny;
                if (oDrawTiny != null)
                {
                    oDrawTiny.Draw(m_oBackgroundGraphics, m_oBackgroundRect, oAttr, pProgressUpdate, pCancel);
                }
                else
                {
                    StripedBitmapGDI oStriped = pPDFBitmap as StripedBitmapGDI;
                    if (oStriped != null)
                    {
                        oStriped.Draw(m_oBackgroundGraphics, m_oBackgroundRect, oAttr, pProgressUpdate, pCancel);
                    }
                    else
                    {
                        throw new NotImplementedException("PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
                    }
                }
            }//if
        }//DrawImage


        /// <summary>
        /// Draw the given bitmap into the given rectangle, dimmed when a dim value below 255 is given.
        /// </summary>
        /// <param name="pBitmap">The bitmap to draw</param>
        /// <param name="pRectangle">The destination rectangle</param>
        /// <param name="pDimValue">The dim value, or null for none</param>
        public void DrawPlatformBitmap(System.Drawing.Bitmap pBitmap, BBRectangle pRectangle, int? pDimValue)
        {
            System.Drawing.Imaging.ImageAttributes oAttr = null;

            if (pDimValue != null && pDimValue < 255)
            {
                // The dimming is the same as the value-based case in DrawImage, with the clamp
                // written out: values of about 192 and above give 0, and 0 gives 1. A null
                // pDimValue, or one of 255 or more, draws the bitmap without attributes.
                float dim = 1 - (pDimValue.Value / 255f * 1.33f);
                if(dim < 0)
                {
                    dim = 0;
                }
                float[][] valueMatrix =
                {
                    new float[] {0.30f, 0.30f, 0.30f, 0, 0},
                    new float[] {0.59f, 0.59f, 0.59f, 0, 0},
                    new float[] {0.11f, 0.11f, 0.11f, 0, 0},
                    new float[] {  0,  0,  0, 1, 0},
                    new float[] {dim,dim,dim, 0, 1}
                };
                oAttr = new System.Drawing.Imaging.ImageAttributes();
                oAttr.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(valueMatrix));
            }

            // The whole bitmap, in pixels, is stretched into pRectangle.
            m_oBackgroundGraphics.DrawImage(pBitmap, pRectangle.ToGDI(), 0, 0, pBitmap.Width, pBitmap.Height, System.Drawing.GraphicsUnit.Pixel, oAttr);
        }

        /// <summary>
        /// Draw a renderable bitmap
        /// </summary>
        /// <param name="pPDFBitmap">The bitmap to draw</param>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?))
        {
            if (m_bOCFlag == true)
            {
                // Only IRenderableBitmapGDI can draw itself onto the GDI surface; any other bitmap
                // throws NotImplementedException.
                if (pPDFBitmap is IRenderableBitmapGDI)
                    ((IRenderableBitmapGDI)pPDFBitmap).Draw(m_oBackgroundGraphics, m_oBackgroundRect, pProgressUpdate, pCancel);
                else
                    throw new NotImplementedException("PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }
        }//DrawImage

        /// <summary>
        /// Only DrawImageTiny and StripedBitmap ruins support this function, but the goal is to support RenderableBitmapGDI.
        /// </summary>
        /// <param name="pPDFBitmap"></param>
        /// <param name="pIndex"></param>
        /// <param name="pDimParams"></param>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DimParams pDimParams)
        {
            if (m_bOCFlag == true)
            {
                // A striped bitmap draws only the stripe at pIndex. DrawImageTiny has a single
                // part, so only index 0 is accepted, and any other index or type throws.
                if (pPDFBitmap is StripedBitmapGDI)
                {
                    ((StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, pDimParams, pIndex);
                }
                else if (pPDFBitmap is DrawImageTiny && pIndex == 0)
                {
                    ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, pDimParams, null, CancellationToken.None, PixelSnapMode.Grow);
                }
                else
                    throw new NotImplementedException("PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }
        }//DrawImageIndex

        // Only DrawImageTiny and StripedBitmap ruins support this function, but the goal is to support RenderableBitmapGDI.
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag == true)
            {
                if (pPDFBitmap is StripedBitmapGDI)
                {
                    ((StripedBitmapGDI)pPDFBitmap).DrawToOne(this, TransformElements, DimParams.None, pIndex);
                }
                else if (pPDFBitmap is DrawImageTiny && pIndex == 0)
                {
                    ((DrawImageTiny)pPDFBitmap).DrawTo(this, TransformElements, DimParams.None, null, CancellationToken.None, PixelSnapMode.Grow);
                }
                else
                    throw new NotImplementedException("PDFGraphicsGDI given bitmap of type " + pPDFBitmap.GetType().ToString());
            }
        }//DrawImageIndex

        /// <summary>
        /// Draws pSourceRect of pBitmap (the whole bitmap when null) onto the parallelogram of
        /// pDestPoints (its upper-left, upper-right and lower-left corners in user space), through
        /// pAttributes when given. libgdiplus places an image drawn at points in device space, leaving
        /// out the graphics' transform; the points are mapped here and the bitmap drawn under no
        /// transform.
        /// </summary>
        protected static void DrawBitmap(System.Drawing.Graphics pGraphics, System.Drawing.Bitmap pBitmap, System.Drawing.PointF[] pDestPoints, System.Drawing.Imaging.ImageAttributes pAttributes, System.Drawing.RectangleF? pSourceRect = null)
        {
            System.Drawing.Drawing2D.Matrix lTransform = pGraphics.Transform;
            lTransform.TransformPoints(pDestPoints);
            pGraphics.ResetTransform();
            pGraphics.DrawImage(pBitmap, pDestPoints, pSourceRect ?? new System.Drawing.RectangleF(System.Drawing.PointF.Empty, pBitmap.Size), System.Drawing.GraphicsUnit.Pixel, pAttributes);
            pGraphics.Transform = lTransform;
        }

        /// <summary>
        /// Draw a render surface (for now, only bitmaps) to the current graphics context within the given region.
        /// </summary>
        /// <param name="pPDFBitmap">The render surface to be drawn</param>
        /// <param name="x">The x coordinate to draw the surface at</param>
        /// <param name="y">The y coordinate to draw the surface at</param>
        /// <param name="width">The width of the surface to draw</param>
        /// <param name="height">The height of the surface to draw</param>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (m_bOCFlag == false) { return; }

                if (FillOpacity == 255)
                {
                    m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, x, y, width, height);
                }
                else
                {
                    // Alpha'ed image
                    System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
                    // Matrix33 scales alpha: FillOpacity 128 multiplies each pixel's alpha by 128
                    // / 255 ≈ 0.50. A FillOpacity of 255 takes the plain DrawImage path above,
                    // with no attributes.
                    colorMatrix.Matrix33 = FillOpacity / 255f;
                    attributes.SetColorMatrix(colorMatrix);

                    // The three points are the upper-left, upper-right and lower-left corners of
                    // the destination, with the whole bitmap as source.
                    System.Drawing.PointF[] destPoints =
                    {
                        new System.Drawing.PointF(x, y),
                        new System.Drawing.PointF(x + width, y),
                        new System.Drawing.PointF(x, y + height)
                    };
                    DrawBitmap(m_oBackgroundGraphics, ((PDFBitmapGDI)pPDFBitmap).Bitmap, destPoints, attributes);
                    attributes.Dispose();
                }
            }
        }

        /// <summary>
        /// Draw a render surface (for now, only bitmaps) to the current graphics context within the given region.
        /// </summary>
        /// <param name="pPDFBitmap">The render surface to be drawn</param>
        /// <param name="pDestRect">The destination rectangle</param>
        /// <param name="pSourceRect">The source rectangle within the surface</param>
        public virtual void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (m_bOCFlag == false) { return; }

                if (FillOpacity == 255)
                {
                    m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDestRect.ToGDI(), pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height,
                                     System.Drawing.GraphicsUnit.Pixel);
                }
                else
                {
                    // Alpha'ed image
                    System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
                    // Same alpha scaling as the overload above: FillOpacity / 255 multiplies every
                    // pixel's alpha.
                    colorMatrix.Matrix33 = FillOpacity / 255f;
                    attributes.SetColorMatrix(colorMatrix);

                    System.Drawing.PointF[] destPoints =
                    {
                        new System.Drawing.PointF(pDestRect.X, pDestRect.Y),
                        new System.Drawing.PointF(pDestRect.X + pDestRect.Width, pDestRect.Y),
                        new System.Drawing.PointF(pDestRect.X, pDestRect.Y + pDestRect.Height)
                    };
                    DrawBitmap(m_oBackgroundGraphics, ((PDFBitmapGDI)pPDFBitmap).Bitmap, destPoints, attributes, pSourceRect.ToGDI());
                    attributes.Dispose();
                }
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            if (pPDFBitmap is PDFBitmapGDI)
            {
                if (m_bOCFlag == false) { return; }

                // The current transform is captured and then replaced by identity. The corner
                // points are mapped to device space with the captured matrix, and the bitmap is
                // drawn there. The finally block puts the transform back even if drawing throws.
                // Each assignment to Transform also clears the clip scan.
                BBMatrix transform = Transform;

                try
                {
                    Transform = BBMatrix.Identity;

                    transform.TransformPoints(destPoints);

                    System.Drawing.Bitmap bitmap = ((PDFBitmapGDI)pPDFBitmap).Bitmap;

                    System.Drawing.RectangleF srcRect = new System.Drawing.RectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height);
                    // The three points are the destination's upper-left, upper-right and
                    // lower-left corners, so the image can land as a rotated or skewed
                    // parallelogram.
                    System.Drawing.PointF[] points = destPoints.ToGDI();

                    if (FillOpacity == 255)
                    {
                        m_oBackgroundGraphics.DrawImage(bitmap, points, srcRect, System.Drawing.GraphicsUnit.Pixel);
                    }
                    else
                    {
                        // Alpha'ed image
                        System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                        System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
                        colorMatrix.Matrix33 = FillOpacity / 255f;
                        attributes.SetColorMatrix(colorMatrix);

                        m_oBackgroundGraphics.DrawImage(bitmap, points, srcRect, System.Drawing.GraphicsUnit.Pixel, attributes);
                        attributes.Dispose();
                    }
                }
                finally
                {
                    Transform = transform;
                }
            }
        }//DrawRenderSurface


        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag == true)
            {
                // DrawImageBitmap is routed through DrawImage. Other surfaces are drawn into the
                // rectangle snapped to device pixels by pSnapMode.
                DrawImageBitmap drawBmap = pPDFBitmap as DrawImageBitmap;

                if (drawBmap != null)
                {
                    DrawImage(drawBmap.DrawImage, pDrawToRect, null, CancellationToken.None, pSnapMode);
                }
                else
                {
                    DrawRenderSurface(pPDFBitmap, (PDFRectangle.GetBoundingRectOrthogonal(pDrawToRect, pSnapMode)),
                        new BBRectangleF(0f, 0f, pPDFBitmap.Width, pPDFBitmap.Height));
                }
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?), PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (m_bOCFlag == true)
            {
                // Bitmaps that are not IRenderableBitmapGDI are skipped here without an error,
                // unlike the overload without a rectangle, which throws.
                if (pPDFBitmap is IRenderableBitmapGDI)
                {
                    ((IRenderableBitmapGDI)pPDFBitmap).Draw(m_oBackgroundGraphics, m_oBackgroundRect, pDrawToRect, pProgressUpdate, pCancel);
                }
            }
        }//DrawImage

        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBitmap, BBPoint point)
        {
            if (pPDFBitmap != null && pPDFBitmap is PDFBitmapGDI)
            {
                m_oBackgroundGraphics.DrawImageUnscaled(((PDFBitmapGDI)pPDFBitmap).Bitmap,
                    new System.Drawing.Rectangle(point.ToGDI(), pPDFBitmap.Size.ToGDI()));
            }
        }//DrawRenderSurfaceUnscaled

        public override void DrawImageUnscaled(IRenderableBitmap pPDFBitmap, BBPoint point)
        {
            if (pPDFBitmap != null && pPDFBitmap is IRenderableBitmapGDI)
            {
                ((IRenderableBitmapGDI)pPDFBitmap).DrawUnscaled(this, point);
            }
        }//DrawImageUnscaled

        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            PDFUtil.Report.Msg(@"GDIPDFGraphicsUnbuffered", @"ApplyMask failed");
        }

        /// <summary>
        /// This function clears all of the drawing surface.
        /// </summary>
        public override void Clear(BBColor pClearColor)
        {
            m_oBackgroundGraphics.Clear(pClearColor.ToGDIColor());      
        }

        /// <summary>
        /// Clears the given rectangle to white
        /// </summary>
        /// <param name="pRect">The rectangle to clear</param>
        public override void ClearRectangle (BBColor pClearColor, BBRectangleF pRect)
        {
            System.Drawing.Color pColor = System.Drawing.Color.White; 
            
            // An alpha of 0 clears to white, and 255 uses the color as is. Any other alpha is
            // forced opaque: OR-ing 0xff000000 sets the alpha byte to 255 and keeps RGB, so (128,
            // 200, 0, 0) clears as (255, 200, 0, 0).
            switch (pClearColor.A)
            {
                case 0:
                    pColor = System.Drawing.Color.White;
                    break;
                case 255:
                    pColor = pClearColor.ToGDIColor();
                    break;
                default:
                    pColor = System.Drawing.Color.FromArgb(pClearColor.ToArgb() | unchecked((int)0xff000000));
                    break;                    
            }

            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(pColor))
            {
                m_oBackgroundGraphics.FillRectangle(brush, pRect.X, pRect.Y, pRect.Width, pRect.Height);
            }
        }

        public override void RemoveTransparency(BBColor pBackgroundColor)
        {
            //NOT IMPLEMENTED
        }

        // Filling

        /// <summary>
        /// Fill the given path
        /// </summary>
        /// <param name="p">The path to fill using the current non-stroke pen</param>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (m_bOCFlag == true)
            {
				m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
            }
        }

        /// <summary>
        /// Fill the given path with the given brush
        /// </summary>
        /// <param name="p">The path to fill</param>
        /// <param name="b">The brush to use</param>
        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
        {
            if (m_bOCFlag == true)
            {
				m_oBackgroundGraphics.FillPath(((PDFBrushGDI)b).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
            }
        }

        /// <summary>
        /// Fill a rectangle.
        /// </summary>
        /// <param name="x">The top left x-coordinate of the rectangle.</param>
        /// <param name="y">The top left y -oordinate of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, x, y, width, height);
            }
        }

        /// <summary>
        /// Fill a rectangle.
        /// </summary>
        /// <param name="x">The top left x-coordinate of the rectangle.</param>
        /// <param name="y">The top left y -oordinate of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            if (m_bOCFlag == true)
            {
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)b).Brush, x, y, width, height);
            }
        }

        /// <summary>
        /// Fill a rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to fill.</param>
        public override void FillRectangle(BBRectangleF rect)
        {
            if (m_bOCFlag == true)
            {
                m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
            }
        }

        /// <summary>
        /// Fill a rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to fill.</param>
        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            if (m_bOCFlag == true)
            {
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)brush).Brush, rect.ToGDI());
            }
        }

        public override void FillEllipse(BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
            }
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
            }
        }

        public override void FillEllipse(BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
            }
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
            }
        }

        /// <summary>
        /// Fills the interior of a Region using the current non-stroke pen.
        /// </summary>
        /// <param name="pRegion">Region to fill.</param>
        public virtual void FillRegion(System.Drawing.Region pRegion)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)m_oFillBrush).Brush, pRegion);
            }
        }

        /// <summary>
        /// Fills the interior of a Region using the current non-stroke pen.
        /// </summary>
        /// <param name="pRegion">Region to fill.</param>
        public virtual void FillRegion(IPDFBrush b, System.Drawing.Region pRegion)
        {
            if (m_bOCFlag)
            {
                m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, pRegion);
            }
        }

        /// <summary>
        /// Flatten one layer onto another. No special compositing is done.
        /// </summary>
        /// <param name="pBottom">The bottom layer.</param>
        /// <param name="topLayer">The top layer to composite onto the bottom layer.</param>
        /// <param name="pClipRect">If non-NULL, the rectangle representing the portion of the 
        /// image to fill.  If NULL then the top layer is flattened over the 
        /// complete relevant bounds.</param>
        /// 
        /// <remarks>After this funciton is called the top layer becomes invalid</remarks>
        public override void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pSMask = null)
        {
            // The rectangle is computed before the layer count changes. The count is decremented
            // on every call, including the early return and the unbuffered case, so that it stays
            // balanced with the increment in NewGraphicsLayer.
            BBRectangleF rect = ReClip(pClipRect);
            m_iLayerCount--;

            // The soft mask is applied to the top layer before it is composited. On this class
            // DrawMask only reports a message.
            if (pSMask != null)
                topLayer.DrawMask(pSMask);

            // A layer that is this same object already drew onto this surface, so there is nothing
            // to composite.
            if (topLayer == this)
                return;

            if (topLayer is PDFGraphicsGDIBuffered)
            {
                System.Drawing.Bitmap bitmapOverlay = ((PDFGraphicsGDIBuffered)topLayer).BackgroundBitmap;
                // The layer's bitmap is drawn with this object's FillOpacity, so group opacity is
                // applied once, here, while the layer itself was rendered fully opaque.
                DrawRenderSurface(new PDFBitmapGDI(bitmapOverlay), rect.X, rect.Y, rect.Width, rect.Height);
            }
            else
            {
                // Only PDFGraphicsGDIBuffered layers have a bitmap to composite. Any other layer
                // is reported, and nothing is drawn.
                PDFUtil.Report.Msg(@"PDFGraphicsGDI", @"Error attempting to flatten unbuffered GDI Layer!");
            }
        }

        /// <summary>
        /// Create a new graphics layer using the underlying GDI libraries. Which uses the same underlying
        /// NewGraphicsLayer function, but does not create a backing bitmap/PDFGraphicsGDIBuffered
        /// object. Instead, this GDI layer will merge directly into it's parent.
        /// </summary>
        /// <param name="pClipRect">The bounding rect of this graphics based on the current CTM.</param>
        /// <returns>An empty layer suitable for rendering that can later be flattened.</returns>
        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            BBRectangleF rectTranslate = pClipRect;
            BBRectangleF rect = ReClip(rectTranslate);
            // Null is returned when the clip has no area, whether in user space here or after
            // rounding to device pixels below. Callers must handle a null layer.
            if (rect.Width == 0 || rect.Height == 0)
            {
                return null;
            }

            // get the device space rect
            BBRectangleF rectDrawLoc = PDFRectangle.TransformRectangle(this.TransformElements, rect);
            
            // get the device space width, height, rounded out, rounded in respectively depending on rotation
            int width = (int)Math.Round(rectDrawLoc.Width);
            // Math.Round rounds halves to even, so a device extent of 0.4 or 0.5 pixels becomes 0
            // and yields null, while 1.5 becomes 2.
            int height = (int)Math.Round(rectDrawLoc.Height);
            // At 90 or 270 degrees, the device box has width and height exchanged relative to the
            // user rectangle. Swapping them gives the bitmap the user rectangle's orientation at
            // device resolution: a 200 x 100 device box becomes a 100 x 200 bitmap.
            if ((GraphicUtil.MatrixRotationBy90(this.TransformElements) % 180) == 90)
            {
                // apply our 90 or 270 degree rotation
                int i = width;
                width = height;
                height = i;
            }

            if (width == 0 || height == 0)
            {
                return null;
            }

            // If we're currently on a Flatten Graphics, we can just create a new Flattener and store it, since all we have to do
            // is create a new GDI Graphics object held in memory.
            // This way, widget props - which are clipped - can still be drawn.
            PDFGraphicsGDI newLayer;

            // A Flattener without a soft mask needs no backing bitmap. The new layer comes from
            // FromGraphicsFlattened and copies this object's graphics state.
            if (this is PDFGraphicsGDIFlattener && !pBuildSmask)
            {
                newLayer = PDFGraphicsGDIFlattener.FromGraphicsFlattened(this as PDFGraphicsGDIFlattener, m_iLayerCount + 1);
                newLayer.SetupGraphicsState(this, false);
            }
            else
            {
                // create a backing image for the new graphics layer
                PDFBitmapGDI newImage = new PDFBitmapGDI(width, height, PDFPixelFormat.Format32bppArgb);
                newLayer = (PDFGraphicsGDI)(APDFGraphics.FromImage(this, false, newImage, m_ePDFGraphicsType)); // PDF 1.4 transparency
                // The clip is set before the layer transform, while the rectangle is still read as
                // bitmap pixels, 0..width by 0..height. The transform then maps the user rectangle
                // onto those pixels. InitializeClip comes last, so the clip state it stores sees
                // the final transform; it also keeps the clip set here.
                newLayer.Clip = new System.Drawing.Region(new System.Drawing.Rectangle(0, 0, width, height));
                newLayer.Transform = new BBMatrix(rect, new[] { new BBPointF(0, 0), new BBPointF(width, 0), new BBPointF(0, height) });
                newLayer.InitializeClip();
            }

            // This increment is matched by the decrement in FlattenLayer.
            m_iLayerCount++;

            if (BlendModeEnabled)
            {
                newLayer.EnableBlendMode();
            }

            // Initialize some settings
            newLayer.OCFlag = OCFlag;                 // Enable drawing if optional content is visible
            // The layer renders with normal blending, full opacity and no soft mask, because the
            // parent applies its own opacity when FlattenLayer composites the layer.
            newLayer.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            newLayer.FillOpacity = 255;
            newLayer.StrokeOpacity = 255;
            newLayer.SMaskData = null;

            return newLayer;
        }//NewGraphicsLayer

        /// <summary>
        /// This graphics object has no render surface of its own.
        /// </summary>
        /// <returns>Always null.</returns>
        public override IRenderSurface GetRenderSurface()
        {
            return null;
        }
        #endregion Overriden Functions

        #region Overriden Attributes

        public override float MinimumLineWidth
        {
            get
            {
                // Any dash style other than Solid gets the larger minimum, 0.5 instead of 0.04.
                if (m_oCurrentGraphicsState.StrokeDashStyle != (byte)System.Drawing.Drawing2D.DashStyle.Solid)
                    return GDI_MINIMUM_LINE_WIDTH_DASHED;
                else
                    return GDI_MINIMUM_LINE_WIDTH;
            }
        }

        public override float MinimumRectangleWidth
        {
            get
            {
                // When printing, rectangles get a minimum of 1 whatever the dash style. Otherwise
                // they share the line minimum.
                return IsPrinting ? MINIMUM_RECTANGLE_WIDTH_PRINTING : MinimumLineWidth;
            }
        }

        /// <summary>
        /// Clamps a stroke width so that, once mapped to the device, it is never thinner than
        /// MinimumLineWidth. The result is in user-space units, like pWidth.
        /// </summary>
        internal override float CheckWidth(float pWidth)
        {

            // Transform.MapRadius gives the width as the device sees it. Widths above the minimum
            // come back unchanged.
            if (Transform.MapRadius(pWidth) > MinimumLineWidth)
            {
                return pWidth;
            }
            else
            {
                // A buffered surface that is on screen or in print preview gets 0 instead. GDI+
                // draws a zero-width pen as one device pixel whatever the transform, so thin lines
                // stay visible without growing with zoom.
                if (IsBuffered)
                {
                    if (!IsPrinting || IsPrintPreview)
                    {
                        return 0;
                    }
                }

                // For real printing and unbuffered output, the minimum is taken in device units
                // and mapped back through the inverse transform. With a uniform scale of 10 and a
                // solid line, 0.04 device units gives a returned width of 0.004, which the
                // transform maps back to 0.04.
                BBMatrix matInv = Transform;
                matInv.Invert();
                return matInv.MapRadius(MinimumLineWidth);
            }
        }
        #endregion Overriden Attributes

        #region State//PDFGraphicsGDI Backup/Restore


        public override void PushGS(GSCloneEnum pCloneEnum)
        {
            ((PDFGraphicsStateGDI)m_oCurrentGraphicsState).GraphicsState = m_oBackgroundGraphics.Save();
            base.PushGS(pCloneEnum);

        }

        public override void PopGS()
        {
            base.PopGS();
            // Restoring a token also discards any GDI+ states saved after it.
            m_oBackgroundGraphics.Restore(((PDFGraphicsStateGDI)m_oCurrentGraphicsState).GraphicsState);
        }
        #endregion State//PDFGraphicsGDI Backup/Restore
    }

}
