using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Collections;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.Util;
using DradeZa.Dependencies;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.PathBuilder;
using Mirilix.Types.Core.Enums;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// The base class for all paths to be drawn
    /// </summary>
    public abstract class APDFGraphics : IDisposable
    {
        #region CONSTANTS

        /// <summary>
        /// The scale threshold for which we want to use solid lines instead of dashed lines (For both the annotation and widget lines).
        /// </summary>
        public const float DASH_LINE_SCALE_CUTOFF = 0.225f;

        #endregion


        #region CHELATION: 7.1.3

        /// <summary>
        /// The type of graphics, ex. Printing, PrintPreview, Thumbnail, Drawing
        /// </summary>
        protected APDFGraphicsType m_ePDFGraphicsType;

        public bool IsThumbnail { get { return m_ePDFGraphicsType == APDFGraphicsType.Thumbnail; } }

        /// <summary>
        /// The corner of the target where its device space starts; raster targets start at the
        /// top left.
        /// </summary>
        public virtual APDFGraphicsOrigin Origin { get { return APDFGraphicsOrigin.TopLeft; } }

        public bool IsPrinting { get { return ((m_ePDFGraphicsType & APDFGraphicsType.Print) > 0); } }

        public bool IsPrintPreview { get { return ((m_ePDFGraphicsType & APDFGraphicsType.PrintPreviewOnly) > 0); } }

        public bool IsPrintAlphaTest { get { return ((m_ePDFGraphicsType & APDFGraphicsType.PrintAlphaTest) > 0); } }

        public bool IsPresentation
        {
            get { return m_bPresentation; }
            set { m_bPresentation = value; }
        }

        /// <summary>
        /// Used to update annotations that are not drawing appearance streams (i.e. for 3D annotations in drawing mode, we need to update the GLControl).
        /// </summary>
        public event HandlerAnnotation3DRectangleFBool OnUpdate3DControl;

        #endregion

        #region INITIAL_SCALE

        protected float m_fInitialScale;

        /// <summary>
        /// Stores the inverse scale from the initial scale.  This is so that annotation do not scale as the zoom changes.
        /// </summary>
        public float InitialScale { get { return m_fInitialScale; } }


        #endregion


        #region FIELDS

        #region BACKGROUND
        /// <summary>
        /// Used to set all drawn background graphics using DrawOn to a 0 alpha value except for for the rectangle defined by m_oBackgroundRect, which is opaque
        /// </summary>
        protected BBRectangle m_oBackgroundRect;
        /// <summary>
        /// Getter for BackgroundRectangle
        /// </summary>
        public BBRectangle BackgroundRectangle { get { return m_oBackgroundRect; } }

        /// <summary>
        /// The area being rendered, set by InitializeClip (NotActuallyInfinite when there is no clip); content whose bounds miss it is skipped
        /// </summary>
        protected BBRectangleF m_oRenderBounds = BBRectangleF.NotActuallyInfinite;

        public BBRectangleF RenderBounds { get { return m_oRenderBounds; } }

        #endregion

        #region BLENDMODE and TRANSPARENCY
        /// <summary>
        /// PDFGraphicsGDIBuffered and PDFGraphicsGDI type does not actually have a Graphics Object, this member allows them to store their blend modes without a Graphics object as backend
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get
            {
                // With the BlendModes preference off, every reader sees Normal while the state
                // keeps its stored mode.
                if (APreferences.Keg.BlendModes)
                    return m_oCurrentGraphicsState.BlendMode;
                return BlendModeEnum.Normal;
            }
            set { m_oCurrentGraphicsState.BlendMode = value; }
        }

        /// <summary>
        /// The fill colour as it was before an image mask inverted it, so that semi transparent and empty colours can be told apart
        /// </summary>
        public BBColor FillColorBeforeInvert { get; set; }

        /// <summary>
        /// True when nothing drawn needs blending: the blend mode is Normal and both opacities are full
        /// </summary>
        public bool IsBlendModeAndOpacityNormal { get { return BlendMode == BlendModeEnum.Normal && FillOpacity == 255 && StrokeOpacity == 255; } }

        public byte[] SMaskData
        {
            get { return m_oCurrentGraphicsState.SMaskData; }
            set { m_oCurrentGraphicsState.SMaskData = value; }
        }

        /// <summary>
        /// All transparency operations - blend mode, alpha fill, alpha stroke -- are accessed through here before going on to be veriable from the current graphics length
        /// </summary>
        public byte FillOpacity { get { return (byte)(m_oCurrentGraphicsState.FillOpacity); } set { m_oCurrentGraphicsState.FillOpacity = value; m_oFillBrush.Color = m_oCurrentGraphicsState.FillColor; } }
        public BBColor FillColor
        {
            get { return m_oCurrentGraphicsState.FillColor; }
            set
            {
                m_oCurrentGraphicsState.FillColor = value;
                // The cached brush must match the state, because drawing calls without a brush use
                // m_oFillBrush.
                m_oFillBrush.Color = m_oCurrentGraphicsState.FillColor;
            }
        }
        /// <summary>
        /// Same as FillOpacity: only the state changes, and the pen gets StrokeColor again.
        /// </summary>
        public byte StrokeOpacity { get { return (byte)(m_oCurrentGraphicsState.StrokeOpacity); } set { m_oCurrentGraphicsState.StrokeOpacity = value; m_oStrokePen.Color = m_oCurrentGraphicsState.StrokeColor; } }
        public BBColor StrokeColor
        {
            get { return m_oCurrentGraphicsState.StrokeColor; }
            set
            {
                m_oCurrentGraphicsState.StrokeColor = value;
                m_oStrokePen.Color = m_oCurrentGraphicsState.StrokeColor;
            }
        }
        
        public float StrokeWidth
        {
            get { return m_oCurrentGraphicsState.StrokeWidth; }
            set
            {
                m_oCurrentGraphicsState.StrokeWidth = value;
                // Each stroke setter changes both the state and the cached pen, so a restore
                // through Apply and direct drawing agree.
                m_oStrokePen.Width = value;
                // The pen holds a custom dash in multiples of its width, so both are set again from the state.
                if (StrokeDashStyle == PDFDashStyle.Custom)
                    NormalizeLineWidths();
            }
        }

        internal PDFLineCap StrokeLineCap
        {
            get { return m_oCurrentGraphicsState.StrokeLineCap; }
            set
            {
                m_oCurrentGraphicsState.StrokeLineCap = value;
                m_oStrokePen.StrokeLineCap = value;
            }
        }

        internal PDFLineJoin StrokeLineJoin
        {
            get { return m_oCurrentGraphicsState.StrokeLineJoin; }
            set
            {
                m_oCurrentGraphicsState.StrokeLineJoin = value;
                m_oStrokePen.StrokeLineJoin = value;
            }
        }

        internal float StrokeMiterLimit
        {
            get { return m_oCurrentGraphicsState.StrokeMiterLimit; }
            set
            {
                m_oCurrentGraphicsState.StrokeMiterLimit = value;
                m_oStrokePen.MiterLimit = value;
            }
        }

        internal float StrokeDashOffset
        {
            get { return m_oCurrentGraphicsState.StrokeDashOffset; }
            set
            {
                m_oCurrentGraphicsState.StrokeDashOffset = value;
                NormalizeLineWidths();
            }
        }

        public float[] StrokeDashPattern
        {
            get { return m_oCurrentGraphicsState.StrokeDashPattern; }
            set
            {
                m_oCurrentGraphicsState.StrokeDashPattern = value;
                m_oStrokePen.SetDashPattern(value, m_oStrokePen.DashOffset);
            }
        }

        internal PDFDashStyle StrokeDashStyle
        {
            get { return m_oCurrentGraphicsState.StrokeDashStyle; }
            set
            {
                m_oCurrentGraphicsState.StrokeDashStyle = value;
                m_oStrokePen.SetDashPattern(value);
            }
        }

        /// <summary>
        /// Clamps a stroke width so that, once mapped to the device, it is never thinner than MinimumLineWidth (in user-space units, like pWidth)
        /// </summary>
        internal virtual float CheckWidth(float pWidth)
        {
            if (Transform.MapRadius(pWidth) > MinimumLineWidth)
                return pWidth;
            BBMatrix matInv = Transform;
            matInv.Invert();
            return matInv.MapRadius(MinimumLineWidth);
        }

        /// <summary>
        /// Scales the stroke pen's width and dashes down by the text matrix's scale, for stroking glyph paths drawn in text space
        /// </summary>
        internal void NormalizeFontLineWidths(BBMatrix pTextMatrix)
        {
            m_oCurrentGraphicsState.NormalizeFontLineWidths(this, m_oStrokePen, pTextMatrix.MapRadius(1.0f));
        }

        /// <summary>
        /// Puts the stroke pen's width and dashes back to the graphics state's (after NormalizeFontLineWidths)
        /// </summary>
        internal void NormalizeLineWidths()
        {
            m_oCurrentGraphicsState.NormalizeLineWidths(this, m_oStrokePen);
        }

        internal void NonDashedLineWidthSave()
        {
            m_oCurrentGraphicsState.NonDashedLineWidthSave();
        }

        internal void NonDashedLineWidthRestore()
        {
            m_oCurrentGraphicsState.NonDashedLineWidthRestore();
        }

        internal void NonDashedLineWidthReset()
        {
            m_oCurrentGraphicsState.NonDashedLineWidthReset();
        }

        #endregion

        #region GRAPHICS STATE 7.1.3

        /// <summary>
        /// State easily accessed at the very begining of a new GS push stack.  Used for 
        /// 
        /// -- FUNCTION (UL.Graphics)
        /// -- TILING (Clip & Scale)
        /// -- LAYERING (OrigGraphics, ImageLayer and the rest)
        /// </summary>
        protected Stack<IPDFGraphicsState> m_oGraphicsStateStack;

        /// <summary>
        /// The text state, used to push and pop text states. New text states will inherit 
        /// from the current text state.
        /// </summary>
        protected Stack<PDFTextState> m_oTextStateStack;

        /// <summary>
        /// Initial GS and Text State
        /// </summary>
        protected IPDFGraphicsState m_oTileGraphicsState;

        /// <summary>
        /// The current graphics state. New graphic states will inherit from the 
        /// current graphics state.
        /// </summary>
        protected IPDFGraphicsState m_oCurrentGraphicsState;

        /// <summary>
        /// The current text state. New text states will inherit from the current
        /// text state.
        /// </summary>
        protected PDFTextState m_oCurrentTextState;

        /// <summary>
        /// Determines if the optional content shall be drawn or not. Packets content based
        /// on OCGroups ocmd.
        /// </summary>
        protected bool m_bOCFlag;

        /// <summary>
        /// True by default, false when the user explicitly selects "Print/Export Document as Is". Exclusive case. Even when exporting, the default is true.
        /// </summary>
        protected bool m_bPresentation;

        #endregion

        #region BRUSHES/PENS TO SAVE
        /// <summary>
        /// A cached fill brush.  This is cached so that the brush can be reused per a large number of shapes instead of always being created.
        /// </summary>
        protected IPDFBrush m_oFillBrush;

        /// <summary>
        /// Cache for overriding the fill brush
        /// </summary>
        protected IPDFBrush m_oFillBrushCachedForOverride;

        /// <summary>
        /// A cached stroke pen.  This is cached so that the pen can be reused per a large number of shapes instead of always being created.
        /// </summary>
        protected IPDFPen m_oStrokePen;

        /// <summary>
        /// Cache for overriding the stroke pen brush
        /// </summary>
        protected IPDFPen m_oStrokePenCachedForOverride;
        #endregion


        #region OVERRIDES
        /// <summary>
        /// True once the document's color override has been applied
        /// </summary>
        private bool m_bDoneOverride;
        #endregion

        #endregion

        #region NEW TRANSPARENCY

        /// <summary>
        /// This is set to true in the constructor. If a call to Dispose(bool) is made, this is set to false.
        /// </summary>
        protected bool m_bDisposed;

        /// <summary>
        /// This is used to prevent any functions that are expecting the graphics object to be set up to run.
        /// All PDFGraphicsGDi and PDFGraphicsGDIBuffered are allocated with a Bitmap or Graphics object initially.  Therefore they inherently know about the 
        /// graphics object the user is trying to draw on.  However after a PDFBitmap is initilized in RenderToPrinter, the type is changed to a PDFGraphicsGDI, and the bitmap loses it assoiciated graphics.
        /// </summary>
        protected bool m_bInitialized;

        /// <summary>
        /// The number of layers currently on the new graphics layer stack.  Currectly only 2 layers can be added (outbackpop to origgraphics for a smask).
        /// </summary>
        protected int m_iLayerCount;

        #endregion

        #region ABSTRACT

        public abstract BBRectangleF ClipBounds { get; }
        public abstract float DPI { get; }
        public abstract object RawGraphics { get; }
        public abstract PDFInterpolationMode InterpolationMode { get; set; }
        public abstract PDFPixelOffsetMode PixelOffsetMode { get; set; }
        public abstract PDFSmoothingMode SmoothingMode { get; set; }
        public abstract BBMatrix Transform { get; set; }
        public abstract float[] TransformElements { get; }
        public abstract void Clear(BBColor pClearColor);
        public abstract void ClearRectangle(BBColor pClearColor, BBRectangleF pRect);
        public abstract void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath);
        public abstract void IntersectClip(BBRectangleF pRect);
        public abstract IPDFBrush CreateBrush(PDFColors pColor);
        public abstract IPDFBrush CreateBrush(BBColor pColor);
        public abstract IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale);
        public abstract IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales);
        public abstract IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2);
        public abstract IPDFGraphicsPath CreateGraphicsPath();
        public abstract IPDFGraphicsPath CreateGraphicsPath(BBRectangleF pRect);
        public abstract IPDFGraphicsPath CreateGraphicsPath(BBPointF[] pPoints, byte[] pTypes);
        public abstract IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius);
        public abstract IPDFGraphicsState CreateGraphicsState();
        public abstract IPDFPen CreatePen(PDFColors pColor);
        public abstract IPDFPen CreatePen(BBColor pColor);
        public abstract IPDFPen CreatePen(BBColor pColor, float pWidth);
        public abstract void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle);
        public abstract void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle);
        public abstract void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2);
        public abstract void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2);
        public abstract void DrawEllipse(BBRectangleF rect);
        public abstract void DrawEllipse(BBRectangle rect);
        public abstract void DrawEllipse(IPDFPen pen, BBRectangleF rect);
        public abstract void DrawEllipse(IPDFPen pen, BBRectangle rect);
        public abstract void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null);
        public abstract void DrawImage(IRenderableBitmap pPDFBitmap, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = null);
        public abstract void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints);
        public abstract void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow);
        public abstract void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow);
        public abstract void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height);
        public abstract void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex);
        public abstract void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DimParams pDimParams);
        public abstract void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point);
        public abstract void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point);
        public abstract void DrawLine(BBPoint p1, BBPoint p2);
        public abstract void DrawLine(BBPointF p1, BBPointF p2);
        public abstract void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2);
        public abstract void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2);
        public abstract void DrawLine(float x1, float y1, float x2, float y2);
        public abstract void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2);
        public abstract void DrawMask(IRenderableBitmap pPDFBmp);
        public abstract void DrawPath(IPDFGraphicsPath gp);
        public abstract void DrawPath(IPDFPen p, IPDFGraphicsPath gp);
        public abstract void DrawRectangle(BBRectangleF pRect);
        public abstract void DrawRectangle(BBRectangle pRect);
        public abstract void DrawRectangle(IPDFPen pen, BBRectangleF pRect);
        public abstract void DrawRectangle(IPDFPen pen, BBRectangle pRect);
        public abstract void DrawRectangle(float x, float y, float width, float height);
        public abstract void DrawRectangle(IPDFPen pen, float x, float y, float width, float height);
        public abstract void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags);
        public abstract void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y);
        public abstract void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter);
        public abstract void EnableBlendMode();
        public abstract void FillEllipse(BBRectangleF rect);
        public abstract void FillEllipse(BBRectangle rect);
        public abstract void FillEllipse(IPDFBrush b, BBRectangleF rect);
        public abstract void FillEllipse(IPDFBrush b, BBRectangle rect);
        public abstract void FillPath(IPDFGraphicsPath gp);
        public abstract void FillPath(IPDFBrush b, IPDFGraphicsPath gp);
        public abstract void FillRectangle(BBRectangleF rect);
        public abstract void FillRectangle(IPDFBrush brush, BBRectangleF rect);
        public abstract void FillRectangle(float x, float y, float width, float height);
        public abstract void FillRectangle(IPDFBrush b, float x, float y, float width, float height);
        public abstract void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pMask = null);
        public abstract IRenderSurface GetRenderSurface();
        public abstract void InitializeClip();
        public abstract void InitializeClip(BBRectangleF pClipRect);
        /// <summary>
        /// Widens the clip back to the whole surface. A graphics whose clip can only be narrowed keeps its clip.
        /// </summary>
        public virtual void ResetClip()
        {
        }
        public abstract void MultiplyTransform(BBMatrix m);
        public abstract APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask);
        public abstract void PDFMultiplyTransform(BBMatrix pMatrix);
        public abstract BBRectangleF ReClip(BBRectangleF clip);
        public abstract void RemoveTransparency(BBColor backgroundColor);
        public abstract void ResetTransform();
        public abstract void RotateTransform(float angle);
        public abstract void ScaleTransform(float sx, float sy);
        public abstract void TranslateTransform(float dx, float dy);
        public abstract float MinimumLineWidth { get; }
        public abstract float MinimumRectangleWidth { get; }
        public virtual bool IsBuffered { get { return false; } }

        /// <summary>
        /// A renderer path holding the figures of a PDF path, with its fill rule
        /// </summary>
        public IPDFGraphicsPath CreateGraphicsPath(PDFPath pPDFPath)
        {
            return pPDFPath.CreatePDFGraphicsPath(this, true);
        }

        /// <summary>
        /// The path of a line ending drawn at pStartPoint, pointing away from pEndPoint, sized by pScale (as Annotation.BuildEndPoint draws them)
        /// </summary>
        public virtual IPDFGraphicsPath CreateGraphicsPathEndPoint(BBPointF pStartPoint, BBPointF pEndPoint, LineEndEnum pLineEnd, float pScale)
        {
            IPDFGraphicsPath path = CreateGraphicsPath();
            float left = pStartPoint.X + pScale;
            float top = pStartPoint.Y + pScale;
            float right = pStartPoint.X - pScale;
            float bottom = pStartPoint.Y - pScale;
            switch (pLineEnd)
            {
                case LineEndEnum.Square:
                    path.AddLines(new BBPointF[] { new BBPointF(left, top), new BBPointF(right, top), new BBPointF(right, bottom), new BBPointF(left, bottom) });
                    path.CloseFigure();
                    break;
                case LineEndEnum.Circle:
                    path.AddEllipse(new BBRectangleF(right, bottom, left - right, top - bottom));
                    break;
                case LineEndEnum.Diamond:
                    path.AddLines(new BBPointF[] { new BBPointF(left, pStartPoint.Y), new BBPointF(pStartPoint.X, top), new BBPointF(right, pStartPoint.Y), new BBPointF(pStartPoint.X, bottom) });
                    path.CloseFigure();
                    break;
                case LineEndEnum.OpenArrow:
                case LineEndEnum.ClosedArrow:
                case LineEndEnum.ROpenArrow:
                case LineEndEnum.RClosedArrow:
                    {
                        // The reversed arrows point back along the line.
                        float indent = (pLineEnd == LineEndEnum.ROpenArrow || pLineEnd == LineEndEnum.RClosedArrow) ? pScale * 2.6F : -pScale * 2.6F;
                        path.AddLines(new BBPointF[] { GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, indent, pScale * 1.5F), pStartPoint, GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, indent, -pScale * 1.5F) });
                        if (pLineEnd == LineEndEnum.ClosedArrow || pLineEnd == LineEndEnum.RClosedArrow)
                            path.CloseFigure();
                        break;
                    }
                case LineEndEnum.Butt:
                    path.AddLine(GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale), GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale));
                    break;
                case LineEndEnum.Slash:
                    path.AddLines(new BBPointF[] { GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, pScale * 1.5F, pScale * 1.5F), pStartPoint, GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pScale * 1.5F, -pScale * 1.5F) });
                    break;
            }
            return path;
        }

        /// <summary>
        /// The pattern base matrix for this layer: the one that, followed by pDeviceMatrix (the change from the base matrix to the
        /// current transform of the graphics the layer was made from), gives this layer's transform
        /// </summary>
        public BBMatrix NewBaseMatrix(BBRectangleF pBounds, BBMatrix pDeviceMatrix)
        {
            return BBMatrix.Multiply(BBMatrix.Invert(pDeviceMatrix), Transform);
        }

        #endregion

        /// <summary>
        /// Constructor for all PDFGraphics Renders
        /// </summary>
        /// <param name="pPDFGraphicsType">The type of graphics to be constructed, ex. Printing, PrintPreview, Thumbnail, Drawing</param>
        public APDFGraphics(IPDFGraphicsFactory pPDFGraphicsFactory, APDFGraphicsType pPDFGraphicsType)
        {
            PDFGraphicsFactory = pPDFGraphicsFactory;
            // The layer count starts at 0, and optional content starts as visible.
            m_bDisposed = false;
            m_bInitialized = false;
            m_bOCFlag = true;
            m_bPresentation = false;
            m_iLayerCount = 0;
            m_ePDFGraphicsType = pPDFGraphicsType;
            m_fInitialScale = 1.0f;

            m_oFillBrush = null;
            m_oFillBrushCachedForOverride = null;
            m_oStrokePen = null;
            m_oStrokePenCachedForOverride = null;

            // The document color override is applied at most once per instance; see
            // CheckColorOverride.
            m_bDoneOverride = false;
        }

        /// <summary>
        /// The factory of the renderer (Skia, GDI) that made this graphics: layers, surfaces and bitmaps drawn on it come from it
        /// </summary>
        public IPDFGraphicsFactory PDFGraphicsFactory { get; }

        #region FACTORY
        public void Dispose()
        {
            // The public Dispose keeps the background image.
            Dispose(false);
        }

        public virtual void Dispose(bool pDisposeBackgroundImage)
        {
            // The stack collections are only dropped, and the states still on them are not
            // disposed here.
            m_bDisposed = true;
            if (m_oCurrentTextState != null) m_oCurrentTextState.Dispose();
            m_oCurrentTextState = null;

            (m_oCurrentGraphicsState as IDisposable)?.Dispose();
            m_oCurrentGraphicsState = null;

            m_oGraphicsStateStack = null;
            m_oTextStateStack = null;

            if (m_oFillBrush != null) m_oFillBrush.Dispose();
            m_oFillBrush = null;

            if (m_oFillBrushCachedForOverride != null) m_oFillBrushCachedForOverride.Dispose();
            m_oFillBrushCachedForOverride = null;

            if (m_oStrokePen != null) m_oStrokePen.Dispose();
            m_oStrokePen = null;

            if (m_oStrokePenCachedForOverride != null) m_oStrokePenCachedForOverride.Dispose();
            m_oStrokePenCachedForOverride = null;
        }

        /// <summary>
        /// Create a surface backed APDFGraphics, by the factory of the surface's renderer.  This used for the creation of thumbnails.
        /// </summary>
        public static APDFGraphics FromImage(IRenderSurface pSurface, APDFGraphicsType pPDFGraphicType = APDFGraphicsType.Normal, float pBaseScale = 1.0f)
        {
            return pSurface.PDFGraphicsFactory.CreatePDFGraphics(pSurface, pPDFGraphicType, pBaseScale);
        }

        /// <summary>
        /// Creates a surface backed APDFGraphics from a surface being used as a layer
        /// </summary>
        public static APDFGraphics FromImage(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface pSurface, APDFGraphicsType pPDFGraphicType)
        {
            return pBasePDFGraphics.PDFGraphicsFactory.CreatePDFGraphics(pBasePDFGraphics, pUsedTileGraphicsState, pSurface, pPDFGraphicType);
        }

        #endregion

        #region GRAPHICS STATE 7.1.3


        /// <summary>
        /// Initializes the Graphics State
        /// </summary>
        /// <param name="pScale">The current PDF into user scale.</param>
        public void InitializeGS(float pScale)
        {
            // Keeps the scale so that layers made later from this one start with the same value.
            m_fInitialScale = pScale;

            // The state is reset and then applied, so the cached brush and pen go back to their
            // defaults.
            m_oCurrentGraphicsState.Initialize(this);
            m_oCurrentTextState.Initialize();
            m_oCurrentGraphicsState.Apply(this, false, m_oFillBrush, m_oStrokePen);
        }

        /// <summary>
        /// Finalizes the Graphics Stack
        /// </summary>
        public void FinalizeGS()
        {
            // Same reset as InitializeGS, but m_fInitialScale is kept.
            m_oCurrentGraphicsState.Initialize(this);
            m_oCurrentTextState.Initialize();
            m_oCurrentGraphicsState.Apply(this, false, m_oFillBrush, m_oStrokePen);
        }

        /// <summary>
        /// Sets up the graphics state stack to the default state
        /// </summary>
        protected void SetupGraphicsState()
        {
            // Must be called before any push, pop or setter, since they all use the stacks and the
            // current state without a null check.
            m_bInitialized = true;

            //Create the graphics stack if not created already
            if (m_oGraphicsStateStack == null) m_oGraphicsStateStack = new Stack<IPDFGraphicsState>();
            else m_oGraphicsStateStack.Clear();

            //Create the text stack if not created already
            if (m_oTextStateStack == null) m_oTextStateStack = new Stack<PDFTextState>();
            else m_oTextStateStack.Clear();


            //Create the graphics state based on which type of PDFGraphics implementation it is
            m_oCurrentGraphicsState = CreateGraphicsState();
            // Brush and pen are kept across calls and only get black again, so the old objects are
            // reused rather than made anew.
            m_oCurrentTextState = new PDFTextState();
            m_oTileGraphicsState = null;

            //Create the pen and the brush
            if (m_oFillBrush == null)
                m_oFillBrush = CreateBrush(BBColor.Black);
            else
                m_oFillBrush.Color = BBColor.Black;
            if (m_oStrokePen == null)
                m_oStrokePen = CreatePen(BBColor.Black, 1);
            else
                m_oStrokePen.Color = BBColor.Black;
        }

        /// <summary>
        /// Sets up the graphics state stack mirroring a previous graphics state.  Very useful for creating a new layer.  
        /// 
        /// Most information from the base graphics currently being used as a layer is shared here on construction.
        /// </summary>
        /// <param name="pBaseGraphics"></param>
        protected void SetupGraphicsState(APDFGraphics pBaseGraphics, bool pUseTileGraphicsState = false)
        {
            // For a layer: the stacks start empty, and the state is a full clone, so popping in
            // the layer never reaches the base's stack.
            m_bInitialized = true;
            //Create the graphics stack if not created already
            m_fInitialScale = pBaseGraphics.m_fInitialScale;
            m_oGraphicsStateStack = new Stack<IPDFGraphicsState>(); //For use with layering
            m_oTextStateStack = new Stack<PDFTextState>(); //For use with layering

            //Create the graphics state based on which type of PDFGraphics implementation it is
            if (pUseTileGraphicsState)
            {
                // The tile state is the base's saved tile state, or its current state when no tile
                // state was saved.
                m_oCurrentGraphicsState = pBaseGraphics.TileGraphicsState.Clone(GSCloneEnum.Full);
            }
            else
            {
                m_oCurrentGraphicsState = pBaseGraphics.m_oCurrentGraphicsState.Clone(GSCloneEnum.Full);
            }
            // The layer's fill and stroke colors come from the base, but the pen width always
            // starts at 1.
            m_oCurrentTextState = pBaseGraphics.m_oCurrentTextState.Clone(); //For use with layering
            m_oTileGraphicsState = null;

            //Create the pen and the brush
            if (m_oFillBrush == null)
                m_oFillBrush = CreateBrush(pBaseGraphics.FillColor);
            else
                m_oFillBrush.Color = pBaseGraphics.FillColor;
            if (m_oStrokePen == null)
                m_oStrokePen = CreatePen(pBaseGraphics.StrokeColor, 1);
            else
                m_oStrokePen.Color = pBaseGraphics.StrokeColor;
        }


        /// <summary>
        /// Stores the initial graphics state -- used for tiles only for the moment
        /// </summary>
        public virtual void InitialTileGraphicsState()
        {
            // Kept until SetupGraphicsState clears it; TileBegin switches to this state.
            m_oTileGraphicsState = m_oCurrentGraphicsState.Clone(GSCloneEnum.Full);
        }
        #region [USE A PUSH / POP INSTEAD] PUSH_GS / POP_GS
        /// <summary>
        /// Pushes the current PDFGraphicsState onto the stack and then clones it.
        /// </summary>
        /// <param name="pCloneEnum">The type of clone that should be made.</param>
        public virtual void PushGS(GSCloneEnum pCloneEnum)
        {
            // Every clone kind in this list stores the clip and matrix in the state before it goes
            // on the stack, so PopGS can bring them back; other kinds do not store them.
            switch (pCloneEnum)
            {
                case GSCloneEnum.Matrix:
                case GSCloneEnum.MatrixwText:
                case GSCloneEnum.Full:
                case GSCloneEnum.FullwText: m_oCurrentGraphicsState.SetClipCM(this); break;
            }


            // The pushed object is the live state; the clone becomes the new current state.
            m_oGraphicsStateStack.Push(m_oCurrentGraphicsState);
            m_oCurrentGraphicsState = m_oCurrentGraphicsState.Clone(pCloneEnum);

        }

        /// <summary>
        /// Pops a PDFGraphicsState from the in-memory PDFGraphicsState stack and makes it the current graphics state.
        /// </summary>
        public virtual void PopGS()
        {
            // Pop throws if there are more pops than pushes.
            IPDFGraphicsState oldGs = m_oGraphicsStateStack.Pop();

            // Compared before the current state is disposed, since it cannot be read afterwards.
            bool needTransparencyChange = m_oCurrentGraphicsState.CompareTransparency(oldGs);

            (m_oCurrentGraphicsState as IDisposable)?.Dispose();
            m_oCurrentGraphicsState = oldGs;
            // Apply puts the restored pen, brush and clip back on the cached objects and the
            // device.
            m_oCurrentGraphicsState.Apply(this, true, m_oFillBrush, m_oStrokePen);

            if (needTransparencyChange)
            {
                DoTransparencyChange();
            }
        }

        /// <summary>
        /// The depths of the graphics and text state stacks, taken by SaveGS and unwound to by RestorGSTo
        /// </summary>
        public class GSToken
        {
            public int GSStackHeight;
            public int TSStackHeight;
        }

        /// <summary>
        /// Notes the current depth of the state stacks, so that RestorGSTo can pop back to it
        /// </summary>
        public virtual GSToken SaveGS()
        {
            return new GSToken() { GSStackHeight = m_oGraphicsStateStack.Count, TSStackHeight = m_oTextStateStack.Count };
        }

        /// <summary>
        /// Pops the graphics and text states pushed since the token was taken
        /// </summary>
        public virtual void RestorGSTo(GSToken token)
        {
            while (m_oGraphicsStateStack.Count > token.GSStackHeight)
                PopGS();
            while (m_oTextStateStack.Count > token.TSStackHeight)
                PopTextState();
        }
        #endregion

        #region [USE A PUSH / POP INSTEAD] PUSH_TS / POP_TS
        /// <summary>
        /// Pushes a new text state onto the stack and copies the current values of the current text state to it.
        /// </summary>
        internal void PushTextState()
        {
            // Only the pushed copy goes on the stack; the current text state stays the same object
            // and keeps changing.
            PDFTextState ts = m_oCurrentTextState.Clone();
            m_oTextStateStack.Push(ts);
        }

        /// <summary>
        /// Pops the most recent text state from the stack and makes the current text state equal to it.
        /// </summary>
        /// <returns></returns>
        internal void PopTextState()
        {
            // The text state being replaced is not disposed here.
            m_oCurrentTextState = m_oTextStateStack.Pop();
        }
        #endregion

        /// <summary>
        /// Used to start the tiling.  This makes the Graphics State equal to the initial graphics state but keeps the old state untouched.
        /// Used in pattern color space in the content stream processor. :-(
        /// </summary>
        /// <returns></returns>
        public IPDFGraphicsState TileBegin()
        {
            // No clone is made: while the tile draws, changes go straight into the tile state
            // object. The caller must pass the returned state to TileEnd.
            IPDFGraphicsState gs = m_oCurrentGraphicsState;
            m_oCurrentGraphicsState = TileGraphicsState;
            return gs;
        }

        /// <summary>
        /// Reinstates the graphics state back to the passed in state, which is the most recent state before the last TileBegin call.
        /// Used in pattern color space in the content stream processor. :-(
        /// </summary>
        /// <param name="pCachedGraphicsState"></param>
        public void TileEnd(IPDFGraphicsState pCachedGraphicsState)
        {
            m_oCurrentGraphicsState = pCachedGraphicsState;
            // Apply is needed because drawing under the tile state changed the brush, pen and
            // clip.
            m_oCurrentGraphicsState.Apply(this, true, m_oFillBrush, m_oStrokePen);
        }

        /// <summary>
        /// Returns the current graphics state or the cached tile graphics state.
        /// Used in pattern color space in the content stream processor. :-(
        /// </summary>
        public IPDFGraphicsState TileGraphicsState
        {
            get
            {
                return m_oTileGraphicsState == null ? m_oCurrentGraphicsState : m_oTileGraphicsState;
            }
        }

        /// <summary>
        /// Returns the current text state.
        /// </summary>
        public PDFTextState CurrentTextState
        {
            get { return m_oCurrentTextState; }
        }

        /// <summary>
        /// Returns true if the current BlendMode is BlendModeEnum.Normal.  Used in
        /// PaintTextWithTrMode in the ContentStreamProcessor as this is the only time that type rendering can occur.
        /// </summary>
        public bool IsBlendModeNormal { get { return m_oCurrentGraphicsState.IsBlendModeNormal; } }

        /// <summary>
        /// Function that is called whenever the transparency changes so the CSP system can deal with it how it needs to.
        /// </summary>
        public virtual void DoTransparencyChange()
        {
            // Nothing happens here by default; subclasses react to changes in transparency after
            // PopGS.
            return;
        }

        /// <summary>
        /// Sets the blend mode and the stroke and fill opacities of the current graphics state.
        /// </summary>
        /// <param name="pBlendMode"></param>
        /// <param name="pStrokeOpacity"></param>
        /// <param name="pFillOpacity"></param>
        public void SetTransparencyState(BlendModeEnum pBlendMode, byte pStrokeOpacity, byte pFillOpacity)
        {
            // Opacity is set in the state only; the cached brush and pen are not updated here.
            m_oCurrentGraphicsState.FillOpacity = pFillOpacity;
            m_oCurrentGraphicsState.StrokeOpacity = pStrokeOpacity;
            m_oCurrentGraphicsState.BlendMode = pBlendMode;
        }

        /// <summary>
        /// Iterates through all parts of a pdf group -- and does whatever funky crap it does with smasks
        /// </summary>
        /// <param name="pSMaskGS"></param>
        /// <param name="page"></param>
        internal void ApplySmask(PDFContentSMask pSMaskGS, CancellationToken cancel)
        {
            if (pSMaskGS != null && pSMaskGS.PDFContent != null)
            {
                // Building the mask may push layers; the count is restored whether it works or
                // throws.
                int previousLayerCount = m_iLayerCount;
				byte[] smaskData = null;				
                try
                {
                    // EnableBlendMode is called only when the mask group is built without error.
                    if (pSMaskGS.BuildSMask(this, cancel, out smaskData))
                        EnableBlendMode();
                    
                }
                catch (Exception ex)
                {
                    // A failed mask is reported and drawing goes on; SMaskData then gets whatever
                    // is in smaskData, which is null when nothing was produced.
                    PDFUtil.Report.Err(ex);
                }
                m_iLayerCount = previousLayerCount;
				SMaskData = smaskData;				
            }
        }

        internal void ClearSmask()
        {
            m_oCurrentGraphicsState.SMaskData = null;
        }

        /// <summary>
        /// Processes a list of OCGroups and produces an OCFlag for the PDFGraphics object -- which is always hot
        /// 
        /// This system used to accomidate complex formulas of optional content being turned off or on -- it has been removed bcause no one uses it
        /// </summary>
        /// <param name="pOCGroups"></param>
        internal void UpdateOptionalContentFlag(List<IOCGroup> pOCGroups)
        {
            bool value = true;
            // Content is visible only if every group is on; an empty list leaves it visible.
            foreach (IOCGroup ocg in pOCGroups)
            {
                value &= ocg.On;
            }
            m_bOCFlag = value;
        }

        internal void ResetOptionalContentFlag()
        {
            m_bOCFlag = true;
        }

        internal bool OCFlag
        {
            get { return m_bOCFlag; }
            set { m_bOCFlag = value; }
        }
        #endregion

        #region TRIDE
        internal IBB3DControl Update3DControl(Annotations.Annotation3D pAnnotation3D, BBRectangleF pRectangle, bool pIsCreateNew)
        {
            // Returns null when no handler is attached.
            if (OnUpdate3DControl != null)
                return OnUpdate3DControl(pAnnotation3D, pRectangle, pIsCreateNew);
            return null;
        }
        #endregion

        #region DRAWING

        #region ENDITY COMPONENTS
        private static readonly int[] SoftLightArrayOne = {
                        0, 256, 510, 762, 1012, 1260, 1506, 1750, 1992, 2231, 2469,
                        2705, 2939, 3171, 3401, 3628, 3854, 4078, 4300, 4519, 4737,
                        4953, 5166, 5378, 5588, 5795, 6001, 6204, 6406, 6606, 6803,
                        6999, 7192, 7384, 7573, 7761, 7946, 8129, 8311, 8490, 8668,
                        8843,
                        9016, 9188, 9357, 9524, 9690, 9853, 10014, 10173, 10331, 10486,
                        10639, 10790, 10939, 11086, 11232, 11375, 11516, 11655, 11792, 11927,
                        12060,
                        12191, 12320, 12447, 12572, 12695, 12816, 12935, 13052, 13167, 13280,
                        13390, 13499, 13606, 13711, 13814, 13914, 14013, 14110, 14205, 14297,
                        14388,
                        14477, 14564, 14648, 14731, 14811, 14890, 14967, 15041, 15114, 15184,
                        15253, 15319, 15384, 15446, 15507, 15565, 15622, 15676, 15729, 15779,
                        15827,
                        15874, 15918, 15960, 16001, 16039, 16075, 16110, 16142, 16172, 16200,
                        16227, 16251, 16273, 16293, 16311, 16327, 16341, 16354, 16364, 16372,
                        16378,
                        16382, 16384, 16384, 16382, 16378, 16372, 16364, 16354, 16341, 16327,
                        16311, 16293, 16273, 16251, 16227, 16200, 16172, 16142, 16110, 16075,
                        16039,
                        16001, 15960, 15918, 15874, 15827, 15779, 15729, 15676, 15622, 15565,
                        15507, 15446, 15384, 15319, 15253, 15184, 15114, 15041, 14967, 14890,
                        14811,
                        14731, 14648, 14564, 14477, 14388, 14297, 14205, 14110, 14013, 13914,
                        13814, 13711, 13606, 13499, 13390, 13280, 13167, 13052, 12935, 12816,
                        12695,
                        12572, 12447, 12320, 12191, 12060, 11927, 11792, 11655, 11516, 11375,
                        11232, 11086, 10939, 10790, 10639, 10486, 10331, 10173, 10014, 9853,
                        9690,
                        9524, 9357, 9188, 9016, 8843, 8668, 8490, 8311, 8129, 7946,
                        7761, 7573, 7384, 7192, 6999, 6803, 6606, 6406, 6204, 6001,
                        5795, 5588, 5378, 5166, 4953, 4737, 4519, 4300, 4078, 3854,
                        3628, 3401, 3171, 2939, 2705, 2469, 2231, 1992, 1750, 1506,
                        1260, 1012, 762, 510, 256, 0
		        };
        private static readonly int[] SoftLightArrayTwo = {
                        0, 3, 6, 9, 11, 14, 16, 19, 21, 23, 26,
                        28, 30, 32, 33, 35, 37, 39, 40, 42, 43,
                        45, 46, 47, 48, 49, 51, 52, 53, 53, 54,
                        55, 56, 57, 57, 58, 58, 59, 60, 60, 60,
                        61, 61, 62, 62, 62, 62, 63, 63, 63, 63,
                        63, 63, 63, 64, 64, 64, 64, 64, 64, 64,
                        64, 64, 64, 64, 64, 64, 64, 64, 64, 64,
                        64, 63, 63, 63, 63, 63, 63, 63, 63, 63,
                        63, 63, 62, 62, 62, 62, 62, 62, 62, 61,
                        61, 61, 61, 61, 61, 60, 60, 60, 60, 60,
                        59, 59, 59, 59, 59, 58, 58, 58, 58, 57,
                        57, 57, 57, 56, 56, 56, 56, 55, 55, 55,
                        55, 54, 54, 54, 54, 53, 53, 53, 52, 52,
                        52, 51, 51, 51, 51, 50, 50, 50, 49, 49,
                        49, 48, 48, 48, 47, 47, 47, 46, 46, 46,
                        45, 45, 45, 44, 44, 43, 43, 43, 42, 42,
                        42, 41, 41, 40, 40, 40, 39, 39, 39, 38,
                        38, 37, 37, 37, 36, 36, 35, 35, 35, 34,
                        34, 33, 33, 33, 32, 32, 31, 31, 31, 30,
                        30, 29, 29, 28, 28, 28, 27, 27, 26, 26,
                        25, 25, 25, 24, 24, 23, 23, 22, 22, 21,
                        21, 21, 20, 20, 19, 19, 18, 18, 17, 17,
                        16, 16, 15, 15, 15, 14, 14, 13, 13, 12,
                        12, 11, 11, 10, 10, 9, 9, 8, 8, 7,
                        7, 6, 6, 5, 5, 4, 4, 3, 3, 2,
                        2, 1, 1, 0, 0
                    };

        /// <summary>
        /// Combines a color with a mask by a bitwise and.
        /// </summary>
        internal static int ProcessMask(int pColor, int pMask)
        {
            // Keeps only the bits of pColor that are set in pMask.
            return pMask & pColor;
        }

        /// <summary>
        /// Computes the gray level of a color, scaled by the gray factor.
        /// </summary>
        private static byte GrayLevel(int pColor, int pGrayScale)
        {
            byte red = (byte)pColor;
            byte green = (byte)(pColor >> 8);
            byte blue = (byte)(pColor >> 16);
            // Luminance weights 77/151/28 sum to 256, so the >> 8 divides by 256; the +128 rounds
            // to nearest. The weight 77 is applied to the byte taken from bits 16-23 and 28 to the
            // byte in bits 0-7. White (all channels 255) gives (65280 + 128) >> 8 = 255.
            int lum = Math.Min(blue * 77 + green * 151 + red * 28 + 128 >> 8, 255);
            // pGrayScale lifts the floor of the result: with 256 the gray is the luminance minus
            // one step (255 maps to 254), with 0 every color becomes 255. Example: lum 100 and
            // pGrayScale 128 give (12800 >> 8) + 127 = 177.
            return (byte)((lum * pGrayScale >> 8) + (255 - pGrayScale));
        }

        /// <summary>
        /// Builds a gray color out of the given alpha bits and gray level.
        /// </summary>
        private static int GrayColor(int pAlphaBits, byte pGray)
        {
            // Puts the same gray byte into all three color bytes and keeps only the alpha bits
            // passed in, so pAlphaBits must hold nothing below bit 24.
            return pAlphaBits | (pGray << 8 | pGray) << 8 | pGray;
        }

        /// <summary>
        /// Applies an alpha value to an ARGB color, optionally dimming the color by pDimParams (DimParams.None keeps the color).
        /// </summary>
        internal static int ProcessColorAlphaGray(int pColor, int pAlpha, DimParams pDimParams)
        {
            // Alpha 0 returns fully transparent black at once, and a color that is already fully
            // transparent stays transparent whatever pAlpha is. Only a partly transparent color
            // has its alpha scaled.
            int alphaBits;
            switch (pAlpha)
            {
                case 0:
                    return 0;
                case 255:
                    alphaBits = pColor & unchecked((int)0xff000000);
                    break;
                default:
                    {
                        int colorAlpha = pColor & unchecked((int)0xff000000);
                        if (colorAlpha == unchecked((int)0xff000000))
                            alphaBits = pAlpha << 24;
                        else if (colorAlpha == 0)
                            return 0;
                        else
                            alphaBits = (int)((uint)colorAlpha >> 8) * pAlpha & unchecked((int)0xff000000);
                        break;
                    }
            }

            if (!pDimParams.IsNone)
                return pDimParams.GetColorRGB(pColor, alphaBits);
            // With full alpha the input is returned as is, so no new value is built for opaque
            // pixels.
            if (alphaBits == unchecked((int)0xff000000))
                return pColor;
            // Keeps the RGB bytes and replaces only the alpha byte.
            return alphaBits | pColor & 0xffffff;
        }

        /// <summary>
        /// Draws the source color with the given alpha onto the backdrop color, optionally dimmed by pDimParams (DimParams.None keeps the color).
        /// </summary>
        internal static int ProcessColor(int pBackdrop, byte pAlpha, int pSource, BlendModeEnum pBlendMode, DimParams pDimParams)
        {
            int sourceAlpha;
            switch (pAlpha)
            {
                // pAlpha 0 and a fully transparent source both leave the backdrop unchanged. This
                // keeps BlendColors from ever getting a zero-alpha source on these paths.
                case 0:
                    return pBackdrop;
                case 255:
                    sourceAlpha = pSource & unchecked((int)0xff000000);
                    if (sourceAlpha == 0)
                        return pBackdrop;
                    if (!pDimParams.IsNone)
                        pSource = pDimParams.GetColorRGB(pSource, sourceAlpha);
                    // Shortcut only when the source is opaque and the mode is Normal; any other
                    // mode still has to mix with the backdrop even at full alpha.
                    if (sourceAlpha == unchecked((int)0xff000000) && pBlendMode == BlendModeEnum.Normal)
                        return pSource;
                    return ProcessColor(pBackdrop, pSource, pBlendMode);
                default:
                    sourceAlpha = pSource & unchecked((int)0xff000000);
                    if (sourceAlpha == 0)
                        return pBackdrop;
                    if (sourceAlpha == unchecked((int)0xff000000))
                    {
                        if (!pDimParams.IsNone)
                            pSource = pDimParams.GetColorRGB(pSource, pAlpha << 24);
                        else
                            pSource &= pAlpha << 24 | 0xffffff;
                        return ProcessColor(pBackdrop, pSource, pBlendMode);
                    }

                    // Scales the source alpha by pAlpha: the >> 8 and & 0xffffff move the alpha
                    // byte down without sign bits, and the product lands back in the top byte.
                    // About srcAlpha * pAlpha / 256.
                    int alphaBits = ((pSource & unchecked((int)0xff000000)) >> 8 & 0xffffff) * pAlpha & unchecked((int)0xff000000);
                    if (!pDimParams.IsNone)
                        return ProcessColor(pBackdrop, pDimParams.GetColorRGB(pSource, alphaBits), pBlendMode);
                    // Two small alphas can multiply down to zero, for example 1 * 200 >> 8, and
                    // such a pixel adds nothing.
                    if (alphaBits == 0)
                        return pBackdrop;
                    if (alphaBits == unchecked((int)0xff000000))
                        pSource |= unchecked((int)0xff000000);
                    else
                        pSource = (pSource | unchecked((int)0xff000000)) & (alphaBits | 0xffffff);
                    return ProcessColor(pBackdrop, pSource, pBlendMode);
            }
        }

        /// <summary>
        /// Blends an ARGB source color onto an ARGB backdrop color using the blend mode, then composites the result by the alphas.
        /// </summary>
        internal static int ProcessColor(int pBackdrop, int pSource, BlendModeEnum pBlendMode)
        {
            byte sourceAlpha;
            int sourceAlphaBits = pSource & unchecked((int)0xff000000);
            if (sourceAlphaBits == unchecked((int)0xff000000))
            {
                // Opaque source in Normal mode covers the backdrop completely, so the backdrop is
                // never read.
                if (pBlendMode == BlendModeEnum.Normal)
                    return pSource;
                sourceAlpha = 255;
            }
            else
            {
                if (sourceAlphaBits == 0)
                    return pBackdrop;
                sourceAlpha = (byte)(pSource >> 24);
            }

            // A fully transparent backdrop has no color to blend with, so the source is used
            // whatever the mode.
            if ((pBackdrop & unchecked((int)0xff000000)) == 0)
                return pSource;

            byte backRed = (byte)pBackdrop;
            byte backGreen = (byte)(pBackdrop >> 8);
            byte backBlue = (byte)(pBackdrop >> 16);
            byte backAlpha = (byte)(pBackdrop >> 24);

            byte srcRed = (byte)pSource;
            byte srcGreen = (byte)(pSource >> 8);
            byte srcBlue = (byte)(pSource >> 16);

            if (pBlendMode == BlendModeEnum.Normal)
            {
                // Source-over alpha: a + b - a*b/256, limited to 255. An opaque backdrop stays
                // opaque. Example: 128 and 128 give 256 - 64 = 192.
                byte resultAlpha = (byte)(backAlpha == 255 ? 255 : Math.Min(255, backAlpha + sourceAlpha - (backAlpha * sourceAlpha >> 8)));
                // Share of the source in the result color, alpha divided by the combined alpha.
                // resultAlpha is never 0 here because both alphas are non-zero. Example: 128 * 255
                // / 192 = 170.
                byte weight = (byte)(sourceAlpha * 255 / resultAlpha);
                // ~weight is 255 - weight, so the two weights add up to 255.
                byte inverse = (byte)~weight;
                srcRed = (byte)(inverse * backRed + weight * srcRed >> 8);
                srcGreen = (byte)(inverse * backGreen + weight * srcGreen >> 8);
                srcBlue = (byte)(inverse * backBlue + weight * srcBlue >> 8);
                // This result keeps the combined alpha; the blend-mode paths below build their own
                // alpha.
                return ((resultAlpha << 8 | srcBlue) << 8 | srcGreen) << 8 | srcRed;
            }

            int blended;
            switch (pBlendMode)
            {
                // Hue takes the luminosity of the backdrop into the source's color, then the
                // saturation of the backdrop.
                case BlendModeEnum.Hue:
                    // BlendLuminosity(a, b) keeps the color of a and takes the luminosity of b.
                    // The Hue, Color and Luminosity cases depend on this argument order.
                    blended = BlendLuminosity(pSource, pBackdrop);
                    blended = BlendSaturation(blended, pBackdrop);
                    break;
                case BlendModeEnum.Saturation:
                    blended = BlendSaturation(pBackdrop, pSource);
                    break;
                case BlendModeEnum.Luminosity:
                    blended = BlendLuminosity(pBackdrop, pSource);
                    break;
                case BlendModeEnum.Color:
                    blended = BlendLuminosity(pSource, pBackdrop);
                    break;
                default:
                    // Separable modes work one channel at a time; each result is cut to a byte
                    // before it is shifted into place.
                    blended = (byte)ComponentBlend(pBlendMode, backBlue, srcBlue) << 16
                        | (byte)ComponentBlend(pBlendMode, backGreen, srcGreen) << 8
                        | (byte)ComponentBlend(pBlendMode, backRed, srcRed);
                    break;
            }

            byte red = (byte)blended;
            byte green = (byte)(blended >> 8);
            byte blue = (byte)(blended >> 16);

            // An opaque source gives an opaque result. Where the backdrop is partly transparent,
            // the blended color is mixed with the plain source color by backAlpha, so a nearly
            // empty backdrop shows mostly the source.
            if (sourceAlpha == 255)
            {
                if (backAlpha != 255)
                {
                    byte inverse = (byte)~backAlpha;
                    red = (byte)(inverse * srcRed + backAlpha * red >> 8);
                    green = (byte)(inverse * srcGreen + backAlpha * green >> 8);
                    blue = (byte)(inverse * srcBlue + backAlpha * blue >> 8);
                }
                return unchecked((int)0xff000000) | (blue << 8 | green) << 8 | red;
            }

            // An opaque backdrop stays opaque; sourceAlpha mixes the blended color over the
            // backdrop color.
            if (backAlpha == 255)
            {
                byte inverse = (byte)~sourceAlpha;
                red = (byte)(inverse * backRed + sourceAlpha * red >> 8);
                green = (byte)(inverse * backGreen + sourceAlpha * green >> 8);
                blue = (byte)(inverse * backBlue + sourceAlpha * blue >> 8);
                return unchecked((int)0xff000000) | (blue << 8 | green) << 8 | red;
            }

            // Both partly transparent: the inner mix weighs the blended color against the plain
            // source by backAlpha; the outer mix puts that over the backdrop by the source's share
            // of the combined alpha. alpha is at least sourceAlpha, so the division never goes
            // over 255.
            byte alpha = (byte)Math.Min(255, backAlpha + sourceAlpha - (backAlpha * sourceAlpha >> 8));
            byte sourceWeight = (byte)(sourceAlpha * 255 / alpha);
            byte backWeight = (byte)~sourceWeight;
            byte inverseBack = (byte)~backAlpha;
            red = (byte)(backWeight * backRed + (sourceWeight * (inverseBack * srcRed + backAlpha * red) >> 8) >> 8);
            green = (byte)(backWeight * backGreen + (sourceWeight * (inverseBack * srcGreen + backAlpha * green) >> 8) >> 8);
            blue = (byte)(backWeight * backBlue + (sourceWeight * (inverseBack * srcBlue + backAlpha * blue) >> 8) >> 8);
            // Alpha is packed into the top byte here, and the two opaque paths above also give a
            // full ARGB value.
            return ((alpha << 8 | blue) << 8 | green) << 8 | red;
        }

        /// <summary>
        /// The actual computation done when a brush is drawn on a form after the above have been determed
        /// Obviously not every pixel will be CBCS bottom top.  This is just the logic behind the single pixel blending
        /// </summary>
        /// <param name="pBlendMode"></param>
        /// <param name="cb">Bottom color clr of us to the brush color</param>
        /// <param name="cs">Top color -- or color of the brush</param>
        /// <returns></returns>
        public static int ComponentBlend(BlendModeEnum pBlendMode, byte cb, byte cs)
        {
            int top;
            int invert;
            int b;
            switch (pBlendMode)
            {
                case BlendModeEnum.Normal:
                    return cs;
                case BlendModeEnum.Lighten:
                    if (cb <= cs)
                        return cs;
                    else
                        return cb;
                case BlendModeEnum.Darken:
                    if (cb >= cs)
                        return cs;
                    else
                        return cb;
                case BlendModeEnum.Multiply:
                    // x + (x >> 8) with the +128 gives a close, rounded a*b/255 using only shifts.
                    // Example: 255 * 255 gives 255, and 128 * 128 gives 64.
                    top = cb * cs + 128;
                    top += top >> 8;
                    return top >> 8;
                case BlendModeEnum.Screen:
                    // Screen is the inverse of multiplying the inverses, rounded the same way as
                    // Multiply.
                    top = (255 - cb) * (255 - cs) + 128;
                    top += top >> 8;
                    return 255 - (top >> 8);
                case BlendModeEnum.Overlay:
                    // Overlay decides by the backdrop, HardLight below by the source; the formulas
                    // are otherwise the same. 65025 is 255 * 255.
                    if (cb < 128)
                        top = 2 * cb * cs;
                    else
                        top = 65025 - 2 * (255 - cb) * (255 - cs);
                    top += 128;
                    top += top >> 8;
                    return top >> 8;

                case BlendModeEnum.HardLight:
                    if (cs < 128)
                        top = 2 * cb * cs;
                    else
                        top = 65025 - 2 * (255 - cb) * (255 - cs);
                    top += 128;
                    top += top >> 8;
                    return top >> 8;

                case BlendModeEnum.SoftLight:
                    // Darkening half: the first table is indexed by the backdrop byte (0-255) and
                    // scaled by how far cs is below 128; + (1 << 15) rounds the >> 16.
                    if (cs < 128)
                    {
                        top = (255 - (cs << 1)) * SoftLightArrayOne[cb] + (1 << 15);
                        return cb - (top >> 16);
                    }
                    else
                    {
                        // Lightening half: the second table holds the amount added for each
                        // backdrop byte and is scaled by how far cs is above 128. The table index
                        // must stay within 0-255, which the byte arguments ensure.
                        top = ((cs << 1) - 255) * SoftLightArrayTwo[cb] + 128;
                        top += top >> 8;
                        return cb + (top >> 8);
                    }

                case BlendModeEnum.Difference:
                    // Absolute difference of the two channels.
                    if ((top = cb - cs) <= 0)
                        return -top;
                    else
                        return top;

                case BlendModeEnum.Exclusion:
                    top = (255 - cb) * cs + cb * (255 - cs);
                    top += 128;
                    top += top >> 8;
                    return top >> 8;

                case BlendModeEnum.ColorDodge:
                    // A backdrop of 0 always stays 0; otherwise once cb reaches 255 - cs the
                    // result is white. The +invert with 2*invert rounds cb*255/invert.
                    invert = 255 - cs;
                    if (cb == 0)
                        return 0;
                    else if (cb >= invert)
                        return 255;
                    else
                        return (510 * cb + invert) / (invert << 1);

                case BlendModeEnum.ColorBurn:
                    b = 255 - cb;
                    // A white backdrop stays white, and cs at or below 255 - cb gives black, which
                    // also stops cs from reaching the division as 0.
                    if (b == 0) return 255;
                    else if (b >= cs) return 0;
                    else return 255 - (510 * b + cs) / (cs << 1);

                // Any mode not listed here gives a channel value of 0.
                default: return 0;
            }
        }

        /// <summary>
        /// The full computed output of the color when we change one pixel that is Color and the LUMINOSITY of another
        /// </summary>
        /// <param name="cs">Top color, this is the new color being drawn on top</param>
        /// <param name="cb">The Bottom color the pixel currently equals</param>
        /// <returns>Full computed color</returns>
        public static int BlendLuminosity(int cb, int cs)
        {
            int cbr = (byte)cb;
            int cbg = (byte)(cb >>= 8);
            int cbb = (byte)(cb >>= 8);

            int csr = (byte)cs;
            int csg = (byte)(cs >>= 8);
            int csb = (byte)(cs >>= 8);

            // d is the luminosity gap between cs and cb with the same 77/151/28 weights; adding it
            // to each channel of cb moves cb to the luminosity of cs.
            int d = ((csb - cbb) * 77 + (csg - cbg) * 151 + (csr - cbr) * 28 + 128 >> 8);

            int red = cbr + d;
            int green = cbg + d;
            int blue = cbb + d;

            // A channel below 0 or above 255 sets bit 8 in this range (-255 to 510), which marks
            // that the color has to be clipped.
            if (((red | green | blue) & 0x100) != 0) // Determine if factors are greater than 255 and/or less than 0.
            {
                int blue2;
                int lum = ((csb) * 77 + (csg) * 151 + (csr) * 28 + 128 >> 8);
                int factor;

                if (d > 0)
                {
                    int red4 = red > green ? red : green;
                    red4 = blue > red4 ? blue : red4;

                    // When a channel goes over 255, the channels are pulled toward lum in 16.16
                    // fixed point so that the largest becomes 255.
                    factor = ((255 << 16) - (lum << 16)) / (red4 - lum);
                }
                else
                {
                    blue2 = red < green ? red : green;
                    blue2 = blue < blue2 ? blue : blue2;

                    // When a channel goes under 0, they are scaled so that the smallest becomes 0.
                    factor = (lum << 16) / (lum - blue2);
                }

                red = lum + ((((red - lum) * factor) + 32768) >> 16);
                green = lum + ((((green - lum) * factor) + 32768) >> 16);
                blue = lum + ((((blue - lum) * factor) + 32768) >> 16);
            }
            // The result is always opaque; callers put alpha back by compositing.
            return unchecked((int)0xff000000) | blue << 16 | green << 8 | red;
        }

        /// <summary>
        /// Because this uses all three RGB values as one number, this function is a string of if statements.  Vector with bit arithmetic
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="cb"></param>
        /// <returns></returns>
        public static int BlendSaturation(int cb, int cs)
        {
            int cbr = cb & 0xff;
            int cbg = (cb >> 8) & 0xff;
            int cbb = (cb >> 16) & 0xff;

            int csr = cs & 0xff;
            int csg = (cs >> 8) & 0xff;
            int csb = (cs >> 16) & 0xff;

            // derive b's minimum and maximum channel values
            int cbmi = cbb < cbg ? cbb : cbg; cbmi = cbmi < cbr ? cbmi : cbr;
            int cbma = cbb > cbg ? cbb : cbg; cbma = cbma > cbr ? cbma : cbr;

            // A gray backdrop has no saturation to scale, and this also keeps the division below
            // from getting a zero divisor. The green channel is copied into all three bytes.
            if (cbmi == cbma)
                return unchecked((int)0xff000000) | (cbg << 16) | (cbg << 8) | cbg;

            // derive s's minimum and maximum channel values
            int csmi = csb < csg ? csb : csg; csmi = csmi < csr ? csmi : csr;
            int csma = csb > csg ? csb : csg; csma = csma > csr ? csma : csr;

            int lb;
            // Ratio of the saturation of cs to that of cb in 16.16 fixed point. Example: ranges
            // 100 and 50 give 131072, which is 2.0.
            int scale = (csma - csmi << 16) / (cbma - cbmi);
            // compute dest.lum, the lum of the resulting colour
            lb = cbb * 77 + cbg * 151 + cbr * 28 + 128 >> 8;

            // convert from dest.lum to CR (CR becomes CG and CB)
            csr = lb + (((cbb - lb) * scale) + 32768 >> 16);
            csg = lb + (((cbg - lb) * scale) + 32768 >> 16);
            csb = lb + (((cbr - lb) * scale) + 32768 >> 16);

            // constrain resultant channel values
            if (((csr | csg | csb) & 256) > 0)
            {
                int factorunder, factorover;
                int clummin = csr < csg ? csr : csg; clummin = clummin < csb ? clummin : csb;
                int clummax = csr > csg ? csr : csg; clummax = clummax > csb ? clummax : csb;

                // A limit of 65536 (1.0) leaves that side unchanged; the smaller factor wins so
                // that both ends fit in 0-255.
                if (clummin < 0) factorunder = (lb << 16) / (lb - clummin); else factorunder = (65536);
                if (clummax > 255) factorover = ((255 << 16) - (lb << 16)) / (clummax - lb); else factorover = (65536);

                scale = factorunder < factorover ? factorunder : factorover;

                csr = lb + (((csr - lb) * scale) + 32768 >> 16);
                csg = lb + (((csg - lb) * scale) + 32768 >> 16);
                csb = lb + (((csb - lb) * scale) + 32768 >> 16);
            }
            // Opaque result, packed in the reverse channel order of BlendLuminosity.
            return unchecked((int)0xff000000) | csr << 16 | csg << 8 | csb;

        }
        #endregion

        /// <summary>
        /// Widens the path with the current stroke pen.
        /// </summary>
        /// <param name="pPath"></param>
        public void WidenPath(IPDFGraphicsPath pPath, bool pCloseFigure = false)
        {
            // Widens the path in place with the current pen, including any override pen.
            pPath.Widen(m_oStrokePen, pCloseFigure); // the flag tells Widen whether the figure was closed (PDFPath passes it)
        }

        #endregion TRANSPARENCY BLEND MODES

        
        #region OVERRIDES

        internal void OverrideStrokePen(IPDFPen pOverridePen)
        {
            // Only the first override keeps the original, so overrides in a row do not lose the
            // real pen.
            if (m_oStrokePenCachedForOverride == null)
            {
                m_oStrokePenCachedForOverride = m_oStrokePen;
            }
            m_oStrokePen = pOverridePen;
        }

        internal void OverrideStrokePenReset()
        {
            // Puts the pen back but keeps the cached reference, so a later override leaves the
            // original in the cache as it is.
            if (m_oStrokePenCachedForOverride != null)
                m_oStrokePen = m_oStrokePenCachedForOverride;
        }

        internal void OverrideFillBrush(IPDFBrush pOverrideBrush)
        {
            if (m_oFillBrushCachedForOverride == null)
            {
                m_oFillBrushCachedForOverride = m_oFillBrush;
            }
            m_oFillBrush = pOverrideBrush;
        }

        internal void OverrideFillBrushReset()
        {
            if (m_oFillBrushCachedForOverride != null)
                m_oFillBrush = m_oFillBrushCachedForOverride;
        }

        internal void UpdateColorOverride(Document pDocument)
        {
            // The check happens once: after the first call with an override map, later calls do
            // nothing, even for other colors.
            if (pDocument != null && pDocument.ColorOverride != null && !m_bDoneOverride)
            {
                m_bDoneOverride = true;
                BBColor overrideColor;
                // Colors are looked up by exact Color value, alpha included. Colors set through
                // the setters also reach the cached pen and brush.
                if (pDocument.ColorOverride.TryGetValue(StrokeColor, out overrideColor))
                {
                    StrokeColor = overrideColor;
                }

                if (pDocument.ColorOverride.TryGetValue(FillColor, out overrideColor))
                {
                    FillColor = overrideColor;
                }
            }
        }


        #endregion
    }
}
