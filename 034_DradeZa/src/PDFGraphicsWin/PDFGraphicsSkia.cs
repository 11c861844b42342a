/*
 * Implements the PDF graphics drawing interface on a SkiaSharp canvas, taken from a surface this
 * instance creates, from a caller's canvas, or from a render surface. Pens, brushes, paths, text,
 * images, clips and transforms become Skia calls on that one canvas. Vector and text drawing go
 * through DrawWithSMask, and the image methods repeat the same split inline. With no soft mask a
 * shape is drawn directly using the state's blend mode. With one, it is drawn into a scratch
 * surface of the same size, read back, and merged pixel by pixel into the main surface by Blend
 * and BlendImage. The canvas matrix and the graphics state's stored matrix are kept equal, and
 * PushGS, PopGS, SaveGS and RestorGSTo pair the base stacks with canvas Save and Restore.
 * NewGraphicsLayer and FlatenLayer create offscreen layers and composite them back.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.Skia;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Handlers.Rendering.Internals;
using DradeZa.Util;
using DradeZa.XFA;
using ImageProcess;
using SkiaSharp;
using System;
using System.IO;
using System.Threading;

namespace DradeZa.PDFGraphicsWin
{
    public class PDFGraphicsSkia : APDFGraphics
    {
        /// <summary>
        /// Target of every draw call. It can stay null when the render-surface constructor receives
        /// a surface without an SKSurface, which is why PushGS and PopGS call it with
        /// null-conditional access.
        /// </summary>
        private readonly SKCanvas _skCanvas;
        /// <summary>
        /// Backing surface whose pixels Blend, FlatenLayer (on the top layer), RemoveTransparency,
        /// GetRenderSurface and Save read. It stays null when the instance is built on a caller's
        /// canvas.
        /// </summary>
        private readonly SKSurface _skSurface;
        /// <summary>
        /// Logical size used for scratch soft-mask surfaces, for the ReClip bounds and for the
        /// BlendImage clamp. Resize changes it without recreating the surface.
        /// </summary>
        private int _width;
        private int _height;
        /// <summary>
        /// True only when this instance created _skSurface. Surfaces borrowed from a render surface
        /// are set to false so that Dispose leaves them alive for their owner.
        /// </summary>
        private readonly bool _canDisposeSurface = true;

        /// <summary>
        /// Set only by the render-surface constructors, and returned as-is by GetRenderSurface.
        /// </summary>
        private readonly RenderSurfaceSk _renderSurface;
        /// <summary>
        /// Backing value of InterpolationMode, also copied into every image paint. Until it is set
        /// it holds the enum default, None, so InterpolationMode reads as NearestNeighbor.
        /// </summary>
        private SKFilterQuality _filterQuality;

        /// <summary>
        /// Reported through MinimumLineWidth and MinimumRectangleWidth at the end of the class.
        /// </summary>
        private float SKIA_MINIMUM_LINE_WIDTH = 1f;
        private float SKIA_MINIMUM_RECTANGLE_WIDTH = 0.04f;

        #region Constructors
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            // Creates and owns a surface in the platform colour type with premultiplied alpha. The
            // background rectangle spans the whole pixel area.
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, SKColorType pColorType, SKAlphaType pAlphaType)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            // Same as the first constructor, except that the caller chooses the colour type and
            // alpha type of the owned surface.
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, pColorType, pAlphaType));
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, SKCanvas pCanvas, int pWidth, int pHeight)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            // Draws onto a canvas the caller supplies. _skSurface stays null, so Dispose releases
            // nothing and RemoveTransparency skips its work.
            _width = pWidth;
            _height = pHeight;

            _skCanvas = pCanvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        // This is used for creating Tile Graphics
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, APDFGraphics pBaseGraphics)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            // Copies the graphics state from pBaseGraphics without tile state (false).
            // EnableBlendMode is then called for non-normal blend modes, although its body is
            // empty in this class.
            _width = pWidth;
            _height = pHeight;
            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState(pBaseGraphics, false);
            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }
        }

        /// <summary>
        /// pRenderSurface must be a RenderSurfaceSk. With any other type the as-cast yields null
        /// and reading Width throws.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphics pBaseGraphics, bool pUseTileGraphicsState, IRenderSurface pRenderSurface, APDFGraphicsType pGraphicsType)
            : base(PDFGraphicsFactorySkia.Instance, pGraphicsType)
        {
            //Use a passed in skcanvas
            _renderSurface = pRenderSurface as RenderSurfaceSk;

            _width = _renderSurface.Width;
            _height = _renderSurface.Height;

            _skCanvas = _renderSurface.Surface.Canvas;
            _skSurface = _renderSurface.Surface;
            // The surface belongs to the render surface, so Dispose must not release it.
            _canDisposeSurface = false;

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            SetupGraphicsState(pBaseGraphics, pUseTileGraphicsState);
            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }
        }

        /// <summary>
        /// Create a rendersurface object to render into.
        /// </summary>
        /// <param name="pSurface">This surface should be backedy by a SKSurface</param>
        /// <param name="pPDFGraphicsType"></param>
        public PDFGraphicsSkia(IRenderSurface pSurface, APDFGraphicsType pPDFGraphicsType)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pSurface.Width;
            _height = pSurface.Height;
            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);

            // If the cast fails or the render surface has no SKSurface, both _skSurface and
            // _skCanvas stay null. The instance then has a size but nothing to draw on.
            _renderSurface = pSurface as RenderSurfaceSk;
            if (_renderSurface?.Surface != null)
            {
                _skSurface = _renderSurface.Surface;
                _skCanvas = _renderSurface.Surface.Canvas;
                _canDisposeSurface = false;
            }

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            SetupGraphicsState();
        }
        #endregion

        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);
            // The base class is disposed first. The surface is released only when this instance
            // created it.
            if (_skSurface != null && _canDisposeSurface) _skSurface.Dispose();
        }

        #region Properties

        public override bool IsBuffered => true;

        public SKCanvas Canvas => _skCanvas;

        /// <summary>
        /// LocalClipBounds is the device clip mapped back through the inverse of the current
        /// matrix, so the result is in user space, not pixels.
        /// </summary>
        public override BBRectangleF ClipBounds => _skCanvas.LocalClipBounds.ToBBRectF();

        /// <summary>
        /// Fixed at 72, one device unit per PDF point.
        /// </summary>
        public override float DPI => 72f;

        public override object RawGraphics => _skCanvas;

        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                // Medium and High both read back as HighQualityBicubic. The setter writes Medium
                // for that mode, so set followed by get returns the same value. Any other filter
                // value throws.
                switch (_filterQuality)
                {
                    case SKFilterQuality.Medium:
                    case SKFilterQuality.High:
                        return PDFInterpolationMode.HighQualityBicubic;
                    case SKFilterQuality.Low:
                        return PDFInterpolationMode.Bilinear;
                    case SKFilterQuality.None:
                        return PDFInterpolationMode.NearestNeighbor;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // Only the three listed modes are accepted. Any other PDFInterpolationMode value
                // throws ArgumentOutOfRangeException.
                switch (value)
                {
                    case PDFInterpolationMode.HighQualityBicubic:
                        _filterQuality = SKFilterQuality.Medium;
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
        /// Always reports None. The setter discards its value.
        /// </summary>
        public override PDFPixelOffsetMode PixelOffsetMode { get => PDFPixelOffsetMode.None; set { } }

        /// <summary>
        /// Read at each draw to set IsAntialias on the paint, and passed to new solid brushes.
        /// </summary>
        public override PDFSmoothingMode SmoothingMode { get; set; }

        public override BBMatrix Transform
        {
            // The BBMatrix element order is [ScaleX, SkewY, SkewX, ScaleY, TransX, TransY], the
            // same order as TransformElements.
            get => new BBMatrix(TransformSkMatrix.ScaleX, TransformSkMatrix.SkewY, TransformSkMatrix.SkewX, TransformSkMatrix.ScaleY, TransformSkMatrix.TransX, TransformSkMatrix.TransY);
            set
            {
                // A scale-translation is built first and the skews are patched in afterwards. For
                // example, the 90° rotation [0,1,-1,0,0,0] gives ScaleX 0, SkewY 1, SkewX -1,
                // ScaleY 0, which maps (1,0) to (0,1).
                SKMatrix t = SKMatrix.CreateScaleTranslation(value[0], value[3], value[4], value[5]);
                t.SkewX = value[2]; t.SkewY = value[1];
                TransformSkMatrix = t;
            }
        }

        public SKMatrix TransformSkMatrix
        {
            // Reads the canvas, which includes any temporary pre-concatenation from
            // TransformCanvasOnly, not only the stored state matrix.
            get => _skCanvas.TotalMatrix;

            set
            {
                // The canvas is set first and its TotalMatrix is then copied into the state, so
                // the two never differ after a set.
                _skCanvas.SetMatrix(value);
                (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
            }
        }

        public override float[] TransformElements
        {
            get
            {
                var t = TransformSkMatrix;
                return new float[] { t.ScaleX, t.SkewY, t.SkewX, t.ScaleY, t.TransX, t.TransY };
            }
        }

        #endregion

        #region IPDFGraphics Implementation

        #region Clear

        public virtual void Resize(int pWidth, int pHeight)
        {
            // Only the logical size and background rectangle change. The existing surface and
            // canvas keep their pixel dimensions.
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            _width = pWidth;
            _height = pHeight;
        }

        public override void Clear(BBColor pClearColor)
        {
            _skCanvas.Clear(pClearColor.ToSKColor());
        }

        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            // Save, clip and Restore limit the fill to pRect, which is mapped through the current
            // matrix. The temporary clip is removed afterwards.
            _skCanvas.Save();
            _skCanvas.ClipRect(pRect.ToSKRect());
            // Src replaces the pixels, alpha included, instead of blending over them, so a
            // transparent clear colour really erases the area.
            _skCanvas.DrawColor(pClearColor.ToSKColor(), SKBlendMode.Src);
            _skCanvas.Restore();
        }

        #endregion

        #region IntersectClip
        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            PDFGraphicsPathSk path = pPDFGraphicsPath as PDFGraphicsPathSk;
            // An anti-aliased intersect clip. It stays in force until the canvas is restored,
            // which happens in PopGS or RestorGSTo. The path must be a PDFGraphicsPathSk.
            _skCanvas.ClipPath(path.SKpath, SKClipOperation.Intersect, true);
        }

        public override void IntersectClip(BBRectangleF pRect)
        {
            // A rectangle clip without anti-aliasing, so its edges fall on whole pixels.
            _skCanvas.ClipRect(pRect.ToSKRect(), SKClipOperation.Intersect, false);
        }
        #endregion

        #region CreateBrush

        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return new PDFBrushSk(pColor, SmoothingMode);
        }

        public override IPDFBrush CreateBrush(BBColor pColor)
        {
            return new PDFBrushSk(pColor, SmoothingMode);
        }

        public override IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale)
        {
            // The snapshot is taken at the tile's rendered resolution and repeated in both
            // directions.
            using (var image = (pTileBMP as RenderSurfaceSk).Surface.Snapshot())
            {
                var paint = new SKPaint
                {
                    Color = SKColors.Black,
                    //Apply pixel bleed
                    Shader =
                        image.ToShader(SKShaderTileMode.Repeat, SKShaderTileMode.Repeat,
                            SKMatrix.CreateScale(1 / pXScale, 1 / pYScale)),
                    FilterQuality = (int)_filterQuality > (int)SKFilterQuality.Low ? _filterQuality : SKFilterQuality.Low
                };
                return new PDFBrushSk(paint);
            }
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor,
            BBColor[] pSuroundColors, BBPointF pFocusScales)
            => new PDFBrushSk(pColor, SmoothingMode);

        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
            => new PDFBrushSk(pColor1, SmoothingMode);
        #endregion

        #region CreateGraphicsPath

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
            // Paths built from point and type arrays use the Alternate (even-odd) fill rule.
            return new PDFGraphicsPathSk(pPoints, pTypes, PDFFillMode.Alternate);
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathSk(pRect, pRadius);
        }
        #endregion

        #region CreateGraphicsState

        public override IPDFGraphicsState CreateGraphicsState()
        {
            // The new state is bound to this graphics object.
            return new PDFGraphicsStateSk(this);
        }

        #endregion

        #region CreatePen
        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return new PDFPenSk(pColor);
        }

        public override IPDFPen CreatePen(BBColor pColor)
        {
            // This overload always creates a pen of width 1. The PDFColors overload leaves the
            // width to PDFPenSk.
            return new PDFPenSk(pColor, 1f);
        }

        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
        {
            return new PDFPenSk(pColor, pWidth);
        }
        #endregion

        #region DrawArc
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // Drawing is skipped entirely while the optional-content flag is off. Every draw
            // method below starts with this check.
            if (!m_bOCFlag)
            {
                return;
            }

            // A temporary path receives the arc and is drawn with the current stroke pen's paint.
            PDFGraphicsPathSk arc = new PDFGraphicsPathSk();
            arc.AddArc(rect, pStartAngle, pSweepAngle);

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(arc.SKpath, paint);
            }, pen.Paint);

            // The path is disposed only after DrawWithSMask returns, because the draw action runs
            // synchronously and uses the path.
            arc.Dispose();
        }

        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFGraphicsPathSk arc = new PDFGraphicsPathSk();
            // The given pen must be a PDFPenSk. Its paint is mutated for antialiasing and blend
            // mode by DrawWithSMask.
            PDFPenSk pdfpen = pen as PDFPenSk;

            arc.AddArc(rect, pStartAngle, pSweepAngle);
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(arc.SKpath, paint);
            }, pdfpen.Paint);

            arc.Dispose();
        }
        #endregion

        #region DrawBezier
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The curve is built as a one-segment path, so the same soft-mask route used for other
            // strokes applies to it.
            PDFGraphicsPathSk pp = new PDFGraphicsPathSk();
            pp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);

            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(pp.SKpath, paint);
            }, pen.Paint);
            pp.Dispose();
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Same as the overload above, but with the caller's pen instead of the stroke pen.
            PDFGraphicsPathSk pp = new PDFGraphicsPathSk();
            pp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(pp.SKpath, paint);
            }, (pen as PDFPenSk).Paint);
            pp.Dispose();
        }
        #endregion

        #region DrawEllipse
        public override void DrawEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // DrawOval inscribes the ellipse in the rectangle, under the current matrix, using the
            // stroke pen's paint.
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The pen must be a PDFPenSk. Only its paint is used.
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }
        #endregion

        #region DrawImage
        /// <summary>
        /// A dim value of 255 means no dimming, so this overload draws the image unchanged.
        /// </summary>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = default) => this.DrawImage(pPDFBitmap, 255, pProgressUpdate, pCancel);

        public override void DrawImage(IRenderableBitmap pPDFBitmap, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = default)
        {
            // Only bitmaps that can draw themselves to a Skia canvas are rendered. Anything else
            // is silently ignored.
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // The paint alpha comes from FillOpacity and the filter from InterpolationMode.
                var paint = new SKPaint()
                {
                    FilterQuality = _filterQuality,
                    Color = SKColors.Black.WithAlpha(FillOpacity),
                    IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias,
                };
                if (pDimValue < 255)
                {
                    //inverse possible because of the conversion from pdfium returns 255 at 100% and 0 at 70%
                    //let's change it to 255 at 25% and 0 at 5%
                    float dimValue = 1.0f - (pDimValue / 255f) * 1.33f;
                    if (dimValue < 0.0f)
                        dimValue = 0.0f;
                    // The rows turn each colour channel into the same weighted grey (0.3 R + 0.59
                    // G + 0.11 B) plus dimValue, while alpha passes through unchanged.
                    float[] dimMatrix = {
                    .3f, .59f, .11f, 0, dimValue,
                    .3f, .59f, .11f, 0, dimValue,
                    .3f, .59f, .11f, 0, dimValue,
                    0, 0, 0, 1, 0
                    };
                    paint.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(dimMatrix));
                }
                // Draws directly when there is no soft mask, or when the bitmap's own transparency
                // flag is SMask. The bitmap must then implement IRenderableBitmapSk.
                if (SMaskData == null || ((IRenderableBitmapSk)pPDFBitmap).TransparencyFlags == MaskType.SMask)
                {
                    paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, pProgressUpdate, pCancel, PixelSnapMode.Grow, paint);
                }
                else
                {
                    // The scratch surface matches the target's size and uses the state matrix, so
                    // its pixels line up with the main surface for BlendImage.
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(surface.Canvas, pProgressUpdate, pCancel, PixelSnapMode.Grow, paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    // The scratch canvas's local clip bounds map back to roughly the whole
                    // surface, which Blend converts to device space and BlendImage clamps.
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }

                paint.Dispose();
                // Matches the Save at the start, dropping any canvas changes made while drawing.
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// Draws raw pixel memory, assumed to be in the platform colour type with premultiplied
        /// alpha and pRowBytes per row, stretched into pRect under the current matrix. It does not
        /// check the optional-content flag or the soft mask.
        /// </summary>
        public void DrawPlatformBitmap(IntPtr pPixels, int pLength, int pRowBytes, int pWidth, int pHeight, BBRectangle pRect, int? pDimValue = null)
        {
            using (var paint = new SKPaint())
            {
                paint.FilterQuality = _filterQuality;
                // A null dim value, or one of 255 or more, leaves the image undimmed. Otherwise
                // the grey matrix is the same as in DrawImage.
                if (pDimValue != null && pDimValue < 255)
                {
                    float dimValue = 1.0f - ((pDimValue.Value) / 255f) * 1.33f;
                    if (dimValue < 0) dimValue = 0;
                    float[] dimMatrix = {
                    .3f, .59f, .11f, 0, dimValue,
                    .3f, .59f, .11f, 0, dimValue,
                    .3f, .59f, .11f, 0, dimValue,
                    0, 0, 0, 1, 0
                    };
                    paint.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(dimMatrix));
                }

                using (SKImage image = SKImage.FromPixels(new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul), SKData.Create(pPixels, pLength), pRowBytes))
                {
                    _skCanvas.DrawImage(image, pRect.ToSKRect(), paint);
                }
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            // Only the first three points are used. They define the parallelogram onto which the
            // unit square of the surface is mapped.
            if (destPoints.Length < 3)
            {
                throw new ArgumentException("destPoints is expected to have a length of 3");
            }

            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // Maps BBRectangleF.UnitRect onto the destination points.
                SKMatrix skTransform = new BBMatrix(BBRectangleF.UnitRect, destPoints).ToSkMatrix();

                // The mapping is added to the canvas only, inside this Save/Restore, so the
                // graphics state keeps its own matrix.
                TransformCanvasOnly(skTransform);

                var paint = new SKPaint
                {
                    FilterQuality = _filterQuality,
                    Color = FillColor.ToSKColor(),
                    IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias
                };

                if (SMaskData == null)
                {
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, null, CancellationToken.None, PixelSnapMode.Grow, paint);
                }
                else
                {
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    // The scratch canvas takes the canvas total matrix, which includes the extra
                    // mapping, so the bitmap lands where a direct draw would put it.
                    surface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(surface.Canvas, null, CancellationToken.None, PixelSnapMode.Grow, paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }

                paint.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = default, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();

                // The source rectangle has y 1 and height -1, so the unit square is mapped with
                // its vertical axis reversed compared with the UnitRect mapping of the
                // render-surface overloads.
                SKMatrix skTransform = new BBMatrix(new BBRectangleF(0, 1, 1, -1), pDrawToRect).ToSkMatrix();

                TransformCanvasOnly(skTransform);

                var paint = new SKPaint
                {
                    FilterQuality = _filterQuality,
                    Color = FillColor.ToSKColor(),
                    IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias
                };

                // The cast to PDFBitmapSk is evaluated only when a soft mask is set. The direct
                // branch applies the state's blend mode to the paint.
                if (SMaskData == null || (pPDFBitmap as PDFBitmapSk).TransparencyFlags == MaskType.SMask)
                {
                    paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, pProgressUpdate, pCancel, pSnapMode, paint);
                }
                else
                {
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    surface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(surface.Canvas, pProgressUpdate, pCancel, pSnapMode, paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }

                paint.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();

                // Maps the unit square of the surface onto pDrawToRect.
                SKMatrix skTransform = new BBMatrix(BBRectangleF.UnitRect, pDrawToRect).ToSkMatrix();

                TransformCanvasOnly(skTransform);

                var paint = new SKPaint
                {
                    FilterQuality = _filterQuality,
                    Color = FillColor.ToSKColor(),
                    IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias
                };

                if (SMaskData == null)
                {
                    paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, null, CancellationToken.None, pSnapMode, paint);
                }
                else
                {
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    surface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(surface.Canvas, null, CancellationToken.None, pSnapMode, paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }

                paint.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();

                // Builds the destination rectangle from the four values and maps the unit square
                // onto it, the same way as the rectangle overload.
                SKMatrix skTransform = new BBMatrix(BBRectangleF.UnitRect, new BBRectangleF(x, y, width, height)).ToSkMatrix();

                TransformCanvasOnly(skTransform);

                var paint = new SKPaint
                {
                    FilterQuality = _filterQuality,
                    Color = FillColor.ToSKColor(),
                    IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias
                };
                if (SMaskData == null)
                {
                    paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, null, CancellationToken.None, PixelSnapMode.Grow, paint);
                }
                else
                {
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    surface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(surface.Canvas, null, CancellationToken.None, PixelSnapMode.Grow, paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }

                paint.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                // Striped bitmaps draw only the strip at pIndex, directly on the canvas, with no
                // soft-mask handling.
                if (pPDFBitmap is StripedBitmapSk)
                {
                    (pPDFBitmap as StripedBitmapSk).DrawIndex(_skCanvas, pIndex);
                }
                else
                {
                    // Any other bitmap is treated as having a single piece: index 0 draws it whole
                    // and every other index throws NotImplementedException.
                    if (pIndex == 0)
                    {
                        this.DrawImage(pPDFBitmap);
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }
                }
            }
        }

        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, int pDimValue)
        {
            NotImplemented("DrawImageIndex");
        }

        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
        {
            // Uses the surface's pixel size as the destination size, so under an identity matrix
            // each source pixel covers one unit.
            DrawRenderSurface(pPDFBmp, point.X, point.Y, pPDFBmp.Width, pPDFBmp.Height);
        }

        public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
        {
            NotImplemented("DrawImageUnscaled");
        }
        #endregion

        #region DrawLine
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Lines are stroked with the current stroke pen. The integer points are widened to
            // floats for Skia.
            PDFPenSk pen = GetCurrentPen();

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, pen.Paint);
        }

        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The pen must be a PDFPenSk. Its paint supplies width and colour.
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(x1, y1, x2, y2, paint);
            }, pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(x1, y1, x2, y2, paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            if (pPDFBmp is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // DstIn keeps existing pixels scaled by the mask's alpha, so areas where the mask
                // is transparent are erased. This is drawn directly, with no soft-mask branch.
                SKPaint paint = new SKPaint
                {
                    FilterQuality = _filterQuality,
                    BlendMode = SKBlendMode.DstIn
                };
                (pPDFBmp as ISkBitmapWriter).DrawMask(_skCanvas, paint);
                paint.Dispose();

                // Matches the Save above.
                _skCanvas.Restore();
            }
        }

        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                // The path must be a PDFGraphicsPathSk. It is stroked with the stroke pen's paint.
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint);
            }, pen.Paint);
        }

        private PDFPenSk GetCurrentPen()
        {
            // Returns the state's stroke pen. It is null if that pen is not a PDFPenSk.
            return m_oStrokePen as PDFPenSk;
        }

        public override void DrawPath(IPDFPen p, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Strokes with the caller's pen rather than the state's stroke pen.
            PDFPenSk pen = p as PDFPenSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint);
            }, pen.Paint);
        }
        #endregion

        #region DrawRectangle
        // DrawRectangle needed for Annotations, but not for XFA.
        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) => {
                // The rectangle is stroked under the current matrix.
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(BBRectangle pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFPenSk pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                // SKRect.Create takes origin plus size, not the two corners.
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint);
            }, (pen as PDFPenSk).Paint);
        }
        #endregion

        #region DrawString
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The font must be a BBFontSk and the brush a PDFBrushSk. The font settings and blend
            // mode are written into the brush's own paint, so they stay on the brush after the
            // call.
            PDFBrushSk brushSk = brush as PDFBrushSk;
            (font as BBFontSk).SetPaintProperties(brushSk.Paint);

            brushSk.Paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;

            // By default the baseline sits on the bottom edge of the rectangle (Y + Height) and
            // the text starts at its left edge.
            BBPoint textPoint = new BBPoint(rect.X, rect.Y + rect.Height);
            SKRect bounds = default(SKRect);
            if (text == null)
            {
                // Null text is drawn as an empty string.
                text = "";
            }
            brushSk.Paint.MeasureText(text, ref bounds);
            // For example, Y 10, Height 20 and a measured text height of 9 give 10 + 10 +
            // Math.Round(4.5). Banker's rounding makes that 4, so the baseline is at 24.
            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.VerticalCenter))
            {
                // Created the same point as pdfium
                textPoint.Y = rect.Y + (rect.Height / 2) + (int)Math.Round(bounds.Height / 2);
            }
            // For example, X 0, Width 100 and a measured width of 31 give 50 - Math.Round(15.5) =
            // 50 - 16 = 34.
            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.HorizontalCenter))
            {
                // Created the same point as pdfium
                textPoint.X = rect.X + (rect.Width / 2) - (int)Math.Round(bounds.Width / 2);
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawText(text, textPoint.X, textPoint.Y, paint);
            }, brushSk.Paint);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The brush's paint carries the font settings for both measuring and drawing.
            PDFBrushSk brushSk = brush as PDFBrushSk;
            (font as BBFontSk).SetPaintProperties(brushSk.Paint);
            // The measured height is added to y, so y acts as the top of the text rather than its
            // baseline.
            var size = font.MeasureText(text ?? "");
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawText(text ?? "", x, y + size.Height, paint);
            }, brushSk.Paint);
        }

        // Only used for Bookmarks.
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFBrushSk brushSk = brush as PDFBrushSk;
            (font as BBFontSk).SetPaintProperties(brushSk.Paint);
            // Centring uses the font's measured size. Without centring, the text starts at Left on
            // the Bottom baseline.
            var size = (font as BBFontSk).MeasureText(text ?? "");
            float x = pTextAlignmentCenter ? rect.Left + rect.Width / 2 - size.Width / 2 : rect.Left;
            // For example, Bottom 40, Height 20 and a text height of 10 with line centring give a
            // baseline of 40 - 10 + 5 = 35.
            float y = pLineAlignmentCenter ? rect.Bottom - rect.Height / 2 + size.Height / 2 : rect.Bottom;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawText(text, x, y, paint);
            }, brushSk.Paint);
        }
        #endregion

        #region EnableBlendMode
        /// <summary>
        /// Empty here. Each draw already takes the blend mode from the state's SKBlendMode, or
        /// applies it in BlendImage under a soft mask.
        /// </summary>
        public override void EnableBlendMode()
        {
        }
        #endregion

        #region FillEllipse

        public override void FillEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Fills with the state's fill brush. It must be a PDFBrushSk.
            PDFBrushSk brushSk = m_oFillBrush as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, brushSk.Paint);
        }

        public override void FillEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFBrushSk brushSk = m_oFillBrush as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, brushSk.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Fills with the caller's brush instead of the state's fill brush.
            PDFBrushSk brushSk = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, brushSk.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            PDFBrushSk brushSk = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, brushSk.Paint);
        }
        #endregion

        #region GetSurfaceBitmap
        private SKBitmap GetSurfaceBitmap(SKSurface pSurface)
        {
            // The snapshot is read into a new unpremultiplied bitmap in the platform colour type,
            // so BlendImage works on straight colour values.
            using (var snapShot = pSurface.Snapshot())
            {
                var info = new SKImageInfo(snapShot.Width, snapShot.Height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
                var res = new SKBitmap(info);
                var pixmap = res.GetPixels();
                // Returns null when the pixels cannot be read. On success the caller owns and
                // disposes the bitmap.
                if (!snapShot.ReadPixels(info, pixmap, res.RowBytes, 0, 0))
                {
                    return null;
                }
                return res;
            }
        }
        #endregion

        #region FillPath

        public override void FillPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // can't use current Pen, brush type may have changed.
            // IMO, m_oFillBrush should be a field of PDFGraphicsSkia,
            // not PDFGraphicsStateSk
            // It would help to cast every where we use Brush.

            PDFBrushSk brush = m_oFillBrush as PDFBrushSk;
            // The fill goes through the same soft-mask route as strokes.
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint);
            }, brush.Paint);
        }

        public override void FillPath(IPDFBrush b, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // The caller's brush must be a PDFBrushSk.
            PDFBrushSk brush = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath((gp as PDFGraphicsPathSk).SKpath, paint);
            }, brush.Paint);
        }
        #endregion

        #region FillRectangle
        private void Blend(SKRect bounds, SKBitmap pFGBitmap)
        {
            // Maps three corners of the local bounds through the canvas matrix into device pixels.
            // For example, bounds (0,0,100,50) under scale 2 and translate (10,20) give (10,20),
            // (210,20) and (10,120).
            var matrix = TransformSkMatrix;

            BBPointF[] points = new BBPointF[3];
            points[0] = new BBPointF(bounds.Left, bounds.Top);
            points[1] = new BBPointF(bounds.Left + bounds.Width, bounds.Top);
            points[2] = new BBPointF(bounds.Left, bounds.Top + bounds.Height);

            for (int i = 0; i < 3; i++)
            {
                float x = points[i].X;
                float y = points[i].Y;

                points[i].X = matrix.ScaleX * x + matrix.SkewX * y + matrix.TransX;
                points[i].Y = matrix.SkewY * x + matrix.ScaleY * y + matrix.TransY;
            }

            // Get rect of the boundings. Inflate by 1 to cover rotation and sqareing of cross pixels.
            BBRectangleF b = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(points);
            b.Inflate(1, 1);

            // The main surface is copied out, modified in BlendImage, and then written back whole.
            var surfaceBitmap = GetSurfaceBitmap(_skSurface);
            BlendImage(BBRectangle.Round(b), pFGBitmap, surfaceBitmap);

            // Src replaces the pixels, so the merged copy overwrites the surface rather than
            // blending over it a second time.
            SKPaint paint = new SKPaint
            {
                BlendMode = SKBlendMode.Src
            };
            _skCanvas.Save();
            // Identity matrix for the write-back, so bitmap pixel (0,0) lands on device pixel
            // (0,0). Restore then brings back the previous matrix.
            _skCanvas.ResetMatrix();
            _skCanvas.DrawBitmap(surfaceBitmap, 0, 0, paint);
            _skCanvas.Restore();

            surfaceBitmap.Dispose();
            paint.Dispose();
        }

        /// <summary>
        /// Software blend of a masked foreground into the target surface's pixels, both read as
        /// 32-bit ints per pixel. The soft-mask bytes are indexed by surface pixel with a row
        /// stride of the background width, so the mask must cover the whole background; foreground
        /// and background are each indexed with their own row stride.
        /// </summary>
        private unsafe void BlendImage(BBRectangle pBlendRect, SKBitmap pForeground, SKBitmap pBackground)
        {
            // Make sure smask data doesn't intersect for some reason
            pBlendRect.Intersect(new BBRectangle(0, 0, _width, _height));
            // Also clamped to the background bitmap, so indexing never runs past its rows.
            pBlendRect.Intersect(new BBRectangle(0, 0, pBackground.Width, pBackground.Height));
            // An empty region leaves the surface unchanged.
            if (pBlendRect.Width == 0 || pBlendRect.Height == 0) return;
            var smaskData = m_oCurrentGraphicsState.SMaskData;
            var backgroundPixels = (int*)pBackground.GetPixels();
            var foregroundPixels = (int*)pForeground.GetPixels();
            // Converts the byte stride to a stride in 32-bit pixels. For example, 400 bytes per
            // row gives 100 pixels.
            var rowBytes = pForeground.RowBytes >> 2;
            var backgroundRowBytes = pBackground.RowBytes >> 2;
            // The blend mode is read once for the whole loop.
            var blendMode = BlendMode;
            // Each pixel is handled on its own, so going bottom to top and right to left gives the
            // same result as any other order.
            for (int y = pBlendRect.Height - 1; y >= 0; y--)
            {
                // Mask and foreground offsets both use the absolute surface row and column.
                var smaskOffset = (pBlendRect.Y + y) * m_oBackgroundRect.Width + pBlendRect.X;
                var foregroundOffset = (pBlendRect.Y + y) * rowBytes + pBlendRect.X;
                var backgroundOffset = (pBlendRect.Y + y) * backgroundRowBytes + pBlendRect.X;
                for (int x = pBlendRect.Width - 1; x >= 0; x--)
                {
                    var foregroundIndex = foregroundOffset + x;
                    // For example, a region at (5,2) with a background width of 100 reads mask
                    // byte 2 × 100 + 5 = 205 for its first pixel.
                    byte sm = smaskData[smaskOffset + x];

                    int c;
                    // Only foreground pixels whose top byte is not zero take part. That byte is
                    // alpha in the 32-bit 8888 platform formats.
                    if (((c = foregroundPixels[foregroundIndex]) & unchecked((int)0xFF000000)) != 0)
                    {
                        // A zero mask byte leaves the background pixel as it was.
                        if (sm > 0)
                        {
                            backgroundPixels[backgroundOffset + x] = ProcessColor(backgroundPixels[backgroundOffset + x], sm, c, blendMode);
                        }
                        // Each foreground pixel that was looked at is zeroed, whether or not it
                        // was blended.
                        foregroundPixels[foregroundIndex] = 0;
                    }
                }
            }
        }

        public override void FillRectangle(BBRectangleF rect)
        {
            // Fills with the state's fill brush.
            FillRectangle(m_oFillBrush, rect);
        }

        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            if (!m_bOCFlag)
            {
                return;
            }

            // Go through each one and bound this by the inverted transform to put it back into the lower left coordinate space (where the 0 point is in the bottom left corner).
            bool orthoPush = false;
            SKRect orthoRect = rect.ToSKRect();
            // With EnhanceThinLines on, the three corners are mapped to device space and given a
            // pixel-snapped bounding box using PixelSnapMode.Grow.
            if (APreferences.Keg.EnhanceThinLines)
            {
                var matrix = (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix;
                BBPointF[] Tpts = new BBPointF[] {
                    new BBPointF(rect.Left, rect.Top),
                    new BBPointF(rect.Right, rect.Top),
                    new BBPointF(rect.Left, rect.Bottom)
                };
                for (int i = 0; i < 3; i++)
                {
                    var pt = matrix.MapPoint(Tpts[i].X, Tpts[i].Y);
                    float x = pt.X;
                    float y = pt.Y;
                    Tpts[i] = new BBPointF(x, y);
                }
                var brect = PDFRectangle.GetBoundingRectOrthogonal(Tpts, PixelSnapMode.Grow);

                // Culling happens only on this path. A fill whose device box misses a non-empty
                // background rectangle is dropped.
                if (!m_oBackgroundRect.IsEmpty && !m_oBackgroundRect.IntersectsWith(brect))
                    return;
                // If the transform keeps the rectangle axis-aligned and the brush is solid, the
                // snapped device box is filled under an identity matrix. Very thin rectangles
                // therefore still cover whole pixels.
                if (PDFRectangle.GetOrthogonalEnum(Tpts) != OrthogonalEnum.None && brush.IsSolid)
                {
                    orthoRect = brect.ToSKRect();
                    orthoPush = true;
                    // PushGS also saves the canvas, so the PopGS below brings back both the stored
                    // matrix and the canvas matrix.
                    PushGS(GSCloneEnum.Matrix);
                    ResetTransform();
                }
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(orthoRect, paint);
            }, (brush as PDFBrushSk).Paint);
            if (orthoPush)
            {
                PopGS();
            }
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            // Builds the rectangle and fills it with the state's fill brush.
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            FillRectangle(b, new BBRectangleF(x, y, width, height));
        }
        #endregion

        #region FlatenLayer
        public override void FlatenLayer(APDFGraphics topLayer, BBRectangleF pClipRect)
        {
            // ReClip runs before the early return and uses this instance's current transform. It
            // must match the transform used in NewGraphicsLayer so the layer lands back on the
            // same area.
            BBRectangleF reframedClip = ReClip(pClipRect);
            // Balances the increment in NewGraphicsLayer, and happens even when topLayer is this
            // instance.
            m_iLayerCount--;
            if (topLayer == (APDFGraphics)this)
                return;

            // The top layer must be a PDFGraphicsSkia with its own surface to snapshot.
            PDFGraphicsSkia pGraphicTopLayer = topLayer as PDFGraphicsSkia;

            // SKAutoCanvasRestore restores the canvas when the using block ends.
            using (var image = pGraphicTopLayer._skSurface.Snapshot())
            using (new SKAutoCanvasRestore(_skCanvas))
            {
                var paint = new SKPaint()
                {
                    Color = FillColor.ToSKColor()
                };
                if (SMaskData == null)
                {
                    paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                    // The layer's pixels are stretched back into the reclipped user-space
                    // rectangle they were rendered from.
                    _skCanvas.DrawImage(image, reframedClip.ToSKRect(), paint);
                }
                else
                {
                    // Same scratch-surface soft-mask route as the image methods, with the state's
                    // matrix.
                    var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);

                    surface.Canvas.DrawImage(image, reframedClip.ToSKRect(), paint);
                    var surfaceBitmap = GetSurfaceBitmap(surface);
                    Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    surfaceBitmap.Dispose();
                    surface.Dispose();
                }
                paint.Dispose();
            }
        }
        #endregion

        public override IRenderSurface GetRenderSurface()
        {
            // Without a render surface, each call wraps _skSurface in a new RenderSurfaceSk.
            return _renderSurface ?? new RenderSurfaceSk(_skSurface);
        }

        #region ClipBounds

        public override void InitializeClip()
        {
            // Resets only the recorded render bounds. The canvas clip is left unchanged.
            m_oRenderBounds = BBRectangleF.NotActuallyInfinite;
        }

        public override void InitializeClip(BBRectangleF pClipRect)
        {
            m_oRenderBounds = pClipRect;
            // Records the bounds and also intersects the canvas clip with them, in the current
            // user space.
            _skCanvas.ClipRect(pClipRect.ToSKRect());
        }

        #endregion

        public override void MultiplyTransform(BBMatrix m)
        {
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).CM = m * _skCanvas.TotalMatrix.ToBBMatrix();
            _skCanvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
        }

        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            var paddedClip = pClipRect;
            // The requested area is cut down to the part visible on this surface, in user space.
            BBRectangleF reframedClipRect = ReClip(paddedClip);

            // Returns null when nothing is visible. Callers must handle a missing layer.
            if (reframedClipRect.Width == 0 || reframedClipRect.Height == 0)
            {
                return null;
            }

            // workaround for vectors that cound not be converted into anything with width or height < 1.0.
            // if no width we don't get to draw the actual image and return we get null pointer in ReClip
            BBRectangleF tm = PDFRectangle.TransformRectangle(TransformElements, reframedClipRect);

            // Why the different scales per width and height? What is wrong here?
            int pixelwidth = (int)Math.Round(tm.Width);
            // The pixel size is the device size of the visible area. For example, 100×50 under
            // scale 2 gives 200×100.
            int pixelheight = (int)Math.Round(tm.Height);

            //Transform matrix is normalized already above.
            if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
            {
                //height and widths only have meaning when the transform isn't already 90'
                int perChannel = pixelwidth;
                pixelwidth = pixelheight;
                pixelheight = perChannel;
            }
            // An area that rounds to zero pixels in either direction gives no layer.
            if (pixelwidth == 0 || pixelheight == 0)
            {
                return null;
            }

            //create new graphics and set up clips
            var layer = new PDFGraphicsSkia(m_ePDFGraphicsType, pixelwidth, pixelheight, this);

            // This is because the graphics isn't doing it for us for some reason.
            layer.Transform = new BBMatrix(reframedClipRect, new BBPointF[] {
                                           new BBPointF(0, 0),
                                           new BBPointF(pixelwidth, 0),
                                           new BBPointF(0, pixelheight) });
            layer.InitializeClip();
            // Counts open layers. FlatenLayer decrements it.
            m_iLayerCount++;

            layer.OCFlag = this.OCFlag;
            // The layer draws plainly. Blend mode, opacity and soft mask are applied once, by this
            // instance, when FlatenLayer composites it.
            layer.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            layer.FillOpacity = 255;
            layer.StrokeOpacity = 255;
            layer.SMaskData = null; // dont copy from parent.
            return layer;
        }

        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            // Multupling from top to bottom
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).CM = pMatrix * _skCanvas.TotalMatrix.ToBBMatrix();

            _skCanvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
            // Line widths in the stroke pen are adjusted for the new matrix after it is applied.
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        /// <summary>
        /// Pre-concatenates onto the canvas matrix without updating the graphics state's stored
        /// matrix. Callers wrap it in Save/Restore so the canvas returns to the state's matrix. The
        /// scratch-surface paths take the canvas's total matrix, which includes this extra
        /// mapping.
        /// </summary>
        private void TransformCanvasOnly(SKMatrix pMatrix)
        {
            SKMatrix newMatrix = _skCanvas.TotalMatrix;
            // PreConcat applies pMatrix first and the existing matrix second. A point of the unit
            // square therefore goes into user space and then to device.
            SKMatrix.PreConcat(ref newMatrix, pMatrix);
            _skCanvas.SetMatrix(newMatrix);
        }

        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            BBPointF[] pts = {
                new BBPointF(clip.X, clip.Y),
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X, clip.Y + clip.Height),
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)
            };

            // The four corners are mapped to device space and their bounding box is clipped to the
            // surface.
            BBMatrix mat = Transform;
            GraphicUtil.TransformPoints(mat, pts);
            BBRectangleF box = GraphicUtil.FindBoundingBoxPoints(pts);

            BBRectangleF full = new BBRectangleF(0, 0, _width, _height);

            box.Intersect(full);

            mat.Invert();

            // The clipped box is mapped back to user space. For example, clip (0,0,100,100) at
            // scale 2 on a 150×150 surface gives a device box of 200×200. That is cut to 150×150
            // and returned as (0,0,75,75).
            return PDFRectangle.TransformRectangle(mat, box);
        }

        public override void RemoveTransparency()
        {
            // Does nothing when the instance was built on a caller's canvas.
            if (_skSurface != null)
            {
                using (var image = _skSurface.Snapshot())
                {
                    _skCanvas.Save();
                    // The current pixels are composited back over white at identity, leaving every
                    // pixel opaque. Save/Restore keeps the matrix.
                    _skCanvas.Clear(SKColors.White);
                    _skCanvas.ResetMatrix();
                    _skCanvas.DrawImage(image, 0, 0);
                    _skCanvas.Restore();
                }
            }
        }

        public override void ResetTransform()
        {
            // Each transform method below changes the canvas first and then copies TotalMatrix
            // into the state, so the two stay equal.
            _skCanvas.ResetMatrix();
            (m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        public override void RotateTransform(float angle)
        {
            // Canvas operations pre-concatenate, so the rotation acts in the current user space.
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

        public override void PopGS()
        {
            // The base stack is popped first, then the canvas save made by PushGS is undone. This
            // also drops clips set since then.
            base.PopGS();
            _skCanvas?.Restore();
        }

        public override GSToken SaveGS()
        {
            var gsToken = base.SaveGS();

            // Save returns the count from before this save, so RestoreToCount with it also undoes
            // this save and any nested ones.
            return new SkGSToken()
            {
                GSStackHeight = gsToken.GSStackHeight,
                TSStackHeight = gsToken.TSStackHeight,
                CanvasStackHeight = _skCanvas.Save()
            };
        }

        public override void RestorGSTo(GSToken token)
        {
            base.RestorGSTo(token);

            // Plain tokens from the base class restore only the base stacks and leave the canvas
            // as it is.
            if (token is SkGSToken skToken)
            {
                _skCanvas.RestoreToCount(skToken.CanvasStackHeight);
            }
        }

        public override void PushGS(GSCloneEnum pCloneEnum)
        {
            base.PushGS(pCloneEnum);
            // Every PushGS must be matched by PopGS so that canvas saves and state pushes stay
            // balanced.
            _skCanvas?.Save();
        }

        #endregion  // IPDFGraphics Implementation

        private void NotImplemented(string msg)
        {
            throw new NotImplementedException(msg);
        }

        public class SkGSToken : GSToken
        {
            /// <summary>
            /// Canvas save count recorded by SaveGS and used by RestorGSTo.
            /// </summary>
            public int CanvasStackHeight;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void DrawWithSMask(Action<SKCanvas, SKPaint> drawAction, SKPaint paint)
        {
            // The passed paint is changed in place, so antialiasing and, without a soft mask, the
            // blend mode stay on the pen or brush.
            paint.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;
            if (SMaskData == null)
            {
                paint.BlendMode = (m_oCurrentGraphicsState as PDFGraphicsStateSk).SKBlendMode;
                // Without a soft mask the shape is drawn directly on the main canvas.
                drawAction(_skCanvas, paint);
            }
            else
            {
                using (var surface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul)))
                {
                    // The scratch canvas uses the state's matrix. The paint keeps its previous
                    // blend mode, because the mode is applied inside BlendImage.
                    surface.Canvas.SetMatrix((m_oCurrentGraphicsState as PDFGraphicsStateSk).TransformSkMatrix);
                    drawAction(surface.Canvas, paint);
                    using (SKBitmap surfaceBitmap = GetSurfaceBitmap(surface))
                    {
                        // The read-back bitmap is merged through the soft mask and disposed on
                        // leaving the using block.
                        Blend(surface.Canvas.LocalClipBounds, surfaceBitmap);
                    }
                }
            }
        }

        public override float MinimumLineWidth => SKIA_MINIMUM_LINE_WIDTH;

        public override float MinimumRectangleWidth => SKIA_MINIMUM_RECTANGLE_WIDTH;

        public void Save(string pStream)
        {
            // Encodes the current pixels of the owned or borrowed surface as PNG and writes them
            // to a file opened through the utilities factory.
            using (Stream stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
                using (var image = _skSurface.Snapshot())
                    using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                        data.SaveTo(stream);
        }
    }
}
