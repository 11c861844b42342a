/*
 * Renders PDF drawing operations onto a Skia canvas. The canvas comes from a surface this object
 * creates and owns, from a surface borrowed from a render surface, or from a canvas it is handed
 * directly. Each drawing call that checks the base-class flag m_bOCFlag goes through DrawWithSMask
 * or an inline branch shaped like it. With no SMask, the paint takes the state's blend mode and
 * draws straight to the canvas. With an SMask, the shape is drawn to a full-size unpremultiplied
 * offscreen surface, and Blend and BlendImage merge its pixels into the main surface one by one
 * through the mask bytes. PushGS, PopGS, SaveGS and RestorGSTo keep the canvas save stack in step
 * with the base graphics-state stack, and NewGraphicsLayer and FlatenLayer open and composite
 * separate layers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using Mirilix.Core.PDFGraphicsSkia.Types;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia
{
    /// <summary>
    /// This is a new implementation of PDFGraphics made to use Skia as the renderer instead of Cairo.
    /// </summary>
    public class PDFGraphicsSkia : APDFGraphics
    {
        /// <summary>
        /// The canvas that the drawing calls target. It comes from the owned or borrowed surface,
        /// or is handed in directly, and is never replaced after construction.
        /// </summary>
        private readonly SKCanvas _skCanvas;
        /// <summary>
        /// Backing surface, null when only a canvas was given. Blend, RemoveTransparency,
        /// GetRenderSurface, FlatenLayer's source snapshot and Save all read pixels through it.
        /// </summary>
        private readonly SKSurface _skSurface;
        /// <summary>
        /// Width and height size every offscreen SMask surface and bound BlendImage. Resize changes
        /// them without resizing the Skia surface.
        /// </summary>
        private int _width;
        private int _height;

        /// <summary>
        /// Ownership flag: it stays true for surfaces this object creates and is cleared when the
        /// surface belongs to a render surface, so Dispose leaves a borrowed surface alive.
        /// </summary>
        private bool _canDisposeSurface = true;
        /// <summary>
        /// Render surface drawn through, if any. ReClip clamps to its size, GetRenderSurface
        /// returns it, and RemoveTransparency checks whether it is GPU backed.
        /// </summary>
        private RenderSurfaceSk _renderSurface;
        /// <summary>
        /// Sampling quality copied into image paints. Its default value is SKFilterQuality.None, so
        /// InterpolationMode reads NearestNeighbor until it is set.
        /// </summary>
        private SKFilterQuality _filterQuality;

        /// <summary>
        /// Creates and owns a surface of the given size in the platform's native color type with
        /// premultiplied alpha, then builds the default graphics state.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight) : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            _skCanvas = _skSurface.Canvas;

            // The background rectangle matches the surface size, and BlendImage uses its width as
            // the row stride of the SMask bytes.
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        /// <summary>
        /// Same as the first constructor, but the caller chooses the color type and alpha type of
        /// the owned surface.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, SKColorType pColorType, SKAlphaType pAlphaType) : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(_width, _height, pColorType, pAlphaType);
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        /// <summary>
        /// Wraps a canvas owned elsewhere. _skSurface stays null, so the methods that snapshot or
        /// read back the surface have no surface to work on with this form.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, SKCanvas pCanvas, int pWidth, int pHeight) : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;
            _skCanvas = pCanvas;
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);

            SetupGraphicsState();
        }

        /// <summary>
        /// Creates an owned surface for a child layer and copies its graphics state from
        /// pBaseGraphics. NewGraphicsLayer builds its layers with this form.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, APDFGraphics pBaseGraphics) : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            _skCanvas = _skSurface.Canvas;
            
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            // False is passed as the tile-state choice here, while the render-surface constructor
            // below forwards its caller's value.
            SetupGraphicsState(pBaseGraphics, false);
            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }
        }

        /// <summary>
        /// Draws into a render surface's own Skia surface. pRenderSurface must be a
        /// RenderSurfaceSk, because the as cast gives null otherwise and reading Width then throws.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphics pBaseGraphics, bool pUseTileGraphicsState, IRenderSurface pRenderSurface, APDFGraphicsType pGraphicsType) : base(PDFGraphicsFactorySkia.Instance, pGraphicsType)
        {
            _renderSurface = pRenderSurface as RenderSurfaceSk;
            _width = _renderSurface!.Width;
            _height = _renderSurface.Height;
            _skCanvas = _renderSurface.Surface.Canvas;
            _skSurface = _renderSurface.Surface;

            // The render surface owns the Skia surface, so Dispose must not free it.
            _canDisposeSurface = false;

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            SetupGraphicsState(pBaseGraphics, pUseTileGraphicsState);
            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }

            
        }

        /// <summary>
        /// Width and height come from any render surface, but canvas and surface are attached only
        /// for a RenderSurfaceSk with a live Skia surface. Otherwise both stay null.
        /// </summary>
        public PDFGraphicsSkia(IRenderSurface pSurface, APDFGraphicsType pPDFGraphicsType) : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pSurface.Width;
            _height = pSurface.Height;
            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            _renderSurface = pSurface as RenderSurfaceSk;
            if (_renderSurface != null && _renderSurface.Surface != null)
            {
                _skSurface = _renderSurface.Surface;
                _skCanvas = _renderSurface.Surface.Canvas;
                _canDisposeSurface = false;
            }

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            SetupGraphicsState();
        }

        /// <summary>
        /// Base cleanup runs first, and the Skia surface is freed only when this object created it.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);

            if (_skSurface != null && _canDisposeSurface)
            {
                _skSurface.Dispose();
            }
        }

        public override bool IsBuffered { get { return true; } }
        public SKCanvas Canvas { get { return _skCanvas; } }
        /// <summary>
        /// Clip bounds in current local coordinates, which is the device clip mapped back through
        /// the inverse of the canvas matrix.
        /// </summary>
        public override BBRectangleF ClipBounds { get { return _skCanvas.LocalClipBounds.ToBBRectF(); } }
        /// <summary>
        /// Fixed at 72, the number of PDF user-space units per inch, so one unit is one pixel
        /// before any transform.
        /// </summary>
        public override float DPI { get { return 72.0f; } }
        /// <summary>
        /// Exposes the SKCanvas itself, the same object that Canvas returns.
        /// </summary>
        public override object RawGraphics { get { return _skCanvas; } }

        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                // Medium and High both read back as HighQualityBicubic. The setter only ever
                // stores High, Low or None.
                switch (_filterQuality)
                {
                    case SKFilterQuality.High:
                    case SKFilterQuality.Medium:
                        return PDFInterpolationMode.HighQualityBicubic;
                    case SKFilterQuality.Low:
                        return PDFInterpolationMode.Bilinear;
                    case SKFilterQuality.None:
                        return PDFInterpolationMode.NearestNeighbor;
                    default:
                        // Unreachable for the four filter qualities handled above; it guards
                        // against a value outside the enum.
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // Maps each supported mode onto the filter quality that DrawImage,
                // DrawRenderSurface and DrawMask copy into their SKPaint. Any mode not listed
                // throws.
                switch (value)
                {
                    case PDFInterpolationMode.HighQualityBicubic:
                        _filterQuality = SKFilterQuality.High;
                        break;
                    case PDFInterpolationMode.Bilinear:
                        _filterQuality = SKFilterQuality.Low;
                        break;
                    case PDFInterpolationMode.NearestNeighbor:
                        _filterQuality = SKFilterQuality.None;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }

        /// <summary>
        /// Skia sets this property on the SKPaint, as such the effect should be isolated to the draw call.
        /// To achieve this we would need to create an SKImageFilter with CreateColorFilter(). This effect
        /// is not necessary yet so do to not break the implementation consistency of other Graphics classes
        /// I will not implement code, but atleast implementing the setter is imperitive such that consumers
        /// do not break.
        /// </summary>
        public override PDFPixelOffsetMode PixelOffsetMode
        {
            get { return PDFPixelOffsetMode.None; }
            set { }
        }

        /// <summary>
        /// Skia sets the smoothing mode on the SKPaint like most of the other graphics state properties.
        /// As such this effect will be isolated and we might need to store a separate SmoothingMode than
        /// the one in the ICO. This effect is not implemented yet, as such the implementation of this
        /// property is functionally the same as AutoProps
        /// </summary>
        public override PDFSmoothingMode SmoothingMode { get; set; }

        /// <summary>
        /// Skia and PDFGraphics use the same matrix layout, switching between order and type are not 
        /// uncommon operations for lots of Core functionality. Inverting the y-axis is a good example where
        /// this is useful
        /// </summary>
        public override BBMatrix Transform
        {
            get
            {
                var skMatrix = TransformSkMatrix;
                // Element order is ScaleX, SkewY, SkewX, ScaleY, TransX, TransY, the same order
                // TransformElements returns and the setter reads back, so a get followed by a set
                // round-trips.
                BBMatrix matrix = new BBMatrix(skMatrix.ScaleX, skMatrix.SkewY, skMatrix.SkewX, skMatrix.ScaleY, skMatrix.TransX, skMatrix.TransY);
                return matrix;
            }
            set
            {
                // value[0] and value[3] are the scales, value[4] and value[5] the translation,
                // value[2] becomes SkewX and value[1] SkewY, mirroring the getter.
                var matrix = new SKMatrix();
                matrix.SetScaleTranslate(value[0], value[3], value[4], value[5]);
                matrix.SkewX = value[2];
                matrix.SkewY = value[1];
                // Replaces the canvas matrix outright instead of concatenating, and does not
                // update the graphics state's copy of the transform.
                TransformSkMatrix = matrix;
            }
        }

        public SKMatrix TransformSkMatrix
        {
            // Reads straight from the canvas, so it includes any temporary TransformCanvasOnly
            // change made inside a Save/Restore pair.
            get { return Canvas.TotalMatrix; }
            set { Canvas.SetMatrix(value); }
        }

        public override float[] TransformElements
        {
            get
            {
                var skMatrix = TransformSkMatrix;
                // Returns a new six-element array on each call, so writing to it changes nothing
                // on the canvas.
                return new float[]
                {
                    skMatrix.ScaleX, skMatrix.SkewY, skMatrix.SkewX, skMatrix.ScaleY, skMatrix.TransX, skMatrix.TransY
                };
            }
        }

        public virtual void Resize(int pWidth, int pHeight)
        {
            // Only the stored size and background rectangle change; the Skia surface keeps its
            // original size. The new width also becomes the SMask row stride in BlendImage.
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            _width  = pWidth;
            _height = pHeight;
        }

        public override void Clear(BBColor pClearColor)
        {
            // SKCanvas.Clear fills the current clip with the color using Src, replacing pixels
            // including their alpha.
            _skCanvas.Clear(pClearColor.ToSKColor());
        }
        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            // Save and Restore bracket the extra clip so it does not outlive this call.
            _skCanvas.Save();
            _skCanvas.ClipRect(pRect.ToSKRect(), SKClipOperation.Intersect);
            // Src blend overwrites the pixels including alpha, so a transparent color really
            // clears the rectangle instead of drawing nothing.
            _skCanvas.DrawColor(pClearColor.ToSKColor(), SKBlendMode.Src);
            _skCanvas.Restore();
        }

        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            // The path must be a PDFGraphicsPathSk, because any other implementation gives null
            // and reading SKpath then throws.
            var graphicsPath = pPDFGraphicsPath as PDFGraphicsPathSk;
            // Path clips are antialiased, while the rectangle overload below clips with hard
            // edges. Either way the clip can only shrink until a restore.
            _skCanvas.ClipPath(graphicsPath.SKpath, SKClipOperation.Intersect, true);
        }

        public override void IntersectClip(BBRectangleF pRect)
        {
            _skCanvas.ClipRect(pRect.ToSKRect(), SKClipOperation.Intersect, false);
        }

        /// <summary>
        /// Solid-color brushes receive the SmoothingMode that is current when they are created.
        /// </summary>
        public override IPDFBrush CreateBrush(PDFColors pColor) => new PDFBrushSk(pColor, SmoothingMode);
        public override IPDFBrush CreateBrush(BBColor pColor) => new PDFBrushSk(pColor, SmoothingMode);

        public override IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale)
        {
            // Snapshot copies the tile surface's current pixels into an image, which becomes a
            // repeating shader.
            using (var image = (((RenderSurfaceSk) pTileBMP).Surface.Snapshot()))
            {
                // The local matrix scales the tile by 1/pXScale and 1/pYScale, so a pXScale of 2
                // draws each tile half as wide. The black paint color gives the shaded paint full
                // alpha.
                return new PDFBrushSk(new SKPaint()
                {
                    Color = SKColors.Black,
                    Shader = image.ToShader(SKShaderTileMode.Repeat, SKShaderTileMode.Repeat, SKMatrix.MakeScale(1f / pXScale, 1f /pYScale)),
                    FilterQuality = SKFilterQuality.High
                });
            }
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
            => new PDFBrushSk(pColor, SmoothingMode);

        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2) 
            => new PDFBrushSk(pColor1, SmoothingMode);


        public override IPDFGraphicsPath CreateGraphicsPath()
        {
            return new PDFGraphicsPathSk();
        }

        public override IPDFGraphicsPath CreateGraphicsPath(BBRectangleF pRect)
        {
            return new PDFGraphicsPathSk(pRect);
        }

        public override IPDFGraphicsPath CreateGraphicsPath(BBPointF[] pPoints, byte[] pTypes)
        {
            return new PDFGraphicsPathSk(pPoints, pTypes);
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathSk(pRect, pRadius);
        }

        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateSk(this);
        }

        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return new PDFPenSk(pColor);
        }

        /// <summary>
        /// A pen created without a width gets a width of 1.
        /// </summary>
        public override IPDFPen CreatePen(BBColor pColor)
        {
            return new PDFPenSk(pColor, 1f);
        }

        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
        {
            return new PDFPenSk(pColor, pWidth);
        }


        /// <summary>
        /// Strokes the arc with the current state's stroke pen. The temporary path can be disposed
        /// afterwards because the lambda runs before DrawWithSMask returns.
        /// </summary>
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // While the base-class flag m_bOCFlag is clear, the draw methods that test it return
            // before touching the canvas.
            if (!m_bOCFlag)
                return;

            PDFGraphicsPathSk path = new PDFGraphicsPathSk();
            path.AddArc(rect, pStartAngle, pSweepAngle);

            // The state's stroke pen must be a PDFPenSk. Its Paint is handed to DrawWithSMask,
            // which may set that paint's BlendMode.
            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;

            DrawWithSMask((canvas, paint) => canvas.DrawPath(path.SKpath, paint), pen.Paint);

            path.Dispose();
        }

        /// <summary>
        /// Same as above but with a caller-supplied pen, which must also be a PDFPenSk.
        /// </summary>
        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (!m_bOCFlag)
                return;

            PDFGraphicsPathSk path = new PDFGraphicsPathSk();
            var pdfPen = pen as PDFPenSk;
            path.AddArc(rect, pStartAngle, pSweepAngle);

            DrawWithSMask((canvas, paint) => canvas.DrawPath(path.SKpath, paint), pdfPen.Paint);

            path.Dispose();
        }

        /// <summary>
        /// Builds a one-segment cubic path from the start point, two control points and the end
        /// point, then strokes it the same way DrawArc does.
        /// </summary>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
                return;

            PDFGraphicsPathSk path = new PDFGraphicsPathSk();
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawPath(path.SKpath, paint), pen.Paint);

            path.Dispose();
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
                return;

            PDFGraphicsPathSk path = new PDFGraphicsPathSk();
            var pdfPen = pen as PDFPenSk;
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);

            DrawWithSMask((canvas, paint) => 
                canvas.DrawPath(path.SKpath, paint), pdfPen.Paint);

            path.Dispose();
        }

        /// <summary>
        /// Strokes the ellipse inscribed in rect. No path object is needed because SKCanvas draws
        /// ovals directly.
        /// </summary>
        public override void DrawEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawOval(rect.ToSKRect(), paint), pen.Paint);
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            DrawWithSMask((canvas, paint) => canvas.DrawOval(rect.ToSKRect(), paint), pen.Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (!m_bOCFlag)
                return;

            var pdfPen = pen as PDFPenSk;
            DrawWithSMask((canvas, paint) => canvas.DrawOval(rect.ToSKRect(), paint), pdfPen.Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var pdfPen = pen as PDFPenSk;
            DrawWithSMask((canvas, paint) => canvas.DrawOval(rect.ToSKRect(), paint), pdfPen.Paint);
        }


        /// <summary>
        /// Passes 255 as the dim value, which skips the dim filter entirely.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null)
            => DrawImage(pPDFBitmap, (int)byte.MaxValue, pProgressUpdate, pCancel);

        /// <summary>
        /// Only bitmaps that can write themselves to a Skia canvas are drawn. Other bitmaps are
        /// ignored, and so is every bitmap while m_bOCFlag is clear.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            if ((pPDFBitmap is ISkBitmapWriter) && m_bOCFlag)
            {
                // Save/Restore keep anything the bitmap writer does to the canvas matrix or clip
                // local to this call.
                _skCanvas.Save();

                using (SKPaint skPaint = new SKPaint())
                {
                    skPaint.FilterQuality = _filterQuality;
                    // The paint alpha carries FillOpacity, which Skia multiplies into the image;
                    // for example, FillOpacity 128 draws the image at about half opacity.
                    skPaint.Color = SKColors.Black.WithAlpha(FillOpacity);
                    // handle dim value in paint
                    if (pDimValue < byte.MaxValue)
                    {
                        // 0 is black and 255 is white. Setting dim at 0 turns the image off.
                        // Keeping the reveal uses a matrix that uses the overflow of 255 to overwrite
                        // the image with increasing strength to make the image disappear. This matrix
                        // is tuned such that at 195 to 255 the image is completely gone
                        float dim = 1f - pDimValue / 255.0f * 1.33f;
                        // Worked values: a pDimValue of 0 gives a dim of 1, 96 gives 1 - 0.376 ×
                        // 1.33 ≈ 0.50, and any value from 192 to 254 falls below 0 and clamps to
                        // 0. With the matrix below, each RGB output becomes 0.3R + 0.59G + 0.11B +
                        // dim, a gray value lifted by dim, while alpha passes through unchanged.
                        if (dim < 0f)
                        {
                            dim = 0f; // only allow overflow of 255
                        }

                        // setup the color matrix for alpha overflow
                        var matrix = new []
                        {
                            .3f, .59f, .11f, 0f, dim,
                            .3f, .59f, .11f, 0f, dim,
                            .3f, .59f, .11f, 0f, dim,
                            0f,  0f,   0f,   1f, 0f
                        };

                        // setup the color filter on the paint
                        skPaint.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(matrix));
                    }

                    // The bitmap is drawn straight to the canvas when there is no SMask, or when
                    // the bitmap carries SMask transparency of its own. Otherwise it must be an
                    // IRenderableBitmapSk, because the cast's result is read without a check.
                    if (SMaskData == null || (pPDFBitmap as IRenderableBitmapSk)!.TransparencyFlags == MaskType.SMask)
                    {
                        // On the direct path the state's blend mode goes on the paint so that Skia
                        // composites it. On the SMask path the blend mode is applied per pixel by
                        // BlendImage instead.
                        skPaint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(_skCanvas, pProgressUpdate, pCancel, PixelSnapMode.PixelSnap, skPaint);
                    }
                    else
                    {
                        // The offscreen surface covers the whole target. Unpremultiplied alpha
                        // lets BlendImage read straight color values from it.
                        SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);

                        // Only the graphics state's matrix is copied onto the offscreen canvas;
                        // the main canvas clip is not.
                        surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(surface.Canvas, pProgressUpdate, pCancel, PixelSnapMode.PixelSnap, skPaint);

                        // The offscreen pixels are read back, blended into the main surface
                        // through the SMask, and then both temporary objects are disposed.
                        SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                        Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                        fgBitmap.Dispose();
                        surface.Dispose();
                    }
                }
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Draws the given platform pixel data into the destination rectangle. The image is drawn with
        /// a high quality filter and, when a dim value below 255 is given, with a lightness color matrix.
        /// </summary>
        /// <param name="pPixels">A platform pointer to the pixel data</param>
        /// <param name="pLength">The length of the bytes in pPixels</param>
        /// <param name="pRowBytes">The number of bytes in each row</param>
        /// <param name="pWidth">The width of the platform bitmap</param>
        /// <param name="pHeight">The height of the platform bitmap</param>
        /// <param name="pRect">The destination rectangle</param>
        /// <param name="pDimValue">
        /// A constant that determines the amount of dim to apply to the image
        /// 255 - no action performed
        /// 0   - Will completely black out the image
        /// </param>
        public void DrawPlatformBitmap(nint pPixels, int pLength, int pRowBytes, int pWidth, int pHeight, BBRectangle pRect, int? pDimValue = null)
        {
            // Wraps the raw pixels as a premultiplied image in the platform color type and scales
            // it into pRect. Unlike DrawImage, it does not consult m_bOCFlag, the SMask or the
            // blend mode.
            using (SKPaint skImagePaint = new SKPaint())
            {
                skImagePaint.FilterQuality= SKFilterQuality.High;

                // A null pDimValue behaves like 255, and no color filter is added.
                if (pDimValue != null && pDimValue < byte.MaxValue)
                {
                    // realized this value is quite confusing, it's effectively always 
                    // 0 or 255 since the values passed from PDFTron are 0x100 * dim / 255
                    // it should both be 0 or 255.
                    // Dim 0 on the PDFTron end becomes 0 * 0x100 / 255
                    // Dim 255 on the PDFTron end becomes 0xFF * 0x100 / 255 = 0x100

                    // 0 is black and 255 is white. Setting dim at 0 turns the image off.
                    // Keeping the reveal uses a matrix that uses the overflow of 255 to overwrite
                    // the image with increasing strength to make the image disappear. This matrix
                    // is tuned such that at 195 to 255 the image is completely gone
                    float dim = 1f - pDimValue.Value / 255.0f * 1.33f;
                    // Same curve as DrawImage: 0 gives a dim of 1, 128 gives 1 - 0.502 × 1.33 ≈
                    // 0.33, and 192 or higher clamps to 0.
                    if (dim < 0f)
                    {
                        dim = 0f; // only allow overflow of 255
                    }

                    // setup the color matrix for alpha overflow
                    var matrix = new[]
                    {
                        .3f, .59f, .11f, 0f, dim,
                        .3f, .59f, .11f, 0f, dim,
                        .3f, .59f, .11f, 0f, dim,
                        0f,  0f,   0f,   1f, 0f
                    };

                    // setup the color filter on the paint
                    skImagePaint.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(matrix));
            }

                // The data must hold at least pRowBytes × pHeight bytes, with pRowBytes as the
                // stride between rows, for the image to be built.
                using (SKImage image = SKImage.FromPixelData(new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul), SKData.Create(pPixels, pLength), pRowBytes))
                {
                    _skCanvas.DrawImage(image, pRect.ToSKRect(), skImagePaint);
                }
            }
        }

        /// <summary>
        /// Needs at least three destination points. Together with the unit rectangle, they define
        /// the matrix that places the surface.
        /// </summary>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            if (destPoints.Length < 3)
            {
                throw new ArgumentException("destPoints is expected to have a length of 3");
            }

            if ((pPDFBitmap is ISkBitmapWriter) && m_bOCFlag)
            {
                _skCanvas.Save();

                // The matrix is pre-concatenated, so the writer's coordinates pass through it
                // first and then through the current canvas transform. It is not recorded in the
                // graphics state.
                SKMatrix currentMatrix = new BBMatrix(BBRectangleF.UnitRect, destPoints).ToSkMatrix();
                TransformCanvasOnly(currentMatrix);

                // No paint is passed in either branch, so filter quality, fill color and blend
                // mode play no part in this overload.
                if (SMaskData == null)
                {
                    (pPDFBitmap as ISkBitmapWriter)!.Draw(_skCanvas, null, CancellationToken.None, PixelSnapMode.PixelSnap, null);
                }
                else
                {
                    SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                    // Here the offscreen canvas gets the canvas's total matrix, which already
                    // includes the destination mapping applied above.
                    surface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter)!.Draw(surface.Canvas, null, CancellationToken.None, PixelSnapMode.PixelSnap, null);
                    SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                    fgBitmap.Dispose();
                    surface.Dispose();
                }
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Maps a unit square flipped in y (origin at y 1, height -1) onto pDrawToRect, so its y
        /// axis runs the opposite way from the UnitRect mapping used by DrawRenderSurface.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.PixelSnap)
        {
            if ((pPDFBitmap is ISkBitmapWriter) && m_bOCFlag)
            {
                _skCanvas.Save();

                SKMatrix currentMatrix = new BBMatrix(new BBRectangleF(0f, 1f, 1f, -1f), pDrawToRect).ToSkMatrix();
                TransformCanvasOnly(currentMatrix);

                using (SKPaint skImagePaint = new SKPaint())
                {
                    skImagePaint.FilterQuality = _filterQuality;
                    // The fill color, including its alpha, goes on the paint, and Skia uses that
                    // alpha as an opacity for the image.
                    skImagePaint.Color = FillColor.ToSKColor();

                    // When an SMask is active, the bitmap must be a PDFBitmapSk, because
                    // TransparencyFlags is read from the cast result.
                    if (SMaskData == null || (pPDFBitmap as PDFBitmapSk)!.TransparencyFlags == MaskType.SMask)
                    {
                        skImagePaint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(_skCanvas, pProgressUpdate, pCancel, pSnapMode, skImagePaint);
                    }
                    else
                    {
                        SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                        // The offscreen canvas takes the graphics state's matrix, which
                        // TransformCanvasOnly does not update.
                        surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(surface.Canvas, pProgressUpdate, pCancel, pSnapMode, skImagePaint);
                        SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                        Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                        fgBitmap.Dispose();
                        surface.Dispose();
                    }
                }
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Places the surface into pDrawToRect through the unit-rectangle mapping. Unlike the
        /// point-based overload, it uses a paint carrying filter quality, fill color and blend
        /// mode.
        /// </summary>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.PixelSnap)
        {
            if ((pPDFBitmap is ISkBitmapWriter) && m_bOCFlag)
            {
                _skCanvas.Save();

                SKMatrix currentMatrix = new BBMatrix(BBRectangleF.UnitRect, pDrawToRect).ToSkMatrix();
                TransformCanvasOnly(currentMatrix);

                using (SKPaint skImagePaint = new SKPaint())
                {
                    skImagePaint.FilterQuality = _filterQuality;
                    skImagePaint.Color = FillColor.ToSKColor();

                    // This overload has no TransparencyFlags check, so any active SMask sends the
                    // draw through the offscreen blend.
                    if (SMaskData == null)
                    {
                        skImagePaint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(_skCanvas, null, CancellationToken.None, pSnapMode, skImagePaint);
                    }
                    else
                    {
                        SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                        surface.Canvas.SetMatrix(TransformSkMatrix);
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(surface.Canvas, null, CancellationToken.None, pSnapMode, skImagePaint);
                        SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                        Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                        fgBitmap.Dispose();
                        surface.Dispose();
                    }
                }
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Same as the rectangle overload, with the rectangle given as four numbers and pixel
        /// snapping fixed on.
        /// </summary>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if ((pPDFBitmap is ISkBitmapWriter) && m_bOCFlag)
            {
                _skCanvas.Save();

                SKMatrix currentMatrix = new BBMatrix(BBRectangleF.UnitRect, new BBRectangleF(x, y, width, height)).ToSkMatrix();
                TransformCanvasOnly(currentMatrix);

                using (SKPaint skImagePaint = new SKPaint())
                {
                    skImagePaint.FilterQuality = _filterQuality;
                    skImagePaint.Color = FillColor.ToSKColor();

                    if (SMaskData == null)
                    {
                        skImagePaint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(_skCanvas, null, CancellationToken.None, PixelSnapMode.PixelSnap, skImagePaint);
                    }
                    else
                    {
                        SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                        surface.Canvas.SetMatrix(TransformSkMatrix);
                        (pPDFBitmap as ISkBitmapWriter)!.Draw(surface.Canvas, null, CancellationToken.None, PixelSnapMode.PixelSnap, skImagePaint);
                        SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                        Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                        fgBitmap.Dispose();
                        surface.Dispose();
                    }
                }
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Striped bitmaps draw one stripe by index. Any other bitmap supports only index 0, which
        /// draws the whole image without dimming; other indexes throw NotImplementedException, but
        /// only while m_bOCFlag is set.
        /// </summary>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                if (pPDFBitmap is StripedBitmapSk)
                {
                    (pPDFBitmap as StripedBitmapSk).DrawIndex(_skCanvas, pIndex);
                    return;
                }
                else
                {
                    if (pIndex == 0)
                    {
                        // null binds to the progress-callback parameter, so this call reaches the
                        // overload that passes a dim value of 255.
                        DrawImage(pPDFBitmap, null);
                        return;
                    }
                }
                throw new NotImplementedException();
            }
        }

        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, int pDimValue)
        {
            NotImplemented("DrawImageIndex");
        }

        /// <summary>
        /// Uses the surface's own pixel width and height as the destination size, so under an
        /// identity transform each surface pixel covers one canvas pixel.
        /// </summary>
        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
            => DrawRenderSurface(pPDFBmp, point.X, point.Y, pPDFBmp.Width, pPDFBmp.Height);

        public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
        {
            NotImplemented("DrawImageUnscaled");
        }

        /// <summary>
        /// Lines are stroked with the state's stroke pen, and the integer point coordinates are
        /// passed to Skia as floats.
        /// </summary>
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;

            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint), pen.Paint);
        }

        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint), pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint), (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint), (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(x1, y1, x2, y2, paint), pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) =>
                canvas.DrawLine(x1, y1, x2, y2, paint), (pen as PDFPenSk).Paint);
        }

        /// <summary>
        /// DstIn scales the destination by the mask's alpha: where the mask is opaque the drawing
        /// stays, and where it is transparent the drawing is erased. The state's blend mode and
        /// SMask are not applied here.
        /// </summary>
        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            if (pPDFBmp is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();

                using (SKPaint skPaint = new SKPaint())
                {
                    skPaint.FilterQuality = _filterQuality;
                    skPaint.BlendMode = SKBlendMode.DstIn;

                    (pPDFBmp as ISkBitmapWriter).DrawMask(_skCanvas, skPaint);
                }

                _skCanvas.Restore();
            }
        }

        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            // Antialiasing is set on the shared pen paint from SmoothingMode and stays on the pen
            // afterwards. The overload with an explicit pen leaves that pen's antialias setting as
            // it is.
            pen.Paint.IsAntialias = (SmoothingMode == PDFSmoothingMode.AntiAlias);
            DrawWithSMask((canvas, paint) => 
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint), pen.Paint);
        }

        public override void DrawPath(IPDFPen p, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
                return;

            var pen = p as PDFPenSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint), pen.Paint);
        }

        /// <summary>
        /// Strokes the rectangle outline with the state's stroke pen.
        /// </summary>
        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(pRect.ToSKRect(), paint), pen.Paint);
        }

        public override void DrawRectangle(BBRectangle pRect)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(pRect.ToSKRect(), paint), pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(pRect.ToSKRect(), paint), (pen as PDFPenSk).Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(pRect.ToSKRect(), paint), (pen as PDFPenSk).Paint);
        }

        /// <summary>
        /// SKRect.Create takes a position and a size, so width and height are lengths rather than
        /// right and bottom edges.
        /// </summary>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
                return;

            var pen = m_oCurrentGraphicsState.StrokePen as PDFPenSk;
            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint), pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint), (pen as PDFPenSk).Paint);
        }

        /// <summary>
        /// Draws text with its baseline on the rect's bottom edge by default. The flags move it to
        /// the vertical middle, the horizontal centre, or both, using the paint's measured text
        /// bounds.
        /// </summary>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (!m_bOCFlag)
                return;

            // The brush must be a PDFBrushSk. Font properties and the state blend mode are written
            // into its paint and remain there after the call.
            var skBrush = (brush = brush as PDFBrushSk) as PDFBrushSk;
            (font as BBFontSk)!.SetPaintProperties(skBrush.Paint);
            skBrush.Paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;

            // Skia draws text from its baseline, so starting at rect.Y + rect.Height puts the
            // baseline on the bottom edge.
            BBPoint location = new BBPoint(rect.X, rect.Y + rect.Height);

            // measure for text alignment
            var bounds = new SKRect();
            skBrush.Paint.MeasureText(text, ref bounds);

            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.CenterLine))
            {
                // Example: rect Y 100, Height 40 and a measured height of 12 give 100 + 20 + 6 =
                // 126, which places the baseline half the text height below the middle.
                location.Y = rect.Y + (rect.Height / 2) + (int)Math.Round(bounds.Height / 2.0f);
            }
            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.AlignCenter))
            {
                // Example: rect X 10, Width 200 and a measured width of 50 give 10 + 100 - 25 = 85
                // as the left edge of the text.
                location.X = rect.X + (rect.Width / 2) - (int)Math.Round(bounds.Width / 2.0f);
            }

            DrawWithSMask((canvas, paint) => 
                canvas.DrawText(text, location.X, location.Y, paint), skBrush.Paint);
        }

        /// <summary>
        /// Here y is the top of the text, and the baseline moves down by the font's measured
        /// height. Sizes come from font.MeasureText, not from the paint.
        /// </summary>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (!m_bOCFlag)
                return;

            var skBrush = (brush = brush as PDFBrushSk) as PDFBrushSk;
            (font as BBFontSk)!.SetPaintProperties(skBrush.Paint);

            // measure for text alignment
            var size = font.MeasureText(text);

            DrawWithSMask((canvas, paint) =>
                canvas.DrawText(text, x, y + size.Height, paint), skBrush.Paint);
        }

        /// <summary>
        /// Centring uses the font's measured size. Example: rect Bottom 140, Height 40 and text
        /// height 12 give a baseline of 140 - 20 + 6 = 126 with line centring, or 140 without it.
        /// </summary>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (!m_bOCFlag)
                return;

            var skBrush = (brush = brush as PDFBrushSk) as PDFBrushSk;
            (font as BBFontSk)!.SetPaintProperties(skBrush.Paint);

            var size = (font as BBFontSk)!.MeasureText(text);

            float x = pTextAlignmentCenter
                ? rect.Left + rect.Width / 2 - size.Width / 2
                : rect.Left;

            float y = pLineAlignmentCenter
                ? rect.Bottom - rect.Height / 2 + size.Height / 2
                : rect.Bottom;

            DrawWithSMask((canvas, paint) =>
                canvas.DrawText(text, x, y, paint), skBrush.Paint);
        }

        public override void EnableBlendMode()
        {
            // NOOP stub
        }

        /// <summary>
        /// Fills use the base-class fill brush m_oFillBrush, which must be a PDFBrushSk.
        /// </summary>
        public override void FillEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
                return;

            var brush = (m_oFillBrush) as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawOval(rect.ToSKRect(), paint), brush.Paint);
        }

        public override void FillEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var brush = (m_oFillBrush) as PDFBrushSk;
            DrawWithSMask((canvas, paint) => canvas.DrawOval(rect.ToSKRect(), paint), brush.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (!m_bOCFlag)
                return;

            var brush = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawOval(rect.ToSKRect(), paint), brush.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var brush = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) => canvas.DrawOval(rect.ToSKRect(), paint), brush.Paint);
        }

        /// <summary>
        /// Copies a surface's pixels into a new unpremultiplied bitmap in the platform color type,
        /// so that BlendImage can treat each pixel as one 32-bit int with straight color values.
        /// Returns null when Skia cannot read the pixels; otherwise the caller owns and disposes
        /// the bitmap.
        /// </summary>
        private SKBitmap GetSurfaceBitmap(SKSurface pSurface)
        {
            using (var snapshot = pSurface.Snapshot())
            {
                var info = new SKImageInfo(snapshot.Width, snapshot.Height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                SKBitmap bitmap = new SKBitmap(info);
                var bitmapPtr = bitmap.GetPixels();
                // ReadPixels converts from the snapshot's own format into the requested info as it
                // copies.
                var success = snapshot.ReadPixels(info, bitmapPtr, bitmap.RowBytes, 0, 0);

                if(!success)
                    return null;

                return bitmap;
            }
        }

        public override void FillPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
                return;

            var brush = m_oFillBrush as PDFBrushSk;
            // As in DrawPath, the fill brush's antialias setting follows SmoothingMode and stays
            // on the brush.
            brush.Paint.IsAntialias = (SmoothingMode == PDFSmoothingMode.AntiAlias);
            DrawWithSMask((canvas, paint) =>
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint), brush.Paint);
        }

        public override void FillPath(IPDFBrush b, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
                return;

            var brush = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint), brush.Paint);
        }

        /// <summary>
        /// Merges an offscreen foreground into the main surface through the SMask. The whole main
        /// surface is read back, changed inside the blend rectangle by BlendImage, and written back
        /// over itself.
        /// </summary>
        private void Blend(SKRect bounds, SKBitmap pForeground)
        {
            // The state matrix maps the foreground's local clip bounds back into device space.
            SKMatrix m = (m_oCurrentGraphicsState as PDFGraphicsStateSk)!.TransformSkMatrix;

            // The top-left, top-right and bottom-left corners fix the mapped parallelogram under
            // an affine matrix.
            BBPointF[] points = new BBPointF[3];
            points[0] = new BBPointF(bounds.Left, bounds.Top);
            points[1] = new BBPointF(bounds.Left + bounds.Width, bounds.Top);
            points[2] = new BBPointF(bounds.Left, bounds.Top + bounds.Height);

            // Each point is mapped as x' = ScaleX·x + SkewX·y + TransX and y' = SkewY·x + ScaleY·y
            // + TransY, without perspective terms. Example: with scale 2 and translation (10, 0),
            // the point (5, 5) becomes (20, 10).
            for (int i = 0; i < 3; i++)
            {
                float x = points[i].X;
                float y = points[i].Y;
                points[i].X = m.ScaleX * x + m.SkewX * y + m.TransX;
                points[i].Y = m.SkewY * x + m.ScaleY * y + m.TransY;
            }

            // The offscreen canvas has only its full-surface clip, so its local clip bounds map
            // back to about the whole surface, and BlendImage then clamps the result.
            BBRectangleF rect = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(points);
            // Growing the box by one unit on each side covers edge pixels that rounding in
            // BBRectangle.Round could otherwise cut off.
            rect.Inflate(1.0f, 1.0f);

            // This reads from _skSurface, so it needs a graphics object backed by a surface.
            SKBitmap background = GetSurfaceBitmap(_skSurface);
            BlendImage(BBRectangle.Round(rect), pForeground, background);

            SKPaint skPaint = new SKPaint();
            // Src copies the blended pixels over the old ones as they are, instead of compositing
            // them a second time.
            skPaint.BlendMode = SKBlendMode.Src;

            _skCanvas.Save();
            // The identity matrix lines the bitmap pixels up one-to-one with device pixels, and
            // Save/Restore put the transform back. The canvas clip still applies, so pixels
            // outside it are not written back.
            _skCanvas.ResetMatrix();
            _skCanvas.DrawBitmap(background, 0, 0, skPaint);
            _skCanvas.Restore();

            background.Dispose();
            skPaint.Dispose();
        }

        /// <summary>
        /// Blends the foreground into the background through the SMask. The background is modified in
        /// place and the blended foreground pixels are cleared.
        /// </summary>
        /// <param name="pBlendRect"></param>
        /// <param name="pForeground"></param>
        /// <param name="pBackground"></param>
        private unsafe void BlendImage(BBRectangle pBlendRect, SKBitmap pForeground, SKBitmap pBackground)
        {
            // Clamps the rectangle to the stored size and to the background bitmap. An empty
            // result means there is nothing to blend.
            pBlendRect.Intersect(new BBRectangle(0, 0, _width, _height));
            pBlendRect.Intersect(new BBRectangle(0, 0, pBackground.Width, pBackground.Height));
            if (pBlendRect.Width == 0 || pBlendRect.Height == 0)
                return;

            // One mask byte per pixel, laid out row by row with m_oBackgroundRect.Width bytes per
            // row. A 0 byte leaves the background pixel unchanged.
            byte[] smask = m_oCurrentGraphicsState.SMaskData;

            int* pBG = (int*)pBackground.GetPixels();
            int* pFG = (int*)pForeground.GetPixels();
            // RowBytes is in bytes and each pixel is a 4-byte int, so shifting right by 2 gives
            // the row stride in pixels. For example, 4000 row bytes gives a stride of 1000 pixels.
            // The background is indexed with its own stride, because its size can differ from
            // the foreground's; GetSurfaceBitmap gives them the same color type.
            int targetRow = pForeground.RowBytes >> 2;  // Length of a row in pixels
            int bgRow = pBackground.RowBytes >> 2;

            int y;
            // Read once before the loop instead of through the property for every pixel.
            var blendMode = BlendMode;
            // Rows and columns run from last to first. Each pixel is handled on its own, so the
            // order does not change the result.
            for (y = pBlendRect.Height - 1; y >= 0; y--)
            {
                // Example: a blend rect at X 10, Y 5 and a background width of 200 give a mask
                // index of 5 × 200 + 10 = 1010 for the first column of row y 0.
                int smaskIndex = (pBlendRect.Y + y) * m_oBackgroundRect.Width + pBlendRect.X;
                // The foreground is indexed with its own stride, because it comes from the
                // offscreen surface built with the stored width.
                int targetIndex = (pBlendRect.Y + y) * targetRow + pBlendRect.X;
                int bgIndex = (pBlendRect.Y + y) * bgRow + pBlendRect.X;

                for (int x = pBlendRect.Width - 1; x >= 0; x--)
                {
                    int pixelIndex = targetIndex + x;
                    byte l = smask[smaskIndex + x];
                    int color;
                    // A pixel whose top byte is zero counts as not drawn and is skipped. Any other
                    // pixel is merged and then cleared.
                    if (((color = pFG[pixelIndex]) & unchecked((int)0xFF000000)) != 0)
                    {
                        if (l > 0)
                        {
                            // ProcessColor combines the background pixel, the mask level, the
                            // foreground color and the blend mode into the new background pixel.
                            pBG[bgIndex + x] = ProcessColor(pBG[bgIndex + x], l, color, blendMode, -1);
                        }
                        // The foreground pixel is zeroed even when its mask byte is 0, so the
                        // whole drawn area of the foreground ends up cleared.
                        pFG[pixelIndex] = 0;

                    }
                }
            }
        }

        /// <summary>
        /// Both convenience overloads route to the brush-and-rectangle form, which is where
        /// m_bOCFlag is checked.
        /// </summary>
        public override void FillRectangle(BBRectangleF rect)
        {
            FillRectangle(m_oFillBrush, rect);
        }

        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            if (!m_bOCFlag)
                return;

            DrawWithSMask((canvas, paint) => 
                canvas.DrawRect(rect.ToSKRect(), paint), (brush as PDFBrushSk).Paint);
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            FillRectangle(b, new BBRectangleF(x, y, width, height));
        }

        /// <summary>
        /// Composites a layer from NewGraphicsLayer back into this one and decrements the layer
        /// count raised there. The layer's pixels are stretched into the re-clipped rectangle with
        /// the current fill alpha and blend mode, or through the SMask when one is set.
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer, BBRectangleF pClipRect)
        {
            BBRectangleF clipRect = ReClip(pClipRect);
            // The count drops before the self check, so passing this object still closes one
            // layer.
            m_iLayerCount--;

            if(topLayer == this)
                return;
            
            // topLayer must be a PDFGraphicsSkia with its own surface. The auto-restore object
            // puts the canvas state back after compositing.
            using (SKImage fgSurface = (topLayer as PDFGraphicsSkia)._skSurface.Snapshot())
            using (new SKAutoCanvasRestore(_skCanvas))
            {
                SKPaint skPaint = new SKPaint();
                // The paint alpha from FillColor acts as the group opacity, because
                // NewGraphicsLayer gave the layer full opacity.
                skPaint.Color = FillColor.ToSKColor();

                if (SMaskData == null)
                {
                    skPaint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    _skCanvas.DrawImage(fgSurface, clipRect.ToSKRect(), skPaint);
                }
                else
                {
                    SKSurface surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                    surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                    surface.Canvas.DrawImage(fgSurface, clipRect.ToSKRect(), skPaint);
                    SKBitmap fgBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, fgBitmap);
                    fgBitmap.Dispose();
                    surface.Dispose();
                }
                skPaint.Dispose();
            }
        }

        /// <summary>
        /// Returns the render surface given at construction. When there is none, it returns a new
        /// wrapper around the own surface on every call.
        /// </summary>
        public override IRenderSurface GetRenderSurface()
        {
            // If the render surface is null then we must provide one from the current surface
            if (_renderSurface == null)
            {
                return new RenderSurfaceSk(_skSurface);
            }
            
            return _renderSurface;
        }

        public override void InitializeClip()
        {
            // Only the recorded render bounds change. The canvas clip is left alone, so a clip set
            // earlier stays until a restore.
            m_oRenderBounds = BBRectangleF.NotActuallyInfinite;
        }

        public override void InitializeClip(BBRectangleF pClipRect)
        {
            m_oRenderBounds = pClipRect;
            // Because the clip is intersected, repeated calls can only narrow it.
            _skCanvas.ClipRect(pClipRect.ToSKRect(), SKClipOperation.Intersect, false);
        }

        /// <summary>
        /// The new matrix goes into the state's CM first, then the canvas is set from the state's
        /// matrix so that the two stay in step.
        /// </summary>
        public override void MultiplyTransform(BBMatrix m)
        {
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).CM = m * _skCanvas.TotalMatrix.ToBBMatrix();
            _skCanvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
        }

        /// <summary>
        /// Starts a separate layer sized to the clip in device pixels and mapped so that the clip
        /// fills it, or returns null for an empty clip. The caller draws into the layer, then calls
        /// FlatenLayer to composite it and close the count opened here.
        /// </summary>
        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            BBRectangleF clipRect = pClipRect;

            // Match the rect with what was PDFTron clipped
            BBRectangleF rect = ReClip(clipRect);
            if (rect.Width == 0 || rect.Height == 0)
            {
                return null;
            }

            // Create a new graphics layer using the transform elements
            BBRectangleF a = PDFRectangle.TransformRectangle(TransformElements, rect);

            // Example: a 100 × 50 clip under a scale of 2 transforms to 200 × 100, which becomes
            // the layer's pixel size.
            int width  = (int)Math.Round(a.Width);
            int height = (int)Math.Round(a.Height);

            // Under a 90 or 270 degree rotation the transformed box has width and height swapped
            // (100 wide and 200 tall for the clip above), so they are swapped back to follow the
            // clip's own axes.
            if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
            {
                int val = width;
                width  = height;
                height = val;
            }

            // Rounding can still give zero for a very thin clip, for example a width that
            // transforms to 0.4.
            if (width == 0 || height == 0)
            {
                return null;
            }

            // Build graphics layer
            PDFGraphicsSkia graphics = new PDFGraphicsSkia(m_ePDFGraphicsType, width, height, this);

            // set graphics transform properties to match the new layer
            graphics.Transform = new BBMatrix(rect, new BBPointF[] {
                    new BBPointF(0, 0),
                    new BBPointF(width, 0),
                    new BBPointF(0, height) });

            // clip the new graphics layer
            graphics.InitializeClip();

            // increase layer count for this new layer
            m_iLayerCount++;

            // reset the graphics state of the new layer
            graphics.OCFlag = base.OCFlag;
            // The layer starts with neutral compositing: normal blend, full opacity and no SMask.
            // This object's own settings are applied when FlatenLayer draws the layer back.
            graphics.BlendMode = BlendModeEnum.Normal;
            graphics.FillOpacity = byte.MaxValue;
            graphics.StrokeOpacity = byte.MaxValue;
            graphics.SMaskData = null;

            return graphics;
        }

        /// <summary>
        /// Same update as MultiplyTransform: the state's CM is set first and the canvas then
        /// follows it.
        /// </summary>
        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).CM = pMatrix * _skCanvas.TotalMatrix.ToBBMatrix();
            _skCanvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
        }

        /// <summary>
        /// This function perfoms a direct  concat and assignment to the canvas, since
        /// it will not be recollected in the transform state saved in PDFGraphicsStateSk
        /// This function is distinct
        /// </summary>
        /// <param name="pMatrix"></param>
        private void TransformCanvasOnly(SKMatrix pMatrix)
        {
            // Pre-concatenation makes pMatrix act first on drawn coordinates, then the existing
            // canvas transform. Callers wrap this in Save/Restore because the graphics state never
            // learns of the change.
            SKMatrix currentMatrix = _skCanvas.TotalMatrix;
            SKMatrix.PreConcat(ref currentMatrix, pMatrix);

            _skCanvas.SetMatrix(currentMatrix);
        }


        /// <summary>
        /// Maps a clip through the canvas transform to device space, takes its bounding box, limits
        /// it to the render surface if there is one, then maps it back. Example: with an identity
        /// transform and an 800 × 600 surface, a clip of (700, 500, 200, 200) comes back as (700,
        /// 500, 100, 100).
        /// </summary>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            // All four corners are needed because under rotation or skew any corner can be the
            // extreme one.
            BBPointF[] pts =
            {
                new BBPointF(clip.X,             clip.Y), 
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X,             clip.Y + clip.Height), 
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)
            };

            BBMatrix matrix = Transform;
            GraphicUtil.TransformPoints(matrix, pts);
            var tranformedClip = GraphicUtil.FindBoundingBoxPoints(pts);

            // there exists a wonky situation in PDFHandler.Draw where a render surface is
            // being used to handle rendering to a non-PDF render surface. If we pair that
            // with a full page clip box we can attempt to render past the actual image that
            // is backing the given surface. We also know for sure now that we have a 
            // render surface so we can attempt to take it's size to make sure it's within
            // the maximum drawable region.
            if (_renderSurface != null)
            {
                BBRectangleF testClip = new BBRectangleF(BBPointF.Empty, (BBSizeF)_renderSurface.Size);
                tranformedClip.Intersect(testClip);
            }

            // The inverse takes the device-space box back to user space for the caller.
            matrix.Invert();
            return PDFRectangle.TransformRectangle(matrix, tranformedClip);
        }

        /// <summary>
        /// Flattens the surface onto white: the current pixels are copied first, the canvas is
        /// cleared to white, and the copy is drawn back over it, so partly transparent pixels end
        /// up composited on white.
        /// </summary>
        public override void RemoveTransparency()
        {
            if (_skSurface != null)
            {
                // GPU-backed surfaces are read into a CPU bitmap; all others use a snapshot image.
                if (_renderSurface != null && _renderSurface.GpuBacked)
                {
                    SKBitmap image = GetSurfaceBitmap(_skSurface);
                    _skCanvas.Save();
                    _skCanvas.Clear(SKColors.White);
                    _skCanvas.ResetMatrix();
                    _skCanvas.DrawBitmap(image, 0, 0, null);
                    _skCanvas.Restore();
                    image.Dispose();
                }
                else
                {
                    // The snapshot must be taken before Clear, otherwise the copy would already be
                    // white.
                    SKImage image = _skSurface.Snapshot();
                    _skCanvas.Save();
                    // Clear fills the current clip, and the matrix reset places the copy at the
                    // device origin without the current transform.
                    _skCanvas.Clear(SKColors.White);
                    _skCanvas.ResetMatrix();
                    _skCanvas.DrawImage(image, 0f, 0f, null);
                    _skCanvas.Restore();
                    image.Dispose();
                }
            }
        }

        public override void ResetTransform()
        {
            // Each transform helper changes the canvas first and then copies its total matrix into
            // the state, so that the state's matrix mirrors the canvas.
            _skCanvas.ResetMatrix();
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        public override void RotateTransform(float angle)
        {
            // The angle is in degrees and is pre-concatenated by Skia, so it applies before the
            // existing transform.
            _skCanvas.RotateDegrees(angle);
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        public override void ScaleTransform(float sx, float sy)
        {
            _skCanvas.Scale(sx, sy);
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        public override void TranslateTransform(float dx, float dy)
        {
            _skCanvas.Translate(dx, dy);
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        /// <summary>
        /// The canvas save stack mirrors the graphics-state stack: PushGS pairs base.PushGS with
        /// Save, and PopGS pairs base.PopGS with Restore. An unmatched call leaves clip and matrix
        /// out of step with the state.
        /// </summary>
        public override void PopGS()
        {
            base.PopGS();
            _skCanvas?.Restore();
        }

        /// <summary>
        /// Extends the base token with the canvas save count, so that RestorGSTo can unwind the
        /// canvas as well.
        /// </summary>
        public class SkGSToken : GSToken
        {
            public int CanvasStackHeight;
        }

        public override GSToken SaveGS()
        {
            GSToken token = base.SaveGS();

            SkGSToken skGSToken = new SkGSToken();
            skGSToken.GSStackHeight     = token.GSStackHeight;
            skGSToken.TSStackHeight     = token.TSStackHeight;
            // SKCanvas.Save returns the save count before this save, so restoring to that count
            // also undoes this save. Example: a count of 3 becomes 4 here, and RestoreToCount(3)
            // brings it back to 3.
            skGSToken.CanvasStackHeight = (int)_skCanvas.Save();

            return skGSToken;
        }

        public override void RestorGSTo(GSToken token) 
        {
            base.RestorGSTo(token);
            // A plain GSToken from the base class restores only the state stacks and leaves the
            // canvas as it is.
            var skToken = token as SkGSToken;
            if (skToken != null)
            {
                _skCanvas.RestoreToCount(skToken.CanvasStackHeight);
            }
            
        }

        public override void PushGS(GSCloneEnum pCloneEnum)
        {
            base.PushGS(pCloneEnum);
            _skCanvas?.Save();
        }

        /// <summary>
        /// Used by overloads that have no Skia drawing, and always throws.
        /// </summary>
        private void NotImplemented(string msg)
        {
            throw new NotImplementedException(msg);
        }

        /// <summary>
        /// Draw with handle for SMask. Without an SMask the action draws directly to the canvas with the
        /// current blend mode; otherwise it draws to a separate SKSurface which is then blended into the
        /// canvas through the SMask.
        /// </summary>
        /// <param name="drawAction">This action is expected to have the following signature (canvas, paint => canvas.Draw(x, y, z, paint);)</param>
        /// <param name="paint">The SKPaint for this operation</param>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void DrawWithSMask(Action<SKCanvas, SKPaint> drawAction, SKPaint paint)
        {
            // No SMask: the paint takes the state's blend mode, which stays on that pen or brush
            // paint afterwards, and Skia composites directly onto the canvas.
            if (SMaskData == null)
            {
                paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                drawAction.Invoke(_skCanvas, paint);
            }
            else
            {
                // With an SMask, the shape goes to a full-size unpremultiplied surface that
                // receives only the state's matrix, and Blend then merges its pixels. The paint's
                // blend mode is left as it is, because BlendImage applies the state's blend mode
                // per pixel.
                using (var surface = SKSurface.Create(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul))
                {
                    surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                    drawAction.Invoke(surface.Canvas, paint);
                    using (var pFGBitmap = GetSurfaceBitmap(surface))
                    {
                        Blend(surface.Canvas.LocalClipBounds, pFGBitmap);
                    }
                }
            }
        }

        public override float MinimumLineWidth { get { return 0.8f; } }

        /// <summary>
        /// Saves the surface as a PNG image to the given file.
        /// </summary>
        /// <param name="pStream"></param>
        public void Save(string pStream)
        {
            // Snapshots _skSurface and encodes it as PNG, so this needs a graphics object backed
            // by a surface.
            using (Stream fileStream =
                UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
            {
                using (SKImage img = _skSurface.Snapshot())
                using (SKData p = img.Encode(SKEncodedImageFormat.Png, 100))
                {
                    p.SaveTo(fileStream);
                }
            }

        }
    }
}
