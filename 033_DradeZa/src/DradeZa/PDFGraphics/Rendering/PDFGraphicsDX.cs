/*
 * Adapts the library's drawing interface to a Direct2D device context, so page content can be
 * drawn through SharpDX instead of GDI+. Brushes, pens, paths and clip paths are created for the
 * device context or its factory, and the drawing methods hand them back to that context. Every
 * transform change is written both to the device context and to the current PDFGraphicsStateDX's
 * CM3x2, so the two always agree. Clipping is held twice: a lazily created ClipDX applies it, and
 * the graphics state stores the path. A frame runs from BeginDraw to EndDraw, and many GDI-only
 * members only report "Not Implemented" and draw nothing.
 */
using System;
using System.Linq;
using SharpDX;
using System.Drawing.Drawing2D;
using System.Drawing;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using SharpDX.Direct2D1;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;
using InterpolationMode = System.Drawing.Drawing2D.InterpolationMode;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX;
using DradeZa.Annotations;
using System.Drawing.Imaging;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
    public class PDFGraphicsDX : APDFGraphics
    {
        /// <summary>
        /// Backs the InterpolationMode property only. The setter folds every GDI+ mode into Linear
        /// or NearestNeighbor, and the constructor starts it at NearestNeighbor.
        /// </summary>
        private BitmapInterpolationMode m_eInterpolationMode;

        /// <summary>
        /// Device Context to use for graphics.
        /// </summary>
        private SharpDX.Direct2D1.DeviceContext m_oDeviceContext2D;

        /// <summary>
        /// Device Context to use for graphics.
        /// </summary>
        public SharpDX.Direct2D1.DeviceContext DeviceContext2D
        {
            get { return m_oDeviceContext2D; }
            private set { m_oDeviceContext2D = value; }
        }

        /// <summary>
        /// Direct2D factory of the device context.
        /// </summary>
        public SharpDX.Direct2D1.Factory Factory2D
        {
            // Read from the device context on every access, so it throws once Dispose has set
            // DeviceContext2D to null.
            get { return DeviceContext2D.Factory; }
        }

        /// <summary>
        /// DirectWrite factory used for text.
        /// </summary>
        public virtual SharpDX.DirectWrite.Factory FactoryDWrite
        {
            // Returns null here. Because the property is virtual, an override can supply the
            // DirectWrite factory that GetTextLayout passes to every TextFormat it builds.
            get { return null; }
        }

        /// <summary>
        /// Used to adjust font size on render.
        /// </summary>
        private float m_fBaseScale = 4.0f/3.0f;


        /// <summary>
        /// Used to store the current clip so that the viewport can always be reset to it when necessary.
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX.ClipDX m_oCurrentClip = null;

        /// <summary>
        /// Protected, so only a derived graphics type can build one. The device context, pixel size
        /// and font scale all come from that caller.
        /// </summary>
        protected PDFGraphicsDX(SharpDX.Direct2D1.DeviceContext pDeviceContext, APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
            : base(pPDFGraphicsType)
        {
            // Replaces the field's initial value before any use, so text scaling always comes from
            // pBaseScale. For example, with a scale of 4/3 a 12-point font is laid out at size 16.
            m_fBaseScale = pBaseScale;
            // Starts at the origin with the given pixel size. Every ADrawImage.Draw call in this
            // class receives this rectangle, and Resize replaces it.
            m_oBackgroundRect = new Rectangle(0, 0, pWidth, pHeight);

            DeviceContext2D = pDeviceContext;

            // PerPrimitive is the mode that the SmoothingMode getter reports as AntiAlias.
            DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
            DeviceContext2D.TextAntialiasMode = TextAntialiasMode.Cleartype;

            m_eInterpolationMode = BitmapInterpolationMode.NearestNeighbor;

            // Runs last, after the device context, background rectangle and interpolation mode
            // have been assigned.
            SetupGraphicsState();
        }

        public override void Dispose(bool pDisposeBackgroundImage)
        {
            // The base class is disposed first, while the device context still exists.
            base.Dispose(pDisposeBackgroundImage);

            if (DeviceContext2D != null)
            {
                DeviceContext2D.Dispose();
            }

            // After this, BeginDraw and EndDraw become no-ops through their null checks. Members
            // that read DeviceContext2D without a check, such as DPI or Factory2D, throw instead.
            DeviceContext2D = null;
        }

        public virtual void Resize(int pWidth, int pHeight)
        {
            // Only the rectangle handed to image drawing changes; the device context and its
            // target are left as they are.
            m_oBackgroundRect = new Rectangle(0, 0, pWidth, pHeight);
        }

        public virtual void BeginDraw()
        {
            // Must be paired with EndDraw. Without a device context nothing is drawn, but any
            // applied clip is still cleared.
            if (DeviceContext2D != null)
            {
                DeviceContext2D.BeginDraw();
                // Resets only the device transform. The graphics state's CM3x2 keeps its previous
                // value until a transform member writes it again.
                DeviceContext2D.Transform = Matrix3x2.Identity;
                // Every frame starts from a SteelBlue fill before any page content is drawn.
                DeviceContext2D.Clear(SharpDX.Color.SteelBlue);
            }
            if (m_oCurrentClip != null)
            {
                // Drops any clip left from earlier drawing, so a new frame starts unclipped.
                m_oCurrentClip.Clear();
            }
        }

        public virtual void EndDraw()
        {
            if (m_oCurrentClip != null)
            {
                // The clip is cleared before the frame closes, so clip state never spans two
                // frames.
                m_oCurrentClip.Clear();
            }
            if (DeviceContext2D != null)
            {
                // Direct2D discards device-cached resources that have not been used in the last
                // 5000 milliseconds. This keeps cached memory from growing across frames and runs
                // before EndDraw closes the frame.
                DeviceContext2D.Device.ClearResources(5000);
                DeviceContext2D.EndDraw();
            }
        }

        /// <summary>
        /// Create a Solid Brush for fill drawing.
        /// </summary>
        /// <param name="pColor">Color to use in the fill brush.  will always be a color from 255,0,0 to 0,0,0 or any combination in this range.</param>
        /// <returns>New Solid Brush</returns>
        public override IPDFBrush CreateBrush(System.Drawing.Color pColor)
        {
            // The brush is created on DeviceContext2D, so it belongs to this device context and
            // must not be used after Dispose.
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        /// <summary>
        /// Create a Solid Brush for fill drawing.
        /// </summary>
        /// <param name="pColor">Color to use in the fill brush.  will always be a color from 255,0,0 to 0,0,0 or any combination in this range.</param>
        /// <returns>New Solid Brush</returns>
        public override IPDFBrush CreateBrush(PDFColors pColor)
        {
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        /// <summary>
        /// Create a brush for linear gradient fill drawing; the first color is used as a solid fill.
        /// </summary>
        /// <param name="pPoint1">The first point of the gradiant line.</param>
        /// <param name="pPoint2">The second point of the gradiant line.</param>
        /// <param name="pColor1">The first color of the gradiant.</param>
        /// <param name="pColor2">The second color of the gradiant.</param>
        /// <returns>New Solid Brush.</returns>
        public override IPDFBrush CreateBrush(Point pPoint1, Point pPoint2, Color pColor1, Color pColor2)
        {
            return new PDFBrushDX(DeviceContext2D, pColor1);
        }

        /// <summary>
        /// Create a brush for path gradient fill drawing; the center color is used as a solid fill.
        /// </summary>
        /// <param name="pGradiantPath">GraphicsPath to store the shape of the gradiant center color.</param>
        /// <param name="pColor">The Center color of the gradiant.</param>
        /// <param name="pSuroundColors">Array of colors surrounding the Center color.</param>
        /// <param name="pFocusScales">Scale to adjust how big the center color is.</param>
        /// <returns>New Solid Brush.</returns>
        public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, Color pColor, Color[] pSuroundColors, PointF pFocusScales)
        {
            return new PDFBrushDX(DeviceContext2D, pColor);
        }

        /// <summary>
        /// Create a Pen with the given color and a width of one.
        /// </summary>
        public override IPDFPen CreatePen(Color pColor)
        {
            // Every pen is created for DeviceContext2D; this overload fixes the stroke width at 1.
            return new PDFPenDX(DeviceContext2D, pColor, 1.0f);
        }

        public override IPDFPen CreatePen(Color pColor, float pWidth)
        {
            return new PDFPenDX(DeviceContext2D, pColor, pWidth);
        }

        public override IPDFPen CreatePen(PDFColors pColor)
        {
            // No width is passed for the PDFColors overload.
            return new PDFPenDX(DeviceContext2D, pColor);
        }

        public override IPDFGraphicsPath CreateGraphicsPath()
        {
            // Paths are built on the same Direct2D factory as the device context, which Direct2D
            // requires for geometry drawn on that context.
            return new PDFGraphicsPathDX(this.Factory2D);
        }

        public override IPDFGraphicsPath CreateGraphicsPath(RectangleF pRect)
        {
            return new PDFGraphicsPathDX(this.Factory2D, pRect);
        }

        public override IPDFGraphicsPath CreateGraphicsPath(PointF[] pPoints, byte[] pTypes)
        {
            return new PDFGraphicsPathDX(this.Factory2D, pPoints, pTypes);
        }

        public override IPDFGraphicsPath CreateGraphicsPath(GraphicsPath pGraphicsPath)
        {
            return new PDFGraphicsPathDX(this.Factory2D, pGraphicsPath);
        }

        public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(RectangleF pRect, float pRadius)
        {
            return new PDFGraphicsPathDX(this.Factory2D, pRect, pRadius);
        }

        /// <summary>
        /// Creates a graphics path for the given line end between two points.
        /// </summary>
        public override IPDFGraphicsPath CreateGraphicsPathEndPoint(PointF pStartPoint, PointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
        {
            return new PDFGraphicsPathDX(this.Factory2D, pStartPoint, pEndPoint, pLineEnd, pScale);
        }

        public override IPDFClipPath CreateClipPath()
        {
            // Clip paths receive this graphics object itself rather than a factory.
            return new PDFClipPathDX(this);
        }

        public override IPDFClipPath CreateClipPath(RectangleF pRect)
        {
            return new PDFClipPathDX(this, pRect);
        }

        public override IPDFClipPath CreateClipPath(IPDFGraphicsPath pPath)
        {
            return new PDFClipPathDX(this, pPath);
        }

        public override IPDFGraphicsState CreateGraphicsState()
        {
            return new PDFGraphicsStateDX(this);
        }

        public override RectangleF GetBounds(IPDFClipPath pClipPath)
        {
            // Only a DX clip path yields bounds, through opp. Any other implementation gets
            // RectangleF.Empty, so callers cannot tell an unsupported clip from an empty one.
            if (pClipPath is PDFClipPathDX)
            {
                return (pClipPath as PDFClipPathDX).opp();
            }
            else
            {
                return RectangleF.Empty;
            }
        }

        /// <summary>
        /// Number of Dots Per Inch of the device context.
        /// </summary>
        public override float DPI
        {
            // Reports the horizontal DPI only; the vertical value is never read.
            get { return DeviceContext2D.DotsPerInch.Width; }
        }

        /// <summary>
        /// Get raw compatible Graphics.
        /// </summary>
        public override Graphics RawGraphics
        {
            get
            {
                // No GDI+ Graphics exists for a Direct2D target, so the call is reported silently
                // and returns null. Callers must check for null.
                OutputNotImplemented();
                return null;
            }
        }

        public override IntPtr GetHdc()
        {
            // Returns IntPtr.Zero, so callers must not treat the result as a usable device context
            // handle.
            OutputNotImplemented();

            return IntPtr.Zero;
        }

        public override void ReleaseHdc(IntPtr pHdc)
        {
            OutputNotImplemented();
        }

        public override PixelOffsetMode PixelOffsetMode
        {
            get
            {
                // Always reports None, whatever was last assigned.
                return PixelOffsetMode.None;
            }
            set
            {
                // Doesn't exist in DX
            }
        }

        /// <summary>
        /// PerPrimitive reports AntiAlias and Aliased reports None. The
        /// setter writes PerPrimitive for every value, so after any set the getter returns AntiAlias.
        /// </summary>
        public override SmoothingMode SmoothingMode
        {
            get 
            {
                // Direct2D has only these two antialias modes; the final return covers any value
                // outside the switch.
                switch (DeviceContext2D.AntialiasMode)
                {
                    case AntialiasMode.PerPrimitive:
                        return System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    case AntialiasMode.Aliased:
                        return System.Drawing.Drawing2D.SmoothingMode.None;
                }

                return System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            }
            set
            {
                switch (value)
                {
                    case SmoothingMode.Invalid:
                    case SmoothingMode.Default:
                    case SmoothingMode.HighSpeed:
                    case SmoothingMode.HighQuality:
                    case SmoothingMode.None:
                        DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
                        break;

                    case SmoothingMode.AntiAlias:
                        DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
                        break;

                    default:
                        DeviceContext2D.AntialiasMode = AntialiasMode.PerPrimitive;
                        break;
                }
            }
        }

        public override InterpolationMode InterpolationMode
        {
            get
            {
                // Only two stored values exist, so after setting Bicubic the getter returns
                // Bilinear, not Bicubic.
                switch (m_eInterpolationMode)
                {
                    case BitmapInterpolationMode.Linear:
                        return InterpolationMode.Bilinear;

                    case BitmapInterpolationMode.NearestNeighbor:
                    default:
                        return InterpolationMode.NearestNeighbor;
                }
            }
            set
            {
                // Low and Default select NearestNeighbor. High and the bilinear and bicubic
                // variants all collapse to Linear.
                switch (value)
                {
                    case InterpolationMode.Invalid:
                    case InterpolationMode.Default:
                    case InterpolationMode.Low:
                        // Invalid enum movers us to nearest neighbor
                    case InterpolationMode.NearestNeighbor:
                        m_eInterpolationMode = BitmapInterpolationMode.NearestNeighbor;
                        break;
                    case InterpolationMode.High:
                    case InterpolationMode.Bilinear:
                    case InterpolationMode.Bicubic:
                    case InterpolationMode.HighQualityBilinear:
                    case InterpolationMode.HighQualityBicubic:
                        m_eInterpolationMode = BitmapInterpolationMode.Linear;
                        break;
                }
            }
        }

        public override void EnableBlendMode()
        {
            // Blend modes are not supported here; the call is reported and the drawing state is
            // unchanged.
            OutputNotImplemented();
        }

        #region Graphics Methods

        /// <summary>
        /// Intializes the clip.
        /// </summary>
        /// <param name="pClipRect">The clip rect.</param>
        public override void InitializeClip(RectangleF pClipRect)
        {
            // The graphics state is prepared first, and only then is the clip built from
            // pClipRect.
            m_oCurrentGraphicsState.SetClipCM(this);

            // Goes through CreateClipPath, so the clip is always a DX clip bound to this graphics
            // object.
            PDFClipPathDX lClip = (this.CreateClipPath(pClipRect) as PDFClipPathDX);

            // The ClipDX is created on the first clip and updated in place afterwards. This
            // pattern repeats in every clip setter below.
            if (m_oCurrentClip != null)
            {
                m_oCurrentClip.Update(lClip);
            }
            else
            {
                m_oCurrentClip = new ClipDX(this, lClip);
            }

            // The graphics state records the same clip that was applied, so the ClipPath getter
            // returns it.
            m_oCurrentGraphicsState.ClipPath = lClip;
        }

        /// <summary>
        /// Intializes the clip.
        /// </summary>
        public override void InitializeClip()
        {
            // Only prepares the graphics state; no clip is created or applied.
            m_oCurrentGraphicsState.SetClipCM(this);
        }

        /// <summary>
        /// Gets or sets the clip path.
        /// </summary>
        /// <value>The clip path.</value>
        public override IPDFClipPath ClipPath
        {
            get { return m_oCurrentGraphicsState.ClipPath; }
            set 
            {
                // A value that is not a PDFClipPathDX becomes null here, and that null is what
                // Update, ClipDX and the state receive.
                PDFClipPathDX lClip = (value as PDFClipPathDX);

                if (m_oCurrentClip != null)
                {
                    m_oCurrentClip.Update(lClip);
                }
                else
                {
                    m_oCurrentClip = new ClipDX(this, lClip);
                }

                m_oCurrentGraphicsState.ClipPath = lClip;
            }
        }

        public override void ClipPathIntersect(System.Drawing.RectangleF pRect)
        {
            // The state's existing DX clip is narrowed and then reused, not copied, so anything
            // else holding that same object sees the narrower clip.
            PDFClipPathDX lClip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathDX);
            if (lClip != null)
            {
                lClip.Intersect(pRect);
            }
            else
            {
                // When there is no DX clip yet, the rectangle alone becomes the clip.
                lClip = new PDFClipPathDX(this, pRect);
            }

            if (m_oCurrentClip != null)
            {
                // The narrowed clip is applied immediately, not deferred until the next drawing
                // call.
                m_oCurrentClip.Update(lClip);
            }
            else
            {
                m_oCurrentClip = new ClipDX(this, lClip);
            }

            m_oCurrentGraphicsState.ClipPath = lClip;
        }

        public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
        {
            PDFClipPathDX lClip = (m_oCurrentGraphicsState.ClipPath as PDFClipPathDX);
            if (lClip != null)
            {
                // Same flow as the rectangle overload, except the clip is narrowed by a path.
                lClip.Intersect(pPDFGraphicsPath);
            }
            else
            {
                lClip = new PDFClipPathDX(this, pPDFGraphicsPath);
            }

            if (m_oCurrentClip != null)
            {
                m_oCurrentClip.Update(lClip);
            }
            else
            {
                m_oCurrentClip = new ClipDX(this, lClip);
            }

            m_oCurrentGraphicsState.ClipPath = lClip;
        }

        public override void ResetClip()
        {
            // Clears only the applied clip. The graphics state's ClipPath keeps its path, so the
            // getter still returns it.
            if (m_oCurrentClip != null)
            {
                m_oCurrentClip.Clear();
            }
        }

        public override RectangleF ReClip(RectangleF clip)
        {
            // The four corners are listed so that a rotated or sheared transform is handled; the
            // two diagonal corners alone would not bound the result.
            PointF[] points = new PointF[4];

            points[0] = new PointF(clip.X, clip.Y);
            points[1] = new PointF(clip.X + clip.Width, clip.Y);
            points[2] = new PointF(clip.X, clip.Y + clip.Height);
            points[3] = new PointF(clip.X + clip.Width, clip.Y + clip.Height);

            // The Transform getter builds a new Matrix, so inverting it below leaves the device
            // transform untouched.
            Matrix m = Transform;
            GraphicUtil.TransformPoints(m, points);
            // For example, a 45° rotation maps a 10×10 rectangle at the origin to corners spanning
            // x from -7.07 to 7.07 and y from 0 to 14.14. That axis-aligned box is wider than the
            // rotated square.
            RectangleF sourceClip = GraphicUtil.FindBoundingBoxPoints(points);

            m.Invert();

            // The device-space box is mapped back through the inverse transform, giving a
            // rectangle in the caller's coordinate space.
            return PDFRectangle.TransformRectangle(m, sourceClip);
        }

        public override Matrix Transform
        {
            get
            {
                // Matrix3x2.ToArray yields M11, M12, M21, M22, M31 and M32, which is the same
                // order as the m11, m12, m21, m22, dx and dy arguments of the GDI+ Matrix.
                float[] elements = DeviceContext2D.Transform.ToArray();
                return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
            }
            set
            {
                // Matrix.Elements has the same six-value order. The chained assignment below
                // writes the matrix to both the device and the graphics state, which must be a
                // PDFGraphicsStateDX or the cast throws.
                Matrix3x2 lMatrix = new Matrix3x2(value.Elements);
                this.DeviceContext2D.Transform = ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = lMatrix;
            }
        }
        public Matrix3x2 Transform3x2
        {
            get
            {
                // Same value as Transform, but without converting to a GDI+ Matrix.
                return DeviceContext2D.Transform;
            }
            set
            {
                this.DeviceContext2D.Transform = ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = value;
            }
        }
        public override float[] TransformElements
        {
            get
            {
                // Six floats in the order M11, M12, M21, M22, M31 and M32.
                return this.DeviceContext2D.Transform.ToArray();
            }
        }

        public override void ScaleTransform(float sx, float sy)
        {
            // With SharpDX's row-vector convention, the new matrix on the left is applied first,
            // which is the same as a GDI+ prepend. For example, with a translation of (10,0)
            // already set, ScaleTransform(2,2) maps (1,1) to (2,2) and then to (12,2).
            this.DeviceContext2D.Transform = new Matrix3x2(sx, 0, 0, sy, 0, 0) * this.DeviceContext2D.Transform;

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = this.DeviceContext2D.Transform;
        }

        public override void RotateTransform(float angle)
        {
            // A zero angle changes nothing, so returning early leaves the device transform and
            // CM3x2 unchanged.
            if (angle == 0.0f)
            {
                return;
            }
            else if (angle == 90.0f)
            {
                // Quarter turns use exact matrices because cos and sin of π/2 in floating point
                // are not exactly 0 and 1. At 90°, the point (1,0) maps to (0,1).
                this.DeviceContext2D.Transform = new Matrix3x2(0, 1, -1, 0, 0, 0) * this.DeviceContext2D.Transform;
            }
            else if (angle == 180.0f)
            {
                this.DeviceContext2D.Transform = new Matrix3x2(-1, 0, 0, -1, 0, 0) * this.DeviceContext2D.Transform;
            }
            else if (angle == 270.0f)
            {
                this.DeviceContext2D.Transform = new Matrix3x2(0, -1, 1, 0, 0, 0) * this.DeviceContext2D.Transform;
            }
            else
            {
                // Degrees are converted to radians and the rotation is prepended. For example, 30°
                // becomes about 0.5236 radians.
                this.DeviceContext2D.Transform = Matrix3x2.Rotation(angle * (float)(Math.PI / 180.0)) * this.DeviceContext2D.Transform;
            }

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = this.DeviceContext2D.Transform;
        }

        public override void TranslateTransform(float dx, float dy)
        {
            // Prepended, so the offset is in the current local units. Under a scale of 2,
            // TranslateTransform(5,0) moves content 10 device pixels.
            this.DeviceContext2D.Transform = new Matrix3x2(1, 0, 0, 1, dx, dy) * this.DeviceContext2D.Transform;

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = this.DeviceContext2D.Transform;
        }

        public override void MultiplyTransform(Matrix pMatrix)
        {
            Matrix3x2 lMatrix = new Matrix3x2(pMatrix.Elements);
            // Prepended, like the other transform members. With a scale of 2 already set, a
            // pMatrix translating by (5,0) maps (1,0) to (6,0) and then to (12,0).
            this.DeviceContext2D.Transform = lMatrix * this.DeviceContext2D.Transform;

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = this.DeviceContext2D.Transform;
        }

        public override void ResetTransform()
        {
            // Both copies are reset together, keeping the device and the graphics state in
            // agreement.
            this.DeviceContext2D.Transform = Matrix3x2.Identity;

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = Matrix3x2.Identity;
        }

        public override void PDFMultiplyTransform(Matrix pMatrix)
        {
            Matrix3x2 lMatrix = new Matrix3x2(pMatrix.Elements);
            // Composes exactly as MultiplyTransform does, including writing the result to the
            // state.
            this.DeviceContext2D.Transform = lMatrix * this.DeviceContext2D.Transform;

            ((PDFGraphicsStateDX)this.m_oCurrentGraphicsState).CM3x2 = this.DeviceContext2D.Transform;
        }

        public override void DrawLine(Point p1, Point p2)
        {
            // The current stroke pen must be a PDFPenDX, or this cast throws.
            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            // Integer coordinates are converted to float vectors before stroking.
            pen.DrawLine(DeviceContext2D, new Vector2((float)p1.X, (float)p1.Y), new Vector2((float)p2.X, (float)p2.Y));
        }

        public override void DrawLine(IPDFPen pen, Point p1, Point p2)
        {
            // An explicit pen that is not a PDFPenDX becomes null here, and the call on the next
            // line fails.
            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawLine(DeviceContext2D, new Vector2((float)p1.X, (float)p1.Y), new Vector2((float)p2.X, (float)p2.Y));
        }

        public override void DrawLine(PointF p1, PointF p2)
        {
            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawLine(DeviceContext2D, new Vector2(p1.X, p1.Y), new Vector2(p2.X, p2.Y));
        }

        public override void DrawLine(IPDFPen pen, PointF p1, PointF p2)
        {
            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawLine(DeviceContext2D, new Vector2(p1.X, p1.Y), new Vector2(p2.X, p2.Y));
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawLine(DeviceContext2D, new Vector2(x1, y1), new Vector2(x2, y2));
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawLine(DeviceContext2D, new Vector2(x1, y1), new Vector2(x2, y2));
        }

        public override void DrawRectangle(float x, float y, float width, float height)
        {
            // SharpDX.RectangleF is built from position and size, matching the GDI+ values passed
            // in.
            SharpDX.RectangleF r = new SharpDX.RectangleF(x, y, width, height);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(x, y, width, height);

            PDFPenDX pPen = (p as PDFPenDX);

            pPen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawRectangle(Rectangle pRect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawRectangle(IPDFPen p, Rectangle pRect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);

            PDFPenDX pPen = (p as PDFPenDX);

            pPen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawRectangle(RectangleF pRect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawRectangle(IPDFPen p, RectangleF pRect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);

            PDFPenDX pPen = (p as PDFPenDX);

            pPen.DrawRectangle(DeviceContext2D, r);
        }

        public override void DrawString(string text, Font font, IPDFBrush brush, float x, float y)
        {
            OutputNotImplemented();
        }

        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, StringFormat pStringFormat)
        {
            OutputNotImplemented();
        }

        /// <summary>
        /// Builds a new TextFormat on every call. The caller owns it and must dispose it, as
        /// DrawString does.
        /// </summary>
        private SharpDX.DirectWrite.TextFormat GetTextLayout(Font font)
        {
            // Only Bold and Italic are carried over from the GDI+ font; other styles are dropped,
            // and the stretch is always Medium.
            SharpDX.DirectWrite.FontWeight FWeight = font.Bold ? SharpDX.DirectWrite.FontWeight.Bold : SharpDX.DirectWrite.FontWeight.Normal;
            SharpDX.DirectWrite.FontStyle FStyle = font.Italic ? SharpDX.DirectWrite.FontStyle.Italic : SharpDX.DirectWrite.FontStyle.Normal;
            SharpDX.DirectWrite.FontStretch FStretch = SharpDX.DirectWrite.FontStretch.Medium;

            // The font size is multiplied by the scale given to the constructor.
            SharpDX.DirectWrite.TextFormat textFormat = new SharpDX.DirectWrite.TextFormat(this.FactoryDWrite, font.FontFamily.Name, FWeight, FStyle, FStretch, (font.Size * m_fBaseScale));

            return textFormat;
        }

        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, System.Windows.Forms.TextFormatFlags pTextFormatFlags)
        {
            // pTextFormatFlags is not consulted; the rectangle alone sets the layout box.
            SharpDX.DirectWrite.TextFormat textFormat = GetTextLayout(font);
            SharpDX.RectangleF layoutRect = new SharpDX.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);

            DeviceContext2D.DrawText(text, textFormat, layoutRect, ((PDFBrushDX)brush).Brush);

            // The format is disposed right after drawing because a new one is made for each
            // string.
            textFormat.Dispose();
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            PDFGraphicsPathDX path = (this.CreateGraphicsPath() as PDFGraphicsPathDX);
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawPath(this.DeviceContext2D, path);

            path.Dispose();
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            PDFGraphicsPathDX path = (this.CreateGraphicsPath() as PDFGraphicsPathDX);
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);

            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawPath(this.DeviceContext2D, path);

            path.Dispose();
        }

        public override void DrawEllipse(Rectangle rect)
        {
            // The ellipse is centred inside the rectangle. For example, the rectangle
            // (10,20,30,40) gives radii 15 and 20 and a centre at (25,40).
            float fRadiusX = ((float)rect.Width) / 2;
            float fRadiusY = ((float)rect.Height) / 2;
            Vector2 center = new Vector2((float)rect.X + fRadiusX, (float)rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawEllipse(this.DeviceContext2D, pEllipse);
        }

        public override void DrawEllipse(IPDFPen pen, Rectangle rect)
        {
            float fRadiusX = ((float)rect.Width) / 2;
            float fRadiusY = ((float)rect.Height) / 2;
            Vector2 center = new Vector2((float)rect.X + fRadiusX, (float)rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawEllipse(this.DeviceContext2D, pEllipse);
        }

        public override void DrawEllipse(RectangleF rect)
        {
            float fRadiusX = ((float)rect.Width) / 2f;
            float fRadiusY = ((float)rect.Height) / 2f;
            Vector2 center = new Vector2(rect.X + fRadiusX, rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawEllipse(this.DeviceContext2D, pEllipse);
        }

        public override void DrawEllipse(IPDFPen pen, RectangleF rect)
        {
            float fRadiusX = ((float)rect.Width) / 2f;
            float fRadiusY = ((float)rect.Height) / 2f;
            Vector2 center = new Vector2(rect.X + fRadiusX, rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawEllipse(this.DeviceContext2D, pEllipse);
        }

        public override void DrawArc(RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            // The arc is built into a temporary path that is disposed after stroking.
            PDFGraphicsPathDX path = (this.CreateGraphicsPath() as PDFGraphicsPathDX);
            path.AddArc(rect, pStartAngle, pSweepAngle);

            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            pen.DrawPath(this.DeviceContext2D, path);

            path.Dispose();
        }

        public override void DrawArc(IPDFPen pen, RectangleF rect, float pStartAngle, float pSweepAngle)
        {
            PDFGraphicsPathDX path = (this.CreateGraphicsPath() as PDFGraphicsPathDX);
            path.AddArc(rect, pStartAngle, pSweepAngle);

            PDFPenDX pPen = (pen as PDFPenDX);

            pPen.DrawPath(this.DeviceContext2D, path);

            path.Dispose();
        }

        public override void DrawPath(IPDFGraphicsPath gp)
        {
            PDFPenDX pen = (PDFPenDX)m_oStrokePen;

            // DX paths are stroked directly, and dynamic GDI paths are converted on the factory
            // first. Any other path type is only reported and nothing is drawn.
            if (gp is PDFGraphicsPathDX)
            {
                pen.DrawPath(this.DeviceContext2D, gp as PDFGraphicsPathDX);
            }
            else if (gp is PDFGraphicsPathGDIDynamic)
            {
                pen.DrawPath(this.DeviceContext2D, (gp as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(this.Factory2D));
            }
            else
            {
                OutputNotImplemented();
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            PDFPenDX pPen = (pen as PDFPenDX);

            if (gp is PDFGraphicsPathDX)
            {
                pPen.DrawPath(this.DeviceContext2D, gp as PDFGraphicsPathDX);
            }
            else if (gp is PDFGraphicsPathGDIDynamic)
            {
                pPen.DrawPath(this.DeviceContext2D, (gp as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(this.Factory2D));
            }
            else
            {
                OutputNotImplemented();
            }
        }

        public override void DrawImage(System.Drawing.Image image, float x, float y, float width, float height)
        {
            // The six values read like Matrix elements. In that reading, unit v=0 lands at
            // y+height and v=1 at y, so the image is flipped vertically compared with the
            // RectangleF overload, which passes a positive height.
            ADrawImage lADrawImage = ADrawImage.FromBitmap(image as System.Drawing.Bitmap, false);
            // For example, x=10, y=20, width=100 and height=50 send unit (0,0) to (10,70) and unit
            // (1,1) to (110,20).
            lADrawImage.ResetTransformPoints(new float[]{width, 0, 0, -height, x, y + height});
            lADrawImage.Draw(this.DeviceContext2D, m_oBackgroundRect);
        }

        public override void DrawImage(System.Drawing.Image image, PointF[] destPoints)
        {
            OutputNotImplemented();
        }

        public override void DrawImage(ADrawImage pDrawImage, ImageAttributes ia, int pDimValue)
        {
            OutputNotImplemented();
        }

        public override void DrawImage(ADrawImage pDrawImage)
        {
            // Draws with whatever transform points the ADrawImage already holds.
            pDrawImage.Draw(this.DeviceContext2D, m_oBackgroundRect);
        }

        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect, bool pWidenRect = true)
        {
            // Replaces the image's transform points so that the unit square maps onto pDrawToRect;
            // pWidenRect is not used.
            pDrawImage.ResetTransformPoints(new float[] { pDrawToRect.Width, 0, 0, pDrawToRect.Height, pDrawToRect.X, pDrawToRect.Y });
            pDrawImage.Draw(this.DeviceContext2D, m_oBackgroundRect);
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
        {
            // Only a PDFBitmapDX is drawn. Any other bitmap is skipped silently, without a report.
            if (pPDFBitmap is PDFBitmapDX)
            {
                // The filter is picked from the horizontal scale: HighQualityCubic when shrinking,
                // NearestNeighbor at exactly 1, Linear from just above 1 to below 2, and
                // NearestNeighbor again from 2 up.
                SharpDX.Direct2D1.InterpolationMode lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                // Float division, since width is a float. For example, drawing a 100-pixel bitmap
                // 150 wide gives 1.5 and Linear, 300 wide gives 3 and NearestNeighbor, and 50 wide
                // gives 0.5 and HighQualityCubic.
                float lScale = width / pPDFBitmap.Width;
                if (lScale < 1.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.HighQualityCubic;
                }
                else if (lScale == 1.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                }
                else if (lScale < 2.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.Linear;
                }
                else
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                }

                // Full opacity, and a null source rectangle draws the whole bitmap.
                this.DeviceContext2D.DrawBitmap(((PDFBitmapDX)pPDFBitmap).Bitmap, 
                    new SharpDX.RectangleF(x, y, width, height),
                    1.0f,
                    lInterMode,
                    null,
                    null);
            }
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, Rectangle pDestRect, RectangleF pSourceRect)
        {
            if (pPDFBitmap is PDFBitmapDX)
            {
                SharpDX.Direct2D1.InterpolationMode lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                // The integer width is divided by a float width, so the result is float. A zero
                // source width gives infinity, or NaN when both widths are 0, and both of those
                // fall through to NearestNeighbor.
                float lScale = pDestRect.Width / pSourceRect.Width;
                if (lScale < 1.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.HighQualityCubic;
                }
                else if (lScale == 1.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                }
                else if (lScale < 2.0f)
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.Linear;
                }
                else
                {
                    lInterMode = SharpDX.Direct2D1.InterpolationMode.NearestNeighbor;
                }

                SharpDX.RectangleF destRect = new SharpDX.RectangleF(pDestRect.X, pDestRect.Y, pDestRect.Width, pDestRect.Height);
                SharpDX.RectangleF sourceRect = new SharpDX.RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);
                // Here the source rectangle selects a region of the bitmap, which is scaled into
                // destRect.
                this.DeviceContext2D.DrawBitmap(((PDFBitmapDX)pPDFBitmap).Bitmap,
                    destRect,
                    1.0f,
                    lInterMode,
                    sourceRect,
                    null);
            }
        }

        public override void DrawImageUnscaled(System.Drawing.Image image, Point point)
        {
            OutputNotImplemented();
        }

        public override void DrawImageUnscaled(ADrawImage pDrawImage, Point point)
        {
            OutputNotImplemented();
        }

        public override void DrawMask(ADrawImage pDrawImage)
        {
            OutputNotImplemented();
        }

        /// <summary>
        /// The SharpDX Color is built from the separate R, G, B and A channels, so no packed byte
        /// order is involved.
        /// </summary>
        public override void Clear(Color pClearColor)
        {
            this.DeviceContext2D.Clear(new SharpDX.Color(pClearColor.R, pClearColor.G, pClearColor.B, pClearColor.A));
        }

        public override void ClearRectangle(System.Drawing.Color pClearColor, System.Drawing.RectangleF pRect)
        {
            var pRectDX = new SharpDX.RectangleF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
            // A temporary brush is made in the requested color and disposed by the using block
            // once the fill is done.
            using (var lClearBrush = new SolidColorBrush(this.DeviceContext2D, new SharpDX.Color(pClearColor.R, pClearColor.G, pClearColor.B, pClearColor.A)))
            {
                // Unlike Clear, this goes through FillRectangle and so follows the current
                // transform.
                this.DeviceContext2D.FillRectangle(
                    pRectDX, 
                    lClearBrush
                    );
            }
        }

        public override void FillPath(IPDFGraphicsPath p)
        {
            // GDI paths are converted first; after conversion, p is null unless it was a DX or
            // dynamic GDI path.
            if (p is PDFGraphicsPathGDI)
            {
                p = this.ConvertFrom(p);
            }

            ((PDFBrushDX)m_oFillBrush).FillPath(this.DeviceContext2D, p as PDFGraphicsPathDX);
        }


        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
        {
            if (p is PDFGraphicsPathGDI)
            {
                p = this.ConvertFrom(p);
            }

            PDFBrushDX lBrush = (PDFBrushDX)b;
            // These are hard casts, so a brush or path of another implementation throws
            // InvalidCastException.
            PDFGraphicsPathDX lPath = (PDFGraphicsPathDX)p;
            lBrush.FillPath(this.DeviceContext2D, lPath);
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(x, y, width, height);
            PDFBrushDX pBrush = (PDFBrushDX)m_oFillBrush;

            // The current fill brush must be a PDFBrushDX.
            pBrush.FillRectangle(DeviceContext2D, r);
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(x, y, width, height);
            PDFBrushDX lBrush = (PDFBrushDX)b;
            lBrush.FillRectangle(DeviceContext2D, r);
        }

        public override void FillRectangle(RectangleF rect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            ((PDFBrushDX)m_oFillBrush).FillRectangle(DeviceContext2D, r);
        }

        public override void FillRectangle(IPDFBrush brush, RectangleF rect)
        {
            SharpDX.RectangleF r = new SharpDX.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
            PDFBrushDX lBrush = (PDFBrushDX)brush;
            lBrush.FillRectangle(DeviceContext2D, r);
        }

        public override void FillEllipse(Rectangle rect)
        {
            float fRadiusX = ((float)rect.Width) / 2;
            float fRadiusY = ((float)rect.Height) / 2;
            Vector2 center = new Vector2((float)rect.X + fRadiusX, (float)rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            // Fills directly through the device context, using the underlying SharpDX brush held
            // by the fill brush.
            this.DeviceContext2D.FillEllipse(pEllipse, ((PDFBrushDX)m_oFillBrush).Brush);
        }

        public override void FillEllipse(IPDFBrush b, Rectangle rect)
        {
            float fRadiusX = ((float)rect.Width) / 2;
            float fRadiusY = ((float)rect.Height) / 2;
            Vector2 center = new Vector2((float)rect.X + fRadiusX, (float)rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            this.DeviceContext2D.FillEllipse(pEllipse, ((PDFBrushDX)b).Brush);
        }

        public override void FillEllipse(RectangleF rect)
        {
            float fRadiusX = ((float)rect.Width) / 2f;
            float fRadiusY = ((float)rect.Height) / 2f;
            Vector2 center = new Vector2(rect.X + fRadiusX, rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            this.DeviceContext2D.FillEllipse(pEllipse, ((PDFBrushDX)m_oFillBrush).Brush);
        }

        public override void FillEllipse(IPDFBrush b, RectangleF rect)
        {
            float fRadiusX = ((float)rect.Width) / 2;
            float fRadiusY = ((float)rect.Height) / 2;
            Vector2 center = new Vector2(rect.X + fRadiusX, rect.Y + fRadiusY);
            Ellipse pEllipse = new Ellipse(center, fRadiusX, fRadiusY);

            this.DeviceContext2D.FillEllipse(pEllipse, ((PDFBrushDX)b).Brush);
        }

        public override void FillRegion(IPDFClipPath pPath)
        {
            OutputNotImplemented();
        }

        public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
        {
            OutputNotImplemented();
        }

        /// <summary>
        /// Flatens one graphics layer on top of the current layer.
        /// </summary>
        /// <param name="topLayer">The top layer.</param>
        /// <param name="pClipRect">The clip rect.</param>
        public override void FlatenLayer(APDFGraphics topLayer, RectangleF pClipRect)
        {
            // Layer compositing is not supported; the call is only reported.
            OutputNotImplemented();
        }

        public override APDFGraphics NewGraphicsLayer(RectangleF pClipRect, Page pPage, bool pBuildSmask)
        {
            OutputNotImplemented();
            // Returns null, so callers must not assume a new layer exists.
            return null;
        }

        private void OutputNotImplemented()
        {
            // Reported silently under the "PDFGraphicsDX" tag, and drawing continues afterwards.
            DradeZa.Util.PDFUtil.Report.MsgSilent("PDFGraphicsDX", "Not Implemented");
        }

        private void OutputNotImplementedFont()
        {
            // Same silent report, tagged for font features.
            DradeZa.Util.PDFUtil.Report.MsgSilent("PDFGraphicsDX", "Not Implemented Font");
        }

        internal PDFGraphicsPathDX ConvertFrom(IPDFGraphicsPath p)
        {
            // DX paths are returned as they are, and dynamic GDI paths are converted on this
            // context's factory. Any other type yields null.
            if (p is PDFGraphicsPathDX)
            {
                return (p as PDFGraphicsPathDX);
            }
            else if (p is PDFGraphicsPathGDIDynamic)
            {
                return (p as PDFGraphicsPathGDIDynamic).GetPDFGraphicsPathDX(Factory2D);
            }
            return null;
        }
        #endregion
    }
}
