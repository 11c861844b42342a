using System;
using System.IO;
using System.Threading;

using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin.DX;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Types.Core.Enums;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    /// <summary>
    /// Direct2D-backed implementation of APDFGraphics. Every draw call goes straight to
    /// DeviceContext2D, so calls must fall between BeginDraw and EndDraw. Operations with no
    /// Direct2D path report through IPDFNotImplemented and return without drawing.
    /// </summary>
    public class PDFGraphicsDX : APDFGraphics
    {
        #region constant
        private BitmapInterpolationMode interpolationMode = BitmapInterpolationMode.NearestNeighbor;
        #endregion

        #region private variable
        /// <summary>
        /// Factor applied to font sizes in ConvertFont. The constructor always overwrites it with
        /// the base scale passed in, so this initial value is replaced before any text is drawn.
        /// </summary>
        private float mFontPointToDoc = (72.0f / 54.0f);
        /// <summary>
        /// Created lazily by the first clip assignment or intersection and then reused through
        /// Update. It stays null until one of those runs, which is why every use first checks for
        /// null.
        /// </summary>
        private Mirilix.Windows.PDF.PDFGraphicsWin.DX.ClipDX clip = null;
        #endregion

        public SharpDX.Direct2D1.DeviceContext DeviceContext2D { get; private set; }

        public SharpDX.Direct2D1.Factory Factory2D { get { return DeviceContext2D.Factory; } }

        /// <summary>
        /// DirectWrite factory used by ConvertFont. This base class returns null, so DrawString
        /// with text formatting needs a subclass that supplies a factory.
        /// </summary>
        public virtual SharpDX.DirectWrite.Factory FactoryDWrite { get { return null; } }

        #region Constructors

        /// <summary>
        /// pWidth and pHeight set the background rectangle that whole-page image draws use as their
        /// target. pBaseScale becomes the font size multiplier. The device context is kept and
        /// disposed by this object.
        /// </summary>
        protected PDFGraphicsDX(SharpDX.Direct2D1.DeviceContext pDeviceContext, APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
            : base(PDFGraphicsFactoryGDI.Instance, pPDFGraphicsType)
        {
            mFontPointToDoc = pBaseScale;

            this.m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);

            this.DeviceContext2D = pDeviceContext;
            // Per-primitive antialiasing is set here, and the SmoothingMode setter keeps it for
            // both values.
            this.DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
            this.DeviceContext2D.TextAntialiasMode = TextAntialiasMode.Cleartype;

            this.interpolationMode = BitmapInterpolationMode.NearestNeighbor;

            // Runs after DeviceContext2D is assigned so that the graphics state it builds can
            // refer to the context.
            this.SetupGraphicsState();
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public override void Dispose(bool pDisposeBackgroundImage)
        {
            // The base class disposes first. The device context is then released and set to null,
            // so a second Dispose does not dispose it twice.
            base.Dispose(pDisposeBackgroundImage);

            if (this.DeviceContext2D != null)
                this.DeviceContext2D.Dispose();
            this.DeviceContext2D = null;
        }
        #endregion

        /// <summary>
        /// Only the background rectangle changes. Resizing the target surface itself is left to the
        /// caller.
        /// </summary>
        public virtual void Resize(int pWidth, int pHeight)
        {
            this.m_oBackgroundRect = new BBRectangle(0, 0, pWidth, pHeight);
        }

        /// <summary>
        /// Starts a frame. The transform is reset to identity and the surface is filled with
        /// SteelBlue before the page draws over it. Any clip left from an earlier frame is cleared.
        /// </summary>
        public virtual void BeginDraw()
        {
            if (this.DeviceContext2D != null)
            {
                DeviceContext2D.BeginDraw();
                DeviceContext2D.Transform = SharpDX.Matrix3x2.Identity;
                DeviceContext2D.Clear((Color4)SharpDX.Color.SteelBlue);
            }
            // Clip layers from a previous frame must not carry into this one.
            if (clip != null) clip.Clear();
        }

        /// <summary>
        /// Clip layers are cleared before EndDraw so that pushed clips are closed inside the same
        /// BeginDraw/EndDraw pair.
        /// </summary>
        public virtual void EndDraw()
        {
            if (clip != null) clip.Clear();
            if (this.DeviceContext2D != null)
            {
                // Asks the device to release cached resources not used within the given number of
                // milliseconds, which bounds cache growth between frames.
                this.DeviceContext2D.Device.ClearResources(5000);
                this.DeviceContext2D.EndDraw();
            }
        }

        ///<summary>
        /// Return the Background to the Memory DC
        ///</summary>
        public virtual IRenderSurface GetBackgroundBuffer()
        {
            // This surface has no readable background buffer, so callers always get null.
            return null;
        }

        ///<summary>
        /// The surface drawn to is a Direct2D target, not a render surface, so this is null.
        ///</summary>
        public override IRenderSurface GetRenderSurface()
        {
            return null;
        }

        ///<summary>
        /// Bounds of the current clip path, or the render bounds when no clip is set
        ///</summary>
        public override BBRectangleF ClipBounds
        {
            get { return this.ClipPath != null ? this.GetBounds(this.ClipPath) : m_oRenderBounds; }
        }

        ///<summary>
        /// Direct2D draws strokes of any width, so lines and rectangles have no minimum width.
        ///</summary>
        public override float MinimumLineWidth
        {
            get { return 0f; }
        }

        public override float MinimumRectangleWidth
        {
            get { return 0f; }
        }

        #region public methods
        ///<summary>
        /// Create a Brush
        ///</summary>
        ///<param name="pColor">Context Color to use</param>
        public override IPDFBrush CreateBrush(BBColor pColor)
        {
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        ///<summary>
        /// Create a Brush
        ///</summary>
        ///<param name="pColor">Context Color to use</param>
        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        ///<summary>
        /// Create a LinearGradientBrush
        ///</summary>
        ///<param name="pPoint1">Start Point</param>
        ///<param name="pPoint2">End Point</param>
        ///<param name="pColor1">Start Color</param>
        ///<param name="pColor2">End Yolor</param>
        public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
        {
            // The gradient points and end color are ignored. The brush is a solid fill in pColor1.
            return new PDFBrushDX(DeviceContext2D, pColor1);
        }

        public override IPDFBrush CreateBrush(IRenderSurface pTileBMP, float pXScale, float pYScale)
        {
            // Tiled brushes cannot be created here. Callers get null and must handle that.
            IPDFNotImplemented();
            return null;
        }

        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
        {
            // The path, surround colors and focus scales are ignored. The brush is a solid fill in
            // pColor.
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        ///<summary>
        /// Create a Pen
        ///</summary>
        ///<param name="pColor">Color</param>

        public override IPDFPen CreatePen(BBColor pColor)
        {
            // Pens made without a width default to one unit wide in the current transform.
            return new PDFPenDX(DeviceContext2D, pColor, 1f);
        }

        ///<summary>
        /// Create a Pen
        ///</summary>
        ///<param name="pColor">Color</param>
        ///<param name="pWidth">Width</param>

        public override IPDFPen CreatePen(BBColor pColor, float pWidth)
        {
            return new PDFPenDX(DeviceContext2D, pColor, pWidth);
        }

        ///<summary>
        /// Create a Pen
        ///</summary>
        ///<param name="pColor">Color</param>
        public override IPDFPen CreatePen(PDFColors pColor)
        {
            return new PDFPenDX(DeviceContext2D, pColor);
        }

        ///<summary>
        /// Create a Grapics Path
        ///</summary>
        public override IPDFGraphicsPath CreateGraphicsPath() 
        {
            return new PDFGraphicsPathDX(Factory2D);
        }

        ///<summary>
        /// Create a Grapics Path
        ///</summary>
        ///<param name="pRect">Rectangle</param>
        public override IPDFGraphicsPath CreateGraphicsPath(BBRectangleF pRect)
        {
            return new PDFGraphicsPathDX(Factory2D, pRect);
        }

        /// <summary>
        /// Create Graphics Path from Points and Types
        /// </summary>
        /// <param name="pPoints"></param>
        /// <param name="pTypes"></param> 
        public override IPDFGraphicsPath CreateGraphicsPath(BBPointF[] pPoints, byte[] pTypes)
        {
            return new PDFGraphicsPathDX(Factory2D, pPoints, pTypes);
        }

        /// <summary>
        /// Draw a rounded rectange. 
        /// </summary>
        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathDX(Factory2D, pRect, pRadius);
        }

        public override IPDFGraphicsPath CreateGraphicsPathEndPoint(BBPointF pStartPoint, BBPointF pEndPoint, LineEndEnum pLineEnd, float pScale)
        {
            return new PDFGraphicsPathDX(Factory2D, pStartPoint, pEndPoint, pLineEnd, pScale);
        }

        ///<summary>
        /// Create a Graphics Path for Clip
        ///</summary>
        public IPDFClipPath CreateClipPath()
        {
            // Clip paths take this graphics object so they can reach its factory and transform.
            return new PDFClipPathDX(this);
        }

        ///<summary>
        /// Create a Graphics Path for Clip
        ///</summary>
        ///<param name="pRect">Rectangle</param>
        public IPDFClipPath CreateClipPath(BBRectangleF pRect)
        {
            return new PDFClipPathDX(this, pRect);
        }

        /// <summary>
        /// Create a Graphics Path for Clip
        /// </summary>
        /// <param name="pPath">Path to use for clip</param>
        public IPDFClipPath CreateClipPath(IPDFGraphicsPath pPath)
        {
            return new PDFClipPathDX(this, pPath);
        }

        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateDX(this);
        }

        /// <summary>
        /// Create a Font 
        /// </summary>
        /// <param name="pFontFamilyName">Font Family Name</param>
        /// <param name="pFontSize">Font Size</param>
        public IBBFont CreateFont(string pFontFamilyName, float pFontSize)
        {
            // Fonts cannot be created here. Callers get null and must handle that.
            IPDFNotImplemented();
            return null;
        }

        ///<summary>
        /// Return the Bound of the Clip Path
        ///</summary>
        ///<param name="pClipPath">Clip Path</param>
        public BBRectangleF GetBounds(IPDFClipPath pClipPath)
        {
            // Clip paths of any other type have no bounds this class can read, so they yield
            // BBRectangleF.Empty.
            if (pClipPath is PDFClipPathDX)
                return (pClipPath as PDFClipPathDX).GetBounds();
            return BBRectangleF.Empty;
        }

        ///<summary>
        /// Return the DPI of the current graphics
        ///</summary>
        public override float DPI
        {
            // Uses the horizontal DPI only. The vertical DPI is assumed equal.
            get { return this.DeviceContext2D.DotsPerInch.Width; }
        }

        public override object RawGraphics
        {
            get
            {
                // No GDI-style graphics object exists for a Direct2D context, so this returns
                // null.
                IPDFNotImplemented();
                return default(object);
            }
        }

        /// <summary>
        /// Get an HDC
        /// </summary>
        public virtual IntPtr GetHdc()
        {
            // Direct2D provides no HDC here, so callers get IntPtr.Zero and must not release or
            // draw to it.
            IPDFNotImplemented();
            return IntPtr.Zero;
        }

        /// <summary>
        /// Release an HDC
        /// </summary>
        public void ReleaseHdc(IntPtr pHdc)
        {
            IPDFNotImplemented();
            return;
        }

        /// <summary>
        /// Mode for pixel offset.
        /// </summary>
        public override PDFPixelOffsetMode PixelOffsetMode
        {
            // Pixel offset has no Direct2D counterpart. Reads always return None and writes are
            // ignored.
            get
            {
                return PDFPixelOffsetMode.None;
            }
            set { }
        }

        /// <summary>
        /// Mode for drawing smoothing.
        /// </summary>
        public override PDFSmoothingMode SmoothingMode
        {
            // Both setter branches set PerPrimitive, so this getter reports AntiAlias after either
            // assignment.
            get {
                if (this.DeviceContext2D.AntialiasMode == AntialiasMode.PerPrimitive)
                    return PDFSmoothingMode.AntiAlias;
                return PDFSmoothingMode.None;
            }
            set
            {
                switch (value)
                {
                    case PDFSmoothingMode.None:
                    #region None
                         // Both cases set the same mode, so the mode set in the constructor stays
                         // in effect.
                         this.DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
                    #endregion
                    break;

                    case PDFSmoothingMode.AntiAlias:
                    default:
                    #region AntiAlias
                        this.DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
                    #endregion
                    break;
                }
            }
        }

        /// <summary>
        /// Mode for image interpolation.
        /// </summary>
        public override PDFInterpolationMode InterpolationMode
        {
            // Only Linear and NearestNeighbor are ever stored, so the getter can report just these
            // two modes.
            get {
                switch (this.interpolationMode)
                {
                    case BitmapInterpolationMode.Linear:
                        return PDFInterpolationMode.Bilinear;
                    case BitmapInterpolationMode.NearestNeighbor:
                    default:
                        return PDFInterpolationMode.NearestNeighbor;
                }
            }
            set 
            {
                // Only the smooth modes change the stored value. Any other value leaves the
                // previous mode in place, so setting NearestNeighbor after Bilinear does not
                // switch back.
                switch (value)
                {
                    case PDFInterpolationMode.Bilinear:
                    case PDFInterpolationMode.HighQualityBicubic:
                    #region High

                        this.interpolationMode = BitmapInterpolationMode.Linear;

                    #endregion
                    break;
                }
            }
        }
        #endregion
        #region Blend Mode
        /// <summary>
        /// Blend modes are not supported on this surface.
        /// </summary>
        public override void EnableBlendMode()
        {
            IPDFNotImplemented();
        }
        /// <summary>
        /// Initializes the Clip 
        /// </summary>
        public override void InitializeClip(BBRectangleF pClipRect)
        {
            // The transform is captured into the state before the clip is built, so the clip
            // rectangle is read in the current coordinate space.
            m_oCurrentGraphicsState.SetClipCM(this);
            m_oRenderBounds = pClipRect;
            // m_oRenderBounds keeps the unclipped rectangle. The clip layer gets a new path built
            // from it.
            var p = CreateClipPath(pClipRect) as PDFClipPathDX;
            if (clip != null) clip.Update(p);
            else clip = new Mirilix.Windows.PDF.PDFGraphicsWin.DX.ClipDX(this, p);
            ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath = p;
        }

        /// <summary>
        /// No clip path is created. The render bounds become infinite and only the transform is
        /// captured.
        /// </summary>
        public override void InitializeClip()
        {
            m_oRenderBounds = BBRectangleF.Infinant;
            this.m_oCurrentGraphicsState.SetClipCM(this);
        }

        /// <summary>
        /// Sets the Clip Path to the Clip Path
        /// </summary>
        public IPDFClipPath ClipPath
        {
            get { return ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath; }
            // A value that is not a PDFClipPathDX becomes null, and that null is passed to the
            // clip layer and stored in the state.
            set
            {
                var p = (value as PDFClipPathDX);
                if (clip != null) clip.Update(p);
                else clip = new Mirilix.Windows.PDF.PDFGraphicsWin.DX.ClipDX(this, p);
                ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath = p;
            }
        }

        /// <summary>
        /// Intersects the Clip with Rectangle
        /// </summary>
        /// <param name="pRect">Rectangle</param>
        public override void IntersectClip(BBRectangleF pRect)
        {
            // The existing state path is changed in place when it is present. Any other graphics
            // state that holds the same object sees the narrower clip too.
            var p = ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath as PDFClipPathDX;
            // The first intersection, with no current clip, starts a new clip from the rectangle
            // alone.
            if (p != null) p.Intersect(pRect);
            else p = new PDFClipPathDX(this, pRect);
            if (clip != null) clip.Update(p);
            else clip = new Mirilix.Windows.PDF.PDFGraphicsWin.DX.ClipDX(this, p);
            ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath = p;
        }

        /// <summary>
        /// Intersects the Clip with Path
        /// </summary>
        /// <param name="pPDFGraphicsPath">path</param>
        public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
        {
            // Same in-place rule as the rectangle overload. The state's own clip path object is
            // narrowed.
            var p = ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath as PDFClipPathDX;
            if (p != null) p.Intersect(pPDFGraphicsPath);
            else p = new PDFClipPathDX(this, pPDFGraphicsPath);
            if (clip != null) clip.Update(p);
            else clip = new Mirilix.Windows.PDF.PDFGraphicsWin.DX.ClipDX(this, p);
            ((PDFGraphicsStateDX)m_oCurrentGraphicsState).ClipPath = p;
        }

        /// <summary>
        /// Resest the Clip
        /// </summary>
        public override void ResetClip()
        {
            // Only the active Direct2D clip is removed. The state's ClipPath still holds the last
            // path.
            if (clip != null) clip.Clear();
        }

        /// <summary>
        /// Clip to the current clip. The clip passed is in transformed space.
        /// </summary>
        /// <param name="clip">Clip to use.</param>
        /// <returns>New clip in document space.</returns>
        public override BBRectangleF ReClip(BBRectangleF clip)
        {
            // The four corners of the clip. Transforming all four keeps rotated or skewed
            // transforms correct, where two corners would lose the true extent.
            BBPointF[] transformedPoints = 
            {
                new BBPointF(clip.X, clip.Y),
                new BBPointF(clip.X + clip.Width, clip.Y),
                new BBPointF(clip.X, clip.Y + clip.Height),
                new BBPointF(clip.X + clip.Width, clip.Y + clip.Height)
            };

            // BBMatrix is assumed to be a value copy here, so Invert below does not change the
            // device transform.
            BBMatrix transform = this.Transform;

            // The forward transform gives the axis-aligned device-space box. The inverse below
            // brings that box back into the untransformed space. For a 90° rotation, the clip
            // (0,0,10,20) maps through the rotation and back to a box 10 wide and 20 tall.
            GraphicUtil.TransformPoints(transform, transformedPoints);
            BBRectangleF newClip = GraphicUtil.FindBoundingBoxPoints(transformedPoints);

            transform.Invert();
            BBRectangleF newClip2 = DradeZa.PDFTypes.Extended.PDFRectangle.TransformRectangle(transform, newClip);

            return newClip2;
        }
        #endregion
        #region Transformation
        /// <summary>
        /// Gets or Sets the Transformation Matrix of the CCS
        /// </summary>
        public override BBMatrix Transform
        {
            get
            {
                // Direct2D's 3x2 matrix is read as six floats in the order BBMatrix expects (m11,
                // m12, m21, m22, dx, dy).
                var mf = (this.DeviceContext2D as RenderTarget).Transform.ToArray();
                return new BBMatrix(mf);
            }
            set
            {
                // The device transform and the state's CM3x2 are assigned together so that a saved
                // and restored state reproduces the device transform.
                Matrix3x2 mf = new Matrix3x2(value.Elements);
                (this.DeviceContext2D as RenderTarget).Transform = (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = mf;
            }
        }
        /// <summary>
        /// Direct SharpDX access to the same transform. The setter keeps the state's CM3x2 in step,
        /// the same way Transform does.
        /// </summary>
        public Matrix3x2 Transform3x2
        {
            get
            {
                return (this.DeviceContext2D as RenderTarget).Transform;
            }
            set
            {
                (this.DeviceContext2D as RenderTarget).Transform = (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = value;
            }
        }
        public override float[] TransformElements
        {
            get
            {
                return (this.DeviceContext2D as RenderTarget).Transform.ToArray();
            }
        }
        /// <summary>
        /// The new matrix goes on the left, so the scale applies in the current local space before
        /// the existing transform. This matches GDI+ Prepend order.
        /// </summary>
        public override void ScaleTransform(float sx, float sy)
        {
            (this.DeviceContext2D as RenderTarget).Transform = new Matrix3x2(sx, 0, 0, sy, 0, 0) * (this.DeviceContext2D as RenderTarget).Transform;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = (this.DeviceContext2D as RenderTarget).Transform;
        }

        public override void RotateTransform(float angle)
        {
            // Exact multiples of 90 use literal matrices, so sin and cos rounding cannot leave
            // small non-zero terms. Those terms would blur axis-aligned content.
            if (angle == 0.0f) return;
            if (angle == 90.0f)
                (this.DeviceContext2D as RenderTarget).Transform = new Matrix3x2(0f, 1f, -1f, 0f, 0f, 0f) * (this.DeviceContext2D as RenderTarget).Transform;
            else if (angle == 180.0f)
                (this.DeviceContext2D as RenderTarget).Transform = new Matrix3x2(-1f, 0f, 0f, -1f, 0f, 0f) * (this.DeviceContext2D as RenderTarget).Transform;
            else if (angle == 270.0f)
                (this.DeviceContext2D as RenderTarget).Transform = new Matrix3x2(0f, -1f, 1f, 0f, 0f, 0f) * (this.DeviceContext2D as RenderTarget).Transform;
            else 
                (this.DeviceContext2D as RenderTarget).Transform = Matrix3x2.Rotation(BBMath.DegreesToRadians(angle)) * (this.DeviceContext2D as RenderTarget).Transform;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = (this.DeviceContext2D as RenderTarget).Transform;
        }

        /// <summary>
        /// Prepended, so dx and dy are in local units. Under a scale of 2 a translate of 5 moves 10
        /// device pixels.
        /// </summary>
        public override void TranslateTransform(float dx, float dy)
        {
            (this.DeviceContext2D as RenderTarget).Transform = new Matrix3x2(1f, 0, 0f, 1f, dx, dy) * (this.DeviceContext2D as RenderTarget).Transform;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = (this.DeviceContext2D as RenderTarget).Transform;
        }

        /// <summary>
        /// Multiply a matrix with the Graphics Transformation Matrix
        /// </summary>
        /// <param name="pMatrix">BBMatrix to multiply.</param>
        public override void MultiplyTransform(BBMatrix pMatrix)
        {
            
            // Prepending composes pMatrix inside the current space, which is the order PDF
            // concatenation needs.
            Matrix3x2 mf = new Matrix3x2( pMatrix.Elements);            
            (this.DeviceContext2D as RenderTarget).Transform = mf * (this.DeviceContext2D as RenderTarget).Transform;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = (this.DeviceContext2D as RenderTarget).Transform;

        }

        /// <summary>
        /// Reset the Transformation Matrix to identity
        /// </summary>
        public override void ResetTransform()
        {
            (this.DeviceContext2D as RenderTarget).Transform = Matrix3x2.Identity;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = Matrix3x2.Identity;
        }

        /// <summary>
        /// Sets the Document space transformation matrix for this graphics.
        /// </summary>
        /// <param name="pMatrix">PDF transformation matrix to use.</param>
        public override void PDFMultiplyTransform(BBMatrix pMatrix)
        {
            // In PDF space, the matrix is:
            // {  a, b, 0 }
            // {  c, d, 0 }
            // {  e, f, 1 }

            Matrix3x2 mf = new Matrix3x2(pMatrix.Elements);
            (this.DeviceContext2D as RenderTarget).Transform = mf * (this.DeviceContext2D as RenderTarget).Transform;
            (m_oCurrentGraphicsState as PDFGraphicsStateDX).CM3x2 = (this.DeviceContext2D as RenderTarget).Transform;
        }
        #endregion
        #region Draw Stroke
        /// <summary>
        /// Draws a Line with the stroke color using Points
        /// </summary>
        /// <param name="p1">Start Point</param>
        /// <param name="p2">End Point</param>
        public override void DrawLine(BBPoint p1, BBPoint p2)
        {
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(p1.X, p1.Y), new SharpDX.Vector2(p2.X, p2.Y));
        }
        /// <summary>
        /// Draws a Line with the pen Color using Points
        /// </summary>
        /// <param name="pen">Pen to use.</param>
        /// <param name="p1">Start Point</param>
        /// <param name="p2">End Point</param>
        public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
        {
            (pen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(p1.X, p1.Y), new SharpDX.Vector2(p2.X, p2.Y));
        }

        ///<summary>
        /// Draws a Line with the stroke color Using PointFs
        ///</summary>
        ///<param name="p1">PointF Start Point</param>
        ///<param name="p2">PointF End Point</param>
        public override void DrawLine(BBPointF p1, BBPointF p2)
        {
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(p1.X, p1.Y), new SharpDX.Vector2(p2.X, p2.Y));
        }
        ///<summary>
        /// Draws a Line with the pen Color using PointFs
        ///</summary>
        ///<param name="pen">Pen</param>
        ///<param name="p1">PointF Start Point</param>
        ///<param name="p2">PointF End Point</param>
        public override void DrawLine(IPDFPen pen,BBPointF p1, BBPointF p2)
        {
            (pen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(p1.X, p1.Y), new SharpDX.Vector2(p2.X, p2.Y));
        }

        /// <summary>
        /// Draws a Line with the stroke color Using Floats
        /// </summary>
        /// <param name="x1">Start x coordinate.</param>
        /// <param name="y1">Start y coordinate.</param>
        /// <param name="x2">End x coordinate.</param>
        /// <param name="y2">End y coordinate.</param>
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(x1, y1), new SharpDX.Vector2(x2, y2));
        }
        ///<summary>
        /// Draws a Line with the pen Color using Floats
        ///</summary>
        ///<param name="pen">Pen to use.</param>
        ///<param name="x1">Start x coordinate.</param>
        ///<param name="y1">Start y coordinate.</param>
        ///<param name="x2">End x coordinate.</param>
        ///<param name="y2">End y coordinate.</param>
        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            (pen as PDFPenDX).Draw(DeviceContext2D, new SharpDX.Vector2(x1, y1), new SharpDX.Vector2( x2, y2));
        }

        /// <summary>
        /// Draw Rectangle with Stroke Color Using Floats
        /// </summary>
        public override void DrawRectangle(float x, float y, float width, float height)
        {
            // SharpDX RectangleF takes x, y, width and height, the same as the BB rectangle types.
            var rect = new RectangleF(x, y, width, height);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, rect);
        }
        /// <summary>
        /// Draw Rectangle with Pen Color Using Floats
        /// </summary>
        public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
        {
            var rect = new RectangleF(x, y, width, height);
            (p as PDFPenDX).Draw(DeviceContext2D, rect);
        }

        /// <summary>
        /// Draw Rectangle with Stroke Color Using BBRectangle
        /// </summary>
        public override void DrawRectangle(BBRectangle pRect)
        {
            var rect = new RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, rect);
        }
        /// <summary>
        /// Draw Rectangle with Pen Color Using BBRectangle
        /// </summary>
        public override void DrawRectangle(IPDFPen p, BBRectangle pRect)
        {
            var rect = new RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            (p as PDFPenDX).Draw(DeviceContext2D, rect);
        }

        /// <summary>
        /// Draw Rectangle with Stroke Color Using BBRectangleFs
        /// </summary>
        public override void DrawRectangle(BBRectangleF pRect)
        {
            var rect = new RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, rect);
        }
        /// <summary>
        /// Draw Rectangle with Pen Color Using BBRectangleFs
        /// </summary>
        public override void DrawRectangle(IPDFPen p, BBRectangleF pRect)
        {
            var rect = new RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            (p as PDFPenDX).Draw(DeviceContext2D, rect);
        }

        /// <summary>
        /// Draw Text with the brush at the x and y using the font.
        /// </summary>
        /// <param name="text">Text to draw</param>
        /// <param name="font">Font to use</param>
        /// <param name="brush">Brush to use</param>
        /// <param name="x">X coordinate of text.</param>
        /// <param name="y">Y coordinate of text.</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
        {
            IPDFNotImplemented();
        }
        /// <summary>
        /// Draw Text in the rectangle with with the brush and the font.
        /// </summary>
        /// <param name="text">Text to draw.</param>
        /// <param name="font">Font to use.</param>
        /// <param name="brush">Brush to use.</param>
        /// <param name="rect">Rectangle to draw to.</param>
        /// <param name="pTextAlignmentCenter">Flag indicating if the center of the text should be drawn at the center of the rectangle.</param>
        /// <param name="pLineAlignmentCenter">Flag indicating if the center of the text's baseline should be drawn at the center of the rectangle.</param>
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
        {
            IPDFNotImplemented();
        }
        /// <summary>
        /// Convert a font to a DirectWrite text format.
        /// </summary>
        /// <param name="fontData">Font to convert.</param>
        private SharpDX.DirectWrite.TextFormat ConvertFont(IBBFont fontData)
        {
           
            // Only Bold and Italic carry over from the GDI font. Stretch is always Normal.
            var weight = fontData.Bold ? SharpDX.DirectWrite.FontWeight.Bold : SharpDX.DirectWrite.FontWeight.Normal;
            var style = fontData.Italic ? SharpDX.DirectWrite.FontStyle.Italic : SharpDX.DirectWrite.FontStyle.Normal;
            var stretch = SharpDX.DirectWrite.FontStretch.Normal;

            // The GDI font size is scaled by mFontPointToDoc. With the default 72/54, a 12-point
            // font becomes 16 units.
            var result = new SharpDX.DirectWrite.TextFormat(FactoryDWrite, fontData.Name, weight, style, stretch, fontData.Size * mFontPointToDoc);
            return result;

        }
        public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
        {
            // The font must be a BBFontGDI. The format flags and brush type are not checked. The
            // TextFormat is created and disposed on every call.
            SharpDX.DirectWrite.TextFormat format = ConvertFont(font);
            var pRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            DeviceContext2D.DrawText(text, format, pRect, (brush as PDFBrushDX).Brush);
            // Disposed right after drawing because each call creates a new TextFormat.
            format.Dispose();
        }

        /// <summary>
        /// Draw a bezier with the stroke color given the two points and two control points.
        /// </summary>
        /// <param name="x1">X coordinate of the first point.</param>
        /// <param name="y1">Y coordinate of the first point.</param>
        /// <param name="cx1">X coordinate of the first control point.</param>
        /// <param name="cy1">Y coordinate of the first control point.</param>
        /// <param name="cx2">X coordinate of the second control point.</param>
        /// <param name="cy2">Y coordinate of the second control point.</param>
        /// <param name="x2">X coordinate of the second point.</param>
        /// <param name="y2">Y coordinate of the second point.</param>
        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            // A temporary path holds the single curve and is disposed after stroking.
            var gp = CreateGraphicsPath() as PDFGraphicsPathDX;
            gp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, gp);
            gp.Dispose();
        }

        /// <summary>
        /// Draw a bezier with the pen color given the two points and two control points.
        /// </summary>
        /// <param name="pen">Pen to use.</param>
        /// <param name="x1">X coordinate of the first point.</param>
        /// <param name="y1">Y coordinate of the first point.</param>
        /// <param name="cx1">X coordinate of the first control point.</param>
        /// <param name="cy1">Y coordinate of the first control point.</param>
        /// <param name="cx2">X coordinate of the second control point.</param>
        /// <param name="cy2">Y coordinate of the second control point.</param>
        /// <param name="x2">X coordinate of the second point.</param>
        /// <param name="y2">Y coordinate of the second point.</param>
        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            var gp = CreateGraphicsPath() as PDFGraphicsPathDX;
            gp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            (pen as PDFPenDX).Draw(DeviceContext2D, gp);
            gp.Dispose();
        }

        /// <summary>
        /// Draw an Elipse with the stroke color within the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle</param>
        public override void DrawEllipse(BBRectangle rect)
        {
            // Direct2D ellipses use a center and radii. A rectangle (10,20,30,40) gives center
            // (25,40) with radii 15 and 20.
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, ellipse);
        }

        /// <summary>
        /// Draw an Elipse with the pen color within the rectangle.
        /// </summary>
        /// <param name="pen">Pen to use.</param>
        /// <param name="rect">Rectangle</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
        {
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (pen as PDFPenDX).Draw(DeviceContext2D, ellipse);
        }

        ///<summary>
        /// Draw an Elipse with the stroke color within the rectangle.
        ///</summary>
        ///<param name="rect">Rectangle</param>
        public override void DrawEllipse(BBRectangleF rect)
        {
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, ellipse);
        }

        /// <summary>
        /// Draw an Elipse with the pen color within the rectangle.
        /// </summary>
        /// <param name="pen">Pen to use.</param>
        /// <param name="rect">Rectangle</param>
        public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
        {
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (pen as PDFPenDX).Draw(DeviceContext2D, ellipse);
        }

        /// <summary>
        /// Draw the Arc inside the rectangle.
        /// </summary>
        /// <param name="rect">Rectangle</param>
        public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // GDI-style arc in degrees inside the bounding rectangle. The temporary path is
            // disposed after stroking.
            var gp = CreateGraphicsPath() as PDFGraphicsPathDX;
            gp.AddArc(rect, pStartAngle, pSweepAngle);
            (m_oStrokePen as PDFPenDX).Draw(DeviceContext2D, gp);
            gp.Dispose();
        }
        /// <summary>
        /// Draw the Arc inside the rectangle
        /// </summary>
        /// <param name="pen">Pen to use</param>
        /// <param name="rect">Rectangle</param>
        public override void DrawArc(IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
        {
            var gp = CreateGraphicsPath() as PDFGraphicsPathDX;
            gp.AddArc(rect, pStartAngle, pSweepAngle);
            (pen as PDFPenDX).Draw(DeviceContext2D, gp);
            gp.Dispose();
        }

        /// <summary>
        /// Draw the Graphics Path
        /// </summary>
        /// <param name="gp">Graphis Path</param>
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            // DX paths draw directly. Dynamic GDI paths are converted with this factory first. Any
            // other path type is reported and not drawn.
            PDFPenDX pdfPen = m_oStrokePen as PDFPenDX;
            if (gp is PDFGraphicsPathDX)
            {
                pdfPen.Draw(DeviceContext2D, gp as PDFGraphicsPathDX);
                return;
            }
            else if (gp is PDFGraphicsPathGDIDynamic)
            {
                // The converted path is not disposed here.
                pdfPen.Draw(DeviceContext2D, (gp as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(this.Factory2D));

                return;
            }
            else IPDFNotImplemented();
        }

        ///<summary>
        ///Draw the Graphics Path
        ///</summary>
        ///<param name="pen">Pen</param>
        ///<param name="gp">Graphis Path</param>
        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp) 
        {
            PDFPenDX pdfpen = pen as PDFPenDX;
            if (gp is PDFGraphicsPathDX)
            {
                pdfpen.Draw(DeviceContext2D, gp as PDFGraphicsPathDX);
                return;
            }
            else if (gp is PDFGraphicsPathGDIDynamic)
            {
                pdfpen.Draw(DeviceContext2D, (gp as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(this.Factory2D));
                return;
            }
            else IPDFNotImplemented();
        }

        #endregion

        #region DrawImage
        /// <summary>
        /// Draw Image using size to fit the image or None for Actual Size
        /// </summary>
        /// <param name="pPDFBitmap">Bitmap</param>
        /// <param name="pDimValue">Direction of frame to scale in or 0/None/None to scale to actual size</param>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            IPDFNotImplemented();
        }
        /// <summary>
        /// Draw the Image Actuall size
        /// </summary>
        /// <param name="pPDFBitmap">Image</param>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            // Image objects draw themselves through GDI only, so they are reported here.
            IPDFNotImplemented();
        }

        /// <summary>
        /// Draw the Image using
        /// </summary>
        /// <param name="pPDFBitmap">Image</param>
        /// <param name="pDimValue">Direction of Frame to Scale to Fit</param>
        /// <param name="pIndex">Frame to draw</param>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex, DimParams pDimParams) 
        {
            // Drawing happens only while the m_bOCFlag flag is set. Otherwise the call does
            // nothing at all.
            if (m_bOCFlag)
            {
                IPDFNotImplemented();
            }
        }
        /// <summary>
        /// Draw the Image
        /// </summary>
        /// <param name="pPDFBitmap">Image</param>
        /// <param name="pIndex">Frame to draw</param>
        public override void DrawImageIndex(IRenderableBitmap pPDFBitmap, int pIndex)
        {
            if (m_bOCFlag)
            {
                IPDFNotImplemented();
            }
        }

        ///<summary>
        /// Draw Image with specific width and length
        ///</summary>
        ///<param name="pPDFBitmap">Bitmap</param>
        ///<param name="x"> PointF x</param>
        ///<param name="y"> PointF y</param>
        ///<param name="width">Width</param>
        ///<param name="height">Height</param>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
        {
            // Only Direct2D bitmaps are drawn. Any other bitmap type is skipped without a report.
            if (pPDFBitmap is PDFBitmapDX)
            {
                SharpDX.Direct2D1.InterpolationMode mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;

                // Interpolation is chosen from the horizontal scale alone. Below 1 (downscaling)
                // uses cubic, exactly 1 or at least 2 uses nearest neighbor, and between 1 and 2
                // uses linear. Drawing 100 px into 150 gives 1.5, which is linear.
                var scale = width / pPDFBitmap.Width;
                if (scale < 1)
                    mode = SharpDX.Direct2D1.InterpolationMode.HighQualityCubic;
                else if (scale == 1)
                    mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                else if (scale < 2)
                    mode = SharpDX.Direct2D1.InterpolationMode.Linear;
                else mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;

              DeviceContext2D.DrawBitmap( (pPDFBitmap as PDFBitmapDX).Bitmap, new RectangleF(x, y, width, height), 1.0f, mode, null, null);
            }
        }

        ///<summary>
        /// Draw Image with specific width and length
        ///</summary>
        ///<param name="pPDFBitmap">Bitmap</param>
        ///<param name="pDestRect"> Destination Rectangle</param>
        ///<param name="pSourceRect">Source Rectangle</param>

        public virtual void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapDX)
            {
                SharpDX.Direct2D1.InterpolationMode mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;

                // Same scale bands as above, measured from the source width to the destination
                // width.
                var scale = pDestRect.Width / pSourceRect.Width;
                if (scale < 1)
                    mode = SharpDX.Direct2D1.InterpolationMode.HighQualityCubic;
                else if (scale == 1)
                    mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                else if (scale < 2)
                    mode = SharpDX.Direct2D1.InterpolationMode.Linear;
                else mode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;

                var destRectF = new RectangleF(pDestRect.X,pDestRect.Y,pDestRect.Width,pDestRect.Height);
                var sourceRectF = new RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);

                DeviceContext2D.DrawBitmap((pPDFBitmap as PDFBitmapDX).Bitmap, destRectF, 1.0f, mode, sourceRectF, null);
            }
        }

        ///<summary>
        /// Draw Image to the destination points
        ///</summary>
        ///<param name="pPDFBitmap">Bitmap</param>
        ///<param name="destPoints">Destination Points</param>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
        {
            // destPoints must hold at least three points: upper-left, upper-right and lower-left,
            // the same as GDI+ parallelogram drawing.
            if (pPDFBitmap is PDFBitmapDX)
            {
                var transform = Transform3x2;
                // The corners are transformed into device space so that w and h are sizes on
                // screen.
                var p0 = Matrix3x2.TransformPoint(transform, new Vector2(destPoints[0].X, destPoints[0].Y));
                var p1 = Matrix3x2.TransformPoint(transform, new Vector2(destPoints[1].X, destPoints[1].Y));
                var p3 = Matrix3x2.TransformPoint(transform, new Vector2(destPoints[2].X, destPoints[2].Y));

                var w = Vector2.Distance(p0, p1);
                var h = Vector2.Distance(p0, p3);

                // Scale uses the longer side of the bitmap. A 200×100 bitmap shown 300 px wide
                // gives 1.5.
                var scale = pPDFBitmap.Width > pPDFBitmap.Height ? w / pPDFBitmap.Width : h / pPDFBitmap.Height;
                var bitmap = (pPDFBitmap as PDFBitmapDX).Bitmap;
                try
                {
                    // Maps the bitmap's pixel rectangle onto the destination parallelogram.
                    var bbt = new BBMatrix(new BBRectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height), destPoints);
                    var t0 = bbt.Elements;
                    // remove very small numbers
                    for (var j = 0; j < 6; j++)
                    {
                        // Values under 1e-5 are zeroed so that nearly pure scale or rotation
                        // matrices stay exactly axis-aligned.
                        if (Math.Abs(t0[j]) < 0.00001)
                            t0[j] = 0;
                    }
                    Matrix3x2 mf = new Matrix3x2(t0);
                    (this.DeviceContext2D as RenderTarget).Transform = mf * (this.DeviceContext2D as RenderTarget).Transform;
                    // A scale below 1 falls through to cubic. A scale between 1 and 2 uses linear.
                    // NaN, from a zero-sized bitmap, matches no branch and nothing is drawn.
                    if (scale == 1 || scale >= 2)
                        DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.NearestNeighbor, CompositeMode.SourceOver);
                    else if (scale > 1)
                        DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.Linear, CompositeMode.SourceOver);
                    else if (scale < 1)
                        DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.HighQualityCubic, CompositeMode.SourceOver);
                }
                finally
                {
                    // The transform is restored in finally so a failing draw does not leave the
                    // image matrix on the context. The setter also rewrites the state's CM3x2.
                    this.Transform3x2 = transform;
                }
            }
        }

        ///<summary>
        /// Draw Image with specific width and length
        ///</summary>
        ///<param name="pPDFBitmap">Bitmap</param>
        ///<param name="pDrawToRect">Destination Rectangle</param>
        ///<param name="pWidenRect">Destination Rectangle</param>
        public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            // Image objects draw themselves through GDI only, so they are reported here.
            IPDFNotImplemented();
        }

        ///<summary>
        /// Draw a Direct2D bitmap mapped onto the rectangle
        ///</summary>
        ///<param name="pPDFBitmap">Bitmap</param>
        ///<param name="pDrawToRect">Destination Rectangle</param>
        ///<param name="pSnapMode">Pixel snapping (Direct2D places the bitmap as mapped)</param>
        public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            if (pPDFBitmap is PDFBitmapDX)
            {
                if (pPDFBitmap is PDFBitmapDX)
                {
                    var transform = Transform3x2;
                    // Only the rectangle size matters for the scale, so the corners are measured
                    // from the origin.
                    var p0 = Matrix3x2.TransformPoint(transform, new Vector2(0, 0));
                    var p1 = Matrix3x2.TransformPoint(transform, new Vector2(pDrawToRect.Width, 0));
                    var p3 = Matrix3x2.TransformPoint(transform, new Vector2(0,pDrawToRect.Height));

                    var w = Vector2.Distance(p0, p1);
                    var h = Vector2.Distance(p0, p3);

                    var scale = pPDFBitmap.Width > pPDFBitmap.Height ? w / pPDFBitmap.Width : h / pPDFBitmap.Height;
                    var bitmap = (pPDFBitmap as PDFBitmapDX).Bitmap;
                    try
                    {
                        // The rectangle's position is in the points passed here, so the matrix
                        // maps the bitmap fully onto pDrawToRect.
                        var bbt = new BBMatrix(new BBRectangleF(0, 0, pPDFBitmap.Width, pPDFBitmap.Height), DradeZa.PDFTypes.Extended.PDFRectangle.RectangleToPoints(pDrawToRect, false));
                        var t0 = bbt.Elements;
                        // remove very small numbers
                        for (var j = 0; j < 6; j++)
                        {
                            if (Math.Abs(t0[j]) < 0.00001)
                                t0[j] = 0;
                        }
                        var mf = new Matrix3x2(t0);
                        (this.DeviceContext2D as RenderTarget).Transform = mf * transform;
                        if (scale == 1 || scale >= 2)
                            DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.NearestNeighbor, CompositeMode.SourceOver);
                        else if (scale > 1)
                            DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.Linear, CompositeMode.SourceOver);
                        else if (scale < 1)
                            DeviceContext2D.DrawImage(bitmap, SharpDX.Direct2D1.InterpolationMode.HighQualityCubic, CompositeMode.SourceOver);
                    }
                    finally
                    {
                        this.Transform3x2 = transform;
                    }
                }
            }
        }

        ///<summary>
        /// Draw Unscaled Image
        ///</summary>
        ///<param name="pPDFBmp">Bitmap</param>
        ///<param name="point">Point at which to draw the image.</param> 
        public override void DrawImageUnscaled(IRenderableBitmap pPDFBmp, BBPoint point)
        {
            // Unscaled and mask drawing are not supported and draw nothing.
            IPDFNotImplemented();
        }

        ///<summary>
        /// Draw a Direct2D bitmap at its own size
        ///</summary>
        ///<param name="pPDFBmp">Bitmap</param>
        ///<param name="point">Point at which to draw the image.</param> 
        public override void DrawRenderSurfaceUnscaled(IRenderSurface pPDFBmp, BBPoint point)
        {
            DrawRenderSurface(pPDFBmp, point.X, point.Y, pPDFBmp.Width, pPDFBmp.Height);
        }

        ///<summary>
        /// Draw Mask
        ///</summary>
        ///<param name="pPDFBmp">Bitmap to draw using the brush</param>
        public override void DrawMask(IRenderableBitmap pPDFBmp)
        {
            IPDFNotImplemented();
        }
        #endregion

        ///<summary>
        /// Clear the Graphics with the color
        ///</summary>
        ///<param name="pClearColor">Color to use</param>
        public override void Clear(BBColor pClearColor)
        {
            (this.DeviceContext2D as RenderTarget).Clear((Color4)new SharpDX.Color(pClearColor.R, pClearColor.G, pClearColor.B, pClearColor.A));
        }

        ///<summary>
        /// Clear the Graphics with the color
        ///</summary>
        ///<param name="pClearColor">Color to use</param>
        ///<param name="pRect">Rectangle to clear</param>
        public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
        {
            // A new brush is created for each call. The fill blends with the current content
            // rather than replacing the pixels the way Clear does.
            var rect = new RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            using (var brush = new SharpDX.Direct2D1.SolidColorBrush(this.DeviceContext2D, (Color4)new SharpDX.Color(pClearColor.R, pClearColor.G, pClearColor.B, pClearColor.A)))
                (this.DeviceContext2D as RenderTarget).FillRectangle(rect, brush);
        }

        public override void RemoveTransparency(BBColor pBackgroundColor)
        {
            IPDFNotImplemented();
        }

        #region Fill Methods
        ///<summary>
        /// Draw the Graphic Path with the Brush
        ///</summary>
        ///<param name="p">Graphics Path</param>
        public override void FillPath(IPDFGraphicsPath p)
        {
            // GDI paths are converted before filling. A result that is not a DX path becomes null,
            // and the brush then draws with a null path.
            if (p is PDFGraphicsPathGDI)
            {
                p = GetGraphicPath(p);
            }
            (m_oFillBrush as PDFBrushDX).FillPath(DeviceContext2D, p as PDFGraphicsPathDX);
        }

        ///<summary>
        /// Draw the Graphic Path with the Brush
        ///</summary>
        ///<param name="b">Brush to use.</param>
        ///<param name="p">Graphics Path</param>
        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p) 
        {
            if (p is PDFGraphicsPathGDI)
            {
                p = GetGraphicPath(p);
            }
            PDFBrushDX brush = b as PDFBrushDX;
            PDFGraphicsPathDX gp = p as PDFGraphicsPathDX;
            brush.FillPath(DeviceContext2D, gp);
        }

        /// <summary>
        /// Fill a rectangle with the fill color using floats to specify rectangle.
        /// </summary>
        /// <param name="x">X coordinate of the rectangle.</param>
        /// <param name="y">Y coordinate of the rectangle.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public override void FillRectangle(float x, float y, float width, float height)
        {
            var rect = new RectangleF(x, y, width, height);
            (m_oFillBrush as PDFBrushDX).FillRectangle(DeviceContext2D, rect);
        }

        /// <summary>
        /// Fill a rectangle with the fill color using floats to specify rectangle.
        /// </summary>
        /// <param name="b">Brush to use</param>
        /// <param name="x">X coordinate of the rectangle.</param>
        /// <param name="y">Y coordinate of the rectangle.</param>
        /// <param name="width">Width of the rectangle.</param>
        /// <param name="height">Height of the rectangle.</param>
        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            var rect = new RectangleF(x, y, width, height);
            var bb = b as PDFBrushDX;
            bb.FillRectangle(DeviceContext2D, rect);
        }

        /// <summary>
        /// Fill a rectangle with the fill color using a rectangle.
        /// </summary>
        /// <param name="rect">Rectangle</param>
        public override void FillRectangle(BBRectangleF rect)
        {
            var rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            (m_oFillBrush as PDFBrushDX).FillRectangle(DeviceContext2D, rectangleF);
        }

        /// <summary>
        /// Fill a rectangle with the fill color and brush using a rect.
        /// </summary>
        /// <param name="brush">Brush to fill with.</param>
        /// <param name="rect">Rectangle.</param>
        public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
        {
            var rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            var bb = brush as PDFBrushDX;
            bb.FillRectangle(DeviceContext2D, rectangleF);
        }

        ///<summary>
        /// Fill a ellispe with the stroke color within the rectangle.
        ///</summary>
        ///<param name="rect">Rectangle</param>
        public override void FillEllipse(BBRectangle rect)
        {
            // Fills use the brush's Direct2D brush directly instead of the PDFBrushDX Draw helper
            // that the rectangle fills use.
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (this.DeviceContext2D as RenderTarget).FillEllipse(ellipse, (m_oFillBrush as PDFBrushDX).Brush);
        }

        ///<summary>
        /// Fill a ellispe with the brush within the rectangle.
        ///</summary>
        /// <param name="b">Brush to fill with.</param>
        ///<param name="rect">Rectangle</param>
        public override void FillEllipse(IPDFBrush b, BBRectangle rect)
        {
            float a = rect.Width / 2.0f;
            float c = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + c);
            var ellipse = new Ellipse(cp, a, c);
            (this.DeviceContext2D as RenderTarget).FillEllipse(ellipse, (b as PDFBrushDX).Brush);
        }

        ///<summary>
        /// Fill an Elipse with the stroke color within the rectangle.
        ///</summary>
        ///<param name="rect">Rectangle</param>
        public override void FillEllipse(BBRectangleF rect)
        {
            float a = rect.Width / 2.0f;
            float b = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + b);
            var ellipse = new Ellipse(cp, a, b);
            (this.DeviceContext2D as RenderTarget).FillEllipse(ellipse, (m_oFillBrush as PDFBrushDX).Brush);
        }

        ///<summary>
        /// Fill an Elipse with the brush within the rectangle.
        ///</summary>
        /// <param name="b">Brush to fill with.</param>
        ///<param name="rect">Rectangle</param>
        public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
        {
            float a = rect.Width / 2.0f;
            float c = rect.Height / 2.0f;
            var cp = new Vector2(rect.X + a, rect.Y + c);
            var ellipse = new Ellipse(cp, a, c);
            (this.DeviceContext2D as RenderTarget).FillEllipse(ellipse, (b as PDFBrushDX).Brush);
        }

        /// <summary>
        /// Fill Regin with the Brush
        /// </summary>
        /// <param name="pPath">Clip to use</param>
        public void FillRegion(IPDFClipPath pPath)
        {
            // Region fills are not supported and draw nothing.
            IPDFNotImplemented();
        }
        /// <summary>
        /// Fill Regin with the Brush
        /// </summary>
        /// <param name="b">Brush to fill with.</param>
        /// <param name="pPath">Clip to use</param>
        public void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            IPDFNotImplemented();
        }
        #endregion

        #region Tansparency code

        /// <summary>
        /// Transparency groups are not supported. NewGraphicsLayer returns null, so callers must
        /// not build layers on this surface.
        /// </summary>
        public override void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pMask = null)
        {
            IPDFNotImplemented();
        }

        public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, bool pBuildSmask)
        {
            IPDFNotImplemented();
            return null;
        }
        #endregion
       
         #region Not Implemented

        /// <summary>
        /// Reports silently under the PDFGraphicsDX tag so unsupported calls are logged without
        /// interrupting rendering.
        /// </summary>
        private void IPDFNotImplemented()
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsDX", "Not Implemented");
        }

        private void IPDFNotImplementedFont()
        {
            PDFUtil.Report.MsgSilent("PDFGraphicsDX", "Not Implemented Font");
        }
        #endregion
        #region Utility
        /// <summary>
        /// Returns null for any path that is neither a DX path nor a dynamic GDI path. Dynamic
        /// paths are converted with this object's factory.
        /// </summary>
        internal PDFGraphicsPathDX GetGraphicPath(IPDFGraphicsPath p)
        {
            if (p is PDFGraphicsPathDX) return p as PDFGraphicsPathDX;
            else if (p is PDFGraphicsPathGDIDynamic)
            {
                var bbgp = (p as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(Factory2D);

                return bbgp;
            }
            return null;
        }
        #endregion
    }
}
