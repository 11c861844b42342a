/*
 * Implements the abstract PDF graphics interface on a SkiaSharp canvas. It converts PDF matrices,
 * pens, brushes, paths and images into Skia calls. Most drawing calls check the optional content
 * flag, take the Skia paint from a pen or brush, and hand it to DrawWithSMask. With no soft mask,
 * DrawWithSMask draws straight onto the canvas; otherwise it draws into a canvas-sized temporary
 * surface whose pixels Blend and BlendImage merge into the main surface through the mask. The
 * canvas matrix is the live transform and the transform setters copy it into the current
 * PDFGraphicsStateSk, while PushGS, PopGS, SaveGS and RestorGSTo keep the canvas save stack paired
 * with the base state stack. NewGraphicsLayer creates an offscreen layer sized to the visible
 * clip, and FlattenLayer composites it back with this object's opacity, blend mode and soft mask.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.Skia;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using SkiaSharp;
using Mirilix.Core.Utilities.Dependencies;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin
{
    public class PDFGraphicsSkia : APDFGraphics
    {
        /// <summary>
        /// All drawing goes to this canvas; it stays null only when the surface constructor gets
        /// something that is not a RenderSurfaceSk with a surface.
        /// </summary>
        private readonly SKCanvas _skCanvas;
        /// <summary>
        /// Read back for soft-mask blending, snapshots and Save; null when the object is built from
        /// a bare canvas.
        /// </summary>
        private readonly SKSurface _skSurface;
        /// <summary>
        /// Canvas size in pixels; it sizes every temporary surface and bounds ReClip and
        /// BlendImage.
        /// </summary>
        private int _width;
        private int _height;
        /// <summary>
        /// Set only by the render-surface constructors; GetRenderSurface returns it when present.
        /// </summary>
        private readonly RenderSurfaceSk _renderSurface;
        /// <summary>
        /// Sampling quality for images and tiles; it starts as SKFilterQuality.None, which
        /// InterpolationMode reports as NearestNeighbor.
        /// </summary>
        private SKFilterQuality _filterQuality;
        /// <summary>
        /// False when the surface belongs to a render surface, so that Dispose leaves it to its
        /// owner.
        /// </summary>
        private readonly bool _canDisposeSurface = true;

        /// <summary>
        /// Extends the base token with the canvas save count, so that one saved point rewinds both
        /// the base state stacks and the Skia canvas stack.
        /// </summary>
        public class SkGSToken : GSToken
        {
            /// <summary>
            /// The value returned by SKCanvas.Save, which is the save count before that save;
            /// RestoreToCount with it undoes that save and every later one.
            /// </summary>
            public int CanvasStackHeight;
        }

        #region Constructors

        /// <summary>
        /// Constructs a PDFGraphicsSkia that is full size and translucent
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;

            // Creates and owns a surface in the platform color type with premultiplied alpha;
            // Dispose frees it because _canDisposeSurface keeps its default of true.
            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
            _skCanvas = _skSurface.Canvas;

            // The background rectangle is the full canvas in pixels: BlendImage uses its width as
            // the soft mask's row length, and FillRectangle culls against it.
            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, SKColorType pColorType, SKAlphaType pAlphaType)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;

            // GetSurfaceBitmap converts whatever layout this surface has into the platform color
            // type before blending, so soft-mask drawing still works on 4-byte pixels.
            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, pColorType, pAlphaType));
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }

        /// <summary>
        /// Draws onto a caller-owned canvas with no surface, so _skSurface stays null: Dispose
        /// frees nothing, RemoveTransparency does nothing, and soft-mask blending and Save, which
        /// read _skSurface, need a surface this constructor does not supply.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, SKCanvas pCanvas, int pWidth, int pHeight)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;
            _skCanvas = pCanvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState();
        }


        /// <summary>
        /// Constructs a PDFGraphicsSkia layer of the given size with the base graphics
        /// state's settings.
        /// </summary>
        public PDFGraphicsSkia(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, APDFGraphics pBaseGraphics)
            : base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pWidth;
            _height = pHeight;

            _skSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
            _skCanvas = _skSurface.Canvas;

            m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
            SetupGraphicsState(pBaseGraphics, false);

            // A non-normal inherited blend mode calls EnableBlendMode, which is empty in this
            // class because the blend mode is applied on each draw.
            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }
        }

        /// <summary>
        /// Constructs a PDFGraphicsSkia that draws onto the given render surface with the
        /// graphics state of the base graphics object.
        /// </summary>
        /// <param name="pBaseGraphics"></param>
        /// <param name="pUseTileGraphicsState"></param>
        /// <param name="pRenderSurface"></param>
        /// <param name="pGraphicsType"></param>
        public PDFGraphicsSkia(APDFGraphics pBaseGraphics, bool pUseTileGraphicsState,
            IRenderSurface pRenderSurface, APDFGraphicsType pGraphicsType)
            : base(PDFGraphicsFactorySkia.Instance, pGraphicsType)
        {
            // The surface must be a RenderSurfaceSk: the as-cast yields null for other types, and
            // reading Width on the next line would then throw.
            _renderSurface = pRenderSurface as RenderSurfaceSk;
            _width = _renderSurface.Width;
            _height = _renderSurface.Height;
            _skCanvas = _renderSurface.Surface.Canvas;
            _skSurface = _renderSurface.Surface;
            _canDisposeSurface = false;
            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);
            SetupGraphicsState(pBaseGraphics, pUseTileGraphicsState);

            if (!IsBlendModeNormal)
            {
                EnableBlendMode();
            }
        }

        public PDFGraphicsSkia(IRenderSurface pSurface, APDFGraphicsType pPDFGraphicsType) :
                base(PDFGraphicsFactorySkia.Instance, pPDFGraphicsType)
        {
            _width = pSurface.Width;
            _height = pSurface.Height;

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);

            _renderSurface = pSurface as RenderSurfaceSk;
            // Unlike the previous constructor, this one accepts a non-Skia or empty surface; the
            // canvas and surface then stay null, which the null-conditional calls in PushGS and
            // PopGS allow for.
            if (_renderSurface?.Surface != null)
            {
                _skSurface = _renderSurface.Surface;
                _skCanvas = _renderSurface.Surface.Canvas;
                _canDisposeSurface = false;
            }

            m_oBackgroundRect = new BBRectangle(0, 0, _width, _height);

            SetupGraphicsState();
        }

        /// <summary>
        /// Base cleanup runs first; the Skia surface is freed only when this object created it.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            base.Dispose(pDisposeBackgroundImage);
            if (_skSurface != null && _canDisposeSurface)
            {
                _skSurface.Dispose();
            }
        }

        #endregion Constructors

        /*************************** Properties and Variables ***************************/

        public override bool IsBuffered
        {
            get { return true; }
        }

        public SKCanvas Canvas
        {
            get { return _skCanvas; }
        }

        public override BBRectangleF ClipBounds
        {
            // Given in the canvas's local (user) coordinates, that is, the device clip mapped back
            // through the current matrix.
            get { return _skCanvas.LocalClipBounds.ToBBRectF(); }
        }

        public override float DPI
        {
            get
            {
                // Fixed at 72, the PDF default of 72 user units per inch, whatever the surface
                // size.
                return 72;
            }
        }

        public override object RawGraphics
        {
            get { return _skCanvas; }
        }

        public override PDFInterpolationMode InterpolationMode
        {
            get
            {
                // Medium and High both report HighQualityBicubic, and the setter stores Medium for
                // that mode, so every mode set here reads back unchanged.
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

        public override PDFPixelOffsetMode PixelOffsetMode
        {
            get { return PDFPixelOffsetMode.None; }
            set { /* no Skia equivalent. Only used for non Skia rendering */ }
        }

        public override PDFSmoothingMode SmoothingMode { get; set; }

        public override BBMatrix Transform
        {
            get
            {
                // The elements are packed in PDF's a, b, c, d, e, f order (ScaleX, SkewY, SkewX,
                // ScaleY, TransX, TransY) and are read from the live canvas matrix, not from the
                // state.
                return new BBMatrix(TransformSkMatrix.ScaleX,
                    TransformSkMatrix.SkewY,
                    TransformSkMatrix.SkewX,
                    TransformSkMatrix.ScaleY,
                    TransformSkMatrix.TransX,
                    TransformSkMatrix.TransY);
            }
            set
            {
                // new SKMatrix() starts with every entry zero, so the six affine entries are
                // copied from the same order the getter uses.
                var m = new SKMatrix();
                m.ScaleX = value[0];
                m.SkewX = value[2];
                m.TransX = value[4];
                m.SkewY = value[1];
                m.ScaleY = value[3];
                m.TransY = value[5];
                // Persp2 is the homogeneous weight: left at 0 it would collapse every mapped
                // point, so it is set to 1, while Persp0 and Persp1 stay 0 for an affine matrix.
                m.Persp2 = 1;
                var p = m;
                // Assigning through TransformSkMatrix updates both the canvas and the current
                // graphics state.
                TransformSkMatrix = p;
            }
        }

        public SKMatrix TransformSkMatrix
        {
            // Reads the canvas TotalMatrix, so inside a draw call it also includes any matrix
            // added by TransformCanvasOnly.
            get { return Canvas.TotalMatrix; }
            set
            {
                // The canvas is set first and its resulting TotalMatrix is copied into the state,
                // so the state holds exactly the matrix Skia uses.
                Canvas.SetMatrix(value);
                ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix = Canvas.TotalMatrix;
            }
        }

        public override float[] TransformElements
        {
            get
            {
                var matrix = TransformSkMatrix;
                // Same element order as the Transform getter, returned as a new array on each
                // call.
                return new[]
                {
                    matrix.ScaleX,
                    matrix.SkewY,
                    matrix.SkewX,
                    matrix.ScaleY,
                    matrix.TransX,
                    matrix.TransY
                };
            }
        }

        /*************************** Methods ***************************/
        public virtual void Resize(int pWidth, int pHeight)
        {
            // Records the new size used by ReClip, temporary surfaces and BlendImage; no Skia
            // surface is created or changed here.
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
            // Save and Restore bracket the clip so that it applies to this clear only. DrawColor
            // with Src writes the color and its alpha instead of compositing, so a transparent
            // color erases the rectangle.
            _skCanvas.Save();
            _skCanvas.ClipRect(pRect.ToSKRect(), SKClipOperation.Intersect);
            _skCanvas.DrawColor(pClearColor.ToSKColor(), SKBlendMode.Src);
            _skCanvas.Restore();
        }

        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            var gp = pPDFGraphicsPath as PDFGraphicsPathSk;
            // The path clip is antialiased.
            _skCanvas.ClipPath(gp.SKpath, SKClipOperation.Intersect, true);
        }

        public override void IntersectClip(BBRectangleF pRect)
        {
            // Rectangle clips use Skia's default intersect operation with no antialiasing, unlike
            // the path overload.
            _skCanvas.ClipRect(pRect.ToSKRect());
        }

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
            // The tile surface is snapshotted into a shader that repeats on both axes. The shader
            // matrix scales by the reciprocal of each factor, so with pXScale 2 each tile is drawn
            // at half its pixel width.
            using (var image = (pTileBMP as RenderSurfaceSk).Surface.Snapshot())
            {
                return new PDFBrushSk(new SKPaint
                {
                    Color = SKColors.Black,
                    Shader = image.ToShader(SKShaderTileMode.Repeat, SKShaderTileMode.Repeat, SKMatrix.MakeScale(1 / pXScale, 1 / pYScale)),
                    FilterQuality = (int)_filterQuality > 1 ? _filterQuality : SKFilterQuality.Low
                });
            }
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
        {
            return new PDFBrushSk(pColor, SmoothingMode);
        }

        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
        {
            return new PDFBrushSk(pColor1, SmoothingMode);
        }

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
            // Points and type bytes are built into a path with the alternate (even-odd) fill rule.
            return new PDFGraphicsPathSk(pPoints, pTypes, PDFFillMode.Alternate);
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathSk(pRect, pRadius);
        }

        public override IPDFGraphicsState CreateGraphicsState()
        {
            // States are PDFGraphicsStateSk, and the rest of this class casts
            // m_oCurrentGraphicsState to that type to get the Skia matrix and blend mode.
            return new PDFGraphicsStateSk(this);
        }

        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return new PDFPenSk(pColor);
        }

        public override IPDFPen CreatePen(BBColor pColor)
        {
            return new PDFPenSk(pColor, 1f);
        }
        
        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
        {
            return new PDFPenSk(pColor, pWidth);
        }

        #region DrawMethods

        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // Returns before building anything when the optional content flag m_bOCFlag is off;
            // most drawing methods below share this guard.
            if (!m_bOCFlag) return;

            var path = new PDFGraphicsPathSk();
            path.AddArc(rect, pStartAngle, pSweepAngle);
            var pen = GetCurrentPen();
            // The pen's own SKPaint goes to DrawWithSMask, which sets its antialias and blend mode
            // in place, so those settings stay on the pen after the call.
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(path.SKpath, paint);
            }, pen.Paint);
            // DrawWithSMask runs the lambda before it returns, so the path is still alive when
            // drawn and can be disposed here.
            path.Dispose();
        }

        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            if (!m_bOCFlag) return;

            var path = new PDFGraphicsPathSk();
            var penSk = pen as PDFPenSk;
            path.AddArc(rect, pStartAngle, pSweepAngle);
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(path.SKpath, paint);
            }, penSk.Paint);
            path.Dispose();
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag) return;

            var path = new PDFGraphicsPathSk();
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(path.SKpath, paint);
            }, pen.Paint);
            path.Dispose();
        }

        public override void DrawBezier(
            IPDFPen pen,
            float x1,
            float y1,
            float cx1,
            float cy1,
            float cx2,
            float cy2,
            float x2,
            float y2)
        {
            if (!m_bOCFlag) return;

            var path = new PDFGraphicsPathSk();
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(path.SKpath, paint);
            }, (pen as PDFPenSk).Paint);
            path.Dispose();
        }

        /// <summary>
        /// Strokes the ellipse inscribed in rect with the current stroke pen; the overloads differ
        /// only in the rectangle type and in where the pen comes from.
        /// </summary>
        public override void DrawEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        /// <summary>
        /// Draw image width no scaling, crops image if off page
        /// </summary>
        /// <param name="pPDFBitmap"></param>
        /// <param name="pProgressUpdate"></param>
        /// <param name="pCancel"></param>
        /// 
        public override void DrawImage(
            IRenderableBitmap pPDFBitmap,
            Action pProgressUpdate = null,
            CancellationToken? pCancel = null)
        {
            // All the work, including the dim filters and the soft-mask path, is done by the
            // DimParams overload.
            DrawImage(pPDFBitmap, DimParams.None, pProgressUpdate, pCancel);
        }
        public override void DrawImage(
            IRenderableBitmap pPDFBitmap,
            DimParams pDimParams,
            Action pProgressUpdate = null,
            CancellationToken? pCancel = null)
        {
            // Only bitmaps that implement ISkBitmapWriter are drawn, and only while the optional
            // content flag is on; any other bitmap is skipped without error.
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                var cfp = new SKPaint();
                cfp.FilterQuality = _filterQuality;
                // The paint is black with FillOpacity as its alpha. Skia applies a paint's alpha
                // to drawn images, so FillOpacity 128 draws the image about half transparent.
                cfp.Color = SKColors.Black.WithAlpha(FillOpacity);
                cfp.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;
                // Each dim type installs a 4×5 color-matrix filter: the rows give output R, G, B
                // and A, and the columns are input R, G, B and A plus a constant offset.
                switch (pDimParams.DimType)
                {
                    case DimType.BlackAndWhite:
                        // R, G and B each become the same sum 0.30 R + 0.59 G + 0.11 B, the common
                        // luminance weights. The weights add up to 1, so white stays white, and
                        // alpha is unchanged.
                        var gray = new[]
                        {
                            0.30f, 0.59f, 0.11f, 0, 0,
                            0.30f, 0.59f, 0.11f, 0, 0,
                            0.30f, 0.59f, 0.11f, 0, 0,
                            0, 0, 0, 1, 0
                        };
                        cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(gray));
                        break;

                    case DimType.ValueBased:
                        // Grayscale as above, with alpha scaled by Value / 255; for example, Value
                        // 51 gives 0.2, so the image keeps a fifth of its opacity.
                        var value = pDimParams.Value / 255f;
                        var valueColors = new[]
                        {
                            0.30f, 0.59f, 0.11f, 0,  0,
                            0.30f, 0.59f, 0.11f, 0,  0,
                            0.30f, 0.59f, 0.11f, 0,  0,
                            0,  0,  0,  value, 0
                        };
                        cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(valueColors));
                        break;

                    case DimType.ColorBased:
                        // Grayscale plus the dim color's channels, each scaled from 0–255 to 0–1,
                        // as offsets that lighten the gray toward that color; a red of 255 adds
                        // the full offset 1 to the red channel.
                        var colorR = pDimParams.Color.R / 255f;
                        var colorG = pDimParams.Color.G / 255f;
                        var colorB = pDimParams.Color.B / 255f;
                        var colorColors = new[]
                        {
                            0.30f, 0.59f, 0.11f, 0,  colorR,
                            0.30f, 0.59f, 0.11f, 0,  colorG ,
                            0.30f, 0.59f, 0.11f, 0,  colorB,
                            0,  0,  0,  1, 0
                        };
                        cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(colorColors));
                        break;

                    case DimType.Dim50:
                        // Each color channel is halved and half of full intensity is added, so
                        // the image goes halfway toward white; alpha is kept.
                        var dim50Colors = new[]
                        {
                            0.5f, 0,    0,    0, 0.5f,
                            0,    0.5f, 0,    0, 0.5f,
                            0,    0,    0.5f, 0, 0.5f,
                            0,    0,    0,    1, 0
                        };
                        cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(dim50Colors));
                        break;

                    case DimType.Inverted:
                        {
                            // Inversion happens only if the bitmap asks for it or the
                            // InvertPhotographs preference is on; otherwise no filter is set and
                            // the image draws unchanged. InvertLightness flips lightness and keeps
                            // hue, and the contrast argument 0 leaves contrast as it is.
                            if (pPDFBitmap.ShouldInvert || APreferences.Keg.InvertPhotographs)
                            {
                                cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateHighContrast(false, SKHighContrastConfigInvertStyle.InvertLightness, 0));
                            }
                        }
                        break;

                    case DimType.InvertedValueBased:
                        {
                            // alpha is Value / 255 in both branches, so the opacity dimming
                            // applies whether or not the image is inverted.
                            var alpha = pDimParams.Value / 255f;
                            if (pPDFBitmap.ShouldInvert || APreferences.Keg.InvertPhotographs)
                            {
                                // Each channel becomes 1 minus the luminance sum, an inverted
                                // grayscale: a white pixel (sum 1) turns black and a black pixel
                                // (sum 0) turns white.
                                var invertColors = new[]
                                {
                                    -0.30f, -0.59f, -0.11f, 0,  1,
                                    -0.30f, -0.59f, -0.11f, 0,  1,
                                    -0.30f, -0.59f, -0.11f, 0,  1,
                                    0,  0,  0,  alpha, 0
                                };
                                cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(invertColors));
                            }
                            else
                            {
                                var colors = new[]
                                {
                                    0.30f, 0.59f, 0.11f, 0, 0,
                                    0.30f, 0.59f, 0.11f, 0, 0,
                                    0.30f, 0.59f, 0.11f, 0, 0,
                                    0, 0, 0, alpha, 0
                                };
                                cfp.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(colors));
                            }
                        }
                        break;
                }

                // The bitmap is drawn directly when there is no soft mask, or when its own
                // transparency is an SMask. Only then does the paint carry the state's blend mode,
                // since the other branch blends per pixel in BlendImage.
                if (SMaskData == null || (pPDFBitmap as IRenderableBitmapSk).TransparencyFlags == MaskType.SMask)
                {
                    cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, pProgressUpdate, pCancel, pPaint: cfp);
                }
                else
                {
                    // The temporary surface is canvas-sized, unpremultiplied and starts
                    // transparent, so BlendImage can tell drawn pixels from untouched ones by
                    // their alpha.
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    // The state's matrix is copied so that the image lands where it would on the
                    // main canvas.
                    tempSurface.Canvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(tempSurface.Canvas, pProgressUpdate, pCancel, pPaint: cfp);

                    // The drawn pixels are read back as a bitmap that Blend merges into the main
                    // surface through the soft mask; both temporaries are then freed.
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }
                
                cfp.Dispose();
                // Pairs with the Save at the top of this block.
                _skCanvas.Restore();
            }
        }

        public void DrawPlatformBitmap(
            IntPtr pPixels,
            int pLength,
            int pRowBytes,
            int pWidth,
            int pHeight,
            BBRectangle pRect,
            int? pDimValue = null)
        {
            using var p = new SKPaint();
            p.FilterQuality = _filterQuality;

            // Dimming applies only to values below 255; null, or 255 and above, draws the pixels
            // unfiltered.
            if (pDimValue != null && pDimValue < 255)
            {
                // The offset falls faster than the value: 1 − v/255 × 1.33. v 0 gives 1, which
                // pushes every channel to full; v 128 gives about 0.33; v 192 or more drops below
                // 0 and is clamped to 0, leaving plain grayscale.
                var valueOpacity = 1 - (pDimValue.Value / 255f * 1.33f);
                if (valueOpacity < 0f) valueOpacity = 0f;
                var colors = new[]
                {
                    0.30f, 0.59f, 0.11f, 0, valueOpacity,
                    0.30f, 0.59f, 0.11f, 0, valueOpacity,
                    0.30f, 0.59f, 0.11f, 0, valueOpacity,
                    0,  0,  0,  1, 0
                };
                p.ImageFilter = SKImageFilter.CreateColorFilter(SKColorFilter.CreateColorMatrix(colors));
            }
            // The caller's pixels are read as premultiplied data in the platform color type, with
            // pRowBytes per row, so pLength must cover pHeight rows.
            using var image = SKImage.FromPixels(
                new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul),
                SKData.Create(pPixels, pLength),
                pRowBytes);
            // The image is scaled into pRect under the current canvas matrix, using the chosen
            // filter quality.
            _skCanvas.DrawImage(image, pRect.ToSKRect(), p);
        }

        #region DrawRenderSurface
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            // Only the first three points are used. As in NewGraphicsLayer, they give where the
            // unit square's top-left, top-right and bottom-left corners land, and the fourth
            // corner follows from them.
            if (destPoints.Length < 3)
            {
                throw new ArgumentException("destPoints is expected to have a length of 3");
            }

            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // Maps the unit square onto the parallelogram of destPoints, so the writer's
                // content, drawn in unit-square coordinates, fills that parallelogram.
                var m = new BBMatrix(BBRectangleF.UnitRect, destPoints);
                var skMatrix = m.ToSkMatrix();
                // Only the canvas matrix changes, not the graphics state; the Restore at the end
                // of this block undoes it.
                TransformCanvasOnly(skMatrix);
                var cfp = new SKPaint();
                cfp.FilterQuality = _filterQuality;
                cfp.Color = FillColor.ToSKColor();
                cfp.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;

                // Without a soft mask the surface is drawn straight onto the canvas. The paint
                // takes FillColor, whose alpha acts as the image's opacity.
                if (SMaskData == null)
                {
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas,
                        null,
                        CancellationToken.None,
                        PixelSnapMode.Grow,
                        cfp);
                }
                else
                {
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    // TransformSkMatrix reads the canvas TotalMatrix, which already includes the
                    // unit-square mapping applied above.
                    tempSurface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(tempSurface.Canvas,
                        null,
                        CancellationToken.None,
                        PixelSnapMode.Grow,
                        cfp);
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }

                cfp.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawImage(IRenderableBitmap pPDFBitmap, 
            BBRectangleF pDrawToRect,
            Action pProgressUpdate = null,
            CancellationToken? pCancel = null,
            PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // The source rectangle starts at y = 1 with height −1, so the unit square is taken
                // upside down compared with the render-surface overloads, which use
                // BBRectangleF.UnitRect.
                var m = new BBMatrix(new BBRectangleF(0, 1, 1, -1), pDrawToRect);
                var skMatrix = m.ToSkMatrix();
                TransformCanvasOnly(skMatrix);
                var cfp = new SKPaint();
                cfp.FilterQuality = _filterQuality;
                cfp.Color = FillColor.ToSKColor();
                cfp.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;

                if (SMaskData == null || (pPDFBitmap as PDFBitmapSk).TransparencyFlags == MaskType.SMask)
                {
                    cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, 
                        pProgressUpdate, 
                        pCancel, 
                        pSnapMode,
                        cfp);
                }
                else
                {
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    // As in the destPoints overload, the matrix copied here already contains the
                    // rectangle mapping.
                    tempSurface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(tempSurface.Canvas, 
                        pProgressUpdate, 
                        pCancel, 
                        pSnapMode,
                        cfp);
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }

                cfp.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawRenderSurface(IRenderSurface pPDFBitmap,
            BBRectangleF pDrawToRect,
            PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // Same unit-square mapping as the destPoints overload, with pDrawToRect as the
                // target.
                var m = new BBMatrix(BBRectangleF.UnitRect, pDrawToRect);
                var skMatrix = m.ToSkMatrix();
                TransformCanvasOnly(skMatrix);
                var cfp = new SKPaint();
                cfp.FilterQuality = _filterQuality;
                cfp.Color = FillColor.ToSKColor();
                cfp.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;

                if (SMaskData == null)
                {
                    cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas,
                        null,
                        CancellationToken.None,
                        pSnapMode,
                        cfp);
                }
                else
                {
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    tempSurface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(tempSurface.Canvas,
                        null,
                        CancellationToken.None,
                        pSnapMode,
                        cfp);
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }

                cfp.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawRenderSurface(
            IRenderSurface pPDFBitmap,
            float x,
            float y,
            float width,
            float height)
        {
            if (pPDFBitmap is ISkBitmapWriter && m_bOCFlag)
            {
                _skCanvas.Save();
                // x, y, width and height form the destination rectangle; the rest matches the
                // rectangle overload with PixelSnapMode.Grow.
                var rect = new BBRectangleF(x, y, width, height);
                var m = new BBMatrix(BBRectangleF.UnitRect, rect);
                var skMatrix = m.ToSkMatrix();
                TransformCanvasOnly(skMatrix);
                var cfp = new SKPaint();
                cfp.FilterQuality = _filterQuality;
                cfp.Color = FillColor.ToSKColor();
                cfp.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;

                if (SMaskData == null)
                {
                    cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                    (pPDFBitmap as ISkBitmapWriter).Draw(_skCanvas, 
                        null,
                        CancellationToken.None,
                        PixelSnapMode.Grow,
                        cfp);
                }
                else
                {
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    tempSurface.Canvas.SetMatrix(TransformSkMatrix);
                    (pPDFBitmap as ISkBitmapWriter).Draw(tempSurface.Canvas,
                        null,
                        CancellationToken.None,
                        PixelSnapMode.Grow,
                        cfp);
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }

                cfp.Dispose();
                _skCanvas.Restore();
            }
        }

        /// <summary>
        /// determines the frame of striped bitmap to display; otherwise,
        /// draws the image normally.
        /// </summary>
        /// <param name="pPDFBitmap"></param>
        /// <param name="pIndex"></param>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                // A striped bitmap draws the requested frame itself, straight onto the canvas,
                // without the dim, soft-mask or blend handling of DrawImage.
                if (pPDFBitmap is StripedBitmapSk)
                {
                    (pPDFBitmap as StripedBitmapSk).DrawIndex(_skCanvas, pIndex);
                }
                else if (pIndex == 0)
                {
                    DrawImage(pPDFBitmap);
                }
                else
                {
                    // Other bitmaps have a single frame, so only index 0 can be drawn.
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// determines the frame of striped bitmap to display; otherwise,
        /// draws the image normally.
        /// </summary>
        /// <param name="pPDFBitmap"></param>
        /// <param name="pIndex"></param>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DimParams pDimParams)
        {
            if (m_bOCFlag)
            {
                // The dim parameters reach only non-striped bitmaps, through DrawImage; striped
                // frames are drawn without them.
                if (pPDFBitmap is StripedBitmapSk)
                {
                    (pPDFBitmap as StripedBitmapSk).DrawIndex(_skCanvas, pIndex);
                }
                else if (pIndex == 0)
                {
                    DrawImage(pPDFBitmap, pDimParams);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }

        }

        #endregion DrawRenderSurface
        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
        {
            // The surface's pixel width and height become its size in current user units, so it is
            // drawn pixel for pixel only under an identity transform.
            DrawRenderSurface(pPDFBmp,
                point.X,
                point.Y,
                pPDFBmp.Width,
                pPDFBmp.Height);
        }

        public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
        {
            NotImplemented(nameof(DrawImageUnscaled));
        }

        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, pen.Paint);
        }


        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
        {
            if (!m_bOCFlag) return;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(p1.X, p1.Y, p2.X, p2.Y, paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag) return;

            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawLine(x1, y1, x2, y2, paint);
            }, pen.Paint);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag) return;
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
                var eraser = new SKPaint();
                eraser.FilterQuality = _filterQuality;
                // DstIn keeps the existing pixels multiplied by the mask's alpha: transparent
                // parts of the mask erase what is already drawn, and opaque parts keep it.
                eraser.BlendMode = SKBlendMode.DstIn;
                (pPDFBmp as ISkBitmapWriter).DrawMask(_skCanvas, eraser);
                eraser.Dispose();
                _skCanvas.Restore();
            }
        }

        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(((PDFGraphicsPathSk)gp).SKpath, paint);
            }, pen.Paint);
        }

        /// <summary>
        /// Returns the base class stroke pen as a Skia pen, or null if it is another
        /// implementation.
        /// </summary>
        private PDFPenSk GetCurrentPen()
        {
            return m_oStrokePen as PDFPenSk;
        }

        public override void DrawPath(IPDFPen p, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            var pen = p as PDFPenSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(((PDFGraphicsPathSk)gp).SKpath, paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(BBRectangleF pRect)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(BBRectangle pRect)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(pRect.ToSKRect(), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            var pen = GetCurrentPen();
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint);
            }, pen.Paint);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(SKRect.Create(x, y, width, height), paint);
            }, (pen as PDFPenSk).Paint);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            if (!m_bOCFlag) return;

            var pb = brush as PDFBrushSk;
            ((BBFontSk)font).SetPaintProperties(pb.Paint);
            // The brush paint takes the font settings and the state's blend mode before measuring,
            // so the measured width matches the drawn text.
            pb.Paint.BlendMode =
                 ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;


            // Skia draws text on its baseline, so by default the baseline sits on the rectangle's
            // bottom edge.
            var drawLocation = new BBPoint(rect.X, rect.Y + rect.Height);
            var result = new SKRect();
            // Null text is treated as empty, so measuring and drawing still run.
            text = text ?? "";
            pb.Paint.MeasureText(text, ref result);
            // With EndEllipsis, words are dropped from the end until the text plus an ellipsis
            // fits. For example, "big red box" that is too wide tries "big red…", then "big…",
            // then cuts characters from "big" one at a time.
            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.EndEllipsis) && result.Width > rect.Width)
            {
                var workingText = text;
                do
                {
                    var lastIndex = workingText.LastIndexOf(' ');
                    // With no space left, the last character is cut instead. The loop stops when
                    // the text fits or is empty, so a very narrow rectangle shows only "…".
                    lastIndex = lastIndex < 0 ? workingText.Length - 1 : lastIndex;
                    workingText = workingText.Substring(0, lastIndex);
                    pb.Paint.MeasureText(workingText + "…", ref result);
                }
                while (workingText.Length > 0 && result.Width > rect.Width);
                text = workingText + "…";
            }

            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.VerticalCenter))
            {
                // Vertical centering moves the baseline to the middle plus half the measured
                // height; result holds the measurement of the final, possibly shortened, text.
                drawLocation.Y = rect.Y + rect.Height / 2 + (int)Math.Round(result.Height / 2);
            }

            if (pTextFormatFlags.HasFlag(BBTextFormatFlags.HorizontalCenter))
            {
                // For example, rect X 10, Width 100 and text width 40 give X = 10 + 50 − 20 = 40.
                drawLocation.X = rect.X + rect.Width / 2 - (int)Math.Round(result.Width / 2);
            }

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawText(text,
                    drawLocation.X,
                    drawLocation.Y,
                    paint);
            }, pb.Paint);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            if (!m_bOCFlag) return;
            var pb = brush as PDFBrushSk;
            ((BBFontSk)font).SetPaintProperties(pb.Paint);
            // Here y is the top of the text, so the baseline is placed one measured height below
            // it.
            var size = font.MeasureText(text ?? "");

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawText(text ?? "", x, y + size.Height, paint);
            }, pb.Paint);
        }

        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect,
                                        bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            if (!m_bOCFlag) return;
            var pb = brush as PDFBrushSk;
            ((BBFontSk)font).SetPaintProperties(pb.Paint);
            var size = ((BBFontSk)font).MeasureText(text ?? "");
            // Without centering, the text starts at the left edge with its baseline on the bottom
            // edge.
            var x = pTextAlignmentCenter ? rect.Left + rect.Width / 2 - size.Width / 2 : rect.Left;
            var y = pLineAlignmentCenter ? rect.Bottom - rect.Height / 2 + size.Height / 2 : rect.Bottom;
            DrawWithSMask((canvas, paint) =>
            {

                canvas.DrawText(text, x, y, paint);
            }, pb.Paint);
        }

        /// <summary>
        /// Does nothing: every draw puts the state's blend mode on its paint, or passes BlendMode
        /// to BlendImage when a soft mask is set.
        /// </summary>
        public override void EnableBlendMode()
        {
        }

        #region Fill Methods

        public override void FillEllipse(BBRectangleF rect)
        {
            if (!m_bOCFlag) return;

            // Fills use the current fill brush m_oFillBrush instead of the stroke pen.
            var b = m_oFillBrush as PDFBrushSk;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, b.Paint);
        }

        public override void FillEllipse(BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var b = m_oFillBrush as PDFBrushSk;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, b.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            if (!m_bOCFlag) return;
            var penSk = b as PDFBrushSk;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, penSk.Paint);
        }

        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            if (!m_bOCFlag) return;

            var penSk = b as PDFBrushSk;

            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawOval(rect.ToSKRect(), paint);
            }, penSk.Paint);
        }

        /// <summary>
        /// Copies a surface into a new unpremultiplied bitmap in the platform color type, with
        /// ReadPixels converting from the surface's own format. It returns null if the read fails;
        /// otherwise the caller owns the bitmap.
        /// </summary>
        private SKBitmap GetSurfaceBitmap(SKSurface pSurface)
        {
            using var surfaceImage = pSurface.Snapshot();
            var info = new SKImageInfo(surfaceImage.Width, surfaceImage.Height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);

            var result = new SKBitmap(info);
            IntPtr resultPixels = result.GetPixels();
            if (!surfaceImage.ReadPixels(info, resultPixels, result.RowBytes, 0, 0))
            {
                return null;
            }
            return result;
        }
        public override void FillPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            var b = m_oFillBrush as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(((PDFGraphicsPathSk)gp).SKpath, paint);
            }, b.Paint);
        }

        public override void FillPath(IPDFBrush b, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            var pb = b as PDFBrushSk;
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawPath(((PDFGraphicsPathSk)gp).SKpath, paint);
            }, pb.Paint);
        }

        #region Blend Methods

        private void Blend(SKRect bounds, SKBitmap pFGBitmap)
        {
            // bounds is in the temporary canvas's local coordinates; mapping its corners through
            // the current matrix gives the device-space area the drawing can touch.
            var canvasMatrix = TransformSkMatrix;
            var points = new BBPointF[3];
            points[0] = new BBPointF(bounds.Left, bounds.Top);
            points[1] = new BBPointF(bounds.Left + bounds.Width, bounds.Top);
            points[2] = new BBPointF(bounds.Left, bounds.Top + bounds.Height);
            for (var i = 0; i < 3; i++)
            {
                var px = points[i].X;
                var py = points[i].Y;
                // An affine map done by hand, x' = ScaleX·x + SkewX·y + TransX and y' = SkewY·x +
                // ScaleY·y + TransY, with the perspective terms ignored.
                points[i].X = canvasMatrix.ScaleX * px + canvasMatrix.SkewX * py
                              + canvasMatrix.TransX;
                points[i].Y = canvasMatrix.SkewY * px + canvasMatrix.ScaleY * py
                              + canvasMatrix.TransY;
            }
            // Three corners fix a parallelogram, and its bounding rectangle also covers rotated
            // and skewed results.
            var blendArea = (BBRectangleF)PDFRectangle.GetBoundingRectNoneOrthogonal(points);
            // One pixel of margin on every side covers antialiased edges and the rounding in
            // BBRectangle.Round.
            blendArea.Inflate(1, 1);

            // The whole main surface is read back, blended in the bitmap, and then written back in
            // full.
            var destinationBmp = GetSurfaceBitmap(_skSurface);
            BlendImage(BBRectangle.Round(blendArea), pFGBitmap, destinationBmp);

            using (var flatten = destinationBmp)
            {
                var saveFlag = new SKPaint();
                saveFlag.BlendMode = SKBlendMode.Src;
                _skCanvas.Save();
                // Drawing at 0,0 with an identity matrix in Src mode replaces every pixel with the
                // blended copy; Save and Restore put the matrix back afterwards.
                _skCanvas.ResetMatrix();
                _skCanvas.DrawBitmap(flatten, 0f, 0f, saveFlag);
                _skCanvas.Restore();
                saveFlag.Dispose();
            }
        }

        /// <summary>
        /// Blends the foreground bitmap onto the background through the soft mask, pixel by pixel,
        /// inside pBlendRect only. Both bitmaps are read as 32-bit ints, so each must be a
        /// 4-byte-per-pixel bitmap; pBlendRect is cut to the canvas and to the background.
        /// </summary>
        private unsafe void BlendImage(BBRectangle pBlendRect, SKBitmap pForeground, SKBitmap pBackground)
        {
            pBlendRect.Intersect(new BBRectangle(0, 0, _width, _height));
            pBlendRect.Intersect(new BBRectangle(0, 0, pBackground.Width, pBackground.Height));
            // An empty overlap leaves the background unchanged.
            if (pBlendRect.Width == 0 || pBlendRect.Height == 0)
                return;

            // The soft mask holds one entry per device pixel, in rows of m_oBackgroundRect.Width
            // entries, separate from the bitmaps' row strides.
            var a = m_oCurrentGraphicsState.SMaskData;

            var cpuBGPixels = (int*)pBackground.GetPixels();
            var cpuFGPixels = (int*)pForeground.GetPixels();
            // RowBytes can include padding, so each row stride is taken from it in ints
            // (bytes / 4) rather than from the width.
            int fgRowIntLength = pForeground.RowBytes >> 2;
            int bgRowIntLength = pBackground.RowBytes >> 2;

            var bm = BlendMode; // Store for incremental performance
            // Rows and columns run from last to first; each pixel is handled on its own, so the
            // order does not change the result.
            for (int i = pBlendRect.Height - 1; i >= 0; i--)
            {
                // For example, pBlendRect.Y 10, row i 2 and a background width of 800 give mask
                // index 12 × 800 + X for the row's first pixel.
                int distIndex = (pBlendRect.Y + i) * m_oBackgroundRect.Width + pBlendRect.X;
                int distIndexFG = (pBlendRect.Y + i) * fgRowIntLength + pBlendRect.X;
                int distIndexBG = (pBlendRect.Y + i) * bgRowIntLength + pBlendRect.X;
                for (int j = pBlendRect.Width - 1; j >= 0; j--)
                {
                    int distIndexFGpx = distIndexFG + j;
                    // If the alpha channel is not 0 the src pixel is valid and needs to blend.
                    UInt32 sp; // Foreground pixel
                    if (((sp = (UInt32)cpuFGPixels[distIndexFGpx]) & 0xff000000) != 0)
                    {
                        // A mask value of 0 leaves the background pixel as it was; any positive
                        // value lets ProcessColor combine the background, the mask value and the
                        // foreground under the blend mode.
                        if (a[distIndex + j] > 0)
                        {
                            cpuBGPixels[distIndexBG + j] = APDFGraphics.ProcessColor(cpuBGPixels[distIndexBG + j], a[distIndex + j], (int)sp, bm, DimParams.None);
                        }
                        // The foreground pixel is zeroed once handled, whether or not the mask let
                        // it through.
                        cpuFGPixels[distIndexFGpx] = 0;
                    }
                }
            }
        }

        #endregion Blend Methods

        public override void FillRectangle(BBRectangleF rect)
        {
            // Uses the current fill brush; every rectangle fill ends in the IPDFBrush overload.
            FillRectangle(m_oFillBrush, rect);
        }

        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            if (!m_bOCFlag) return;

            bool cloned = false;
            var localRect = rect.ToSKRect();
            // With EnhanceThinLines on, the rectangle is mapped to device space so it can be
            // culled and, when axis-aligned with a solid brush, drawn pixel-snapped with no
            // transform.
            if (APreferences.Keg.EnhanceThinLines)
            {
                // Uses the state's matrix, which the transform methods keep equal to the canvas
                // matrix.
                var matrix = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix;
                var points = new[] {
                    new BBPointF(rect.Left,  rect.Top),
                    new BBPointF(rect.Right,   rect.Top),
                    new BBPointF(rect.Left,  rect.Bottom)
                };
                for (int i = 0; i < 3; i++)
                {
                    var pointF = matrix.MapPoint(points[i].X, points[i].Y);
                    var tempX = pointF.X;
                    var tempY = pointF.Y;
                    points[i] = new BBPointF(tempX, tempY);
                }
                // The bounding device rectangle, snapped with PixelSnapMode.Grow.
                var deviceRect = PDFRectangle.GetBoundingRectOrthogonal(points, PixelSnapMode.Grow);
                // An empty background rectangle turns this culling off.
                if (!m_oBackgroundRect.IsEmpty && !m_oBackgroundRect.IntersectsWith(deviceRect))
                {
                    // It lies outside the background area
                    return;
                }
                // Only an axis-aligned result with a solid brush is drawn as the device rectangle;
                // a rotated result or a non-solid brush keeps the original rect and matrix.
                if (PDFRectangle.GetOrthogonalEnum(points) != OrthogonalEnum.None && brush.IsSolid)
                {
                    localRect = deviceRect.ToSKRect();
                    cloned = true;
                    // PushGS saves both the state and the canvas, so the ResetTransform here is
                    // undone by the PopGS below.
                    PushGS(GSCloneEnum.Matrix);
                    ResetTransform();
                }
            }
            DrawWithSMask((canvas, paint) =>
            {
                canvas.DrawRect(localRect, paint);
            }, (brush as PDFBrushSk).Paint);
            if (cloned)
            {
                PopGS();
            }
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            FillRectangle(m_oFillBrush, new BBRectangleF(x, y, width, height));
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            FillRectangle(b, new BBRectangleF(x, y, width, height));
        }

        #endregion Fill Methods

        #endregion DrawMethods

        public override void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pMask = null)
        {
            // The clip is reduced to the part visible on this canvas, in user space, and becomes
            // the destination rectangle for the layer's pixels.
            var r = ReClip(pClipRect);
            // Decremented even when flattening onto itself, balancing the increment in
            // NewGraphicsLayer.
            m_iLayerCount--;
            if (topLayer == this)
            {
                return;
            }
            if (pMask != null)
            {
                FlattenLayerMask(topLayer, r, pMask);
            }
            else
            {
                // A snapshot of the whole layer surface is stretched into r, matching
                // NewGraphicsLayer, which maps r onto the layer's full width and height.
                using var flattenSurface = (topLayer as PDFGraphicsSkia)._skSurface.Snapshot();
                using (new SKAutoCanvasRestore(_skCanvas, true))
                {
                    // FillColor's alpha sets the opacity of the composited layer.
                    using var cfp = new SKPaint
                    {
                        Color = FillColor.ToSKColor()
                    };

                    // The layer's own compositing state was reset in NewGraphicsLayer, so this
                    // object's blend mode or soft mask is applied once, here.
                    if (SMaskData == null)
                    {
                        cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                        _skCanvas.DrawImage(flattenSurface, r.ToSKRect(), cfp);
                    }
                    else
                    {
                        // With a soft mask, the layer is drawn into a temporary surface under the
                        // same matrix and merged through Blend, as in DrawWithSMask.
                        var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                        tempSurface.Canvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
                        tempSurface.Canvas.DrawImage(flattenSurface, r.ToSKRect(), cfp);
                        var bmp = GetSurfaceBitmap(tempSurface);
                        Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                        bmp.Dispose();
                        tempSurface.Dispose();
                    }
                }
            }
        }

        private void FlattenLayerMask(
            APDFGraphics topLayer,
            BBRectangleF pClipRect,
            IRenderableBitmap pMask)
        {
            // The image mask is applied only within clipRect, in user space.
            var clipRect = ReClip(pClipRect);
            if (topLayer == this)
            {
                return;
            }

            using var flattenSurface = (topLayer as PDFGraphicsSkia)._skSurface.Snapshot();

            using (new SKAutoCanvasRestore(_skCanvas, true))
            {
                // The snapshot is copied to a bitmap so the mask can change its pixels; when pMask
                // is given, merge.Bitmap replaces it as the image drawn.
                using var snapshotBmp = SKBitmap.FromImage(flattenSurface);
                var destinationBmp = snapshotBmp;
                if (pMask != null)
                {
                    var merge = new PDFBitmapSk(destinationBmp);
                    merge.ApplyImageMaskRegion(pMask as PDFBitmapSk, clipRect);
                    destinationBmp = merge.Bitmap;
                }
                using var cfp = new SKPaint {Color = FillColor.ToSKColor()};
                if (SMaskData == null)
                {
                    cfp.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                    _skCanvas.DrawBitmap(destinationBmp, clipRect.ToSKRect(), cfp);
                }
                else
                {
                    var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                    tempSurface.Canvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
                    tempSurface.Canvas.DrawBitmap(destinationBmp, clipRect.ToSKRect(), cfp);
                    var bmp = GetSurfaceBitmap(tempSurface);
                    Blend(tempSurface.Canvas.LocalClipBounds, bmp);
                    bmp.Dispose();
                    tempSurface.Dispose();
                }
            }
        }
        public override IRenderSurface GetRenderSurface()
        {
            // Without a render surface, each call wraps this object's surface in a new
            // RenderSurfaceSk; with one, the same object is returned every time.
            if (_renderSurface == null)
            {
                return new RenderSurfaceSk(_skSurface);
            }
            else
            {
                return _renderSurface;
            }
        }

        public override void InitializeClip()
        {
            // Only the recorded render bounds change; the canvas clip stays as it is.
            m_oRenderBounds = BBRectangleF.NotActuallyInfinite;

        }

        public override void InitializeClip(BBRectangleF pClipRect)
        {
            m_oRenderBounds = pClipRect;

            // Intersecting means the clip can only shrink; a canvas Restore is the only way to
            // undo it.
            _skCanvas.ClipRect(pClipRect.ToSKRect(), SKClipOperation.Intersect);
        }

        /// <summary>
        /// Multiplies the current transform with the new one provided so geometry drawn after this is applied still works as expected.
        /// </summary>
        /// <param name="m">The new transform to multiply the current transform with.</param>
        public override void MultiplyTransform(BBMatrix m)
        {
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).CM = m * ((_skCanvas.TotalMatrix).ToBBMatrix());
            // m comes first in the product, so it acts in the current user space, as a PDF cm
            // operator does; the canvas then takes the state's resulting Skia matrix.
            _skCanvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
            // Line widths are renormalized because the new matrix may change the scale.
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            var clipRect = pClipRect;
            // The layer covers only the part of pClipRect that is visible on this canvas; if
            // nothing is visible, null is returned.
            var r = ReClip(clipRect);
            if (r.Width == 0 || r.Height == 0)
                return null;

            // The clip's device-space size, rounded, becomes the layer's pixel size.
            var cr = PDFRectangle.TransformRectangle(TransformElements, r);

            var imageWidth = (int)Math.Round(cr.Width);
            var imageHeight = (int)Math.Round(cr.Height);

            // At 90 or 270 degrees the device box's width matches the layer's height and the
            // reverse, so the two are swapped.
            if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
            {
                var temp = imageWidth;
                imageWidth = imageHeight;
                imageHeight = temp;
            }

            if (imageWidth == 0 || imageHeight == 0)
                return null;

            // Layers are capped at MAX_LAYER_SIZE per side with the aspect ratio kept: 32000 ×
            // 8000 gives a scale of min(0.5, 2) = 0.5 and a layer of 16000 × 4000.
            if (imageWidth > MAX_LAYER_SIZE || imageHeight > MAX_LAYER_SIZE)
            {
                var scale = Math.Min(MAX_LAYER_SIZE / imageWidth, MAX_LAYER_SIZE / imageHeight);
                imageWidth = (int)(imageWidth * scale);
                imageHeight = (int)(imageHeight * scale);
            }

            // The layer takes this object's graphics state through the layer constructor, then has
            // its transform, clip and compositing settings replaced.
            var flattenGraphics = new PDFGraphicsSkia(m_ePDFGraphicsType, imageWidth, imageHeight, this);

            // Maps r's corners to the layer's top-left, top-right and bottom-left pixels, so the
            // visible clip fills the layer exactly.
            flattenGraphics.Transform = new BBMatrix(r, new[] { new BBPointF(0, 0), new BBPointF(imageWidth, 0),
                new BBPointF(0, imageHeight) });
            flattenGraphics.InitializeClip();

            m_iLayerCount++;
            // Copy the optional content flag to the layer.
            flattenGraphics.OCFlag = OCFlag;

            // Initialize state
            flattenGraphics.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            // Layer content is drawn at full strength with normal blending and no soft mask; this
            // object's own opacity, blend mode and soft mask apply once, when FlattenLayer
            // composites the layer.
            flattenGraphics.FillOpacity = 255;
            flattenGraphics.StrokeOpacity = 255;
            flattenGraphics.SMaskData = null;

            return flattenGraphics;
        }

        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).CM = pMatrix * ((_skCanvas.TotalMatrix).ToBBMatrix());
            _skCanvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        private void TransformCanvasOnly(SKMatrix pMatrix)
        {
            // PreConcat applies pMatrix before the current matrix, so it acts in the current user
            // space. The graphics state is left untouched, so callers wrap this in Save and
            // Restore.
            var transform = _skCanvas.TotalMatrix;
            transform = transform.PreConcat(pMatrix);

            _skCanvas.SetMatrix(transform);
        }

        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            // All four corners are mapped because, under rotation or skew, any corner can be the
            // extreme one.
            var points = new[] { new BBPointF(clip.X, clip.Y), new BBPointF(clip.X + clip.Width, clip.Y),
                            new BBPointF(clip.X, clip.Y + clip.Height), new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)};
            // Transform builds a new BBMatrix, so inverting it below leaves the canvas untouched.
            var flatten = Transform;
            flatten.TransformPoints(points);
            var xMin = 0.0f;
            var yMin = 0.0f;
            var xMax = _width;
            var yMax = _height;
            var bounding = GraphicUtil.FindBoundingBoxPoints(points);
            var bounds = new BBRectangleF(xMin, yMin, xMax, yMax);
            // Cut to the canvas rectangle in device space, then mapped back to user space. For
            // example, with an identity transform on a 600 × 800 canvas, the clip (−50, −50, 100,
            // 100) becomes (0, 0, 50, 50).
            bounding.Intersect(bounds);
            flatten.Invert();
            return PDFRectangle.TransformRectangle(flatten, bounding);
        }

        public override void RemoveTransparency(BBColor backgroundColor)
        {
            // A surface is needed for the snapshot; without one, nothing changes.
            if (_skSurface != null)
            {
                using (SKImage flattenSurface = _skSurface.Snapshot())
                {
                    _skCanvas.Save();
                    // Clearing to the background color and drawing the snapshot over it with
                    // source-over blending flattens all transparency onto that color; the identity
                    // matrix keeps the pixels aligned.
                    _skCanvas.Clear(backgroundColor.ToSKColor());
                    _skCanvas.ResetMatrix();
                    _skCanvas.DrawImage(flattenSurface, 0, 0);
                    _skCanvas.Restore();
                }
            }
        }
        public override void ResetTransform()
        {
            // The canvas and the state go back to identity together, and line widths are
            // renormalized for the new scale.
            _skCanvas.ResetMatrix();
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix = _skCanvas.TotalMatrix;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        public override void RotateTransform(float angle)
        {
            // Rotation, like translation, is copied into the state without renormalizing line
            // widths, unlike ScaleTransform.
            _skCanvas.RotateDegrees(angle);
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        public override void ScaleTransform(float sx, float sy)
        {
            _skCanvas.Scale(sx, sy);
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix = _skCanvas.TotalMatrix;
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        public override void TranslateTransform(float dx, float dy)
        {
            _skCanvas.Translate(dx, dy);
            ((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix = _skCanvas.TotalMatrix;
        }

        /// <summary>
        /// Removes the GState
        /// </summary>
        public override void PopGS()
        {
            // The canvas Restore comes first, pairing with the Save that PushGS makes after the
            // base push; the canvas can be null after the surface-only constructor.
            _skCanvas?.Restore();
            base.PopGS();
        }

        /// <summary>
        /// Saves the current GState
        /// </summary>
        public override GSToken SaveGS()
        {
            // The canvas save count is recorded alongside the base stack heights, so RestorGSTo
            // can rewind both stacks to the same point.
            var gsToken = base.SaveGS();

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
            var sToken = token as SkGSToken;
            if (sToken != null)
            {
                // This pops every canvas save made after that SaveGS, including saves from PushGS;
                // a plain GSToken rewinds only the base stacks.
                _skCanvas.RestoreToCount(sToken.CanvasStackHeight);
            }
        }

        public override void PushGS(GSCloneEnum pCloneEnum)
        {
            base.PushGS(pCloneEnum);
            _skCanvas?.Save();
        }

        private void NotImplemented(string msg)
        {
            throw new NotImplementedException(msg);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DrawWithSMask(Action<SKCanvas, SKPaint> drawAction, SKPaint paint)
        {
            // Antialiasing is set on the caller's paint from SmoothingMode each time, changing the
            // pen or brush paint in place.
            paint.IsAntialias = SmoothingMode == PDFSmoothingMode.AntiAlias;
            // Without a soft mask, the state's blend mode goes on the paint and the shape is drawn
            // directly.
            if (SMaskData == null)
            {
                paint.BlendMode = ((PDFGraphicsStateSk)m_oCurrentGraphicsState).SKBlendMode;
                drawAction(_skCanvas, paint);
            }
            else
            {
                // With a soft mask, the shape is drawn on a transparent, canvas-sized temporary
                // surface under the state's matrix. The paint's blend mode is not set here,
                // because BlendImage applies BlendMode per pixel.
                using var tempSurface = SKSurface.Create(new SKImageInfo(_width, _height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul));
                tempSurface.Canvas.SetMatrix(((PDFGraphicsStateSk)m_oCurrentGraphicsState).TransformSkMatrix);
                drawAction(tempSurface.Canvas, paint);
                var newBmp = GetSurfaceBitmap(tempSurface);
                // Blend writes the merged pixels back into this surface; the using declaration
                // frees the temporary surface.
                Blend(tempSurface.Canvas.LocalClipBounds, newBmp);
                newBmp.Dispose();
            }
        }

        /// <summary>
        /// The reported minima come from the fields below: 1.0 for lines and 0.04 for rectangles.
        /// </summary>
        public override float MinimumLineWidth { get { return SKIA_MINIMUM_LINE_WIDTH; } }
        public override float MinimumRectangleWidth { get { return SKIA_MINIMUM_RECTANGLE_WIDTH; } }
        private float SKIA_MINIMUM_LINE_WIDTH = 1.0f;
        private float SKIA_MINIMUM_RECTANGLE_WIDTH = 0.04f;
        /// <summary>
        /// The largest layer side in pixels, which NewGraphicsLayer scales larger layers down to;
        /// being a float, it makes MAX_LAYER_SIZE / imageWidth divide without integer truncation.
        /// </summary>
        private float MAX_LAYER_SIZE = 16000;

        public void Save(string pStream)
        {
            // pStream is a file path: the file is created through the utilities file source
            // factory, and the stream is closed after writing.
            using (Stream stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
            {
                using (SKImage image = _skSurface.Snapshot())
                {
                    // The surface snapshot is encoded as PNG, which is lossless.
                    using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        data.SaveTo(stream);
                    }
                }
            }
        }
    }
}
